/*
 * Holds one timed injection entry: an injection GUID, a shift ID, a start and an end as TimeSpan
 * values, a quantity and a ZeitPunkt flag. Each property is a DataContract member whose setter
 * raises PropertyChanged only when the value changes. An instance starts empty or takes its values
 * from a resource representation through the inherited Merge. Typed Copy and Clone return this
 * class instead of the base type.
 */
using System;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using System.Diagnostics;
using SQLite;
using DORRIVIK.Shared.Backend.RR;

namespace DORRIVIK.Shared
{
    /// <summary>
    /// Base representation of the an entity
    /// </summary>
    [DataContract]
    [DebuggerDisplay("{GetType()}")]
    public class InjektionTimeEntryDefBO : EDKMBOBase<int>
    {
        #region Properties

        Guid _injektionGuid;
        /// <summary>
        /// This column is indexed in SQLite, but SchichtID in this class, unlike the custom
        /// entry's, is not.
        /// </summary>
        [DataMember]
        [Indexed]        
        public Guid InjektionGuid
        {
            get { return _injektionGuid; }
            set
            {
                // The equality check stops repeated assignments of the same GUID from raising
                // PropertyChanged; every setter here does the same.
                if (InjektionGuid == value)
                    return;

                _injektionGuid = value;
                OnPropertyChanged();
            }
        }
        
        int _schichtID;
        [DataMember]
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

        /// <summary>
        /// Von and Bis are TimeSpan here and carry no date, while the custom entry stores
        /// DateTimeOffset values.
        /// </summary>
        TimeSpan _von;
        [DataMember]
        public TimeSpan Von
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

        TimeSpan _bis;
        [DataMember]
        public TimeSpan Bis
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

        /// <summary>
        /// ZeitPunkt is a plain bool that defaults to false, whereas InjektionDefBO keeps its
        /// matching interval flag nullable.
        /// </summary>
        bool _zeitPunkt;
        [DataMember]
        public bool ZeitPunkt
        {
            get { return _zeitPunkt; }
            set
            {
                if (ZeitPunkt == value)
                    return;

                _zeitPunkt = value;
                OnPropertyChanged();
            }
        }

        #endregion        

        #region ctors
        public InjektionTimeEntryDefBO()
        {
        }

        /// <summary>
        /// No Merge override exists in this class, so the base implementation decides which fields
        /// are taken from rr.
        /// </summary>
        public InjektionTimeEntryDefBO(ResourceRepresentationBase rr)
        {
            Merge(rr);            
        }
        #endregion

        #region Copy

        /// <summary>
        /// Creates a shallow copy of this instance and returns the new copy.
        /// </summary>
        /// <returns></returns>
        public new InjektionTimeEntryDefBO Copy()
        {           
            // Typed wrapper over the base Copy; the cast assumes the base returns an instance of
            // this runtime class.
            return (InjektionTimeEntryDefBO)base.Copy();
        }

        #endregion

        #region Clone

        /// <summary>
        /// Creates a deep copy of this instance and returns the new clone.
        /// </summary>
        /// <returns></returns>
        public new InjektionTimeEntryDefBO Clone()
        {
            return (InjektionTimeEntryDefBO)base.Clone();
        }

        #endregion

    }
}
