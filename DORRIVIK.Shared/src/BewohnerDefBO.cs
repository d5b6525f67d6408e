/*
 * Holds one resident record as a flat set of properties that report their changes, can be
 * serialized as a data contract and can be filled from resource representations. Each setter
 * compares the incoming value with the current one. Only when they differ does it store the value
 * and call OnPropertyChanged with the property's own name, so assigning the same value again
 * produces no call. Data arrives either through the setters directly or through the Merge
 * overloads, which route a ResourceRepresentationBase by its runtime type to a field-by-field
 * copy. The two full BewohnerRR variants copy nearly every property, while BewohnerMiniRR copies
 * only identity, name, birth date and location values and leaves the rest untouched.
 */
using System;
using System.Runtime.Serialization;
using System.Diagnostics;
using DORRIVIK.Shared.Backend.RR;

namespace DORRIVIK.Shared
{
    /// <summary>
    /// DataContractSerializer reads and writes only members marked DataMember, which here are the
    /// public properties, not the private backing fields. On deserialization it assigns through
    /// those setters, so each incoming value that differs from the field default passes the
    /// equality guard and reaches OnPropertyChanged. The debugger label shows the runtime type
    /// followed by first and last name.
    /// </summary>
    [DataContract()]
    [DebuggerDisplay("{GetType()} {Vorname} {Nachname}")]
    public class BewohnerDefBO : EDKMBOBase<int>
    {
        /// <summary>
        /// Each backing field is read and written only through its matching property. The nullable
        /// fields (DateTimeOffset?, int?, bool?, Guid?) can hold "no value". The plain int and bool
        /// fields start at 0 and false, which the code cannot tell apart from an explicit 0 or
        /// false.
        /// </summary>
        private string _stammID;
        private string _nachName;
        private string _vorname;
        private DateTimeOffset? _toddatum;
        private DateTimeOffset? _geburtsdatum;
        private string _zimmer;
        /// <summary>
        /// _hausID and _stationID are nullable, so a resident can be stored with no house or
        /// station at all.
        /// </summary>
        private int? _hausID;
        private int? _stationID;
        /// <summary>
        /// The twelve numbered text slots are independent fields; both full Merge overloads copy
        /// slot N of the representation into slot N here, with no reordering.
        /// </summary>
        private string _gesundInfo1;
        private string _gesundInfo2;
        private string _gesundInfo3;
        private string _gesundInfo4;
        private string _gesundInfo5;
        private string _gesundInfo6;
        private string _gesundInfo7;
        private string _gesundInfo8;
        private string _gesundInfo9;
        private string _gesundInfo10;
        private string _gesundInfo11;
        private string _gesundInfo12;
        /// <summary>
        /// Twelve plain int values defaulting to 0; the setters store any integer given, with no
        /// range check.
        /// </summary>
        private int _flagColor1;
        private int _flagColor2;
        private int _flagColor3;
        private int _flagColor4;
        private int _flagColor5;
        private int _flagColor6;
        private int _flagColor7;
        private int _flagColor8;
        private int _flagColor9;
        private int _flagColor10;
        private int _flagColor11;
        private int _flagColor12;
        private string _bett;
        private string _faelligkeiten;
        private string _medikamentenAllergie;
        /// <summary>
        /// Blood group and rhesus factor IDs are nullable, unlike _staatsangeID just below, which
        /// is a plain int and reads 0 when never set.
        /// </summary>
        private int? _blutGruppeID;
        private int? _rhesusFaktorID;
        private string _geburtsname;
        private int _staatsangeID;
        private string _bemerkung1;
        private string _bemerkung2;
        private string _bemerkung3;
        private string _besaNr;
        /// <summary>
        /// Admission and exit dates are held as DateTimeOffset?; the full Merge overloads build
        /// them with the single-argument DateTimeOffset constructor.
        /// </summary>
        private DateTimeOffset? _aufnahmeDatum;
        private DateTimeOffset? _austrittsDatum;
        private string _bestatter;
        private string _bew_tel;
        private string _bew_mobile;
        private string _bew_mail;
        /// <summary>
        /// _austrittgrund is a plain int while _status is int?, so an unset exit reason reads 0 but
        /// an unset status reads null.
        /// </summary>
        private int _austrittgrund;
        private int? _status;
        private int _anredeID;
        private string _gebort;
        private string _heimatOrt;
        private int _zivilstandID;
        private int _konfessionID;
        private int _geschlechtID;
        private string _bezugspers;
        private string _bezugspers_tel;
        private string _rechnEmpfaenger;
        private string _krankenkasse;
        private string _KK_geschaeftstelle;
        private string _KK_tel;
        private string _KK_versichertenNr;
        private string _letztwohnadr;
        private string _letztwohnort;
        /// <summary>
        /// _verwahrgeld is a plain bool defaulting to false, whereas _REA is bool? and keeps
        /// "unset" apart from false.
        /// </summary>
        private bool _verwahrgeld;
        private string _notiz;
        private int _pflegestufeID;
        private int? _rechtsstatusID;
        private bool? _REA;
        /// <summary>
        /// _photoID is exposed as a data member, but none of the Merge overloads assigns it, so it
        /// keeps its earlier value through every merge.
        /// </summary>
        private Guid? _photoID;

        /// <summary>
        /// Leaves every field at its default: strings and nullables null, ints 0, Verwahrgeld
        /// false.
        /// </summary>
        public BewohnerDefBO()
        {
        }

        /// <summary>
        /// Builds the object from a representation by calling the virtual
        /// Merge(ResourceRepresentationBase) override below. A representation of an unsupported
        /// type ends in NotSupportedException unless base.Merge throws first. So does null, because
        /// it fails every type test.
        /// </summary>
        public BewohnerDefBO(ResourceRepresentationBase rr)
        {
            // rr has the static type ResourceRepresentationBase, so this binds to the
            // representation overload, not to Merge(object).
            Merge(rr);
        }

        /// <summary>
        /// Every property below follows the same pattern. The getter returns the backing field. The
        /// setter returns early when the new value equals the current one; otherwise it stores the
        /// value and calls OnPropertyChanged with the property name written as a string literal,
        /// which has to be renamed along with the property.
        /// </summary>
        [DataMember()]
        public string StammID
        {
            get
            {
                return this._stammID;
            }
            set
            {
                // String == is ordinal value equality. Assigning an equal but separately built
                // string is a no-op, while "a1" versus "A1" counts as a change and notifies. Null
                // versus "" also counts as a change.
                if (this.StammID == value)
                    return;

                // The field is written before OnPropertyChanged is called, so anything reading
                // StammID from inside that call already sees the new value.
                this._stammID = value;
                this.OnPropertyChanged("StammID");
            }
        }

        /// <summary>
        /// Nachname and Vorname are the two properties shown in the class's DebuggerDisplay label.
        /// </summary>
        [DataMember()]
        public string Nachname
        {
            get
            {
                return this._nachName;
            }
            set
            {
                if (this.Nachname == value)
                    return;

                this._nachName = value;
                this.OnPropertyChanged("Nachname");
            }
        }

        [DataMember()]
        public string Vorname
        {
            get
            {
                return this._vorname;
            }
            set
            {
                if (this.Vorname == value)
                    return;

                this._vorname = value;
                this.OnPropertyChanged("Vorname");
            }
        }

        [DataMember()]
        public DateTimeOffset? Toddatum
        {
            get
            {
                return this._toddatum;
            }
            set
            {
                // DateTimeOffset == compares the instant in UTC, not the offset. With 10:00+02:00
                // stored, assigning 08:00+00:00 counts as equal, so the setter returns and the
                // stored value keeps its +02:00 offset. Null compared with any date is unequal, so
                // clearing a set date notifies.
                if (this.Toddatum == value)
                    return;

                this._toddatum = value;
                this.OnPropertyChanged("Toddatum");
            }
        }

        [DataMember()]
        public DateTimeOffset? Geburtsdatum
        {
            get
            {
                return this._geburtsdatum;
            }
            set
            {
                // Same instant-based comparison as Toddatum; the full Merge overloads end up
                // assigning rr.Geburtsdatum here in both branches of their HasValue test.
                if (this.Geburtsdatum == value)
                    return;

                this._geburtsdatum = value;
                this.OnPropertyChanged("Geburtsdatum");
            }
        }

        /// <summary>
        /// Zimmer is copied by all three typed Merge overloads, the mini one included.
        /// </summary>
        [DataMember()]
        public string Zimmer
        {
            get
            {
                return this._zimmer;
            }
            set
            {
                if (this.Zimmer == value)
                    return;

                this._zimmer = value;
                this.OnPropertyChanged("Zimmer");
            }
        }

        /// <summary>
        /// The ReferenceField tag pairs this ID with ReferenceFieldType.Haus; the setter itself
        /// does not check the ID against anything.
        /// </summary>
        [DataMember()]
        [ReferenceField(ReferenceFieldType.Haus)]
        public int? HausID
        {
            get
            {
                return this._hausID;
            }
            set
            {
                // Lifted == on int?: null equals null, so assigning null again is a no-op. Null
                // versus 0 is unequal, so setting 0 on an unset house stores 0 and notifies.
                if (this.HausID == value)
                    return;

                this._hausID = value;
                this.OnPropertyChanged("HausID");
            }
        }

        [DataMember()]
        [ReferenceField(ReferenceFieldType.Station)]
        public int? StationID
        {
            get
            {
                return this._stationID;
            }
            set
            {
                // Uses the same nullable comparison as HausID; StationID is copied by all three
                // typed Merge overloads.
                if (this.StationID == value)
                    return;

                this._stationID = value;
                this.OnPropertyChanged("StationID");
            }
        }

        [DataMember()]
        public string GesundInfo1
        {
            get
            {
                return this._gesundInfo1;
            }
            set
            {
                // GesundInfo1 through GesundInfo12 each follow the string comparison rule
                // described at StammID, one backing field per slot.
                if (this.GesundInfo1 == value)
                    return;

                this._gesundInfo1 = value;
                this.OnPropertyChanged("GesundInfo1");
            }
        }

        [DataMember()]
        public string GesundInfo2
        {
            get
            {
                return this._gesundInfo2;
            }
            set
            {
                if (this.GesundInfo2 == value)
                    return;

                this._gesundInfo2 = value;
                this.OnPropertyChanged("GesundInfo2");
            }
        }

        [DataMember()]
        public string GesundInfo3
        {
            get
            {
                return this._gesundInfo3;
            }
            set
            {
                if (this.GesundInfo3 == value)
                    return;

                this._gesundInfo3 = value;
                this.OnPropertyChanged("GesundInfo3");
            }
        }

        [DataMember()]
        public string GesundInfo4
        {
            get
            {
                return this._gesundInfo4;
            }
            set
            {
                if (this.GesundInfo4 == value)
                    return;

                this._gesundInfo4 = value;
                this.OnPropertyChanged("GesundInfo4");
            }
        }

        [DataMember()]
        public string GesundInfo5
        {
            get
            {
                return this._gesundInfo5;
            }
            set
            {
                if (this.GesundInfo5 == value)
                    return;

                this._gesundInfo5 = value;
                this.OnPropertyChanged("GesundInfo5");
            }
        }

        [DataMember()]
        public string GesundInfo6
        {
            get
            {
                return this._gesundInfo6;
            }
            set
            {
                if (this.GesundInfo6 == value)
                    return;

                this._gesundInfo6 = value;
                this.OnPropertyChanged("GesundInfo6");
            }
        }

        [DataMember()]
        public string GesundInfo7
        {
            get
            {
                return this._gesundInfo7;
            }
            set
            {
                if (this.GesundInfo7 == value)
                    return;

                this._gesundInfo7 = value;
                this.OnPropertyChanged("GesundInfo7");
            }
        }

        [DataMember()]
        public string GesundInfo8
        {
            get
            {
                return this._gesundInfo8;
            }
            set
            {
                if (this.GesundInfo8 == value)
                    return;

                this._gesundInfo8 = value;
                this.OnPropertyChanged("GesundInfo8");
            }
        }

        [DataMember()]
        public string GesundInfo9
        {
            get
            {
                return this._gesundInfo9;
            }
            set
            {
                if (this.GesundInfo9 == value)
                    return;

                this._gesundInfo9 = value;
                this.OnPropertyChanged("GesundInfo9");
            }
        }

        [DataMember()]
        public string GesundInfo10
        {
            get
            {
                return this._gesundInfo10;
            }
            set
            {
                if (this.GesundInfo10 == value)
                    return;

                this._gesundInfo10 = value;
                this.OnPropertyChanged("GesundInfo10");
            }
        }

        [DataMember()]
        public string GesundInfo11
        {
            get
            {
                return this._gesundInfo11;
            }
            set
            {
                if (this.GesundInfo11 == value)
                    return;

                this._gesundInfo11 = value;
                this.OnPropertyChanged("GesundInfo11");
            }
        }

        [DataMember()]
        public string GesundInfo12
        {
            get
            {
                return this._gesundInfo12;
            }
            set
            {
                if (this.GesundInfo12 == value)
                    return;

                this._gesundInfo12 = value;
                this.OnPropertyChanged("GesundInfo12");
            }
        }

        [DataMember()]
        public int FlagColor1
        {
            get
            {
                return this._flagColor1;
            }
            set
            {
                // Plain int comparison. On a fresh object the field already holds 0, so setting
                // FlagColor1 to 0 returns early without notifying.
                if (this.FlagColor1 == value)
                    return;

                this._flagColor1 = value;
                this.OnPropertyChanged("FlagColor1");
            }
        }

        [DataMember()]
        public int FlagColor2
        {
            get
            {
                return this._flagColor2;
            }
            set
            {
                if (this.FlagColor2 == value)
                    return;

                this._flagColor2 = value;
                this.OnPropertyChanged("FlagColor2");
            }
        }

        [DataMember()]
        public int FlagColor3
        {
            get
            {
                return this._flagColor3;
            }
            set
            {
                if (this.FlagColor3 == value)
                    return;

                this._flagColor3 = value;
                this.OnPropertyChanged("FlagColor3");
            }
        }

        [DataMember()]
        public int FlagColor4
        {
            get
            {
                return this._flagColor4;
            }
            set
            {
                if (this.FlagColor4 == value)
                    return;

                this._flagColor4 = value;
                this.OnPropertyChanged("FlagColor4");
            }
        }

        [DataMember()]
        public int FlagColor5
        {
            get
            {
                return this._flagColor5;
            }
            set
            {
                if (this.FlagColor5 == value)
                    return;

                this._flagColor5 = value;
                this.OnPropertyChanged("FlagColor5");
            }
        }

        [DataMember()]
        public int FlagColor6
        {
            get
            {
                return this._flagColor6;
            }
            set
            {
                if (this.FlagColor6 == value)
                    return;

                this._flagColor6 = value;
                this.OnPropertyChanged("FlagColor6");
            }
        }

        [DataMember()]
        public int FlagColor7
        {
            get
            {
                return this._flagColor7;
            }
            set
            {
                if (this.FlagColor7 == value)
                    return;

                this._flagColor7 = value;
                this.OnPropertyChanged("FlagColor7");
            }
        }

        [DataMember()]
        public int FlagColor8
        {
            get
            {
                return this._flagColor8;
            }
            set
            {
                if (this.FlagColor8 == value)
                    return;

                this._flagColor8 = value;
                this.OnPropertyChanged("FlagColor8");
            }
        }

        [DataMember()]
        public int FlagColor9
        {
            get
            {
                return this._flagColor9;
            }
            set
            {
                if (this.FlagColor9 == value)
                    return;

                this._flagColor9 = value;
                this.OnPropertyChanged("FlagColor9");
            }
        }

        [DataMember()]
        public int FlagColor10
        {
            get
            {
                return this._flagColor10;
            }
            set
            {
                if (this.FlagColor10 == value)
                    return;

                this._flagColor10 = value;
                this.OnPropertyChanged("FlagColor10");
            }
        }

        [DataMember()]
        public int FlagColor11
        {
            get
            {
                return this._flagColor11;
            }
            set
            {
                if (this.FlagColor11 == value)
                    return;

                this._flagColor11 = value;
                this.OnPropertyChanged("FlagColor11");
            }
        }

        [DataMember()]
        public int FlagColor12
        {
            get
            {
                return this._flagColor12;
            }
            set
            {
                if (this.FlagColor12 == value)
                    return;

                this._flagColor12 = value;
                this.OnPropertyChanged("FlagColor12");
            }
        }

        [DataMember()]
        public string Bett
        {
            get
            {
                return this._bett;
            }
            set
            {
                // Bett is one of the few values the BewohnerMiniRR merge copies, together with
                // Zimmer, HausID and StationID.
                if (this.Bett == value)
                    return;

                this._bett = value;
                this.OnPropertyChanged("Bett");
            }
        }

        /// <summary>
        /// Faelligkeiten is stored as given; this class neither parses nor validates the text.
        /// </summary>
        [DataMember()]
        public string Faelligkeiten
        {
            get
            {
                return this._faelligkeiten;
            }
            set
            {
                if (this.Faelligkeiten == value)
                    return;

                this._faelligkeiten = value;
                this.OnPropertyChanged("Faelligkeiten");
            }
        }

        /// <summary>
        /// Stored as one string; for the setter's guard, null and empty string are different
        /// values, so switching between them notifies.
        /// </summary>
        [DataMember()]
        public string MedikamentenAllergie
        {
            get
            {
                return this._medikamentenAllergie;
            }
            set
            {
                if (this.MedikamentenAllergie == value)
                    return;

                this._medikamentenAllergie = value;
                this.OnPropertyChanged("MedikamentenAllergie");
            }
        }

        /// <summary>
        /// Tagged with a LookUpTypeEnum value rather than a ReferenceFieldType; the property
        /// accepts any int or null without checking it.
        /// </summary>
        [DataMember()]
        [ReferenceField(LookUpTypeEnum.BlutGruppe)]
        public int? BlutGruppeID
        {
            get
            {
                return this._blutGruppeID;
            }
            set
            {
                if (this.BlutGruppeID == value)
                    return;

                this._blutGruppeID = value;
                this.OnPropertyChanged("BlutGruppeID");
            }
        }

        [DataMember()]
        [ReferenceField(LookUpTypeEnum.RHesusFaktor)]
        public int? RHesusFaktorID
        {
            get
            {
                return this._rhesusFaktorID;
            }
            set
            {
                if (this.RHesusFaktorID == value)
                    return;

                this._rhesusFaktorID = value;
                this.OnPropertyChanged("RHesusFaktorID");
            }
        }

        [DataMember()]
        public string Geburtsname
        {
            get
            {
                return this._geburtsname;
            }
            set
            {
                if (this.Geburtsname == value)
                    return;

                this._geburtsname = value;
                this.OnPropertyChanged("Geburtsname");
            }
        }

        /// <summary>
        /// StaatsangeID is a plain int, so an absent value reads 0, and setting 0 on a fresh object
        /// does not notify.
        /// </summary>
        [DataMember()]
        [ReferenceField(LookUpTypeEnum.Land)]
        public int StaatsangeID
        {
            get
            {
                return this._staatsangeID;
            }
            set
            {
                if (this.StaatsangeID == value)
                    return;

                this._staatsangeID = value;
                this.OnPropertyChanged("StaatsangeID");
            }
        }

        [DataMember()]
        public string Bemerkung1
        {
            get
            {
                return this._bemerkung1;
            }
            set
            {
                if (this.Bemerkung1 == value)
                    return;

                this._bemerkung1 = value;
                this.OnPropertyChanged("Bemerkung1");
            }
        }

        [DataMember()]
        public string Bemerkung2
        {
            get
            {
                return this._bemerkung2;
            }
            set
            {
                if (this.Bemerkung2 == value)
                    return;

                this._bemerkung2 = value;
                this.OnPropertyChanged("Bemerkung2");
            }
        }

        [DataMember()]
        public string Bemerkung3
        {
            get
            {
                return this._bemerkung3;
            }
            set
            {
                if (this.Bemerkung3 == value)
                    return;

                this._bemerkung3 = value;
                this.OnPropertyChanged("Bemerkung3");
            }
        }

        /// <summary>
        /// BesaNr is held as text, so leading zeros or letters are kept exactly as given.
        /// </summary>
        [DataMember()]
        public string BesaNr
        {
            get
            {
                return this._besaNr;
            }
            set
            {
                if (this.BesaNr == value)
                    return;

                this._besaNr = value;
                this.OnPropertyChanged("BesaNr");
            }
        }

        [DataMember()]
        public  DateTimeOffset? AufnahmeDatum
        {
            get
            {
                return this._aufnahmeDatum;
            }
            set
            {
                // Compared by instant, as Toddatum is. When the full Merge overloads assign the
                // same instant again with a different offset, the offset stored first is kept.
                if (this.AufnahmeDatum == value)
                    return;

                this._aufnahmeDatum = value;
                this.OnPropertyChanged("AufnahmeDatum");
            }
        }

        [DataMember()]
        public DateTimeOffset? AustrittsDatum
        {
            get
            {
                return this._austrittsDatum;
            }
            set
            {
                if (this.AustrittsDatum == value)
                    return;

                this._austrittsDatum = value;
                this.OnPropertyChanged("AustrittsDatum");
            }
        }

        /// <summary>
        /// Bestatter, like the contact fields that follow, is plain text with no format check.
        /// </summary>
        [DataMember()]
        public string Bestatter
        {
            get
            {
                return this._bestatter;
            }
            set
            {
                if (this.Bestatter == value)
                    return;

                this._bestatter = value;
                this.OnPropertyChanged("Bestatter");
            }
        }

        /// <summary>
        /// Bew_tel, Bew_mobile and Bew_mail are plain strings; no phone or mail format is enforced
        /// here.
        /// </summary>
        [DataMember()]
        public string Bew_tel
        {
            get
            {
                return this._bew_tel;
            }
            set
            {
                if (this.Bew_tel == value)
                    return;

                this._bew_tel = value;
                this.OnPropertyChanged("Bew_tel");
            }
        }

        [DataMember()]
        public string Bew_mobile
        {
            get
            {
                return this._bew_mobile;
            }
            set
            {
                if (this.Bew_mobile == value)
                    return;

                this._bew_mobile = value;
                this.OnPropertyChanged("Bew_mobile");
            }
        }

        [DataMember()]
        public string Bew_mail
        {
            get
            {
                return this._bew_mail;
            }
            set
            {
                if (this.Bew_mail == value)
                    return;

                this._bew_mail = value;
                this.OnPropertyChanged("Bew_mail");
            }
        }

        /// <summary>
        /// Non-nullable and tagged with LookUpTypeEnum.AustrittGrund; 0 is both the default and a
        /// storable value, so the two cannot be told apart.
        /// </summary>
        [DataMember()]
        [ReferenceField(LookUpTypeEnum.AustrittGrund)]
        public int Austrittgrund
        {
            get
            {
                return this._austrittgrund;
            }
            set
            {
                if (this.Austrittgrund == value)
                    return;

                this._austrittgrund = value;
                this.OnPropertyChanged("Austrittgrund");
            }
        }

        /// <summary>
        /// Nullable, unlike Austrittgrund, so "no status" is null rather than 0, and null versus 0
        /// counts as a change.
        /// </summary>
        [DataMember()]
        [ReferenceField(LookUpTypeEnum.BewohnerStatus)]
        public int? Status
        {
            get
            {
                return this._status;
            }
            set
            {
                if (this.Status == value)
                    return;

                this._status = value;
                this.OnPropertyChanged("Status");
            }
        }

        /// <summary>
        /// AnredeID, ZivilstandID, KonfessionID and GeschlechtID are plain ints tagged with
        /// LookUpTypeEnum values; each reads 0 until set.
        /// </summary>
        [DataMember()]
        [ReferenceField(LookUpTypeEnum.Anrede)]
        public int AnredeID
        {
            get
            {
                return this._anredeID;
            }
            set
            {
                if (this.AnredeID == value)
                    return;

                this._anredeID = value;
                this.OnPropertyChanged("AnredeID");
            }
        }

        [DataMember()]
        public string Gebort
        {
            get
            {
                return this._gebort;
            }
            set
            {
                if (this.Gebort == value)
                    return;

                this._gebort = value;
                this.OnPropertyChanged("Gebort");
            }
        }

        [DataMember()]
        public string HeimatOrt
        {
            get
            {
                return this._heimatOrt;
            }
            set
            {
                if (this.HeimatOrt == value)
                    return;

                this._heimatOrt = value;
                this.OnPropertyChanged("HeimatOrt");
            }
        }

        [DataMember()]
        [ReferenceField(LookUpTypeEnum.ZivilStand)]
        public int ZivilstandID
        {
            get
            {
                return this._zivilstandID;
            }
            set
            {
                if (this.ZivilstandID == value)
                    return;

                this._zivilstandID = value;
                this.OnPropertyChanged("ZivilstandID");
            }
        }

        [DataMember()]
        [ReferenceField(LookUpTypeEnum.Konfession)]
        public int KonfessionID
        {
            get
            {
                return this._konfessionID;
            }
            set
            {
                if (this.KonfessionID == value)
                    return;

                this._konfessionID = value;
                this.OnPropertyChanged("KonfessionID");
            }
        }

        [DataMember()]
        [ReferenceField(LookUpTypeEnum.Geschlecht)]
        public int GeschlechtID
        {
            get
            {
                return this._geschlechtID;
            }
            set
            {
                if (this.GeschlechtID == value)
                    return;

                this._geschlechtID = value;
                this.OnPropertyChanged("GeschlechtID");
            }
        }

        /// <summary>
        /// Bezugspers and Bezugspers_tel are independent strings; setting one never touches the
        /// other.
        /// </summary>
        [DataMember()]
        public string Bezugspers
        {
            get
            {
                return this._bezugspers;
            }
            set
            {
                if (this.Bezugspers == value)
                    return;

                this._bezugspers = value;
                this.OnPropertyChanged("Bezugspers");
            }
        }

        [DataMember()]
        public string Bezugspers_tel
        {
            get
            {
                return this._bezugspers_tel;
            }
            set
            {
                if (this.Bezugspers_tel == value)
                    return;

                this._bezugspers_tel = value;
                this.OnPropertyChanged("Bezugspers_tel");
            }
        }

        /// <summary>
        /// RechnEmpfaenger and the insurer fields below are free text copied one-to-one by the full
        /// Merge overloads.
        /// </summary>
        [DataMember()]
        public string RechnEmpfaenger
        {
            get
            {
                return this._rechnEmpfaenger;
            }
            set
            {
                if (this.RechnEmpfaenger == value)
                    return;

                this._rechnEmpfaenger = value;
                this.OnPropertyChanged("RechnEmpfaenger");
            }
        }

        [DataMember()]
        public string Krankenkasse
        {
            get
            {
                return this._krankenkasse;
            }
            set
            {
                if (this.Krankenkasse == value)
                    return;

                this._krankenkasse = value;
                this.OnPropertyChanged("Krankenkasse");
            }
        }

        /// <summary>
        /// The KK_ strings are separate fields; no combined value is derived from them in this
        /// class.
        /// </summary>
        [DataMember()]
        public string KK_geschaeftstelle
        {
            get
            {
                return this._KK_geschaeftstelle;
            }
            set
            {
                if (this.KK_geschaeftstelle == value)
                    return;

                this._KK_geschaeftstelle = value;
                this.OnPropertyChanged("KK_geschaeftstelle");
            }
        }

        [DataMember()]
        public string KK_tel
        {
            get
            {
                return this._KK_tel;
            }
            set
            {
                if (this.KK_tel == value)
                    return;

                this._KK_tel = value;
                this.OnPropertyChanged("KK_tel");
            }
        }

        [DataMember()]
        public string KK_versichertenNr
        {
            get
            {
                return this._KK_versichertenNr;
            }
            set
            {
                if (this.KK_versichertenNr == value)
                    return;

                this._KK_versichertenNr = value;
                this.OnPropertyChanged("KK_versichertenNr");
            }
        }

        /// <summary>
        /// Letztwohnadr and Letztwohnort are stored separately and are not joined anywhere here.
        /// </summary>
        [DataMember()]
        public string Letztwohnadr
        {
            get
            {
                return this._letztwohnadr;
            }
            set
            {
                if (this.Letztwohnadr == value)
                    return;

                this._letztwohnadr = value;
                this.OnPropertyChanged("Letztwohnadr");
            }
        }

        [DataMember()]
        public string Letztwohnort
        {
            get
            {
                return this._letztwohnort;
            }
            set
            {
                if (this.Letztwohnort == value)
                    return;

                this._letztwohnort = value;
                this.OnPropertyChanged("Letztwohnort");
            }
        }

        /// <summary>
        /// Plain bool: a fresh object reads false, and setting false again returns early without
        /// notifying.
        /// </summary>
        [DataMember()]
        public bool Verwahrgeld
        {
            get
            {
                return this._verwahrgeld;
            }
            set
            {
                if (this.Verwahrgeld == value)
                    return;

                this._verwahrgeld = value;
                this.OnPropertyChanged("Verwahrgeld");
            }
        }

        [DataMember()]
        public string Notiz
        {
            get
            {
                return this._notiz;
            }
            set
            {
                if (this.Notiz == value)
                    return;

                this._notiz = value;
                this.OnPropertyChanged("Notiz");
            }
        }

        /// <summary>
        /// PflegestufeID is tagged with a ReferenceFieldType value and is a plain int, unlike the
        /// nullable RechtsstatusID that follows.
        /// </summary>
        [DataMember()]
        [ReferenceField(ReferenceFieldType.PflegeStufe)]
        public int PflegestufeID
        {
            get
            {
                return this._pflegestufeID;
            }
            set
            {
                if (this.PflegestufeID == value)
                    return;

                this._pflegestufeID = value;
                this.OnPropertyChanged("PflegestufeID");
            }
        }

        /// <summary>
        /// Nullable, so an unset legal status is null; null versus 0 counts as a change and
        /// notifies.
        /// </summary>
        [DataMember()]
        [ReferenceField(LookUpTypeEnum.Rechtsstatus)]
        public int? RechtsstatusID
        {
            get
            {
                return this._rechtsstatusID;
            }
            set
            {
                if (this.RechtsstatusID == value)
                    return;

                this._rechtsstatusID = value;
                this.OnPropertyChanged("RechtsstatusID");
            }
        }

        /// <summary>
        /// Lifted bool? comparison: null versus false is unequal, so setting REA from unset to
        /// false notifies, while false to false does not.
        /// </summary>
        [DataMember()]
        public bool? REA
        {
            get
            {
                return this._REA;
            }
            set
            {
                if (this.REA == value)
                    return;

                this._REA = value;
                this.OnPropertyChanged("REA");
            }
        }
        
        /// <summary>
        /// Compared by value; null versus any Guid counts as a change. None of the Merge overloads
        /// assigns this property.
        /// </summary>
        [DataMember()]
        public Guid? PhotoID
        {
            get
            {
                return this._photoID;
            }
            set
            {
                if (this.PhotoID == value)
                    return;

                this._photoID = value;
                this.OnPropertyChanged("PhotoID");
            }
        }
    

        /// <summary>
        /// `new` hides the base Copy only for calls made through a BewohnerDefBO reference; a
        /// base-typed reference still reaches the base method and gets the base type. The cast
        /// throws InvalidCastException if base.Copy returns something that is not a BewohnerDefBO,
        /// and passes null through.
        /// </summary>
        public new BewohnerDefBO Copy()
        {
            return (BewohnerDefBO)base.Copy();
        }

        /// <summary>
        /// Same hiding and cast rules as Copy, applied to base.Clone.
        /// </summary>
        public new BewohnerDefBO Clone()
        {
            return (BewohnerDefBO)base.Clone();
        }

        /// <summary>
        /// Sends any representation to the typed Merge(ResourceRepresentationBase) override,
        /// including its NotSupportedException for unknown representation types. Every other
        /// argument, null included, goes to the base implementation.
        /// </summary>
        public override void Merge(object other)
        {
            // `is` is false for null, so a null argument skips this branch and reaches base.Merge.
            if (other is ResourceRepresentationBase)
            {
                // The `as` cast cannot yield null after the successful `is` test. The call binds
                // to the representation overload at compile time and dispatches virtually to the
                // override below.
                Merge(other as ResourceRepresentationBase);
                // Returning here keeps base.Merge(object) from also running on a representation
                // that has already been handled.
                return;
            }

            // Objects that are not representations, including a BewohnerDefBO passed as object,
            // are merged only by the base implementation; this class adds no field copies on that
            // path.
            base.Merge(other);
        }

        /// <summary>
        /// The `base.` prefix bypasses this class's Merge(object) override, and the object cast
        /// selects the base's object overload. A BewohnerDefBO passed here therefore never goes
        /// through the representation check.
        /// </summary>
        public void Merge(BewohnerDefBO other)
        {
            base.Merge((object)other);
        }

        /// <summary>
        /// Order matters. base.Merge(rr) runs first, then the typed overload overwrites the
        /// properties it copies, so anything the base call set on them is replaced. The type tests
        /// are tried in the order shown and the first match wins. An rr matching none of them
        /// raises NotSupportedException after base.Merge has already run, so whatever that call
        /// changed remains.
        /// </summary>
        public override void Merge(ResourceRepresentationBase rr)
        {
            base.Merge(rr);

            // Each `as` cast below follows a successful `is` test on the same type, so the typed
            // overloads always receive a non-null argument.
            if (rr is DORRIVIK.Shared.Backend.RR.V1_Level1.BewohnerRR)
                this.Merge(rr as DORRIVIK.Shared.Backend.RR.V1_Level1.BewohnerRR);
            else if (rr is DORRIVIK.Shared.Backend.RR.V1_Level2.BewohnerRR)
                this.Merge(rr as DORRIVIK.Shared.Backend.RR.V1_Level2.BewohnerRR);
            else if (rr is DORRIVIK.Shared.Backend.RR.V1_Level1.BewohnerMiniRR)
                this.Merge(rr as DORRIVIK.Shared.Backend.RR.V1_Level1.BewohnerMiniRR);
            else
                throw new NotSupportedException("Can merge only BewohnerRR");
        }

        /// <summary>
        /// Copies the full representation through the public setters, so only values that differ
        /// from the current ones lead to OnPropertyChanged calls. Merging the same representation
        /// twice notifies on the first pass only, for the properties declared in this class. The
        /// inherited GlobalID, ID, ModifiedBy and IsActive are assigned as well; PhotoID is not.
        /// </summary>
        public void Merge(DORRIVIK.Shared.Backend.RR.V1_Level1.BewohnerRR rr)
        {
            // Identity values are assigned before any of the descriptive properties.
            this.GlobalID = rr.GlobalID;
            this.ID = rr.ID;
            this.StammID = rr.StammID;
            this.Nachname = rr.Nachname;
            this.Vorname = rr.Vorname;
            // Both branches leave Geburtsdatum equal to rr.Geburtsdatum, so a representation
            // without a birth date clears a date stored earlier instead of keeping it.
            if (rr.Geburtsdatum.HasValue)
                this.Geburtsdatum = rr.Geburtsdatum;
            else
                this.Geburtsdatum = null;
            // Toddatum is assigned directly; a null here likewise clears any stored date of death.
            this.Toddatum = rr.Toddatum;
            this.Zimmer = rr.Zimmer;
            this.HausID = rr.HausID;
            this.StationID = rr.StationID;
            this.GesundInfo1 = rr.GesundInfo1;
            this.GesundInfo2 = rr.GesundInfo2;
            this.GesundInfo3 = rr.GesundInfo3;
            this.GesundInfo4 = rr.GesundInfo4;
            this.GesundInfo5 = rr.GesundInfo5;
            this.GesundInfo6 = rr.GesundInfo6;
            this.GesundInfo7 = rr.GesundInfo7;
            this.GesundInfo8 = rr.GesundInfo8;
            this.GesundInfo9 = rr.GesundInfo9;
            this.GesundInfo10 = rr.GesundInfo10;
            this.GesundInfo11 = rr.GesundInfo11;
            this.GesundInfo12 = rr.GesundInfo12;
            this.FlagColor1 = rr.FlagColor1;
            this.FlagColor2 = rr.FlagColor2;
            this.FlagColor3 = rr.FlagColor3;
            this.FlagColor4 = rr.FlagColor4;
            this.FlagColor5 = rr.FlagColor5;
            this.FlagColor6 = rr.FlagColor6;
            this.FlagColor7 = rr.FlagColor7;
            this.FlagColor8 = rr.FlagColor8;
            this.FlagColor9 = rr.FlagColor9;
            this.FlagColor10 = rr.FlagColor10;
            this.FlagColor11 = rr.FlagColor11;
            this.FlagColor12 = rr.FlagColor12;
            this.Bett = rr.Bett;
            this.Faelligkeiten = rr.Faelligkeiten;
            this.MedikamentenAllergie = rr.MedikamentenAllergie;
            this.BlutGruppeID = rr.BlutGruppeID;
            this.RHesusFaktorID = rr.RHesusFaktorID;
            this.Geburtsname = rr.Geburtsname;
            this.StaatsangeID = rr.StaatsangeID;
            this.Bemerkung1 = rr.Bemerkung1;
            this.Bemerkung2 = rr.Bemerkung2;
            this.Bemerkung3 = rr.Bemerkung3;
            this.BesaNr = rr.BesaNr;
            // The single-argument DateTimeOffset constructor takes a DateTime and picks the offset
            // from its Kind. Utc gives +00:00; Local and Unspecified use the machine's local
            // offset. For example, an Unspecified 08:00 on a machine at +01:00 becomes
            // 08:00+01:00. A missing value maps to null.
            this.AufnahmeDatum = rr.AufnahmeDatum.HasValue ? new DateTimeOffset(rr.AufnahmeDatum.GetValueOrDefault()) : (DateTimeOffset?)null;
            // Same conversion as AufnahmeDatum; a missing exit date clears any stored one.
            this.AustrittsDatum = rr.AustrittsDatum.HasValue ? new DateTimeOffset(rr.AustrittsDatum.GetValueOrDefault()) : (DateTimeOffset?)null;
            this.Bestatter = rr.Bestatter;
            this.Bew_tel = rr.Bew_tel;
            this.Bew_mobile = rr.Bew_mobile;
            this.Bew_mail = rr.Bew_mail;
            this.Austrittgrund = rr.Austrittgrund;
            this.Status = rr.Status;
            this.AnredeID = rr.AnredeID;
            this.Gebort = rr.Gebort;
            this.HeimatOrt = rr.HeimatOrt;
            this.ZivilstandID = rr.ZivilstandID;
            this.KonfessionID = rr.KonfessionID;
            this.GeschlechtID = rr.GeschlechtID;
            this.Bezugspers = rr.Bezugspers;
            this.Bezugspers_tel = rr.Bezugspers_tel;
            this.RechnEmpfaenger = rr.RechnEmpfaenger;
            this.Krankenkasse = rr.Krankenkasse;
            this.KK_geschaeftstelle = rr.KK_geschaeftstelle;
            this.KK_tel = rr.KK_tel;
            this.KK_versichertenNr = rr.KK_versichertenNr;
            this.Letztwohnadr = rr.Letztwohnadr;
            this.Letztwohnort = rr.Letztwohnort;
            this.Verwahrgeld = rr.Verwahrgeld;
            this.Notiz = rr.Notiz;
            // ModifiedBy is taken from the representation, so after the merge it holds the
            // representation's value rather than anything set locally.
            this.ModifiedBy = rr.ModifiedBy;
            this.PflegestufeID = rr.PflegestufeID;
            this.RechtsstatusID = rr.RechtsstatusID;
            this.REA = rr.REA;
            // Assigned last; the representation's IsActive replaces the local flag
            // unconditionally.
            this.IsActive = rr.IsActive;
        }

        /// <summary>
        /// Member for member the same copy as the V1_Level1 overload, including the HasValue branch
        /// on Geburtsdatum and the DateTimeOffset conversion of the admission and exit dates.
        /// Keeping the two lists alike is what makes both representation types produce the same
        /// object state.
        /// </summary>
        public void Merge(DORRIVIK.Shared.Backend.RR.V1_Level2.BewohnerRR rr)
        {
            this.GlobalID = rr.GlobalID;
            this.ID = rr.ID;
            this.StammID = rr.StammID;
            this.Nachname = rr.Nachname;
            this.Vorname = rr.Vorname;
            // As in the Level1 overload, an absent birth date clears the stored one.
            if (rr.Geburtsdatum.HasValue)
                this.Geburtsdatum = rr.Geburtsdatum;
            else
                this.Geburtsdatum = null;
            this.Toddatum = rr.Toddatum;
            this.Zimmer = rr.Zimmer;
            this.HausID = rr.HausID;
            this.StationID = rr.StationID;
            this.GesundInfo1 = rr.GesundInfo1;
            this.GesundInfo2 = rr.GesundInfo2;
            this.GesundInfo3 = rr.GesundInfo3;
            this.GesundInfo4 = rr.GesundInfo4;
            this.GesundInfo5 = rr.GesundInfo5;
            this.GesundInfo6 = rr.GesundInfo6;
            this.GesundInfo7 = rr.GesundInfo7;
            this.GesundInfo8 = rr.GesundInfo8;
            this.GesundInfo9 = rr.GesundInfo9;
            this.GesundInfo10 = rr.GesundInfo10;
            this.GesundInfo11 = rr.GesundInfo11;
            this.GesundInfo12 = rr.GesundInfo12;
            this.FlagColor1 = rr.FlagColor1;
            this.FlagColor2 = rr.FlagColor2;
            this.FlagColor3 = rr.FlagColor3;
            this.FlagColor4 = rr.FlagColor4;
            this.FlagColor5 = rr.FlagColor5;
            this.FlagColor6 = rr.FlagColor6;
            this.FlagColor7 = rr.FlagColor7;
            this.FlagColor8 = rr.FlagColor8;
            this.FlagColor9 = rr.FlagColor9;
            this.FlagColor10 = rr.FlagColor10;
            this.FlagColor11 = rr.FlagColor11;
            this.FlagColor12 = rr.FlagColor12;
            this.Bett = rr.Bett;
            this.Faelligkeiten = rr.Faelligkeiten;
            this.MedikamentenAllergie = rr.MedikamentenAllergie;
            this.BlutGruppeID = rr.BlutGruppeID;
            this.RHesusFaktorID = rr.RHesusFaktorID;
            this.Geburtsname = rr.Geburtsname;
            this.StaatsangeID = rr.StaatsangeID;
            this.Bemerkung1 = rr.Bemerkung1;
            this.Bemerkung2 = rr.Bemerkung2;
            this.Bemerkung3 = rr.Bemerkung3;
            this.BesaNr = rr.BesaNr;
            // Same Kind-based offset selection as described for the V1_Level1 overload; null stays
            // null.
            this.AufnahmeDatum = rr.AufnahmeDatum.HasValue ? new DateTimeOffset(rr.AufnahmeDatum.GetValueOrDefault()) : (DateTimeOffset?)null;
            this.AustrittsDatum = rr.AustrittsDatum.HasValue ? new DateTimeOffset(rr.AustrittsDatum.GetValueOrDefault()) : (DateTimeOffset?)null;
            this.Bestatter = rr.Bestatter;
            this.Bew_tel = rr.Bew_tel;
            this.Bew_mobile = rr.Bew_mobile;
            this.Bew_mail = rr.Bew_mail;
            this.Austrittgrund = rr.Austrittgrund;
            this.Status = rr.Status;
            this.AnredeID = rr.AnredeID;
            this.Gebort = rr.Gebort;
            this.HeimatOrt = rr.HeimatOrt;
            this.ZivilstandID = rr.ZivilstandID;
            this.KonfessionID = rr.KonfessionID;
            this.GeschlechtID = rr.GeschlechtID;
            this.Bezugspers = rr.Bezugspers;
            this.Bezugspers_tel = rr.Bezugspers_tel;
            this.RechnEmpfaenger = rr.RechnEmpfaenger;
            this.Krankenkasse = rr.Krankenkasse;
            this.KK_geschaeftstelle = rr.KK_geschaeftstelle;
            this.KK_tel = rr.KK_tel;
            this.KK_versichertenNr = rr.KK_versichertenNr;
            this.Letztwohnadr = rr.Letztwohnadr;
            this.Letztwohnort = rr.Letztwohnort;
            this.Verwahrgeld = rr.Verwahrgeld;
            this.Notiz = rr.Notiz;
            // ModifiedBy comes from the representation here too, replacing any local value.
            this.ModifiedBy = rr.ModifiedBy;
            this.PflegestufeID = rr.PflegestufeID;
            this.RechtsstatusID = rr.RechtsstatusID;
            this.REA = rr.REA;
            this.IsActive = rr.IsActive;
        }

        /// <summary>
        /// Copies only eleven members: GlobalID, ID, StammID, both names, Geburtsdatum, HausID,
        /// StationID, Bett, Zimmer and IsActive. Everything else, such as the GesundInfo and
        /// FlagColor slots, the admission, exit and death dates and ModifiedBy, keeps its previous
        /// value. A mini merge therefore updates these summary values without wiping the details.
        /// </summary>
        public void Merge(DORRIVIK.Shared.Backend.RR.V1_Level1.BewohnerMiniRR rr)
        {
            this.GlobalID = rr.GlobalID;
            this.ID = rr.ID;
            this.StammID = rr.StammID;
            this.Nachname = rr.Nachname;
            this.Vorname = rr.Vorname;
            // Assigned directly from the mini representation, without the HasValue branch used by
            // the full overloads.
            this.Geburtsdatum = rr.Geburtsdatum;
            this.HausID = rr.HausID;
            this.StationID = rr.StationID;
            this.Bett = rr.Bett;
            this.Zimmer = rr.Zimmer;
            // IsActive is replaced here as in the full overloads, so a mini merge can still
            // deactivate or reactivate the record.
            this.IsActive = rr.IsActive;
        }
    }
}
