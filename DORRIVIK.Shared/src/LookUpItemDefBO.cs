using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.Backend.RR;
using V1_Level1 = DORRIVIK.Shared.Backend.RR.V1_Level1;
using V1_Level2 = DORRIVIK.Shared.Backend.RR.V1_Level2;
using V1_Level4 = DORRIVIK.Shared.Backend.RR.V1_Level4;
using V1_Level6 = DORRIVIK.Shared.Backend.RR.V1_Level6;
using SQLite;

namespace DORRIVIK.Shared
{
	/// <summary>
	/// Value of a lookup list. ID is the server's ValueID, unique only within one LookUpName.
	/// </summary>
	[DataContract()]
	[DebuggerDisplay("{GetType()} {LookUpName} {Bezeichnung}")]
	public class LookUpItemDefBO : EDKMBOBase<int>
	{
		#region Fields
		private string _lookUpName;
		private string _valueName;
		private string _bezeichnung;
		private string _kurzBezeichnung;
		private int? _intData;
		private int? _color;
		private string _binData;
		private string _mandIDs;
		#endregion

		#region Constructors
		public LookUpItemDefBO()
			: base()
		{
		}

		/// <summary>
		/// Merges straight away. Only the LookupItemRR levels are accepted, and anything else throws.
		/// </summary>
		public LookUpItemDefBO(ResourceRepresentationBase rr)
		{
			Merge(rr);
		}
		#endregion

		#region Properties
		/// <summary>
		/// Name of the lookup list (LookUpTypeEnum string value). Together with ID it is the table's key.
		/// </summary>
		[DataMember]
		[MaxLength(250)]
		public string LookUpName
		{
			get
			{
				return this._lookUpName;
			}
			set
			{
				if (this.LookUpName == value)
				{
					return;
				}

				this._lookUpName = value;
				OnPropertyChanged(nameof(LookUpName));
			}
		}

		/// <summary>
		/// Code of the value
		/// </summary>
		[DataMember]
		[MaxLength(250)]
		public string ValueName
		{
			get
			{
				return this._valueName;
			}
			set
			{
				if (this.ValueName == value)
				{
					return;
				}

				this._valueName = value;
				OnPropertyChanged(nameof(ValueName));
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
		/// Kurzbezeichnung
		/// </summary>
		[DataMember]
		[MaxLength(250)]
		public string KurzBezeichnung
		{
			get
			{
				return this._kurzBezeichnung;
			}
			set
			{
				if (this.KurzBezeichnung == value)
				{
					return;
				}

				this._kurzBezeichnung = value;
				OnPropertyChanged(nameof(KurzBezeichnung));
			}
		}

		/// <summary>
		/// Additional number, its meaning depends on the lookup list
		/// </summary>
		[DataMember]
		public int? IntData
		{
			get
			{
				return this._intData;
			}
			set
			{
				if (this.IntData == value)
				{
					return;
				}

				this._intData = value;
				OnPropertyChanged(nameof(IntData));
			}
		}

		/// <summary>
		/// Colour (ARGB) of the value, sent from level 6 on; null means no colour
		/// </summary>
		[DataMember]
		public int? Color
		{
			get
			{
				return this._color;
			}
			set
			{
				if (this.Color == value)
				{
					return;
				}

				this._color = value;
				OnPropertyChanged(nameof(Color));
			}
		}

		/// <summary>
		/// Binary data, sent as a string
		/// </summary>
		[DataMember]
		[MaxLength(1000000)]
		public string BinData
		{
			get
			{
				return this._binData;
			}
			set
			{
				if (this.BinData == value)
				{
					return;
				}

				this._binData = value;
				OnPropertyChanged(nameof(BinData));
			}
		}

		/// <summary>
		/// Comma list of the mandants the value belongs to; an empty entry means every mandant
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
		public new LookUpItemDefBO Copy()
		{
			return (LookUpItemDefBO)base.Copy();
		}

		public new LookUpItemDefBO Clone()
		{
			return (LookUpItemDefBO)base.Clone();
		}

		/// <summary>
		/// Server representations are routed to the typed merge. All other objects go to the base
		/// merge.
		/// </summary>
		public override void Merge(object other)
		{
			if (other is ResourceRepresentationBase)
			{
				this.Merge(other as ResourceRepresentationBase);
			}
			else
			{
				base.Merge(other);
			}
		}

		public void Merge(LookUpItemDefBO other)
		{
			base.Merge(other);
		}

		public override void Merge(ResourceRepresentationBase rr)
		{
			base.Merge(rr);

			if (rr is V1_Level1.LookupItemRR)
			{
				this.Merge(rr as V1_Level1.LookupItemRR);
			}
			else if (rr is V1_Level2.LookupItemRR)
			{
				this.Merge(rr as V1_Level2.LookupItemRR);
			}
			else if (rr is V1_Level4.LookupItemRR)
			{
				this.Merge(rr as V1_Level4.LookupItemRR);
			}
			else if (rr is V1_Level6.LookupItemRR)
			{
				this.Merge(rr as V1_Level6.LookupItemRR);
			}
			else
			{
				throw new NotSupportedException("Can merge only LookupItemRR");
			}
		}

		/// <summary>
		/// Level 1 is fetched per mandant and carries no MandIDs.
		/// </summary>
		public void Merge(V1_Level1.LookupItemRR rr)
		{
			this.GlobalID = rr.GlobalID;
			this.ID = rr.ValueID;

			this.LookUpName = rr.LookUpName?.Trim();
			this.ValueName = rr.ValueName;
			this.Bezeichnung = rr.Bezeichnung;
			this.KurzBezeichnung = rr.KurzBezeichnung;
			this.IntData = rr.IntData;
			this.BinData = rr.BinData;
			this.IsActive = rr.IsActive;
		}

		public void Merge(V1_Level2.LookupItemRR rr)
		{
			this.GlobalID = rr.GlobalID;
			this.ID = rr.ValueID;

			this.LookUpName = rr.LookUpName?.Trim();
			this.ValueName = rr.ValueName;
			this.Bezeichnung = rr.Bezeichnung;
			this.KurzBezeichnung = rr.KurzBezeichnung;
			this.IntData = rr.IntData;
			this.BinData = rr.BinData;
			this.MandIDs = rr.MandIDs;
			this.IsActive = rr.IsActive;
		}

		public void Merge(V1_Level4.LookupItemRR rr)
		{
			this.GlobalID = rr.GlobalID;
			this.ID = rr.ValueID;

			this.LookUpName = rr.LookUpName?.Trim();
			this.ValueName = rr.ValueName;
			this.Bezeichnung = rr.Bezeichnung;
			this.KurzBezeichnung = rr.KurzBezeichnung;
			this.IntData = rr.IntData;
			this.BinData = rr.BinData;
			this.MandIDs = rr.MandIDs;
			this.IsActive = rr.IsActive;
		}

		public void Merge(V1_Level6.LookupItemRR rr)
		{
			this.GlobalID = rr.GlobalID;
			this.ID = rr.ValueID;

			this.LookUpName = rr.LookUpName?.Trim();
			this.ValueName = rr.ValueName;
			this.Bezeichnung = rr.Bezeichnung;
			this.KurzBezeichnung = rr.KurzBezeichnung;
			this.IntData = rr.IntData;
			this.Color = rr.Color;
			this.BinData = rr.BinData;
			this.MandIDs = rr.MandIDs;
			this.IsActive = rr.IsActive;
		}
		#endregion
	}
}
