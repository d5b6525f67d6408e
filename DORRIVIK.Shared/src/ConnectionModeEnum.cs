/*
 * Connection modes serialized by name, with explicit numeric values 2 and 3.
 */
using System.Net.Http;
using System.Runtime.Serialization;

namespace DORRIVIK.Shared
{
    [DataContract]
    public enum ConnectionModeEnum
    {
        [EnumMember]
        OccasionallyConnected = 2,
        [EnumMember]
        Offline = 3
    }
}
