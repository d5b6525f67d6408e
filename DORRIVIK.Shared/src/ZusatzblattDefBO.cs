/*
 * Business object for a Zusatzblatt entry with an Int32 key, holding the owning BewohnerID, an
 * optional ReiterTypID and a Bemerkung. Each of these properties raises change notification. It is
 * filled from a ZusatzblattRR resource representation through Merge, either when constructed from
 * one or later. It exposes typed Copy and Clone over the base versions.
 */
using DORRIVIK.Shared.Backend.RR;
using DORRIVIK.Shared.Backend.RR.V1_Level1;
using SQLite;
using System;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace DORRIVIK.Shared
{
    [DataContract]
    [DebuggerDisplay("{GetType()} {Bemerkung}")]
    public class ZusatzblattDefBO : EDKMBOBase<Int32>
    {
        public ZusatzblattDefBO() : base() 
        {
        }

        public ZusatzblattDefBO(ResourceRepresentationBase rr) : base()
        {
            // Binds to the virtual ResourceRepresentationBase overload, which throws
            // NotSupportedException for anything other than a ZusatzblattRR.
            Merge(rr);
        }

        private Guid? _reiterTypID;

        [DataMember]
        [ReferenceField(ReferenceFieldType.Reiter)]
        public Guid? ReiterTypID
        {
            get { return _reiterTypID; }
            set 
            {
                // Assigning the current value returns early, so PropertyChanged fires only on a
                // real change; the other setters follow the same pattern.
                if (ReiterTypID == value)
                {
                    return;
                }
                
                _reiterTypID = value;
                OnPropertyChanged("ReiterTypID");            
            }
        }

        private Int32 _bewohnerID;

        /// <summary>
        /// The SQLite Indexed attribute puts an index on this column, serving queries that filter
        /// by BewohnerID.
        /// </summary>
        [DataMember]
        [Indexed]
        public Int32 BewohnerID
        {
            get { return _bewohnerID; }
            set 
            {
                if (BewohnerID == value)
                {
                    return;
                }
                
                _bewohnerID = value;
                OnPropertyChanged("BewohnerID");            
            }
        }

        private string _bemerkung;

        [DataMember]
        public string Bemerkung
        {
            get { return _bemerkung; }
            set 
            {
                if (Bemerkung == value)
                {
                    return;
                }
                
                _bemerkung = value;
                OnPropertyChanged("Bemerkung");            
            }
        }


        #region Overrides/New Methods

        public new ZusatzblattDefBO Copy()
        {
            // The cast relies on base.Copy returning this runtime type. Because the method uses
            // new rather than override, it is chosen only when called through a ZusatzblattDefBO
            // reference; the same holds for Clone.
            return (ZusatzblattDefBO)base.Copy();
        }

        public new ZusatzblattDefBO Clone()
        {
            return (ZusatzblattDefBO)base.Clone();
        }

        public void Merge(ZusatzblattDefBO other)
        {
            base.Merge(other);
        }

        public override void Merge(ResourceRepresentationBase rr)
        {
            // The base merge runs first and the ZusatzblattRR overload then sets the specific
            // fields. Any other representation type throws only after the base merge has already
            // been applied.
            base.Merge(rr);
            if (rr is ZusatzblattRR)
            {
                // The cast selects the ZusatzblattRR overload at compile time, so the call does
                // not recurse into this override.
                Merge((ZusatzblattRR)rr);
            }
            else
            {
                throw new NotSupportedException("Can merge only ZusatzblattRR");
            }
        }

        public void Merge(ZusatzblattRR rr)
        {
            // BewohnerID, ReiterTypID and Bemerkung are assigned through their setters, so each
            // raises PropertyChanged only when the incoming value differs.
            ID = rr.ID;

            //base fields
            GlobalID = rr.GlobalID;
            BewohnerID = rr.BewohnerID;
            ReiterTypID = rr.ReiterTypID;
            Bemerkung = rr.Bemerkung;
            IsActive = rr.IsActive;
            LoschBemerkung = rr.LoschBemerkung;
        }

        #endregion
    }
}
