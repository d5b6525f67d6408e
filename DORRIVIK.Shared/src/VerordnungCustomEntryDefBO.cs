/*
 * Defines an int-keyed, change-notifying record that ties a quantity (Menge) and a DateTimeOffset
 * range to a Guid-identified Verordnung and an indexed SchichtID, and a BOEnhancer wrapper around
 * it. Each setter returns early when the value is unchanged, so OnPropertyChanged fires only on
 * real changes. The wrapper adds no members of its own, and its debugger display reads through its
 * BO member.
 */
using System;
using DORRIVIK.Shared.Backend.RR;

using SQLite;
using System.Runtime.Serialization;
using System.Diagnostics;

namespace DORRIVIK.Shared
{
	[DataContract]
	[DebuggerDisplay("{GetType()}")]
	public class VerordnungCustomEntryDefBO : EDKMBOBase<int>
	{
		public VerordnungCustomEntryDefBO()
		{
		}

		/// <summary>
		/// Fills the new instance through the inherited Merge. This class does not override it, so
		/// the base class decides which representations are accepted.
		/// </summary>
		public VerordnungCustomEntryDefBO(ResourceRepresentationBase rr)
		{
			Merge (rr);
		}

		private Guid _verordnungGuid;
		[DataMember]
		public Guid VerordnungGuid
		{
			get { return _verordnungGuid; }
			set { if (VerordnungGuid == value) return; _verordnungGuid = value; OnPropertyChanged ("VerordnungGuid"); }
		}

		private int _schichtID;
		[DataMember, Indexed]
		[ReferenceField (ReferenceFieldType.Schicht)]
		public int SchichtID
		{
			get { return _schichtID; }
			set { if (SchichtID == value) return; _schichtID = value; OnPropertyChanged ("SchichtID"); }
		}

		private DateTimeOffset _von;
		[DataMember]
		public DateTimeOffset Von
		{
			get { return _von; }
			set { if (Von == value) return; _von = value; OnPropertyChanged ("Von"); }
		}

		private DateTimeOffset _bis;
		[DataMember]
		public DateTimeOffset Bis
		{
			get { return _bis; }
			set { if (Bis == value) return; _bis = value; OnPropertyChanged ("Bis"); }
		}

		private decimal _menge;
		[DataMember]
		public decimal Menge
		{
			get { return _menge; }
			set { if (Menge == value) return; _menge = value; OnPropertyChanged ("Menge"); }
		}

		/// <summary>
		/// Hides the base Copy so callers get the concrete type. The cast throws
		/// InvalidCastException if the base ever returns a different type.
		/// </summary>
		public new VerordnungCustomEntryDefBO Copy ()
		{
			return (VerordnungCustomEntryDefBO) base.Copy ();
		}

		public new VerordnungCustomEntryDefBO Clone ()
		{
			return (VerordnungCustomEntryDefBO) base.Clone ();
		}
	}

	[DataContract]
	[DebuggerDisplay("{GetType()} {BO.SchichtID} - {BO.Von} - {BO.Menge}")]
	public class VerordnungCustomEntryBO : BOEnhancer<VerordnungCustomEntryDefBO, int>
	{
		public VerordnungCustomEntryBO (VerordnungCustomEntryDefBO origBO)
			: base(origBO)
		{
		}
	}
}
