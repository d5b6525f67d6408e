/*
 * Serializable record that holds a single free-text Bemerkung for one BewohnerID, with the same
 * ReiterTypID, nested PflegeberichtRR, IsActive and LoschBemerkung members as the other records in
 * this namespace.
 */
using System;
using DORRIVIK.Shared.Backend.RR.V1_Level12;
using System.Runtime.Serialization;

namespace DORRIVIK.Shared.Backend.RR.V1_Level1
{
	[DataContract]
	public class ZusatzblattRR : ResourceRepresentationBase
	{  
		[DataMember]public int ID {get;set;}
		[DataMember]public int BewohnerID {get;set;}
		[DataMember]public string Bemerkung {get;set;}
		[DataMember]public Guid? ReiterTypID {get;set;}
		[DataMember]public PflegeberichtRR Pflegebericht { get; set; }
		[DataMember]public bool IsActive {get;set;}
        [DataMember]public string LoschBemerkung { get; set; }
    }
}
