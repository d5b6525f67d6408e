/*
 * Serializable detail record for one Uberprufung of a FreiMassnahme, keyed by FreiMassnahmeGuid
 * and BewohnerID. It holds UberprufungDatum, NachsteUberprufungDatum, BeteiligtePersonen,
 * WasGepruft and Entscheidung, plus an optional ReiterTypID.
 */
using System;
using System.Runtime.Serialization;

namespace DORRIVIK.Shared.Backend.RR.V1_Level1
{
    [DataContract]
    public class FreiheitMassnahmeDetail : ResourceRepresentationBase
    {
        [DataMember]
        public int ID { get; set; }
        [DataMember]
        public string MandID { get; set; }
        [DataMember]
        public int BewohnerID { get; set; }
        /// <summary>
        /// FreiMassnahmeGuid and both dates below are non-nullable, so an unset value reads as
        /// Guid.Empty or default(DateTimeOffset) rather than null.
        /// </summary>
        [DataMember]
        public Guid FreiMassnahmeGuid { get; set; }
        [DataMember]
        public DateTimeOffset UberprufungDatum { get; set; }
        [DataMember]
        public DateTimeOffset NachsteUberprufungDatum { get; set; }
        [DataMember]
        public string BeteiligtePersonen { get; set; }
        [DataMember]
        public string WasGepruft { get; set; }
        [DataMember]
        public string Entscheidung { get; set; }
        [DataMember]
        public Guid? ReiterTypID { get; set; }
        [DataMember]
        public bool IsActive { get; set; }
        [DataMember]
        public string LoschBemerkung { get; set; }
    }
}
