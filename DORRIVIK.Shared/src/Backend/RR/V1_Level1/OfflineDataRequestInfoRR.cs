/*
 * Serializable request contract holding an optional EffectiveDate and one nullable ModifiedSince
 * timestamp per data kind, from Bewohner through Termin. Nothing here links the timestamps, so
 * each kind can carry its own cutoff or none at all.
 */
using System;

using System.Runtime.Serialization;

namespace DORRIVIK.Shared.Backend.RR.V1_Level1
{
    [DataContract]
    public class OfflineDataRequestInfoRR : ResourceRepresentationBase
    {
		/// <summary>
		/// EffectiveDate is separate from the ModifiedSince cutoffs, and the class sets no relation
		/// between them.
		/// </summary>
		[DataMember]
		public DateTimeOffset? EffectiveDate { get; set; }

		/// <summary>
		/// Every cutoff is nullable; null is what arrives when the sender leaves the member out,
		/// and the class gives null no further meaning.
		/// </summary>
		[DataMember]
		public DateTimeOffset? BewohnerModifiedSince { get; set; }
		[DataMember]
		public DateTimeOffset? BewohnerPhotoModifiedSince { get; set; }
		[DataMember]
		public DateTimeOffset? AusscheidungModifiedSince { get; set; }
		[DataMember]
		public DateTimeOffset? FragenModifiedSince { get; set; }
		[DataMember]
		public DateTimeOffset? InjektionModifiedSince { get; set; }
		[DataMember]
		public DateTimeOffset? MedikationModifiedSince { get; set; }
		[DataMember]
		public DateTimeOffset? PflegeberichtModifiedSince { get; set; }
		[DataMember]
		public DateTimeOffset? SchmerzprotModifiedSince { get; set; }
		[DataMember]
		public DateTimeOffset? VerordnungModifiedSince { get; set; }
		[DataMember]
		public DateTimeOffset? VitalwerteModifiedSince { get; set; }
		/// <summary>
		/// VitalwerteOptions has its own cutoff beside Vitalwerte, so the two are tracked
		/// separately.
		/// </summary>
		[DataMember]
		public DateTimeOffset? VitalwerteOptionsModifiedSince { get; set; }
		[DataMember]
		public DateTimeOffset? WunddokuModifiedSince { get; set; }
		[DataMember]
		public DateTimeOffset? GespracheModifiedSince { get; set; }
		[DataMember]
		public DateTimeOffset? BezugsPersonModifiedSince { get; set; }
		[DataMember]
		public DateTimeOffset? FreiheitmassnahmeModifiedSince { get; set; }
		[DataMember]
		public DateTimeOffset? ZusatzblattModifiedSince { get; set; }
		[DataMember]
		public DateTimeOffset? ArztBefundModifiedSince { get; set; }
		[DataMember]
		public DateTimeOffset? VerfugungModifiedSince { get; set; }
		[DataMember]
		public DateTimeOffset? ExtDokumentModifiedSince { get; set; }
		[DataMember]
		public DateTimeOffset? AnfallsLeidenModifiedSince { get; set; }
		[DataMember]
		public DateTimeOffset? SozDienstModifiedSince { get; set; }
		[DataMember]
		public DateTimeOffset? SozBetreuModifiedSince { get; set; }
		[DataMember]
		public DateTimeOffset? BwFachpersonModifiedSince { get; set; }
		[DataMember]
		public DateTimeOffset? SturzProtokollModifiedSince { get; set; }
		[DataMember]
		public DateTimeOffset? PflegeleistungModifiedSince { get; set; }
		[DataMember]
		public DateTimeOffset? PflegenachweisModifiedSince { get; set; }
		[DataMember]
		public DateTimeOffset? ComburTestModifiedSince { get; set; }
		[DataMember]
		public DateTimeOffset? MatErfModifiedSince { get; set; }
		/// <summary>
		/// A new data kind needs one more nullable member here, and because wire names equal
		/// property names, both sides must match the spelling exactly, for example
		/// Freiheitmassnahme with a lower-case m.
		/// </summary>
		[DataMember]
		public DateTimeOffset? TerminModifiedSince { get; set; }
	}

}
