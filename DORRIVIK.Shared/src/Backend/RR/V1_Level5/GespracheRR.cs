using System;
using System.Runtime.Serialization;
using DORRIVIK.Shared.Backend.RR.V1_Level5;

namespace DORRIVIK.Shared.Backend.RR.V1_Level5
{
	/// <summary>
	/// Conversation with a resident at level 5. It can embed a linked nursing report.
	/// </summary>
	[DataContract]
	public class GespracheRR : ResourceRepresentationBase
	{
		[DataMember]
		public int ID { get; set; }
		[DataMember]
		public int BewohnerID { get; set; } // FK: AnwNote
		/// <summary>
		/// Non-nullable, so an unset time is sent as DateTimeOffset.MinValue.
		/// </summary>
		[DataMember]
		public DateTimeOffset GespracheDatum { get; set; } // Zeitpunkt des Gesprächs
        [DataMember]
        public int? ThemeID { get; set; } // Thema des Gesprächs (Code aus einer Auswahltabelle)
        [DataMember]
        public string ThemeBemerkung { get; set; } // Bemerkung zum Thema
        [DataMember]
        public string Teilnehmende { get; set; } // Die Teilnehmenden des Gesprächs
		[DataMember]
		public string Ist { get; set; } // Lasttexte
		[DataMember]
		public string Soll { get; set; } // Sollt Texte
		[DataMember]
		public string Prozedere { get; set; } // Prozedere
        /// <summary>
        /// A whole number, while the report durations are decimals.
        /// </summary>
        [DataMember]
        public int? Dauer { get; set; } // Dauer des Gesprächs
        [DataMember]
        public int? EinschatzungID { get; set; } // EInschätzung des Gesprächs (LookUpItem)
		[DataMember]
		public Guid? ReiterTypID { get; set; }
        /// <summary>
        /// Optional. It is null when no report is linked, and the receiver must handle that.
        /// </summary>
        [DataMember]
        public PflegeberichtRR Pflegebericht { get; set; }
        [DataMember]
        public bool IsActive { get; set; }
        [DataMember]
        public string LoschBemerkung { get; set; }
    }
}
