/*
 * Wraps a PflegeberichtDefBO and adds derived values for display. These include names looked up in
 * application caches for its codes and IDs, the ReiterTypBO for its ReiterTypID, and the creator's
 * Kuerzel. It also splits EreignisDatum2 into separate date and time parts and flags whether any
 * Massnahmen or Medikament data is filled. In design mode the lookups return fixed sample values
 * instead of reading the caches. OnGetNotificationPairs links wrapped properties to the derived
 * ones that read them.
 */
using Zendanix.Belmerel.Shared;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Diagnostics;

namespace DORRIVIK.Shared
{
    [DataContract]
    [DebuggerDisplay("{GetType()} {BO.EreignisDatum} - {BO.EreignisBemerkung}")]
    public class PflegeberichtBO : BOEnhancer<PflegeberichtDefBO, int>
    {
        public PflegeberichtBO(PflegeberichtDefBO origBO) : base(origBO)
        {
        }

        protected override IDictionary<string, IList<string>> OnGetNotificationPairs()
        {
            // Extends the base pairs: each key is a wrapped property name, and its list names the
            // derived properties computed from it. For example, MassnahmeAndMedikationPresent
            // appears under both MassnahmenID and MedikamentID, and EreignisDatum2 maps to both
            // its date and time parts.
            var dictionary = base.OnGetNotificationPairs();

            AddNotificationPair(dictionary, nameof(BO.EreignisCode), new List<string> { nameof(EreignisName) });
            AddNotificationPair(dictionary, nameof(BO.AktionCode), new List<string> { nameof(AktionName) });
            AddNotificationPair(dictionary, nameof(BO.BesondCode), new List<string> { nameof(BesondName) });
            AddNotificationPair(dictionary, nameof(BO.ReiterTypID), new List<string> { nameof(ReiterTyp) });
            AddNotificationPair(dictionary, nameof(BO.EreignisDatum2), new List<string> { nameof(EreignisDate2), nameof(EreignisTime2) });
            AddNotificationPair(dictionary, nameof(BO.MassnahmenID), new List<string> { nameof(MassnahmeName), nameof(MassnahmeAndMedikationPresent) });
            AddNotificationPair(dictionary, nameof(BO.MedikamentID), new List<string> { nameof(MedikamentName), nameof(MassnahmeAndMedikationPresent) });

            return dictionary;
        }

        #region Business related

        public TimeSpan? EreignisTime2
        {
            // The setter replaces EreignisDatum2 with the value SetLocalTime builds from the
            // current value and the new time. Together with EreignisDate2, this lets the date and
            // the time be edited separately on one stored value.
            get => BO.EreignisDatum2.ExtractLocalTime();
            set => BO.EreignisDatum2 = BO.EreignisDatum2.SetLocalTime(value);
        }

        public DateTimeOffset? EreignisDate2
        {
            get => BO.EreignisDatum2.ExtractLocalDate();
            set => BO.EreignisDatum2 = BO.EreignisDatum2.SetLocalDate(value);
        }

        public String CreatedBy
        {
            get
            {
                // Design mode skips the application caches and returns a fixed sample value; the
                // lookups below follow the same pattern.
                if (DORRIVIKApplicationSource.IsDesignMode)
                    return "BMO";

                // Matches the wrapped CreatedBy against user IDs in the cache and returns an empty
                // string, not null, when no user matches.
                var userCache = DORRIVIKApplicationSource.Application.UserCache.FirstOrDefault(x => x.ID == BO.CreatedBy);
                return (userCache != null ?userCache.BO.Kuerzel: string.Empty);
            }
        }

        public String EreignisName
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                    return "hat Angst vor";

                // Searches the cache for this property's own lookup type; an unknown code yields
                // an empty string, as in AktionName and BesondName.
                var lookUpItemCache = DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Ereignis).FirstOrDefault(x => x.ID == BO.EreignisCode);
                return (lookUpItemCache != null ? lookUpItemCache.BO.Bezeichnung : string.Empty);
            }
        }

        public String AktionName
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                    return "Arzt informiert";

                var lookUpItemCache = DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Aktion).FirstOrDefault(x => x.ID == BO.AktionCode);
                return (lookUpItemCache != null ? lookUpItemCache.BO.Bezeichnung : string.Empty);
            }
        }

        public String BesondName
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                    return "Bew. ist sehr motiviert";

                var lookUpItemCache = DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Besonderes).FirstOrDefault(x => x.ID == BO.BesondCode);
                return (lookUpItemCache != null ? lookUpItemCache.BO.Bezeichnung : string.Empty);
            }
        }

        public String MedikamentName
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                    return "Medikament name";

                // Without a MedikamentID there is nothing to look up and the name is empty; a null
                // result from TryGetData also gives an empty string.
                if (BO.MedikamentID.HasValue)
                {
                    LeiKatBO leiKatBo;
                    DORRIVIKApplicationSource.Application.LeiKatCache.TryGetData(BO.MedikamentID.Value, out leiKatBo);
                    return (leiKatBo != null ? leiKatBo.BO.Bezeichnung : string.Empty);
                }
                return string.Empty;
            }
        }

        public String MassnahmeName
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                    return "Massnahme name";

                if (BO.MassnahmenID.HasValue)
                {
                    LeiKatBO leiKatBo;
                    DORRIVIKApplicationSource.Application.LeiKatCache.TryGetData(BO.MassnahmenID.Value, out leiKatBo);
                    return (leiKatBo != null ? leiKatBo.BO.Bezeichnung : string.Empty);
                }
                return string.Empty;
            }
        }

        public ReiterTypBO ReiterTyp
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                    return new ReiterTypBO(new ReiterTypDefBO { Kuerzel = "TR", Color = -4128769, Bezeichnung = "Test Reiter" });

                // Unlike the name properties, this returns null when no cached ReiterTypBO has a
                // matching GlobalID.
                return DORRIVIKApplicationSource.Application.ReiterTypCache.FirstOrDefault(x => x.GlobalID == BO.ReiterTypID);
            }
        }

        /// <summary>
        /// True as soon as any of the six Massnahmen or Medikament fields is set, with empty
        /// strings counting as unset. For example, with only MedikamentDauer given, the inner
        /// conjunction is false and the result is true.
        /// </summary>
        public Boolean MassnahmeAndMedikationPresent => !
            (String.IsNullOrEmpty(BO.MassnahmenBemerkung) &&
             BO.MassnahmenID == null &&
             BO.MassnahmenDauer == null &&
             String.IsNullOrEmpty(BO.MedikamentBemerkung) &&
             BO.MedikamentDauer == null &&
             BO.MedikamentID == null);

        #endregion
    }
}
