/*
 * Serializable record that links a BewohnerID to a WundNr, a WundGUID and a Bezeichnung; the
 * numbers and the Guid are not nullable, so unset ones are sent as their defaults rather than as
 * nil.
 */
using System;
using System.Runtime.Serialization;

namespace DORRIVIK.Shared.Backend.RR.V1_Level1
{
	[DataContract]
	public class WundPhotoRR : ResourceRepresentationBase
	{
		[DataMember]public int ID {get;set;}
		[DataMember]public int BewohnerID {get;set;}
        [DataMember]public int WundNr { get; set; }
        [DataMember]public Guid WundGUID { get; set; }
        [DataMember]public string Bezeichnung {get;set;}
		[DataMember]public bool IsActive {get;set;}
	}
}
