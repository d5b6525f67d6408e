/*
 * Declares the persisted members of a partial SturzProtokollDefBO in three regions. The base
 * region holds the links ReiterTypID and BewohnerID. The common region holds timestamps, lookup
 * IDs tagged with ReferenceField, three-state yes/no answers and free-text descriptions, and the
 * full region holds ArztEintragDatum. Every property follows one pattern: the setter compares with
 * the current value, returns on equality, and otherwise stores the backing field and raises
 * OnPropertyChanged with the property's own name. Copy and Clone only narrow the base results to
 * this type.
 */
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.Backend;
using System;
using System.Runtime.Serialization;

namespace DORRIVIK.Shared
{
	[DataContract]
	public partial class SturzProtokollDefBO : EDKMBOBase<int>
    {
		#region Base Props

		/// <summary>
		/// Nullable Guid: lifted == treats two nulls as equal, so setting null over null raises
		/// nothing.
		/// </summary>
		[DataMember]
		[ReferenceField(ReferenceFieldType.Reiter)]
		public Guid? ReiterTypID
		{
			get { return _reiterTypID; }
			set
			{
				if (ReiterTypID == value)
					return;
				_reiterTypID = value;
				OnPropertyChanged(nameof(ReiterTypID));
			}

		}
		private Guid? _reiterTypID;


		/// <summary>
		/// SQLite.Indexed has SQLite-net create an index on this column. The value defaults to 0
		/// until it is set.
		/// </summary>
		[DataMember]
		[SQLite.Indexed]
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

		#endregion
		#region common Props

		/// <summary>
		/// Non-nullable, so a new instance holds default(DateTimeOffset) until it is set.
		/// </summary>
		[DataMember()]
		public DateTimeOffset SturzProtokollDatum
		{
			get { return _sturzProtokollDatum; }
			set
			{
				if (SturzProtokollDatum == value)
					return;

				_sturzProtokollDatum = value;
				OnPropertyChanged(nameof(SturzProtokollDatum));
			}
		}
		private DateTimeOffset _sturzProtokollDatum;

		/// <summary>
		/// DateTimeOffset equality compares instants, not offsets. For example, 12:00+02:00 set
		/// over 10:00+00:00 counts as unchanged, and the old offset is kept.
		/// </summary>
		[DataMember()]
		public DateTimeOffset? SturzZeitpunkt
		{
			get { return _sturzZeitpunkt; }
			set
			{
				if (SturzZeitpunkt == value)
					return;

				_sturzZeitpunkt = value;
				OnPropertyChanged(nameof(SturzZeitpunkt));
			}
		}
		private DateTimeOffset? _sturzZeitpunkt;

		/// <summary>
		/// ReferenceField ties this ID to the SturzOrt lookup list, and SturzOrtBalkonID below
		/// refers to the same list.
		/// </summary>
		[DataMember()]
		[ReferenceField(LookUpTypeEnum.SturzOrt)]
		public int? SturzOrtID
		{
			get { return _sturzOrtID; }
			set
			{
				if (SturzOrtID == value)
					return;

				_sturzOrtID = value;
				OnPropertyChanged(nameof(SturzOrtID));
			}
		}
		private int? _sturzOrtID;

		[DataMember()]
		[ReferenceField(LookUpTypeEnum.SturzOrt)]
		public int? SturzOrtBalkonID
		{
			get { return _sturzOrtBalkonID; }
			set
			{
				if (SturzOrtBalkonID == value)
					return;

				_sturzOrtBalkonID = value;
				OnPropertyChanged(nameof(SturzOrtBalkonID));
			}
		}
		private int? _sturzOrtBalkonID;

		/// <summary>
		/// SturzArtID and SturzZustandID each point into their own lookup list; null means no
		/// selection.
		/// </summary>
		[DataMember()]
		[ReferenceField(LookUpTypeEnum.SturzArt)]
		public int? SturzArtID
		{
			get { return _sturzArtID; }
			set
			{
				if (SturzArtID == value)
					return;

				_sturzArtID = value;
				OnPropertyChanged(nameof(SturzArtID));
			}
		}
		private int? _sturzArtID;

		[DataMember()]
		[ReferenceField(LookUpTypeEnum.SturzZustand)]
		public int? SturzZustandID
		{
			get { return _sturzZustandID; }
			set
			{
				if (SturzZustandID == value)
					return;

				_sturzZustandID = value;
				OnPropertyChanged(nameof(SturzZustandID));
			}
		}
		private int? _sturzZustandID;

		/// <summary>
		/// Three-state answer: null means not answered and is distinct from false, and setting null
		/// over null counts as no change.
		/// </summary>
		[DataMember()]
		public bool? SelbstaendigesAufstehenMoeglich
		{
			get { return _selbstaendigesAufstehenMoeglich; }
			set
			{
				if (SelbstaendigesAufstehenMoeglich == value)
					return;

				_selbstaendigesAufstehenMoeglich = value;
				OnPropertyChanged(nameof(SelbstaendigesAufstehenMoeglich));
			}
		}
		private bool? _selbstaendigesAufstehenMoeglich;

		/// <summary>
		/// The help-needed and help-by IDs each carry their own LookUpTypeEnum kind and may be
		/// null.
		/// </summary>
		[DataMember()]
		[ReferenceField(LookUpTypeEnum.SturzAufstehenHilfeBrauchtID)]
		public int? SturzAufstehenHilfeBrauchtID
		{
			get { return _sturzAufstehenHilfeBrauchtID; }
			set
			{
				if (SturzAufstehenHilfeBrauchtID == value)
					return;

				_sturzAufstehenHilfeBrauchtID = value;
				OnPropertyChanged(nameof(SturzAufstehenHilfeBrauchtID));
			}
		}
		private int? _sturzAufstehenHilfeBrauchtID;

		[DataMember()]
		[ReferenceField(LookUpTypeEnum.SturzAufstehenHilfeDurchID)]
		public int? SturzAufstehenHilfeDurchID
		{
			get { return _sturzAufstehenHilfeDurchID; }
			set
			{
				if (SturzAufstehenHilfeDurchID == value)
					return;

				_sturzAufstehenHilfeDurchID = value;
				OnPropertyChanged(nameof(SturzAufstehenHilfeDurchID));
			}
		}
		private int? _sturzAufstehenHilfeDurchID;

		[DataMember()]
		public bool? DekubitusErsteGradNachKurzerZeit
		{
			get { return _dekubitusErsteGradNachKurzerZeit; }
			set
			{
				if (DekubitusErsteGradNachKurzerZeit == value)
					return;

				_dekubitusErsteGradNachKurzerZeit = value;
				OnPropertyChanged(nameof(DekubitusErsteGradNachKurzerZeit));
			}
		}
		private bool? _dekubitusErsteGradNachKurzerZeit;


		/// <summary>
		/// String == compares ordinally by value, so a change in letter case counts as a change,
		/// and an empty string is not the same as null.
		/// </summary>
		[DataMember()]
		public string GewaehrendeMassnahmeBeschreibung
		{
			get { return _gewaehrendeMassnahmeBeschreibung; }
			set
			{
				if (GewaehrendeMassnahmeBeschreibung == value)
					return;

				_gewaehrendeMassnahmeBeschreibung = value;
				OnPropertyChanged(nameof(GewaehrendeMassnahmeBeschreibung));
			}
		}
		private string _gewaehrendeMassnahmeBeschreibung;


		[DataMember()]
		public string UnmittelarbareMassnahmeBeschreibung
		{
			get { return _unmittelarbareMassnahmeBeschreibung; }
			set
			{
				if (UnmittelarbareMassnahmeBeschreibung == value)
					return;

				_unmittelarbareMassnahmeBeschreibung = value;
				OnPropertyChanged(nameof(UnmittelarbareMassnahmeBeschreibung));
			}
		}
		private string _unmittelarbareMassnahmeBeschreibung;

		/// <summary>
		/// Stored as free text rather than a time value, so no format is enforced on it.
		/// </summary>
		[DataMember()]
		public string ArztErreichtUmUhrzeit
		{
			get { return _arztErreichtUhr; }
			set
			{
				if (ArztErreichtUmUhrzeit == value)
					return;

				_arztErreichtUhr = value;
				OnPropertyChanged(nameof(ArztErreichtUmUhrzeit));
			}
		}
		private string _arztErreichtUhr;

		[DataMember()]
		public string ArztMassnahmeBeschreibung
		{
			get { return _arztMassnahmeBeschreibung; }
			set
			{
				if (ArztMassnahmeBeschreibung == value)
					return;

				_arztMassnahmeBeschreibung = value;
				OnPropertyChanged(nameof(ArztMassnahmeBeschreibung));
			}
		}
		private string _arztMassnahmeBeschreibung;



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



		#endregion
		#region Full Props

		/// <summary>
		/// Only member of the full region; SturzProtokollBO splits it into date and time views.
		/// </summary>
		[DataMember()]
		public DateTimeOffset? ArztEintragDatum
		{
			get { return _arztEintragDatum; }
			set
			{
				if (ArztEintragDatum == value)
					return;

				_arztEintragDatum = value;
				OnPropertyChanged(nameof(ArztEintragDatum));
			}
		}
		private DateTimeOffset? _arztEintragDatum;

		#endregion

		/// <summary>
		/// new hides the base Copy with a typed result, so callers holding a base-typed reference
		/// still reach the base method. The cast throws InvalidCastException if the base returns
		/// another type.
		/// </summary>
		public new SturzProtokollDefBO Copy()
		{
			return (SturzProtokollDefBO)base.Copy();
		}

		/// <summary>
		/// Clone follows the same hiding and casting rule as Copy.
		/// </summary>
		public new SturzProtokollDefBO Clone()
		{
			return (SturzProtokollDefBO)base.Clone();
		}


	}
}
