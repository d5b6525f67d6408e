/*
 * Serializable record of one test result for a BewohnerID, in which each reading appears twice:
 * once as a free-text string (Lc, Nitrit, PH and so on) and once as a nullable ...ID. The two
 * forms are independent properties, and nothing here keeps them consistent with each other.
 */
using System;
using System.Runtime.Serialization;

namespace DORRIVIK.Shared.Backend.RR.V1_Level12
{
	[DataContract]
	public class ComburTestRR : ResourceRepresentationBase
	{   
		[DataMember]public int ID {get;set;}
		[DataMember]public int BewohnerID {get;set;}
		[DataMember]public DateTimeOffset ComburTestDatum {get;set;}
		/// <summary>
		/// FachPersonID and MitarbeiterID are both optional and independent of each other.
		/// </summary>
		[DataMember]public int? FachPersonID {get;set;}
		[DataMember]public int? MitarbeiterID {get;set;}
		[DataMember]public string Lc {get;set;}
		[DataMember]public string Nitrit {get;set;}
		[DataMember]public string PH {get;set;}
		[DataMember]public string Eiweiss {get;set;}
		[DataMember]public string Glucose {get;set;}
		[DataMember]public string Keton {get;set;}
		[DataMember]public string Urobilinogen {get;set;}
		[DataMember]public string Bilirubin {get;set;}
		[DataMember]public string Blut {get;set;}
		[DataMember]public string Haemoglobin {get;set;}
		[DataMember]public string Bemerkung {get;set;}
		/// <summary>
		/// These are the ...ID counterparts of the strings above, in the same order, and a reading
		/// may have text, an ID, both or neither.
		/// </summary>
		[DataMember]public int? LcID {get;set;}
		[DataMember]public int? NitritID {get;set;}
		[DataMember]public int? PHID {get;set;}
		[DataMember]public int? EiweissID {get;set;}
		[DataMember]public int? GlucoseID {get;set;}
		[DataMember]public int? KetonID {get;set;}
		[DataMember]public int? UrobilinogenID {get;set;}
		[DataMember]public int? BilirubinID {get;set;}
		[DataMember]public int? BlutID {get;set;}
		[DataMember]public int? HaemoglobinID {get;set;}
		[DataMember]public int? UrinTypID {get;set;}
		[DataMember]public Guid? ReiterTypID {get;set;}
		[DataMember]public PflegeberichtRR Pflegebericht { get; set; }
		[DataMember]public bool IsActive {get;set;}
        [DataMember]public string LoschBemerkung { get; set; }
    }
}
