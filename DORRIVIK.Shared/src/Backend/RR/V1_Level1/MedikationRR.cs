/*
 * Serializable data contract for one record linked to a BewohnerID and a required MedikamentID. It
 * follows the InjektionRR layout, with a Von/Bis period, AufDauer and Dauer, FachPerson, Abgesetzt
 * and Visiert blocks and a PlaningDescriptor. It adds MedikationArtID in place of
 * ApplikationArtID, plus RichtInfoID, ForceLNVisible, a Vorzeitig block and an embedded
 * PflegeberichtRR.
 */
using System;

using System.Runtime.Serialization;

namespace DORRIVIK.Shared.Backend.RR.V1_Level1
{
	[DataContract]
    public class MedikationRR : ResourceRepresentationBase
    {
        [DataMember]
        public int ID { get; set; }
        [DataMember]
        public int BewohnerID { get; set; }
        [DataMember]
        public DateTimeOffset MedikationDatum { get; set; }

        [DataMember]
        public int MedikamentID { get; set; }
        [DataMember]
        public string MedikamentBemerkung { get; set; }

        [DataMember]
        public Boolean AufDauer { get; set; }
        [DataMember]
        public int? Dauer { get; set; }
        [DataMember]
        public string DauerBemerkung { get; set; }

        /// <summary>
        /// Von is non-nullable, while Bis is nullable and stays null when not sent.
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
        public int? MedikationArtID { get; set; }
        [DataMember]
        public int? RichtInfoID { get; set; }
        /// <summary>
        /// A plain bool, so it is false whenever the sender omits it.
        /// </summary>
        [DataMember]
		public Boolean ForceLNVisible { get; set; }

		[DataMember]
        public DateTimeOffset? AbgesetztDatum { get; set; }
        [DataMember]
        public int? AbgesetztID { get; set; }
        [DataMember]
        public string AbgesetztBemerkung { get; set; }

        /// <summary>
        /// Vorzeitig and Abgesetzt are separate date/ID/remark triples, and nothing here prevents
        /// both from being set.
        /// </summary>
        [DataMember]
        public DateTimeOffset? VorzeitigDatum { get; set; }
        [DataMember]
        public int? VorzeitigID { get; set; }
        [DataMember]
        public string VorzeitigBemerkung { get; set; }

        [DataMember]
        public DateTimeOffset? VisiertDatum { get; set; }
        [DataMember]
        public int? VisiertID { get; set; }

        /// <summary>
        /// A PlaningDescriptor and a PflegeberichtRR can travel together, and either may be null
        /// after deserialization.
        /// </summary>
        [DataMember]
        public PlaningDescriptor PlaningDescription { get; set; }

        [DataMember]
        public Guid? ReiterTypID { get; set; }
        [DataMember]
        public PflegeberichtRR Pflegebericht { get; set; }

        [DataMember]
        public Boolean IsActive { get; set; }
        [DataMember]
        public string LoschBemerkung { get; set; }
        
    }

}
