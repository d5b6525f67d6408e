/*
 * Holds one material entry as a serializable record: resident, tab type, timestamp, material
 * reference, quantity and remark. Each setter stores the value and raises a property-changed
 * notification only when the value differs from the current one. The Merge overloads route
 * incoming data. An object that is a ResourceRepresentationBase goes to the representation path,
 * which runs the base merge, then accepts only a MatErfRR and copies its fields one by one through
 * the setters. Any other object goes to the base merge. Copy and Clone hide the base versions so
 * that they return this type.
 */
using System;
using System.Runtime.Serialization;
using DORRIVIK.Shared.Backend.RR;
using DORRIVIK.Shared.Backend.RR.V1_Level1;
using SQLite;

namespace DORRIVIK.Shared
{
    [DataContract, System.Diagnostics.DebuggerDisplay("{GetType()} {MatErfDatum}")]
    public class MatErfDefBO : EDKMBOBase<int>
    {
        private Guid? _reiterTypID = null;
        private Int32 _bewohnerID = 0;
        /// <summary>
        /// An unset timestamp starts at DateTimeOffset.MinValue, since the type cannot hold null.
        /// </summary>
        private DateTimeOffset _matErfDatum = DateTimeOffset.MinValue;
        private int? _materialID = null;
        private Decimal? _menge = null;
        private String _bemerkung = null;

        public MatErfDefBO()
        { }

        public MatErfDefBO(ResourceRepresentationBase rr)
        { this.Merge(rr); }

        [DataMember, ReferenceField(ReferenceFieldType.Reiter)]
        public Guid? ReiterTypID
        {
            get
            {
                return _reiterTypID;
            }

            set
            {
                // This is a lifted nullable comparison. Null against null counts as equal and
                // raises nothing, while null against a value, or a value against null, counts as a
                // change.
                if ((ReiterTypID == value))
                    return;

                _reiterTypID = value;

                OnPropertyChanged(nameof(ReiterTypID));
            }
        }

        /// <summary>
        /// Indexed, from the SQLite library, asks for a database index on this column.
        /// </summary>
        [DataMember, Indexed]
        public Int32 BewohnerID
        {
            get
            {
                return _bewohnerID;
            }

            set
            {
                if ((BewohnerID == value))
                    return;

                _bewohnerID = value;

                OnPropertyChanged(nameof(BewohnerID));
            }
        }

        [DataMember]
        public DateTimeOffset MatErfDatum
        {
            get
            {
                return _matErfDatum;
            }

            set
            {
                if ((_matErfDatum == value))
                    return;

                _matErfDatum = value;

                OnPropertyChanged(nameof(MatErfDatum));
            }
        }

        [DataMember, ReferenceField(ReferenceFieldType.LeiKat)]
        public int? MaterialID
        {
            get
            {
                return _materialID;
            }

            set
            {
                if ((MaterialID == value))
                    return;

                _materialID = value;

                OnPropertyChanged(nameof(MaterialID));
            }
        }

        [DataMember]
        public Decimal? Menge
        {
            get
            {
                return _menge;
            }

            set
            {
                if ((Menge == value))
                    return;

                _menge = value;

                OnPropertyChanged(nameof(Menge));
            }
        }

        [DataMember]
        public String Bemerkung
        {
            get
            {
                return _bemerkung;
            }

            set
            {
                if ((Bemerkung == value))
                    return;

                _bemerkung = value;

                OnPropertyChanged(nameof(Bemerkung));
            }
        }

        /// <summary>
        /// Declared with new, so only calls through a MatErfDefBO reference get this typed version;
        /// calls through the base type reach the base method.
        /// </summary>
        new public MatErfDefBO Copy()
        { return (MatErfDefBO)base.Copy(); }

        new public MatErfDefBO Clone()
        { return (MatErfDefBO)base.Clone(); }

        public override void Merge(object other)
        {
            // The representation check comes first, so such objects never reach the general base
            // merge.
            if (other is ResourceRepresentationBase)
            {
                this.Merge(other as ResourceRepresentationBase);
                return;
            }
            base.Merge(other);
        }

        public void Merge(MatErfDefBO other)
        { base.Merge(other); }

        public override void Merge(ResourceRepresentationBase rr)
        {
            // The base merge runs before the type test. For a representation that is not a
            // MatErfRR, that work is already done when the exception is thrown.
            base.Merge(rr);

            if (rr is MatErfRR)
            {
                this.Merge(rr as MatErfRR);
                return;
            }

            throw new NotSupportedException("Can merge only MatErfRR");
        }

        /// <summary>
        /// Values are assigned through the properties, so only fields whose value actually changes
        /// raise a notification.
        /// </summary>
        public void Merge(MatErfRR rr)
        {
            this.GlobalID = rr.GlobalID;
            this.ID = rr.ID;

            this.BewohnerID = rr.BewohnerID;
            this.ID = rr.ID;
            this.GlobalID = rr.GlobalID;
            this.BewohnerID = rr.BewohnerID;
            this.ReiterTypID = rr.ReiterTypID;
            this.MatErfDatum = rr.MatErfDatum;
            this.MaterialID = rr.MaterialID;
            this.Menge = rr.Menge;
            this.Bemerkung = rr.Bemerkung;
            this.IsActive = rr.IsActive;
            this.LoschBemerkung = rr.LoschBemerkung;
        }
    }
}
