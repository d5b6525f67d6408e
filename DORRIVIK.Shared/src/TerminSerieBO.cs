/*
 * Wraps a series definition without adding properties, so the only notification pairs are the base
 * ones. TerminBO creates it when it is given a series definition.
 */
using Zendanix.Belmerel.Shared;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace DORRIVIK.Shared
{
    [DataContract]
    [DebuggerDisplay("{GetType()} {BO.TerminSerieDatum} - {CreatedBy}")]
    public class TerminSerieBO : BOEnhancer<TerminSerieDefBO, int>
    {
        public TerminSerieBO(TerminSerieDefBO origBO)
            : base(origBO)
        {
        }

        /// <summary>
        /// Returns the base table unchanged.
        /// </summary>
        protected override System.Collections.Generic.IDictionary<string, System.Collections.Generic.IList<string>> OnGetNotificationPairs()
        {
            return base.OnGetNotificationPairs();
        }

        #region SmartEdit properties


        #endregion
    }
}
