/*
 * Turns the server's catalogue entries into a local business object that raises change
 * notifications and carries SQLite column attributes. Data arrives through Merge: the object
 * overload sends server representations to the ResourceRepresentationBase overload, which runs the
 * base merge and then picks the typed merge for level 1, 2, 5, 7 or 11. Each typed merge copies
 * the shared fields through the property setters, and higher levels add fields that lower ones
 * lack. Each setter raises PropertyChanged only on a real change, and ParseTyp turns the server's
 * text type into the enum.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.Backend.RR;
using SQLite;
using V1_Level1 = DORRIVIK.Shared.Backend.RR.V1_Level1;
using V1_Level2 = DORRIVIK.Shared.Backend.RR.V1_Level2;
using V1_Level5 = DORRIVIK.Shared.Backend.RR.V1_Level5;
using V1_Level7 = DORRIVIK.Shared.Backend.RR.V1_Level7;
using V1_Level11 = DORRIVIK.Shared.Backend.RR.V1_Level11;

namespace DORRIVIK.Shared
{
	/// <summary>
	/// Leistungskatalog: services, medicines and materials
	/// </summary>
	[DataContract()]
	[DebuggerDisplay("{GetType()} {Bezeichnung}")]
	public class LeiKatDefBO : EDKMBOBase<int>
	{
		#region Fields
		/// <summary>
		/// Backing fields for the properties below; the merges write them only through the setters,
		/// so every real change is announced.
		/// </summary>
		private LeistungTypEnum? _typ;
		private string _nummer;
		private string _bezeichnung;
		private string _erlaeuterung;
		private decimal? _ansatz;
		private decimal? _dauer;
		private string _fremdKey;
		private string _gtIn;
		private string _miguelCode;
		private string _pharmaCode;
		private int? _einheit;
		private int? _medikationsArtID;
		private int? _mediTypID;
		private bool _abbrechenBar;
		private bool _limitation;
		private string _posologie;
		private string _indikation;
		private string _kontraindikation;
		private int? _betaubungsmittelID;
		private int? _groupID;
		private int? _itemGrpID;
		private int? _listenTypID;
		private int? _leistungsKategorieID;
		private int? _userActionID;
		private int? _userActionTypeID;
		private string _lnErfassungsTyp;
		/// <summary>
		/// Holds the mandant text: a single MandID from level 1, the MandIDs text as sent from
		/// level 2 on.
		/// </summary>
		private string _mandIDs;
		#endregion

		#region Constructors
		/// <summary>
		/// Leaves every field at its default (null, or false for the two bools) until setters or a
		/// Merge fill it.
		/// </summary>
		public LeiKatDefBO()
			: base()
		{
		}

		/// <summary>
		/// Merges straight away. Only the LeiKatRR levels are accepted, and anything else throws.
		/// </summary>
		public LeiKatDefBO(ResourceRepresentationBase rr)
		{
			// The argument is typed ResourceRepresentationBase, so this binds to the virtual RR
			// overload: the base merge runs, then the level dispatch, and any other RR type ends
			// in NotSupportedException.
			Merge(rr);
		}
		#endregion

		#region Properties
		/// <summary>
		/// Leistungstyp. The server sends it as text, either the number or the member name; text
		/// that fits neither stays null.
		/// </summary>
		[DataMember]
		public LeistungTypEnum? Typ
		{
			get
			{
				return this._typ;
			}
			set
			{
				// Lifted comparison: null == null is true, so assigning null to a null Typ returns
				// here without an event.
				if (this.Typ == value)
				{
					return;
				}

				this._typ = value;
				// Raised after the field is written, so handlers that read Typ already see the new
				// value.
				OnPropertyChanged(nameof(Typ));
			}
		}

		/// <summary>
		/// Nummer
		/// </summary>
		[DataMember]
		[MaxLength(250)]
		public string Nummer
		{
			get
			{
				return this._nummer;
			}
			set
			{
				// String == compares by value and ordinal, so a change only in case, such as "a1"
				// to "A1", is stored and announced.
				if (this.Nummer == value)
				{
					return;
				}

				// The setter does not check MaxLength(250); longer text is stored as given.
				this._nummer = value;
				OnPropertyChanged(nameof(Nummer));
			}
		}

		/// <summary>
		/// Bezeichnung
		/// </summary>
		[DataMember]
		[MaxLength(250)]
		public string Bezeichnung
		{
			get
			{
				return this._bezeichnung;
			}
			set
			{
				if (this.Bezeichnung == value)
				{
					return;
				}

				this._bezeichnung = value;
				OnPropertyChanged(nameof(Bezeichnung));
			}
		}

		/// <summary>
		/// Erläuterung
		/// </summary>
		[DataMember]
		public string Erlaeuterung
		{
			get
			{
				return this._erlaeuterung;
			}
			set
			{
				if (this.Erlaeuterung == value)
				{
					return;
				}

				this._erlaeuterung = value;
				OnPropertyChanged(nameof(Erlaeuterung));
			}
		}

		/// <summary>
		/// Ansatz
		/// </summary>
		[DataMember]
		public decimal? Ansatz
		{
			get
			{
				return this._ansatz;
			}
			set
			{
				// decimal? equality compares numeric value, not scale: with 1.0 stored, assigning
				// 1.00 returns here, so the stored value keeps scale 1 and no event fires.
				if (this.Ansatz == value)
				{
					return;
				}

				this._ansatz = value;
				OnPropertyChanged(nameof(Ansatz));
			}
		}

		/// <summary>
		/// Dauer
		/// </summary>
		[DataMember]
		public decimal? Dauer
		{
			get
			{
				return this._dauer;
			}
			set
			{
				// Same decimal rule as Ansatz: 2 and 2.0 count as equal and raise nothing.
				if (this.Dauer == value)
				{
					return;
				}

				this._dauer = value;
				OnPropertyChanged(nameof(Dauer));
			}
		}

		/// <summary>
		/// Fremdschlüssel
		/// </summary>
		[DataMember]
		[MaxLength(250)]
		public string FremdKey
		{
			get
			{
				return this._fremdKey;
			}
			set
			{
				if (this.FremdKey == value)
				{
					return;
				}

				this._fremdKey = value;
				OnPropertyChanged(nameof(FremdKey));
			}
		}

		/// <summary>
		/// GTIN
		/// </summary>
		[DataMember]
		[MaxLength(250)]
		public string GtIn
		{
			get
			{
				return this._gtIn;
			}
			set
			{
				if (this.GtIn == value)
				{
					return;
				}

				this._gtIn = value;
				OnPropertyChanged(nameof(GtIn));
			}
		}

		/// <summary>
		/// MiGeL code
		/// </summary>
		[DataMember]
		[MaxLength(250)]
		public string MiguelCode
		{
			get
			{
				return this._miguelCode;
			}
			set
			{
				if (this.MiguelCode == value)
				{
					return;
				}

				this._miguelCode = value;
				OnPropertyChanged(nameof(MiguelCode));
			}
		}

		/// <summary>
		/// Pharmacode
		/// </summary>
		[DataMember]
		[MaxLength(250)]
		public string PharmaCode
		{
			get
			{
				return this._pharmaCode;
			}
			set
			{
				if (this.PharmaCode == value)
				{
					return;
				}

				this._pharmaCode = value;
				OnPropertyChanged(nameof(PharmaCode));
			}
		}

		/// <summary>
		/// Einheit (LookUp LeistungsEinheit)
		/// </summary>
		[DataMember]
		public int? Einheit
		{
			get
			{
				return this._einheit;
			}
			set
			{
				// null and 0 are different for int?, so going from null to 0 is stored and
				// announced.
				if (this.Einheit == value)
				{
					return;
				}

				this._einheit = value;
				OnPropertyChanged(nameof(Einheit));
			}
		}

		/// <summary>
		/// Medikationsart
		/// </summary>
		[DataMember]
		public int? MedikationsArtID
		{
			get
			{
				return this._medikationsArtID;
			}
			set
			{
				if (this.MedikationsArtID == value)
				{
					return;
				}

				this._medikationsArtID = value;
				OnPropertyChanged(nameof(MedikationsArtID));
			}
		}

		/// <summary>
		/// Medikamententyp
		/// </summary>
		[DataMember]
		public int? MediTypID
		{
			get
			{
				return this._mediTypID;
			}
			set
			{
				if (this.MediTypID == value)
				{
					return;
				}

				this._mediTypID = value;
				OnPropertyChanged(nameof(MediTypID));
			}
		}

		/// <summary>
		/// Abbrechbar
		/// </summary>
		[DataMember]
		public bool AbbrechenBar
		{
			get
			{
				return this._abbrechenBar;
			}
			set
			{
				// AbbrechenBar starts false on a new object, and the merge of every level copies
				// it.
				if (this.AbbrechenBar == value)
				{
					return;
				}

				this._abbrechenBar = value;
				OnPropertyChanged(nameof(AbbrechenBar));
			}
		}

		/// <summary>
		/// Limitation
		/// </summary>
		[DataMember]
		public bool Limitation
		{
			get
			{
				return this._limitation;
			}
			set
			{
				if (this.Limitation == value)
				{
					return;
				}

				this._limitation = value;
				OnPropertyChanged(nameof(Limitation));
			}
		}

		/// <summary>
		/// Posologie
		/// </summary>
		[DataMember]
		public string Posologie
		{
			get
			{
				return this._posologie;
			}
			set
			{
				if (this.Posologie == value)
				{
					return;
				}

				this._posologie = value;
				OnPropertyChanged(nameof(Posologie));
			}
		}

		/// <summary>
		/// Indikation
		/// </summary>
		[DataMember]
		public string Indikation
		{
			get
			{
				return this._indikation;
			}
			set
			{
				if (this.Indikation == value)
				{
					return;
				}

				this._indikation = value;
				OnPropertyChanged(nameof(Indikation));
			}
		}

		/// <summary>
		/// Kontraindikation
		/// </summary>
		[DataMember]
		public string Kontraindikation
		{
			get
			{
				return this._kontraindikation;
			}
			set
			{
				if (this.Kontraindikation == value)
				{
					return;
				}

				this._kontraindikation = value;
				OnPropertyChanged(nameof(Kontraindikation));
			}
		}

		/// <summary>
		/// Betäubungsmittel
		/// </summary>
		[DataMember]
		public int? BetaubungsmittelID
		{
			get
			{
				return this._betaubungsmittelID;
			}
			set
			{
				if (this.BetaubungsmittelID == value)
				{
					return;
				}

				this._betaubungsmittelID = value;
				OnPropertyChanged(nameof(BetaubungsmittelID));
			}
		}

		/// <summary>
		/// Gruppe
		/// </summary>
		[DataMember]
		public int? GroupID
		{
			get
			{
				return this._groupID;
			}
			set
			{
				if (this.GroupID == value)
				{
					return;
				}

				this._groupID = value;
				OnPropertyChanged(nameof(GroupID));
			}
		}

		/// <summary>
		/// Massnahmengruppe
		/// </summary>
		[DataMember]
		public int? ItemGrpID
		{
			get
			{
				return this._itemGrpID;
			}
			set
			{
				if (this.ItemGrpID == value)
				{
					return;
				}

				this._itemGrpID = value;
				OnPropertyChanged(nameof(ItemGrpID));
			}
		}

		/// <summary>
		/// Listentyp (LookUp ListenTyp)
		/// </summary>
		[DataMember]
		[Indexed]
		public int? ListenTypID
		{
			// Indexed makes the SQLite mapping keep an index on this column, so local queries
			// filtering by ListenTypID can use it.
			get
			{
				return this._listenTypID;
			}
			set
			{
				if (this.ListenTypID == value)
				{
					return;
				}

				this._listenTypID = value;
				OnPropertyChanged(nameof(ListenTypID));
			}
		}

		/// <summary>
		/// Leistungskategorie (from level 5)
		/// </summary>
		[DataMember]
		[Indexed]
		public int? LeistungsKategorieID
		{
			get
			{
				return this._leistungsKategorieID;
			}
			set
			{
				// Only the level 5, 7 and 11 merges assign this; the level 1 and 2 merges leave it
				// as it was.
				if (this.LeistungsKategorieID == value)
				{
					return;
				}

				this._leistungsKategorieID = value;
				OnPropertyChanged(nameof(LeistungsKategorieID));
			}
		}

		/// <summary>
		/// User action (from level 7)
		/// </summary>
		[DataMember]
		public int? UserActionID
		{
			get
			{
				return this._userActionID;
			}
			set
			{
				// Assigned only by the level 7 and 11 merges, like UserActionTypeID.
				if (this.UserActionID == value)
				{
					return;
				}

				this._userActionID = value;
				OnPropertyChanged(nameof(UserActionID));
			}
		}

		/// <summary>
		/// User action type (from level 7)
		/// </summary>
		[DataMember]
		public int? UserActionTypeID
		{
			get
			{
				return this._userActionTypeID;
			}
			set
			{
				if (this.UserActionTypeID == value)
				{
					return;
				}

				this._userActionTypeID = value;
				OnPropertyChanged(nameof(UserActionTypeID));
			}
		}

		/// <summary>
		/// Erfassungstyp of the Leistungsnachweis as its string value (from level 11)
		/// </summary>
		[DataMember]
		[MaxLength(250)]
		public string LNErfassungsTyp
		{
			get
			{
				return this._lnErfassungsTyp;
			}
			set
			{
				// Only the level 11 merge assigns it; it stays a string, with no enum parsing as
				// done for Typ.
				if (this.LNErfassungsTyp == value)
				{
					return;
				}

				this._lnErfassungsTyp = value;
				OnPropertyChanged(nameof(LNErfassungsTyp));
			}
		}

		/// <summary>
		/// Comma list of the mandants the entry belongs to
		/// </summary>
		[DataMember]
		public string MandIDs
		{
			get
			{
				return this._mandIDs;
			}
			set
			{
				// Stored as received; nothing here splits or checks the list.
				if (this.MandIDs == value)
				{
					return;
				}

				this._mandIDs = value;
				OnPropertyChanged(nameof(MandIDs));
			}
		}
		#endregion

		#region Methods
		public new LeiKatDefBO Copy()
		{
			// new hides the base Copy to return this type; the cast holds as long as base.Copy
			// returns a LeiKatDefBO.
			return (LeiKatDefBO)base.Copy();
		}

		public new LeiKatDefBO Clone()
		{
			// Same pattern as Copy, for base.Clone.
			return (LeiKatDefBO)base.Clone();
		}

		/// <summary>
		/// Server representations are routed to the typed merge. All other objects go to the base
		/// merge.
		/// </summary>
		public override void Merge(object other)
		{
			// A server representation passed as object is recast so overload resolution picks the
			// RR merge; everything else, null or another LeiKatDefBO included, goes to
			// base.Merge(object).
			if (other is ResourceRepresentationBase)
			{
				this.Merge(other as ResourceRepresentationBase);
			}
			else
			{
				base.Merge(other);
			}
		}

		public void Merge(LeiKatDefBO other)
		{
			// BO-to-BO merge is left wholly to the base class; none of the per-level field copies
			// below run.
			base.Merge(other);
		}

		public override void Merge(ResourceRepresentationBase rr)
		{
			// The base merge runs before the dispatch, so the typed merge has the last word on
			// GlobalID, ID and IsActive, and on an unsupported type the base merge has already run
			// when the exception is thrown.
			base.Merge(rr);

			// Each level has its own LeiKatRR class; one from a level not tested here, or any
			// other RR class, reaches the throw.
			if (rr is V1_Level1.LeiKatRR)
			{
				this.Merge(rr as V1_Level1.LeiKatRR);
			}
			else if (rr is V1_Level2.LeiKatRR)
			{
				this.Merge(rr as V1_Level2.LeiKatRR);
			}
			else if (rr is V1_Level5.LeiKatRR)
			{
				this.Merge(rr as V1_Level5.LeiKatRR);
			}
			else if (rr is V1_Level7.LeiKatRR)
			{
				this.Merge(rr as V1_Level7.LeiKatRR);
			}
			else if (rr is V1_Level11.LeiKatRR)
			{
				this.Merge(rr as V1_Level11.LeiKatRR);
			}
			else
			{
				throw new NotSupportedException("Can merge only LeiKatRR");
			}
		}

		/// <summary>
		/// Level 1 names a single mandant in MandID.
		/// </summary>
		public void Merge(V1_Level1.LeiKatRR rr)
		{
			// The server identity is copied first, so the local object takes over GlobalID and ID
			// from the representation.
			this.GlobalID = rr.GlobalID;
			this.ID = rr.ID;

			// Level 1 has one mandant: its MandID, e.g. "M1", goes unchanged into MandIDs as a
			// one-entry list.
			this.MandIDs = rr.MandID;
			// ParseTyp returns null for text that matches no member, so an unknown type clears Typ
			// rather than keeping the old one.
			this.Typ = ParseTyp(rr.Typ);
			this.Nummer = rr.Nummer;
			this.Bezeichnung = rr.Bezeichnung;
			this.Erlaeuterung = rr.Erlaeuterung;
			this.Ansatz = rr.Ansatz;
			this.Dauer = rr.Dauer;
			this.FremdKey = rr.FremdKey;
			this.GtIn = rr.GtIn;
			this.MiguelCode = rr.MiguelCode;
			this.PharmaCode = rr.PharmaCode;
			this.Einheit = rr.Einheit;
			this.MedikationsArtID = rr.MedikationsArtID;
			this.MediTypID = rr.MediTypID;
			this.AbbrechenBar = rr.AbbrechenBar;
			this.Limitation = rr.Limitation;
			this.Posologie = rr.Posologie;
			this.Indikation = rr.Indikation;
			this.Kontraindikation = rr.Kontraindikation;
			this.BetaubungsmittelID = rr.BetaubungsmittelID;
			this.GroupID = rr.GroupID;
			this.ItemGrpID = rr.ItemGrpID;
			this.ListenTypID = rr.ListenTypID;
			// Level 1 has no LeistungsKategorieID, UserActionID, UserActionTypeID or
			// LNErfassungsTyp; this method leaves them untouched, so values from an earlier,
			// higher-level merge stay.
			this.IsActive = rr.IsActive;
		}

		public void Merge(V1_Level2.LeiKatRR rr)
		{
			this.GlobalID = rr.GlobalID;
			this.ID = rr.ID;

			// From level 2 on, the MandIDs text is taken as sent; otherwise this copies the same
			// fields as the level 1 merge.
			this.MandIDs = rr.MandIDs;
			this.Typ = ParseTyp(rr.Typ);
			this.Nummer = rr.Nummer;
			this.Bezeichnung = rr.Bezeichnung;
			this.Erlaeuterung = rr.Erlaeuterung;
			this.Ansatz = rr.Ansatz;
			this.Dauer = rr.Dauer;
			this.FremdKey = rr.FremdKey;
			this.GtIn = rr.GtIn;
			this.MiguelCode = rr.MiguelCode;
			this.PharmaCode = rr.PharmaCode;
			this.Einheit = rr.Einheit;
			this.MedikationsArtID = rr.MedikationsArtID;
			this.MediTypID = rr.MediTypID;
			this.AbbrechenBar = rr.AbbrechenBar;
			this.Limitation = rr.Limitation;
			this.Posologie = rr.Posologie;
			this.Indikation = rr.Indikation;
			this.Kontraindikation = rr.Kontraindikation;
			this.BetaubungsmittelID = rr.BetaubungsmittelID;
			this.GroupID = rr.GroupID;
			this.ItemGrpID = rr.ItemGrpID;
			this.ListenTypID = rr.ListenTypID;
			this.IsActive = rr.IsActive;
		}

		public void Merge(V1_Level5.LeiKatRR rr)
		{
			this.GlobalID = rr.GlobalID;
			this.ID = rr.ID;

			this.MandIDs = rr.MandIDs;
			this.Typ = ParseTyp(rr.Typ);
			this.Nummer = rr.Nummer;
			this.Bezeichnung = rr.Bezeichnung;
			this.Erlaeuterung = rr.Erlaeuterung;
			this.Ansatz = rr.Ansatz;
			this.Dauer = rr.Dauer;
			this.FremdKey = rr.FremdKey;
			this.GtIn = rr.GtIn;
			this.MiguelCode = rr.MiguelCode;
			this.PharmaCode = rr.PharmaCode;
			this.Einheit = rr.Einheit;
			this.MedikationsArtID = rr.MedikationsArtID;
			this.MediTypID = rr.MediTypID;
			this.AbbrechenBar = rr.AbbrechenBar;
			this.Limitation = rr.Limitation;
			this.Posologie = rr.Posologie;
			this.Indikation = rr.Indikation;
			this.Kontraindikation = rr.Kontraindikation;
			this.BetaubungsmittelID = rr.BetaubungsmittelID;
			this.GroupID = rr.GroupID;
			this.ItemGrpID = rr.ItemGrpID;
			this.ListenTypID = rr.ListenTypID;
			// Level 5 adds LeistungsKategorieID; the user action fields and LNErfassungsTyp are
			// left as they were.
			this.LeistungsKategorieID = rr.LeistungsKategorieID;
			this.IsActive = rr.IsActive;
		}

		public void Merge(V1_Level7.LeiKatRR rr)
		{
			this.GlobalID = rr.GlobalID;
			this.ID = rr.ID;

			this.MandIDs = rr.MandIDs;
			this.Typ = ParseTyp(rr.Typ);
			this.Nummer = rr.Nummer;
			this.Bezeichnung = rr.Bezeichnung;
			this.Erlaeuterung = rr.Erlaeuterung;
			this.Ansatz = rr.Ansatz;
			this.Dauer = rr.Dauer;
			this.FremdKey = rr.FremdKey;
			this.GtIn = rr.GtIn;
			this.MiguelCode = rr.MiguelCode;
			this.PharmaCode = rr.PharmaCode;
			this.Einheit = rr.Einheit;
			this.MedikationsArtID = rr.MedikationsArtID;
			this.MediTypID = rr.MediTypID;
			this.AbbrechenBar = rr.AbbrechenBar;
			this.Limitation = rr.Limitation;
			this.Posologie = rr.Posologie;
			this.Indikation = rr.Indikation;
			this.Kontraindikation = rr.Kontraindikation;
			this.BetaubungsmittelID = rr.BetaubungsmittelID;
			this.GroupID = rr.GroupID;
			this.ItemGrpID = rr.ItemGrpID;
			this.ListenTypID = rr.ListenTypID;
			this.LeistungsKategorieID = rr.LeistungsKategorieID;
			// Level 7 adds the two user action fields on top of level 5.
			this.UserActionID = rr.UserActionID;
			this.UserActionTypeID = rr.UserActionTypeID;
			this.IsActive = rr.IsActive;
		}

		public void Merge(V1_Level11.LeiKatRR rr)
		{
			this.GlobalID = rr.GlobalID;
			this.ID = rr.ID;

			// Every field a level carries is overwritten, even when the server sends null; no
			// merge keeps an old value for such a field.
			this.MandIDs = rr.MandIDs;
			this.Typ = ParseTyp(rr.Typ);
			this.Nummer = rr.Nummer;
			this.Bezeichnung = rr.Bezeichnung;
			this.Erlaeuterung = rr.Erlaeuterung;
			this.Ansatz = rr.Ansatz;
			this.Dauer = rr.Dauer;
			this.FremdKey = rr.FremdKey;
			this.GtIn = rr.GtIn;
			this.MiguelCode = rr.MiguelCode;
			this.PharmaCode = rr.PharmaCode;
			this.Einheit = rr.Einheit;
			this.MedikationsArtID = rr.MedikationsArtID;
			this.MediTypID = rr.MediTypID;
			this.AbbrechenBar = rr.AbbrechenBar;
			this.Limitation = rr.Limitation;
			this.Posologie = rr.Posologie;
			this.Indikation = rr.Indikation;
			this.Kontraindikation = rr.Kontraindikation;
			this.BetaubungsmittelID = rr.BetaubungsmittelID;
			this.GroupID = rr.GroupID;
			this.ItemGrpID = rr.ItemGrpID;
			this.ListenTypID = rr.ListenTypID;
			this.LeistungsKategorieID = rr.LeistungsKategorieID;
			this.UserActionID = rr.UserActionID;
			this.UserActionTypeID = rr.UserActionTypeID;
			// Level 11 adds LNErfassungsTyp, so only this merge assigns every property declared in
			// this class.
			this.LNErfassungsTyp = rr.LNErfassungsTyp;
			this.IsActive = rr.IsActive;
		}

		/// <summary>
		/// Accepts a member name in any case or a number, with surrounding spaces trimmed;
		/// IsDefined then drops numbers that name no member, so "7" survives only if some member
		/// has the value 7.
		/// </summary>
		private static LeistungTypEnum? ParseTyp(string typ)
		{
			LeistungTypEnum result;
			if (Enum.TryParse(typ?.Trim(), true, out result) && Enum.IsDefined(typeof(LeistungTypEnum), result))
			{
				return result;
			}

			// Also reached for null input, as typ?.Trim() passes null on and TryParse then fails.
			return null;
		}
		#endregion
	}
}
