/*
 * Data contract for one setting, addressed by MandID, Domain, Group and Attribute. Value is held
 * as a string, so any typed parsing happens in the code that reads it.
 */
using System;
using System.Runtime.Serialization;

namespace DORRIVIK.Shared.Backend.RR.V1_Level1
{
    [DataContract]
    public class SettingsRR : ResourceRepresentationBase
    {
        [DataMember]
        public string MandID { get; set; }
        [DataMember]
        public string Domain { get; set; }
        [DataMember]
        public string Group { get; set; }
        [DataMember]
        public string Attribute { get; set; }
        [DataMember]
        public string Value { get; set; }
    }
}
