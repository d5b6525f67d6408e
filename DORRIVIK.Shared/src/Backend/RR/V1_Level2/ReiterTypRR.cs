using System;
using System.Runtime.Serialization;

namespace DORRIVIK.Shared.Backend.RR.V1_Level2
{
    /// <summary>
    /// Tab type definition at level 2. MandIDs replaces the single MandID of level 1.
    /// </summary>
    [DataContract]
    public class ReiterTypRR : ResourceRepresentationBase
    {
        [DataMember]
        public int ID { get; set; }
        [DataMember]
        public string MandIDs { get; set; }
        [DataMember]
        public string Kuerzel { get; set; }
        [DataMember]
        public string Bezeichnung { get; set; }
        [DataMember]
        public int? Color { get; set; }
        [DataMember]
        public byte[] Icon { get; set; }
        [DataMember]
        public bool IsActive { get; set; }
    }
}
