/*
 * Data contract for one Schicht entry: SchichtID, MandID, PlanungTyp, Kuerzel, Bezeichnung, a
 * TimeSpan window and IsActive.
 */
using System;
using System.Runtime.Serialization;

namespace DORRIVIK.Shared.Backend.RR.V1_Level1
{
    [DataContract]
    public class PlSchichtRR : ResourceRepresentationBase
    {
        [DataMember]
        public string MandID { get; set; }
        [DataMember]
        public string PlanungTyp { get; set; }
        [DataMember]
        public int SchichtID { get; set; }
        [DataMember]
        public string Kuerzel { get; set; }
        [DataMember]
        public string Bezeichnung { get; set; }
        /// <summary>
        /// TimeSpan values carry no date or offset. Nothing checks their order, so SchichtBis may
        /// be earlier than SchichtVon, for example 22:00 and 06:00.
        /// </summary>
        [DataMember]
        public TimeSpan SchichtVon { get; set; }
        [DataMember]
        public TimeSpan SchichtBis { get; set; }
        [DataMember]
        public bool IsActive { get; set; }
    }
}
