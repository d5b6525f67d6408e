/*
 * Serializable record that combines descriptive text, several code strings and optional numeric
 * classifications into one flat entry. It has no BewohnerID, so unlike the V1_Level1 records it is
 * not tied to one person. MandIDs is a single string rather than a list.
 */
using System.Runtime.Serialization;

namespace DORRIVIK.Shared.Backend.RR.V1_Level11
{
	[DataContract]
	public class LeiKatRR : ResourceRepresentationBase
	{
		[DataMember]public int ID {get;set;}
		[DataMember]public string Typ {get;set;}
		[DataMember]public string Nummer {get;set;}
		[DataMember]public string Bezeichnung {get;set;}
		[DataMember]public string Erlaeuterung {get;set;}
		/// <summary>
		/// Ansatz and Dauer are nullable decimals, so zero and unset can be told apart on the wire.
		/// </summary>
		[DataMember]public decimal? Ansatz {get;set;}
		[DataMember]public decimal? Dauer {get;set;}
		[DataMember]public string FremdKey {get;set;}
		[DataMember]public string GtIn {get;set;}
		[DataMember]public string MiguelCode {get;set;}
		[DataMember]public string PharmaCode {get;set;}
		/// <summary>
		/// Einheit is a nullable int, not a string like the code fields above it.
		/// </summary>
		[DataMember]public int? Einheit {get;set;}
		[DataMember]public int? MedikationsArtID {get;set;}
		[DataMember]public int? MediTypID {get;set;}
		/// <summary>
		/// The bools AbbrechenBar, Limitation and IsActive are always serialized, and each defaults
		/// to false when unset.
		/// </summary>
		[DataMember]public bool AbbrechenBar {get;set;}
		[DataMember]public bool Limitation {get;set;}
		[DataMember]public string Posologie {get;set;}
		[DataMember]public string Indikation {get;set;}
		[DataMember]public string Kontraindikation {get;set;}
		[DataMember]public int? BetaubungsmittelID {get;set;}
		[DataMember]public int? GroupID {get;set;}
		[DataMember]public int? ItemGrpID {get;set;}
		[DataMember]public int? ListenTypID {get;set;}
		[DataMember]public int? LeistungsKategorieID {get;set;}
		[DataMember]public int? UserActionID {get;set;}
		[DataMember]public int? UserActionTypeID {get;set;}
		[DataMember]public string LNErfassungsTyp {get;set;}
		[DataMember]public bool IsActive {get;set;}
		[DataMember]public string MandIDs {get;set;}
	}
}
