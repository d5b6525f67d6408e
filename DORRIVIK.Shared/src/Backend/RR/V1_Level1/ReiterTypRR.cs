/*
 * Data contract for one ReiterTyp entry: ID, MandID, Kuerzel, Bezeichnung, an optional Color, an
 * Icon byte array and IsActive.
 */
using System.Runtime.Serialization;

namespace DORRIVIK.Shared.Backend.RR.V1_Level1
{
    [DataContract]
    public class ReiterTypRR : ResourceRepresentationBase
    {
        [DataMember]
        public int ID { get; set; }
        [DataMember]
        public string MandID { get; set; }
        [DataMember]
        public string Kuerzel { get; set; }
        [DataMember]
        public string Bezeichnung { get; set; }
        [DataMember]
        public int? Color { get; set; }
        /// <summary>
        /// Raw bytes sent whole with the record; the value may be null.
        /// </summary>
        [DataMember]
        public byte[] Icon { get; set; }
        [DataMember]
        public bool IsActive { get; set; }
    }
}
