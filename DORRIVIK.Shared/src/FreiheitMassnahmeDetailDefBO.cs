/*
 * Stores one detail entry linked to a measure through the indexed FreiheitMassnahmeGuid. The entry
 * holds two non-nullable dates, UberprufungDatum and NachsteUberprufungDatum, and three free-text
 * fields of at most 250 characters. As in the other entities, each setter stores the value and
 * raises OnPropertyChanged only when the value differs. No Merge is declared here, so the
 * constructor that takes rr relies on the base class's Merge.
 */
using System;
using System.Runtime.Serialization;
using Zendanix.Belmerel.Shared;
using System.Diagnostics;
using DORRIVIK.Shared.Backend.RR;
using SQLite;

namespace DORRIVIK.Shared
{
    [DataContract]
    [DebuggerDisplay("{GetType()}")]
    public class FreiheitMassnahmeDetailDefBO
        : EDKMBOBase<int>
    {

        public FreiheitMassnahmeDetailDefBO(): base()
        { }

        /// <summary>
        /// Merge resolves to the base implementation because this class declares none, so which
        /// fields are filled from rr is decided there.
        /// </summary>
        public FreiheitMassnahmeDetailDefBO(ResourceRepresentationBase rr): base()
        {
            Merge(rr);
        }
        #region Fields begin
        private Guid _freiMassnahmeGuid;
        /// <summary>
        /// Indexed so detail entries can be queried by this Guid. It is non-nullable, so every
        /// stored entry carries a Guid value.
        /// </summary>
        [DataMember, Indexed]
        public Guid FreiheitMassnahmeGuid
        {
            get { return _freiMassnahmeGuid; }
            set
            {
                if (FreiheitMassnahmeGuid == value)
                    return;
                _freiMassnahmeGuid = value;
                OnPropertyChanged("FreiheitMassnahmeGuid");
            }
        }

        private Guid? _reiterTypID;
        [DataMember, ReferenceField(ReferenceFieldType.Reiter)]
        public Guid? ReiterTypID
        {
            get { return _reiterTypID; }
            set
            {
                if (ReiterTypID == value)
                    return;
                _reiterTypID = value;
                OnPropertyChanged("ReiterTypID");
            }
        }

        /// <summary>
        /// Both dates are non-nullable, so a new entry holds default(DateTimeOffset) until they are
        /// set.
        /// </summary>
        private DateTimeOffset _uberprufungDatum;
        [DataMember]
        public DateTimeOffset UberprufungDatum
        {
            get { return _uberprufungDatum; }
            set
            {
                if (UberprufungDatum == value)
                    return;
                _uberprufungDatum = value;
                OnPropertyChanged("UberprufungDatum");
            }
        }
        private DateTimeOffset _nachsteUberprufungDatum;
        [DataMember]
        public DateTimeOffset NachsteUberprufungDatum
        {
            get { return _nachsteUberprufungDatum; }
            set
            {
                if (NachsteUberprufungDatum == value)
                    return;
                _nachsteUberprufungDatum = value;
                OnPropertyChanged("NachsteUberprufungDatum");
            }
        }

        private string _beteiligtePersonen;
        /// <summary>
        /// MaxLength only sets the SQLite column size; the setter does not shorten longer text.
        /// </summary>
        [DataMember, MaxLength(250)]
        public string BeteiligtePersonen
        {
            get { return _beteiligtePersonen; }
            set
            {
                if (BeteiligtePersonen == value)
                    return;
                _beteiligtePersonen = value;
                OnPropertyChanged("BeteiligtePersonen");
            }
        }

        private string _wasGepruft;
        [DataMember, MaxLength(250)]
        public string WasGepruft
        {
            get { return _wasGepruft; }
            set
            {
                if (WasGepruft == value)
                    return;
                _wasGepruft = value;
                OnPropertyChanged("WasGepruft");
            }
        }

        private string _entscheidung;
        [DataMember, MaxLength(250)]
        public string Entscheidung
        {
            get { return _entscheidung; }
            set
            {
                if (Entscheidung == value)
                    return;
                _entscheidung = value;
                OnPropertyChanged("Entscheidung");
            }
        }
        #endregion Fields end

        /// <summary>
        /// Hides the base Copy with a typed result, and the cast throws InvalidCastException if the
        /// base returns another type. Clone below follows the same pattern.
        /// </summary>
        public new FreiheitMassnahmeDetailDefBO Copy()
        {
            return (FreiheitMassnahmeDetailDefBO)base.Copy();
        }

        public new FreiheitMassnahmeDetailDefBO Clone()
        {
            return (FreiheitMassnahmeDetailDefBO)base.Clone();
        }
    }
}
