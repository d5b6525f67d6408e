#if DOTNET_STANDARD
using System;
using System.Runtime.Serialization;
using DORRIVIK.Shared.Backend.RR;
using SQLite;

namespace DORRIVIK.Shared
{
    [DataContract]
    [System.Diagnostics.DebuggerDisplay("{GetType()}")]
    public class PflegeleistungTimeEntryDefBO : EDKMBOBase<Int32>
    {
        public PflegeleistungTimeEntryDefBO()
        {
        }

        public PflegeleistungTimeEntryDefBO(ResourceRepresentationBase rr) => Merge(rr);

        private Guid _pflegeauftragGuid;
        [DataMember]
        [MaxLength(250)]
        public Guid PflegeleistungGuid
        {
            get
            {
                return _pflegeauftragGuid;
            }
            set
            {
                if (PflegeleistungGuid == value) return;
                _pflegeauftragGuid = value;
                OnPropertyChanged("PflegeleistungGuid");
            }
        }


        private Int32 _schichtID;
        [DataMember]
        [ReferenceField(ReferenceFieldType.PlSchicht)]
        public Int32 SchichtID
        {
            get
            {
                return _schichtID;
            }
            set
            {
                if (SchichtID == value) return;
                _schichtID = value;
                OnPropertyChanged("SchichtID");
            }
        }


        private TimeSpan _von;
        [DataMember]
        public TimeSpan Von
        {
            get
            {
                return _von;
            }
            set
            {
                if (Von == value) return;
                _von = value;
                OnPropertyChanged("Von");
            }
        }


        private TimeSpan _bis;
        [DataMember]
        public TimeSpan Bis
        {
            get
            {
                return _bis;
            }
            set
            {
                if (Bis == value) return;
                _bis = value;
                OnPropertyChanged("Bis");
            }
        }


        private Decimal _menge;
        [DataMember]
        public Decimal Menge
        {
            get
            {
                return _menge;
            }
            set
            {
                if (Menge == value) return;
                _menge = value;
                OnPropertyChanged("Menge");
            }
        }


        private Boolean _zeitPunkt;
        [DataMember]
        public Boolean ZeitPunkt
        {
            get
            {
                return _zeitPunkt;
            }
            set
            {
                if (ZeitPunkt == value) return;
                _zeitPunkt = value;
                OnPropertyChanged("ZeitPunkt");
            }
        }

        public new PflegeleistungTimeEntryDefBO Copy()
        {
            return (PflegeleistungTimeEntryDefBO)base.Copy();
        }

        public new PflegeleistungTimeEntryDefBO Clone()
        {
            return (PflegeleistungTimeEntryDefBO)base.Clone();
        }
    }
}
#endif
