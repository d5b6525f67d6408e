/*
 * Holds one measure record for a BewohnerID as an entity that can be serialized, is mapped to
 * SQLite, and raises change notifications. Each property setter compares the incoming value with
 * the current one. Only when they differ does it store the value and raise OnPropertyChanged with
 * the property's name, so assigning an equal value again stays silent. Backend data arrives
 * through Merge: the general overload first runs the base merge, then narrows the representation
 * to FreiheitMassnahmeRR and passes it to the typed overload, which copies each field through the
 * setters. Copy and Clone reuse the base implementations and only narrow the returned type.
 */
using System;
using Zendanix.Belmerel.Shared;
using System.Runtime.Serialization;
using DORRIVIK.Shared.Backend.RR;
using SQLite;
using System.Diagnostics;
using DORRIVIK.Shared.Backend.RR.V1_Level1;

namespace DORRIVIK.Shared
{
    /// <summary>
    /// Entity with an int key taken from EDKMBOBase. DataContract and DataMember select the
    /// serialized members, and the SQLite attributes Indexed and MaxLength shape the table columns.
    /// </summary>
    [DataContract]
    [DebuggerDisplay("{GetType()} {MedikationDatum} - {PlaningType} - {MedikamentID} - {MedikamentBemerkung}")]
    public class FreiheitMassnahmeDefBO
      : EDKMBOBase<int>
    {

        /// <summary>
        /// Lets SQLite-net create instances, because its generic queries require a parameterless
        /// constructor. All fields start at their defaults, for example Von at
        /// default(DateTimeOffset) and every nullable reference at null.
        /// </summary>
        public FreiheitMassnahmeDefBO()
        { }

        /// <summary>
        /// Builds the object straight from a backend representation. The Merge override below runs
        /// here, so passing any type other than FreiheitMassnahmeRR makes construction throw
        /// NotSupportedException.
        /// </summary>
        public FreiheitMassnahmeDefBO(ResourceRepresentationBase rr)
        {
            Merge(rr);
        }

        private Guid? _reiterTypID;
        /// <summary>
        /// Nullable Guid reference marked with ReferenceFieldType.Reiter. The detail wrapper
        /// resolves the same kind of Guid against ReiterTypCache by GlobalID.
        /// </summary>
        [DataMember, ReferenceField(ReferenceFieldType.Reiter)]
        public Guid? ReiterTypID
        {
            get { return _reiterTypID; }
            set
            {
                // Comparing before storing keeps the notification from firing when an equal value
                // is assigned. Guid? equality treats two nulls as equal, so setting null over null
                // is silent too.
                if (ReiterTypID == value)
                    return;
                _reiterTypID = value;
                OnPropertyChanged("ReiterTypID");
            }
        }

        private Int32 _bewohnerID;
        /// <summary>
        /// Indexed in SQLite so records can be filtered by this ID without a full table scan. It is
        /// non-nullable, so a new object holds 0 until it is set.
        /// </summary>
        [DataMember, Indexed]
        public Int32 BewohnerID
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
        private Int32? _nr;
        [DataMember]
        public Int32? Nr
        {
            get { return _nr; }
            set
            {
                if (Nr == value)
                    return;
                _nr = value;
                OnPropertyChanged("Nr");
            }
        }
        /// <summary>
        /// Non-nullable start date. Merge maps a missing backend value to DateTimeOffset.MinValue,
        /// so a record merged without a start carries MinValue here instead of null.
        /// </summary>
        private DateTimeOffset _von;
        [DataMember]
        public DateTimeOffset Von
        {
            get { return _von; }
            set
            {
                if (Von == value)
                    return;
                _von = value;
                OnPropertyChanged("Von");
            }
        }
        /// <summary>
        /// Nullable end date, kept null when the backend sends none, unlike Von.
        /// </summary>
        private DateTimeOffset? _bis;
        [DataMember]
        public DateTimeOffset? Bis
        {
            get { return _bis; }
            set
            {
                if (Bis == value)
                    return;
                _bis = value;
                OnPropertyChanged("Bis");
            }
        }
        private DateTimeOffset? _uberprufungDatum;
        [DataMember]
        public DateTimeOffset? UberprufungDatum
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

        /// <summary>
        /// Each single lookup reference below is an int? into the lookup list named in its
        /// ReferenceField attribute, paired with a free-text remark of at most 250 characters.
        /// </summary>
        private int? _einschrGrundID;
        [DataMember, ReferenceField(LookUpTypeEnum.EmGrund)]
        public int? EinschrGrundID
        {
            get { return _einschrGrundID; }
            set
            {
                if (EinschrGrundID == value)
                    return;
                _einschrGrundID = value;
                OnPropertyChanged("EinschrGrundID");
            }
        }
        private string _einschrGrundBemerkung;
        /// <summary>
        /// MaxLength only sets the SQLite column size. The setter itself neither trims nor checks
        /// the length.
        /// </summary>
        [DataMember, MaxLength(250)]
        public string EinschrGrundBemerkung
        {
            get { return _einschrGrundBemerkung; }
            set
            {
                // String == compares contents ordinally, so assigning an equal but distinct string
                // instance raises no notification. Null and the empty string count as different
                // values and do notify.
                if (EinschrGrundBemerkung == value)
                    return;
                _einschrGrundBemerkung = value;
                OnPropertyChanged("EinschrGrundBemerkung");
            }
        }

        private int? _einschrArtID;
        [DataMember, ReferenceField(LookUpTypeEnum.EmArt)]
        public int? EinschrArtID
        {
            get { return _einschrArtID; }
            set
            {
                if (EinschrArtID == value)
                    return;
                _einschrArtID = value;
                OnPropertyChanged("EinschrArtID");
            }
        }
        private string _einschrArtBemerkung;
        [DataMember, MaxLength(250)]
        public string EinschrArtBemerkung
        {
            get { return _einschrArtBemerkung; }
            set
            {
                if (EinschrArtBemerkung == value)
                    return;
                _einschrArtBemerkung = value;
                OnPropertyChanged("EinschrArtBemerkung");
            }
        }

        private int? _einschrEinwillID;
        [DataMember, ReferenceField(LookUpTypeEnum.EmEinwill)]
        public int? EinschrEinwillID
        {
            get { return _einschrEinwillID; }
            set
            {
                if (EinschrEinwillID == value)
                    return;
                _einschrEinwillID = value;
                OnPropertyChanged("EinschrEinwillID");
            }
        }
        private string _einschrEinwillBemerkung;
        [DataMember, MaxLength(250)]
        public string EinschrEinwillBemerkung
        {
            get { return _einschrEinwillBemerkung; }
            set
            {
                if (EinschrEinwillBemerkung == value)
                    return;
                _einschrEinwillBemerkung = value;
                OnPropertyChanged("EinschrEinwillBemerkung");
            }
        }

        private int? _einschrEinwillOrtID;
        [DataMember, ReferenceField(LookUpTypeEnum.EmEinwillOrt)]
        public int? EinschrEinwillOrtID
        {
            get { return _einschrEinwillOrtID; }
            set
            {
                if (EinschrEinwillOrtID == value)
                    return;
                _einschrEinwillOrtID = value;
                OnPropertyChanged("EinschrEinwillOrtID");
            }
        }
        private string _einschrEinwillOrtBemerkung;
        [DataMember, MaxLength(250)]
        public string EinschrEinwillOrtBemerkung
        {
            get { return _einschrEinwillOrtBemerkung; }
            set
            {
                if (EinschrEinwillOrtBemerkung == value)
                    return;
                _einschrEinwillOrtBemerkung = value;
                OnPropertyChanged("EinschrEinwillOrtBemerkung");
            }
        }

        private string _verhaltenIDs;
        /// <summary>
        /// Unlike the single-ID references, these four categories keep their lookup references in
        /// one string of up to 10000 characters. This class stores the text as given and never
        /// parses it.
        /// </summary>
        [DataMember, MaxLength(10000), ReferenceField(LookUpTypeEnum.EmVerhalt)]
        public string VerhaltenIDs
        {
            get { return _verhaltenIDs; }
            set
            {
                if (VerhaltenIDs == value)
                    return;
                _verhaltenIDs = value;
                OnPropertyChanged("VerhaltenIDs");
            }
        }
        private string _verhaltenBemerkung;
        [DataMember, MaxLength(250)]
        public string VerhaltenBemerkung
        {
            get { return _verhaltenBemerkung; }
            set
            {
                if (VerhaltenBemerkung == value)
                    return;
                _verhaltenBemerkung = value;
                OnPropertyChanged("VerhaltenBemerkung");
            }
        }

        private string _ursacheIDs;
        [DataMember, MaxLength(10000), ReferenceField(LookUpTypeEnum.EmUrsache)]
        public string UrsacheIDs
        {
            get { return _ursacheIDs; }
            set
            {
                if (UrsacheIDs == value)
                    return;
                _ursacheIDs = value;
                OnPropertyChanged("UrsacheIDs");
            }
        }
        private string _ursacheBemerkung;
        [DataMember, MaxLength(250)]
        public string UrsacheBemerkung
        {
            get { return _ursacheBemerkung; }
            set
            {
                if (UrsacheBemerkung == value)
                    return;
                _ursacheBemerkung = value;
                OnPropertyChanged("UrsacheBemerkung");
            }
        }

        private string _alternativeIDs;
        [DataMember, MaxLength(10000), ReferenceField(LookUpTypeEnum.EmAlternative)]
        public string AlternativeIDs
        {
            get { return _alternativeIDs; }
            set
            {
                if (AlternativeIDs == value)
                    return;
                _alternativeIDs = value;
                OnPropertyChanged("AlternativeIDs");
            }
        }
        private string _alternativeBemerkung;
        [DataMember, MaxLength(250)]
        public string AlternativeBemerkung
        {
            get { return _alternativeBemerkung; }
            set
            {
                if (AlternativeBemerkung == value)
                    return;
                _alternativeBemerkung = value;
                OnPropertyChanged("AlternativeBemerkung");
            }
        }

        private string _beglMassnagmeIDs;
        [DataMember, MaxLength(10000), ReferenceField(LookUpTypeEnum.EmBeglMassname)]
        public string BeglMassnahmeIDs
        {
            get { return _beglMassnagmeIDs; }
            set
            {
                if (BeglMassnahmeIDs == value)
                    return;
                _beglMassnagmeIDs = value;
                // The notification uses the property name rather than the backing field's name,
                // because listeners identify the changed member by that string.
                OnPropertyChanged("BeglMassnahmeIDs");
            }
        }
        private string _beglMassnahmeBemerkung;
        [DataMember, MaxLength(250)]
        public string BeglMassnahmeBemerkung
        {
            get { return _beglMassnahmeBemerkung; }
            set
            {
                if (BeglMassnahmeBemerkung == value)
                    return;
                _beglMassnahmeBemerkung = value;
                OnPropertyChanged("BeglMassnahmeBemerkung");
            }
        }

        /// <summary>
        /// Six numbered Unterschrift slots follow. Each is an int? into the EmUnterschrift lookup
        /// plus a name of up to 250 characters, and Merge fills all six pairs from the matching
        /// backend fields.
        /// </summary>
        private int? _einschrUnterschrift1ID;
        [DataMember, ReferenceField(LookUpTypeEnum.EmUnterschrift)]
        public int? EinschrUnterschrift1ID
        {
            get { return _einschrUnterschrift1ID; }
            set
            {
                if (EinschrUnterschrift1ID == value)
                    return;
                _einschrUnterschrift1ID = value;
                OnPropertyChanged("EinschrUnterschrift1ID");
            }
        }

        private string _einschrUnterschrift1Name;
        [DataMember, MaxLength(250)]
        public string EinschrUnterschrift1Name
        {
            get { return _einschrUnterschrift1Name; }
            set
            {
                if (EinschrUnterschrift1Name == value)
                    return;
                _einschrUnterschrift1Name = value;
                OnPropertyChanged("EinschrUnterschrift1Name");
            }
        }

        private int? _einschrUnterschrift2ID;
        [DataMember, ReferenceField(LookUpTypeEnum.EmUnterschrift)]
        public int? EinschrUnterschrift2ID
        {
            get { return _einschrUnterschrift2ID; }
            set
            {
                if (EinschrUnterschrift2ID == value)
                    return;
                _einschrUnterschrift2ID = value;
                OnPropertyChanged("EinschrUnterschrift2ID");
            }
        }
        private string _einschrUnterschrift2Name;
        [DataMember, MaxLength(250)]
        public string EinschrUnterschrift2Name
        {
            get { return _einschrUnterschrift2Name; }
            set
            {
                if (EinschrUnterschrift2Name == value)
                    return;
                _einschrUnterschrift2Name = value;
                OnPropertyChanged("EinschrUnterschrift2Name");
            }
        }

        private int? _einschrUnterschrift3ID;
        [DataMember, ReferenceField(LookUpTypeEnum.EmUnterschrift)]
        public int? EinschrUnterschrift3ID
        {
            get { return _einschrUnterschrift3ID; }
            set
            {
                if (EinschrUnterschrift3ID == value)
                    return;
                _einschrUnterschrift3ID = value;
                OnPropertyChanged("EinschrUnterschrift3ID");
            }
        }
        private string _einschrUnterschrift3Name;
        [DataMember, MaxLength(250)]
        public string EinschrUnterschrift3Name
        {
            get { return _einschrUnterschrift3Name; }
            set
            {
                if (EinschrUnterschrift3Name == value)
                    return;
                _einschrUnterschrift3Name = value;
                OnPropertyChanged("EinschrUnterschrift3Name");
            }
        }

        private int? _einschrUnterschrift4ID;
        [DataMember, ReferenceField(LookUpTypeEnum.EmUnterschrift)]
        public int? EinschrUnterschrift4ID
        {
            get { return _einschrUnterschrift4ID; }
            set
            {
                if (EinschrUnterschrift4ID == value)
                    return;
                _einschrUnterschrift4ID = value;
                OnPropertyChanged("EinschrUnterschrift4ID");
            }
        }
        private string _einschrUnterschrift4Name;
        [DataMember, MaxLength(250)]
        public string EinschrUnterschrift4Name
        {
            get { return _einschrUnterschrift4Name; }
            set
            {
                if (EinschrUnterschrift4Name == value)
                    return;
                _einschrUnterschrift4Name = value;
                OnPropertyChanged("EinschrUnterschrift4Name");
            }
        }

        private int? _einschrUnterschrift5ID;
        [DataMember, ReferenceField(LookUpTypeEnum.EmUnterschrift)]
        public int? EinschrUnterschrift5ID
        {
            get { return _einschrUnterschrift5ID; }
            set
            {
                if (EinschrUnterschrift5ID == value)
                    return;
                _einschrUnterschrift5ID = value;
                OnPropertyChanged("EinschrUnterschrift5ID");
            }
        }
        private string _einschrUnterschrift5Name;
        [DataMember, MaxLength(250)]
        public string EinschrUnterschrift5Name
        {
            get { return _einschrUnterschrift5Name; }
            set
            {
                if (EinschrUnterschrift5Name == value)
                    return;
                _einschrUnterschrift5Name = value;
                OnPropertyChanged("EinschrUnterschrift5Name");
            }
        }

        private int? _einschrUnterschrift6ID;
        [DataMember, ReferenceField(LookUpTypeEnum.EmUnterschrift)]
        public int? EinschrUnterschrift6ID
        {
            get { return _einschrUnterschrift6ID; }
            set
            {
                if (EinschrUnterschrift6ID == value)
                    return;
                _einschrUnterschrift6ID = value;
                OnPropertyChanged("EinschrUnterschrift6ID");
            }
        }
        private string _einschrUnterschrift6Name;
        [DataMember, MaxLength(250)]
        public string EinschrUnterschrift6Name
        {
            get { return _einschrUnterschrift6Name; }
            set
            {
                if (EinschrUnterschrift6Name == value)
                    return;
                _einschrUnterschrift6Name = value;
                OnPropertyChanged("EinschrUnterschrift6Name");
            }
        }

        /// <summary>
        /// VorzeitigDatum, VorzeitigID and VorzeitigBemerkung are merged together. VorzeitigID is
        /// marked as a Mitarbeiter reference, not a lookup list.
        /// </summary>
        private DateTimeOffset? _vorzeitigDatum;
        [DataMember]
        public DateTimeOffset? VorzeitigDatum
        {
            get { return _vorzeitigDatum; }
            set
            {
                if (VorzeitigDatum == value)
                    return;
                _vorzeitigDatum = value;
                OnPropertyChanged("VorzeitigDatum");
            }
        }

        private int? _vorzeitigID;
        [DataMember, ReferenceField(ReferenceFieldType.Mitarbeiter)]
        public int? VorzeitigID
        {
            get { return _vorzeitigID; }
            set
            {
                if (VorzeitigID == value)
                    return;
                _vorzeitigID = value;
                OnPropertyChanged("VorzeitigID");
            }
        }
        private string _vorzeitigBemerkung;
        [DataMember]
        public string VorzeitigBemerkung
        {
            get { return _vorzeitigBemerkung; }
            set
            {
                if (VorzeitigBemerkung == value)
                    return;
                _vorzeitigBemerkung = value;
                OnPropertyChanged("VorzeitigBemerkung");
            }
        }

        /// <summary>
        /// Hides the base Copy with a typed result, and the cast throws InvalidCastException if the
        /// base returns an object of another type. A call made through an EDKMBOBase&lt;int&gt;
        /// reference binds to the base method instead, because new does not override.
        /// </summary>
        public new FreiheitMassnahmeDefBO Copy()
        {
            return (FreiheitMassnahmeDefBO)base.Copy();
        }

        /// <summary>
        /// Same typed wrapper as Copy, applied to the base Clone; the same cast rule and the same
        /// binding through base references apply.
        /// </summary>
        public new FreiheitMassnahmeDefBO Clone()
        {
            return (FreiheitMassnahmeDefBO)base.Clone();
        }

        /// <summary>
        /// Delegates entirely to the base merge. Unlike Merge(FreiheitMassnahmeRR), none of the
        /// fields declared in this class is copied here.
        /// </summary>
        public void Merge(FreiheitMassnahmeDefBO other)
        {
            base.Merge(other);
        }

        /// <summary>
        /// Entry point for backend data, also used by the constructor that takes rr.
        /// </summary>
        public override void Merge(ResourceRepresentationBase rr)
        {
            // The base merge runs before the type check. When the check fails, the base part has
            // already been applied and only then is NotSupportedException thrown.
            base.Merge(rr);

            // Overload resolution picks Merge(FreiheitMassnahmeRR) for tmp because it is more
            // specific than this method's parameter type, so the call below does not recurse.
            var tmp = rr as FreiheitMassnahmeRR;
            if (tmp != null)
                Merge(tmp);
            else
                throw new NotSupportedException("Can merge only FreiheitMassnahmeRR");
        }

        /// <summary>
        /// Copies every backend field onto this object through the property setters, so only values
        /// that actually change raise notifications. rr must not be null: the first member access,
        /// rr.ID, would throw NullReferenceException.
        /// </summary>
        public void Merge(FreiheitMassnahmeRR rr)
        {
            // Base members ID and GlobalID are set first, together with this class's own fields.
            // IsActive and LoschBemerkung follow at the end.
            ID = rr.ID;
            GlobalID = rr.GlobalID;
            BewohnerID = rr.BewohnerID;

            ReiterTypID = rr.ReiterTypID;
            Nr = rr.Nr;
            // Von is non-nullable here while the backend value is nullable. For example, rr.Von =
            // null gives Von = DateTimeOffset.MinValue, and if Von already held MinValue no
            // notification is raised.
            Von = rr.Von.HasValue ? rr.Von.Value : DateTimeOffset.MinValue;
            // Bis and UberprufungDatum are nullable on both sides and are copied as they are, null
            // included.
            Bis = rr.Bis;
            UberprufungDatum = rr.UberprufungDatum;

            // Each lookup ID is copied together with its remark. A null ID from the backend clears
            // the local value.
            EinschrGrundID = rr.EinschrGrundID;
            EinschrGrundBemerkung = rr.EinschrGrundBemerkung;

            EinschrArtID = rr.EinschrArtID;
            EinschrArtBemerkung = rr.EinschrArtBemerkung;

            EinschrEinwillID = rr.EinschrEinwillID;
            EinschrEinwillBemerkung = rr.EinschrEinwillBemerkung;

            EinschrEinwillOrtID = rr.EinschrEinwillOrtID;
            EinschrEinwillOrtBemerkung = rr.EinschrEinwillOrtBemerkung;

            // The multi-ID strings are taken over verbatim, with no parsing and no check against
            // the 10000-character column size.
            VerhaltenIDs = rr.VerhaltenIDs;
            VerhaltenBemerkung = rr.VerhaltenBemerkung;

            UrsacheIDs = rr.UrsacheIDs;
            UrsacheBemerkung = rr.UrsacheBemerkung;

            AlternativeIDs = rr.AlternativeIDs;
            AlternativeBemerkung = rr.AlternativeBemerkung;

            BeglMassnahmeIDs = rr.BeglMassnahmeIDs;
            BeglMassnahmeBemerkung = rr.BeglMassnahmeBemerkung;

            // All six Unterschrift slots are overwritten, so a slot the backend leaves null is
            // cleared here too.
            EinschrUnterschrift1ID = rr.EinschrUnterschrift1ID;
            EinschrUnterschrift1Name = rr.EinschrUnterschrift1Name;

            EinschrUnterschrift2ID = rr.EinschrUnterschrift2ID;
            EinschrUnterschrift2Name = rr.EinschrUnterschrift2Name;

            EinschrUnterschrift3ID = rr.EinschrUnterschrift3ID;
            EinschrUnterschrift3Name = rr.EinschrUnterschrift3Name;

            EinschrUnterschrift4ID = rr.EinschrUnterschrift4ID;
            EinschrUnterschrift4Name = rr.EinschrUnterschrift4Name;

            EinschrUnterschrift5ID = rr.EinschrUnterschrift5ID;
            EinschrUnterschrift5Name = rr.EinschrUnterschrift5Name;

            EinschrUnterschrift6ID = rr.EinschrUnterschrift6ID;
            EinschrUnterschrift6Name = rr.EinschrUnterschrift6Name;

            VorzeitigBemerkung = rr.VorzeitigBemerkung;
            VorzeitigDatum = rr.VorzeitigDatum;
            VorzeitigID = rr.VorzeitigID;

            // IsActive and LoschBemerkung belong to the base class and are copied last, after
            // every measure field.
            IsActive = rr.IsActive;
            LoschBemerkung = rr.LoschBemerkung;
        }
    }
}
