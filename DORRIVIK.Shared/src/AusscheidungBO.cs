/*
 * Wraps an AusscheidungDefBO for display, optionally pairing it with a wrapper around a
 * PflegeberichtDefBO. Plain properties pass reads and writes through to the wrapped BO, while the
 * name properties resolve IDs against application caches and return placeholder text in design
 * mode. OnGetNotificationPairs links each BO property to the wrapper properties derived from it,
 * so a change in the BO also refreshes dependent display values such as names and the split date
 * and time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zendanix.Belmerel.Shared;
using System.Runtime.Serialization;
using DORRIVIK.Shared.Backend.RR;
using System.Diagnostics;

namespace DORRIVIK.Shared
{
    /// <summary>
    /// Geschäftsobjekt für die Entität AusscheidungBO
    /// </summary>
    [DataContract]
    [DebuggerDisplay("{GetType()} {BO.KontaktDatum} - {CreatedBy} - {BO.Fragen}")]
    public class AusscheidungBO : BOEnhancer<AusscheidungDefBO, Int32>
    {
        /// <summary>
        /// The private field carries the DataMember attribute, so the report is serialized directly
        /// from the field rather than through the property.
        /// </summary>
        [DataMember]
        private PflegeberichtBO _pflegebericht;

        public AusscheidungBO(AusscheidungDefBO origBO, PflegeberichtDefBO pb) : base(origBO)
        {
            if (pb != null)
            {
                // A null report leaves the property null; because the field already starts null,
                // the setter's equality check returns early and no notification is raised for that
                // case.
                this.Pflegebericht = new PflegeberichtBO(pb);
            }
            else
            {
                this.Pflegebericht = null;            
            }
        }

        protected override IDictionary<string, IList<string>> OnGetNotificationPairs()
        {
            IDictionary<string, IList<string>> dic = base.OnGetNotificationPairs();

            // Each pair maps a BO property name to the wrapper properties that must be
            // re-notified; one change to AusscheidungDatum refreshes the full value plus its date
            // and time views, and each ID change refreshes its display name.
            AddNotificationPair(dic, "BewohnerID", new List<string> { "BewohnerID" });
            AddNotificationPair(dic, "ReiterTypID", new List<string> { "ReiterTyp" });
            AddNotificationPair(dic, "AusscheidungDatum", new List<string> { "AusscheidungDatum", "AusscheidungDate", "AusscheidungTime" });
            AddNotificationPair(dic, "AusscheidungartID", new List<string> { "AusscheidungartName" });
            AddNotificationPair(dic, "AusscheidungBemerkungID", new List<string> { "AusscheidungBemerkungName" });


            return dic;
        }

        public int BewohnerID { get { return this.BO.BewohnerID; } set { this.BO.BewohnerID = value; } }
        public DateTimeOffset AusscheidungDatum { get { return this.BO.AusscheidungDatum; } set { this.BO.AusscheidungDatum = value; } }
        /// <summary>
        /// Date and time are two views of the single AusscheidungDatum; each write replaces the
        /// whole value with the helper's result applied to the current value.
        /// </summary>
        public TimeSpan AusscheidungTime { get { return this.BO.AusscheidungDatum.ExtractLocalTime(); } set { this.BO.AusscheidungDatum = this.BO.AusscheidungDatum.SetLocalTime(value); } }
        public DateTimeOffset AusscheidungDate { get { return (DateTimeOffset)this.BO.AusscheidungDatum.ExtractLocalDate(); } set { this.BO.AusscheidungDatum = this.BO.AusscheidungDatum.SetLocalDate(value); } }

        public string AusscheidungartName
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                    return "Artname";
                // Looks up the cached lookup entry by ID; no matching entry, or an entry without a
                // BO, gives an empty string instead of null.
                return EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Ausscheidungart).FirstOrDefault(x => x.ID == this.BO.AusscheidungartID)?.BO.Bezeichnung ?? String.Empty;
            }
        }

        public string AusscheidungBemerkungName
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                    return "Bemerkungtype";
                return EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Ausscheidungbemerkung).FirstOrDefault(x => x.ID == this.BO.AusscheidungBemerkungID)?.BO.Bezeichnung ?? String.Empty;
            }
        }        

        public string CreatedBy
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                    return "XYZ";
                return EDKMApplicationSource.Application.UserCache.FirstOrDefault(x => x.ID == this.BO.CreatedBy)?.BO.Kuerzel ?? String.Empty;
            }
        }

        public ReiterTypBO ReiterTyp
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                    return new ReiterTypBO(new ReiterTypDefBO { Kuerzel = "TR", Color = -4128769, Bezeichnung = "Test Reiter" });
                // Matches on GlobalID rather than ID; no match gives null.
                return EDKMApplicationSource.Application.ReiterTypCache.FirstOrDefault(x => x.GlobalID == this.BO.ReiterTypID);
            }
        }

        public PflegeberichtBO Pflegebericht
        {
            get { return _pflegebericht; }
            set
            {
                if (_pflegebericht == value)
                    return;

                _pflegebericht = value;
                OnPropertyChanged("Pflegebericht");
            }
        }
    }
}
