/*
 * Serializable data contract for one dated record linked to a BewohnerID, with an optional ThemeID
 * plus remark, free-text Teilnehmende, Ist, Soll and Prozedere, an optional Dauer and an embedded
 * PflegeberichtRR.
 */
using System;

using System.Runtime.Serialization;

namespace DORRIVIK.Shared.Backend.RR.V1_Level1
{
    [DataContract]
    public class GespracheRR : ResourceRepresentationBase
    {
        [DataMember]
        public int ID { get; set; }
        [DataMember]
        public int BewohnerID { get; set; }
        /// <summary>
        /// Non-nullable, so a payload missing this member yields default(DateTimeOffset) rather
        /// than null.
        /// </summary>
        [DataMember]
        public DateTimeOffset GespracheDatum { get; set; }
        [DataMember]
        public int? ThemeID { get; set; }
        [DataMember]
        public string ThemeBemerkung { get; set; }
        [DataMember]
        public string Teilnehmende { get; set; }
        [DataMember]
        public string Ist { get; set; }
        [DataMember]
        public string Soll { get; set; }
        [DataMember]
        public string Prozedere { get; set; }
        [DataMember]
        public int? Dauer { get; set; }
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
