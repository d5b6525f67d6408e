/*
 * Data contract for one Schmerzprot entry of a Bewohner. It holds a required date, an optional
 * GultigBis, several optional lookup IDs each paired with a free-text Bemerkung, two decimal
 * scores, a block of bool flags, optional WundX, WundY and WundNr values, and a nested
 * PflegeberichtRR. It has no logic of its own. The DataContractSerializer writes each [DataMember]
 * property under its property name, so renaming a property changes the wire format.
 */
using System;
using System.Runtime.Serialization;

namespace DORRIVIK.Shared.Backend.RR.V1_Level1
{
    [DataContract]
    public class SchmerzprotRR : ResourceRepresentationBase
    {
        [DataMember]
        public int ID { get; set; }
        [DataMember]
        public int BewohnerID { get; set; }
        [DataMember]
        public DateTimeOffset SchmerzprotDatum { get; set; }
        /// <summary>
        /// Null means no end is set. SchmerzprotDatum is a non-nullable DateTimeOffset, so if the
        /// sender omits it, it arrives as default(DateTimeOffset), which is
        /// DateTimeOffset.MinValue.
        /// </summary>
        [DataMember]
        public DateTimeOffset? GultigBis { get; set; }
        [DataMember]
        public string SchmerzenSeit { get; set; }
        [DataMember]
        public int? HauptschmerzenID { get; set; }
        [DataMember]
        public string HauptschmerzenBemerkung { get; set; }
        [DataMember]
        public string SchmerzDauerBemerkung { get; set; }
        /// <summary>
        /// decimal keeps a value such as 4.5 exact. The nullable type lets a missing score be told
        /// apart from a score of 0.
        /// </summary>
        [DataMember]
        public decimal? VAS { get; set; }
        [DataMember]
        public decimal? ECPA { get; set; }
        [DataMember]
        public int? SchmerzauslID { get; set; }
        [DataMember]
        public string SchmerzauslBemerkung { get; set; }
        [DataMember]
        public int? SchmerzlindID { get; set; }
        [DataMember]
        public string SchmerzlindBemerkung { get; set; }
        /// <summary>
        /// These flags are plain bool, so an omitted member deserializes as false and cannot be
        /// told apart from an explicit false.
        /// </summary>
        [DataMember]
        public bool IsNausea { get; set; }
        [DataMember]
        public bool IsEmesis { get; set; }
        [DataMember]
        public bool IsKonstipation { get; set; }
        [DataMember]
        public bool IsBenommenheit { get; set; }
        [DataMember]
        public bool IsHalluzinationen { get; set; }
        [DataMember]
        public bool IsAngst { get; set; }
        [DataMember]
        public bool IsDepression { get; set; }
        [DataMember]
        public bool IsSchlafrig { get; set; }
        [DataMember]
        public bool IsAktivitat { get; set; }
        [DataMember]
        public string BegleitErschKommentar { get; set; }
        [DataMember]
        public string SchmerzdurchBruche { get; set; }
        [DataMember]
        public int? WundX { get; set; }
        [DataMember]
        public int? WundY { get; set; }
        [DataMember]
        public int? WundNr { get; set; }
        [DataMember]
        public Guid? ReiterTypID { get; set; }
        /// <summary>
        /// Nested contract that is serialized inline with this record. It stays null when the
        /// sender leaves it out, because the serializer does not run constructors.
        /// </summary>
        [DataMember]
        public PflegeberichtRR Pflegebericht { get; set; }
        [DataMember]
        public bool IsActive { get; set; }
        [DataMember]
        public string LoschBemerkung { get; set; }
    }
}
