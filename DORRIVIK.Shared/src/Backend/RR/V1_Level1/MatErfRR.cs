/*
 * Serializable data contract for one dated record linked to a BewohnerID. It holds an optional
 * MaterialID with a nullable decimal Menge, a remark, an embedded PflegeberichtRR, and IsActive
 * alongside a LoschBemerkung. MatErfDatum is non-nullable and defaults when absent.
 */
using System;

using System.Runtime.Serialization;

namespace DORRIVIK.Shared.Backend.RR.V1_Level1
{
    [DataContract]
    public class MatErfRR : ResourceRepresentationBase
    {
        [DataMember]
        public int ID { get; set; }
        [DataMember]
        public int BewohnerID { get; set; }
        [DataMember]
        public DateTimeOffset MatErfDatum { get; set; }
        [DataMember]
        public int? MaterialID { get; set; }
		[DataMember]
		public decimal? Menge { get; set; }
		[DataMember]
		public string Bemerkung { get; set; }
		[DataMember]
		public Guid? ReiterTypID { get; set; }
		[DataMember]
		public PflegeberichtRR Pflegebericht { get; set; }
		[DataMember]
		public Boolean IsActive { get; set; }
		[DataMember]
        public string LoschBemerkung { get; set; }
    }

}
