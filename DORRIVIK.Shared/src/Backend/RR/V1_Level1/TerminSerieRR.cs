/*
 * Data contract for the repeat rule of a Termin series, held in TerminRR.Serie. BeginnDatum is
 * required, while EndDatum, Serienanzahl, ZeitVon, ZeitBis and Dauer are optional. Wiederholung
 * selects the rule kind, and the nullable settings are grouped by the prefixes T_, W_, M_ and Y_.
 * The class does not clear or check the groups that do not match Wiederholung.
 */
using System;
using System.Runtime.Serialization;

namespace DORRIVIK.Shared.Backend.RR.V1_Level1
{
    [DataContract]
    public class TerminSerieRR : ResourceRepresentationBase
    {
        [DataMember]
        public int ID { get; set; }

        [DataMember]
        public DateTimeOffset BeginnDatum { get; set; }

        [DataMember]
        public DateTimeOffset? EndDatum { get; set; }

        /// <summary>
        /// ZeitVon and ZeitBis are full DateTimeOffset values, unlike the TimeSpan start and end in
        /// SchichtRR.
        /// </summary>
        [DataMember]
        public DateTimeOffset? ZeitVon { get; set; }

        [DataMember]
        public DateTimeOffset? ZeitBis { get; set; }

        [DataMember]
        public int? Dauer { get; set; }

        [DataMember]
        public int? Serienanzahl { get; set; }

        [DataMember]
        public TerminWiederholungTypeEnum Wiederholung { get; set; }

        [DataMember]
        public int? T_Alle_N_Tage { get; set; }

        [DataMember]
        public int? T_Alle_Arbtage { get; set; }

        [DataMember]
        public int? W_Alle_N_Wochen { get; set; }

        /// <summary>
        /// There are seven bool? flags, W_Mo through W_So. Each has three states, so null stays
        /// distinct from false.
        /// </summary>
        [DataMember]
        public bool? W_Mo { get; set; }

        [DataMember]
        public bool? W_Di { get; set; }

        [DataMember]
        public bool? W_Mi { get; set; }

        [DataMember]
        public bool? W_Do { get; set; }

        [DataMember]
        public bool? W_Fr { get; set; }

        [DataMember]
        public bool? W_Sa { get; set; }

        [DataMember]
        public bool? W_So { get; set; }

        [DataMember]
        public int? M_Am_N_Tag { get; set; }

        [DataMember]
        public int? M_Jedes_N_Monat { get; set; }

        [DataMember]
        public int? M_Am_Anz_Id { get; set; }

        [DataMember]
        public int? M_Am_Tag_Id { get; set; }

        [DataMember]
        public int? Y_Monat_Tag { get; set; }

        [DataMember]
        public int? Y_Am_Anz_Id { get; set; }

        [DataMember]
        public int? Y_Am_Tag_Id { get; set; }

        [DataMember]
        public int? Y_Monat_Id { get; set; }

        [DataMember]
        public bool IsActive { get; set; }

        [DataMember]
        public string LoschBemerkung { get; set; }
    }
}
