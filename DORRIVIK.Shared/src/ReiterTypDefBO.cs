/*
 * Holds a definition as a serializable business object that raises change notifications: client
 * IDs, short code, name, an optional color value and icon bytes. Merge fills it from a Level1 or
 * Level2 ReiterTypRR after the base merge has run. Other representation types throw
 * NotSupportedException, and non-representation objects go to the base merge.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.Backend.RR;
using Newtonsoft.Json;
using SQLite;
using DORRIVIK.Shared.Backend.RR.V1_Level1;
using V1_Level2 = DORRIVIK.Shared.Backend.RR.V1_Level2;

namespace DORRIVIK.Shared
{
	[DataContract, DebuggerDisplay("{GetType()} {Kuerzel} {Bezeichnung}")]
	public class ReiterTypDefBO : EDKMBOBase<Int32>
	{

		#region properties ------------------------------------------

		string _mandIDs;
		/// <summary>
		/// Declared without the Indexed attribute.
		/// </summary>
		[DataMember, MaxLength(250)]
		public string MandIDs
		{
			get { return _mandIDs; }
			set
			{
				if (this.MandIDs != value)
				{
					_mandIDs = value;
					OnPropertyChanged("MandIDs");
				}
			}
		}

		string _kuerzel;
		[DataMember()]
		public string Kuerzel
		{
			get { return _kuerzel; }
			set
			{
				if (this.Kuerzel != value)
				{
					_kuerzel = value;
					OnPropertyChanged("Kuerzel");
				}
			}
		}

		string _bezeichnung;
		[DataMember()]
		public string Bezeichnung
		{
			get { return _bezeichnung; }
			set
			{
				if (this.Bezeichnung != value)
				{
					_bezeichnung = value;
					OnPropertyChanged("Bezeichnung");
				}
			}
		}

		/// <summary>
		/// Null means no color was set; two nulls compare equal, so assigning null over null raises
		/// nothing.
		/// </summary>
		int? _color;
		[DataMember()]
		public int? Color
		{
			get { return _color; }
			set
			{
				if (this.Color != value)
				{
					_color = value;
					OnPropertyChanged("Color");
				}
			}
		}

		byte[] _icon;
		[DataMember()]
		public byte[] Icon
		{
			get { return _icon; }
			// There is no equality check, so every assignment raises a change, even with the same
			// array. Comparing byte arrays with != would only compare references.
			set
			{
				_icon = value;
				OnPropertyChanged("Icon");
			}
		}
		#endregion


		public ReiterTypDefBO()
		{
		}

		/// <summary>
		/// Throws NotSupportedException for unsupported representation types.
		/// </summary>
		public ReiterTypDefBO(ResourceRepresentationBase rr)
		{
			this.Merge(rr);
		}


		public ReiterTypDefBO Copy()
		{
			return base.Copy() as ReiterTypDefBO;
		}
		public ReiterTypDefBO Clone()
		{
			return base.Clone() as ReiterTypDefBO;
		}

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
		public void Merge(ReiterTypDefBO other)
		{
			base.Merge(other);
		}
		public override void Merge(ResourceRepresentationBase rr)
		{
			base.Merge(rr);
			if (rr is ReiterTypRR)
			{
				this.Merge(rr as ReiterTypRR);
			}
			else if (rr is V1_Level2.ReiterTypRR)
			{
				this.Merge(rr as V1_Level2.ReiterTypRR);
			}
			else
			{
				throw new NotSupportedException("Can merge only ReiterTypRR");
			}
		}
		public void Merge(ReiterTypRR rr)
		{
			this.GlobalID = rr.GlobalID;
			this.ID = rr.ID;
  			// The single Level1 MandID is stored as it is, with no leading comma.
  			this.MandIDs = rr.MandID;
			this.Kuerzel = rr.Kuerzel;
			this.Bezeichnung = rr.Bezeichnung;
			this.Color = rr.Color;
			this.IsActive = rr.IsActive;
			this.Icon = rr.Icon;
		}
		public void Merge(V1_Level2.ReiterTypRR rr)
		{
			this.GlobalID = rr.GlobalID;
			this.ID = rr.ID;
			// Level2 supplies the whole MandIDs string.
			this.MandIDs = rr.MandIDs;
			this.Kuerzel = rr.Kuerzel;
			this.Bezeichnung = rr.Bezeichnung;
			this.Color = rr.Color;
			this.IsActive = rr.IsActive;
			this.Icon = rr.Icon;
		}
	}
}
