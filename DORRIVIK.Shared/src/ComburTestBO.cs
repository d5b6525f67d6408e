/*
 * Wraps a ComburTestDefBO for display and editing, optionally together with a PflegeberichtBO
 * built from a PflegeberichtDefBO. It extends the base notification map, so that a change to a raw
 * field of the wrapped object, such as an ID or a free-text value, is re-raised under the derived
 * property that reads it. Derived values are computed on each read: the test date and time are
 * split out of one DateTimeOffset, and names and lookup items come from application caches. Each
 * measured value has a Has flag and an Item lookup. Every cache access goes through
 * EDKMApplicationSource.Application and is skipped in design mode where a placeholder is returned.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using Zendanix.Belmerel.Shared;
using System.Runtime.Serialization;

namespace DORRIVIK.Shared
{
    [DataContract]
    [DebuggerDisplay("{GetType()} {BO.ComburTestDatum} - {CreatedBy}")]
    public class ComburTestBO : BOEnhancer<ComburTestDefBO
        , int>
    {
        /// <summary>
        /// Set only through the Pflegebericht property, which raises the change.
        /// </summary>
        [DataMember]
        PflegeberichtBO _pflegebericht = null;

        /// <summary>
        /// The base constructor runs first and already builds the notification map from the
        /// override below. pb is optional, and null leaves Pflegebericht empty.
        /// </summary>
        public ComburTestBO(ComburTestDefBO origBO, PflegeberichtDefBO pb) : base (origBO)
        {
            if (pb != null)
                this.Pflegebericht = new PflegeberichtBO(pb);
            else
                this.Pflegebericht = null;
        }

        /// <summary>
        /// Starts from the base map and adds to it, so the base entries for IsActive, CreatedBy,
        /// Version and VersionSynced stay in force. An existing key such as CreatedBy extends its
        /// current list instead of being replaced.
        /// </summary>
        protected override IDictionary<string, IList<string>> OnGetNotificationPairs()
        {
            var fields = base.OnGetNotificationPairs();

            AddNotificationPair(fields, "BewohnerID", new List<string>() { "BewohnerID" });
            AddNotificationPair(fields, "ReiterTypID", new List<string>() { "ReiterTyp" });
            // The raw timestamp fans out to the two split properties only; the wrapper does not
            // re-raise the ComburTestDatum name itself.
            AddNotificationPair(fields, "ComburTestDatum", new List<string>() { "ComburTestDate", "ComburTestTime" });
            AddNotificationPair(fields, "FachPersonID", new List<string>() { "FachPersonName" });
            AddNotificationPair(fields, "MitarbeiterID", new List<string>() { "MitarbeiterName" });
            // Each measurement has an ID key and a free-text key that both map to its Has flag,
            // because the flag reads both; the matching Item properties have no entry and are not
            // re-raised.
            AddNotificationPair(fields, "LcID", new List<string>() { "HasLC" });
            AddNotificationPair(fields, "Lc", new List<string>() { "HasLC" });
            AddNotificationPair(fields, "NitritID", new List<string>() { "HasNitrit" });
            AddNotificationPair(fields, "Nitrit", new List<string>() { "HasNitrit" });
            AddNotificationPair(fields, "PHID", new List<string>() { "HasPH" });
            AddNotificationPair(fields, "PH", new List<string>() { "HasPH" });
            AddNotificationPair(fields, "EiweissID", new List<string>() { "HasEiweiss" });
            AddNotificationPair(fields, "Eiweiss", new List<string>() { "HasEiweiss" });
            AddNotificationPair(fields, "GlucoseID", new List<string>() { "HasGlucose" });
            AddNotificationPair(fields, "Glucose", new List<string>() { "HasGlucose" });
            AddNotificationPair(fields, "KetonID", new List<string>() { "HasKeton" });
            AddNotificationPair(fields, "Keton", new List<string>() { "HasKeton" });
            AddNotificationPair(fields, "UrobilinogenID", new List<string>() { "HasUrobilinogen" });
            AddNotificationPair(fields, "Urobilinogen", new List<string>() { "HasUrobilinogen" });
            AddNotificationPair(fields, "BilirubinID", new List<string>() { "HasBilirubin" });
            AddNotificationPair(fields, "Bilirubin", new List<string>() { "HasBilirubin" });
            AddNotificationPair(fields, "BlutID", new List<string>() { "HasBlut" });
            AddNotificationPair(fields, "Blut", new List<string>() { "HasBlut" });
            AddNotificationPair(fields, "HaemoglobinID", new List<string>() { "HasHaemoglobin" });
            AddNotificationPair(fields, "Haemoglobin", new List<string>() { "HasHaemoglobin" });
            AddNotificationPair(fields, "UrinTypID", new List<string>() { "UrinTypName" });
            AddNotificationPair(fields, "CreatedBy", new List<string>() { "CreatedBy" });
            
            return fields;
        }

        #region Fields

        public int BewohnerID
        {
            get
            {
                return this.BO.BewohnerID;
            }
            set
            {
                this.BO.BewohnerID = value;
            }
        }

        public DateTimeOffset ComburTestDatum {
            get
            {
                return this.BO.ComburTestDatum;
            }
            set
            {
                this.BO.ComburTestDatum = value;
            }
        }

        /// <summary>
        /// Reads and writes the time part of the single ComburTestDatum through the local-time
        /// helpers; a write assigns a whole new timestamp to the wrapped object. ComburTestDate
        /// below works the same way on the date part.
        /// </summary>
        public TimeSpan ComburTestTime
        {
            get
            {
                return this.BO.ComburTestDatum.ExtractLocalTime();
            }
            set
            {
                this.BO.ComburTestDatum = this.BO.ComburTestDatum.SetLocalTime(value);
            }
        }

        public DateTimeOffset ComburTestDate
        {
            get
            {
                return this.BO.ComburTestDatum.ExtractLocalDate();
            }
            set
            {
                this.BO.ComburTestDatum = this.BO.ComburTestDatum.SetLocalDate(value);
            }
        }

        /// <summary>
        /// FachPersonID is nullable here, and with no ID, or no hit from TryGetData, the result is
        /// empty. Otherwise Name and Vorname are joined with a space plus a trailing space, and
        /// nulls become empty: Name "A" with Vorname null gives "A" followed by two spaces.
        /// </summary>
        public string FachPersonName
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                    return "Dr. Alban";

                if (this.BO.FachPersonID.HasValue)
                {
                    FachPersonBO fachPerson;
                    EDKMApplicationSource.Application.FachPersonCache.TryGetData(
                        this.BO.FachPersonID.Value, out fachPerson);

                    if (fachPerson != null)
                    {
                        return string.Format("{0} {1} ", fachPerson.BO.Name ?? string.Empty, fachPerson.BO.Vorname ?? string.Empty);
                    }
                    else
                    {
                        return string.Empty;
                    }
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// MitarbeiterID is looked up in the user cache. A user that is found is passed to
        /// UserNameConverter with empty extra arguments and the result is turned into a string; no
        /// ID or no match gives an empty string.
        /// </summary>
        public string MitarbeiterName
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                    return "Dr. Dracula";

                if (this.BO.MitarbeiterID.HasValue)
                {
                    var user = EDKMApplicationSource.Application.UserCache
                        .FirstOrDefault(x => x.ID == this.BO.MitarbeiterID.Value);
                    if (user != null)
                    {
                        return new UserNameConverter().Convert(user, string.Empty, string.Empty).ToString();
                    }
                    else
                    {
                        return string.Empty;
                    }
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Matches UrinTypID against the CBUrinTyp lookup cache and shows its Bezeichnung, or an
        /// empty string when the ID is null or unknown.
        /// </summary>
        public string UrinTypName
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                    return "Dauerkatheter";

                if (this.BO.UrinTypID.HasValue)
                {
                    var lu = EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.CBUrinTyp).FirstOrDefault(x => x.ID == this.BO.UrinTypID.GetValueOrDefault());
                    if (lu != null)
                    {
                        return lu.BO.Bezeichnung;
                    }
                    else
                    {
                        return string.Empty;
                    }
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        // LC 
        public bool HasLC
        {
            get
            {
                // A measurement counts as present when either its lookup ID is set or its free
                // text is non-empty, and every Has flag below follows the same rule. Example: LcID
                // null with Lc "" gives false, and LcID null with Lc "x" gives true.
                return this.BO.LcID.HasValue || !string.IsNullOrEmpty(this.BO.Lc);
            }
        }

        /// <summary>
        /// GetValueOrDefault turns a null ID into 0, so with no ID the cache is searched for ID 0
        /// and yields that item or null. Every Item property below behaves the same way with its
        /// own lookup type.
        /// </summary>
        public LookUpItemBO LCItem
        {
            get
            {
                return EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.CBLc).FirstOrDefault(x => x.ID == this.BO.LcID.GetValueOrDefault());
            }
        }

        // Nitrit
        public bool HasNitrit
        {
            get
            {
                return this.BO.NitritID.HasValue || !string.IsNullOrEmpty(this.BO.Nitrit);
            }
        }

        public LookUpItemBO NitritItem
        {
            get
            {
                return EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.CBNitrint).FirstOrDefault(x => x.ID == this.BO.NitritID.GetValueOrDefault());
            }
        }

        // PH
        public bool HasPH
        {
            get
            {
                return this.BO.PHID.HasValue || !string.IsNullOrEmpty(this.BO.PH);
            }
        }

        public LookUpItemBO PHItem
        {
            get
            {
                return EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.CBPH).FirstOrDefault(x => x.ID == this.BO.PHID.GetValueOrDefault());
            }
        }

        // Eiweiss
        public bool HasEiweiss
        {
            get
            {
                return this.BO.EiweissID.HasValue || !string.IsNullOrEmpty(this.BO.Eiweiss);
            }
        }

        public LookUpItemBO EiweissItem
        {
            get
            {
                return EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.CBEiweiss).FirstOrDefault(x => x.ID == this.BO.EiweissID.GetValueOrDefault());
            }
        }

        // Glucose
        public bool HasGlucose
        {
            get
            {
                return this.BO.GlucoseID.HasValue || !string.IsNullOrEmpty(this.BO.Glucose);
            }
        }

        public LookUpItemBO GlucoseItem
        {
            get
            {
                return EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.CBGlucose).FirstOrDefault(x => x.ID == this.BO.GlucoseID.GetValueOrDefault());
            }
        }

        // Keton
        public bool HasKeton
        {
            get
            {
                return this.BO.KetonID.HasValue || !string.IsNullOrEmpty(this.BO.Keton);
            }
        }

        public LookUpItemBO KetonItem
        {
            get
            {
                return EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.CBKeton).FirstOrDefault(x => x.ID == this.BO.KetonID.GetValueOrDefault());
            }
        }

        // Urobilinogen
        public bool HasUrobilinogen
        {
            get
            {
                return this.BO.UrobilinogenID.HasValue || !string.IsNullOrEmpty(this.BO.Urobilinogen);
            }
        }

        public LookUpItemBO UrobilinogenItem
        {
            get
            {
                return EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.CBUrobilinogen).FirstOrDefault(x => x.ID == this.BO.UrobilinogenID.GetValueOrDefault());
            }
        }

        // Bilirubin
        public bool HasBilirubin
        {
            get
            {
                return this.BO.BilirubinID.HasValue || !string.IsNullOrEmpty(this.BO.Bilirubin);
            }
        }

        public LookUpItemBO BilirubinItem
        {
            get
            {
                return EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.CBBilirubin).FirstOrDefault(x => x.ID == this.BO.BilirubinID.GetValueOrDefault());
            }
        }

        // Blut
        public bool HasBlut
        {
            get
            {
                return this.BO.BlutID.HasValue || !string.IsNullOrEmpty(this.BO.Blut);
            }
        }

        public LookUpItemBO BlutItem
        {
            get
            {
                return EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.CBBlut).FirstOrDefault(x => x.ID == this.BO.BlutID.GetValueOrDefault());
            }
        }

        // Haemoglobin
        public bool HasHaemoglobin
        {
            get
            {
                return this.BO.HaemoglobinID.HasValue || !string.IsNullOrEmpty(this.BO.Haemoglobin);
            }
        }

        public LookUpItemBO HaemoglobinItem
        {
            get
            {
                return EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.CBHaemoglobin).FirstOrDefault(x => x.ID == this.BO.HaemoglobinID.GetValueOrDefault());
            }
        }

        public LookUpItemBO UrinTypItem
        {
            get
            {
                // Same lookup as UrinTypName, but returns the item rather than its text.
                return EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.CBUrinTyp).FirstOrDefault(x => x.ID == this.BO.UrinTypID.GetValueOrDefault());
            }
        }

        /// <summary>
        /// Declared without override, so it hides BOEnhancer.CreatedBy: code holding this object as
        /// a BOEnhancer gets the base version, which always shows Kuerzel. Here the account setting
        /// GLB_VisumKurzel2, when true, selects Kuerzel2 instead.
        /// </summary>
        public string CreatedBy
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                    return "XYZ";

                var user = EDKMApplicationSource.Application.UserCache.FirstOrDefault(x => x.ID == this.BO.CreatedBy);

                if (user != null)
                {
                    if (!EDKMApplicationSource.Application.CurrentAccountSettings.GLB_VisumKurzel2)
                        return user.BO.Kuerzel;
                    else
                        return user.BO.Kuerzel2;
                }
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// Design mode returns a fixed sample type. Otherwise the ReiterTypCache entry is returned
        /// whose GlobalID, not ID, equals the wrapped object's ReiterTypID, or null when none
        /// matches.
        /// </summary>
        public ReiterTypBO ReiterTyp
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                    return new ReiterTypBO(new ReiterTypDefBO()
                    {
                        Kuerzel = "TR",
                        Color = -4128769,
                        Bezeichnung = "Test Reiter"
                    });

                var typ = EDKMApplicationSource.Application.ReiterTypCache.FirstOrDefault(x => x.GlobalID == this.BO.ReiterTypID);

                if (typ != null)
                {
                    return typ;
                }
                else
                {
                    return null;
                }
            }
        }
        #endregion

        /// <summary>
        /// Replacing the report raises "Pflegebericht", and assigning the same value per == is
        /// ignored. It has no notification pair, since it is not a field of the wrapped object.
        /// </summary>
        public PflegeberichtBO Pflegebericht
        {
            get
            {
                return this._pflegebericht;
            }
            set
            {
                if (this._pflegebericht == value)
                    return;

                this._pflegebericht = value;
                this.OnPropertyChanged("Pflegebericht");
            }
        }
    }
}
