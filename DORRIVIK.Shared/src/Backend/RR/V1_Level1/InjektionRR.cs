/*
 * Serializable data contract for one record linked to a BewohnerID and a required MedikamentID,
 * with a Von/Bis period, Dauer settings and optional coded fields. Abgesetzt and Visiert each
 * travel as a date plus an ID. Scheduling comes as a PlaningDescriptor, and unlike most sibling
 * contracts there is no PflegeberichtRR.
 */
using System;

using System.Runtime.Serialization;

namespace DORRIVIK.Shared.Backend.RR.V1_Level1
{
	[DataContract]
    public class InjektionRR : ResourceRepresentationBase
    {
        [DataMember]
        public int ID { get; set; }
        [DataMember]
        public int BewohnerID { get; set; }
        [DataMember]
        public DateTimeOffset InjektionDatum { get; set; }

        [DataMember]
        public int MedikamentID { get; set; }
        [DataMember]
        public string MedikamentBemerkung { get; set; }

        /// <summary>
        /// AufDauer and Dauer are separate members that the class does not tie together, so a
        /// payload may set both or neither.
        /// </summary>
        [DataMember]
        public Boolean AufDauer { get; set; }
        [DataMember]
        public int? Dauer { get; set; }
        [DataMember]
        public string DauerBemerkung { get; set; }

        /// <summary>
        /// Von cannot be null while Bis can; a missing Von deserializes as default(DateTimeOffset).
        /// </summary>
        [DataMember]
        public DateTimeOffset Von { get; set; }
        [DataMember]
        public DateTimeOffset? Bis { get; set; }

        [DataMember]
        public int? FachPersonID { get; set; }
        [DataMember]
        public string FachPersonBemerkung { get; set; }

        [DataMember]
        public int? ApplikationID { get; set; }
        [DataMember]
        public int? ApplikationArtID { get; set; }

        [DataMember]
        public DateTimeOffset? AbgesetztDatum { get; set; }
        [DataMember]
        public int? AbgesetztID { get; set; }
        [DataMember]
        public string AbgesetztBemerkung { get; set; }

        [DataMember]
        public DateTimeOffset? VisiertDatum { get; set; }
        [DataMember]
        public int? VisiertID { get; set; }

        [DataMember]
        public Guid? ReiterTypID { get; set; }
        [DataMember]
        public PlaningDescriptor PlaningDescription { get; set; }

        [DataMember]
        public Boolean IsActive { get; set; }
        [DataMember]
        public string LoschBemerkung { get; set; }
    }

}
