/*
 * Wraps a SozBetreuDefBO, exposed as BO, and adds view-level properties on top of its stored
 * fields. The single SozBetreuDatum value is split into separate date and time parts. The lookup
 * ID is resolved to a display name, and the tab-type Guid to a ReiterTypBO, from application-wide
 * caches. An optional PflegeberichtBO is attached at construction. OnGetNotificationPairs ties
 * each stored property name to the wrapper properties derived from it. Outside design mode, the
 * resolving getters need EDKMApplicationSource.Application and its caches to be available.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.Diagnostics;
using Zendanix.Belmerel.Shared;

namespace DORRIVIK.Shared
{
    [DataContract]
    [DebuggerDisplay("{GetType()} {BO.SozBetreuDatum} - {CreatedBy}")]
    public class SozBetreuBO : BOEnhancer<SozBetreuDefBO, int>
    {
        /// <summary>
        /// Private but marked DataMember, so the attached report is part of the serialized
        /// contract.
        /// </summary>
        [DataMember]
        PflegeberichtBO _pflegebericht;

        public SozBetreuBO(SozBetreuDefBO origBO, PflegeberichtDefBO pb)
            : base(origBO)
        {
            // A null pb leaves Pflegebericht null; otherwise the definition object is wrapped in a
            // new PflegeberichtBO.
            if (pb != null)
            {
                Pflegebericht = new PflegeberichtBO(pb);
            }
            else
            {
                Pflegebericht = null;
            }
        }
        protected override IDictionary<string, IList<string>> OnGetNotificationPairs()
        {
            IDictionary<string, IList<string>> addtl = base.OnGetNotificationPairs();
            // Each key is a stored property name, mapped to the wrapper names computed from it.
            // For example, SozBetreuDatum maps to both SozBetreuDate and SozBetreuTime, and
            // ReiterTypID maps to ReiterTyp.
            AddNotificationPair(addtl, "MandID", new List<string> { "MandID" });
            AddNotificationPair(addtl, "BewohnerID", new List<string> { "BewohnerID" });
            AddNotificationPair(addtl, "ReiterTypID", new List<string> { "ReiterTyp" });
            AddNotificationPair(addtl, "SozBetreuDatum", new List<string> { "SozBetreuDate", "SozBetreuTime" });
            AddNotificationPair(addtl, "SozBetreuID", new List<string>() { "SozBetreuName" });
            return addtl;
        }

        #region Accessors
        public Int32 BewohnerID { get { return BO.BewohnerID; } set { BO.BewohnerID = value; } }

        public DateTimeOffset SozBetreuDatum { get { return BO.SozBetreuDatum; } set { BO.SozBetreuDatum = value; } }

        /// <summary>
        /// Setting the time rewrites SozBetreuDatum through SetLocalTime, and setting SozBetreuDate
        /// goes through SetLocalDate, so both parts live in the one stored DateTimeOffset.
        /// </summary>
        public TimeSpan SozBetreuTime { get { return BO.SozBetreuDatum.ExtractLocalTime(); } set { BO.SozBetreuDatum = BO.SozBetreuDatum.SetLocalTime(value); } }

        public DateTimeOffset SozBetreuDate { get { return (DateTimeOffset)BO.SozBetreuDatum.ExtractLocalDate(); } set { BO.SozBetreuDatum = BO.SozBetreuDatum.SetLocalDate(value); } }

        public string SozBetreuName
        {
            get
            {
                // Design mode returns a fixed placeholder without touching the application cache.
                if (EDKMApplicationSource.IsDesignMode)
                {
                    return "SozBetreuname";
                }
                // Linear search of the SozBetreu lookup cache by ID; no match yields an empty
                // string rather than null.
                LookUpItemBO p = EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.SozBetreu).FirstOrDefault(x => x.ID == BO.SozBetreuID);
                if (p != null)
                {
                    return p.BO.Bezeichnung;
                }
                return string.Empty;
            }
        }

        public ReiterTypBO ReiterTyp
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                {
                    return new ReiterTypBO(new ReiterTypDefBO
                    {
                        Kuerzel = "TR",
                        Color = -4128769,
                        Bezeichnung = "Test Reiter"
                    });
                }
                // Matches the cached item's GlobalID against the stored ReiterTypID; no match
                // returns null, so callers must handle a missing tab type.
                ReiterTypBO item = EDKMApplicationSource.Application.ReiterTypCache.FirstOrDefault(x => x.GlobalID == BO.ReiterTypID);
                if (item != null)
                {
                    return item;
                }
                return null;
            }
        }

        public PflegeberichtBO Pflegebericht
        {
            get { return _pflegebericht; }
            set { if (_pflegebericht == value) return; _pflegebericht = value; OnPropertyChanged(); }
        }

        #endregion
    }
}
