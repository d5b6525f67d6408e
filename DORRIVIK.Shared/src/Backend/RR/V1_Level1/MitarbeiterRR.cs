/*
 * Serializable data contract for one Mitarbeiter: names, two Kuerzel, optional default Haus,
 * Station and PlanungTyp IDs, an SSOLoginName, a list of AccessRight entries and IsActive.
 */
using System;
using System.Collections.Generic;

using System.Runtime.Serialization;

namespace DORRIVIK.Shared.Backend.RR.V1_Level1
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
		public int? DefaultPlanungTypID { get; set; }
		[DataMember]
		public string SSOLoginName { get; set; }
		/// <summary>
		/// With no initializer, AccessRights is null rather than an empty list when the member is
		/// absent from the payload.
		/// </summary>
		[DataMember]
		public List<AccessRight> AccessRights { get; set; }
		[DataMember]
		public Boolean IsActive { get; set; }
	}
}
