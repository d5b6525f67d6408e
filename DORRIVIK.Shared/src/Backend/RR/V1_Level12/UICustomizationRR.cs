/*
 * Serializable bundle that groups UIItemCustomization and EntityCustomization lists under one
 * MandID; each element also carries its own MandID, and nothing here checks that it matches the
 * outer one.
 */
using System.Collections.Generic;
using DORRIVIK.Shared.Backend.RR.V1_Level12;
using System.Runtime.Serialization;

namespace DORRIVIK.Shared.Backend.RR.V1_Level12
{
	[DataContract]
	public class UICustomizationRR : ResourceRepresentationBase
	{
        [DataMember]
        public string MandID { get; set; }

        [DataMember]
		public List<UIItemCustomization> UIItemCustomizations { get; set; }

        [DataMember]
        public List<EntityCustomization> EntityCustomizations { get; set; }
    }
}
