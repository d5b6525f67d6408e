/*
 * Data contract for one Bewohner's limits for vital values. Each measure has a nullable Min and
 * Max under the existing labels, and there are three extra weight options. Puls, Blutdruck and
 * AtemFreq use int?, while measures with fractions use decimal?. Null leaves a bound unset, and
 * the class keeps no rule between a Min and its Max.
 */
using System.Runtime.Serialization;

namespace DORRIVIK.Shared.Backend.RR.V1_Level1
{
    [DataContract]
    public class VitalwerteOptionsRR : ResourceRepresentationBase
    {
        /// <summary>
        /// ID and BewohnerID are non-nullable ints, so an omitted one arrives as 0.
        /// </summary>
        [DataMember]
        public int ID { get; set; }
        [DataMember]
        public int BewohnerID { get; set; }
        // Puls
        [DataMember]
        public int? PulsMin { get; set; }
        [DataMember]
        public int? PulsMax { get; set; }
        // Temperatur
        [DataMember]
        public decimal? TemperaturMin { get; set; }
        [DataMember]
        public decimal? TemperaturMax { get; set; }
        // Blutdruck
        [DataMember]
        public int? BlutdruckSysMin { get; set; }
        [DataMember]
        public int? BlutdruckSysMax { get; set; }
        [DataMember]
        public int? BlutdruckDiaMin { get; set; }
        [DataMember]
        public int? BlutdruckDiaMax { get; set; }
        // Blutzucker
        [DataMember]
        public decimal? BlutzuckerMin { get; set; }
        [DataMember]
        public decimal? BlutzuckerMax { get; set; }
        // Gewicht
        [DataMember]
        public decimal? GewichtMin { get; set; }
        [DataMember]
        public decimal? GewichtMax { get; set; }
        /// <summary>
        /// GewichtWoche is a three-state bool?, with null distinct from false.
        /// GewichtWocheIntervall and GewichtChangeIn are separate decimal? values and are not
        /// derived from it.
        /// </summary>
        [DataMember]
        public bool? GewichtWoche { get; set; }
        [DataMember]
        public decimal? GewichtWocheIntervall { get; set; }
        [DataMember]
        public decimal? GewichtChangeIn { get; set; }
        // BMI
        [DataMember]
        public decimal? BMIMin { get; set; }
        [DataMember]
        public decimal? BMIMax { get; set; }
        // Groesse
        [DataMember]
        public decimal? GrosseMin { get; set; }
        [DataMember]
        public decimal? GrosseMax { get; set; }
        // AtemFrequenz
        [DataMember]
        public int? AtemFreqMin { get; set; }
        [DataMember]
        public int? AtemFreqMax { get; set; }
        // O2
        [DataMember]
        public decimal? O2Min { get; set; }
        [DataMember]
        public decimal? O2Max { get; set; }
        // Kniehoehe
        [DataMember]
        public decimal? KniehoheMin { get; set; }
        [DataMember]
        public decimal? KniehoheMax { get; set; }
        // Quickwert
        [DataMember]
        public decimal? QuickwertMin { get; set; }
        [DataMember]
        public decimal? QuickwertMax { get; set; }
    }
}
