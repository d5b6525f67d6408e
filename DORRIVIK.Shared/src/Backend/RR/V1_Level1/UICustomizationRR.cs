/*
 * Data contract that groups a list of UIItemCustomization entries under one MandID. If the sender
 * omits ItemList, it arrives as null.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace DORRIVIK.Shared.Backend.RR.V1_Level1
{
    [DataContract]
    public class UICustomizationRR : ResourceRepresentationBase
    {
        [DataMember]
        public string MandID { get; set; }
        [DataMember]
        public List<UIItemCustomization> ItemList { get; set; }
    }
}
