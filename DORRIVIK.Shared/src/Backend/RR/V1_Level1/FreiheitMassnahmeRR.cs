/*
 * Serializable data contract for one record keyed by ID and linked to a BewohnerID, built on
 * ResourceRepresentationBase. Coded fields travel as a nullable int or an ID string next to a
 * free-text Bemerkung, so a remark can be sent with or without a code. It also carries six
 * signature slots, a Vorzeitig block, a list of FreiheitMassnahmeDetail rows and an embedded
 * PflegeberichtRR, and has no logic of its own.
 */
using System;
using System.Collections.Generic;

using System.Runtime.Serialization;

namespace DORRIVIK.Shared.Backend.RR.V1_Level1
{
    /// <summary>
    /// Only members marked DataMember are serialized, and since no Name is given, each property
    /// name is its wire name, so renaming one breaks existing peers.
    /// </summary>
    [DataContract]
    public class FreiheitMassnahmeRR : ResourceRepresentationBase
    {
        [DataMember]
        public int ID { get; set; }
        [DataMember]
        public int BewohnerID { get; set; }

        /// <summary>
        /// Nullable, so an absent number round-trips as null instead of turning into 0.
        /// </summary>
        [DataMember]
        public int? Nr { get; set; }
        [DataMember]
        public DateTimeOffset? Von { get; set; }
        [DataMember]
        public DateTimeOffset? Bis { get; set; }
        [DataMember]
        public DateTimeOffset? UberprufungDatum { get; set; }

        [DataMember]
        public int? EinschrGrundID { get; set; }
        [DataMember]
        public string EinschrGrundBemerkung { get; set; }

        [DataMember]
        public int? EinschrArtID { get; set; }
        [DataMember]
        public string EinschrArtBemerkung { get; set; }

        [DataMember]
        public int? EinschrEinwillID { get; set; }
        [DataMember]
        public string EinschrEinwillBemerkung { get; set; }

        [DataMember]
        public int? EinschrEinwillOrtID { get; set; }
        [DataMember]
        public string EinschrEinwillOrtBemerkung { get; set; }

        /// <summary>
        /// The IDs are packed into one string rather than a list; this class neither splits nor
        /// checks it, so readers must parse it themselves.
        /// </summary>
        [DataMember]
        public string VerhaltenIDs { get; set; }
        [DataMember]
        public string VerhaltenBemerkung { get; set; }

        [DataMember]
        public string UrsacheIDs { get; set; }
        [DataMember]
        public string UrsacheBemerkung { get; set; }

        [DataMember]
        public string AlternativeIDs { get; set; }
        [DataMember]
        public string AlternativeBemerkung { get; set; }

        [DataMember]
        public string BeglMassnahmeIDs { get; set; }
        [DataMember]
        public string BeglMassnahmeBemerkung { get; set; }

        /// <summary>
        /// Six fixed ID/name pairs hold the signers; a seventh would need a new pair here and on
        /// every side that maps them.
        /// </summary>
        [DataMember]
        public int? EinschrUnterschrift1ID { get; set; }
        [DataMember]
        public string EinschrUnterschrift1Name { get; set; }
        [DataMember]
        public int? EinschrUnterschrift2ID { get; set; }
        [DataMember]
        public string EinschrUnterschrift2Name { get; set; }
        [DataMember]
        public int? EinschrUnterschrift3ID { get; set; }
        [DataMember]
        public string EinschrUnterschrift3Name { get; set; }
        [DataMember]
        public int? EinschrUnterschrift4ID { get; set; }
        [DataMember]
        public string EinschrUnterschrift4Name { get; set; }
        [DataMember]
        public int? EinschrUnterschrift5ID { get; set; }
        [DataMember]
        public string EinschrUnterschrift5Name { get; set; }
        [DataMember]
        public int? EinschrUnterschrift6ID { get; set; }
        [DataMember]
        public string EinschrUnterschrift6Name { get; set; }

        [DataMember]
        public DateTimeOffset? VorzeitigDatum { get; set; }
        [DataMember]
        public int? VorzeitigID { get; set; }
        [DataMember]
        public string VorzeitigBemerkung { get; set; }

        /// <summary>
        /// With no initializer, Details is null when the member is missing from the payload, so
        /// iterating it needs a null check.
        /// </summary>
        [DataMember]
        public List<FreiheitMassnahmeDetail> Details { get; set; }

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
