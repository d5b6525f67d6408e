/*
 * Serializable data contract for one Haus entry: an ID, a Name, a string MandID and an IsActive
 * flag.
 */
using System;

using System.Runtime.Serialization;

namespace DORRIVIK.Shared.Backend.RR.V1_Level1
{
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
		public Boolean IsActive { get; set; }
	}
}
