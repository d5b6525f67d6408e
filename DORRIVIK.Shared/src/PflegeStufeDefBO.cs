/*
 * Holds a business object keyed by int with two change-notifying text properties, Bezeichnung and
 * MandIDs, and fills it from two versions of the matching resource representation. Every incoming
 * object enters through Merge. A resource representation is sent to the representation overload,
 * which runs the base merge first and then copies the fields of whichever version it got. Any
 * other object goes straight to the base merge.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;

using Newtonsoft.Json;

using SQLite;

using Zendanix.Belmerel.Shared;

using DORRIVIK.Shared;
using DORRIVIK.Shared.Backend;
using DORRIVIK.Shared.Backend.RR;
using DORRIVIK.Shared.Backend.RR.V1_Level1;
using DORRIVIK.Shared.Backend.RR.V1_Level2;

using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace DORRIVIK.Shared
{
    [DataContract]
    [DebuggerDisplay("{GetType()} {Bezeichnung}")]
    public class PflegeStufeDefBO : EDKMBOBase<int>
    {
        public PflegeStufeDefBO()
            : base()
        { }

        /// <summary>
        /// The argument's static type is ResourceRepresentationBase, so this calls the
        /// representation overload of Merge, which throws NotSupportedException unless rr is one of
        /// the two PflegeStufeRR versions.
        /// </summary>
        public PflegeStufeDefBO(ResourceRepresentationBase rr)
        {
            Merge(rr);
        }

        private string _mandIDs;

        /// <summary>
        /// MaxLength and Indexed are sqlite-net column attributes, so the 250-character limit and
        /// the index apply to the stored column.
        /// </summary>
        [MaxLength(250)]
        [Indexed]
        [DataMember]
        public string MandIDs
        {
            get { return _mandIDs; }
            set
            {
                // The equality guard skips both the store and the notification when the value is
                // unchanged, so re-merging identical data raises no PropertyChanged events.
                if (this.MandIDs == value) return;
                _mandIDs = value;
                OnPropertyChanged("MandIDs");
            }
        }
        private string _bezeichnung;

        [DataMember]
        public string Bezeichnung
        {
            get { return _bezeichnung; }
            set
            {
                if (this.Bezeichnung == value) return;
                _bezeichnung = value;
                OnPropertyChanged("Bezeichnung");
            }
        }

        /// <summary>
        /// Hides the base Copy and Clone so callers get this type back; the casts throw
        /// InvalidCastException if the base returns some other type.
        /// </summary>
        public new PflegeStufeDefBO Copy()
        {
            return (PflegeStufeDefBO)base.Copy();
        }
        public new PflegeStufeDefBO Clone()
        {
            return (PflegeStufeDefBO)base.Clone();
        }

        public override void Merge(object other)
        {
            // The runtime type check sends representations to the typed overload; plain objects,
            // including other PflegeStufeDefBO instances, go to the base merge.
            if (other is ResourceRepresentationBase)
            {
                Merge(other as ResourceRepresentationBase);
                return;
            }
            base.Merge(other);
        }
        public void Merge(PflegeStufeDefBO other)
        {
            base.Merge(other);
        }

        public override void Merge(DORRIVIK.Shared.Backend.RR.ResourceRepresentationBase rr)
        {
            // The base merge runs before the version check, so an unsupported representation has
            // already been applied by the base when the exception below is thrown.
            base.Merge(rr);

            if (rr is DORRIVIK.Shared.Backend.RR.V1_Level1.PflegeStufeRR) { Merge(rr as DORRIVIK.Shared.Backend.RR.V1_Level1.PflegeStufeRR); return; }
            if (rr is DORRIVIK.Shared.Backend.RR.V1_Level2.PflegeStufeRR) { Merge(rr as DORRIVIK.Shared.Backend.RR.V1_Level2.PflegeStufeRR); return; }

            throw new NotSupportedException("Can merge only PflegeStufeRR");
        }
        /// <summary>
        /// The version 1 representation carries a single MandID, which is stored as is in MandIDs;
        /// version 2 below carries MandIDs directly.
        /// </summary>
        public void Merge(DORRIVIK.Shared.Backend.RR.V1_Level1.PflegeStufeRR rr)
        {
            GlobalID = rr.GlobalID;
            this.ID = rr.ID;
            this.MandIDs = rr.MandID;
            this.Bezeichnung = rr.Bezeichnung;
            this.IsActive = rr.IsActive;
        }
        public void Merge(DORRIVIK.Shared.Backend.RR.V1_Level2.PflegeStufeRR rr)
        {
            GlobalID = rr.GlobalID;
            this.ID = rr.ID;
            this.MandIDs = rr.MandIDs;
            this.Bezeichnung = rr.Bezeichnung;
            this.IsActive = rr.IsActive;
        }
    }
}
