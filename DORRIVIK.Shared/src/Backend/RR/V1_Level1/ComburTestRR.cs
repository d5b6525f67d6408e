/*
 * Serializable record of one ComburTest for a Bewohner, taken at ComburTestDatum. It stores ten
 * readings as text and, for each reading, a matching nullable ID. It can carry a nested
 * PflegeberichtRR and a ReiterTypID, and it ends with the IsActive and LoschBemerkung pair also
 * found in the other record types here.
 */
using System;
using System.Runtime.Serialization;

namespace DORRIVIK.Shared.Backend.RR.V1_Level1
{
    [DataContract]
    public class ComburTestRR : ResourceRepresentationBase
    {
        [DataMember]
        public int ID { get; set; }
        [DataMember]
        public int BewohnerID { get; set; }
        /// <summary>
        /// ComburTestDatum is non-nullable, so a missing date deserializes as
        /// default(DateTimeOffset) rather than null.
        /// </summary>
        [DataMember]
        public DateTimeOffset ComburTestDatum { get; set; }
        /// <summary>
        /// FachPersonID and MitarbeiterID are both optional, and the type allows either, both or
        /// neither to be set.
        /// </summary>
        [DataMember]
        public Int32? FachPersonID { get; set; }
        [DataMember]
        public Int32? MitarbeiterID { get; set; }
        [DataMember]
        public string Lc { get; set; }
        [DataMember]
        public string Nitrit { get; set; }
        [DataMember]
        public string PH { get; set; }
        [DataMember]
        public string Eiweiss { get; set; }
        [DataMember]
        public string Glucose { get; set; }
        [DataMember]
        public string Keton { get; set; }
        [DataMember]
        public string Urobilinogen { get; set; }
        [DataMember]
        public string Bilirubin { get; set; }
        [DataMember]
        public string Blut { get; set; }
        [DataMember]
        public string Haemoglobin { get; set; }
        [DataMember]
        public string Bemerkung { get; set; }
        /// <summary>
        /// Each ID property below shares its stem with one string reading above, for example LcID
        /// with Lc. The type does nothing to keep the two in step.
        /// </summary>
        [DataMember]
        public Int32? LcID { get; set; }
        [DataMember]
        public Int32? NitritID { get; set; }
        [DataMember]
        public Int32? PHID { get; set; }
        [DataMember]
        public Int32? EiweissID { get; set; }
        [DataMember]
        public Int32? GlucoseID { get; set; }
        [DataMember]
        public Int32? KetonID { get; set; }
        [DataMember]
        public Int32? UrobilinogenID { get; set; }
        [DataMember]
        public Int32? BilirubinID { get; set; }
        [DataMember]
        public Int32? BlutID { get; set; }
        [DataMember]
        public Int32? HaemoglobinID { get; set; }
        [DataMember]
        public Guid? ReiterTypID { get; set; }
        /// <summary>
        /// Pflegebericht is a nested object with no initializer, so it is null unless it is
        /// assigned or sent.
        /// </summary>
        [DataMember]
        public DORRIVIK.Shared.Backend.RR.V1_Level1.PflegeberichtRR Pflegebericht { get; set; }
        [DataMember]
        public bool IsActive { get; set; }
        [DataMember]
        public string LoschBemerkung { get; set; }
    }
}
