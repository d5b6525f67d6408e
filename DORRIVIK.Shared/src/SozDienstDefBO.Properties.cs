/*
 * Holds the stored and serialized fields of a SozDienstDefBO record, and merges server data into
 * them. Each setter stores a value and raises a change notice only when it differs from the
 * current one. Merge(object) sends resource representations through the base merge and then, for a
 * SozDienstRR, copies each field over. Any other object goes to the base merge. Copy and Clone
 * narrow the base results to this type.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using Zendanix.Belmerel.Shared;
using SQLite;
using DORRIVIK.Shared.Backend;

namespace DORRIVIK.Shared
{
	[DataContract()]
	[DebuggerDisplay("{GetType()} {SozDienstDatum}")]
	public partial class SozDienstDefBO : EDKMBOBase<int>
	{

		[DataMember()]
		[ReferenceField(ReferenceFieldType.Reiter)]
		public Guid? ReiterTypID
		{
			get { return _reiterTypID; }
			set
			{
				// Guid? comparison is lifted, so assigning null over null is ignored, while
				// changing null to a Guid counts as a change.
				if (ReiterTypID == value)
					return;
				_reiterTypID = value;
				OnPropertyChanged(nameof(ReiterTypID));
			}

		}

		private Guid? _reiterTypID;



		/// <summary>
		/// SQLite-net creates a column index for this property, which speeds lookups by BewohnerID.
		/// </summary>
		[DataMember()]
		[Indexed()]
		public int BewohnerID
		{
			get { return _bewohnerID; }
			set
			{
				if (BewohnerID == value)
					return;

				_bewohnerID = value;
				OnPropertyChanged(nameof(BewohnerID));
			}
		}

		private int _bewohnerID;




		[DataMember()]
		public DateTimeOffset SozDienstDatum
		{
			get { return _sozDienstDatum; }
			set
			{
				// DateTimeOffset equality compares only the instant, so a value that differs only
				// in offset is neither stored nor announced.
				if (SozDienstDatum == value)
					return;

				_sozDienstDatum = value;
				OnPropertyChanged(nameof(SozDienstDatum));
			}
		}

		private DateTimeOffset _sozDienstDatum;


		[DataMember()]
		public DateTimeOffset? BisDatum
		{
			get { return _bisDatum; }
			set
			{
				if (BisDatum == value)
					return;

				_bisDatum = value;
				OnPropertyChanged(nameof(BisDatum));
			}
		}

		private DateTimeOffset? _bisDatum;



		[DataMember()]
		[ReferenceField(LookUpTypeEnum.SozDienst)]
		public int? SozDienstID
		{
			get { return _sozDienstID; }
			set
			{
				if (SozDienstID == value)
					return;

				_sozDienstID = value;
				OnPropertyChanged(nameof(SozDienstID));
			}
		}

		private int? _sozDienstID;


		[DataMember()]
		public string SozDienstBemerkung
		{
			get { return _sozDienstBemerkung; }
			set
			{
				// String == compares content ordinally, so null and "" differ and replacing one
				// with the other raises a notice.
				if (SozDienstBemerkung == value)
					return;

				_sozDienstBemerkung = value;
				OnPropertyChanged(nameof(SozDienstBemerkung));
			}
		}

		private string _sozDienstBemerkung;



		[DataMember()]
		public int? Dauer
		{
			get { return _dauer; }
			set
			{
				if (Dauer == value)
					return;

				_dauer = value;
				OnPropertyChanged(nameof(Dauer));
			}
		}

		private int? _dauer;



		[DataMember()]
		public string Bemerkung
		{
			get { return _bemerkung; }
			set
			{
				if (Bemerkung == value)
					return;

				_bemerkung = value;
				OnPropertyChanged(nameof(Bemerkung));
			}
		}
		private string _bemerkung;

		/// <summary>
		/// The new modifier hides the base method, so a call through a base-typed reference returns
		/// the base type. The cast throws InvalidCastException if the base returns another type.
		/// </summary>
		public new SozDienstDefBO Copy()
		{
			return (SozDienstDefBO)base.Copy();
		}

		public new SozDienstDefBO Clone()
		{
			return (SozDienstDefBO)base.Clone();
		}




		/// <summary>
		/// Server representations are routed to the typed merge, everything else to the base merge.
		/// </summary>
		public override void Merge(object other)
		{
			if (other is DORRIVIK.Shared.Backend.RR.ResourceRepresentationBase)
			{
				Merge(other as DORRIVIK.Shared.Backend.RR.ResourceRepresentationBase);
				return;
			}

			base.Merge(other);
		}

		public void Merge(SozDienstDefBO other)
		{
			base.Merge(other);
		}


		/// <summary>
		/// The base merge runs first, then the fields specific to this type; an unknown
		/// representation throws after the base merge has already changed the record.
		/// </summary>
		public override void Merge(DORRIVIK.Shared.Backend.RR.ResourceRepresentationBase rr)
		{
			base.Merge(rr);

			if (rr is DORRIVIK.Shared.Backend.RR.V1_Level1.SozDienstRR)
			{
				Merge(rr as DORRIVIK.Shared.Backend.RR.V1_Level1.SozDienstRR);
				return;
			}

			throw new NotSupportedException("Can merge only SozDienstRR");
		}


		/// <summary>
		/// Copies every server field over the local values, including nulls, so local edits to
		/// these fields are lost.
		/// </summary>
		public void Merge(DORRIVIK.Shared.Backend.RR.V1_Level1.SozDienstRR rr)
		{
			// Identity is set first, so handlers of every later notice already see the server's
			// GlobalID and ID.
			GlobalID = rr.GlobalID;
			ID = rr.ID;
			BewohnerID = rr.BewohnerID;
			ReiterTypID = rr.ReiterTypID;
			SozDienstDatum = rr.SozDienstDatum;
			BisDatum = rr.BisDatum;
			SozDienstID = rr.SozDienstID;
			SozDienstBemerkung = rr.SozDienstBemerkung;
			Dauer = rr.Dauer;
			Bemerkung = rr.Bemerkung;
			IsActive = rr.IsActive;


			IsActive = rr.IsActive;
			// Base-class state is copied last, so its notices fire after all the record fields.
			LoschBemerkung = rr.LoschBemerkung;

		}


	}
}
