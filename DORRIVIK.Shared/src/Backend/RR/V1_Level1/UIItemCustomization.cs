/*
 * Data contract for the settings of one UI item, named by ParentName and ItemName. It holds the
 * item's Text, its Visible, Mandatory and ReadOnly flags, a Hint, and MinVal and MaxVal kept as
 * strings, so any typed limit is parsed by the reader. Unlike the RR classes here, it has no base
 * class and carries its own GlobalID and ModifiedOn.
 */
using System;
using System.Runtime.Serialization;

namespace DORRIVIK.Shared.Backend.RR.V1_Level1
{
    [DataContract]
    public class UIItemCustomization
    {
        [DataMember]
        public string MandID { get; set; }
        [DataMember]
        public string ParentName { get; set; }
        [DataMember]
        public string ItemName { get; set; }
        [DataMember]
        public string Text { get; set; }
        [DataMember]
        public bool Visible { get; set; }
        [DataMember]
        public bool Mandatory { get; set; }
        [DataMember]
        public bool ReadOnly { get; set; }
        [DataMember]
        public string MinVal { get; set; }
        [DataMember]
        public string MaxVal { get; set; }
        [DataMember]
        public string Hint { get; set; }
        [DataMember]
        public Guid GlobalID { get; set; }
        [DataMember]
        public DateTimeOffset ModifiedOn { get; set; }
    }
}
