/*
 * Serializable data contract for one LeiKat entry scoped by a string MandID, with Typ, Nummer and
 * Bezeichnung, several descriptive texts, decimal Ansatz and Dauer, several external code strings
 * and optional grouping IDs. It holds data only.
 */
using System;

using System.Runtime.Serialization;

namespace DORRIVIK.Shared.Backend.RR.V1_Level1
{
    [DataContract]
    public class LeiKatRR : ResourceRepresentationBase
    {
        [DataMember]
        public int ID { get; set; }
        [DataMember]
        public string MandID { get; set; }
        [DataMember]
        public string Typ { get; set; }
        [DataMember]
        public string Nummer { get; set; }
        [DataMember]
        public string Bezeichnung { get; set; }
		[DataMember]
		public string Erlaeuterung { get; set; }
		/// <summary>
		/// These are decimal rather than double, so values keep their exact base-10 digits across
		/// serialization; null means no value was sent.
		/// </summary>
		[DataMember]
		public decimal? Ansatz { get; set; }
		[DataMember]
		public decimal? Dauer { get; set; }
		[DataMember]
		public string FremdKey { get; set; }
		/// <summary>
		/// The codes are strings, so leading zeros survive and no numeric range applies.
		/// </summary>
		[DataMember]
		public string GtIn { get; set; }
		[DataMember]
		public string MiguelCode { get; set; }
		[DataMember]
		public string PharmaCode { get; set; }
		[DataMember]
		public int? Einheit { get; set; }
		[DataMember]
		public int? MedikationsArtID { get; set; }
		[DataMember]
		public int? MediTypID { get; set; }
		[DataMember]
		public bool AbbrechenBar { get; set; }
		[DataMember]
		public bool Limitation { get; set; }
		[DataMember]
		public string Posologie { get; set; }
		[DataMember]
		public string Indikation { get; set; }
		[DataMember]
		public string Kontraindikation { get; set; }
		[DataMember]
		public int? BetaubungsmittelID { get; set; }
		[DataMember]
		public int? GroupID { get; set; }
		[DataMember]
		public int? ItemGrpID { get; set; }
		[DataMember]
		public int? ListenTypID { get; set; }
		[DataMember]
		public Boolean IsActive { get; set; }
	}

}
