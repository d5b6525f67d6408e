/*
 * Writes employee records received as either V1_Level1 or V1_Level2 MitarbeiterRR into the local
 * UserDefBO table, together with their AccessRightDefBO rows. OnProcessObject looks up the
 * existing user by GlobalID and passes it, or null, to the WriteLocalItemToDB overload for the
 * representation's type. That overload inserts or updates the user, upserts each access right and
 * appends one result per right to the shared actionsdone list. OnProcessObject then appends the
 * user's own result after those of the rights.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared;
using DORRIVIK.Shared.Backend.RR;
using DORRIVIK.Shared.Backend.RR.V1_Level1;
using DORRIVIK.Shared.Backend.RR.V1_Level2;
using DORRIVIK.Shared.WebQueue;
using AccessRight = DORRIVIK.Shared.Backend.RR.V1_Level1.AccessRight;
using MitarbeiterRR = DORRIVIK.Shared.Backend.RR.V1_Level1.MitarbeiterRR;
using V1_Level2 = DORRIVIK.Shared.Backend.RR.V1_Level2;

namespace DORRIVIK.Shared.WebQueue
{
    public class MitarbeiterHandler : HandlerBase
    {
        /// <summary>
        /// Returns an empty list for any other RR type. Both branches call the same overloads with
        /// the same arguments. They differ only in whether the user result is labelled
        /// CreatedNewDataObject or UpdatedDataObject, which depends on whether a row with this
        /// GlobalID already existed.
        /// </summary>
        protected override List<ActionDoneResult> OnProcessObject(ResourceRepresentationBase rr, string login, string password)
        {
            List<ActionDoneResult> actionsdone = new List<ActionDoneResult>();

            // rr1 is checked before rr2 in every branch below, so the V1_Level1 overload wins
            // whenever the cast to it succeeds.
            MitarbeiterRR rr1 = rr as MitarbeiterRR;
            V1_Level2.MitarbeiterRR rr2 = rr as V1_Level2.MitarbeiterRR;
            if (rr1 == null && rr2 == null)
            {
                if (Debugger.IsAttached)
                    Debugger.Break();
                //kein db eintrag möglich!

                return actionsdone;
            }

            SQLite.SQLiteConnection db = EDKMApplicationSource.Application.DB;
            var localitem = db.Table<UserDefBO>().Where(x => x.GlobalID == rr.GlobalID).FirstOrDefault();

            if (localitem == null)
            {
                if (rr1 != null)
                {
                    var bo = WriteLocalItemToDB(db, rr1, localitem, actionsdone, login, password);
                    actionsdone.Add(new ActionDoneResult() { globalID = bo.GlobalID, BO = bo, actiontype = ObjectProcessedEnum.CreatedNewDataObject });
                }
                else if (rr2 != null)
                {
                    var bo = WriteLocalItemToDB(db, rr2, localitem, actionsdone, login, password);
                    actionsdone.Add(new ActionDoneResult() { globalID = bo.GlobalID, BO = bo, actiontype = ObjectProcessedEnum.CreatedNewDataObject });
                }
            }
            else
            {
                if (rr1 != null)
                {
                    var bo = WriteLocalItemToDB(db, rr1, localitem, actionsdone, login, password);
                    actionsdone.Add(new ActionDoneResult() { globalID = bo.GlobalID, BO = bo, actiontype = ObjectProcessedEnum.UpdatedDataObject });
                }
                else if (rr2 != null)
                {
                    var bo = WriteLocalItemToDB(db, rr2, localitem, actionsdone, login, password);
                    actionsdone.Add(new ActionDoneResult() { globalID = bo.GlobalID, BO = bo, actiontype = ObjectProcessedEnum.UpdatedDataObject });
                }
            }

            return actionsdone;
        }

        /// <summary>
        /// Copies identity, names, login, SSO name, defaults and audit fields from rr onto
        /// localitem, creating a new row when localitem is null. Default house, station and
        /// planning type overwrite stored values only when rr supplies them, so a missing default
        /// keeps the old one. Returns a UserBO holding the user and the rights from this payload.
        /// </summary>
        public UserBO WriteLocalItemToDB(SQLite.SQLiteConnection db, MitarbeiterRR rr, UserDefBO localitem, List<ActionDoneResult> actionsdone, string login, string password)
        {
            bool isnew = false;

            if (localitem == null)
            {
                localitem = new UserDefBO();
                // A new user gets an encrypted default PIN; existing users keep their stored PIN
                // because this runs only on creation.
                localitem.PIN = Crypt.EncryptString("0000");
                isnew = true;
            }

            localitem.GlobalID = rr.GlobalID;
            localitem.ID = rr.ID;
            // Login is taken from Kuerzel, so after this write Login and Kuerzel hold the same
            // value.
            localitem.Login = rr.Kuerzel;
            localitem.Name = rr.Name;
            localitem.Vorname = rr.Vorname;
            localitem.Kuerzel = rr.Kuerzel;
            localitem.Kuerzel2 = rr.Kuerzel2;

            localitem.SSOLoginName = rr.SSOLoginName;

            // Default Values                
            if (rr.DefaultHausID.HasValue)
            {
                localitem.DefaultHausID = rr.DefaultHausID;
            }

            if (rr.DefaultStationID.HasValue)
            {
                localitem.DefaultStationID = rr.DefaultStationID;
            }

            if (rr.DefaultPlanungTypID.HasValue)
            {
                // V1_Level1 sends the planning type as a lookup ID, which is translated to that
                // lookup item's ValueName. If no LookUpItemDefBO with the ID is stored locally,
                // the previous DefaultPlanungTyp stays unchanged.
                var item = db.Table<LookUpItemDefBO>().Where(x => x.ID == rr.DefaultPlanungTypID.Value).ToList().FirstOrDefault();
                if (item != null)
                {
                    localitem.DefaultPlanungTyp = item.ValueName;
                }
            }

            localitem.ModifiedOn = rr.ModifiedOn;
            // ValidAt falls back from rr.ValidAt to rr.ModifiedOn and then to the current time.
            // For example, with ValidAt null and ModifiedOn set, ValidAt becomes ModifiedOn.
            localitem.ValidAt = rr.ValidAt != null ? rr.ValidAt.Value : (rr.ModifiedOn != null ? rr.ModifiedOn.Value : DateTimeOffset.Now);
            localitem.ModifiedBy = rr.ModifiedBy;
            localitem.CreatedOn = rr.CreatedOn;
            localitem.CreatedBy = rr.CreatedBy;
            localitem.IsActive = rr.IsActive;

            if (isnew)
            {
                db.Insert(localitem);
            }
            else
            {
                db.Update(localitem);
            }
            // CheckMissingLookUps runs for the user only after it is saved; the V1_Level2 overload
            // has no such call.
            CheckMissingLookUps(localitem, login, password);

            // Update local rights
            List<AccessRightDefBO> defbos = new List<AccessRightDefBO>();
            if (rr.AccessRights != null)
                foreach (var right in rr.AccessRights)
                {
                    // isnew is reset for each right, so a new user does not make every right count
                    // as new.
                    isnew = false;

                    // Rights are matched by their GlobalID, and ID is set to that same GlobalID.
                    // UserID links the right to the user's GlobalID, not to rr.ID.
                    var item = db.Table<AccessRightDefBO>().Where(x => x.GlobalID == right.GlobalID).FirstOrDefault();
                    if (item == null)
                    {
                        item = new AccessRightDefBO();
                        isnew = true;
                    }
                    item.ID = right.GlobalID;
                    item.UserID = rr.GlobalID;
                    item.MandID = right.MandID;
                    item.ItemName = right.ItemName;
                    item.Show = right.Show;
                    item.Insert = right.Insert;
                    item.Update = right.Update;
                    item.Reiterset = right.Reiterset;
                    item.Print = right.Print;
                    item.Extdok = right.Extdok;
                    item.Extins = right.Extins;
                    item.Extupd = right.Extupd;
                    item.Verordnungvisieren = right.Verordnungvisieren;
                    item.IsActive = right.IsActive;
                    item.GlobalID = right.GlobalID;
                    if (isnew)
                    {
                        db.Insert(item);

                        AccessRightBO arbo = new AccessRightBO(item);
                        // Each right adds its own result to actionsdone before the user's result,
                        // which the caller appends after this method returns.
                        actionsdone.Add(new ActionDoneResult() { globalID = arbo.GlobalID, BO = arbo, actiontype = ObjectProcessedEnum.CreatedNewDataObject });
                    }
                    else
                    {
                        db.Update(item);

                        AccessRightBO arbo = new AccessRightBO(item);
                        actionsdone.Add(new ActionDoneResult() { globalID = arbo.GlobalID, BO = arbo, actiontype = ObjectProcessedEnum.UpdatedDataObject });
                    }

                    defbos.Add(item);
                }

            // Stored rights absent from rr.AccessRights are neither removed nor included in the
            // returned UserBO. A null AccessRights gives a UserBO with an empty rights list.
            return new UserBO(localitem, defbos);
        }

        /// <summary>
        /// Follows the same steps as the V1_Level1 overload, except that DefaultPlanungTyp arrives
        /// as text and is stored directly, and CheckMissingLookUps is not called.
        /// </summary>
        public UserBO WriteLocalItemToDB(SQLite.SQLiteConnection db, V1_Level2.MitarbeiterRR rr, UserDefBO localitem, List<ActionDoneResult> actionsdone, string login, string password)
        {
            bool isnew = false;

            if (localitem == null)
            {
                localitem = new UserDefBO();
                localitem.PIN = Crypt.EncryptString("0000");
                isnew = true;
            }

            localitem.GlobalID = rr.GlobalID;
            localitem.ID = rr.ID;
            localitem.Login = rr.Kuerzel;
            localitem.Name = rr.Name;
            localitem.Vorname = rr.Vorname;
            localitem.Kuerzel = rr.Kuerzel;
            localitem.Kuerzel2 = rr.Kuerzel2;

            localitem.SSOLoginName = rr.SSOLoginName;

            // Default Values                
            if (rr.DefaultHausID.HasValue)
            {
                localitem.DefaultHausID = rr.DefaultHausID;
            }

            if (rr.DefaultStationID.HasValue)
            {
                localitem.DefaultStationID = rr.DefaultStationID;
            }

            // DefaultPlanungTyp wird hier im technischen Format geliefert, da es ein Lookup bzw. Code-Table vom Typ PlanungsTyp ist.
            if (!string.IsNullOrEmpty(rr.DefaultPlanungTyp))
            {
                localitem.DefaultPlanungTyp = rr.DefaultPlanungTyp;
            }

            localitem.ModifiedOn = rr.ModifiedOn;
            localitem.ValidAt = rr.ValidAt != null ? rr.ValidAt.Value : (rr.ModifiedOn != null ? rr.ModifiedOn.Value : DateTimeOffset.Now);
            localitem.ModifiedBy = rr.ModifiedBy;
            localitem.CreatedOn = rr.CreatedOn;
            localitem.CreatedBy = rr.CreatedBy;
            localitem.IsActive = rr.IsActive;

            if (isnew)
            {
                db.Insert(localitem);
            }
            else
            {
                db.Update(localitem);
            }

            // Update local rights
            List<AccessRightDefBO> defbos = new List<AccessRightDefBO>();
            if (rr.AccessRights != null)
                foreach (var right in rr.AccessRights)
                {
                    isnew = false;

                    var item = db.Table<AccessRightDefBO>().Where(x => x.GlobalID == right.GlobalID).FirstOrDefault();
                    if (item == null)
                    {
                        item = new AccessRightDefBO();
                        isnew = true;
                    }
                    item.ID = right.GlobalID;
                    item.UserID = rr.GlobalID;
                    item.MandID = right.MandID;
                    item.ItemName = right.ItemName;
                    item.Show = right.Show;
                    item.Insert = right.Insert;
                    item.Update = right.Update;
                    item.Reiterset = right.Reiterset;
                    item.Print = right.Print;
                    item.Extdok = right.Extdok;
                    item.Extins = right.Extins;
                    item.Extupd = right.Extupd;
                    item.Verordnungvisieren = right.Verordnungvisieren;
                    item.IsActive = right.IsActive;
                    item.GlobalID = right.GlobalID;
                    if (isnew)
                    {
                        db.Insert(item);
                        AccessRightBO arbo = new AccessRightBO(item);
                        actionsdone.Add(new ActionDoneResult() { globalID = arbo.GlobalID, BO = arbo, actiontype = ObjectProcessedEnum.CreatedNewDataObject });
                    }
                    else
                    {
                        db.Update(item);
                        AccessRightBO arbo = new AccessRightBO(item);
                        actionsdone.Add(new ActionDoneResult() { globalID = arbo.GlobalID, BO = arbo, actiontype = ObjectProcessedEnum.UpdatedDataObject });
                    }

                    defbos.Add(item);
                }

            return new UserBO(localitem, defbos);
        }

        /// <summary>
        /// Adds nothing to HandlerBase.OnProcessList.
        /// </summary>
        protected override void OnProcessList(IEnumerable<ResourceRepresentationBase> list, string login, string password)
        {
            base.OnProcessList(list, login, password);
        }

        /// <summary>
        /// UserDefBO and UserBO are the table and business object types handed to HandlerBase.
        /// </summary>
        protected override Type TableDefType { get { return typeof(UserDefBO); } }
        protected override Type BOType { get { return typeof(UserBO); } }
    }
}
