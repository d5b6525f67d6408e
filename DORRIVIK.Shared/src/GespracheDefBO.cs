/*
 * Holds the stored fields of one conversation record, each as a property that raises a change
 * notification only when its value actually changes. Records are filled from server resource
 * representations. The RR constructor and the Merge overloads route a V1_Level1 or V1_Level5
 * GespracheRR to a field-by-field copy and reject any other representation type. Copy and Clone
 * return this type, so callers need no cast.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.Backend.RR;
using V1_Level1 = DORRIVIK.Shared.Backend.RR.V1_Level1;
using V1_Level5 = DORRIVIK.Shared.Backend.RR.V1_Level5;
using SQLite;

namespace DORRIVIK.Shared
{
	/// <summary>
	/// The definition business object class
	/// </summary>
	[DataContract()]
	[DebuggerDisplay("{GetType()} {GespracheDatum}")]
	public class GespracheDefBO : EDKMBOBase<int>
	{
		#region Fields
		/// <summary>
		/// Backs ReiterTypID. GespracheBO matches this Guid against a tab type's GlobalID, not its
		/// integer ID.
		/// </summary>
		private Guid? _reiterTypID;
		private int _bewohnerID;
		private DateTimeOffset _gespracheDatum;
		private int? _themaID;
		private string _themeBemerkung;
		private string _teilnehmende;
		private string _ist;
		private string _soll;
		private string _prozedere;
		private int? _dauer;
		private int? _einschatzungID;
		#endregion

		#region Constructors
		public GespracheDefBO()
			: base()
		{
		}

		/// <summary>
		/// Runs the full Merge dispatch, so an unsupported representation type throws
		/// NotSupportedException during construction.
		/// </summary>
		public GespracheDefBO(ResourceRepresentationBase rr)
		{
			this.Merge(rr);
		}
		#endregion

		#region Properties
		/// <summary>
		/// Die Datenbank-ID des Reiters
		/// </summary>
		[DataMember]
		[ReferenceField(ReferenceFieldType.Reiter)]
		public Guid? ReiterTypID
		{
			get
			{
				return this._reiterTypID;
			}
			set
			{
				// An equal value returns early, so a no-op assignment raises no PropertyChanged.
				// Every setter in this class uses the same guard.
				if (this._reiterTypID == value)
				{
					return;
				}

				this._reiterTypID = value;
				OnPropertyChanged(nameof(ReiterTypID));
			}
		}

		/// <summary>
		/// Die Datenbank-ID des Bewohners
		/// </summary>
		[DataMember]
		[Indexed]
		public int BewohnerID
		{
			// The [Indexed] attribute asks the SQLite mapper to create an index on this column.
			get
			{
				return this._bewohnerID;
			}
			set
			{
				if (this.BewohnerID == value)
				{
					return;
				}

				this._bewohnerID = value;
				OnPropertyChanged(nameof(BewohnerID));
			}
		}

		/// <summary>
		/// Datum und Zeit des Gesprächs
		/// </summary>
		[DataMember]
		public DateTimeOffset GespracheDatum
		{
			get
			{
				return this._gespracheDatum;
			}
			set
			{
				if (this.GespracheDatum == value)
				{
					return;
				}

				this._gespracheDatum = value;
				OnPropertyChanged(nameof(GespracheDatum));
			}
		}

		/// <summary>
		/// Datenbank-ID des Themas
		/// </summary>
		[DataMember]
		[ReferenceField(LookUpTypeEnum.Thema)]
		public int? ThemaID
		{
			get
			{
				return this._themaID;
			}
			set
			{
				if (this._themaID == value)
				{
					return;
				}

				this._themaID = value;
				OnPropertyChanged(nameof(ThemaID));
			}
		}

		/// <summary>
		/// Die Bemerkung zum Thema
		/// </summary>
		[DataMember]
		public string ThemaBemerkung
		{
			get
			{
				return this._themeBemerkung;
			}
			set
			{
				if (this.ThemaBemerkung == value)
				{
					return;
				}

				this._themeBemerkung = value;
				OnPropertyChanged(nameof(ThemaBemerkung));
			}
		}

		/// <summary>
		/// Die Teilnehmenden
		/// </summary>
		[DataMember]
		public string Teilnehmende
		{
			get
			{
				return this._teilnehmende;
			}
			set
			{
				if (this.Teilnehmende == value)
				{
					return;
				}

				this._teilnehmende = value;
				OnPropertyChanged(nameof(Teilnehmende));
			}
		}

		/// <summary>
		/// Ist
		/// </summary>
		[DataMember]
		public string Ist
		{
			get
			{
				return this._ist;
			}
			set
			{
				if (this.Ist == value)
				{
					return;
				}

				this._ist = value;
				OnPropertyChanged(nameof(Ist));
			}
		}

		/// <summary>
		/// Soll
		/// </summary>
		[DataMember]
		public string Soll
		{
			get
			{
				return this._soll;
			}
			set
			{
				if (this.Soll == value)
				{
					return;
				}

				this._soll = value;
				OnPropertyChanged(nameof(Soll));
			}
		}

		/// <summary>
		/// Prozedere
		/// </summary>
		[DataMember]
		public string Prozedere
		{
			get
			{
				return this._prozedere;
			}
			set
			{
				if (this.Prozedere == value)
				{
					return;
				}

				this._prozedere = value;
				OnPropertyChanged(nameof(Prozedere));
			}
		}

		/// <summary>
		/// Dauer (in Minuten)
		/// </summary>
		[DataMember]
		public int? Dauer
		{
			// Minutes, per the summary. Null means no duration is set.
			get
			{
				return this._dauer;
			}
			set
			{
				if (this._dauer == value)
				{
					return;
				}

				this._dauer = value;
				OnPropertyChanged(nameof(Dauer));
			}
		}

		/// <summary>
		/// Datenbank-ID der Einschätzung
		/// </summary>
		[DataMember]
		[ReferenceField(LookUpTypeEnum.GespracheEinschatzung)]
		public int? EinschatzungID
		{
			get
			{
				return this._einschatzungID;
			}
			set
			{
				if (this._einschatzungID == value)
				{
					return;
				}

				this._einschatzungID = value;
				OnPropertyChanged(nameof(EinschatzungID));
			}
		}
		#endregion

		#region Methods
		/// <summary>
		/// Declared with new to narrow the return type. A call through a base-typed reference still
		/// runs the base method and gets the base type back.
		/// </summary>
		public new GespracheDefBO Copy()
		{
			return (GespracheDefBO)base.Copy();
		}

		public new GespracheDefBO Clone()
		{
			return (GespracheDefBO)base.Clone();
		}

		public override void Merge(object other)
		{
			// Representations go to the typed dispatch below. Everything else, including another
			// GespracheDefBO, is handled by the base merge.
			if (other is ResourceRepresentationBase)
			{
				this.Merge(other as ResourceRepresentationBase);
			}
			else
			{
				base.Merge(other);
			}
		}

		public void Merge(GespracheDefBO other)
		{
			base.Merge(other);
		}

		public override void Merge(ResourceRepresentationBase rr)
		{
			// The base merge runs before the type check. For an unsupported type, its effects are
			// already applied when the exception is thrown.
			base.Merge(rr);

			if (rr is V1_Level1.GespracheRR)
			{
				this.Merge(rr as V1_Level1.GespracheRR);
			}
			else if (rr is V1_Level5.GespracheRR)
			{
				this.Merge(rr as V1_Level5.GespracheRR);
			}
			else
			{
				throw new NotSupportedException("Can merge only GespracheRR");
			}
		}

		public void Merge(V1_Level1.GespracheRR rr)
		{
			// Identifiers are copied first, then the content fields. The RR's ThemeID and
			// ThemeBemerkung feed ThemaID and ThemaBemerkung.
			this.GlobalID = rr.GlobalID;
			this.ID = rr.ID;

			this.BewohnerID = rr.BewohnerID;
			this.ReiterTypID = rr.ReiterTypID;
			// Each assignment goes through its property setter, so only fields that differ from
			// the current values raise notifications.
			this.GespracheDatum = rr.GespracheDatum;
			this.ThemaID = rr.ThemeID;
			this.ThemaBemerkung = rr.ThemeBemerkung;
			this.Teilnehmende = rr.Teilnehmende;
			this.Ist = rr.Ist;
			this.Soll = rr.Soll;
			this.Prozedere = rr.Prozedere;
			this.Dauer = rr.Dauer;
			// Level1 carries no EinschatzungID, so merging it leaves any existing assessment ID
			// unchanged.
			this.IsActive = rr.IsActive;
			this.LoschBemerkung = rr.LoschBemerkung;
		}

		public void Merge(V1_Level5.GespracheRR rr)
		{
			this.GlobalID = rr.GlobalID;
			this.ID = rr.ID;

			this.BewohnerID = rr.BewohnerID;
			this.ReiterTypID = rr.ReiterTypID;
			this.GespracheDatum = rr.GespracheDatum;
			this.ThemaID = rr.ThemeID;
			this.ThemaBemerkung = rr.ThemeBemerkung;
			this.Teilnehmende = rr.Teilnehmende;
			this.Ist = rr.Ist;
			this.Soll = rr.Soll;
			this.Prozedere = rr.Prozedere;
			this.Dauer = rr.Dauer;
			// Level5 differs from Level1 only in also supplying EinschatzungID.
			this.EinschatzungID = rr.EinschatzungID;
			this.IsActive = rr.IsActive;
			this.LoschBemerkung = rr.LoschBemerkung;
		}
		#endregion
	}
}
