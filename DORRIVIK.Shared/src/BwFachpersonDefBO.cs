/*
 * Holds one record tying a BewohnerID to a FachPersonID, with an optional FachpBezugID, a remark
 * and four boolean Info flags, and is marked for DataContract serialization and SQLite indexing.
 * Each setter raises PropertyChanged only when the value changes. Instances can be built from, or
 * updated with, a resource representation. Merge dispatches by runtime type, accepts only a
 * V1_Level1 BwFachpersonRR and copies its fields one by one.
 */
using System.Runtime.Serialization;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.Backend.RR;
using SQLite;

namespace DORRIVIK.Shared
{
    /// <summary>
    /// BwFachpersonBO class implementation of BoewohnerFachperson
    /// </summary>
    [DataContract]
    [System.Diagnostics.DebuggerDisplay ("{GetType()} Bewohner {BewohnerID}")]
    public class BwFachpersonDefBO : EDKMBOBase<int>
    {
        #region [ fields ] 
        /// <summary>
        /// Backing fields for the properties below; the properties, not these fields, carry the
        /// DataMember and index attributes.
        /// </summary>
        int _bewohnerID;
        int _fachPersonID;
        int? _fachpBezugID;
        string _bemerkung;
        bool _infoVerschlechtTag;
        bool _infoVerschlechtNacht;
        bool _infoSterbenTag;
        bool _infoSterbenNacht;
        #endregion

        #region BwFachperson
        public BwFachpersonDefBO()
        {
        }

        /// <summary>
        /// Resolves to the Merge(ResourceRepresentationBase) overload, so construction throws
        /// NotSupportedException unless rr is a BwFachpersonRR.
        /// </summary>
        public BwFachpersonDefBO(ResourceRepresentationBase rr)
        {
            this.Merge(rr);
        }
        #endregion

        #region DataFields
        /// <summary>
        /// Indexed asks SQLite-net to create an index on this column.
        /// </summary>
        [DataMember]
        [Indexed]
        public int BewohnerID
        {
            get
            {
                return this._bewohnerID;
            }
            set
            {
                if (this.BewohnerID == value) return;
                _bewohnerID = value;
                this.OnPropertyChanged("BewohnerID");
            }
        }

        /// <summary>
		/// Kreis der Fachpersonen 
		/// </summary>
		[DataMember]
        [Indexed]
        [ReferenceField(ReferenceFieldType.FachPerson)]
        public int FachPersonID
        {
            get
            {
                return this._fachPersonID;
            }
            set
            {
                if (this.FachPersonID == value) return;
                _fachPersonID = value;
                this.OnPropertyChanged("FachPersonID");
            }
        }

        /// <summary>
        /// Nullable: with the lifted comparison, null to null counts as no change, and null to a
        /// value counts as a change.
        /// </summary>
        [DataMember]
        [ReferenceField (LookUpTypeEnum.FachpBezug)]
        public int? FachpBezugID
        {
            get
            {
                return this._fachpBezugID;
            }
            set
            {
                if (this.FachpBezugID == value) return;
                _fachpBezugID = value;
                this.OnPropertyChanged("FachpBezugID");
            }
        }

        [DataMember]
        public string Bemerkung
        {
            get
            {
                return this._bemerkung;
            }
            set
            {
                if (this.Bemerkung == value) return;
                _bemerkung = value;
                this.OnPropertyChanged("Bemerkung");
            }
        }

        [DataMember]
        public bool InfoVerschlechtTag {
            get
            {
                return this._infoVerschlechtTag;
            }
            set
            {
                if (this.InfoVerschlechtTag == value) return;
                _infoVerschlechtTag = value;
                this.OnPropertyChanged("InfoVerschlechtTag");
            }
        }

        [DataMember]
        public bool InfoVerschlechtNacht
        {
            get
            {
                return this._infoVerschlechtNacht;
            }
            set
            {
                if (this.InfoVerschlechtNacht == value) return;
                _infoVerschlechtNacht = value;
                this.OnPropertyChanged("InfoVerschlechtNacht");
            }
        }

        [DataMember]
        public bool InfoSterbenTag
        {
            get
            {
                return this._infoSterbenTag;
            }
            set
            {
                if (this.InfoSterbenTag == value) return;
                _infoSterbenTag = value;
                this.OnPropertyChanged("InfoSterbenTag");
            }
        }

        [DataMember]
        public bool InfoSterbenNacht
        {
            get
            {
                return this._infoSterbenNacht;
            }
            set
            {
                if (this.InfoSterbenNacht == value) return;
                _infoSterbenNacht = value;
                this.OnPropertyChanged("InfoSterbenNacht");
            }
        }
    #endregion

    #region Object Implementation

    /// <summary>
    /// Hides the base Copy and Clone to return this type; the cast throws InvalidCastException if
    /// the base result is of another type.
    /// </summary>
    public new BwFachpersonDefBO Copy()
    {
        return (BwFachpersonDefBO)base.Copy();
    }

    public new BwFachpersonDefBO Clone()
    {
        return (BwFachpersonDefBO)base.Clone();
    }

    /// <summary>
    /// Entry point for untyped merges: resource representations go to the RR path, and anything
    /// else goes to the base merge.
    /// </summary>
    public override void Merge(object other)
    {
        if (other is ResourceRepresentationBase)
        {
            this.Merge(other as ResourceRepresentationBase);
            return;
        }

        base.Merge(other);
    }

    /// <summary>
    /// Passes straight to the base merge, skipping the RR type check in Merge(object).
    /// </summary>
    public void Merge(BwFachpersonDefBO other)
    {
        base.Merge(other);
    }

    /// <summary>
    /// The base merge runs first, so it has already been applied by the time an rr of another type
    /// is rejected with NotSupportedException below.
    /// </summary>
    public override void Merge(ResourceRepresentationBase rr)
    {
        base.Merge(rr);

        if (rr is DORRIVIK.Shared.Backend.RR.V1_Level1.BwFachpersonRR)
        {
            this.Merge(rr as DORRIVIK.Shared.Backend.RR.V1_Level1.BwFachpersonRR);
            return;
        }

        throw new System.NotSupportedException("Can merge only BwFachpersonRR");
    }

    /// <summary>
    /// Overwrites every listed field from rr, ID and GlobalID included. Because this class's
    /// setters compare first, only fields whose values differ raise PropertyChanged.
    /// </summary>
    public void Merge(Shared.Backend.RR.V1_Level1.BwFachpersonRR rr)
    {
        this.GlobalID = rr.GlobalID;
        this.ID = rr.ID;
        this.BewohnerID = rr.BewohnerID;
        this.FachPersonID = rr.FachPersonID;
        this.FachpBezugID = rr.FachpBezugID;
        this.Bemerkung = rr.Bemerkung;
        this.InfoVerschlechtTag = rr.InfoVerschlechtTag;
        this.InfoVerschlechtNacht = rr.InfoVerschlechtNacht;
        this.InfoSterbenTag = rr.InfoSterbenTag;
        this.InfoSterbenNacht = rr.InfoSterbenNacht;
        this.IsActive = rr.IsActive;
        this.LoschBemerkung = rr.LoschBemerkung;
    }


    #endregion
} }
