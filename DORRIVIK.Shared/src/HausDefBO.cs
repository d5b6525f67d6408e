/*
 * Holds a house record with a name and a client ID, both limited to 250 characters in the SQLite
 * mapping, and raises change notifications only on real changes. It is filled from V1_Level1 or
 * V1_Level2 HausRR representations through the same Merge dispatch that GespracheDefBO uses, and
 * any other representation type is rejected.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.Backend.RR;
using V1_Level1 = DORRIVIK.Shared.Backend.RR.V1_Level1;
using V1_Level2 = DORRIVIK.Shared.Backend.RR.V1_Level2;
using SQLite;

namespace DORRIVIK.Shared
{
	/// <summary>
	/// Haus
	/// </summary>
	[DataContract()]
	[DebuggerDisplay("{GetType()} {Name}")]
	public class HausDefBO : EDKMBOBase<int>
	{
		#region Fields
		private string _name;
		private string _mandID;
		#endregion

		#region Constructors
		public HausDefBO()
			: base()
		{
		}

		/// <summary>
		/// Unsupported representation types throw NotSupportedException from here.
		/// </summary>
		public HausDefBO(ResourceRepresentationBase rr)
		{
			Merge(rr);
		}
		#endregion

		#region Properties
		/// <summary>
		/// Hausname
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
		/// Mandanten ID
		/// </summary>
		[DataMember]
		[MaxLength(250)]
		public string MandID
		{
			get
			{
				return this._mandID;
			}
			set
			{
				if (this.MandID == value)
				{
					return;
				}

				this._mandID = value;
				OnPropertyChanged(nameof(MandID));
			}
		}
		#endregion

		#region Methods
		/// <summary>
		/// The new modifier narrows the return type only for calls made through HausDefBO
		/// references.
		/// </summary>
		public new HausDefBO Copy()
		{
			return (HausDefBO)base.Copy();
		}

		public new HausDefBO Clone()
		{
			return (HausDefBO)base.Clone();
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

		public void Merge(HausDefBO other)
		{
			base.Merge(other);
		}

		public override void Merge(ResourceRepresentationBase rr)
		{
			// The base merge runs before the type check, so its changes persist even when the
			// exception below is thrown.
			base.Merge(rr);

			if (rr is V1_Level1.HausRR)
			{
				this.Merge(rr as V1_Level1.HausRR);
			}
			else if (rr is V1_Level2.HausRR)
			{
				this.Merge(rr as V1_Level2.HausRR);
			}
			else
			{
				throw new NotSupportedException("Can merge only HausRR");
			}
		}

		/// <summary>
		/// Both representation levels map the same fields in the same way, setting the IDs before
		/// the content.
		/// </summary>
		public void Merge(V1_Level1.HausRR rr)
		{
			this.GlobalID = rr.GlobalID;
			this.ID = rr.ID;

			this.MandID = rr.MandID;
			this.Name = rr.Name;
			this.IsActive = rr.IsActive;
		}

		public void Merge(V1_Level2.HausRR rr)
		{
			this.GlobalID = rr.GlobalID;
			this.ID = rr.ID;

			this.MandID = rr.MandID;
			this.Name = rr.Name;
			this.IsActive = rr.IsActive;
		}
		#endregion
	}
}
