/*
 * Holds one set of vital-sign readings for the record identified by BewohnerID. Most measured
 * values sit beside a nullable ID whose ReferenceField attribute names a LookUpTypeEnum category,
 * and blood pressure pairs two values (systolic, diastolic) with one shared BlutdruckID. Each
 * property setter writes its field and raises OnPropertyChanged only when the new value differs
 * from the current one. Instances are filled from a VitalwerteRR through the Merge overloads,
 * which copy every value through these setters so listeners see each real change. Copy and Clone
 * narrow the base class results to this type.
 */
using System;
using System.Runtime.Serialization;
using SQLite;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.Backend.RR;
using System.Diagnostics;
using DORRIVIK.Shared.Backend;
using DORRIVIK.Shared.Backend.RR.V1_Level1;

namespace DORRIVIK.Shared
{
	[DataContract]
    [DebuggerDisplay("{GetType()} {KontaktDatum} - {Frage} - {Antwort}")]
    public class VitalwerteDefBO : EDKMBOBase<int>
    {
        #region Fields
        /// <summary>
        /// Backing fields for the properties below; in the nullable ones, null means the value is
        /// absent rather than zero.
        /// </summary>
        Guid? _reiterTypID;
        int _bewohnerID;
        DateTimeOffset _vitalwerteDatum;
        DateTimeOffset? _messungDatum;
        int? _puls;
        int? _pulsID;
        decimal? _temperatur;
        int? _temperaturID;
        /// <summary>
        /// Systolic and diastolic values are stored separately but share the single lookup ID in
        /// _blutdruckID.
        /// </summary>
        int? _blutdruckSys;
        int? _blutdruckDia;
        int? _blutdruckID;
        decimal? _blutzucker;
        int? _blutzuckerID;
        decimal? _gewicht;
        int? _gewichtID;
        decimal? _grosse;
        int? _grosseID;
        int? _atemFreq;
        int? _atemFreqID;
        decimal? _O2;
        int? _O2ID;
        decimal? _kniehohe;
        int? _kniehoheID;
        public decimal? _quickwert;
        int? _quickwertID;
        decimal? _customwert;
        int? _customwertID;
        #endregion //Fields

        #region Properties

        /// <summary>
        /// Unlike the measurement IDs, this reference is tagged with ReferenceFieldType.Reiter
        /// rather than a LookUpTypeEnum value, and it is a Guid, not an int.
        /// </summary>
        [DataMember]
        [ReferenceField(ReferenceFieldType.Reiter)]
        public Guid? ReiterTypID
        {
            get { return _reiterTypID; }
            set
            {
                // Comparing against the getter makes repeated sets of the same value silent; with
                // nullables, null to 0 counts as a change and raises the event, while null to null
                // raises nothing.
                if (ReiterTypID != value)
                {
                    _reiterTypID = value;
                    OnPropertyChanged("ReiterTypID");
                }
            }
        }

        /// <summary>
        /// The SQLite Indexed attribute creates an index on this column, so queries filtered by
        /// BewohnerID avoid a full table scan.
        /// </summary>
        [DataMember]
        [Indexed]
        public int BewohnerID
        {
            get { return _bewohnerID; }
            set
            {
                if (BewohnerID != value)
                {
                    _bewohnerID = value;
                    OnPropertyChanged("BewohnerID");
                }
            }
        }

        /// <summary>
        /// Non-nullable, so a record that never had it set holds default(DateTimeOffset), which is
        /// DateTimeOffset.MinValue, whereas MessungDatum can be genuinely absent.
        /// </summary>
        [DataMember]
        public DateTimeOffset VitalwerteDatum
        {
            get { return _vitalwerteDatum; }
            set
            {
                // DateTimeOffset equality compares the UTC instant, so 10:00+01:00 replacing
                // 09:00+00:00 counts as equal: no event is raised and the old offset is kept.
                if (VitalwerteDatum != value)
                {
                    _vitalwerteDatum = value;
                    OnPropertyChanged("VitalwerteDatum");
                }
            }
        }

        [DataMember]
        public DateTimeOffset? MessungDatum
        {
            get { return _messungDatum; }
            set
            {
                if (MessungDatum != value)
                {
                    _messungDatum = value;
                    OnPropertyChanged("MessungDatum");
                }
            }
        }

        [DataMember]
        public int? Puls
        {
            get { return _puls; }
            set
            {
                if (Puls != value)
                {
                    _puls = value;
                    OnPropertyChanged("Puls");
                }
            }
        }

        /// <summary>
        /// Lookup ID paired with Puls; the ReferenceField attribute ties it to the
        /// LookUpTypeEnum.Puls category.
        /// </summary>
        [DataMember]
        [ReferenceField(LookUpTypeEnum.Puls)]
        public int? PulsID
        {
            get { return _pulsID; }
            set
            {
                if (PulsID != value)
                {
                    _pulsID = value;
                    OnPropertyChanged("PulsID");
                }
            }
        }

        [DataMember]
        public decimal? Temperatur
        {
            get { return _temperatur; }
            set
            {
                // Decimal equality ignores scale, so setting 36.50 over 36.5 counts as no change:
                // the event is skipped and the stored value keeps its original scale.
                if (Temperatur != value)
                {
                    _temperatur = value;
                    OnPropertyChanged("Temperatur");
                }
            }
        }

        [DataMember]
        [ReferenceField(LookUpTypeEnum.Temperatur)]
        public int? TemperaturID
        {
            get { return _temperaturID; }
            set
            {
                if (TemperaturID != value)
                {
                    _temperaturID = value;
                    OnPropertyChanged("TemperaturID");
                }
            }
        }

        [DataMember]
        public int? BlutdruckSys
        {
            get { return _blutdruckSys; }
            set
            {
                if (BlutdruckSys != value)
                {
                    _blutdruckSys = value;
                    OnPropertyChanged("BlutdruckSys");
                }
            }
        }

        [DataMember]
        public int? BlutdruckDia
        {
            get { return _blutdruckDia; }
            set
            {
                if (BlutdruckDia != value)
                {
                    _blutdruckDia = value;
                    OnPropertyChanged("BlutdruckDia");
                }
            }
        }

        [DataMember]
        [ReferenceField(LookUpTypeEnum.Blutdruck)]
        public int? BlutdruckID
        {
            get { return _blutdruckID; }
            set
            {
                if (BlutdruckID != value)
                {
                    _blutdruckID = value;
                    OnPropertyChanged("BlutdruckID");
                }
            }
        }

        /// <summary>
        /// Decimal like the other non-integer readings; the same scale rule applies here, as it
        /// does to Gewicht, Grosse, O2, Kniehohe, Quickwert and Customwert.
        /// </summary>
        [DataMember]
        public decimal? Blutzucker
        {
            get { return _blutzucker; }
            set
            {
                if (Blutzucker != value)
                {
                    _blutzucker = value;
                    OnPropertyChanged("Blutzucker");
                }
            }
        }

        [DataMember]
        [ReferenceField(LookUpTypeEnum.Blutzucker)]
        public int? BlutzuckerID
        {
            get { return _blutzuckerID; }
            set
            {
                if (BlutzuckerID != value)
                {
                    _blutzuckerID = value;
                    OnPropertyChanged("BlutzuckerID");
                }
            }
        }

        [DataMember]
        public decimal? Gewicht
        {
            get { return _gewicht; }
            set
            {
                if (Gewicht != value)
                {
                    _gewicht = value;
                    OnPropertyChanged("Gewicht");
                }
            }
        }

        [DataMember]
        [ReferenceField(LookUpTypeEnum.Gewicht)]
        public int? GewichtID
        {
            get { return _gewichtID; }
            set
            {
                if (GewichtID != value)
                {
                    _gewichtID = value;
                    OnPropertyChanged("GewichtID");
                }
            }
        }

        [DataMember]
        public decimal? Grosse
        {
            get { return _grosse; }
            set
            {
                if (Grosse != value)
                {
                    _grosse = value;
                    OnPropertyChanged("Grosse");
                }
            }
        }

        [DataMember]
        [ReferenceField(LookUpTypeEnum.Grosse)]
        public int? GrosseID
        {
            get { return _grosseID; }
            set
            {
                if (GrosseID != value)
                {
                    _grosseID = value;
                    OnPropertyChanged("GrosseID");
                }
            }
        }

        [DataMember]
        public int? AtemFreq
        {
            get { return _atemFreq; }
            set
            {
                if (AtemFreq != value)
                {
                    _atemFreq = value;
                    OnPropertyChanged("AtemFreq");
                }
            }
        }

        [DataMember]
        [ReferenceField(LookUpTypeEnum.Atem)]
        public int? AtemFreqID
        {
            get { return _atemFreqID; }
            set
            {
                if (AtemFreqID != value)
                {
                    _atemFreqID = value;
                    OnPropertyChanged("AtemFreqID");
                }
            }
        }

        [DataMember]
        public decimal? O2
        {
            get { return _O2; }
            set
            {
                if (O2 != value)
                {
                    _O2 = value;
                    OnPropertyChanged("O2");
                }
            }
        }

        [DataMember]
        [ReferenceField(LookUpTypeEnum.O2)]
        public int? O2ID
        {
            get { return _O2ID; }
            set
            {
                if (O2ID != value)
                {
                    _O2ID = value;
                    OnPropertyChanged("O2ID");
                }
            }
        }

        [DataMember]
        public decimal? Kniehohe
        {
            get { return _kniehohe; }
            set
            {
                if (Kniehohe != value)
                {
                    _kniehohe = value;
                    OnPropertyChanged("Kniehohe");
                }
            }
        }

        [DataMember]
        [ReferenceField(LookUpTypeEnum.Kniehohe)]
        public int? KniehoheID
        {
            get { return _kniehoheID; }
            set
            {
                if (KniehoheID != value)
                {
                    _kniehoheID = value;
                    OnPropertyChanged("KniehoheID");
                }
            }
        }
        
        [DataMember]
        public decimal? Quickwert
        {
            get { return _quickwert; }
            set
            {
                if (Quickwert != value)
                {
                    _quickwert = value;
                    OnPropertyChanged("Quickwert");
                }
            }
        }

        [DataMember]
        [ReferenceField(LookUpTypeEnum.Quickwert)]
        public int? QuickwertID
        {
            get { return _quickwertID; }
            set
            {
                if (QuickwertID != value)
                {
                    _quickwertID = value;
                    OnPropertyChanged("QuickwertID");
                }
            }
        }
        
        [DataMember]
        public decimal? Customwert
        {
            get { return _customwert; }
            set
            {
                if (Customwert != value)
                {
                    _customwert = value;
                    OnPropertyChanged("Customwert");
                }
            }
        }

        /// <summary>
        /// Lookup ID for the free measurement in Customwert, tied to the LookUpTypeEnum.VWCustom
        /// category.
        /// </summary>
        [DataMember]
        [ReferenceField(LookUpTypeEnum.VWCustom)]
        public int? CustomwertID
        {
            get { return _customwertID; }
            set
            {
                if (CustomwertID != value)
                {
                    _customwertID = value;
                    OnPropertyChanged("CustomwertID");
                }
            }
        }

        #endregion //Properties

        #region Constructors
        /// <summary>
        /// Required because SQLite-net's generic query methods constrain the type to have a
        /// parameterless constructor; the other constructor chains here first.
        /// </summary>
        public VitalwerteDefBO()
        {
        }

        /// <summary>
        /// Builds a record straight from a resource representation; throws NotSupportedException
        /// unless rr is a VitalwerteRR.
        /// </summary>
        public VitalwerteDefBO(ResourceRepresentationBase rr)
            : this()
        {
            // With rr statically typed as ResourceRepresentationBase, this binds to the override
            // below, which runs the base merge and then the VitalwerteRR field copy.
            Merge(rr);
        }

        #endregion //Constructors

        #region Public
        /// <summary>
        /// Hides the base Copy only to return the concrete type; the cast throws
        /// InvalidCastException if the base returns an object of another type.
        /// </summary>
        public new VitalwerteDefBO Copy()
        {
            return (VitalwerteDefBO)base.Copy();
        }
        
        /// <summary>
        /// Same narrowing as Copy, applied to the base Clone result.
        /// </summary>
        public new VitalwerteDefBO Clone()
        {
            return (VitalwerteDefBO)base.Clone();
        }

        /// <summary>
        /// Dispatches on runtime type: resource representations go to the overload that copies
        /// every vital field, and anything else is left to the base class merge.
        /// </summary>
        public override void Merge(object other)
        {
            if (other is ResourceRepresentationBase)
                this.Merge(other as ResourceRepresentationBase);
            else
                base.Merge(other);
        }

        /// <summary>
        /// The cast to object makes this call bind to Merge(object) instead of recursing into
        /// itself; that overload then chooses the path by runtime type.
        /// </summary>
        public void Merge(VitalwerteDefBO other)
        {
			Merge((object)other);
        }
        
        /// <summary>
        /// Order matters: the base class merge runs on rr before the type check, and only then are
        /// the vital fields copied.
        /// </summary>
        public override void Merge(ResourceRepresentationBase rr)
        {
            base.Merge(rr);

            // Any other representation type is rejected with NotSupportedException.
            if (rr is VitalwerteRR)
                this.Merge(rr as VitalwerteRR);
            else
                throw new NotSupportedException("Can merge only VitalwerteRR");
        }

        /// <summary>
        /// Every value is copied as-is through the property setters, so a null in rr clears the
        /// value here and each field that actually changes raises its own change notification.
        /// </summary>
        public void Merge(VitalwerteRR rr)
        {
            this.GlobalID = rr.GlobalID;
            this.ID = rr.ID;
            this.BewohnerID = rr.BewohnerID;
            this.ID = rr.ID;
            this.GlobalID = rr.GlobalID;
            this.ReiterTypID = rr.ReiterTypID;
            this.BewohnerID = rr.BewohnerID;
            this.VitalwerteDatum = rr.VitalwerteDatum;
            this.MessungDatum = rr.MessungDatum;
            this.Puls = rr.Puls;
            this.PulsID = rr.PulsID;
            this.Temperatur = rr.Temperatur;
            this.TemperaturID = rr.TemperaturID;
            this.BlutdruckSys = rr.BlutdruckSys;
            this.BlutdruckDia = rr.BlutdruckDia;
            this.BlutdruckID = rr.BlutdruckID;
            this.Blutzucker = rr.Blutzucker;
            this.BlutzuckerID = rr.BlutzuckerID;
            this.Gewicht = rr.Gewicht;
            this.GewichtID = rr.GewichtID;
            this.Grosse = rr.Grosse;
            this.GrosseID = rr.GrosseID;
            this.AtemFreq = rr.AtemFreq;
            this.AtemFreqID = rr.AtemFreqID;
            this.O2 = rr.O2;
            this.O2ID = rr.O2ID;
            this.Kniehohe = rr.Kniehohe;
            this.KniehoheID = rr.KniehoheID;
            this.Quickwert = rr.Quickwert;
            this.QuickwertID = rr.QuickwertID;
            this.Customwert = rr.Customwert;
            this.CustomwertID = rr.CustomwertID;
            // IsActive and LoschBemerkung are inherited members and are copied from rr last, after
            // all vital fields.
            this.IsActive = rr.IsActive;
            this.LoschBemerkung = rr.LoschBemerkung;
        }
        #endregion //Public
    }
}
