/*
 * Holds one stored record keyed by BewohnerID: a Von/Bis period, Reanimation, Intensitat and
 * Verfugung lookup IDs with their Bemerkung texts, and an optional ExtDokumentID. Setters store a
 * value and raise OnPropertyChanged only when it actually changes. Records come from the backend
 * through Merge. Merge(object) sends representations to Merge(ResourceRepresentationBase), which
 * applies the base merge and then accepts only VerfugungRR, throwing NotSupportedException
 * otherwise.
 */
using System;
using SQLite;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using DORRIVIK.Shared.Backend.RR;
using DORRIVIK.Shared.Backend.RR.V1_Level1;
using System.Diagnostics;
using Zendanix.Belmerel.Shared;



namespace DORRIVIK.Shared
{
	[DataContract]
	[DebuggerDisplay ("{GetType()} {Von}")]
	public class VerfugungDefBO : EDKMBOBase<int>
	{
		private int _bewohnerID;
		private DateTimeOffset _von;
		/// <summary>
		/// Bis is nullable while Von is not; a new record's Von is default(DateTimeOffset) until it
		/// is assigned or merged.
		/// </summary>
		private DateTimeOffset? _bis;
		private int _reanimationID;
		private string _reanimationBemerkung;
		private int? _intensitatID;
		private string _intensitatBemerkung;
		private int _verfugungID;
		private string _verfugungBemerkung;
		private Guid? _extDokumentID;

		public VerfugungDefBO ()
		{
		}

		/// <summary>
		/// Dispatches to the virtual Merge(ResourceRepresentationBase), so any representation other
		/// than VerfugungRR makes the constructor throw.
		/// </summary>
		public VerfugungDefBO (ResourceRepresentationBase rr)
		{
			Merge (rr);
		}

		#region public properties

		/// <summary>
		/// Indexed gives the BewohnerID column a SQLite-net index.
		/// </summary>
		[DataMember]
		[Indexed]
		public int BewohnerID {
			get { return _bewohnerID; }
			set {
				if (BewohnerID == value)
					return;
				_bewohnerID = value;
				OnPropertyChanged ("BewohnerID");
			}
		}

		[DataMember]
		public DateTimeOffset Von {
			get { return _von; }
			set {
				if (Von == value)
					return;
				_von = value;
				OnPropertyChanged ("Von");
			}
		}

		[DataMember]
		public DateTimeOffset? Bis {
			get { return _bis; }
			set {
				if (Bis == value)
					return;
				_bis = value;
				OnPropertyChanged ("Bis");
			}
		}

		[DataMember]
		[ReferenceField (LookUpTypeEnum.Reanimation)]
		public int ReanimationID {
			get { return _reanimationID; }
			set {
				if (ReanimationID == value)
					return;
				_reanimationID = value;
				OnPropertyChanged ("ReanimationID");
			}
		}

		[DataMember]
		public string ReanimationBemerkung {
			get { return _reanimationBemerkung; }
			set {
				if (ReanimationBemerkung == value)
					return;
				_reanimationBemerkung = value;
				OnPropertyChanged ("ReanimationBemerkung");
			}
		}

		/// <summary>
		/// Unlike ReanimationID and VerfugungID, this lookup reference is nullable, so a record may
		/// carry no IntensitatID.
		/// </summary>
		[DataMember]
		[ReferenceField(LookUpTypeEnum.Intensitat)]
		public int? IntensitatID {
			get { return _intensitatID; }
			set {
				if (IntensitatID == value)
					return;
				_intensitatID = value;
				OnPropertyChanged ("IntensitatID");
			}
		}

		[DataMember]
		public string IntensitatBemerkung {
			get { return _intensitatBemerkung; }
			set {
				if (IntensitatBemerkung == value)
					return;
				_intensitatBemerkung = value;
				OnPropertyChanged ("IntensitatBemerkung");
			}
		}

		[DataMember]
		[ReferenceField(LookUpTypeEnum.PatientenVerfugungTyp)]
		public int VerfugungID {
			get { return _verfugungID; }
			set {
				if (VerfugungID == value)
					return;
				_verfugungID = value;
				OnPropertyChanged ("VerfugungID");
			}
		}

		[DataMember]
		public string VerfugungBemerkung {
			get { return _verfugungBemerkung; }
			set {
				if (VerfugungBemerkung == value)
					return;
				_verfugungBemerkung = value;
				OnPropertyChanged ("VerfugungBemerkung");
			}
		}


		[DataMember]
		public Guid? ExtDokumentID {
			get { return _extDokumentID; }
			set {
				if (ExtDokumentID == value)
					return;
				_extDokumentID = value;
				OnPropertyChanged ("ExtDokumentID");
			}
		}

		#endregion

		#region Base overrides

		public new VerfugungDefBO Copy ()
		{
			return (VerfugungDefBO)base.Copy ();
		}

		public new VerfugungDefBO Clone ()
		{
			return (VerfugungDefBO)base.Clone ();
		}

		/// <summary>
		/// Only representations get the type-checked path; other objects fall through to the base
		/// merge.
		/// </summary>
		public override void Merge (object other)
		{
			if (other is ResourceRepresentationBase) {
				Merge (other as ResourceRepresentationBase);
				return;
			}

			base.Merge (other);
		}

		#endregion

		public void Merge (VitalwerteDefBO other)
		{
			base.Merge (other);
		}

		/// <summary>
		/// The base part of the merge has already run when an unsupported type raises the
		/// exception.
		/// </summary>
		public override void Merge (ResourceRepresentationBase rr)
		{
			base.Merge (rr);
			if (rr is VerfugungRR) {
				Merge (rr as VerfugungRR);
				return;
			}
			throw new NotSupportedException ($"Can merge only VerfugungRR");
		}

		/// <summary>
		/// Overwrites every field from the representation, including all three Bemerkung texts,
		/// IsActive and LoschBemerkung, so local edits to these are replaced; unchanged values
		/// raise no notification.
		/// </summary>
		public void Merge (VerfugungRR rr)
		{
			GlobalID = rr.GlobalID;
			ID = rr.ID;

			BewohnerID = rr.BewohnerID;
			Von = rr.Von;
			Bis = rr.Bis;
			ReanimationID = rr.ReanimationID;
			ReanimationBemerkung = rr.ReanimationBemerkung;
			IntensitatID = rr.IntensitatID;
			IntensitatBemerkung = rr.IntensitatBemerkung;
			VerfugungID = rr.VerfugungID;
			VerfugungBemerkung = rr.VerfugungBemerkung;
			ExtDokumentID = rr.ExtDokumentID;
			IsActive = rr.IsActive;
			LoschBemerkung = rr.LoschBemerkung;
		}
	}
}
