/*
 * Holds a Verordnung record for SQLite storage and DataContract serialization, along with a
 * time-entry record and its wrapper. VerordnungDefBO is filled from a V1_Level1.VerordnungRR: the
 * constructor or the Merge(ResourceRepresentationBase) override runs the base merge, checks the
 * type, then hands off to the typed Merge. That typed Merge copies the common fields and,
 * depending on the planning type, one group of Bedarf, Intervall or Tabelle fields. Each setter
 * compares first and notifies only on a real change, so merging identical data again raises no
 * notifications. VerordnungTimeEntryDefBO stores Von and Bis as TimeSpan and adds a ZeitPunkt
 * flag.
 */
using System;
using DORRIVIK.Shared.Backend.RR;
using V1_Level1 = DORRIVIK.Shared.Backend.RR.V1_Level1;

using SQLite;
using System.Runtime.Serialization;
using System.Diagnostics;

namespace DORRIVIK.Shared
{
	/// <summary>
	/// Flat record: the fields for all three planning groups sit side by side, and PlaningType says
	/// which group the last typed merge filled.
	/// </summary>
	[DataContract]
	[DebuggerDisplay("{GetType()} {MedikationDatum} - {PlaningType} - {MedikamentID} - {MedikamentBemerkung}")]
	public class VerordnungDefBO : EDKMBOBase<int>
	{
		public VerordnungDefBO ()
		{

		}

		/// <summary>
		/// Goes through the overridden Merge below, so any representation other than VerordnungRR
		/// makes this constructor throw NotSupportedException.
		/// </summary>
		public VerordnungDefBO (ResourceRepresentationBase rr)
		{
			Merge (rr);
		}

		private Guid? _reiterTypID;
		[DataMember]
		[ReferenceField (ReferenceFieldType.Reiter)]
		public Guid? ReiterTypID
		{
			get { return _reiterTypID; }
			set { if (ReiterTypID == value) return; _reiterTypID = value; OnPropertyChanged ("ReiterTypID"); }
		}

		private int _bewohnerID;
		/// <summary>
		/// Indexed makes sqlite-net create an index on this column, so lookups by BewohnerID avoid
		/// a full table scan.
		/// </summary>
		[DataMember, Indexed]
		public int BewohnerID
		{
			get { return _bewohnerID; }
			set { if (BewohnerID == value) return; _bewohnerID = value; OnPropertyChanged ("BewohnerID"); }
		}

		private DateTimeOffset _verordnungDatum;
		[DataMember]
		public DateTimeOffset VerordnungDatum
		{
			get { return _verordnungDatum; }
			set { if (VerordnungDatum == value) return; _verordnungDatum = value; OnPropertyChanged ("VerordnungDatum"); }
		}

		private int? _verordnungID;
		[DataMember]
        [ReferenceField (ReferenceFieldType.LeiKat)]
		public int? VerordnungID
		{
			get { return _verordnungID; }
			set { if (VerordnungID == value) return; _verordnungID = value; OnPropertyChanged ("VerordnungID"); }
		}

		private string _verordnungBemerkung;
		/// <summary>
		/// MaxLength(250) sets the column size sqlite-net declares when it creates the table.
		/// </summary>
		[DataMember, MaxLength (250)]
		public string VerordnungBemerkung
		{
			get { return _verordnungBemerkung; }
			set { if (VerordnungBemerkung == value) return; _verordnungBemerkung = value; OnPropertyChanged ("VerordnungBemerkung"); }
		}

		private bool _aufDauer;
		[DataMember]
		public bool AufDauer
		{
			get { return _aufDauer; }
			set { if (AufDauer == value) return; _aufDauer = value; OnPropertyChanged ("AufDauer"); }
		}

		private int? _dauer;
		[DataMember, MaxLength (250)]
		public int? Dauer
		{
			get { return _dauer; }
			set { if (Dauer == value) return; _dauer = value; OnPropertyChanged ("Dauer"); }
		}

		private string _dauerBemerkung;
		[DataMember, MaxLength (250)]
		public string DauerBemerkung
		{
			get { return _dauerBemerkung; }
			set { if (DauerBemerkung == value) return; _dauerBemerkung = value; OnPropertyChanged ("DauerBemerkung"); }
		}

		private DateTimeOffset _von;
		[DataMember]
		public DateTimeOffset Von
		{
			get { return _von; }
			set { if (Von == value) return; _von = value; OnPropertyChanged ("Von"); }
		}

		/// <summary>
		/// Nullable, unlike Von, and copied from rr even when null, so a merge can clear an end
		/// value set earlier.
		/// </summary>
		private DateTimeOffset? _bis;
		[DataMember]
		public DateTimeOffset? Bis
		{
			get { return _bis; }
			set { if (Bis == value) return; _bis = value; OnPropertyChanged ("Bis"); }
		}

		private int? _fachPersonID;
		[DataMember]
		[ReferenceField (ReferenceFieldType.FachPerson)]
		public int? FachPersonID
		{
			get { return _fachPersonID; }
			set { if (FachPersonID == value) return; _fachPersonID = value; OnPropertyChanged ("FachPersonID"); }
		}

		private string _fachPersonBemerkung;
		[DataMember, MaxLength (250)]
		public string FachPersonBemerkung
		{
			get { return _fachPersonBemerkung; }
			set { if (FachPersonBemerkung == value) return; _fachPersonBemerkung = value; OnPropertyChanged ("FachPersonBemerkung"); }
		}

		private DateTimeOffset? _abgesetztDatum;
		[DataMember]
		public DateTimeOffset? AbgesetztDatum
		{
			get { return _abgesetztDatum; }
			set { if (AbgesetztDatum == value) return; _abgesetztDatum = value; OnPropertyChanged ("AbgesetztDatum"); }
		}

		private int? _abgesetztID;
		[DataMember]
		public int? AbgesetztID
		{
			get { return _abgesetztID; }
			set { if (AbgesetztID == value) return; _abgesetztID = value; OnPropertyChanged ("AbgesetztID"); }
		}

		private string _abgesetztBemerkung;
		[DataMember]
		public string AbgesetztBemerkung
		{
			get { return _abgesetztBemerkung; }
			set { if (AbgesetztBemerkung == value) return; _abgesetztBemerkung = value; OnPropertyChanged ("AbgesetztBemerkung"); }
		}

		private DateTimeOffset? _vorzeitigDatum;
		[DataMember]
		public DateTimeOffset? VorzeitigDatum
		{
			get { return _vorzeitigDatum; }
			set { if (VorzeitigDatum == value) return; _vorzeitigDatum = value; OnPropertyChanged ("VorzeitigDatum"); }
		}

		private int? _vorzeitigID;
		[DataMember]
		public int? VorzeitigID
		{
			get { return _vorzeitigID; }
			set { if (VorzeitigID == value) return; _vorzeitigID = value; OnPropertyChanged ("VorzeitigID"); }
		}

		private string _vorzeitigBemerkung;
		[DataMember]
		public string VorzeitigBemerkung
		{
			get { return _vorzeitigBemerkung; }
			set { if (VorzeitigBemerkung == value) return; _vorzeitigBemerkung = value; OnPropertyChanged ("VorzeitigBemerkung"); }
		}

		private DateTimeOffset? _visiertDatum;
		[DataMember]
		public DateTimeOffset? VisiertDatum
		{
			get { return _visiertDatum; }
			set { if (VisiertDatum == value) return; _visiertDatum = value; OnPropertyChanged ("VisiertDatum"); }
		}

		private int? _viesiertID;
		[DataMember]
		public int? VisiertID
		{
			get { return _viesiertID; }
			set { if (VisiertID == value) return; _viesiertID = value; OnPropertyChanged ("VisiertID"); }
		}

		/// <summary>
		/// Holds the V1_Level1.PlaningTypeEnum value as a plain int, cast in the typed Merge. To
		/// compare it with an enum member, cast it back.
		/// </summary>
		private int _planingType;
		[DataMember]
		public int PlaningType
		{
			get { return _planingType; }
			set { if (PlaningType == value) return; _planingType = value; OnPropertyChanged ("PlaningType"); }
		}

		private bool _forceLNVisible;
		[DataMember]
		public bool ForceLNVisible
		{
			get { return _forceLNVisible; }
			set { if (ForceLNVisible == value) return; _forceLNVisible = value; OnPropertyChanged ("ForceLNVisible"); }
		}

		private string _loschBemerkung;
		[DataMember]
		public string LoschBemerkung
		{
			get { return _loschBemerkung; }
			set { if (LoschBemerkung == value) return; _loschBemerkung = value; OnPropertyChanged ("LoschBemerkung"); }
		}

		// Bedarf
		private decimal? _bedarfMenge;
		/// <summary>
		/// Bedarf fields are written only when the merged rr has planning type Bedarf. Otherwise
		/// they keep whatever they held before.
		/// </summary>
		[DataMember]
		public decimal? BedarfMenge
		{
			get { return _bedarfMenge; }
			set { if (BedarfMenge == value) return; _bedarfMenge = value; OnPropertyChanged ("BedarfMenge"); }
		}

		private decimal? _bedarfMaxMenge;
		[DataMember]
		public decimal? BedarfMaxMenge
		{
			get { return _bedarfMaxMenge; }
			set { if (BedarfMaxMenge == value) return; _bedarfMaxMenge = value; OnPropertyChanged ("BedarfMaxMenge"); }
		}

		private string _bedarfBemerkung;
		[DataMember]
		public string BedarfBemerkung
		{
			get { return _bedarfBemerkung; }
			set { if (BedarfBemerkung == value) return; _bedarfBemerkung = value; OnPropertyChanged ("BedarfBemerkung"); }
		}

		// Intervall
		private int? _intervalSchichtID;
		/// <summary>
		/// Intervall fields are set only for planning type Intervall. Example: merging an Intervall
		/// rr onto an object filled earlier as Bedarf sets these seven values and leaves
		/// BedarfMenge unchanged.
		/// </summary>
		[DataMember] 
		[ReferenceField (ReferenceFieldType.Schicht)]
		public int? IntervallSchichtID
		{
			get { return _intervalSchichtID; }
			set { if (IntervallSchichtID == value) return; _intervalSchichtID = value; OnPropertyChanged ("IntervallSchichtID"); }
		}

		private int? _intervallEinheitID;
		[DataMember]
		[ReferenceField (LookUpTypeEnum.IntervallEinheit)]
		public int? IntervallEinheitID
		{
			get { return _intervallEinheitID; }
			set { if (IntervallEinheitID == value) return; _intervallEinheitID = value; OnPropertyChanged ("IntervallEinheitID"); }
		}

		private int? _intervall;
		[DataMember]
		public int? Intervall
		{
			get { return _intervall; }
			set { if (Intervall == value) return; _intervall = value; OnPropertyChanged ("Intervall"); }
		}

		private TimeSpan? _intervallVon;
		[DataMember]
		public TimeSpan? IntervallVon
		{
			get { return _intervallVon; }
			set { if (IntervallVon == value) return; _intervallVon = value; OnPropertyChanged ("IntervallVon"); }
		}

		private TimeSpan? _intervallBis;
		[DataMember]
		public TimeSpan? IntervallBis
		{
			get { return _intervallBis; }
			set { if (IntervallBis == value) return; _intervallBis = value; OnPropertyChanged ("IntervallBis"); }
		}

		private decimal? _intervallMenge;
		[DataMember]
		public decimal? IntervallMenge
		{
			get { return _intervallMenge; }
			set { if (IntervallMenge == value) return; _intervallMenge = value; OnPropertyChanged ("IntervallMenge"); }
		}

		private bool? _intervallZeitPunkt;
		[DataMember]
		public bool? IntervallZeitPunkt
		{
			get { return _intervallZeitPunkt; }
			set { if (IntervallZeitPunkt == value) return; _intervallZeitPunkt = value; OnPropertyChanged ("IntervallZeitPunkt"); }
		}

		//Tabelle
		private bool? _tabelleMo;
		/// <summary>
		/// Per-weekday flags, filled only for planning type Tabelle. Null and false are distinct
		/// values here, and both are copied exactly as rr gives them.
		/// </summary>
		[DataMember]
		public bool? TabelleMo
		{
			get { return _tabelleMo; }
			set { if (TabelleMo == value) return; _tabelleMo = value; OnPropertyChanged ("TabelleMo"); }
		}

		private bool? _tabelleDi;
		[DataMember]
		public bool? TabelleDi
		{
			get { return _tabelleDi; }
			set { if (TabelleDi == value) return; _tabelleDi = value; OnPropertyChanged ("TabelleDi"); }
		}

		private bool? _tabelleMi;
		[DataMember]
		public bool? TabelleMi
		{
			get { return _tabelleMi; }
			set { if (TabelleMi == value) return; _tabelleMi = value; OnPropertyChanged ("TabelleMi"); }
		}

		private bool? _tabelleDo;
		[DataMember]
		public bool? TabelleDo
		{
			get { return _tabelleDo; }
			set { if (TabelleDo == value) return; _tabelleDo = value; OnPropertyChanged ("TabelleDo"); }
		}

		private bool? _tabelleFr;
		[DataMember]
		public bool? TabelleFr
		{
			get { return _tabelleFr; }
			set { if (TabelleFr == value) return; _tabelleFr = value; OnPropertyChanged ("TabelleFr"); }
		}

		private bool? _tabelleSa;
		[DataMember]
		public bool? TabelleSa
		{
			get { return _tabelleSa; }
			set { if (TabelleSa == value) return; _tabelleSa = value; OnPropertyChanged ("TabelleSa"); }
		}

		private bool? _tabelleSo;
		[DataMember]
		public bool? TabelleSo
		{
			get { return _tabelleSo; }
			set { if (TabelleSo == value) return; _tabelleSo = value; OnPropertyChanged ("TabelleSo"); }
		}

		/// <summary>
		/// Hides the base Copy to return VerordnungDefBO. The cast throws InvalidCastException if
		/// the base returns a different type.
		/// </summary>
		public new VerordnungDefBO Copy ()
		{
			return (VerordnungDefBO) base.Copy ();
		}

		/// <summary>
		/// Same typed hiding as Copy, applied to the base Clone.
		/// </summary>
		public new VerordnungDefBO Clone ()
		{
			return (VerordnungDefBO) base.Clone ();
		}

		/// <summary>
		/// Forwards to the base Merge overload. Nothing type-specific is copied here, unlike on the
		/// VerordnungRR path.
		/// </summary>
		public void Merge(VerordnungDefBO other)
		{
			base.Merge (other);
		}

		/// <summary>
		/// base.Merge runs before the type check, so for any other representation the base merge
		/// has already run by the time NotSupportedException is thrown.
		/// </summary>
		public override void Merge (ResourceRepresentationBase rr)
		{
			base.Merge (rr);

			// The as cast gives null for every type other than VerordnungRR, which sends that
			// input to the throw.
			var vorRR = rr as V1_Level1.VerordnungRR;
            if (vorRR != null)
            {
				Merge (vorRR);
			}
            else
            {
                throw new NotSupportedException ("Can merge only VerordnungRR");
			}
		}

		/// <summary>
		/// Overwrites each common field with rr's value, nulls included, rather than combining the
		/// two. rr.PlaningDescription is dereferenced for PlaningType and for the switch, so it
		/// must not be null.
		/// </summary>
		public void Merge (V1_Level1.VerordnungRR rr)
		{
			// Identity comes from rr as well, so after the merge this object carries the
			// representation's ID and GlobalID.
			ID = rr.ID;
			GlobalID = rr.GlobalID;
			BewohnerID = rr.BewohnerID;
			ReiterTypID = rr.ReiterTypID;
			VerordnungDatum = rr.VerordnungDatum;
			VerordnungID = rr.VerordnungID;
			VerordnungBemerkung = rr.VerordnungBemerkung;
			AufDauer = rr.AufDauer;
			Dauer = rr.Dauer;
			DauerBemerkung = rr.DauerBemerkung;
			Von = rr.Von;
			Bis = rr.Bis;
			FachPersonID = rr.FachPersonID;
			FachPersonBemerkung = rr.FachPersonBemerkung;

			ForceLNVisible = rr.ForceLNVisible;

			AbgesetztBemerkung = rr.AbgesetztBemerkung;
			AbgesetztDatum = rr.AbgesetztDatum;
			AbgesetztID = rr.AbgesetztID;
			VorzeitigBemerkung = rr.VorzeitigBemerkung;
			VorzeitigDatum = rr.VorzeitigDatum;
			VorzeitigID = rr.VorzeitigID;
			VisiertDatum = rr.VisiertDatum;
			VisiertID = rr.VisiertID;
			// Set before the switch, so PlaningType matches rr even for Custom or for a value the
			// switch does not list.
			PlaningType = (int)rr.PlaningDescription.PlaningType;
			IsActive = rr.IsActive;
			LoschBemerkung = rr.LoschBemerkung;

			// Only the group matching the planning type is copied, and the other groups are not
			// cleared. Stale values from an earlier merge can therefore sit next to the new
			// PlaningType.
			switch (rr.PlaningDescription.PlaningType)
			{
				case V1_Level1.PlaningTypeEnum.Bedarf:
					{
						BedarfMenge = rr.PlaningDescription.BedarfMenge;
						BedarfMaxMenge = rr.PlaningDescription.BedarfMaxMenge;
						BedarfBemerkung = rr.PlaningDescription.BedarfBemerkung;
					}
					break;
				case V1_Level1.PlaningTypeEnum.Intervall:
					{
						Intervall = rr.PlaningDescription.Intervall;
						// The source names differ here: IntervalEinheitID, SchichtID and ZeitPunkt
						// on the planning description feed IntervallEinheitID, IntervallSchichtID
						// and IntervallZeitPunkt.
						IntervallEinheitID = rr.PlaningDescription.IntervalEinheitID;
						IntervallSchichtID = rr.PlaningDescription.SchichtID;
						IntervallVon = rr.PlaningDescription.IntervallVon;
						IntervallBis = rr.PlaningDescription.IntervallBis;
						IntervallMenge = rr.PlaningDescription.IntervallMenge;
						IntervallZeitPunkt = rr.PlaningDescription.ZeitPunkt;
					}
					break;
				case V1_Level1.PlaningTypeEnum.Tabelle:
					{
						TabelleMo = rr.PlaningDescription.TabelleMo;
						TabelleDi = rr.PlaningDescription.TabelleDi;
						TabelleMi = rr.PlaningDescription.TabelleMi;
						TabelleDo = rr.PlaningDescription.TabelleDo;
						TabelleFr = rr.PlaningDescription.TabelleFr;
						TabelleSa = rr.PlaningDescription.TabelleSa;
						TabelleSo = rr.PlaningDescription.TabelleSo;
					}
					break;
				// Custom sets nothing beyond the common fields and PlaningType. Values not listed
				// in the switch fall through the same way.
				case V1_Level1.PlaningTypeEnum.Custom:
					break;
			}
		}
	}

	[DataContract]
	[DebuggerDisplay("{GetType()}")]
	public class VerordnungTimeEntryDefBO : EDKMBOBase<int>
	{
		public VerordnungTimeEntryDefBO()
		{
		}

		/// <summary>
		/// Uses the inherited Merge rather than VerordnungDefBO's override, so the base class
		/// decides which representations are accepted.
		/// </summary>
		public VerordnungTimeEntryDefBO(ResourceRepresentationBase rr)
		{
			Merge (rr);
		}

		private Guid _verordnungGuid;
		[DataMember]
		public Guid VerordnungGuid
		{
			get { return _verordnungGuid; }
			set { if (VerordnungGuid == value) return; _verordnungGuid = value; OnPropertyChanged ("VerordnungGuid"); }
		}

		private int _schichtID;
		/// <summary>
		/// Indexed so that time entries can be queried by SchichtID without a full scan.
		/// </summary>
		[DataMember, Indexed]
		[ReferenceField (ReferenceFieldType.Schicht)]
		public int SchichtID
		{
			get { return _schichtID; }
			set { if (SchichtID == value) return; _schichtID = value; OnPropertyChanged ("SchichtID"); }
		}

		private TimeSpan _von;
		[DataMember]
		public TimeSpan Von
		{
			get { return _von; }
			set { if (Von == value) return; _von = value; OnPropertyChanged ("Von"); }
		}

		private TimeSpan _bis;
		[DataMember]
		public TimeSpan Bis
		{
			get { return _bis; }
			set { if (Bis == value) return; _bis = value; OnPropertyChanged ("Bis"); }
		}

		private decimal _menge;
		[DataMember]
		public decimal Menge
		{
			get { return _menge; }
			set { if (Menge == value) return; _menge = value; OnPropertyChanged ("Menge"); }
		}

		/// <summary>
		/// A plain bool, whereas VerordnungDefBO.IntervallZeitPunkt is nullable. Code copying
		/// between the two has to decide what a null becomes.
		/// </summary>
		private bool _zeitPunkt;
		[DataMember]
		public bool ZeitPunkt
		{
			get { return _zeitPunkt; }
			set { if (ZeitPunkt == value) return; _zeitPunkt = value; OnPropertyChanged ("ZeitPunkt"); }
		}

		public new VerordnungTimeEntryDefBO Copy ()
		{
			return (VerordnungTimeEntryDefBO) base.Copy ();
		}

		public new VerordnungTimeEntryDefBO Clone ()
		{
			return (VerordnungTimeEntryDefBO) base.Clone ();
		}
	}

	/// <summary>
	/// Wraps a VerordnungTimeEntryDefBO. The debugger display reads SchichtID, Von and Menge
	/// through the wrapper's BO member.
	/// </summary>
	[DataContract]
	[DebuggerDisplay("{GetType()} {BO.SchichtID} - {BO.Von} - {BO.Menge}")]
	public class VerordnungTimeEntryBO : BOEnhancer<VerordnungTimeEntryDefBO, int>
	{
		public VerordnungTimeEntryBO (VerordnungTimeEntryDefBO origBO)
			: base(origBO)
		{
		}
	}
}
