/*
 * Serializable data contract for one lookup value: a LookUpName and an int ValueID, display texts
 * in ValueName, Bezeichnung and KurzBezeichnung, an optional IntData, a string BinData and an
 * IsActive flag.
 */
using System;

using System.Runtime.Serialization;

namespace DORRIVIK.Shared.Backend.RR.V1_Level1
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
		[DataMember]
		public Boolean IsActive { get; set; }
    }
}
