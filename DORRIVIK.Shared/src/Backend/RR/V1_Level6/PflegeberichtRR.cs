using System;
using System.Runtime.Serialization;


namespace DORRIVIK.Shared.Backend.RR.V1_Level6
{
    /// <summary>
    /// Nursing report at level 6. Unlike level 5, it has no BedarfMedikamentID.
    /// </summary>
    [DataContract]
    public class PflegeberichtRR : ResourceRepresentationBase
    {
        [DataMember]
        public int ID { get; set; } // Primärschlüssel

        /// <summary>
        /// This is a non-nullable int, so a report always belongs to a resident. It is sent as 0 if
        /// it was never set.
        /// </summary>
        [DataMember]
        public int BewohnerID { get; set; } // FK zur Tabelle AnwNote (Bewohner)
        /// <summary>
        /// This is a non-nullable DateTimeOffset, so an unset value goes out as
        /// DateTimeOffset.MinValue rather than null.
        /// </summary>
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
        /// <summary>
        /// A plain bool, so it is always sent.
        /// </summary>
        [DataMember]
        public bool IsActive { get; set; } // ob der Datensatz aktiv ist (Ärztliche Anordnung anstelle Bericht)
        [DataMember]
        public string LoschBemerkung { get; set; } // Ausführungsdaten bei Löschen oder Ablehnen des Berichteintrags, wird editiert in einem Editor

        [DataMember]
        public int? AnordnungID { get; set; } // FK zu AnwEditorListItem

        [DataMember]
        public int? MassnahmenID { get; set; } // FK zur Tabelle MassnahmenKatalog

        [DataMember]
        public string MassnahmenBemerkung { get; set; } // Ausführungsdaten, wird editiert in einem Editor

        /// <summary>
        /// Duration in minutes. For example, 1.5 means ninety seconds. Null means no duration was
        /// entered.
        /// </summary>
        [DataMember]
        public decimal? MassnahmenDauer { get; set; } // Dauer der Maßnahme(Eingabe immer in Minuten)
        /// <summary>
        /// An int, not a bool. Null means the state is unknown, which is kept apart from 0.
        /// </summary>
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
        /// Nullable. Per its comment, a value is set only when an order is no longer current.
        /// </summary>
        [DataMember]
        public DateTimeOffset? EreignisDatum2 { get; set; } // Ende (bei Ärztlichen Anordnungen, die nicht mehr Aktuell sind, ist dieses Datum ungleich NULL)
        [DataMember]
        public string ReferenceFrom { get; set; } // BO-Objekttyp der Referenz
        /// <summary>
        /// Used together with ReferenceFrom, which names the type of the referenced record.
        /// </summary>
        [DataMember]
        public Guid? ReferenceGuid { get; set; } // Referenz-Feld
    }
}
