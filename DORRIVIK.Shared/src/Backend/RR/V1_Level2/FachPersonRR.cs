/*
 * Data contract for one external professional in the level 2 shape; apart from MandIDs, a single
 * string, its members match the level 1 class, and every property is a DataMember the serializer
 * carries.
 */
using System;
using System.Runtime.Serialization;

namespace DORRIVIK.Shared.Backend.RR.V1_Level2
{
    /// <summary>
    /// External professional. Level 1 scopes it by MandID, level 2 by MandIDs.
    /// </summary>
    [DataContract]
    public class FachPersonRR : ResourceRepresentationBase
    {
        [DataMember]
        public int ID { get; set; }
        [DataMember]
        public string MandIDs { get; set; }
        /// <summary>
        /// Nullable, so null rather than zero means no FachrichtungID.
        /// </summary>
        [DataMember]
        public int? FachrichtungID { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string Vorname { get; set; }
        [DataMember]
        public string Strasse { get; set; }
        /// <summary>
        /// Address and contact fields are plain strings with no format or length check here.
        /// </summary>
        [DataMember]
        public string PLZ { get; set; }
        [DataMember]
        public string Ort { get; set; }
        [DataMember]
        public string Tel_p { get; set; }
        [DataMember]
        public string Tel_g { get; set; }
        [DataMember]
        public string Fax { get; set; }
        [DataMember]
        public string Mobiltel { get; set; }
        [DataMember]
        public string Email { get; set; }
        [DataMember]
        public bool IsActive { get; set; }
    }
}
