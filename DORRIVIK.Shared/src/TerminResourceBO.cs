/*
 * Wraps one resource entry of an appointment and turns its three optional IDs into display names
 * by looking them up in FachPersonCache, UserCache and RaumGeratCache. The notification pairs make
 * a change of an ID re-announce the matching name. TerminBO joins these names into its resource
 * summaries.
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
    [DebuggerDisplay("{GetType()} {BO.TerminResourceDatum} - {CreatedBy}")]
    public class TerminResourceBO : BOEnhancer<TerminResourceDefBO, int>
    {
        public TerminResourceBO(TerminResourceDefBO origBO)
            : base(origBO)
        {
        }

        protected override System.Collections.Generic.IDictionary<string, System.Collections.Generic.IList<string>> OnGetNotificationPairs()
        {
            var pairs = base.OnGetNotificationPairs();

            // Each ID drives exactly one name property.
            AddNotificationPair(pairs, "FachPersonID", new[] { "FachPersonName" });
            AddNotificationPair(pairs, "MitarbeiterID", new[] { "MitarbeiterName" });
            AddNotificationPair(pairs, "RaumGeratID", new[] { "RaumGeratName" });
            return pairs;
        }

        #region SmartEdit properties

        /// <summary>
        /// Returns "Name Vorname " with a trailing space, using empty text for a null part. An
        /// unset ID, or one for which no entry comes back from the cache, gives an empty string.
        /// </summary>
        public string FachPersonName
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                    return "Dr. Alban";
                if (BO.FachPersonID != null)
                {
                    FachPersonBO fachP;
                    // The boolean result of TryGetData is not used; only whether fachP comes back
                    // non-null decides the outcome.
                    DORRIVIKApplicationSource.Application.FachPersonCache.TryGetData(BO.FachPersonID.Value, out fachP);
                    if (fachP != null)
                        return string.Format("{0} {1} ", fachP.BO.Name ?? string.Empty, fachP.BO.Vorname ?? string.Empty);
                    else
                        return string.Empty;
                }
                return string.Empty;
            }
        }

        public string MitarbeiterName
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                    return "MitarbeiterName";
                // A null MitarbeiterID matches no user and gives an empty string. Otherwise
                // UserNameConverter formats the found user.
                var mit = DORRIVIKApplicationSource.Application.UserCache.FirstOrDefault(x => x.ID == BO.MitarbeiterID);
                if (mit != null)
                    return new UserNameConverter().Convert(mit, String.Empty, String.Empty).ToString();
                return string.Empty;
            }
        }

        public string RaumGeratName
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                    return "RaumGeratName";
                // A null RaumGeratID matches nothing and gives an empty string. Otherwise the
                // entry's Bezeichnung is returned.
                var rg = DORRIVIKApplicationSource.Application.RaumGeratCache.FirstOrDefault(x => x.ID == BO.RaumGeratID);
                if (rg != null)
                    return rg.BO.Bezeichnung;
                return string.Empty;
            }
        }

        #endregion
    }
}
