/*
 * Serializable settings for one UI element under a MandID. The label and the editor are addressed
 * separately, each by a parent name and an item name, and the element carries flags, value limits
 * and text.
 */
using System;
using System.Runtime.Serialization;

namespace DORRIVIK.Shared.Backend.RR.V1_Level12
{
	[DataContract]
	public class UIItemCustomization
	{
        [DataMember]
        public Guid OriginID { get; set; }

        [DataMember]
        public string MandID { get; set; }

        [DataMember]
        public string LabelParentName { get; set; }

        [DataMember]
        public string LabelItemName { get; set; }

        [DataMember]
        public string EditorParentName { get; set; }

        [DataMember]
        public string EditorItemName { get; set; }

        [DataMember]
        public string Text { get; set; }

        /// <summary>
        /// Visible, Mandatory and ReadOnly are not nullable, so an item sent without them arrives
        /// with each set to false.
        /// </summary>
        [DataMember]
        public bool Visible { get; set; }

        [DataMember]
        public bool Mandatory { get; set; }
        
        [DataMember]
        public bool ReadOnly { get; set; }

        /// <summary>
        /// MinVal, MaxVal and InitialValue are plain strings with no type of their own, and nothing
        /// here checks that MinVal is below MaxVal or that InitialValue lies between them.
        /// </summary>
        [DataMember]
        public string MinVal {	get; set; }

        [DataMember]
        public string MaxVal { get; set; }

        [DataMember]
        public string InitialValue { get; set; }

        [DataMember]
        public string Hint { get; set; }

        [DataMember]
        public bool IsActive { get; set; }

        [DataMember]
        public Guid GlobalID { get; set; }

        [DataMember]
        public DateTimeOffset ModifiedOn { get; set; }
    }
}
