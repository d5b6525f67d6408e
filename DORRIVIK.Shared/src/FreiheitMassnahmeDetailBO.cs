/*
 * Wraps a FreiheitMassnahmeDetailDefBO in BOEnhancer and adds a computed ReiterTyp, which is
 * looked up on every read from the application's ReiterTypCache by the wrapped object's
 * ReiterTypID. The notification pairs tie ReiterTyp to ReiterTypID, so listeners of the computed
 * value are included when the ID changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace DORRIVIK.Shared
{
    [DataContract]
    [System.Diagnostics.DebuggerDisplay("{GetType()} {BO.SchichtID} - {BO.Von} - {BO.Menge}")]
    public class FreiheitMassnahmeDetailBO
        : BOEnhancer<FreiheitMassnahmeDetailDefBO, Int32>
    {
        public FreiheitMassnahmeDetailBO(FreiheitMassnahmeDetailDefBO origBO)
            : base(origBO)
        {
        }


        #region Notify-Pairs begin
        protected override IDictionary<String, IList<String>> OnGetNotificationPairs()
        {
            IDictionary<String, IList<String>> rv = base.OnGetNotificationPairs();
            // Adds ReiterTyp as the dependent of ReiterTypID to the pairs collected by the base.
            AddNotificationPair(rv, "ReiterTypID", new List<String>() { "ReiterTyp" });
            return rv;
        }
        #endregion Notify-Pairs end

        #region Referenzen begin
        public ReiterTypBO ReiterTyp
        {
            get
            {
                // In design mode a fixed sample is returned, so designers render without the
                // application cache.
                if (EDKMApplicationSource.IsDesignMode)
                    return new ReiterTypBO(new ReiterTypDefBO() { Kuerzel = "TR", Color = -4128769, Bezeichnung = "Test Reiter" });

                // Linear search on every get with no caching. It returns null when no cache
                // entry's GlobalID matches BO.ReiterTypID.
                var tmp = EDKMApplicationSource.Application.ReiterTypCache.FirstOrDefault(x => x.GlobalID == BO.ReiterTypID);
                if (tmp != null)
                    return tmp;
                else
                    return null;
            }
        }
        #endregion Referenzen end
    }
}
