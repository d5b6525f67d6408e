/*
 * Carries one lookup value as a flat data contract whose members are all serialized as they stand.
 */
using System;
using System.Runtime.Serialization;

namespace DORRIVIK.Shared.Backend.RR.V1_Level2
{
    /// <summary>
    /// Lookup value at level 2: the level 1 fields plus MandIDs, sent as one comma list.
    /// </summary>
    [DataContract]
    public class LookupItemRR : ResourceRepresentationBase
    {
        [DataMember]
        public string LookUpName { get; set; }
        /// <summary>
        /// ValueID is a plain int, so an unset value is sent as 0.
        /// </summary>
        [DataMember]
        public int ValueID { get; set; }
        [DataMember]
        public string ValueName { get; set; }
        [DataMember]
        public string Bezeichnung { get; set; }
        [DataMember]
        public string KurzBezeichnung { get; set; }
        /// <summary>
        /// This is nullable, so a missing number stays distinct from 0.
        /// </summary>
        [DataMember]
        public int? IntData { get; set; }
        [DataMember]
        public string BinData { get; set; }
        [DataMember]
        public bool IsActive { get; set; }
        [DataMember]
        public string MandIDs { get; set; }
    }
}
