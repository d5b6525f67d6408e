/*
 * Holds the stored fields of one appointment: BewohnerID, ReiterTypID, start and end, category,
 * Gruppennbr, Bemerkung and the series link. Each setter ignores an unchanged value and otherwise
 * raises PropertyChanged with the property's name, which the TerminBO wrapper re-announces through
 * its notification pairs. An instance is filled either property by property or by merging a
 * TerminRR, which the constructor taking a representation does at once.
 */
using DORRIVIK.Shared.Backend.RR;
using System;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace DORRIVIK.Shared
{
    [DataContract]
    [DebuggerDisplay("{GetType()} {TerminVonDatum}")]
    public class TerminDefBO : EDKMBOBase<Int32>
    {
        /// <summary>
        /// The nullable references start as null. BewohnerID starts at 0, and the two
        /// DateTimeOffset fields keep their default value until they are set or merged.
        /// </summary>
        private Guid? _reiterTypID = null;
        private int _bewohnerID = 0;
        private DateTimeOffset _terminVon;
        private DateTimeOffset _terminBis;
        private int? _terminkatID = null;
        private int? _gruppennbr = null;
        private string _bemerkung = null;
        private Guid? _serieGUID = null;

        public TerminDefBO()
            : base()
        {
        }

        public TerminDefBO(ResourceRepresentationBase rr)
            : base()
        {
            // Merges immediately, so passing anything other than a TerminRR makes the constructor
            // throw NotSupportedException.
            Merge(rr);
        }

        /// <summary>
        /// TerminBO.ReiterTyp compares this against GlobalID in ReiterTypCache.
        /// </summary>
        [DataMember]
        [ReferenceField(ReferenceFieldType.Reiter)]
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

        [DataMember]
        [SQLite.Indexed]
        public int BewohnerID
        {
            get { return _bewohnerID; }
            set
            {
                if (BewohnerID == value)
                    return;
                _bewohnerID = value;
                OnPropertyChanged("BewohnerID");
            }
        }

        /// <summary>
        /// Only stores and notifies. The end shift and the start ≤ end clamp live in TerminBO, so
        /// setting this directly applies neither.
        /// </summary>
        [DataMember]
        public DateTimeOffset TerminVon
        {
            get { return _terminVon; }
            set
            {
                if (TerminVon == value)
                    return;
                _terminVon = value;
                OnPropertyChanged("TerminVon");
            }
        }

        [DataMember]
        public DateTimeOffset TerminBis
        {
            get { return _terminBis; }
            set
            {
                if (TerminBis == value)
                    return;
                _terminBis = value;
                OnPropertyChanged("TerminBis");
            }
        }

        /// <summary>
        /// TerminBO.TerminKatName matches this against the IDs of the TerminKat lookup items.
        /// </summary>
        [DataMember]
        [ReferenceField(LookUpTypeEnum.TerminKat)]
        public Int32? TerminkatID
        {
            get { return _terminkatID; }
            set
            {
                if (TerminkatID == value)
                    return;
                _terminkatID = value;
                OnPropertyChanged("TerminkatID");
            }
        }

        [DataMember]
        public int? Gruppennbr
        {
            get { return _gruppennbr; }
            set
            {
                if (Gruppennbr == value)
                    return;
                _gruppennbr = value;
                OnPropertyChanged("Gruppennbr");
            }
        }

        [DataMember]
        public string Bemerkung
        {
            get { return _bemerkung; }
            set
            {
                if (Bemerkung == value)
                    return;
                _bemerkung = value;
                OnPropertyChanged("Bemerkung");
            }
        }

        /// <summary>
        /// Holds only the series' GlobalID, taken from the representation's Serie in Merge. It is
        /// null when that Serie is null.
        /// </summary>
        [DataMember]
        public Guid? SerieGUID
        {
            get { return _serieGUID; }
            set
            {
                if (SerieGUID == value)
                    return;
                _serieGUID = value;
                OnPropertyChanged("SerieGUID");
            }
        }

        /// <summary>
        /// Copy and Clone cast the base result back to this type.
        /// </summary>
        public TerminDefBO Copy()
        {
            return (TerminDefBO)base.Copy();
        }

        public TerminDefBO Clone()
        {
            return (TerminDefBO)base.Clone();
        }

        /// <summary>
        /// The cast to object makes overload resolution choose the inherited Merge(object)
        /// overload. Without it, this method would call itself without end.
        /// </summary>
        public void Merge(TerminDefBO other)
        {
            Merge((object)other);
        }

        /// <summary>
        /// Runs the base merge first, then requires a V1_Level1 TerminRR and copies its fields. Any
        /// other type throws NotSupportedException after the base merge has already run.
        /// </summary>
        public override void Merge(DORRIVIK.Shared.Backend.RR.ResourceRepresentationBase rr)
        {
            base.Merge(rr);
            var realRR = rr as DORRIVIK.Shared.Backend.RR.V1_Level1.TerminRR;
            if (realRR != null)
                Merge(realRR);
            else
                throw new NotSupportedException("Can merge only TerminRR");
        }

        /// <summary>
        /// Copies each field through the property setters, so only values that differ raise
        /// PropertyChanged. ID and GlobalID are copied too, so this instance takes the
        /// representation's identity.
        /// </summary>
        public void Merge(DORRIVIK.Shared.Backend.RR.V1_Level1.TerminRR rr)
        {
            this.ID = rr.ID;
            this.GlobalID = rr.GlobalID;
            this.BewohnerID = rr.BewohnerID;
            this.ReiterTypID = rr.ReiterTypID;
            this.TerminVon = rr.TerminVon;
            this.TerminBis = rr.TerminBis;
            this.TerminkatID = rr.TerminkatID;
            this.Gruppennbr = rr.Gruppennbr;
            this.Bemerkung = rr.Bemerkung;
            // The null-conditional sets SerieGUID to null when the representation has no Serie,
            // instead of throwing.
            this.SerieGUID = rr.Serie?.GlobalID;
            this.IsActive = rr.IsActive;
            this.LoschBemerkung = rr.LoschBemerkung;
        }
    }
}
