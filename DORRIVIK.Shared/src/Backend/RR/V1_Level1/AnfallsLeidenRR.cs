/*
 * Serializable record tied to one BewohnerID, with a required AnfallsDatum, optional details held
 * as nullable IDs and free-text strings, and an embedded PflegeberichtRR that is serialized inside
 * the same payload.
 */
using System;
using System.Runtime.Serialization;
using Zendanix.Belmerel.Shared;

namespace DORRIVIK.Shared.Backend.RR.V1_Level1
{
    [DataContract]
    public class AnfallsLeidenRR : ResourceRepresentationBase
    {
        [DataMember]
        public int ID { get; set; }

        [DataMember]
        public int BewohnerID { get; set; }

        /// <summary>
        /// AnfallsDatum is non-nullable and so always holds a value, defaulting to
        /// DateTimeOffset.MinValue when not supplied, while EreignisDatum below may stay null.
        /// </summary>
        [DataMember]
        public DateTimeOffset AnfallsDatum { get; set; }

        [DataMember]
        public DateTimeOffset? EreignisDatum { get; set; }

        [DataMember]
        public int? AnfallsArtID { get; set; }

        [DataMember]
        public string Ort { get; set; }

        [DataMember]
        public string Vorboten { get; set; }

        [DataMember]
        public string Ablauf { get; set; }

        /// <summary>
        /// Dauer is a nullable decimal with no unit fixed by this class; null and zero are distinct
        /// values.
        /// </summary>
        [DataMember]
        public decimal? Dauer { get; set; }

        [DataMember]
        public string Stadien { get; set; }

        [DataMember]
        public string Verletzungen { get; set; }

        [DataMember]
        public bool Inkontinenz { get; set; }

        [DataMember]
        public int? BezugsPersonID { get; set; }

        [DataMember]
        public string BezugsPersonBemerkung { get; set; }

        [DataMember]
        public int? FachPersonID { get; set; }

        [DataMember]
        public string FachPersonBemerkung { get; set; }

        [DataMember]
        public string Sonstiges { get; set; }

        /// <summary>
        /// ReiterTypID is a nullable Guid, so it can be left unset.
        /// </summary>
        [DataMember]
        public Guid? ReiterTypID { get; set; }

        [DataMember]
        public PflegeberichtRR Pflegebericht { get; set; }

        [DataMember]
        public bool IsActive { get; set; }

        [DataMember]
        public string LoschBemerkung { get; set; }
    }
}
