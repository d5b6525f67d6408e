/*
 * Wraps a doctor's finding record held in the base class's BO and exposes its fields for binding.
 * Date properties split one stored timestamp into separate local date and time parts, and each
 * setter writes back into that timestamp. Name properties turn stored IDs into display text
 * through application-wide caches, and in design mode they return fixed sample values instead. The
 * notification pairs link each stored field to the derived properties that read from it. An
 * optional care-report wrapper is attached when the object is built.
 */
using Zendanix.Belmerel.Shared;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Serialization;

namespace DORRIVIK.Shared
{
    [DataContract]
    [DebuggerDisplay("{GetType()} {BO.GespracheDatum} - {CreatedBy}")]
    public class ArztBefundBO : BOEnhancer<ArztBefundDefBO, Int32>
    {
        #region members
        /// <summary>
        /// Serialized with the object. It is normally set through the Pflegebericht property so
        /// that change notification fires.
        /// </summary>
        [DataMember]
         PflegeberichtBO _pflegebericht;
        #endregion     
        /// <summary>
        /// A null pb leaves Pflegebericht null, and the setter's equality check then returns before
        /// raising any notification. A non-null pb is wrapped in a new PflegeberichtBO.
        /// </summary>
        public ArztBefundBO(ArztBefundDefBO origBO, PflegeberichtDefBO pb)
            : base(origBO)
        {
            if (pb != null)
                Pflegebericht = new PflegeberichtBO(pb);
            else Pflegebericht = null;
        }

        #region override
        /// <summary>
        /// Adds to the base class's pairs rather than replacing them. Each entry lists the
        /// properties derived from one field: for example, ArztBefundDatum maps to ArztBefundDate
        /// and ArztBefundTime, because both getters read that field.
        /// </summary>
        protected override IDictionary<string, IList<string>> OnGetNotificationPairs()
        {
            IDictionary<string, IList<string>> result = base.OnGetNotificationPairs();
            AddNotificationPair(result, "BewohnerID", new List<string>() { "BewohnerID" });
            AddNotificationPair(result, "ReiterTypID", new List<string>() { "ReiterTyp" });
            AddNotificationPair(result, "ArztBefundDatum", new List<string>() { "ArztBefundDate", "ArztBefundTime" });
            AddNotificationPair(result, "AbgesetztDatum", new List<string>() { "AbgesetztDate", "AbgesetztTime" });
            AddNotificationPair(result, "DiagnoseKategorieID", new List<string>() { "DiagnoseKategorieName" });
            AddNotificationPair(result, "UnterDiagnoseKategorieID", new List<string>() { "UnterDiagnoseKategorieName" });
            return result;
        }
        #endregion

        #region properties
        public string DiagnoseKategorieName
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode) return "Diagnose Kategorie";
                // Without an ID there is nothing to look up, so an empty string is returned. The
                // null check also keeps the Int32 cast below from failing.
                if (this.BO.DiagnoseKategorieID != null)
                {
                    DiagnoseKatBO dia = null;
                    // If the cache has no entry for the ID, dia stays null and an empty string is
                    // returned.
                    DORRIVIKApplicationSource.Application.DiagnoseKatCache.TryGetData((Int32)this.BO.DiagnoseKategorieID, out dia);
                    if (dia != null)
                        return dia.BO.Bezeichnung;
                    else return string.Empty;
                }
                else return string.Empty;
            }
        }
        public string UnterDiagnoseKategorieName
        {
            get
            {
                // Resolved the same way as DiagnoseKategorieName and from the same cache, but
                // keyed by the sub-category ID.
                if (DORRIVIKApplicationSource.IsDesignMode) return "Unterdiagnose Kategorie";
                if (this.BO.UnterDiagnoseKategorieID != null)
                {
                    DiagnoseKatBO dia = null;
                    DORRIVIKApplicationSource.Application.DiagnoseKatCache.TryGetData((Int32)this.BO.UnterDiagnoseKategorieID, out dia);
                    if (dia != null)
                        return dia.BO.Bezeichnung;
                    else return string.Empty;
                }
                else return string.Empty;
            }
        }
        public Int32 BewohnerID
        {
            get { return BO.BewohnerID; }
            set { BO.BewohnerID = value; }
        }
        public DateTimeOffset ArztBefundDatum
        {
            get { return BO.ArztBefundDatum; }
            set { BO.ArztBefundDatum = value; }
        }

        /// <summary>
        /// Reads only the local time of day from ArztBefundDatum. The setter replaces that time and
        /// keeps the stored date.
        /// </summary>
        public TimeSpan ArztBefundTime
        {
            get { return BO.ArztBefundDatum.ExtractLocalTime(); }
            set { BO.ArztBefundDatum = BO.ArztBefundDatum.SetLocalTime(value); }
        }

        public DateTimeOffset ArztBefundDate
        {
            // The setter replaces only the local date part and leaves the time of day as it was.
            get { return (DateTimeOffset)BO.ArztBefundDatum.ExtractLocalDate(); }
            set { BO.ArztBefundDatum = BO.ArztBefundDatum.SetLocalDate(value); }
        }

        public DateTimeOffset? AbgesetztDatum
        {
            get { return BO.AbgesetztDatum; }
            set { BO.AbgesetztDatum = value; }
        }
        public DateTimeOffset? AbgesetztDate
        {
            get
            {
                // A null AbgesetztDatum gives a null date. Otherwise the DateTime is converted to
                // a DateTimeOffset.
                DateTime? retVal = BO.AbgesetztDatum.ExtractLocalDate();
                return (retVal == null) ? null : (DateTimeOffset?)retVal;
            }
            set { BO.AbgesetztDatum = BO.AbgesetztDatum.SetLocalDate(value); }
        }

        public TimeSpan? AbgesetztTime
        {
            get { return BO.AbgesetztDatum.ExtractLocalTime(); }
            set { BO.AbgesetztDatum = BO.AbgesetztDatum.SetLocalTime(value); }
        }
        
        public string FachPersonName
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode) return "Dr. Muster";
                if (this.BO.FachPersonID != null)
                {
                    FachPersonBO dia = null;
                    DORRIVIKApplicationSource.Application.FachPersonCache.TryGetData((Int32)this.BO.FachPersonID, out dia);
                    if (dia != null)
                        return String.Format("{0} {1} ", dia.BO.Name ?? string.Empty, dia.BO.Vorname ?? string.Empty);
                    else return string.Empty;
                }
                else return string.Empty;
            }
        }
        public string BefundName
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode) return "BefundName";
                // Scans the Befund lookup cache for the first item whose ID equals BefundID. When
                // nothing matches, an empty string is returned.
                LookUpItemBO item = DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Befund).FirstOrDefault(x => x.ID == this.BO.BefundID);
                if (item != null)
                    return item.BO.Bezeichnung;
                else return string.Empty;
            }
        }

        public ReiterTypBO ReiterTyp
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode) return new ReiterTypBO(new ReiterTypDefBO() { Kuerzel = "TR", Color = -4128769, Bezeichnung = "Test Reiter" });
                // Matches ReiterTypID against each cached entry's GlobalID. When no entry matches,
                // null is returned.
                var item = DORRIVIKApplicationSource.Application.ReiterTypCache.FirstOrDefault(x => x.GlobalID == this.BO.ReiterTypID);
                return item == null ? null : item;
            }
        }

        public PflegeberichtBO Pflegebericht
        {
            get
            {
                return _pflegebericht;
            }

            set
            {
                // Assigning the current value returns early, so no duplicate Pflegebericht change
                // notification is raised.
                if (_pflegebericht == value) return;
                this._pflegebericht = value;
                OnPropertyChanged("Pflegebericht");
            }
        }

        #endregion
    }
}
