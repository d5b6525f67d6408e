/*
 * Serializable record of one documentation entry for a BewohnerID, held as a flat set of lookup
 * IDs, measurements and free-text remarks. Most fields are nullable, so an unset one is written as
 * nil, while ID, BewohnerID, WunddokuDatum, Tachenbildung, Unterminierung and IsActive always
 * carry a value. Later sections repeat a pattern of an ...ID with a matching ...Bemerkung string,
 * and measurements add an ...EinheitID beside the decimal.
 */
using System;
using DORRIVIK.Shared.Backend.RR.V1_Level12;
using System.Runtime.Serialization;

namespace DORRIVIK.Shared.Backend.RR.V1_Level1
{
	[DataContract]
	public class WunddokuRR : ResourceRepresentationBase
	{
		[DataMember]public int ID {get;set;}
		[DataMember]public int BewohnerID {get;set;}
		/// <summary>
		/// This date is not nullable, unlike the three dates below it, so it is sent even when
		/// never assigned.
		/// </summary>
		[DataMember]public DateTimeOffset WunddokuDatum {get;set;}
		[DataMember]public DateTimeOffset? GultigVonDatum {get;set;}
		[DataMember]public DateTimeOffset? GultigBisDatum {get;set;}
		[DataMember]public DateTimeOffset? VerheiltDatum {get;set;}
		[DataMember]public int? WundNr {get;set;}
		/// <summary>
		/// WundX and WundY are nullable independently, and nothing here requires both or neither to
		/// be set.
		/// </summary>
		[DataMember]public int? WundX {get;set;}
		[DataMember]public int? WundY {get;set;}
		[DataMember]public int? WundtypID {get;set;}
		[DataMember]public int? HerkunfttypID {get;set;}
		[DataMember]public string LokalisationBemerkung {get;set;}
		[DataMember]public int? KlassifikationID {get;set;}
		/// <summary>
		/// The decimal has no unit of its own and must be read together with FlacheEinheitID.
		/// </summary>
		[DataMember]public decimal? Flache {get;set;}
		[DataMember]public int? FlacheEinheitID {get;set;}
		[DataMember]public string FlacheBemerkung {get;set;}
		[DataMember]public decimal? Tiefe {get;set;}
		[DataMember]public int? TiefeEinheitID {get;set;}
		[DataMember]public string TiefeBemerkung {get;set;}
		[DataMember]public bool Tachenbildung {get;set;}
		[DataMember]public bool Unterminierung {get;set;}
		[DataMember]public int? NekroseID {get;set;}
		[DataMember]public int? InfektionzeichenID {get;set;}
		[DataMember]public int? ExsudationID {get;set;}
		[DataMember]public int? GranulationID {get;set;}
		[DataMember]public int? EpithelbildungID {get;set;}
		[DataMember]public int? WundgeruchID {get;set;}
		[DataMember]public string WundgeruchBemerkung {get;set;}
		[DataMember]public int? WundumgebungID {get;set;}
		[DataMember]public string WundpflegeBemerkung {get;set;}
		[DataMember]public int? WundreinigungID {get;set;}
		[DataMember]public string WundreinigungBemerkung {get;set;}
		[DataMember]public int? LokaleDesinfektionID {get;set;}
		[DataMember]public string LokaleDesinfektionBemerkung {get;set;}
		[DataMember]public int? WundfullerID {get;set;}
		[DataMember]public string WundfullerBemerkung {get;set;}
		[DataMember]public int? WundabdeckerID {get;set;}
		[DataMember]public string WundabdeckerBemerkung {get;set;}
		[DataMember]public int? VakuumversiegelungID {get;set;}
		[DataMember]public string VakuumversiegelungBemerkung {get;set;}
		[DataMember]public int? WundrandschutzID {get;set;}
		[DataMember]public string WundrandschutzBemerkung {get;set;}
		[DataMember]public int? EinbindenID {get;set;}
		[DataMember]public string EinbindenBemerkung {get;set;}
		[DataMember]public Guid? ReiterTypID {get;set;}
		/// <summary>
		/// The nested PflegeberichtRR is serialized inline with this record, and a null reference
		/// is written as nil.
		/// </summary>
		[DataMember]public PflegeberichtRR Pflegebericht { get; set; }
		[DataMember]public bool IsActive {get;set;}
        [DataMember]public string LoschBemerkung { get; set; }
    }
}
