/*
 * Holds one WundPhotoDef record as a bindable, data-contract business object keyed by Int32. Each
 * property setter returns early when the value is unchanged and otherwise stores it and raises a
 * change notification under the property's name. Data comes in through the resource-representation
 * constructor or the Merge overloads. A ResourceRepresentationBase is checked, and a WundPhotoRR
 * is copied field by field, while any other object goes to the base merge.
 */
using Zendanix.Belmerel.Shared;
using SQLite;
using System;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace DORRIVIK.Shared
{
    [DataContract]
    [DebuggerDisplay("{GetType()} {BewohnerID} - {WundNr}")]
    public class WundPhotoDefBO : EDKMBOBase<Int32>
    {
        /// <summary>
        /// Backing fields, assigned only inside the setters here, so every change made through this
        /// class raises its notification.
        /// </summary>
        private int _bewohnerID;
        private int _wundNr;
        private Guid _wundGUID;
        private string _bezeichnung;

        public WundPhotoDefBO() : base() { }

        /// <summary>
        /// Builds the object straight from a resource representation, so any representation other
        /// than WundPhotoRR makes construction throw NotSupportedException.
        /// </summary>
        public WundPhotoDefBO(Backend.RR.ResourceRepresentationBase rr)
        {
            Merge(rr);
        }

        [DataMember]
        [Indexed]
        public Int32 BewohnerID
        {
            get { return _bewohnerID; }
            set
            {
                if (BewohnerID == value) return;
                _bewohnerID = value;
                OnPropertyChanged("BewohnerID");
            }
        }

        [DataMember]
        public Int32 WundNr
        {
            get { return _wundNr; }
            set
            {
                if (WundNr == value) return;
                _wundNr = value;
                OnPropertyChanged("WundNr");
            }
        }

        [DataMember]
        public Guid WundGUID
        {
            get { return _wundGUID; }
            set
            {
                if (WundGUID == value) return;
                _wundGUID = value;
                OnPropertyChanged("WundGUID");
            }
        }

        [DataMember]
        public string Bezeichnung
        {
            get { return _bezeichnung; }
            set
            {
                if (Bezeichnung == value) return;
                _bezeichnung = value;
                OnPropertyChanged("Bezeichnung");
            }
        }

        /// <summary>
        /// Hides the base Copy to return the concrete type, and the cast throws
        /// InvalidCastException if the base returns another type.
        /// </summary>
        public new WundPhotoDefBO Copy()
        {
            return (WundPhotoDefBO)base.Copy();
        }

        public new WundPhotoDefBO Clone()
        {
            return (WundPhotoDefBO)base.Clone();
        }

        public override void Merge(object other)
        {
            // Resource representations are sent to the checking overload, and the early return
            // keeps base.Merge(object) from also running on them.
            if (other is DORRIVIK.Shared.Backend.RR.ResourceRepresentationBase)
            {
                Merge(other as DORRIVIK.Shared.Backend.RR.ResourceRepresentationBase);
                return;
            }
            base.Merge(other);
        }

        public void Merge(WundPhotoDefBO other)
        {
            base.Merge((object)other);
        }

        public override void Merge(DORRIVIK.Shared.Backend.RR.ResourceRepresentationBase rr)
        {
            // The base merge runs before the type check, so its changes are already applied even
            // when the exception below is thrown.
            base.Merge(rr);

            if (rr is DORRIVIK.Shared.Backend.RR.V1_Level1.WundPhotoRR)
            {
                Merge(rr as DORRIVIK.Shared.Backend.RR.V1_Level1.WundPhotoRR);
            }
            else
            {
                throw new NotSupportedException("Can merge only WundPhotoRR");
            }
        }

        /// <summary>
        /// Copies identity first, then the payload fields, and each of this class's four own
        /// setters notifies only when its value actually changes.
        /// </summary>
        public void Merge(DORRIVIK.Shared.Backend.RR.V1_Level1.WundPhotoRR rr)
        {
            this.GlobalID = rr.GlobalID;
            this.ID = rr.ID;

            this.BewohnerID = rr.BewohnerID;
            this.WundNr = rr.WundNr;
            this.Bezeichnung = rr.Bezeichnung;
            this.WundGUID = rr.WundGUID;
            this.IsActive = rr.IsActive;
        }
    }
}
