/*
 * Turns the server's level 1 mandant representation into a local business object with change
 * notifications and SQLite column attributes. Merge(object) sends server representations to the RR
 * overload, which runs the base merge and then copies every field through the setters, and each
 * setter raises PropertyChanged only when the value really changes. Only the level 1 MandantRR is
 * accepted; any other representation throws.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.Backend.RR;
using V1_Level1 = DORRIVIK.Shared.Backend.RR.V1_Level1;
using SQLite;

namespace DORRIVIK.Shared
{
	/// <summary>
	/// Mandant
	/// </summary>
	[DataContract()]
	[DebuggerDisplay("{GetType()} {Name}")]
	public class MandantDefBO : EDKMBOBase<int>
	{
		#region Fields
		/// <summary>
		/// Backing fields, written only through the setters so changes are announced.
		/// </summary>
		private string _mandID;
		private string _name;
		private string _adresse1;
		private string _adresse2;
		private string _plz;
		private int _sprachID;
		private bool _pnMed;
		private bool _pnInj;
		private bool _pnVerord;
		#endregion

		#region Constructors
		/// <summary>
		/// Leaves all fields at their defaults, SprachID at 0 and the three PN flags false, until a
		/// merge or setter fills them.
		/// </summary>
		public MandantDefBO()
			: base()
		{
		}

		/// <summary>
		/// Merges straight away. Only MandantRR is accepted, and anything else throws.
		/// </summary>
		public MandantDefBO(ResourceRepresentationBase rr)
		{
			// Binds to the virtual RR overload because of the parameter type, so the base merge
			// runs before the type check.
			Merge(rr);
		}
		#endregion

		#region Properties
		/// <summary>
		/// Mandanten ID
		/// </summary>
		[DataMember]
		[MaxLength(250)]
		[Indexed]
		public string MandID
		{
			get
			{
				return this._mandID;
			}
			set
			{
				// String == compares ordinally, so "m1" and "M1" count as different values and the
				// change is stored.
				if (this.MandID == value)
				{
					return;
				}

				// MaxLength(250) is not checked here; longer text is stored as given.
				this._mandID = value;
				OnPropertyChanged(nameof(MandID));
			}
		}

		/// <summary>
		/// Mandantname
		/// </summary>
		[DataMember]
		[MaxLength(250)]
		public string Name
		{
			get
			{
				return this._name;
			}
			set
			{
				if (this.Name == value)
				{
					return;
				}

				this._name = value;
				OnPropertyChanged(nameof(Name));
			}
		}

		/// <summary>
		/// Adresse 1
		/// </summary>
		[DataMember]
		[MaxLength(250)]
		public string Adresse1
		{
			get
			{
				return this._adresse1;
			}
			set
			{
				if (this.Adresse1 == value)
				{
					return;
				}

				this._adresse1 = value;
				OnPropertyChanged(nameof(Adresse1));
			}
		}

		/// <summary>
		/// Adresse 2
		/// </summary>
		[DataMember]
		[MaxLength(250)]
		public string Adresse2
		{
			get
			{
				return this._adresse2;
			}
			set
			{
				if (this.Adresse2 == value)
				{
					return;
				}

				this._adresse2 = value;
				OnPropertyChanged(nameof(Adresse2));
			}
		}

		/// <summary>
		/// PLZ
		/// </summary>
		[DataMember]
		[MaxLength(250)]
		public string PLZ
		{
			get
			{
				return this._plz;
			}
			set
			{
				if (this.PLZ == value)
				{
					return;
				}

				this._plz = value;
				OnPropertyChanged(nameof(PLZ));
			}
		}

		/// <summary>
		/// Sprache
		/// </summary>
		[DataMember]
		public int SprachID
		{
			get
			{
				return this._sprachID;
			}
			set
			{
				// Plain int, so there is no empty state: an unset language reads as 0.
				if (this.SprachID == value)
				{
					return;
				}

				this._sprachID = value;
				OnPropertyChanged(nameof(SprachID));
			}
		}

		/// <summary>
		/// Pflegenachweis for medications
		/// </summary>
		[DataMember]
		public bool PN_Med
		{
			get
			{
				return this._pnMed;
			}
			set
			{
				if (this.PN_Med == value)
				{
					return;
				}

				this._pnMed = value;
				OnPropertyChanged(nameof(PN_Med));
			}
		}

		/// <summary>
		/// Pflegenachweis for injections
		/// </summary>
		[DataMember]
		public bool PN_Inj
		{
			get
			{
				return this._pnInj;
			}
			set
			{
				if (this.PN_Inj == value)
				{
					return;
				}

				this._pnInj = value;
				OnPropertyChanged(nameof(PN_Inj));
			}
		}

		/// <summary>
		/// Pflegenachweis for prescriptions
		/// </summary>
		[DataMember]
		public bool PN_Verord
		{
			get
			{
				return this._pnVerord;
			}
			set
			{
				if (this.PN_Verord == value)
				{
					return;
				}

				this._pnVerord = value;
				OnPropertyChanged(nameof(PN_Verord));
			}
		}
		#endregion

		#region Methods
		public new MandantDefBO Copy()
		{
			return (MandantDefBO)base.Copy();
		}

		public new MandantDefBO Clone()
		{
			return (MandantDefBO)base.Clone();
		}

		/// <summary>
		/// Server representations are routed to the typed merge. All other objects go to the base
		/// merge.
		/// </summary>
		public override void Merge(object other)
		{
			// A representation passed as object is recast so the RR overload runs; anything else,
			// null included, goes to base.Merge(object).
			if (other is ResourceRepresentationBase)
			{
				this.Merge(other as ResourceRepresentationBase);
			}
			else
			{
				base.Merge(other);
			}
		}

		public void Merge(MandantDefBO other)
		{
			// A mandant-to-mandant merge belongs wholly to the base class.
			base.Merge(other);
		}

		public override void Merge(ResourceRepresentationBase rr)
		{
			// Base merge first, so the typed copy below decides GlobalID, ID and IsActive last.
			base.Merge(rr);

			if (rr is V1_Level1.MandantRR)
			{
				this.Merge(rr as V1_Level1.MandantRR);
			}
			else
			{
				// Reached for every type but the level 1 MandantRR, after the base merge has
				// already run.
				throw new NotSupportedException("Can merge only MandantRR");
			}
		}

		public void Merge(V1_Level1.MandantRR rr)
		{
			this.GlobalID = rr.GlobalID;
			this.ID = rr.ID;

			// Unlike LeiKatDefBO, the single MandID is kept as MandID; every field is overwritten,
			// null values included.
			this.MandID = rr.MandID;
			this.Name = rr.Name;
			this.Adresse1 = rr.Adresse1;
			this.Adresse2 = rr.Adresse2;
			this.PLZ = rr.PLZ;
			this.SprachID = rr.SprachID;
			this.PN_Med = rr.PN_Med;
			this.PN_Inj = rr.PN_Inj;
			this.PN_Verord = rr.PN_Verord;
			this.IsActive = rr.IsActive;
		}
		#endregion
	}
}
