/*
 * Serializable data contract for one menu entry: a SeqNr, a ViewID and Caption, an optional Color,
 * report fields, two sets of decimal value settings, and Parent and IsFolder.
 */
using System;

using System.Runtime.Serialization;

namespace DORRIVIK.Shared.Backend.RR.V1_Level1
{
	[DataContract]
    public class MobileMenuItemRR : ResourceRepresentationBase
    {
		[DataMember]
		public int SeqNr { get; set; }
		[DataMember]
        public int ID { get; set; }
        [DataMember]
        public string ViewID { get; set; }
		[DataMember]
		public string Caption { get; set; }
		[DataMember]
		public int? Color { get; set; }
		[DataMember]
		public Boolean IsReport { get; set; }
		[DataMember]
		public string ReportName { get; set; }
        [DataMember]
        public Boolean IsActive { get; set; }

		[DataMember]
		public string Menutype { get; set; }
		/// <summary>
		/// Each of the two value sets has nullable Min, Max, Step and Default, and the class checks
		/// neither their order nor that Step is positive.
		/// </summary>
		[DataMember]
		public decimal? Min_value { get; set; }
		[DataMember]
		public decimal? Max_value { get; set; }
		[DataMember]
		public decimal? Step { get; set; }
		[DataMember]
		public decimal? Default_value { get; set; }
		[DataMember]
		public decimal? Min_value2 { get; set; }
		[DataMember]
		public decimal? Max_value2 { get; set; }
		[DataMember]
		public decimal? Step2 { get; set; }
		[DataMember]
		public decimal? Default_value2 { get; set; }
		/// <summary>
		/// Parent is a non-nullable Guid, not an int like ID, and a missing value deserializes as
		/// Guid.Empty.
		/// </summary>
		[DataMember]
		public Guid Parent { get; set; }
		[DataMember]
		public Boolean IsFolder { get; set; }
	}

}
