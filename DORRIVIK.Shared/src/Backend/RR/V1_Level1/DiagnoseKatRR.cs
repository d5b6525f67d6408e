/*
 * Data contract for one diagnosis catalogue entry as the backend exchanges it; it holds no logic,
 * and because every property carries DataMember the data contract serializer writes and reads each
 * of them.
 */
using System;
using System.Runtime.Serialization;

namespace DORRIVIK.Shared.Backend.RR.V1_Level1
{
    /// <summary>
    /// Diagnosis catalogue entry. Level 1 scopes it by MandID, level 2 by MandIDs.
    /// </summary>
    [DataContract]
    public class DiagnoseKatRR : ResourceRepresentationBase
    {
        [DataMember]
        public int ID { get; set; }
        [DataMember]
        public string MandID { get; set; }
        /// <summary>
        /// ParentID, VorgangerID and NachgangerID are nullable, so an entry can travel with no
        /// value there instead of zero.
        /// </summary>
        [DataMember]
        public int? ParentID { get; set; }
        [DataMember]
        public string Schlussel { get; set; }
        [DataMember]
        public string Bezeichnung { get; set; }
        [DataMember]
        public string Erlauterung { get; set; }
        [DataMember]
        public string Version { get; set; }
        [DataMember]
        public int? VorgangerID { get; set; }
        [DataMember]
        public int? NachgangerID { get; set; }
        [DataMember]
        public bool IsActive { get; set; }
        [DataMember]
        public string LoschBemerkung { get; set; }
    }
}
