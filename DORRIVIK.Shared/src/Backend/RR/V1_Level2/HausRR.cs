using System;
using System.Runtime.Serialization;

namespace DORRIVIK.Shared.Backend.RR.V1_Level2
{
    /// <summary>
    /// House record at level 2, fetched DAC-wide; same fields as level 1.
    /// </summary>
    [DataContract]
    public class HausRR : ResourceRepresentationBase
    {
        [DataMember]
        public int ID { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string MandID { get; set; }
        [DataMember]
        public bool IsActive { get; set; }
    }
}
