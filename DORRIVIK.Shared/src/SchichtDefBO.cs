/*
 * Holds a Schicht definition as a serializable business object that raises change notifications:
 * client IDs, short code, name, start and end times, and an optional MediSort value. Setters raise
 * a property change only when the value actually changes. Merge copies from a Level1 or Level2
 * SchichtRR once the base merge has run. It rejects other representation types with
 * NotSupportedException and hands non-representation objects to the base merge.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using SQLite;
using DORRIVIK.Shared.Backend.RR;
using Zendanix.Belmerel.Shared;
using Newtonsoft.Json;
using DORRIVIK.Shared.Backend.RR.V1_Level1;
using V1_Level2 = DORRIVIK.Shared.Backend.RR.V1_Level2;

namespace DORRIVIK.Shared
{
	[DataContract, DebuggerDisplay("{GetType()} {Name}")]
	public class SchichtDefBO : EDKMBOBase<Int32>
	{
		#region properties ------------------------------------------

		string _mandIDs;
		[DataMember, MaxLength(250), Indexed]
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
		[DataMember, MaxLength(250)]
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
		[DataMember, MaxLength(250)]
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

		TimeSpan _schichtVon;
		[DataMember, MaxLength(250)]
		public TimeSpan SchichtVon
		{
			get { return _schichtVon; }
			set
			{
				if (this.SchichtVon != value)
				{
					_schichtVon = value;
					OnPropertyChanged("SchichtVon");
				}
			}
		}

		TimeSpan _schichtBis;
		[DataMember, MaxLength(250)]
		public TimeSpan SchichtBis
		{
			get { return _schichtBis; }
			set
			{
				if (this.SchichtBis != value)
				{
					_schichtBis = value;
					OnPropertyChanged("SchichtBis");
				}
			}
		}

		/// <summary>
		/// Nullable; null compares equal to another null, so assigning null over null raises no
		/// change.
		/// </summary>
		int? _mediSort;
		[DataMember()]
		public int? MediSort
		{
			get { return _mediSort; }
			set
			{
				if (this.MediSort != value)
				{
					_mediSort = value;
					OnPropertyChanged("MediSort");
				}
			}
		}
		#endregion


		public SchichtDefBO()
		{
		}

		/// <summary>
		/// An unsupported representation type makes this constructor throw.
		/// </summary>
		public SchichtDefBO(ResourceRepresentationBase rr)
		{
			this.Merge(rr);
		}


		public SchichtDefBO Copy()
		{
			return base.Copy() as SchichtDefBO;
		}
		public SchichtDefBO Clone()
		{
			return base.Clone() as SchichtDefBO;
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
		/// <summary>
		/// Delegates to the base merge; no field of this class is copied here.
		/// </summary>
		public void Merge(SchichtDefBO other)
		{
			base.Merge(other);
		}
		public override void Merge(ResourceRepresentationBase rr)
		{
			// Applied before the type check, so an unsupported type leaves the base merge applied
			// when the exception is thrown.
			base.Merge(rr);
			if (rr is SchichtRR)
			{
				this.Merge(rr as SchichtRR);
			}
			else if (rr is V1_Level2.SchichtRR)
			{
				this.Merge(rr as V1_Level2.SchichtRR);
			}
			else
			{
				throw new NotSupportedException("Can merge only SchichtRR");
			}
		}
		public void Merge(SchichtRR rr)
		{
			this.GlobalID = rr.GlobalID;
			// ID is taken from the record's SchichtID.
			this.ID = rr.SchichtID;
  			// The single Level1 client ID gets a leading comma: MandID 12 is stored as ",12".
  			this.MandIDs = "," + rr.MandID;
			this.Kuerzel = rr.Kuerzel;
			this.Bezeichnung = rr.Bezeichnung;
			this.SchichtVon = rr.SchichtVon;
			this.SchichtBis = rr.SchichtBis;
			this.MediSort = rr.MediSort;
			this.IsActive = rr.IsActive;
		}
		public void Merge(V1_Level2.SchichtRR rr)
		{
			this.GlobalID = rr.GlobalID;
			this.ID = rr.SchichtID;
			this.Kuerzel = rr.Kuerzel;
			this.Bezeichnung = rr.Bezeichnung;
			this.SchichtVon = rr.SchichtVon;
			this.SchichtBis = rr.SchichtBis;
			this.MediSort = rr.MediSort;
			// Level2 already delivers MandIDs as a string, and it is copied without change.
			this.MandIDs = rr.MandIDs;
			this.IsActive = rr.IsActive;
		}
	}
}
