/*
 * Serializable settings holding a Name, the Autologin and connection-mode options, an
 * IsMobileLicensed flag and CustomerInfo text.
 */
using System.Runtime.Serialization;

namespace DORRIVIK.Shared.Backend.RR.V1_Level1
{
    [DataContract]
    public class DACRR : ResourceRepresentationBase
    {
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public bool Autologin { get; set; }
        /// <summary>
        /// DefaultConnectionMode is a raw int, so this type places no limit on which values it can
        /// hold.
        /// </summary>
        [DataMember]
        public int DefaultConnectionMode { get; set; }
        [DataMember]
        public bool FixedConnectionMode { get; set; }
        [DataMember]
        public bool IsMobileLicensed { get; set; }
        [DataMember]
        public string CustomerInfo { get; set; }
    }
}
