/*
 * Holds a definition with client IDs and a name as a serializable business object that raises
 * change notifications. Merge fills it from a Level1 or Level2 RaumGeratRR. The object overload
 * sends representations to the representation overload and other objects to the base merge. The
 * representation overload applies the base merge before the typed copy and throws for any other
 * representation type.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using Zendanix.Belmerel.Shared;
using SQLite;
using DORRIVIK.Shared.Backend.RR;
using Newtonsoft.Json;
using DORRIVIK.Shared.Backend.RR.V1_Level1;
using V1_Level2 = DORRIVIK.Shared.Backend.RR.V1_Level2;

namespace DORRIVIK.Shared
{
	[DataContract, DebuggerDisplay("{GetType()} {Bezeichnung}")]
	public class RaumGeratDefBO : EDKMBOBase<Int32>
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
		#endregion


		public RaumGeratDefBO()
		{
		}

		/// <summary>
		/// Merge throws NotSupportedException for an unsupported representation, so construction
		/// fails for it.
		/// </summary>
		public RaumGeratDefBO(ResourceRepresentationBase rr) : base()
		{
			this.Merge(rr);
		}


		public RaumGeratDefBO Copy()
		{
			return base.Copy() as RaumGeratDefBO;
		}
		/// <summary>
		/// Clone and Copy return null through the as cast if the base result is another type.
		/// </summary>
		public RaumGeratDefBO Clone()
		{
			return base.Clone() as RaumGeratDefBO;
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
		public void Merge(RaumGeratDefBO other)
		{
			base.Merge(other);
		}
		public override void Merge(ResourceRepresentationBase rr)
		{
			base.Merge(rr);
			if (rr is RaumGeratRR)
			{
				this.Merge(rr as RaumGeratRR);
			}
			else if (rr is V1_Level2.RaumGeratRR)
			{
				this.Merge(rr as V1_Level2.RaumGeratRR);
			}
			else
			{
	  			throw new NotSupportedException("Can merge only RaumGeratRR");
			}
		}
		public void Merge(RaumGeratRR rr)
		{
			this.GlobalID = rr.GlobalID;
			this.ID = rr.ID;
  			// The Level1 MandID is copied straight into MandIDs with no prefix, and the ID comes
  			// from rr.ID.
  			this.MandIDs = rr.MandID;
			this.Bezeichnung = rr.Bezeichnung;
			this.IsActive = rr.IsActive;
		}
		public void Merge(V1_Level2.RaumGeratRR rr)
		{
			this.GlobalID = rr.GlobalID;
			this.ID = rr.ID;
			// Level2 supplies the MandIDs string directly.
			this.MandIDs = rr.MandIDs;
			this.Bezeichnung = rr.Bezeichnung;
			this.IsActive = rr.IsActive;
		}
	}
}
