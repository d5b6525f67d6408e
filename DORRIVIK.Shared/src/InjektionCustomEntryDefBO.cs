/*
 * Holds one custom injection entry: an injection GUID, a shift ID, a start and an end as
 * DateTimeOffset, and a quantity. Each value is a DataContract member whose setter raises
 * PropertyChanged only when the value really changes. An instance is built empty or filled from a
 * resource representation through the inherited Merge. Typed Copy and Clone wrappers return this
 * class instead of the base type, and InjektionCustomEntryBO wraps it for display.
 */
using System;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using System.Diagnostics;
using SQLite;
using DORRIVIK.Shared.Backend.RR;
using DORRIVIK.Shared.Backend.RR.V1_Level1;
using DORRIVIK.Shared.Backend;

namespace DORRIVIK.Shared
{
    /// <summary>
    /// Base representation of the an entity
    /// </summary>
    [DataContract]
    [DebuggerDisplay("{GetType()}")]
    public class InjektionCustomEntryDefBO : EDKMBOBase<int>
    {
        #region Properties

        Guid _injektionGuid;
        /// <summary>
        /// [Indexed] makes SQLite create an index on this column, so entries can be looked up by
        /// injection GUID without a table scan.
        /// </summary>
        [DataMember]
        [Indexed]        
        public Guid InjektionGuid
        {
            get { return _injektionGuid; }
            set
            {
                // Comparing before assigning means that setting the same value again raises no
                // PropertyChanged; every property in this class follows this pattern.
                if (InjektionGuid == value)
                    return;

                _injektionGuid = value;
                OnPropertyChanged();
            }
        }

        int _schichtID;
        /// <summary>
        /// Also indexed, for lookups by shift; ReferenceField tags the column with the Schicht
        /// reference type.
        /// </summary>
        [DataMember]
        [Indexed]
        [ReferenceField(ReferenceFieldType.Schicht)]
        public int SchichtID
        {
            get { return _schichtID; }
            set
            {
                if (SchichtID == value)
                    return;

                _schichtID = value;
                OnPropertyChanged();
            }
        }

        DateTimeOffset _von;
        [DataMember]
        public DateTimeOffset Von
        {
            get { return _von; }
            set
            {
                if (Von == value)
                    return;

                _von = value;
                OnPropertyChanged();
            }
        }

        DateTimeOffset _bis;
        [DataMember]
        public DateTimeOffset Bis
        {
            get { return _bis; }
            set
            {
                if (Bis == value)
                    return;

                _bis = value;
                OnPropertyChanged();
            }
        }

        decimal _menge;
        [DataMember]
        public decimal Menge
        {
            get { return _menge; }
            set
            {
                if (Menge == value)
                    return;

                _menge = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region ctors
        public InjektionCustomEntryDefBO()
        {
        }

        /// <summary>
        /// This class does not override Merge, so the base class's
        /// Merge(ResourceRepresentationBase) decides which values are taken from rr.
        /// </summary>
        public InjektionCustomEntryDefBO(ResourceRepresentationBase rr)
        {
            Merge(rr);
        }
        #endregion

        #region Copy

        /// <summary>
        /// Creates a shallow copy of this instance and returns the new copy.
        /// </summary>
        /// <returns></returns>
        public new InjektionCustomEntryDefBO Copy()
        {
            // new hides the base Copy; the cast hands callers the concrete type and assumes the
            // base returns an instance of this runtime class.
            return (InjektionCustomEntryDefBO)base.Copy();
        }

        #endregion

        #region Clone

        /// <summary>
        /// Creates a deep copy of this instance and returns the new clone.
        /// </summary>
        /// <returns></returns>
        public new InjektionCustomEntryDefBO Clone()
        {
            // Typed wrapper over the base Clone, with the same cast assumption as Copy.
            return (InjektionCustomEntryDefBO)base.Clone();
        }

        #endregion

    }
}
