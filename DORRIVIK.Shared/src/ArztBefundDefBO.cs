/*
 * Holds one finding record as a serializable business object whose nullable fields stand for
 * values that were not entered. Every property setter compares the new value with the current one,
 * returns early when they are equal, and otherwise stores it and raises OnPropertyChanged with the
 * property's name, so listeners only hear of real changes. Data comes in through the Merge
 * overloads: a general object is routed to the resource-representation path, which runs the base
 * merge and then accepts only ArztBefundRR, copying each field through these setters. Copy and
 * Clone return this type by casting the base class results.
 */
using System;
using Zendanix.Belmerel.Shared;
using System.Runtime.Serialization;
using System.Diagnostics;
using DORRIVIK.Shared.Backend.RR;
using DORRIVIK.Shared.Backend.RR.V1_Level1;
using SQLite;

namespace DORRIVIK.Shared
{
    /// <summary>
    /// Enthält die Definition des ArztBefund
    /// </summary>
    [DataContract]
    [DebuggerDisplay("{GetType()} {ArztBefundDatum} - {BefundBemerkung}")]
    public class ArztBefundDefBO : EDKMBOBase<int>
    {
        #region Private Variables

        /// <summary>
        /// Backing fields for the properties below; reading and writing through the properties, not
        /// these fields, is what raises change notifications.
        /// </summary>
        private Guid? _reiterTypID;
        private int _bewohnerID;
        private DateTimeOffset _arztBefundDatum;
        private int? _fachPersonID;
        public int? _arztKontaktID;
        private string _arztKontaktBemerkung;
        private bool _eintritt;
        private bool _relevant;
        private int? _befundID;
        private string _befundBemerkung;
        private int? _diagnoseKategorieID;
        private string _diagnoseKategorieBemerkung;
        private int? _unterDiagnoseKategorieID;
        public string _unterDiagnoseKategorieBemerkung;
        private int? _behandlungID;
        private string _behandlungBemerkung;
        private string _notiz;
        private DateTimeOffset? _abgesetztDatum;
        public int? _abgesetztID;
        private string _abgesetztBemerkung;
        private decimal? _MMS;
        #endregion

        #region Constructors
        /// <summary>
        /// Erstellt eine neue Instanz
        /// </summary>
        public ArztBefundDefBO()
            : base()
        {
        }


        /// <summary>
        /// Erstellt eine neue Instanz auf basis von einem ResourceRepresentation
        /// </summary>
        public ArztBefundDefBO(ResourceRepresentationBase rr)
            : base()
        {
            // Resolves to the overridden Merge(ResourceRepresentationBase), so building from
            // anything other than an ArztBefundRR throws NotSupportedException after the base
            // merge has already run.
            Merge(rr);
        }
        #endregion

        #region Public Properties

        #region Reiter

        /// <summary>
        /// Gets or Sets the Reiter ID
        /// </summary>
        [DataMember]
        [ReferenceField(ReferenceFieldType.Reiter)]
        public Guid? ReiterTypID
        {
            get { return _reiterTypID; }
            set
            {
                // Comparing through the getter makes a repeated assignment a no-op; for Guid? two
                // nulls count as equal, so setting null over null raises nothing.
                if (ReiterTypID == value)
                    return;

                _reiterTypID = value;
                OnPropertyChanged("ReiterTypID");
            }
        }
        #endregion

        #region Identität

        /// <summary>
        /// Gets or sets Bewohner Id
        /// </summary>
        [DataMember]
        [Indexed]
        public int BewohnerID
        {
            // Marked Indexed so the SQLite table built from this type gets an index on this
            // column.
            get { return _bewohnerID; }
            set
            {
                if (BewohnerID == value)
                    return;

                _bewohnerID = value;
                OnPropertyChanged("BewohnerID");
            }
        }
        #endregion

        #region ArztBefundDatum

        /// <summary>
        /// Gets or sets Erfassungszeitpunkt
        /// </summary>
        [DataMember]
        public DateTimeOffset ArztBefundDatum
        {
            get { return _arztBefundDatum; }
            set
            {
                // DateTimeOffset equality compares the UTC instant, so 10:00+01:00 over a stored
                // 09:00+00:00 is seen as unchanged; the setter returns and the stored offset stays
                // +00:00.
                if (ArztBefundDatum == value)
                    return;

                _arztBefundDatum = value;
                OnPropertyChanged("ArztBefundDatum");
            }
        }
        #endregion

        #region FachPerson

        /// <summary>
        /// Gets or sets FachPerson ID
        /// </summary>
        [DataMember]
        [ReferenceField(ReferenceFieldType.FachPerson)]
        public int? FachPersonID
        {
            get
            {
                return _fachPersonID;
            }
            set
            {
                // Lifted nullable comparison: null == null is true and null == 5 is false, so
                // clearing a set value or setting a cleared one both notify.
                if (FachPersonID == value)
                    return;
                _fachPersonID = value;
                OnPropertyChanged("FachPersonID");
            }
        }

        #endregion        

        #region ArztKontakt

        /// <summary>
        /// Gets or sets ArztKontakt ID
        /// </summary>
        [DataMember]
        [ReferenceField(LookUpTypeEnum.ArztKontakt)]
        public int? ArztKontaktID
        {
            // The LookUpTypeEnum constructor of ReferenceFieldAttribute sets ReferenceType to
            // LookUp and records ArztKontakt as the lookup type.
            get { return _arztKontaktID; }
            set
            {
                if (ArztKontaktID == value)
                    return;

                _arztKontaktID = value;
                OnPropertyChanged("ArztKontaktID");
            }
        }

        /// <summary>
        /// Gets or sets ArztKontakt Bemerkung
        /// </summary>
        [DataMember]
        public string ArztKontaktBemerkung
        {
            get { return _arztKontaktBemerkung; }
            set
            {
                // String == compares ordinally and treats null and "" as different, so replacing
                // null with "" raises a notification.
                if (ArztKontaktBemerkung == value)
                    return;

                _arztKontaktBemerkung = value;
                OnPropertyChanged("ArztKontaktBemerkung");
            }
        }
        #endregion

        #region Eintritt

        /// <summary>
        /// Gets or sets boolean Eintritt
        /// </summary>
        [DataMember]
        public bool Eintritt
        {
            get { return _eintritt; }
            set
            {
                if (Eintritt == value)
                    return;

                _eintritt = value;
                OnPropertyChanged("Eintritt");
            }
        }
        #endregion

        #region Relevant

        /// <summary>
        /// Gets or sets boolean Relevant
        /// </summary>
        [DataMember]
        public bool Relevant
        {
            get { return _relevant; }
            set
            {
                if (Relevant == value)
                    return;

                _relevant = value;
                OnPropertyChanged("Relevant");
            }
        }
        #endregion

        #region Befund

        /// <summary>
        /// Gets or sets Befund ID
        /// </summary>
        [DataMember]
        [ReferenceField(LookUpTypeEnum.Befund)]
        public int? BefundID
        {
            get { return _befundID; }
            set
            {
                if (BefundID == value)
                    return;

                _befundID = value;
                OnPropertyChanged("BefundID");
            }
        }

        /// <summary>
        /// Gets or sets Befund Bemerkung
        /// </summary>
        [DataMember]
        public string BefundBemerkung
        {
            get { return _befundBemerkung; }
            set
            {
                if (BefundBemerkung == value)
                    return;

                _befundBemerkung = value;
                OnPropertyChanged("BefundBemerkung");
            }
        }
        #endregion

        #region Diagnose

        /// <summary>
        /// Gets or sets DiagnoseKategorie ID
        /// </summary>
        [DataMember]
        [ReferenceField(LookUpTypeEnum.ArztDiag)]
        public int? DiagnoseKategorieID
        {
            // Both diagnosis levels carry the same ArztDiag lookup type, so they draw their ID
            // from the same lookup list.
            get { return _diagnoseKategorieID; }
            set
            {
                if (DiagnoseKategorieID == value)
                    return;

                _diagnoseKategorieID = value;
                OnPropertyChanged("DiagnoseKategorieID");
            }
        }

        /// <summary>
        /// Gets or sets DiagnoseKategorie Bemerkung
        /// </summary>
        [DataMember]
        public string DiagnoseKategorieBemerkung
        {
            get { return _diagnoseKategorieBemerkung; }
            set
            {
                if (DiagnoseKategorieBemerkung == value)
                    return;

                _diagnoseKategorieBemerkung = value;
                OnPropertyChanged("DiagnoseKategorieBemerkung");
            }
        }

        /// <summary>
        /// Gets or sets UnterDiagnoseKategorie ID
        /// </summary>
        [DataMember]
        [ReferenceField(LookUpTypeEnum.ArztDiag)]
        public int? UnterDiagnoseKategorieID
        {
            get { return _unterDiagnoseKategorieID; }
            set
            {
                if (UnterDiagnoseKategorieID == value)
                    return;

                _unterDiagnoseKategorieID = value;
                OnPropertyChanged("UnterDiagnoseKategorieID");
            }
        }

        /// <summary>
        /// Gets or sets UnterDiagnoseKategorie Bemerkung
        /// </summary>
        [DataMember]
        public string UnterDiagnoseKategorieBemerkung
        {
            get { return _unterDiagnoseKategorieBemerkung; }
            set
            {
                if (UnterDiagnoseKategorieBemerkung == value)
                    return;

                _unterDiagnoseKategorieBemerkung = value;
                OnPropertyChanged("UnterDiagnoseKategorieBemerkung");
            }
        }
        #endregion

        #region Behandlung     

        /// <summary>
        /// Gets or sets Behandlung ID
        /// </summary>
        [DataMember]
        [ReferenceField(LookUpTypeEnum.Behandlung)]
        public int? BehandlungID
        {
            get { return _behandlungID; }
            set
            {
                if (BehandlungID == value)
                    return;

                _behandlungID = value;
                OnPropertyChanged("BehandlungID");
            }
        }

        /// <summary>
        /// Gets or sets Behandlung Bemerkung
        /// </summary>
        [DataMember]
        public string BehandlungBemerkung
        {
            get { return _behandlungBemerkung; }
            set
            {
                if (BehandlungBemerkung == value)
                    return;

                _behandlungBemerkung = value;
                OnPropertyChanged("BehandlungBemerkung");
            }
        }
        #endregion

        #region Notiz

        /// <summary>
        /// Gets or sets Notiz
        /// </summary>
        [DataMember]
        public string Notiz
        {
            get { return _notiz; }
            set
            {
                if (Notiz == value)
                    return;

                _notiz = value;
                OnPropertyChanged("Notiz");
            }
        }
        #endregion

        #region Abgesetzt

        /// <summary>
        /// Gets or sets Abgesetzt ist nicht mehr Aktiv DateAndTime
        /// </summary>
        [DataMember]
        public DateTimeOffset? AbgesetztDatum
        {
            get { return _abgesetztDatum; }
            set
            {
                // Nullable DateTimeOffset: null versus a date is a change, and two dates are
                // compared by instant, as for ArztBefundDatum.
                if (AbgesetztDatum == value)
                    return;

                _abgesetztDatum = value;
                OnPropertyChanged("AbgesetztDatum");
            }
        }

        /// <summary>
        /// Gets or sets Abgesetzt ID
        /// </summary>
        [DataMember]
        [ReferenceField(ReferenceFieldType.Mitarbeiter)]
        public int? AbgesetztID
        {
            // Tagged with the ReferenceFieldType constructor, which leaves LookUpType null, unlike
            // the lookup-backed IDs above.
            get { return _abgesetztID; }
            set
            {
                if (AbgesetztID == value)
                    return;

                _abgesetztID = value;
                OnPropertyChanged("AbgesetztID");
            }
        }

        /// <summary>
        /// Gets or sets Abgesetzt Bemerkung
        /// </summary>
        [DataMember]
        public string AbgesetztBemerkung
        {
            get { return _abgesetztBemerkung; }
            set
            {
                if (AbgesetztBemerkung == value)
                    return;

                _abgesetztBemerkung = value;
                OnPropertyChanged("AbgesetztBemerkung");
            }
        }
        #endregion

        #region MMS

        /// <summary>
        /// Gets or sets MMS
        /// </summary>
        [DataMember]
        public decimal? MMS
        {
            get { return _MMS; }
            set
            {
                // Decimal equality ignores scale, so setting 1.00m over 1.0m counts as no change
                // and the stored value keeps scale 1.
                if (MMS == value)
                    return;
                _MMS = value;
                OnPropertyChanged("MMS");
            }
        }
        #endregion

        #endregion

        /// <summary>
        /// Hides the base Copy with a typed result; a caller holding a base-typed reference still
        /// gets the base method. The cast throws InvalidCastException if the base returns an object
        /// that is not an ArztBefundDefBO.
        /// </summary>
        public new ArztBefundDefBO Copy()
        {
            return (ArztBefundDefBO)base.Copy();
        }

        /// <summary>
        /// Same pattern as Copy: typed access to the base Clone result, with the same cast
        /// requirement.
        /// </summary>
        public new ArztBefundDefBO Clone()
        {
            return (ArztBefundDefBO)base.Clone();
        }

        /// <summary>
        /// Routes a representation to the typed overload; because the argument is cast to
        /// ResourceRepresentationBase, the override below is chosen instead of recursing here. Any
        /// other object goes to the base merge.
        /// </summary>
        public override void Merge(object other)
        {
            if (other is ResourceRepresentationBase)
            {
                Merge(other as ResourceRepresentationBase);
                return;
            }
            base.Merge(other);
        }

        /// <summary>
        /// Adds no field copying of its own; merging from another ArztBefundDefBO is left entirely
        /// to the base class.
        /// </summary>
        public void Merge(ArztBefundDefBO other)
        {
            base.Merge(other);
        }

        public override void Merge(ResourceRepresentationBase rr)
        {
            // The base merge runs before the type check, so a wrong representation type has
            // already been partly merged when the exception is thrown.
            base.Merge(rr);

            if (rr is ArztBefundRR)
                Merge(rr as ArztBefundRR);
            else
                throw new NotSupportedException("Can merge only ArztBefundRR");
        }

        public void Merge(ArztBefundRR rr)
        {
            // Each field is assigned through its setter, so only values that differ from the
            // current ones raise a notification, one per property and in this order.
            GlobalID = rr.GlobalID;
            ID = rr.ID;
            BewohnerID = rr.BewohnerID;
            ReiterTypID = rr.ReiterTypID;
            ArztBefundDatum = rr.ArztBefundDatum;
            FachPersonID = rr.FachPersonID;
            ArztKontaktID = rr.ArztKontaktID;
            ArztKontaktBemerkung = rr.ArztKontaktBemerkung;
            Eintritt = rr.Eintritt;
            Relevant = rr.Relevant;
            BefundID = rr.BefundID;
            BefundBemerkung = rr.BefundBemerkung;
            DiagnoseKategorieID = rr.DiagnoseKategorieID;
            DiagnoseKategorieBemerkung = rr.DiagnoseKategorieBemerkung;
            UnterDiagnoseKategorieID = rr.UnterDiagnoseKategorieID;
            UnterDiagnoseKategorieBemerkung = rr.UnterDiagnoseKategorieBemerkung;
            BehandlungID = rr.BehandlungID;
            BehandlungBemerkung = rr.BehandlungBemerkung;
            Notiz = rr.Notiz;
            AbgesetztDatum = rr.AbgesetztDatum;
            AbgesetztID = rr.AbgesetztID;
            AbgesetztBemerkung = rr.AbgesetztBemerkung;
            MMS = rr.MMS;
            // IsActive and LoschBemerkung are not declared in this class; they are copied here
            // too, so a merge also carries over the active state and its deletion remark.
            IsActive = rr.IsActive;
            LoschBemerkung = rr.LoschBemerkung;
        }
    }

}
