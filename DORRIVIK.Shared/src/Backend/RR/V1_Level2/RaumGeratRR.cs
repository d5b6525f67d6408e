using System;
using System.Runtime.Serialization;

namespace DORRIVIK.Shared.Backend.RR.V1_Level2
{
    /// <summary>
    /// Room or equipment lookup entry at level 2, scoped through MandIDs.
    /// </summary>
    [DataContract]
    public class RaumGeratRR : ResourceRepresentationBase
    {
        [DataMember]
        public int ID { get; set; }
        [DataMember]
        public string MandIDs { get; set; }
        [DataMember]
        public string Bezeichnung { get; set; }
        [DataMember]
        public bool IsActive { get; set; }
    }
}
