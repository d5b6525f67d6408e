/*
 * Reacts to two kinds of server rejection for care records. It flags the stored record and its
 * linked care report as rejected and notifies the UI. Both overrides call the base class first,
 * then look the record up by content id and update it. Next they search for a PflegeberichtDefBO
 * whose ReferenceGuid and ReferenceFrom point back to the record. Finally they fire
 * LocalBOChangedEventArgs on the UI task scheduler for each changed object. An unknown content id
 * leaves everything unchanged.
 */
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.Backend.RR;
using DORRIVIK.Shared.Backend.RR.V1_Level3;
using DORRIVIK.Shared.Backend.RR.V1_Level6;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DORRIVIK.Shared.WebQueue
{
    #region Pflegenachweis 

    public class PflegenachweisHandler : StandardHandlerBase
    {
        public PflegenachweisHandler() 
        { }
        protected override System.Type TableDefType
        {
            get { return typeof(PflegenachweisDefBO); }
        }

        protected override System.Type BOType
        {
            get { return typeof(PflegenachweisBO); }
        }

        /// <summary>
        /// A conflict sets only Rejected; the not-acceptable path below also sets VerlaufError.
        /// </summary>
        protected override void OnProcessConflict(Guid contentid)
        {
            base.OnProcessConflict(contentid);

            var db = DORRIVIKApplicationSource.Application.DB;
            var pn = db.Table<PflegenachweisDefBO>().Where(x => x.GlobalID == contentid).FirstOrDefault();
            if (pn != null)
            {
                pn.Rejected = true;
                db.Update(pn);

                //try to detect and update belonging pflegebericht
                var reftyp = ReferenceFromEnum.Pflegenachweis.GetStringValue();
                // A report belongs to the record when its ReferenceGuid equals the record's
                // GlobalID and ReferenceFrom holds the string value of
                // ReferenceFromEnum.Pflegenachweis; only the first match is updated.
                var pb = db.Table<PflegeberichtDefBO>().Where(x => x.ReferenceGuid == pn.GlobalID && x.ReferenceFrom == reftyp).ToList().FirstOrDefault();
                if (pb != null)
                {
                    pb.Rejected = true;
                    db.Update(pb);
                    EventBroadcaster.Current.FireEventAsync(new LocalBOChangedEventArgs()
                    {
                        ChangedBOs = new System.Collections.Generic.List<object>() { new PflegeberichtBO(pb) }
                    }, BelmerelApplicationBase.Current.UITaskScheduler);

                }

                // The record's event fires even when no report was found; pb is then null when the
                // business object is built.
                var bo = new PflegenachweisBO(pn, pb);
                EventBroadcaster.Current.FireEventAsync(new LocalBOChangedEventArgs()
                {
                    ChangedBOs = new System.Collections.Generic.List<object>() { bo }
                }, BelmerelApplicationBase.Current.UITaskScheduler);
            }
        }

        protected override void OnProcessNotAcceptable(Guid contentid)
        {
            base.OnProcessNotAcceptable(contentid);

            var db = DORRIVIKApplicationSource.Application.DB;
            var pn = db.Table<PflegenachweisDefBO>().Where(x => x.GlobalID == contentid).FirstOrDefault();
            if (pn != null)
            {
                pn.Rejected = true;
                // VerlaufError distinguishes this outcome from a plain conflict; the linked report
                // still receives only Rejected.
                pn.VerlaufError = true;
                db.Update(pn);

                //try to detect and update belonging pflegebericht
                var reftyp = ReferenceFromEnum.Pflegenachweis.GetStringValue();
                var pb = db.Table<PflegeberichtDefBO>().Where(x => x.ReferenceGuid == pn.GlobalID && x.ReferenceFrom == reftyp).ToList().FirstOrDefault();
                if (pb != null)
                {
                    pb.Rejected = true;
                    db.Update(pb);
                    EventBroadcaster.Current.FireEventAsync(new LocalBOChangedEventArgs()
                    {
                        ChangedBOs = new System.Collections.Generic.List<object>() { new PflegeberichtBO(pb) }
                    }, BelmerelApplicationBase.Current.UITaskScheduler);

                }

                var bo = new PflegenachweisBO(pn, pb);
                EventBroadcaster.Current.FireEventAsync(new LocalBOChangedEventArgs()
                {
                    ChangedBOs = new System.Collections.Generic.List<object>() { bo }
                }, BelmerelApplicationBase.Current.UITaskScheduler);
            }



        }
    }

    #endregion
}
