/*
 * Wraps a measure definition object, held as BO by the base class, with properties for views and
 * bindings, and keeps a list of detail entries and an optional report beside it. The Von, Bis and
 * UberprufungDatum timestamps are also exposed as separate date and time parts that read and write
 * the same field. Comma-separated ID strings are parsed into integer sequences, and IDs are
 * resolved into display text through the application's user, lookup and tab-type caches. The
 * notification pairs tie each changed field to the derived properties that must refresh with it.
 * In design mode most display properties return fixed sample values and do not touch the caches.
 */
using Zendanix.Belmerel.Shared;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;

namespace DORRIVIK.Shared
{
    /// <summary>
    /// Of this class's own members, only the two fields marked DataMember below take part in
    /// data-contract serialization; the computed properties do not.
    /// </summary>
    [DataContract]
    [DebuggerDisplay("{GetType()} Nr.{BO.Nr} Von:{BO.Von} Bis:{BO.Bis}")]
    public class FreiheitMassnahmeBO : BOEnhancer<FreiheitMassnahmeDefBO, int>
    {
        /// <summary>
        /// Null when the constructor received no report definition.
        /// </summary>
        [DataMember]
        private PflegeberichtBO _pflegebericht;

        /// <summary>
        /// Data-contract deserialization does not run field initializers, so a deserialized
        /// instance holds only what was serialized here.
        /// </summary>
        [DataMember]
        private ObservableCollection<FreiheitMassnahmeDetailBO> _detailEntries = new ObservableCollection<FreiheitMassnahmeDetailBO>();

        /// <summary>
        /// detailEntries must not be null, because OrderByDescending throws on a null source. A
        /// null pb leaves Pflegebericht null.
        /// </summary>
        public FreiheitMassnahmeBO(FreiheitMassnahmeDefBO origBO, IEnumerable<FreiheitMassnahmeDetailDefBO> detailEntries, PflegeberichtDefBO pb)
            : base(origBO)
        {
            if (pb != null) Pflegebericht = new PflegeberichtBO(pb);
            else Pflegebericht = null;

            // Entries are stored newest review date first, so index 0 holds the latest review. For
            // example, review dates in the order March, January, May are stored as May, March,
            // January.
            DetailEntries.Clear();
            DetailEntries.AddRange(
                detailEntries
                .OrderByDescending(x => x.UberprufungDatum)
                .Select(x => new FreiheitMassnahmeDetailBO(x)));
        }

        #region change notification helper
        /// <summary>
        /// Each pair maps a field of the wrapped object to the properties whose values depend on
        /// it. For example, a change to Von raises Von, VonDate, VonTime and the combined FromTo
        /// text.
        /// </summary>
        protected override IDictionary<string, IList<string>> OnGetNotificationPairs()
        {
            var auto = base.OnGetNotificationPairs();

            AddNotificationPair(auto, "MandID", new List<String> { "MandID" });
            AddNotificationPair(auto, "BewohnerID", new List<String> { "BewohnerID" });
            // The tab type is resolved from ReiterTypID, so only the ReiterTyp property depends on
            // that field.
            AddNotificationPair(auto, "ReiterTypID", new List<String> { "ReiterTyp" });
            AddNotificationPair(auto, "Von", new List<String> { "Von", "VonDate", "VonTime", "FromTo" });
            AddNotificationPair(auto, "Bis", new List<String> { "Bis", "BisDate", "BisTime", "FromTo" });
            AddNotificationPair(auto, "UberprufungDatum", new List<String> { "UberprufungDatum", "UberprufungDate", "UberprufungTime" });
            // The four ID-list fields each drive the matching comma-joined Info text built from
            // the lookup cache.
            AddNotificationPair(auto, "VerhaltenIDs", new List<String> { "VerhaltenInfo", "Verhalten" });
            AddNotificationPair(auto, "UrsacheIDs", new List<String> { "UrsacheInfo", "Ursache" });
            AddNotificationPair(auto, "AlternativeIDs", new List<String> { "AlternativeInfo", "Alternative" });
            AddNotificationPair(auto, "BeglMassnahmeIDs", new List<String> { "BeglMassnahmeInfo", "BeglMassnahme" });
            // The early-stop date drives both the presence flag and its formatted text, while the
            // early-stop user ID drives only the signer name.
            AddNotificationPair(auto, "VorzeitigDatum", new List<String> { "VorzeitigAbgesetztDatumPresent", "VorzeitigAbgesetztDatumText" });
            AddNotificationPair(auto, "VorzeitigID", new List<String> { "VorzeitigAbgesetztVisumName" });

            return auto;
        }
        #endregion

        #region interface
        public int BewohnerID
        {
            get
            {
                return BO.BewohnerID;
            }

            set
            {
                BO.BewohnerID = value;
            }
        }

        public DateTimeOffset Von
        {
            get
            {
                return BO.Von;
            }

            set
            {
                BO.Von = value;
            }
        }

        /// <summary>
        /// VonDate and VonTime both read and write the single Von field. Editing either one changes
        /// Von and, through the pairs above, refreshes Von, VonDate, VonTime and FromTo together.
        /// </summary>
        public DateTimeOffset VonDate
        {
            get
            {
                return BO.Von.ExtractLocalDate();
            }
            set
            {
                BO.Von = BO.Von.SetLocalDate(value);
            }
        }

        public TimeSpan VonTime
        {
            get
            {
                return BO.Von.ExtractLocalTime();
            }
            set
            {
                BO.Von = BO.Von.SetLocalTime(value);
            }
        }

        public DateTimeOffset? Bis
        {
            get
            {
                return BO.Bis;
            }

            set
            {
                BO.Bis = value;
            }
        }

        /// <summary>
        /// Returns null when Bis is null, so bindings see an empty end date rather than a default
        /// value.
        /// </summary>
        public DateTimeOffset? BisDate
        {
            get
            {
                var rv = BO.Bis.ExtractLocalDate();
                if (rv == null) return null;
                return rv.Value;
            }
            set
            {
                BO.Bis = BO.Bis.SetLocalDate(value);
            }
        }

        /// <summary>
        /// Like BisDate, this is derived from the nullable Bis field and stays null while no end is
        /// set.
        /// </summary>
        public TimeSpan? BisTime
        {
            get
            {
                return BO.Bis.ExtractLocalTime();
            }
            set
            {
                BO.Bis = BO.Bis.SetLocalTime(value);
            }
        }

        public DateTimeOffset? UberprufungDatum
        {
            get
            {
                return BO.UberprufungDatum;
            }

            set
            {
                BO.UberprufungDatum = value;
            }
        }

        /// <summary>
        /// The date and time parts of the review timestamp share one field, just as Von and Bis do.
        /// </summary>
        public DateTimeOffset? UberprufungDate
        {
            get
            {
                var rv = BO.UberprufungDatum.ExtractLocalDate();
                if (rv == null) return null;
                return rv.Value;
            }
            set
            {
                BO.UberprufungDatum = BO.UberprufungDatum.SetLocalDate(value);
            }
        }

        public TimeSpan? UberprufungTime
        {
            get
            {
                return BO.UberprufungDatum.ExtractLocalTime();
            }
            set
            {
                BO.UberprufungDatum = BO.UberprufungDatum.SetLocalTime(value);
            }
        }

        /// <summary>
        /// Returns an empty string when there is no early-stop date or when the converter returns
        /// null. Otherwise the date is passed through DateTimeConverter with no target type and no
        /// parameter, and the result is turned into a string.
        /// </summary>
        public string VorzeitigAbgesetztDatumText
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                {
                    return "10.12.2016";
                }

                if (BO.VorzeitigDatum.HasValue)
                {
                    var converter = new DateTimeConverter();
                    var rv = converter.Convert(BO.VorzeitigDatum, null, null);
                    if (rv != null) return rv.ToString();

                    return String.Empty;
                }
                else return String.Empty;
            }
        }

        public string VorzeitigAbgesetztBemerkung
        {
            get
            {
                return BO.VorzeitigBemerkung;
            }

            set
            {
                BO.VorzeitigBemerkung = value;
            }
        }

        /// <summary>
        /// Looks up the early-stop user by ID in the user cache and returns "Name Vorname " with a
        /// trailing space. A null name part becomes empty, so a missing Vorname gives "Name  ". An
        /// unknown user or no ID gives an empty string.
        /// </summary>
        public string VorzeitigAbgesetztVisumName
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                {
                    return "Dr. Dracula";
                }

                if (BO.VorzeitigID.HasValue)
                {
                    var rv = EDKMApplicationSource.Application.UserCache.FirstOrDefault(x => x.ID == BO.VorzeitigID.Value);
                    if (rv != null) return String.Format("{0} {1} ", rv.BO.Name ?? String.Empty, rv.BO.Vorname ?? String.Empty);

                    return String.Empty;
                }
                else return String.Empty;
            }
        }

        public bool VorzeitigAbgesetztDatumPresent
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                {
                    return true;
                }

                return BO.VorzeitigDatum.HasValue;
            }
        }

        /// <summary>
        /// Both ends are formatted with the "G" pattern of the current culture in local time. When
        /// Bis is null the text ends in " - ", which shows an open-ended range.
        /// </summary>
        public String FromTo
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                {
                    return "1.5.2015 - 15.5.2015";
                }

                StringBuilder builder = new StringBuilder();

                builder.Append(String.Format("{0:G} - ", this.Von.LocalDateTime));
                if (this.Bis.HasValue)
                {
                    builder.Append(String.Format("{0:G}", this.Bis.Value.LocalDateTime));
                }
                return builder.ToString();
            }
        }

        /// <summary>
        /// Resolves EinschrGrundID against the EmGrund lookup cache and returns an empty string
        /// when no entry matches.
        /// </summary>
        public string EinschrGrundName
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                {
                    return "EinschrGrundName";
                }

                var item = EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.EmGrund).FirstOrDefault(x => x.ID == BO.EinschrGrundID);

                if (item != null)
                {
                    return item.BO.Bezeichnung;
                }
                else
                {
                    return String.Empty;
                }
            }
        }

        /// <summary>
        /// Resolves EinschrArtID the same way, against the EmArt lookup cache.
        /// </summary>
        public string EinschrArtName
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                {
                    return "EinschrArtName";
                }

                var item = EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.EmArt).FirstOrDefault(x => x.ID == BO.EinschrArtID);

                if (item != null)
                {
                    return item.BO.Bezeichnung;
                }
                else
                {
                    return String.Empty;
                }
            }
        }

        /// <summary>
        /// Each parsed ID is looked up in the EmVerhalt cache, and IDs without a cache entry are
        /// skipped. The names are joined with ", ", and the final Trim removes the trailing
        /// separator; it also strips commas or spaces at the outer ends of the first and last
        /// names. For IDs 3 and 7 where only 3 is cached, the result is just the name for 3.
        /// </summary>
        public String VerhaltenInfo
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                {
                    return "V1, V2, V3, ...";
                }

                StringBuilder builder = new StringBuilder();
                foreach (var id in this.VerhaltenIDs)
                {
                    var val = EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.EmVerhalt).FirstOrDefault(x => x.ID == id);
                    if (val != null)
                    {
                        builder.Append(String.Format("{0}, ", val.BO.Bezeichnung));
                    }
                }
                return builder.ToString().Trim(new char[] { ',', ' ' });
            }
        }

        /// <summary>
        /// Splits the stored string on commas. Tokens that fail to parse become -1 and are then
        /// dropped along with negative numbers, so "3,x,-2,7" yields 3 and 7. Int32.TryParse
        /// accepts surrounding whitespace, so "3, 7" also works. Duplicates are kept, and the query
        /// is lazy, so each enumeration re-reads the current BO string.
        /// </summary>
        public IEnumerable<Int32> VerhaltenIDs
        {
            get
            {
                if (String.IsNullOrEmpty(this.BO.VerhaltenIDs))
                {
                    return new List<Int32>();
                }

                return this.BO.VerhaltenIDs.Split(new char[] { ',' }).Select(s => Int32.TryParse(s, out int result) ? result : -1).Where(x => x >= 0);
            }
        }

        /// <summary>
        /// Same join-and-trim pattern as VerhaltenInfo, using the EmUrsache cache.
        /// </summary>
        public String UrsacheInfo
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                {
                    return "U1, U2, U3, ...";
                }

                StringBuilder builder = new StringBuilder();
                foreach (var id in this.UrsacheIDs)
                {
                    var val = EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.EmUrsache).FirstOrDefault(x => x.ID == id);
                    if (val != null)
                    {
                        builder.Append(String.Format("{0}, ", val.BO.Bezeichnung));
                    }
                }
                return builder.ToString().Trim(new char[] { ',', ' ' });
            }
        }

        /// <summary>
        /// Same parsing rules as VerhaltenIDs: bad or negative tokens are dropped and evaluation is
        /// lazy.
        /// </summary>
        public IEnumerable<Int32> UrsacheIDs
        {
            get
            {
                if (String.IsNullOrEmpty(this.BO.UrsacheIDs))
                {
                    return new List<Int32>();
                }

                return this.BO.UrsacheIDs.Split(new char[] { ',' }).Select(s => Int32.TryParse(s, out int result) ? result : -1).Where(x => x >= 0);
            }
        }

        /// <summary>
        /// Same join-and-trim pattern, using the EmAlternative cache.
        /// </summary>
        public String AlternativeInfo
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                {
                    return "A1, A2, A3, ...";
                }

                StringBuilder builder = new StringBuilder();
                foreach (var id in this.AlternativeIDs)
                {
                    var val = EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.EmAlternative).FirstOrDefault(x => x.ID == id);
                    if (val != null)
                    {
                        builder.Append(String.Format("{0}, ", val.BO.Bezeichnung));
                    }
                }
                return builder.ToString().Trim(new char[] { ',', ' ' });
            }
        }

        /// <summary>
        /// Same parsing rules as VerhaltenIDs, applied to the AlternativeIDs string.
        /// </summary>
        public IEnumerable<Int32> AlternativeIDs
        {
            get
            {
                if (String.IsNullOrEmpty(this.BO.AlternativeIDs))
                {
                    return new List<Int32>();
                }

                return this.BO.AlternativeIDs.Split(new char[] { ',' }).Select(s => Int32.TryParse(s, out int result) ? result : -1).Where(x => x >= 0);
            }
        }

        /// <summary>
        /// Same join-and-trim pattern, using the EmBeglMassname cache.
        /// </summary>
        public String BeglMassnahmeInfo
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                {
                    return "BM1, BM2, BM3, ...";
                }

                StringBuilder builder = new StringBuilder();

                foreach (var id in this.BeglMassnahmeIDs)
                {
                    var val = EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.EmBeglMassname).FirstOrDefault(x => x.ID == id);
                    if (val != null)
                    {
                        builder.Append(String.Format("{0}, ", val.BO.Bezeichnung));
                    }
                }

                return builder.ToString().Trim(new char[] { ',', ' ' });
            }
        }

        /// <summary>
        /// Same parsing rules as VerhaltenIDs, applied to the BeglMassnahmeIDs string.
        /// </summary>
        public IEnumerable<Int32> BeglMassnahmeIDs
        {
            get
            {
                if (String.IsNullOrEmpty(this.BO.BeglMassnahmeIDs))
                {
                    return new List<Int32>();
                }

                return this.BO.BeglMassnahmeIDs.Split(new char[] { ',' }).Select(s => Int32.TryParse(s, out int result) ? result : -1).Where(x => x >= 0);
            }
        }

        public bool IsActive
        {
            get
            {
                return BO.IsActive;
            }

            set
            {
                BO.IsActive = value;
            }
        }

        /// <summary>
        /// Returns the short code (Kuerzel) of the creating user from the user cache, or an empty
        /// string if that user is not cached.
        /// </summary>
        public string CreatedBy
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                {
                    return "BMO";
                }

                var user = EDKMApplicationSource.Application.UserCache.FirstOrDefault(x => x.ID == BO.CreatedBy);
                if (user != null)
                {
                    return user.BO.Kuerzel;
                }
                else
                {
                    return String.Empty;
                }
            }
        }

        /// <summary>
        /// The setter raises a change only when the reference differs. A collection assigned here
        /// is stored as given and is not re-sorted the way the constructor sorts its input.
        /// </summary>
        public ObservableCollection<FreiheitMassnahmeDetailBO> DetailEntries
        {
            get
            {
                return this._detailEntries;
            }

            protected set
            {
                if (DetailEntries == value) return;
                _detailEntries = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Matches on GlobalID rather than ID and returns null when no cached tab type matches.
        /// </summary>
        public ReiterTypBO ReiterTyp
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                {
                    return new ReiterTypBO(new ReiterTypDefBO { Kuerzel = "TR", Color = unchecked((int)4290838527), Bezeichnung = "Test Reiter" });
                }

                var rv = EDKMApplicationSource.Application.ReiterTypCache.FirstOrDefault(x => x.GlobalID == BO.ReiterTypID);

                if (rv != null) return rv;

                return null;
            }
        }

        /// <summary>
        /// Reference equality skips redundant change notifications when the same report object is
        /// assigned again.
        /// </summary>
        public PflegeberichtBO Pflegebericht
        {
            get
            {
                return this._pflegebericht;
            }

            set
            {
                if (_pflegebericht == value) return;
                _pflegebericht = value;
                OnPropertyChanged();
            }
        }

        #endregion
    }
}
