/*
 * Carries one set of boolean permission flags for a MandID and ItemName pair, serialized through
 * its DataMember attributes; unlike the other classes here it does not derive from
 * ResourceRepresentationBase, and MitarbeiterRR holds a list of it.
 */
using System;
using System.Runtime.Serialization;

namespace DORRIVIK.Shared.Backend.RR.V1_Level1
{
    [DataContract]
    public class AccessRight
    {
        [DataMember]
        public string MandID { get; set; }

        [DataMember]
        public string ItemName { get; set; }

        /// <summary>
        /// Every flag is a plain bool, so a flag missing from incoming data reads as false and
        /// cannot be told apart from an explicit false.
        /// </summary>
        [DataMember]
        public bool Show { get; set; }

        [DataMember]
        public bool Insert { get; set; }

        [DataMember]
        public bool Update { get; set; }

        [DataMember]
        public bool Reiterset { get; set; }

        [DataMember]
        public bool Print { get; set; }

        [DataMember]
        public bool Extdok { get; set; }

        [DataMember]
        public bool Extins { get; set; }

        [DataMember]
        public bool Extupd { get; set; }

        [DataMember]
        public bool Verordnungvisieren { get; set; }

        [DataMember]
        public bool IsActive { get; set; }

        [DataMember]
        public Guid GlobalID { get; set; }

        [DataMember]
        public DateTimeOffset ModifiedOn { get; set; }
    }
}
