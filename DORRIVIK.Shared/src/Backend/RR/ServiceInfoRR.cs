/*
 * Serializable service description: name, version, server version text and an integer MaxLevel,
 * alongside the inherited audit fields and GlobalID.
 */
using System.Runtime.Serialization;

namespace DORRIVIK.Shared.Backend.RR
{
    [DataContract]
    public class ServiceInfoRR : ResourceRepresentationBase
    {
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string Version { get; set; }
        [DataMember]
        public int MaxLevel { get; set; }
        [DataMember]
        public string ServerVersionInfo { get; set; }
    }
}
