/*
 * Stores one SozBetreu entry, keyed by an int ID, as a data-contract object. It holds nullable
 * references to a tab type and a lookup item, a resident ID, a timestamp, a remark and an optional
 * duration. Each setter stores the value and calls OnPropertyChanged only when the new value
 * differs. Construction from a representation and the representation-typed Merge overloads route
 * through the SozBetreuRR-typed Merge, which also copies IsActive and LoschBemerkung. Other
 * representation types throw NotSupportedException.
 */
using System;
using System.Runtime.Serialization;
using System.Diagnostics;
using SQLite;
using DORRIVIK.Shared.Backend.RR;
using DORRIVIK.Shared.Backend.RR.V1_Level1;


namespace DORRIVIK.Shared
{
    [DataContract]
    [DebuggerDisplay("{GetType()} {SozBetreuDatum}")]
    public class SozBetreuDefBO : EDKMBOBase<int>
    {
        public SozBetreuDefBO()
        { }

        public SozBetreuDefBO(ResourceRepresentationBase rr)
        {
            Merge(rr);
        }

        Guid? _reiterTypID;
        /// <summary>
        /// The ReferenceField attributes tag this property and SozBetreuID with the kind of entity
        /// they point to.
        /// </summary>
        [ReferenceField(ReferenceFieldType.Reiter)]
        [DataMember]
        public Guid? ReiterTypID
        {
            get { return _reiterTypID; }
            // Lifted == on a nullable Guid treats two nulls as equal, so clearing an already-null
            // value raises no notification.
            set { if (ReiterTypID == value) return; _reiterTypID = value; OnPropertyChanged(); }
        }

        Int32 _bewohnerID;
        /// <summary>
        /// Indexed is the SQLite attribute that adds an index on this column of the local table.
        /// </summary>
        [Indexed]
        [DataMember]
        public Int32 BewohnerID
        {
            get { return _bewohnerID; }
            set { if (BewohnerID == value) return; _bewohnerID = value; OnPropertyChanged(); }
        }


        DateTimeOffset _SozBetreuDatum;
        [DataMember]
        public DateTimeOffset SozBetreuDatum
        {
            get { return _SozBetreuDatum; }
            // DateTimeOffset == compares only the instant. Assigning 10:00+01:00 over 09:00+00:00
            // counts as equal, so the new offset is not stored and no notification fires.
            set { if (SozBetreuDatum == value) return; _SozBetreuDatum = value; OnPropertyChanged(); }
        }

        Int32? _SozBetreuID;
        [ReferenceField(LookUpTypeEnum.SozBetreu)]
        [DataMember]
        public Int32? SozBetreuID
        {
            get { return _SozBetreuID; }
            set { if (SozBetreuID == value) return; _SozBetreuID = value; OnPropertyChanged(); }
        }


        string _SozBetreuBemerkung;
        [DataMember]
        public string SozBetreuBemerkung
        {
            get { return _SozBetreuBemerkung; }
            set { if (SozBetreuBemerkung == value) return; _SozBetreuBemerkung = value; OnPropertyChanged(); }
        }


        Int32? _dauer;
        [DataMember]
        public Int32? Dauer
        {
            get { return _dauer; }
            // Null means no duration was set.
            set { if (Dauer == value) return; _dauer = value; OnPropertyChanged(); }
        }


        public new SozBetreuDefBO Copy()
        {
            return (SozBetreuDefBO)base.Copy();
        }

        public new SozBetreuDefBO Clone()
        {
            return (SozBetreuDefBO)base.Clone();
        }

        public override void Merge(object other)
        {
            if (other is ResourceRepresentationBase)
            {
                Merge(other as ResourceRepresentationBase);
            }
            else
            {
                base.Merge(other);
            }
        }

        public void Merge(SozBetreuDefBO other)
        {
            base.Merge(other);
        }

        public override void Merge(ResourceRepresentationBase rr)
        {
            // As in the settings object, base.Merge runs first, so base state is applied even when
            // the type check then throws.
            base.Merge(rr);
            if (rr is SozBetreuRR)
            {
                Merge(rr as SozBetreuRR);
            }
            else
            {
                throw new NotSupportedException("Can merge only SozBetreuRR");
            }
        }

        public void Merge(SozBetreuRR rr)
        {
            // Unlike the settings object, ID takes the representation's own int ID rather than its
            // GlobalID.
            GlobalID = rr.GlobalID;
            ID = rr.ID;
            BewohnerID = rr.BewohnerID;
            ReiterTypID = rr.ReiterTypID;
            SozBetreuDatum = rr.SozBetreuDatum;
            SozBetreuID = rr.SozBetreuID;
            SozBetreuBemerkung = rr.SozBetreuBemerkung;
            Dauer = rr.Dauer;
            IsActive = rr.IsActive;
            LoschBemerkung = rr.LoschBemerkung;
        }
    }
}
