/*
 * Keeps one user's account and preference data as a change-notifying object stored through
 * SQLite-net attributes and serialized as a data contract. Each property setter compares the new
 * value with the current one and raises OnPropertyChanged only on a real change. A user is built
 * empty or from a backend representation. Merge(object) routes representations to
 * Merge(ResourceRepresentationBase), which dispatches to one of two MitarbeiterRR overloads and
 * throws for any other type. Those overloads copy identity, names and defaults, and leave
 * Password, PIN, the Last* fields and LastSyncs untouched.
 */
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.Backend.RR;
using DORRIVIK.Shared.Backend.RR.V1_Level1;
using SQLite;
using System;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace DORRIVIK.Shared
{
	[DataContract]
	[DebuggerDisplay ("{GetType()} {Name}")]
	public class UserDefBO : EDKMBOBase<int>
	{
		private string _login;
		private string _password;
		private string _name;
		private string _vorname;
		private string _kuerzel;
		private string _kuerzel2;
		private string _ssoLoginName;
		private int? _defaultHausID;
		private int? _defaultStationID;
		private string _lastHaus;
		private string _lastStation;
		private string _lastBewohnerStatus;
		private string _lastBewohnerOrder;
		private int _lastFachPerson;
		private string _lastVWVisible;
		private string _defaultPlanungTyp;
		private bool _autoLock;
		private bool _autoMode;
		private string _lastSyncs;
		/// <summary>
		/// A new user starts with this PIN until it is set, and neither MitarbeiterRR merge
		/// overwrites it.
		/// </summary>
		private string _pin = "0000";
		/// <summary>
		/// These two start as empty strings rather than null, so reading them before any assignment
		/// gives an empty value.
		/// </summary>
		private string _recentBewohners = string.Empty;
		private string _lookUpPreloadData = string.Empty;

		public UserDefBO ()
		{
		}

		/// <summary>
		/// Because rr has the static type ResourceRepresentationBase, this reaches the overriding
		/// Merge(ResourceRepresentationBase), so construction throws NotSupportedException for any
		/// representation other than the two MitarbeiterRR types.
		/// </summary>
		public UserDefBO (ResourceRepresentationBase rr)
		{
			Merge (rr);
		}

		#region public properties

		/// <summary>
		/// Indexed asks SQLite-net for an index on this column, and MaxLength caps the stored
		/// string length at 100.
		/// </summary>
		[DataMember]
		[MaxLength (100)]
		[Indexed]
		public string Login { get { return _login; }
			set {
				// Comparing through the getter means that assigning the same value, including null
				// to null, neither stores nor notifies.
				if (Login == value)
					return;
				_login = value;
				OnPropertyChanged ("Login");
			}
		}

		[DataMember]
		[MaxLength (100)]
		public string Password { get { return _password; }
			set {
				if (Password == value)
					return;
				_password = value;
				OnPropertyChanged ("Password");
			}
		}

		[DataMember]
		[MaxLength (250)]
		public string Name { get { return _name; }
			set {
				if (Name == value)
					return;
				_name = value;
				OnPropertyChanged ("Name");
			}
		}

		[DataMember]
		[MaxLength (250)]
		public string Vorname { get { return _vorname; }
			set {
				if (Vorname == value)
					return;
				_vorname = value;
				OnPropertyChanged ("Vorname");
			}
		}

		/// <summary>
		/// Unique makes SQLite-net create a unique index, so the database rejects a second stored
		/// user with the same Kuerzel.
		/// </summary>
		[DataMember]
		[MaxLength (250)]
		[Unique]
		public string Kuerzel { get { return _kuerzel; }
			set {
				if (Kuerzel == value)
					return;
				_kuerzel = value;
				OnPropertyChanged ("Kuerzel");
			}
		}

		[DataMember]
		[MaxLength (250)]
		public string Kuerzel2 { get { return _kuerzel2; }
			set {
				if (Kuerzel2 == value)
					return;
				_kuerzel2 = value;
				OnPropertyChanged ("Kuerzel2");
			}
		}

		[DataMember]
		[MaxLength (250)]
		public string SSOLoginName { get { return _ssoLoginName; }
			set {
				if (SSOLoginName == value)
					return;
				_ssoLoginName = value;
				OnPropertyChanged ("SSOLoginName");
			}
		}

		[DataMember]
		[MaxLength (250)]
		public string PIN { get { return _pin; }
			set {
				if (PIN == value)
					return;
				_pin = value;
				OnPropertyChanged ("PIN");
			}
		}

		[DataMember]
		[ReferenceField (ReferenceFieldType.Haus)]
		public int? DefaultHausID { get { return _defaultHausID; }
			set {
				if (DefaultHausID == value)
					return;
				_defaultHausID = value;
				OnPropertyChanged ("DefaultHausID");
			}
		}

		[DataMember]
		[ReferenceField (ReferenceFieldType.Station)]
		public int? DefaultStationID { get { return _defaultStationID; }
			set {
				if (DefaultStationID == value)
					return;
				_defaultStationID = value;
				OnPropertyChanged ("DefaultStationID");
			}
		}


		[DataMember]
		public string LastHaus { get { return _lastHaus; }
			set {
				if (LastHaus == value)
					return;
				_lastHaus = value;
				OnPropertyChanged ("LastHaus");
			}
		}

		[DataMember]
		public string LastStation { get { return _lastStation; }
			set {
				if (LastStation == value)
					return;
				_lastStation = value;
				OnPropertyChanged ("LastStation");
			}
		}


		[DataMember]
		public string LastBewohnerStatus { get { return _lastBewohnerStatus; }
			set {
				if (LastBewohnerStatus == value)
					return;
				_lastBewohnerStatus = value;
				OnPropertyChanged ("LastBewohnerStatus");
			}
		}

		[DataMember]
		public string LastBewohnerOrder { get { return _lastBewohnerOrder; }
			set {
				if (LastBewohnerOrder == value)
					return;
				_lastBewohnerOrder = value;
				OnPropertyChanged ("LastBewohnerOrder");
			}
		}

		[DataMember]
		public int LastFachPerson { get { return _lastFachPerson; }
			set {
				if (LastFachPerson == value)
					return;
				_lastFachPerson = value;
				OnPropertyChanged ("LastFachPerson");
			}
		}

		[DataMember]
		public string LastVWVisible { get { return _lastVWVisible; }
			set {
				if (LastVWVisible == value)
					return;
				_lastVWVisible = value;
				OnPropertyChanged ("LastVWVisible");
			}
		}

		[DataMember]
		[ReferenceField (LookUpTypeEnum.PlanungTyp)]
		public string DefaultPlanungTyp { get { return _defaultPlanungTyp; }
			set {
				if (DefaultPlanungTyp == value)
					return;
				_defaultPlanungTyp = value;
				OnPropertyChanged ("DefaultPlanungTyp");
			}
		}


		[DataMember]
		public bool AutoLock { get { return _autoLock; }
			set {
				if (AutoLock == value)
					return;
				_autoLock = value;
				OnPropertyChanged ("AutoLock");
			}
		}

		[DataMember]
		public bool AutoMode { get { return _autoMode; }
			set {
				if (AutoMode == value)
					return;
				_autoMode = value;
				OnPropertyChanged ("AutoMode");
			}
		}


		[DataMember]
		public string RecentBewohner { get { return _recentBewohners; }
			set {
				if (RecentBewohner == value)
					return;
				_recentBewohners = value;
				OnPropertyChanged ("RecentBewohner");
			}
		}

		[DataMember]
		public string LookUpPreloadData { get { return _lookUpPreloadData; }
			set {
				if (LookUpPreloadData == value)
					return;
				_lookUpPreloadData = value;
				OnPropertyChanged ("LookUpPreloadData");
			}
		}

		[DataMember]
		public string LastSyncs { get { return _lastSyncs; }
			set {
				if (LastSyncs == value)
					return;
				_lastSyncs = value;
				OnPropertyChanged ("LastSyncs");
			}
		}

		#endregion

		#region Base overrides

		/// <summary>
		/// Hides the base Copy only to return the concrete type; the cast throws
		/// InvalidCastException if the base returns another type.
		/// </summary>
		public new UserDefBO Copy ()
		{
			return (UserDefBO)base.Copy ();
		}

		public new UserDefBO Clone ()
		{
			return (UserDefBO)base.Clone ();
		}

		/// <summary>
		/// Representations are diverted to the RR overload so they get type dispatch; every other
		/// object goes to the base merge unchanged.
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

		public void Merge (UserDefBO other)
		{
			base.Merge (other);
		}

		/// <summary>
		/// The base merge runs before the type checks, so it has already been applied when an
		/// unsupported type leads to the exception.
		/// </summary>
		public override void Merge (ResourceRepresentationBase rr)
		{
			base.Merge (rr);
			// The unqualified MitarbeiterRR is tested first, so an object matching both tests
			// takes this branch.
			if (rr is MitarbeiterRR) {
				Merge (rr as MitarbeiterRR);
				return;
			}
			if (rr is DORRIVIK.Shared.Backend.RR.V1_Level2.MitarbeiterRR) {
				Merge (rr as DORRIVIK.Shared.Backend.RR.V1_Level2.MitarbeiterRR);
				return;
			}
			throw new NotSupportedException ($"Can merge only Backend.RR.APIV1.MitarbeiterRR");

		}

		/// <summary>
		/// Copies from this representation version and leaves DefaultPlanungTyp as it was, unlike
		/// the V1_Level2 overload.
		/// </summary>
		protected void Merge (MitarbeiterRR rr)
		{
			GlobalID = rr.GlobalID;
			ID = rr.ID;

			// Login is filled from Kuerzel, so after a merge Login and Kuerzel hold the same
			// value; each assignment goes through its setter and notifies only for changed values.
			Login = rr.Kuerzel;
			Name = rr.Name;

			Vorname = rr.Vorname;
			Kuerzel = rr.Kuerzel;
			Kuerzel2 = rr.Kuerzel2;


			DefaultHausID = rr.DefaultHausID;
			DefaultStationID = rr.DefaultStationID;
			IsActive = rr.IsActive;
		}

		/// <summary>
		/// Same field copy as the other overload, plus DefaultPlanungTyp, which only this
		/// representation supplies here.
		/// </summary>
		protected void Merge (DORRIVIK.Shared.Backend.RR.V1_Level2.MitarbeiterRR rr)
		{
			GlobalID = rr.GlobalID;
			ID = rr.ID;

			Login = rr.Kuerzel;
			Name = rr.Name;

			Vorname = rr.Vorname;
			Kuerzel = rr.Kuerzel;
			Kuerzel2 = rr.Kuerzel2;


			DefaultHausID = rr.DefaultHausID;
			DefaultStationID = rr.DefaultStationID;
			DefaultPlanungTyp = rr.DefaultPlanungTyp;
			IsActive = rr.IsActive;
		}
	}
}
