/*
 * Data contract for one Termin of a Bewohner. It spans the required TerminVon and TerminBis and
 * carries an optional TerminkatID, a Bemerkung, an optional Gruppennbr, a list of TerminResourceRR
 * entries and an optional TerminSerieRR in Serie.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace DORRIVIK.Shared.Backend.RR.V1_Level1
{
    [DataContract]
    public class TerminRR : ResourceRepresentationBase
    {
        [DataMember]
        public int ID { get; set; }
        [DataMember]
        public int BewohnerID { get; set; }
        [DataMember]
        public DateTimeOffset TerminVon { get; set; }
        [DataMember]
        public DateTimeOffset TerminBis { get; set; }
        [DataMember]
        public int? TerminkatID { get; set; }
        [DataMember]
        public string Bemerkung { get; set; }
        [DataMember]
        public int? Gruppennbr { get; set; }
        /// <summary>
        /// The serializer does not run constructors, so a list the sender leaves out arrives as
        /// null rather than empty. Readers should check for null before iterating.
        /// </summary>
        [DataMember]
        public List<TerminResourceRR> Resources { get; set; }
        [DataMember]
        public TerminSerieRR Serie { get; set; }
        [DataMember]
        public Guid? ReiterTypID { get; set; }
        [DataMember]
        public bool IsActive { get; set; }
        [DataMember]
        public string LoschBemerkung { get; set; }
    }
}
