/*
 * Serializable record of optional measurement values for one BewohnerID, where each value is
 * paired with its own nullable ...ID property. DataContractSerializer writes only the [DataMember]
 * properties, under their property names, so renaming one changes the wire format. A nested
 * PflegeberichtRR travels inside the same payload.
 */
using System;
using DORRIVIK.Shared.Backend.RR.V1_Level12;
using System.Runtime.Serialization;

namespace DORRIVIK.Shared.Backend.RR.V1_Level1
{
	[DataContract]
	public class VitalwerteRR : ResourceRepresentationBase
	{  
		[DataMember]public int ID {get;set;}
		[DataMember]public int BewohnerID {get;set;}
		/// <summary>
		/// This date is not nullable, unlike MessungDatum, so an unset value is sent as
		/// default(DateTimeOffset) rather than as nil.
		/// </summary>
		[DataMember]public DateTimeOffset VitalwerteDatum {get;set;}
		[DataMember]public DateTimeOffset? MessungDatum {get;set;}
		[DataMember]public Int32? Puls {get;set;}
		[DataMember]public Int32? PulsID {get;set;}
		[DataMember]public decimal? Temperatur {get;set;}
		[DataMember]public Int32? TemperaturID {get;set;}
		[DataMember]public Int32? BlutdruckSys {get;set;}
		[DataMember]public Int32? BlutdruckDia {get;set;}
		[DataMember]public Int32? BlutdruckID {get;set;}
		[DataMember]public decimal? Blutzucker {get;set;}
		[DataMember]public Int32? BlutzuckerID {get;set;}
		[DataMember]public decimal? Gewicht {get;set;}
		[DataMember]public Int32? GewichtID {get;set;}
		[DataMember]public decimal? Grosse {get;set;}
		[DataMember]public Int32? GrosseID {get;set;}
		[DataMember]public int? AtemFreq {get;set;}
		[DataMember]public Int32? AtemFreqID {get;set;}
		[DataMember]public decimal? O2 {get;set;}
		[DataMember]public Int32? O2ID {get;set;}
		[DataMember]public decimal? Kniehohe {get;set;}
		[DataMember]public Int32? KniehoheID {get;set;}
		[DataMember]public decimal? Quickwert {get;set;}
		[DataMember]public Int32? QuickwertID {get;set;}
		[DataMember]public decimal? Customwert {get;set;}
		[DataMember]public Int32? CustomwertID {get;set;}
		[DataMember]public Guid? ReiterTypID {get;set;}
		[DataMember]public PflegeberichtRR Pflegebericht { get; set; }
		/// <summary>
		/// A new instance has IsActive false unless a caller sets it.
		/// </summary>
		[DataMember]public bool IsActive {get;set;}
        [DataMember]public string LoschBemerkung { get; set; }
    }
}
