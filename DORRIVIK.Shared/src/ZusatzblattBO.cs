/*
 * Wraps a ZusatzblattDefBO for binding by passing BewohnerID and Bemerkung through to the wrapped
 * BO, and pairs it with a PflegeberichtBO built at construction. The notification pairs map
 * property names raised by the wrapped BO to the wrapper names to re-raise, so a ReiterTypID
 * change surfaces as ReiterTyp. ReiterTyp is looked up again on every read instead of being
 * stored.
 */
using Zendanix.Belmerel.Shared;
using SQLite;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Serialization;

namespace DORRIVIK.Shared
{
    [DataContract]
    [DebuggerDisplay("{GetType()} {BO.CreatedOn} - {CreatedBy}")]
    public class ZusatzblattBO : BOEnhancer<ZusatzblattDefBO, Int32>
    {
        /// <summary>
        /// The private field itself is the data member, so the wrapped Pflegebericht is serialized
        /// directly.
        /// </summary>
        [DataMember]
        private PflegeberichtBO _pflegebericht;

        public ZusatzblattBO(ZusatzblattDefBO origBO,PflegeberichtDefBO pb)
            : base(origBO)
        { 
            // With a null definition the setter returns early because the field is already null,
            // so no change notification is raised.
            if(pb!=null)
                this.Pflegebericht = new PflegeberichtBO(pb);
            else
                this.Pflegebericht = null;
        }

        protected override IDictionary<string, IList<string>> OnGetNotificationPairs()
        {
            var ret = base.OnGetNotificationPairs();
            AddNotificationPair(ret, "MandID", new List<string>() { "MandID" });
            AddNotificationPair(ret, "BewohnerID", new List<string>() { "BewohnerID" });
            AddNotificationPair(ret, "ReiterTypID", new List<string>() { "ReiterTyp" });
            AddNotificationPair(ret, "Bemerkung", new List<string>() { "Bemerkung" });

            return ret;
        }

        public Int32 BewohnerID
        {
            get { return this.BO.BewohnerID; }
            set { this.BO.BewohnerID = value; }
        }

        public String Bemerkung
        {
            get { return this.BO.Bemerkung; }
            set { this.BO.Bemerkung = value; }
        }

        public ReiterTypBO ReiterTyp
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                {
                    // In design mode a fixed sample ReiterTypBO is returned, and the application
                    // cache is never touched.
                    return new ReiterTypBO(new ReiterTypDefBO() { Kuerzel = "TR", Color = -4128769, Bezeichnung = "Test Reiter" });
                }
                // Takes the first cache entry whose GlobalID equals the wrapped BO's ReiterTypID,
                // and yields null when none matches.
                var ret = EDKMApplicationSource.Application.ReiterTypCache.FirstOrDefault(x => x.GlobalID == BO.ReiterTypID);
                if (ret != null) return ret;
                return null;
            }
        }

        public PflegeberichtBO Pflegebericht
        {
            get { return _pflegebericht; }
            set
            {
                // Compares by reference, so assigning the same instance raises no notification.
                if (this._pflegebericht == value) return;
                _pflegebericht = value;
                OnPropertyChanged("Pflegebericht");
            }
        }
    }
}
