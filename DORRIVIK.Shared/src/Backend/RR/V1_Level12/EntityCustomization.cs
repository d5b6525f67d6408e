/*
 * Serializable set of per-field settings (Text, Hint, DecimalPlaces, SpinStep), keyed by the three
 * strings MandID, EntityID and FieldID. Unlike the RR classes, it does not derive from
 * ResourceRepresentationBase. DecimalPlaces and SpinStep are nullable, so an unset one stays
 * absent instead of becoming zero.
 */
using System;
using System.Runtime.Serialization;

namespace DORRIVIK.Shared.Backend.RR.V1_Level12
{
	[DataContract]
	public class EntityCustomization
	{
        [DataMember]
        public string MandID { get; set; }

        [DataMember]
        public string EntityID { get; set; }

        [DataMember]
        public string FieldID { get; set; }

        [DataMember]
        public string Text { get; set; }

        [DataMember]
        public string Hint { get; set; }

        [DataMember]
        public int? DecimalPlaces { get; set; }

        [DataMember]
        public decimal? SpinStep { get; set; }

        [DataMember]
        public bool IsActive { get; set; }

        [DataMember]
        public Guid GlobalID { get; set; }

        [DataMember]
        public DateTimeOffset ModifiedOn { get; set; }
    }
}
