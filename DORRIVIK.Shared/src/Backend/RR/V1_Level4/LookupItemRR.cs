/*
 * Serializable entry of a named lookup list, pairing an integer ValueID with its name and display
 * texts, optional integer data, a string BinData, an active flag and a MandIDs string.
 */
using System.Runtime.Serialization;
using Zendanix.Belmerel.Shared;

namespace DORRIVIK.Shared.Backend.RR.V1_Level4
{
    [DataContract]
    public class LookupItemRR : ResourceRepresentationBase
    {
        [DataMember]
        public string LookUpName { get; set; }
        [DataMember]
        public int ValueID { get; set; }
        [DataMember]
        public string ValueName { get; set; }
        [DataMember]
        public string Bezeichnung { get; set; }
        [DataMember]
        public string KurzBezeichnung { get; set; }
        [DataMember]
        public int? IntData { get; set; }
        [DataMember]
        public string BinData { get; set; }
        /// <summary>
        /// IsActive is a plain bool, so it serializes as false when never set.
        /// </summary>
        [DataMember]
        public bool IsActive { get; set; }
        [DataMember]
        public string MandIDs { get; set; }
    }
}
