/*
 * Data contract for one planning shift in the level 2 shape; it holds no logic, and every property
 * is a DataMember the serializer carries.
 */
using System;
using System.Runtime.Serialization;

namespace DORRIVIK.Shared.Backend.RR.V1_Level2
{
    /// <summary>
    /// Planning shift at level 2. MandIDs replaces the single MandID of level 1.
    /// </summary>
    [DataContract]
    public class PlSchichtRR : ResourceRepresentationBase
    {
        [DataMember]
        public string MandIDs { get; set; }
        [DataMember]
        public string PlanungTyp { get; set; }
        [DataMember]
        public int SchichtID { get; set; }
        [DataMember]
        public string Kuerzel { get; set; }
        [DataMember]
        public string Bezeichnung { get; set; }
        /// <summary>
        /// Start and end are TimeSpan values; this class neither compares nor validates them.
        /// </summary>
        [DataMember]
        public TimeSpan SchichtVon { get; set; }
        [DataMember]
        public TimeSpan SchichtBis { get; set; }
        [DataMember]
        public bool IsActive { get; set; }
    }
}
