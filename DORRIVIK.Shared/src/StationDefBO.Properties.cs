/*
 * Declares the persisted Name and HausID of StationDefBO, each raising change notification only on
 * a real change, and the Merge overloads that fill the record. Merge(object) sends resource
 * representations to Merge(rr). That method runs the base merge first, then copies GlobalID, ID,
 * HausID, Name and IsActive from either StationRR version. Any other representation type throws
 * NotSupportedException, after the base merge has already run.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using Zendanix.Belmerel.Shared;
using SQLite;
using DORRIVIK.Shared.Backend;

namespace DORRIVIK.Shared
{
	[DataContract()]
	[DebuggerDisplay("{GetType()} {Name}")]
	public partial class StationDefBO : EDKMBOBase<int>
	{
		/// <summary>
		/// MaxLength(250) sets the SQLite column size; the setter itself does not trim or check
		/// length.
		/// </summary>
		[DataMember()]
		[MaxLength(250)]
		public string Name
		{
			get { return _name; }
			set
			{
				if (Name == value)
					return;

				_name = value;
				OnPropertyChanged(nameof(Name));
			}
		}
		private string _name;

		/// <summary>
		/// Indexed has SQLite-net create an index on HausID; the value defaults to 0 until it is
		/// set or merged.
		/// </summary>
		[DataMember()]
		[Indexed()]
		[ReferenceField(ReferenceFieldType.Haus)]
		public int HausID
		{
			get { return _hausID; }
			set
			{
				if (HausID == value)
					return;

				_hausID = value;
				OnPropertyChanged(nameof(HausID));
			}
		}
		private int _hausID;

		public new StationDefBO Copy()
		{
			return (StationDefBO)base.Copy();
		}

		public new StationDefBO Clone()
		{
			return (StationDefBO)base.Clone();
		}




		public override void Merge(object other)
		{
			if (other is DORRIVIK.Shared.Backend.RR.ResourceRepresentationBase)
			{
				Merge(other as DORRIVIK.Shared.Backend.RR.ResourceRepresentationBase);
				return;
			}

			base.Merge(other);
		}

		/// <summary>
		/// This typed overload skips the representation checks and goes straight to the base merge.
		/// </summary>
		public void Merge(StationDefBO other)
		{
			base.Merge(other);
		}


		/// <summary>
		/// The two StationRR versions are tested in order, and each path returns after its typed
		/// merge so that the throw is reached only when neither matches.
		/// </summary>
		public override void Merge(DORRIVIK.Shared.Backend.RR.ResourceRepresentationBase rr)
		{
			base.Merge(rr);

			if (rr is DORRIVIK.Shared.Backend.RR.V1_Level1.StationRR)
			{
				Merge(rr as DORRIVIK.Shared.Backend.RR.V1_Level1.StationRR);
				return;
			}

			if (rr is DORRIVIK.Shared.Backend.RR.V1_Level2.StationRR)
			{
				Merge(rr as DORRIVIK.Shared.Backend.RR.V1_Level2.StationRR);
				return;
			}


			throw new NotSupportedException("Can merge only StationRR");
		}

		public void Merge(DORRIVIK.Shared.Backend.RR.V1_Level1.StationRR rr)
		{
			GlobalID = rr.GlobalID;
			ID = rr.ID;
			HausID = rr.HausID;
			Name = rr.Name;
			IsActive = rr.IsActive;

		}

		public void Merge(DORRIVIK.Shared.Backend.RR.V1_Level2.StationRR rr)
		{
			GlobalID = rr.GlobalID;
			ID = rr.ID;
			HausID = rr.HausID;
			Name = rr.Name;
			IsActive = rr.IsActive;

		}


	}
}
