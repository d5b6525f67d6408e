/*
 * Data contract for one Station with its ID, Name, MandID, an int HausID and an IsActive flag.
 */
using System.Runtime.Serialization;

namespace DORRIVIK.Shared.Backend.RR.V1_Level1
{
    [DataContract]
    public class StationRR : ResourceRepresentationBase
    {
        [DataMember]
        public int ID { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string MandID { get; set; }
        [DataMember]
        public int HausID { get; set; }
        [DataMember]
        public bool IsActive { get; set; }
    }
}
