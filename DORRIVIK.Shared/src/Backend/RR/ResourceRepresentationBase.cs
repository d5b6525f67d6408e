using System;
using System.Net.Http;
using System.Runtime.Serialization;
using Zendanix.Belmerel.Shared;

namespace DORRIVIK.Shared.Backend.RR
{
    /// <summary>
    /// Base for all transfer records. It carries the audit fields and the GlobalID that links
    /// client and server copies.
    /// </summary>
    [DataContract]
    public class ResourceRepresentationBase
    {
        /// <summary>
        /// A new record gets the current time as both its created and modified time, plus a fresh
        /// GlobalID. Factories copying from stored data overwrite these values.
        /// </summary>
        public ResourceRepresentationBase()
        {
            ModifiedOn = DateTimeOffset.Now;
            CreatedOn = ModifiedOn;
            CreatedOn = ModifiedOn.Value;
            // A new Guid per instance. A deserialized record takes the sent value instead, because
            // the serializer sets the property after construction.
            GlobalID = Guid.NewGuid();
        }

        [DataMember]
        public DateTimeOffset? ModifiedOn { get; set; } // Zeitpunkt der Letzten Bearbeitung
        [DataMember]
        public DateTimeOffset? CreatedOn { get; set; } // Zeitpunkt der Erstellung
        [DataMember]
        public int? ModifiedBy { get; set; } // Letzte BearbeiterIn
        [DataMember]
        public int? CreatedBy { get; set; } // ErstellerIn
        /// <summary>
        /// Left null by the constructor, so a new record has no visibility time until one is set.
        /// </summary>
        [DataMember]
        public DateTimeOffset? ValidAt { get; set; } // Sichtbarkeitszeitpunkt (Zeitpunkt ab wann der Datensatz zugänglich wird)
        [DataMember]
        public Guid GlobalID { get; set; } // Referenz für Datensätze zwischen Client und Server
    }
}
