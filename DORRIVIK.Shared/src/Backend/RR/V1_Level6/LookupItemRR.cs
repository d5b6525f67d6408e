/*
 * Serializable entry of a named lookup list: integer ValueID with name and display texts, optional
 * integer data, an optional integer Color, a string BinData, an active flag and a MandIDs string,
 * plus inherited audit fields.
 */
using System.Runtime.Serialization;

namespace DORRIVIK.Shared.Backend.RR.V1_Level6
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
        public int? Color { get; set; }
        [DataMember]
        public string BinData { get; set; }
        [DataMember]
        public bool IsActive { get; set; }
        [DataMember]
        public string MandIDs { get; set; }
    }
}
