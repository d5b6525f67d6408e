/*
 * Serializable record keyed by ID with Name, Vorname, two Kuerzel strings, optional DefaultHausID
 * and DefaultStationID, DefaultPlanungTyp and SSOLoginName, and a list of AccessRight entries that
 * is serialized inline with it.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.Backend.RR.V1_Level1;

namespace DORRIVIK.Shared.Backend.RR.V1_Level2
{
    [DataContract]
    public class MitarbeiterRR : ResourceRepresentationBase
    {
        [DataMember]
        public int ID { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Vorname { get; set; }

        [DataMember]
        public string Kuerzel { get; set; }

        [DataMember]
        public string Kuerzel2 { get; set; }

        [DataMember]
        public int? DefaultHausID { get; set; }

        [DataMember]
        public int? DefaultStationID { get; set; }

        [DataMember]
        public string DefaultPlanungTyp { get; set; }

        [DataMember]
        public string SSOLoginName { get; set; }

        /// <summary>
        /// AccessRights is null rather than empty when the list is not sent, and this class does
        /// not prevent duplicate MandID and ItemName pairs.
        /// </summary>
        [DataMember]
        public List<AccessRight> AccessRights { get; set; }

        [DataMember]
        public bool IsActive { get; set; }
    }
}
