using System;
using System.Runtime.Serialization;

namespace DORRIVIK.Shared.Backend.RR.V1_Level5
{
	/// <summary>
	/// Nursing report at level 5. It has BedarfMedikamentID, which level 6 no longer has.
	/// </summary>
	[DataContract]
	public class PflegeberichtRR : ResourceRepresentationBase
	{
		[DataMember]
		public int ID { get; set; } // Primärschlüssel

		[DataMember]
		public int BewohnerID { get; set; } // FK zur Tabelle AnwNote (Bewohner)
		[DataMember]
		public DateTimeOffset EreignisDatum { get; set; } // Eintrittsdatum, wird editiert in eine Datum/Zeit-Component
		[DataMember]
		public int? EreignisCode { get; set; } // FK zu Lookup-Tabelle, wird editiert über einen Picker
		[DataMember]
		public string EreignisBemerkung { get; set; } // Ausführungsdaten, wird editiert in einem Editor
		[DataMember]
		public int? AktionCode { get; set; } // FK zu Lookup-Tabelle, wird editiert über einen Picker
		[DataMember]
		public string AktionBemerkung { get; set; } // Zusatzdaten, wird editiert in einem Editor
		[DataMember]
		public int? BesondCode { get; set; } // FK zu Lookup-Tabelle, wird editiert über einen Picker
		[DataMember]
		public string BesondBemerkung { get; set; } // Besonderheits-Daten, wird editiert in einem Editor
        [DataMember]
        public bool IsActive { get; set; } // ob der Datensatz aktiv ist (Ärztliche Anordnung anstelle Bericht)
        [DataMember]
        public string LoschBemerkung { get; set; } // Ausführungsdaten bei Löschen oder Ablehnen des Berichteintrags, wird editiert in einem Editor

		/// <summary>
		/// This member has no counterpart in the level-6 record.
		/// </summary>
		[DataMember]
		public int? BedarfMedikamentID { get; set; }
		[DataMember]
		public int? AnordnungID { get; set; } // FK zu AnwEditorListItem
        [DataMember]
		public int? MassnahmenID { get; set; } // FK zur Tabelle MassnahmenKatalog
		[DataMember]
		public string MassnahmenBemerkung { get; set; } // Ausführungsdaten, wird editiert in einem Editor
		/// <summary>
		/// Duration in minutes, for example 15.0 for a quarter hour.
		/// </summary>
		[DataMember]
		public decimal? MassnahmenDauer { get; set; } // Dauer der Maßnahme(Eingabe immer in Minuten)
		[DataMember]
		public int? MassnahmenErledigt { get; set; } // ob die Massnahme erledigt ist
		[DataMember]
		public int? IQPMassnahmeCode { get; set; } // Merkmal Integriertes Qualitätsmanagement (IQP)
		[DataMember]
		public string IQPMassnahmeBeschreibung { get; set; } // Beschreibung zum Code

        // Medikamente
		[DataMember]
		public int? MedikamentID { get; set; } // FK zur Tabelle MedikamentenKatalog
		[DataMember]
		public string MedikamentBemerkung { get; set; } // Ausführungsdaten, wird editiert in einem Editor
		[DataMember]
		public decimal? MedikamentDauer { get; set; } // Dauer des der Behandlung(Eingabe immer in Minuten)

		[DataMember]
		public Guid? ReiterTypID { get; set; } // BO-Objekttyp
		/// <summary>
		/// Null while the order is still current, according to its own comment.
		/// </summary>
		[DataMember]
		public DateTimeOffset? EreignisDatum2 { get; set; } // Ende (bei Ärztlichen Anordnungen, die nicht mehr Aktuell sind, ist dieses Datum ungleich NULL)
		[DataMember]
		public string ReferenceFrom { get; set; } // BO-Objekttyp der Referenz
		[DataMember]
		public Guid? ReferenceGuid { get; set; } // Referenz-Feld

	}
}
