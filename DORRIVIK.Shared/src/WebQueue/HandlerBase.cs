/*
 * Stores incoming resource representations in the local SQLite database and reports what changed.
 * The runtime type of each incoming object is looked up in a static table, which gives the table
 * definition class to store it as and the business object class to wrap it in. The row with the
 * same GlobalID is replaced, and ids in properties marked as references are handed to the core
 * backend's scheduling calls. Once a whole list is stored, the created and updated business
 * objects are broadcast on the UI task scheduler. Public methods forward to protected virtual
 * hooks that subclasses override, such as the table type used when marking a row as synced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.Backend.RR;
using DORRIVIK.Shared.Backend.RR.V1_Level1;
using Newtonsoft.Json;
using SQLite;

namespace DORRIVIK.Shared.WebQueue
{
    public class HandlerBase
    {
        /// <summary>
        /// Each entry is (resource representation type, table definition type stored in SQLite,
        /// business object type built from that definition). The static constructor fills the list
        /// once, and afterwards it is only read.
        /// </summary>
        private static List<Tuple<Type, Type, Type>> _mappings;

        static HandlerBase()
        {
            // Representation classes from several versioned namespaces map to the same definition
            // and business object pair, so every payload version lands in one table.
            // BewohnerMiniRR also shares the resident pair with BewohnerRR. OnProcessObject skips
            // any representation type missing from this list without reporting it.
            _mappings = new List<Tuple<Type, Type, Type>>();
            _mappings.Add(new Tuple<Type, Type, Type>(typeof(LookupItemRR), typeof(LookUpItemDefBO), typeof(LookUpItemBO)));
            _mappings.Add(new Tuple<Type, Type, Type>(typeof(ReiterTypRR), typeof(ReiterTypDefBO), typeof(ReiterTypBO)));
            _mappings.Add(new Tuple<Type, Type, Type>(typeof(WundPhotoRR), typeof(WundPhotoDefBO), typeof(WundPhotoBO)));
            _mappings.Add(new Tuple<Type, Type, Type>(typeof(MandantRR), typeof(MandantDefBO), typeof(MandantBO)));
            _mappings.Add(new Tuple<Type, Type, Type>(typeof(HausRR), typeof(HausDefBO), typeof(HausBO)));
            _mappings.Add(new Tuple<Type, Type, Type>(typeof(StationRR), typeof(StationDefBO), typeof(StationBO)));
            _mappings.Add(new Tuple<Type, Type, Type>(typeof(PlSchichtRR), typeof(PlSchichtDefBO), typeof(PlSchichtBO)));
            _mappings.Add(new Tuple<Type, Type, Type>(typeof(SchichtRR), typeof(SchichtDefBO), typeof(SchichtBO)));
            _mappings.Add(new Tuple<Type, Type, Type>(typeof(BewohnerRR), typeof(BewohnerDefBO), typeof(BewohnerBO)));
            _mappings.Add(new Tuple<Type, Type, Type>(typeof(BewohnerMiniRR), typeof(BewohnerDefBO), typeof(BewohnerBO)));
            _mappings.Add(new Tuple<Type, Type, Type>(typeof(BinaryDataRR), typeof(BinaryDataDefBO), typeof(BinaryDataBO)));
            _mappings.Add(new Tuple<Type, Type, Type>(typeof(PflegeberichtRR), typeof(PflegeberichtDefBO), typeof(PflegeberichtBO)));
            _mappings.Add(new Tuple<Type, Type, Type>(typeof(MobileMenuItemRR), typeof(MenuItemDefBO), typeof(MenuItemBO)));
            _mappings.Add(new Tuple<Type, Type, Type>(typeof(LeiKatRR), typeof(LeiKatDefBO), typeof(LeiKatBO)));
            _mappings.Add(new Tuple<Type, Type, Type>(typeof(DiagnoseKatRR), typeof(DiagnoseKatDefBO), typeof(DiagnoseKatBO)));
            _mappings.Add(new Tuple<Type, Type, Type>(typeof(FachPersonRR), typeof(FachPersonDefBO), typeof(FachPersonBO)));
            _mappings.Add(new Tuple<Type, Type, Type>(typeof(SettingsRR), typeof(SettingsDefBO), typeof(SettingsBO)));
            _mappings.Add(new Tuple<Type, Type, Type>(typeof(RaumGeratRR), typeof(RaumGeratDefBO), typeof(RaumGeratBO)));
            _mappings.Add(new Tuple<Type, Type, Type>(typeof(PflegeStufeRR), typeof(PflegeStufeDefBO), typeof(PflegeStufeBO)));

            _mappings.Add(new Tuple<Type, Type, Type>(typeof(DORRIVIK.Shared.Backend.RR.V1_Level2.LookupItemRR), typeof(LookUpItemDefBO), typeof(LookUpItemBO)));
            _mappings.Add(new Tuple<Type, Type, Type>(typeof(DORRIVIK.Shared.Backend.RR.V1_Level2.PlSchichtRR), typeof(PlSchichtDefBO), typeof(PlSchichtBO)));
            _mappings.Add(new Tuple<Type, Type, Type>(typeof(DORRIVIK.Shared.Backend.RR.V1_Level2.SchichtRR), typeof(SchichtDefBO), typeof(SchichtBO)));
            _mappings.Add(new Tuple<Type, Type, Type>(typeof(DORRIVIK.Shared.Backend.RR.V1_Level2.LeiKatRR), typeof(LeiKatDefBO), typeof(LeiKatBO)));
            _mappings.Add(new Tuple<Type, Type, Type>(typeof(DORRIVIK.Shared.Backend.RR.V1_Level2.DiagnoseKatRR), typeof(DiagnoseKatDefBO), typeof(DiagnoseKatBO)));
            _mappings.Add(new Tuple<Type, Type, Type>(typeof(DORRIVIK.Shared.Backend.RR.V1_Level2.FachPersonRR), typeof(FachPersonDefBO), typeof(FachPersonBO)));
            _mappings.Add(new Tuple<Type, Type, Type>(typeof(DORRIVIK.Shared.Backend.RR.V1_Level2.RaumGeratRR), typeof(RaumGeratDefBO), typeof(RaumGeratBO)));
            _mappings.Add(new Tuple<Type, Type, Type>(typeof(DORRIVIK.Shared.Backend.RR.V1_Level2.PflegeStufeRR), typeof(PflegeStufeDefBO), typeof(PflegeStufeBO)));
            _mappings.Add(new Tuple<Type, Type, Type>(typeof(DORRIVIK.Shared.Backend.RR.V1_Level2.ReiterTypRR), typeof(ReiterTypDefBO), typeof(ReiterTypBO)));
            _mappings.Add(new Tuple<Type, Type, Type>(typeof(DORRIVIK.Shared.Backend.RR.V1_Level2.HausRR), typeof(HausDefBO), typeof(HausBO)));
            _mappings.Add(new Tuple<Type, Type, Type>(typeof(DORRIVIK.Shared.Backend.RR.V1_Level2.StationRR), typeof(StationDefBO), typeof(StationBO)));
            _mappings.Add(new Tuple<Type, Type, Type>(typeof(DORRIVIK.Shared.Backend.RR.V1_Level2.BewohnerRR), typeof(BewohnerDefBO), typeof(BewohnerBO)));

            _mappings.Add(new Tuple<Type, Type, Type>(typeof(DORRIVIK.Shared.Backend.RR.V1_Level3.PflegeberichtRR), typeof(PflegeberichtDefBO), typeof(PflegeberichtBO)));

            _mappings.Add(new Tuple<Type, Type, Type>(typeof(DORRIVIK.Shared.Backend.RR.V1_Level4.LookupItemRR), typeof(LookUpItemDefBO), typeof(LookUpItemBO)));

            _mappings.Add(new Tuple<Type, Type, Type>(typeof(DORRIVIK.Shared.Backend.RR.V1_Level5.LeiKatRR), typeof(LeiKatDefBO), typeof(LeiKatBO)));
            _mappings.Add(new Tuple<Type, Type, Type>(typeof(DORRIVIK.Shared.Backend.RR.V1_Level5.PflegeberichtRR), typeof(PflegeberichtDefBO), typeof(PflegeberichtBO)));

            _mappings.Add(new Tuple<Type, Type, Type>(typeof(DORRIVIK.Shared.Backend.RR.V1_Level6.PflegeberichtRR), typeof(PflegeberichtDefBO), typeof(PflegeberichtBO)));
            _mappings.Add(new Tuple<Type, Type, Type>(typeof(DORRIVIK.Shared.Backend.RR.V1_Level6.LookupItemRR), typeof(LookUpItemDefBO), typeof(LookUpItemBO)));

            _mappings.Add(new Tuple<Type, Type, Type>(typeof(DORRIVIK.Shared.Backend.RR.V1_Level7.BinaryDataRR), typeof(BinaryDataDefBO), typeof(BinaryDataBO)));
            _mappings.Add(new Tuple<Type, Type, Type>(typeof(DORRIVIK.Shared.Backend.RR.V1_Level7.LeiKatRR), typeof(LeiKatDefBO), typeof(LeiKatBO)));

            _mappings.Add(new Tuple<Type, Type, Type>(typeof(DORRIVIK.Shared.Backend.RR.V1_Level11.PflegeberichtRR), typeof(PflegeberichtDefBO), typeof(PflegeberichtBO)));
            _mappings.Add(new Tuple<Type, Type, Type>(typeof(DORRIVIK.Shared.Backend.RR.V1_Level11.LeiKatRR), typeof(LeiKatDefBO), typeof(LeiKatBO)));
            _mappings.Add(new Tuple<Type, Type, Type>(typeof(DORRIVIK.Shared.Backend.RR.V1_Level11.PflegeleistungRR), typeof(PflegeleistungDefBO), typeof(PflegeleistungBO)));
            _mappings.Add(new Tuple<Type, Type, Type>(typeof(DORRIVIK.Shared.Backend.RR.V1_Level11.PflegenachweisRR), typeof(PflegenachweisDefBO), typeof(PflegenachweisBO)));

        }

        /// <summary>
        /// Entry point for reverting a written payload. The base hook returns false, so only
        /// subclasses that override OnProcessUndo can report a successful undo.
        /// </summary>
        public bool ProcessUndo(string writtenContent, string undoContent, Type rrtype, string username, string password)
        {
            return OnProcessUndo(writtenContent, undoContent, rrtype, username, password);
        }

        protected virtual bool OnProcessUndo(string content, string contentForUndo, Type rrtype, string username, string password)
        {
            return false;
        }

        /// <summary>
        /// Forwards to the virtual hook, so OnProcessList, which calls this public method, also
        /// reaches subclass overrides.
        /// </summary>
        public List<ActionDoneResult> ProcessObject(ResourceRepresentationBase rr, string login, string password)
        {
            return OnProcessObject(rr, login, password);
        }


        /// <summary>
        /// Returns an empty list when the representation's type has no mapping. Otherwise it
        /// returns at most one entry, because exactly one of the existing-row and new-row paths
        /// runs.
        /// </summary>
        protected virtual List<ActionDoneResult> OnProcessObject(ResourceRepresentationBase rr, string login, string password)
        {
            List<ActionDoneResult> result = new List<ActionDoneResult>();
            EDKMBOBase newitem = null;
            EDKMBOBase prevdata = null;

            // Compares the exact runtime type with Equals, so a subclass of a mapped
            // representation type finds no entry.
            var tt = _mappings.FirstOrDefault(x => x.Item1.Equals(rr.GetType()));

            if (tt != null)
            {
                // Item2 is the table definition type, and its SQLite mapping supplies the table
                // name that both statements below use.
                var tm = EDKMApplicationSource.Application.DB.GetMapping(tt.Item2);
                // The row is materialized as the definition type. If GlobalID occurs more than
                // once, only the first row returned is used.
                var prev = EDKMApplicationSource.Application.DB.Query(tm, $"SELECT * FROM \"{tm.TableName}\" WHERE GlobalID=?", rr.GlobalID).FirstOrDefault() as EDKMBOBase;
                if (prev != null)
                {
                    // The existing row is removed and later inserted again after merging, rather
                    // than updated in place. prevdata keeps the same object, so the update result
                    // wraps the merged values.
                    EDKMApplicationSource.Application.DB.Execute($"DELETE FROM \"{tm.TableName}\" WHERE GlobalID=?", rr.GlobalID);
                    prevdata = prev;
                }
                else
                {
                    // The definition type needs a parameterless constructor. The new object gets
                    // its data from the Merge call below.
                    prev = Activator.CreateInstance(tt.Item2) as EDKMBOBase;
                    newitem = prev;
                }
                // Both paths fill the row object from rr before it is inserted.
                prev.Merge(rr);
                EDKMApplicationSource.Application.DB.Insert(prev);
                // Runs after the insert, so every referenced id the stored row now holds is handed
                // to the scheduling calls.
                CheckMissingLookUps(prev, login, password);
                // Lookup item rows are stored but produce no result, so no change events fire for
                // them. Activator passes the definition object to the business object's
                // constructor, which must accept it as its one argument.
                if ((prevdata != null) && !(prevdata is LookUpItemDefBO))
                    result.Add(new ActionDoneResult() { globalID = prevdata.GlobalID, BO = Activator.CreateInstance(tt.Item3, prevdata), actiontype = ObjectProcessedEnum.UpdatedDataObject });
                if ((newitem != null) && !(newitem is LookUpItemDefBO))
                    result.Add(new ActionDoneResult() { globalID = newitem.GlobalID, BO = Activator.CreateInstance(tt.Item3, newitem), actiontype = ObjectProcessedEnum.CreatedNewDataObject });
            }
            return result;
        }

        /// <summary>
        /// Definition type a subclass stores. Null in the base makes OnFinalizeData do nothing and
        /// return false.
        /// </summary>
        protected virtual Type TableDefType
        {
            get
            {
                return null;
            }
        }


        /// <summary>
        /// Business object type a subclass works with. The base returns null.
        /// </summary>
        protected virtual Type BOType
        {
            get
            {
                return null;
            }
        }


        /// <summary>
        /// Marks the stored row for globalid as synced. The hook's bool result is dropped here.
        /// </summary>
        public void FinalizeData(Guid globalid)
        {
            OnFinalizeData(globalid);
        }

        /// <summary>
        /// Returns false only when no table type is set; a missing row still returns true with
        /// nothing changed. IncreaseVersionSynced runs on the loaded object, and Update then writes
        /// it back to the table of TableDefType.
        /// </summary>
        protected virtual bool OnFinalizeData(Guid globalid)
        {
            if( TableDefType == null)
                return false;
            var conn = EDKMApplicationSource.Application.DB;
            var tm = conn.GetMapping(TableDefType);
            var res = EDKMApplicationSource.Application.DB.Query(tm, $"SELECT * FROM \"{tm.TableName}\" WHERE GlobalID=?", globalid).FirstOrDefault() as EDKMBOBase;
            if(res != null)
            {
                res.IncreaseVersionSynced();
                conn.Update(res, TableDefType);
            }
            return true;
        }

        public void ProcessList(IEnumerable<ResourceRepresentationBase> items, string login, string password)
        {
            OnProcessList(items, login, password);
        }

        /// <summary>
        /// A null sequence does nothing. Every object is stored before any event fires, so
        /// listeners find the whole batch already in the database.
        /// </summary>
        protected virtual void OnProcessList(IEnumerable<ResourceRepresentationBase> items, string login, string password)
        {
            if (items != null)
            {
                var l = items.ToList();
                List<ActionDoneResult> res = new List<ActionDoneResult>();
                for (int i = 0; i < l.Count; i++)
                {
                    // Goes through the public ProcessObject, so a subclass's OnProcessObject
                    // override is used for each item.
                    res.AddRange(ProcessObject(l[i], login, password));
                }
                // Groups results by action. For example, three new HausBO, two new StationBO and
                // one updated object produce two list-changed events, one per business object
                // type, and a single changed event holding the updated object.
                foreach (var g in res.GroupBy(x=>x.actiontype))
                {
                    switch (g.Key)
                    {
                        case ObjectProcessedEnum.CreatedNewDataObject:
                            {
                                // Created objects are split by the runtime type of their business
                                // object, because each LocalBOListChangedEventArgs names one
                                // BOType.
                                foreach (var finalins in g.GroupBy(x=>x.BO.GetType()))
                                {
                                    var chgdbos = finalins.Select(x => x.BO).ToList();
                                    EventBroadcaster.Current.FireEventAsync(new LocalBOListChangedEventArgs() { BOType = finalins.Key, CreatedBOs = chgdbos }, BelmerelApplicationBase.Current.UITaskScheduler);
                                }
                                break;
                            }
                        case ObjectProcessedEnum.UpdatedDataObject:
                            {
                                var chgdbos = g.Select(x=>x.BO).ToList();
                                // Updated objects of all types go into one event, fired on the UI
                                // task scheduler like the creation events.
                                EventBroadcaster.Current.FireEventAsync(new LocalBOChangedEventArgs() { ChangedBOs = chgdbos }, BelmerelApplicationBase.Current.UITaskScheduler);
                                break;
                            }
                        default:
                            {
                                // Only the two known actions are expected. Any other value pauses
                                // an attached debugger and is otherwise ignored.
                                if (System.Diagnostics.Debugger.IsAttached)
                                    System.Diagnostics.Debugger.Break();
                                break;
                            }
                    }

                }
            }
        }

        /// <summary>
        /// Hooks for conflict, not-acceptable and not-modified responses about a content id. The
        /// base implementations of all three do nothing.
        /// </summary>
        public void ProcessConflict(Guid contentid)
        {
            OnProcessConflict(contentid);
        }

        protected virtual void OnProcessConflict(Guid contentid)
        {
        }

        public void ProcessNotAcceptable(Guid contentid)
        {
            OnProcessNotAcceptable(contentid);
        }

        protected virtual void OnProcessNotAcceptable(Guid contentid)
        {
        }

        public void ProcessNotModified(Guid contentid)
        {
            OnProcessNotModified(contentid);
        }

        protected virtual void OnProcessNotModified(Guid contentid)
        {
        }

        /// <summary>
        /// Throws ArgumentNullException for a null row. Otherwise it reads every public property of
        /// the row's runtime type that carries ReferenceFieldAttribute. The attribute's
        /// ReferenceType picks which core backend scheduling call receives the property's id,
        /// together with the current account and, for most cases, the given login and password.
        /// </summary>
        protected void CheckMissingLookUps(EDKMBOBase bodef, string login, string password)
        {
            if(bodef == null)
            {
                throw new ArgumentNullException();
            }
            var props = bodef.GetType().GetProperties();
            foreach (var pi in props)
            {
                // Inherited attributes are not searched, and only the first matching attribute on
                // a property is used.
                var referencedfield = pi.GetCustomAttributes(typeof(ReferenceFieldAttribute), false) as ReferenceFieldAttribute[];
                var referenced = referencedfield?.FirstOrDefault();

                if (referenced != null)
                {
                    var connection = EDKMApplicationSource.Application.DB;
                    switch (referenced.ReferenceType)
                    {
                        case ReferenceFieldType.LookUp:
                            {
                                // LookUp references also need a lookup category. Without one
                                // nothing is scheduled and an attached debugger pauses.
                                LookUpTypeEnum? referencedlookup = referenced.LookUpType;
                                if (referencedlookup != null)
                                {
                                    // int and int? properties go through ScheduleUpdate, which
                                    // skips 0 and null.
                                    if (pi.PropertyType == typeof(int) || pi.PropertyType == typeof(int?))
                                    {
                                        ScheduleUpdate<int>(bodef, pi, (id) => EDKMApplicationSource.Application.CoreBackend.ScheduleLookUpUpdateIfNotPresent(EDKMApplicationSource.Application.CurrentAccount, login, password, referencedlookup.Value, id));
                                    }
                                    else if (pi.PropertyType == typeof(Guid) || pi.PropertyType == typeof(Guid?))
                                    {
                                        ScheduleUpdate<int>(bodef, pi, (id) => EDKMApplicationSource.Application.CoreBackend.ScheduleLookUpUpdateIfNotPresent(EDKMApplicationSource.Application.CurrentAccount, login, password, referencedlookup.Value, id));
                                    }
                                    else if (pi.PropertyType == typeof(string))
                                    {
                                        // String keys bypass ScheduleUpdate. Null or empty strings
                                        // are skipped, and any other value is passed on unchanged.
                                        string stringvalue = (string)pi.GetValue(bodef);
                                        if (!string.IsNullOrEmpty(stringvalue))
                                        {
                                            EDKMApplicationSource.Application.CoreBackend.ScheduleLookUpUpdateIfNotPresent(EDKMApplicationSource.Application.CurrentAccount, login, password, referencedlookup.Value, stringvalue);
                                        }
                                    }
                                    else
                                    {
                                        // Properties of any other type are not scheduled; only an
                                        // attached debugger pauses.
                                        if (System.Diagnostics.Debugger.IsAttached)
                                            System.Diagnostics.Debugger.Break();
                                    }
                                }
                                else
                                {
                                    if (System.Diagnostics.Debugger.IsAttached)
                                        System.Diagnostics.Debugger.Break();
                                }
                                break;
                            }
                        case ReferenceFieldType.PlSchicht:
                            {
                                // The following cases expect int ids, except Reiter, which expects
                                // a Guid. A property of another type fails the type check in
                                // ScheduleUpdate and is skipped.
                                ScheduleUpdate<int>(bodef, pi, (id) => EDKMApplicationSource.Application.CoreBackend.SchedulePlSchichtsUpdateIfNotPresent(EDKMApplicationSource.Application.CurrentAccount, login, password, id));
                                break;
                            }
                        case ReferenceFieldType.Schicht:
                            {
                                ScheduleUpdate<int>(bodef, pi, (id) => EDKMApplicationSource.Application.CoreBackend.ScheduleSchichtsUpdateIfNotPresent(EDKMApplicationSource.Application.CurrentAccount, login, password, id));
                                break;
                            }
                        case ReferenceFieldType.LeiKat:
                            {
                                ScheduleUpdate<int>(bodef, pi, (id) => EDKMApplicationSource.Application.CoreBackend.ScheduleLeiKatUpdateIfNotPresent(EDKMApplicationSource.Application.CurrentAccount, login, password, id));
                                break;
                            }
                        case ReferenceFieldType.DiagnoseKat:
                            {
                                ScheduleUpdate<int>(bodef, pi, (id) => EDKMApplicationSource.Application.CoreBackend.ScheduleDiagnoseKatUpdateIfNotPresent(EDKMApplicationSource.Application.CurrentAccount, login, password, id));
                                break;
                            }
                        case ReferenceFieldType.FachPerson:
                            {
                                ScheduleUpdate<int>(bodef, pi, (id) => EDKMApplicationSource.Application.CoreBackend.ScheduleFachPersonUpdateIfNotPresent(EDKMApplicationSource.Application.CurrentAccount, login, password, id));
                                break;
                            }
                        case ReferenceFieldType.RaumGerat:
                            {
                                ScheduleUpdate<int>(bodef, pi, (id) => EDKMApplicationSource.Application.CoreBackend.ScheduleRaumGeratUpdateIfNotPresent(EDKMApplicationSource.Application.CurrentAccount, login, password, id));
                                break;
                            }
                        case ReferenceFieldType.PflegeStufe:
                            {
                                ScheduleUpdate<int>(bodef, pi, (id) => EDKMApplicationSource.Application.CoreBackend.SchedulePflegeStufeUpdateIfNotPresent(EDKMApplicationSource.Application.CurrentAccount, login, password, id));
                                break;
                            }
                        case ReferenceFieldType.Reiter:
                            {
                                ScheduleUpdate<Guid>(bodef, pi, (id) => EDKMApplicationSource.Application.CoreBackend.ScheduleReiterUpdateIfNotPresent(EDKMApplicationSource.Application.CurrentAccount, login, password, id));
                                break;
                            }
                        case ReferenceFieldType.Haus:
                            {
                                ScheduleUpdate<int>(bodef, pi, (id) => EDKMApplicationSource.Application.CoreBackend.ScheduleHausUpdateIfNotPresent(EDKMApplicationSource.Application.CurrentAccount, login, password, id));
                                break;
                            }
                        case ReferenceFieldType.Station:
                            {
                                ScheduleUpdate<int>(bodef, pi, (id) => EDKMApplicationSource.Application.CoreBackend.ScheduleStationUpdateIfNotPresent(EDKMApplicationSource.Application.CurrentAccount, login, password, id));
                                break;
                            }
                        case ReferenceFieldType.Mitarbeiter:
                            {
                                // Mitarbeiter uses a different scheduling call that takes only the
                                // account and the id, without login and password.
                                ScheduleUpdate<int>(bodef, pi, (id) => EDKMApplicationSource.Application.CoreBackend.ScheduleMitarbeiterUpdate(EDKMApplicationSource.Application.CurrentAccount, id));
                                break;
                            }
                        case ReferenceFieldType.Bewohner:
                            {
                                ScheduleUpdate<int>(bodef, pi, (id) => EDKMApplicationSource.Application.CoreBackend.ScheduleBewohnerUpdateIfNotPresent(EDKMApplicationSource.Application.CurrentAccount, login, password, id));
                                break;
                            }
                        case ReferenceFieldType.BezugsPerson:
                            {
                                ScheduleUpdate<int>(bodef, pi, (id) => EDKMApplicationSource.Application.CoreBackend.ScheduleBezugsPersonUpdateIfNotPresent(EDKMApplicationSource.Application.CurrentAccount, login, password, id));
                                break;
                            }
                        default:
                            {
                                // A reference type without a case here is ignored, apart from
                                // pausing an attached debugger.
                                if (System.Diagnostics.Debugger.IsAttached)
                                    System.Diagnostics.Debugger.Break();
                                break;
                            }
                    }
                }
            }
        }

        /// <summary>
        /// Reads pi from bo and hands the id to scheduleaction only when it is set. The property
        /// must be TID or TID?, and default(TID) counts as unset. So an int of 0 or Guid.Empty is
        /// skipped, while an int of 17 calls scheduleaction(17).
        /// </summary>
        private void ScheduleUpdate<TID>(EDKMBOBase bo, PropertyInfo pi, Action<TID> scheduleaction)
            where TID : struct
        {
            if(pi.PropertyType == typeof(TID) || pi.PropertyType == typeof(TID?))
            {
                if(pi.PropertyType == typeof(TID))
                {
                    TID value = (TID)pi.GetValue(bo);
                    if(!Object.Equals(value, default(TID)))
                        scheduleaction.Invoke(value);
                }
                else
                {
                    // For the nullable form, null is skipped first, and then the value is checked
                    // against the default as for the plain type.
                    TID? value = (TID?)pi.GetValue(bo);
                    if(value!=null)
                    {
                        if(!Object.Equals(value.Value, default(TID)))
                            scheduleaction.Invoke(value.Value);
                    }
                }
            }
            else
            {
                // When the property type matches neither TID nor TID?, nothing is scheduled.
                if (System.Diagnostics.Debugger.IsAttached)
                    System.Diagnostics.Debugger.Break();
            }
        }

    }
}
