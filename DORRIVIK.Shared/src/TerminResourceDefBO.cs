/*
 * Holds the stored fields of one appointment resource: a TerminGUID plus nullable FachPersonID,
 * MitarbeiterID and RaumGeratID. Each setter raises PropertyChanged only when the value actually
 * changes, and TerminResourceBO maps these changes to its name properties.
 */
using DORRIVIK.Shared.Backend.RR;
using System;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace DORRIVIK.Shared
{
    [DataContract]
    [DebuggerDisplay("{GetType()} {FachPersonID} - {MitarbeiterID} - {RaumGeratID}")]
    public class TerminResourceDefBO : EDKMBOBase<Int32>
    {
        /// <summary>
        /// TerminGUID stays Guid.Empty until set. The three IDs start as null, which means no
        /// resource of that kind.
        /// </summary>
        private Guid _terminGUID;
        private Int32? _fachPersonID = null;
        private Int32? _mitarbeiterID = null;
        private Int32? _raumGeratID = null;

        public TerminResourceDefBO()
            : base()
        {
        }

        /// <summary>
        /// Fills the instance from the representation through Merge(rr) right after construction.
        /// </summary>
        public TerminResourceDefBO(ResourceRepresentationBase rr)
        {
            this.Merge(rr);
        }

        /// <summary>
        /// Indexed in the sqlite-net mapping.
        /// </summary>
        [DataMember]
        [SQLite.Indexed]
        public Guid TerminGUID
        {
            get { return _terminGUID; }
            set
            {
                if (TerminGUID == value)
                    return;
                _terminGUID = value;
                OnPropertyChanged("TerminGUID");
            }
        }

        [DataMember]
        [ReferenceField(ReferenceFieldType.FachPerson)]
        public Int32? FachPersonID
        {
            get { return _fachPersonID; }
            set
            {
                if (FachPersonID == value)
                    return;
                _fachPersonID = value;
                OnPropertyChanged("FachPersonID");
            }
        }

        /// <summary>
        /// Indexed in the sqlite-net mapping, unlike FachPersonID and RaumGeratID.
        /// </summary>
        [DataMember]
        [SQLite.Indexed]
        [ReferenceField(ReferenceFieldType.Mitarbeiter)]
        public Int32? MitarbeiterID
        {
            get { return _mitarbeiterID; }
            set
            {
                if (MitarbeiterID == value)
                    return;
                _mitarbeiterID = value;
                OnPropertyChanged("MitarbeiterID");
            }
        }

        [DataMember]
        [ReferenceField(ReferenceFieldType.RaumGerat)]
        public Int32? RaumGeratID
        {
            get { return _raumGeratID; }
            set
            {
                if (RaumGeratID == value)
                    return;
                _raumGeratID = value;
                OnPropertyChanged("RaumGeratID");
            }
        }

        /// <summary>
        /// Copy and Clone cast the base result back to this type.
        /// </summary>
        public TerminResourceDefBO Copy()
        {
            return (TerminResourceDefBO)base.Copy();
        }

        public TerminResourceDefBO Clone()
        {
            return (TerminResourceDefBO)base.Clone();
        }


    }
}
