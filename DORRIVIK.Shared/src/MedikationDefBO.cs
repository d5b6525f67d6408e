/*
 * Keeps one medication definition for a BewohnerID as a data contract with an integer key. It
 * holds the medication reference and remarks, Von and Bis dates, a FachPerson, lookup references,
 * the Abgesetzt, Vorzeitig and Visiert dates with employee references, and a PlaningType with its
 * type-specific settings. Every setter skips an equal value; otherwise it stores the value and
 * raises OnPropertyChanged with the property name. Data comes in through
 * Merge(ResourceRepresentationBase), which runs the base merge, demands a MedikationRR and copies
 * it field by field. The planning type chooses which of the Bedarf, Intervall or Tabelle groups
 * gets filled.
 */
using System;
using System.Runtime.Serialization;
using System.Diagnostics;
using SQLite;
using DORRIVIK.Shared.Backend.RR.V1_Level1;
using DORRIVIK.Shared.Backend.RR;

namespace DORRIVIK.Shared
{
  [DataContract]
  [DebuggerDisplay("{GetType()} {MedikationDatum} - {PlaningType} - {MedikamentID} - {MedikamentBemerkung}")]
  public class MedikationDefBO : EDKMBOBase<int>
  {
    #region ctor
    public MedikationDefBO() { }
    /// <summary>
    /// Overload resolution picks Merge(ResourceRepresentationBase) for this static type, and
    /// virtual dispatch runs the override below, so building from anything but a MedikationRR
    /// throws NotSupportedException.
    /// </summary>
    public MedikationDefBO(ResourceRepresentationBase rr) { this.Merge(rr); }
    #endregion ctor

    #region GlobalID


    /// <summary>
    /// Nullable, so null means no ReiterTypID; the lifted == in the setter treats null over null as
    /// unchanged and raises nothing.
    /// </summary>
    private Guid? _reiterTypID;
    /// <summary>
    /// ReiterTypID
    /// </summary>
    [DataMember]
    [ReferenceField(ReferenceFieldType.Reiter)]
    public Guid? ReiterTypID
    {
      get
      {
        return _reiterTypID;
      }
      set
      {
        if (ReiterTypID == value)
          return;

        _reiterTypID = value;
        OnPropertyChanged("ReiterTypID");
      }
    }

    /// <summary>
    /// Indexed in the SQLite table so lookups by BewohnerID can use the index; being a plain int, a
    /// new instance holds 0 here.
    /// </summary>
    private int _bewohnerID;
    /// <summary>
    /// BewohnerID
    /// </summary>
    [DataMember]
    [Indexed]
    public int BewohnerID
    {
      get
      {
        return _bewohnerID;
      }
      set
      {
        if (BewohnerID == value)
          return;

        _bewohnerID = value;
        OnPropertyChanged("BewohnerID");
      }
    }

    /// <summary>
    /// DateTimeOffset == compares UTC instants, so a value with the same instant but another offset
    /// counts as equal and its offset is not stored; the same holds for every DateTimeOffset
    /// property here.
    /// </summary>
    private DateTimeOffset _medikationDatum;
    /// <summary>
    /// MedikationDatum
    /// </summary>
    [DataMember]
    public DateTimeOffset MedikationDatum
    {
      get
      {
        return _medikationDatum;
      }
      set
      {
        if (MedikationDatum == value)
          return;

        _medikationDatum = value;
        OnPropertyChanged("MedikationDatum");
      }
    }

    /// <summary>
    /// Null means no MedikamentID; the ReferenceField attribute tags it as a LeiKat reference.
    /// </summary>
    private int? _medikamentID;
    /// <summary>
    /// MedikamentID
    /// </summary>
    [DataMember]
    [ReferenceField(ReferenceFieldType.LeiKat)]
    public int? MedikamentID
    {
      get
      {
        return _medikamentID;
      }
      set
      {
        if (MedikamentID == value)
          return;

        _medikamentID = value;
        OnPropertyChanged("MedikamentID");
      }
    }

    /// <summary>
    /// The SQLite MaxLength attribute only sets the column size; the setter accepts longer strings,
    /// and null and an empty string count as different values.
    /// </summary>
    private string _medikamentBemerkung;
    /// <summary>
    /// MedikamentBemerkung
    /// </summary>
    [DataMember]
    [MaxLength(250)]
    public string MedikamentBemerkung
    {
      get
      {
        return _medikamentBemerkung;
      }
      set
      {
        if (MedikamentBemerkung == value)
          return;

        _medikamentBemerkung = value;
        OnPropertyChanged("MedikamentBemerkung");
      }
    }

    /// <summary>
    /// Set by Merge straight from the representation; this class applies no rule between AufDauer
    /// and Dauer.
    /// </summary>
    private bool _aufDauer;
    /// <summary>
    /// AufDauer
    /// </summary>
    [DataMember]
    public bool AufDauer
    {
      get
      {
        return _aufDauer;
      }
      set
      {
        if (AufDauer == value)
          return;

        _aufDauer = value;
        OnPropertyChanged("AufDauer");
      }
    }

    /// <summary>
    /// Nullable int copied as is by Merge; the setter treats null and 0 as different values, so
    /// switching between them notifies.
    /// </summary>
    private int? _dauer;
    /// <summary>
    /// Dauer
    /// </summary>
    [DataMember]
    [MaxLength(250)]
    public int? Dauer
    {
      get
      {
        return _dauer;
      }
      set
      {
        if (Dauer == value)
          return;

        _dauer = value;
        OnPropertyChanged("Dauer");
      }
    }

    private string _dauerBemerkung;
    /// <summary>
    /// DauerBemerkung
    /// </summary>
    [DataMember]
    [MaxLength(250)]
    public string DauerBemerkung
    {
      get
      {
        return _dauerBemerkung;
      }
      set
      {
        if (DauerBemerkung == value)
          return;

        _dauerBemerkung = value;
        OnPropertyChanged("DauerBemerkung");
      }
    }

    /// <summary>
    /// Von cannot be null while Bis can, so an open end is expressed by a null Bis; a fresh
    /// instance holds default(DateTimeOffset) in Von.
    /// </summary>
    private DateTimeOffset _von;
    /// <summary>
    /// Von
    /// </summary>
    [DataMember]
    public DateTimeOffset Von
    {
      get
      {
        return _von;
      }
      set
      {
        if (Von == value)
          return;

        _von = value;
        OnPropertyChanged("Von");
      }
    }

    /// <summary>
    /// Setting a date over null or null over a date notifies, while null over null does not.
    /// </summary>
    private DateTimeOffset? _bis;
    /// <summary>
    /// Bis
    /// </summary>
    [DataMember]
    public DateTimeOffset? Bis
    {
      get
      {
        return _bis;
      }
      set
      {
        if (Bis == value)
          return;

        _bis = value;
        OnPropertyChanged("Bis");
      }
    }

    /// <summary>
    /// Null when no FachPersonID is linked; FachPersonBemerkung is a separate free-text field that
    /// Merge sets alongside it.
    /// </summary>
    private int? _fachPersonID;
    [DataMember]
    [ReferenceField(ReferenceFieldType.FachPerson)]
    public int? FachPersonID
    {
      get { return _fachPersonID; }
      set
      {
        if (FachPersonID == value)
          return;
        _fachPersonID = value;
        OnPropertyChanged("FachPersonID");
      }
    }

    private string _fachPersonBemerkung;
    /// <summary>
    /// FachPersonBemerkung
    /// </summary>
    [DataMember]
    [MaxLength(250)]
    public string FachPersonBemerkung
    {
      get
      {
        return _fachPersonBemerkung;
      }
      set
      {
        if (FachPersonBemerkung == value)
          return;

        _fachPersonBemerkung = value;
        OnPropertyChanged("FachPersonBemerkung");
      }
    }

    /// <summary>
    /// Like MedikationArtID and RichtInfoID, this is tagged with a LookUpTypeEnum instead of a
    /// ReferenceFieldType; null means no lookup value is chosen.
    /// </summary>
    private int? _applikationID;
    /// <summary>
    /// ApplikationID
    /// </summary>
    [DataMember]
    [ReferenceField(LookUpTypeEnum.Applikation)]
    public int? ApplikationID
    {
      get
      {
        return _applikationID;
      }
      set
      {
        if (ApplikationID == value)
          return;

        _applikationID = value;
        OnPropertyChanged("ApplikationID");
      }
    }

    private int? _medikationArtID;
    /// <summary>
    /// MedikationArtID
    /// </summary>
    [DataMember]
    [ReferenceField(LookUpTypeEnum.MedikationArt)]
    public int? MedikationArtID
    {
      get
      {
        return _medikationArtID;
      }
      set
      {
        if (MedikationArtID == value)
          return;

        _medikationArtID = value;
        OnPropertyChanged("MedikationArtID");
      }
    }

    private int? _richtInfoID;
    /// <summary>
    /// RichtInfoID
    /// </summary>
    [DataMember]
    [ReferenceField(LookUpTypeEnum.RichtInfo)]
    public int? RichtInfoID
    {
      get
      {
        return _richtInfoID;
      }
      set
      {
        if (RichtInfoID == value)
          return;

        _richtInfoID = value;
        OnPropertyChanged("RichtInfoID");
      }
    }

    /// <summary>
    /// Non-nullable, so it starts as false, and Merge(MedikationRR) overwrites it on every call.
    /// </summary>
    private bool _forceLNVisible;
    [DataMember]
    public bool ForceLNVisible
    {
      get
      {
        return _forceLNVisible;
      }
      set
      {
        if (ForceLNVisible == value)
          return;

        _forceLNVisible = value;
        OnPropertyChanged("ForceLNVisible");
      }
    }

    /// <summary>
    /// AbgesetztDatum, AbgesetztID and AbgesetztBemerkung are separate properties; Merge copies all
    /// three, but nothing here requires them to be set together.
    /// </summary>
    private DateTimeOffset? _abgesetztDatum;
    /// <summary>
    /// AbgesetztDatum
    /// </summary>
    [DataMember]
    public DateTimeOffset? AbgesetztDatum
    {
      get
      {
        return _abgesetztDatum;
      }
      set
      {
        if (AbgesetztDatum == value)
          return;

        _abgesetztDatum = value;
        OnPropertyChanged("AbgesetztDatum");
      }
    }

    private int? _abgesetztID;
    /// <summary>
    /// AbgesetztID
    /// </summary>
    [DataMember]
    [ReferenceField(ReferenceFieldType.Mitarbeiter)]
    public int? AbgesetztID
    {
      get
      {
        return _abgesetztID;
      }
      set
      {
        if (AbgesetztID == value)
          return;

        _abgesetztID = value;
        OnPropertyChanged("AbgesetztID");
      }
    }

    private string _abgesetztBemerkung;
    /// <summary>
    /// AbgesetztBemerkung
    /// </summary>
    [DataMember]
    public string AbgesetztBemerkung
    {
      get
      {
        return _abgesetztBemerkung;
      }
      set
      {
        if (AbgesetztBemerkung == value)
          return;

        _abgesetztBemerkung = value;
        OnPropertyChanged("AbgesetztBemerkung");
      }
    }

    /// <summary>
    /// The Vorzeitig group mirrors the Abgesetzt group: a nullable date, a Mitarbeiter reference
    /// and a remark, each copied independently.
    /// </summary>
    private DateTimeOffset? _vorzeitigDatum;
    /// <summary>
    /// VorzeitigDatum
    /// </summary>
    [DataMember]
    public DateTimeOffset? VorzeitigDatum
    {
      get
      {
        return _vorzeitigDatum;
      }
      set
      {
        if (VorzeitigDatum == value)
          return;

        _vorzeitigDatum = value;
        OnPropertyChanged("VorzeitigDatum");
      }
    }

    private int? _vorzeitigID;
    /// <summary>
    /// VorzeitigID
    /// </summary>
    [DataMember]
    [ReferenceField(ReferenceFieldType.Mitarbeiter)]
    public int? VorzeitigID
    {
      get
      {
        return _vorzeitigID;
      }
      set
      {
        if (VorzeitigID == value)
          return;

        _vorzeitigID = value;
        OnPropertyChanged("VorzeitigID");
      }
    }

    private string _vorzeitigBemerkung;
    /// <summary>
    /// VorzeitigBemerkung
    /// </summary>
    [DataMember]
    public string VorzeitigBemerkung
    {
      get
      {
        return _vorzeitigBemerkung;
      }
      set
      {
        if (VorzeitigBemerkung == value)
          return;

        _vorzeitigBemerkung = value;
        OnPropertyChanged("VorzeitigBemerkung");
      }
    }

    private DateTimeOffset? _visiertDatum;
    /// <summary>
    /// VisiertDatum
    /// </summary>
    [DataMember]
    public DateTimeOffset? VisiertDatum
    {
      get
      {
        return _visiertDatum;
      }
      set
      {
        if (VisiertDatum == value)
          return;

        _visiertDatum = value;
        OnPropertyChanged("VisiertDatum");
      }
    }

    /// <summary>
    /// The backing field is spelled _viesiertID, while the property and the change notification use
    /// VisiertID.
    /// </summary>
    private int? _viesiertID;
    /// <summary>
    /// VisiertID
    /// </summary>
    [DataMember]
    [ReferenceField(ReferenceFieldType.Mitarbeiter)]
    public int? VisiertID
    {
      get
      {
        return _viesiertID;
      }
      set
      {
        if (VisiertID == value)
          return;

        _viesiertID = value;
        OnPropertyChanged("VisiertID");
      }
    }
    
    /// <summary>
    /// Holds a PlaningTypeEnum value as an int. Merge casts the representation's value to int here
    /// and back to PlaningTypeEnum for its switch, so an unknown number is stored but fills no
    /// planning group.
    /// </summary>
    private int _planingType;
    /// <summary>
    /// PlaningType
    /// </summary>
    [DataMember]
    public int PlaningType
    {
      get
      {
        return _planingType;
      }
      set
      {
        if (PlaningType == value)
          return;

        _planingType = value;
        OnPropertyChanged("PlaningType");
      }
    }

    /// <summary>
    /// Merge writes the Bedarf fields only when PlaningType is Bedarf; null means no amount.
    /// </summary>
    private decimal? _bedarfMenge;
    /// <summary>
    /// BedarfMenge
    /// </summary>
    [DataMember]
    public decimal? BedarfMenge
    {
      get
      {
        return _bedarfMenge;
      }
      set
      {
        if (BedarfMenge == value)
          return;

        _bedarfMenge = value;
        OnPropertyChanged("BedarfMenge");
      }
    }

    private decimal? _bedarfMaxMenge;
    /// <summary>
    /// BedarfMaxMenge
    /// </summary>
    [DataMember]
    public decimal? BedarfMaxMenge
    {
      get
      {
        return _bedarfMaxMenge;
      }
      set
      {
        if (BedarfMaxMenge == value)
          return;

        _bedarfMaxMenge = value;
        OnPropertyChanged("BedarfMaxMenge");
      }
    }

    private string _bedarfBemerkung;
    /// <summary>
    /// BedarfBemerkung
    /// </summary>
    [DataMember]
    public string BedarfBemerkung
    {
      get
      {
        return _bedarfBemerkung;
      }
      set
      {
        if (BedarfBemerkung == value)
          return;

        _bedarfBemerkung = value;
        OnPropertyChanged("BedarfBemerkung");
      }
    }

    /// <summary>
    /// Merge fills the Intervall fields only for PlaningType Intervall; otherwise they keep their
    /// earlier values.
    /// </summary>
    private int? _intervalSchichtID;
    /// <summary>
    /// IntervallSchichtID
    /// </summary>
    [DataMember]
    [ReferenceField(ReferenceFieldType.Schicht)]
    public int? IntervallSchichtID
    {
      get
      {
        return _intervalSchichtID;
      }
      set
      {
        if (IntervallSchichtID == value)
          return;

        _intervalSchichtID = value;
        OnPropertyChanged("IntervallSchichtID");
      }
    }

    private int? _intervallEinheitID;
    /// <summary>
    /// IntervalEinheitID
    /// </summary>
    [DataMember]
    [ReferenceField(LookUpTypeEnum.IntervallEinheit)]
    public int? IntervallEinheitID
    {
      get
      {
        return _intervallEinheitID;
      }
      set
      {
        if (IntervallEinheitID == value)
          return;

        _intervallEinheitID = value;
        OnPropertyChanged("IntervallEinheitID");
      }
    }

    /// <summary>
    /// Nullable interval count paired with IntervallEinheitID; nothing here checks that it is
    /// positive.
    /// </summary>
    private int? _intervall;
    /// <summary>
    /// Intervall
    /// </summary>
    [DataMember]
    public int? Intervall
    {
      get
      {
        return _intervall;
      }
      set
      {
        if (Intervall == value)
          return;

        _intervall = value;
        OnPropertyChanged("Intervall");
      }
    }

    /// <summary>
    /// IntervallVon and IntervallBis are TimeSpan values without a date, unlike the DateTimeOffset
    /// Von and Bis of the definition.
    /// </summary>
    private TimeSpan? _intervallVon;
    /// <summary>
    /// IntervallVon
    /// </summary>
    [DataMember]
    public TimeSpan? IntervallVon
    {
      get
      {
        return _intervallVon;
      }
      set
      {
        if (IntervallVon == value)
          return;

        _intervallVon = value;
        OnPropertyChanged("IntervallVon");
      }
    }

    private TimeSpan? _intervallBis;
    /// <summary>
    /// IntervallBis
    /// </summary>
    [DataMember]
    public TimeSpan? IntervallBis
    {
      get
      {
        return _intervallBis;
      }
      set
      {
        if (IntervallBis == value)
          return;

        _intervallBis = value;
        OnPropertyChanged("IntervallBis");
      }
    }

    /// <summary>
    /// Decimal equality ignores scale, so setting 2.00 over 2.0 raises no notification and keeps
    /// the old scale.
    /// </summary>
    private decimal? _intervallMenge;
    /// <summary>
    /// IntervallMenge
    /// </summary>
    [DataMember]
    public decimal? IntervallMenge
    {
      get
      {
        return _intervallMenge;
      }
      set
      {
        if (IntervallMenge == value)
          return;

        _intervallMenge = value;
        OnPropertyChanged("IntervallMenge");
      }
    }

    private bool? _intervallZeitPunkt;
    /// <summary>
    /// IntervallZeitPunkt
    /// </summary>
    [DataMember]
    public bool? IntervallZeitPunkt
    {
      get
      {
        return _intervallZeitPunkt;
      }
      set
      {
        if (IntervallZeitPunkt == value)
          return;

        _intervallZeitPunkt = value;
        OnPropertyChanged("IntervallZeitPunkt");
      }
    }

    /// <summary>
    /// TabelleMo through TabelleSo are seven nullable flags that Merge sets only for PlaningType
    /// Tabelle; null and false compare as different, so switching between them notifies.
    /// </summary>
    private bool? _tabelleMo;
    /// <summary>
    /// TabelleMo
    /// </summary>
    [DataMember]
    public bool? TabelleMo
    {
      get
      {
        return _tabelleMo;
      }
      set
      {
        if (TabelleMo == value)
          return;

        _tabelleMo = value;
        OnPropertyChanged("TabelleMo");
      }
    }

    private bool? _tabelleDi;
    /// <summary>
    /// TabelleDi
    /// </summary>
    [DataMember]
    public bool? TabelleDi
    {
      get
      {
        return _tabelleDi;
      }
      set
      {
        if (TabelleDi == value)
          return;

        _tabelleDi = value;
        OnPropertyChanged("TabelleDi");
      }
    }

    private bool? _tabelleMi;
    /// <summary>
    /// TabelleMi
    /// </summary>
    [DataMember]
    public bool? TabelleMi
    {
      get
      {
        return _tabelleMi;
      }
      set
      {
        if (TabelleMi == value)
          return;

        _tabelleMi = value;
        OnPropertyChanged("TabelleMi");
      }
    }

    private bool? _tabelleDo;
    /// <summary>
    /// TabelleDo
    /// </summary>
    [DataMember]
    public bool? TabelleDo
    {
      get
      {
        return _tabelleDo;
      }
      set
      {
        if (TabelleDo == value)
          return;

        _tabelleDo = value;
        OnPropertyChanged("TabelleDo");
      }
    }

    private bool? _tabelleFr;
    /// <summary>
    /// TabelleFr
    /// </summary>
    [DataMember]
    public bool? TabelleFr
    {
      get
      {
        return _tabelleFr;
      }
      set
      {
        if (TabelleFr == value)
          return;

        _tabelleFr = value;
        OnPropertyChanged("TabelleFr");
      }
    }

    private bool? _tabelleSa;
    /// <summary>
    /// TabelleSa
    /// </summary>
    [DataMember]
    public bool? TabelleSa
    {
      get
      {
        return _tabelleSa;
      }
      set
      {
        if (TabelleSa == value)
          return;

        _tabelleSa = value;
        OnPropertyChanged("TabelleSa");
      }
    }

    private bool? _tabelleSo;
    /// <summary>
    /// TabelleSo
    /// </summary>
    [DataMember]
    public bool? TabelleSo
    {
      get
      {
        return _tabelleSo;
      }
      set
      {
        if (TabelleSo == value)
          return;

        _tabelleSo = value;
        OnPropertyChanged("TabelleSo");
      }
    }
    #endregion GlobalID

    /// <summary>
    /// Hides the base Copy with new instead of overriding it, so only calls through a
    /// MedikationDefBO reference get this typed result; the cast throws InvalidCastException if the
    /// base returns another type.
    /// </summary>
    public new MedikationDefBO Copy()
    {
      return (MedikationDefBO)base.Copy();
    }

    /// <summary>
    /// Same pattern as Copy, narrowing base.Clone to this type.
    /// </summary>
    public new MedikationDefBO Clone()
    {
      return (MedikationDefBO)base.Clone();
    }

    /// <summary>
    /// Passes another MedikationDefBO to the base Merge; arguments typed as a resource
    /// representation take the overloads below instead.
    /// </summary>
    public void Merge(MedikationDefBO other)
    {
      base.Merge(other);
    }

    #region Extensions
    public override void Merge(ResourceRepresentationBase rr)
    {
      // Runs before the type check, so whatever the base merge changes has already happened when a
      // non-MedikationRR leads to the exception.
      base.Merge(rr);

      // The as cast yields null for any type other than MedikationRR, which leads to
      // NotSupportedException.
      MedikationRR medikationRR = rr as MedikationRR;
      // The static type MedikationRR selects Merge(MedikationRR), not this override, so there is
      // no recursion.
      if (medikationRR != null)
        Merge(medikationRR);
      else
        throw new NotSupportedException("Can merge only MedikationRR");
    }

    /// <summary>
    /// Copies each value through the property setters rather than the fields, so every changed
    /// property raises its own notification; rr and rr.PlaningDescription must not be null, as both
    /// are dereferenced without a check.
    /// </summary>
    public void Merge(MedikationRR rr)
    {
        //BasicID
        this.ID = rr.ID;
        // ID and GlobalID are inherited and overwritten first, so the object takes the
        // representation's identity.
        this.GlobalID = rr.GlobalID;

        //FE
        this.BewohnerID = rr.BewohnerID;
        this.ReiterTypID = rr.ReiterTypID;
        this.MedikationDatum = rr.MedikationDatum;
        this.MedikamentID = rr.MedikamentID;
        this.MedikamentBemerkung = rr.MedikamentBemerkung;
        this.AufDauer = rr.AufDauer;
        this.Dauer = rr.Dauer;
        this.DauerBemerkung = rr.DauerBemerkung;
        this.Von = rr.Von;
        this.Bis = rr.Bis;
        this.FachPersonID = rr.FachPersonID;
        this.FachPersonBemerkung = rr.FachPersonBemerkung;
        this.MedikationArtID = rr.MedikationArtID;
        this.ApplikationID = rr.ApplikationID;
        this.RichtInfoID = rr.RichtInfoID;
        this.ForceLNVisible = rr.ForceLNVisible;
        this.AbgesetztBemerkung = rr.AbgesetztBemerkung;
        this.AbgesetztDatum = rr.AbgesetztDatum;
        this.AbgesetztID = rr.AbgesetztID;
        this.VorzeitigBemerkung = rr.VorzeitigBemerkung;
        this.VorzeitigDatum = rr.VorzeitigDatum;
        this.VorzeitigID = rr.VorzeitigID;
        this.VisiertDatum = rr.VisiertDatum;
        this.VisiertID = rr.VisiertID;
        // The description's enum is cast to int for storage; if it reports Bedarf, PlaningType
        // becomes that member's numeric value and the switch below picks the Bedarf case.
        this.PlaningType = (int)rr.PlaningDescription.PlaningType;
        // IsActive and LoschBemerkung are inherited members that this merge also overwrites.
        this.IsActive = rr.IsActive;
        this.LoschBemerkung = rr.LoschBemerkung;
        
        //PlaningDef
        switch ((PlaningTypeEnum)rr.PlaningDescription.PlaningType)
        {
          // Only the group for the current type is written; fields of the other groups keep the
          // values they held before this merge. For example, a Bedarf merge into an object that
          // held Intervall 8 leaves Intervall at 8.
          case PlaningTypeEnum.Bedarf:
            this.BedarfMenge = rr.PlaningDescription.BedarfMenge;
            this.BedarfMaxMenge = rr.PlaningDescription.BedarfMaxMenge;
            this.BedarfBemerkung = rr.PlaningDescription.BedarfBemerkung;
            break;
          // Three names differ from the description: IntervalEinheitID, SchichtID and ZeitPunkt
          // feed IntervallEinheitID, IntervallSchichtID and IntervallZeitPunkt.
          case PlaningTypeEnum.Intervall:
            this.Intervall = rr.PlaningDescription.Intervall;
            this.IntervallEinheitID = rr.PlaningDescription.IntervalEinheitID;
            this.IntervallSchichtID = rr.PlaningDescription.SchichtID;
            this.IntervallVon = rr.PlaningDescription.IntervallVon;
            this.IntervallBis = rr.PlaningDescription.IntervallBis;
            this.IntervallMenge = rr.PlaningDescription.IntervallMenge;
            this.IntervallZeitPunkt = rr.PlaningDescription.ZeitPunkt;
            break;
          // Copies the seven flags as they are, including nulls.
          case PlaningTypeEnum.Tabelle:
            this.TabelleMo = rr.PlaningDescription.TabelleMo;
            this.TabelleDi = rr.PlaningDescription.TabelleDi;
            this.TabelleMi = rr.PlaningDescription.TabelleMi;
            this.TabelleDo = rr.PlaningDescription.TabelleDo;
            this.TabelleFr = rr.PlaningDescription.TabelleFr;
            this.TabelleSa = rr.PlaningDescription.TabelleSa;
            this.TabelleSo = rr.PlaningDescription.TabelleSo;
            break;
          // Custom writes no planning fields, and a value matching no case falls through the
          // switch the same way.
          case PlaningTypeEnum.Custom:
            break;
        }

        #endregion Extensions
      }
    }
}
