/*
 * Serializable data contract for one Mandant, with an int ID alongside a string MandID, name and
 * address fields, an int SprachID, three PN_ flags and IsActive.
 */
using System;

using System.Runtime.Serialization;

namespace DORRIVIK.Shared.Backend.RR.V1_Level1
{
    [DataContract]
    public class MandantRR : ResourceRepresentationBase
    {
        [DataMember]
        public int ID { get; set; }
        [DataMember]
        public string MandID { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string Adresse1 { get; set; }
		[DataMember]
		public string Adresse2 { get; set; }
		[DataMember]
		public string PLZ { get; set; }
		[DataMember]
		public int SprachID { get; set; }
		/// <summary>
		/// The PN_ flags are plain bools, so a payload that omits one reads it as false.
		/// </summary>
		[DataMember]
		public Boolean PN_Med { get; set; }
		[DataMember]
		public Boolean PN_Inj { get; set; }
		[DataMember]
		public Boolean PN_Verord { get; set; }
		[DataMember]
		public Boolean IsActive { get; set; }
    }
}
