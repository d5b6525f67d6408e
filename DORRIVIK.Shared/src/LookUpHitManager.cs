/*
 * Records which lookup types the application uses and when each was first hit since the last
 * reset. It can round-trip that record through a base64 string of its data contract XML. HitLookUp
 * and ResetHitFlag change entries under a lock, while GetState and RestoreState read or replace
 * the list. PreloadLookUps warms the caches of recently hit lookups, schedules a LeiKat preload
 * when a resident menu needs it, and then loads a fixed set of caches, posting a progress message
 * and taking a profiler sample at each step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.IO;
using Zendanix.Belmerel.Shared.Diagnostics;
using Zendanix.Belmerel.Shared.Extensions;
using System.Runtime;
using Zendanix.Belmerel.Shared;
using System.Diagnostics;
using DORRIVIK.Shared.Backend;

namespace DORRIVIK.Shared
{
    public class LookUpHitManager
    {
        /// <summary>
        /// Holds one entry per lookup type. HitLookUp adds entries, and only RestoreState replaces
        /// them.
        /// </summary>
        protected List<LookUpHitInfo> _lookUpHits = new List<LookUpHitInfo>();        
        private Object _hitLock = new Object();

        public LookUpHitManager()
        {

        }

        public void HitLookUp(LookUpTypeEnum lookuptype)
        {
            lock (_hitLock)
            {
                // Because of this find-or-create step, this method adds each lookup type only
                // once.
                LookUpHitInfo lli = _lookUpHits.FirstOrDefault(x => x.LookupType == lookuptype);
                if (lli == null)
                {
                    lli = new LookUpHitInfo();                    
                    lli.LookupType = lookuptype;
                    _lookUpHits.Add(lli);
                }

                // The stamp is set only on the first hit after a reset. Hits at time T and at T
                // plus one hour leave the stamp at T until ResetHitFlag runs.
                if (!lli.IsHit)
                {
                    lli.HitTimeStamp = DateTimeOffset.Now;
                    lli.IsHit = true;
                }
            }
        }

        public string GetState()
        {
            DataContractSerializer serializer = new DataContractSerializer(typeof(List<LookUpHitInfo>));

            using (MemoryStream ms = new MemoryStream())
            {
                serializer.WriteObject(ms, _lookUpHits);
                Byte[] ab = new byte[ms.Length];
                // WriteObject leaves the stream at its end, so it is rewound before all of its
                // bytes are copied out.
                ms.Seek(0, SeekOrigin.Begin);
                ms.Read(ab, 0, ab.Length);
                return Convert.ToBase64String(ab);
            }
        }

       public  bool RestoreState(string state)
        {
            // Null or empty state is reported as failure, and the current list is left untouched.
            if (string.IsNullOrEmpty(state))
                return false;

            
            try
            {
                DataContractSerializer serializer = new DataContractSerializer(typeof(List<LookUpHitInfo>));
                using (MemoryStream ms = new MemoryStream(Convert.FromBase64String(state)))
                {
                    List<LookUpHitInfo> toLoad = (List<LookUpHitInfo>)serializer.ReadObject(ms);
                    if (toLoad != null)
                    {
                        // The list is cleared only after a successful read. Bad base64 or bad XML
                        // throws before this point and returns false through the catch with the
                        // old entries still in place. A null result returns true without changing
                        // anything.
                        _lookUpHits.Clear();
                        _lookUpHits.AddRange(toLoad);
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        public void ResetHitFlag()
        {
            lock (_hitLock)
            {
                // Timestamps are kept. Clearing IsHit lets the next HitLookUp restamp the entry.
                foreach (var lli in _lookUpHits)                
                    lli.IsHit = false;                
            }
        }

        public void PreloadLookUps()
        {
            Profiler prf = new Profiler();

            EventBroadcaster.Current.FireEventAsync<ActivityMessageChangedEventArgs>(new ActivityMessageChangedEventArgs(DORRIVIKApplicationSource.Application.GetStringTranslation("LookUpHitManager_LoadingLookups", "Loading lookups...")));
            // Only lookups hit within the last two days count, newest first, limited by
            // FirstX(20). For example, an entry stamped three days ago is skipped.
            var oldesthit = DateTimeOffset.Now.AddDays(-2);
            List<LookUpHitInfo> herniederholen = _lookUpHits.Where(x=>x.HitTimeStamp > oldesthit).OrderByDescending(x => x.HitTimeStamp).FirstX(20).ToList();
            foreach (LookUpHitInfo lli in herniederholen)
            {                
                // Pflegekriterium has its own cache property instead of going through
                // GetLookUpItemCache.
                if (lli.LookupType == LookUpTypeEnum.Pflegekriterium)
                    DORRIVIKApplicationSource.Application.PflegekriteriumCache.ToList(); //zwingt den Cache zu sofortiger Abfrage                
                else
                    DORRIVIKApplicationSource.Application.GetLookUpItemCache(lli.LookupType).ToList(); //zwingt den Cache zu sofortiger Abfrage                
            }
            prf.TakeSample("Lookup Hits " + herniederholen.Count);

            // nur wenn gestartet werden soll                          
            if (BelmerelTask.Sync<ServiceResponse<List<MenuItemBO>>>(() => DORRIVIKApplicationSource.Application.CoreBackend.GetBewohnerMenuItems(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, true), new ServiceResponse<List<MenuItemBO>>()).Payload.Any(x =>
            (x.BO.ViewID == "MEDIKATION" || x.BO.ViewID == "VERORDNUNG" || x.BO.ViewID == "INJEKTION" || x.BO.ViewID == "PFLEGEAUFTRAG" ||
            x.BO.ViewID == "PFLEGEBERICHT" || x.BO.ViewID == "LEISTUNGSNACHWEIS" || x.BO.ViewID == "LEISTUNGSNACHWEIS2")))
            {
                // Reached only when the backend's resident menu items include at least one of the
                // listed view IDs. This step only calls ScheduleLeiKatPreload and does not touch
                // LeiKatCache itself.
                EventBroadcaster.Current.FireEventAsync<ActivityMessageChangedEventArgs>(new ActivityMessageChangedEventArgs(DORRIVIKApplicationSource.Application.GetStringTranslation("LookUpHitManager_LoadingLeiKat", "Loading LeiKat...")));
                DORRIVIKApplicationSource.Application.CoreBackend.ScheduleLeiKatPreload(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant);
                prf.TakeSample("LeiKatCache");
            }                        

            // The caches below are loaded every time, in this order, each after its progress
            // message and before its profiler sample.
            EventBroadcaster.Current.FireEventAsync<ActivityMessageChangedEventArgs>(new ActivityMessageChangedEventArgs(DORRIVIKApplicationSource.Application.GetStringTranslation("LookUpHitManager_LoadingReiters", "Loading Reiters...")));
            DORRIVIKApplicationSource.Application.ReiterTypCache.ToList();
            prf.TakeSample("ReiterTypCache");

            EventBroadcaster.Current.FireEventAsync<ActivityMessageChangedEventArgs>(new ActivityMessageChangedEventArgs(DORRIVIKApplicationSource.Application.GetStringTranslation("LookUpHitManager_LoadingSchichts", "Loading Schichten...")));
            DORRIVIKApplicationSource.Application.SchichtCache.ToList();
            prf.TakeSample("SchichtCache");

            EventBroadcaster.Current.FireEventAsync<ActivityMessageChangedEventArgs>(new ActivityMessageChangedEventArgs(DORRIVIKApplicationSource.Application.GetStringTranslation("LookUpHitManager_LoadingPflegeStufes", "Loading Pflegestufen...")));
            DORRIVIKApplicationSource.Application.PflegeStufeCache.ToList();
            prf.TakeSample("PflegeStufeCache");

            EventBroadcaster.Current.FireEventAsync<ActivityMessageChangedEventArgs>(new ActivityMessageChangedEventArgs(DORRIVIKApplicationSource.Application.GetStringTranslation("LookUpHitManager_LoadingSchichten", "Loading PL Schichten...")));
            DORRIVIKApplicationSource.Application.PlSchichtCache.ToList();
            prf.TakeSample("PlSchichtCache");

            EventBroadcaster.Current.FireEventAsync<ActivityMessageChangedEventArgs>(new ActivityMessageChangedEventArgs(DORRIVIKApplicationSource.Application.GetStringTranslation("LookUpHitManager_LoadingRaumgerate", "Loading Raumgerate...")));
            DORRIVIKApplicationSource.Application.RaumGeratCache.ToList();
            prf.TakeSample("RaumGeratCache");


            prf.PrintReport();
        }
        

        /// <summary>
        /// Serializable per-type record. All three members are data members, so GetState and
        /// RestoreState round-trip them.
        /// </summary>
        [DataContract]
        [DebuggerDisplay("{GetType()} {LookupType}: {HitTimeStamp.ToString()}")]
        public class LookUpHitInfo
        {
            [DataMember]
            public LookUpTypeEnum LookupType{ get; set; }

            [DataMember]
            public DateTimeOffset HitTimeStamp { get; set; }

            [DataMember]
            public bool IsHit { get; set; }
        }
    }
}
