/*
 * Holds one ComburTest record: a BewohnerID, a test date, optional staff and Reiter references, a
 * text value and a nullable lookup ID for each measured item from Lc to Haemoglobin, plus a
 * UrinTypID and a Bemerkung. Values arrive either through the property setters or through Merge.
 * The RR constructor and Merge(object) both reach Merge(ResourceRepresentationBase). That method
 * lets EDKMBOBase copy identity, audit fields and ValidAt, then dispatches on the runtime type to
 * one of two field-by-field copies. Every copy goes through the setters, so only values that
 * really differ raise OnPropertyChanged.
 */
using System;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.Backend.RR;
using DORRIVIK.Shared.Backend.RR.V1_Level1;

namespace DORRIVIK.Shared
{
    #region ComburTestDefBO

    /// <summary>
    /// The Business Object that represents the "ComburTest" entity.
    /// </summary>
    [DataContract]
    [System.Diagnostics.DebuggerDisplay("{GetType()} {ComburTestDatum}")]
    public class ComburTestDefBO : EDKMBOBase<int>
    {
    /// <summary>
    /// Each of these fields is written only through its property setter, both Merge copies
    /// included, so every assignment passes that setter's equality check.
    /// </summary>
    private Guid? _reiterTypID;
    private int _bewohnerID;
    private DateTimeOffset _ComburTestDatum;
    private int? _fachPersonID;
    private int? _mitarbeiterID;
    /// <summary>
    /// Each text result has a matching nullable ID field further down (_lc with _lcID, _nitrit with
    /// _nitritID, and so on). Both Merge copies fill the text and the ID independently, so nothing
    /// in this class keeps a pair consistent.
    /// </summary>
    private string _lc;
    private string _nitrit;
    private string _pH;
    private string _eiweiss;
    private string _glucose;
    private string _keton;
    private string _urobilinogen;
    private string _bilirubin;
    private string _blut;
    private string _haemoglobin;
    private string _bemerkung;
    private int? _lcID;
    private int? _nitritID;
    private int? _pHID;
    private int? _eiweissID;
    private int? _glucoseID;
    private int? _ketonID;
    private int? _urobilinogenID;
    private int? _bilirubinID;
    private int? _blutID;
    private int? haemoglobinID;
    /// <summary>
    /// Only the V1_Level12 merge reads UrinTypID from the representation; the other merge sets it
    /// to null.
    /// </summary>
    private int? urinTypID;

    public ComburTestDefBO()
    {
    
    }

    /// <summary>
    /// This is a virtual call to the Merge(ResourceRepresentationBase) override below. It runs
    /// after the EDKMBOBase constructor, so the fresh GlobalID and ModifiedOn set there are
    /// replaced by the representation's values. An unsupported representation type makes this
    /// constructor throw NotSupportedException.
    /// </summary>
    public ComburTestDefBO(ResourceRepresentationBase rr)
    {
    Merge(rr);
    }

    /// <summary>
    /// Gets or sets the ReiterTypID.
    /// </summary>
    [DataMember]
    [ReferenceField(ReferenceFieldType.Reiter)]
    public Guid? ReiterTypID
    {get {return _reiterTypID;} set
      {
        // Guid? equality is lifted: two nulls count as equal and null against a value does not, so
        // assigning null over null raises no notification.
        if ((ReiterTypID == value))
          return;
        _reiterTypID = value;
        OnPropertyChanged("ReiterTypID");
      }}

    /// <summary>
    /// Gets or sets the BewohnerID.
    /// </summary>
    [DataMember]
    [global::SQLite.Indexed]
    public int BewohnerID
    {get {return _bewohnerID;} set
      {
        // Because of the early return, OnPropertyChanged fires only on a real change; a Merge that
        // copies an unchanged BewohnerID raises nothing.
        if ((BewohnerID == value))
          return;
        _bewohnerID = value;
        OnPropertyChanged("BewohnerID");
      }}

    /// <summary>
    /// Gets or sets the ComburTestDatum.
    /// </summary>
    [DataMember]
    public DateTimeOffset ComburTestDatum
    {get {return _ComburTestDatum;} set
      {
        // DateTimeOffset equality compares the UTC instant, not the offset. With 10:00 +01:00
        // stored, assigning 09:00 +00:00 returns here, so the stored offset stays +01:00 and no
        // change is raised.
        if ((ComburTestDatum == value))
          return;
        _ComburTestDatum = value;
        OnPropertyChanged("ComburTestDatum");
      }}

    /// <summary>
    /// Gets or sets the FachPersonID.
    /// </summary>
    [DataMember]
    [ReferenceField(ReferenceFieldType.FachPerson)]
    public int? FachPersonID
    {get {return _fachPersonID;} set
      {
        if ((FachPersonID == value))
          return;
        _fachPersonID = value;
        OnPropertyChanged("FachPersonID");
      }}

    /// <summary>
    /// Gets or sets the MitarbeiterID.
    /// </summary>
    [DataMember]
    [ReferenceField(ReferenceFieldType.Mitarbeiter)]
    public int? MitarbeiterID
    {get {return _mitarbeiterID;} set
      {
        if ((MitarbeiterID == value))
          return;
        _mitarbeiterID = value;
        OnPropertyChanged("MitarbeiterID");
      }}

    /// <summary>
    /// Gets or sets the LC.
    /// </summary>
    [DataMember]
    public string Lc
    {get {return _lc;} set
      {
        // String == compares ordinal value, not reference. An equal string held in another
        // instance is ignored, but "abc" replacing "ABC" counts as a change and is stored.
        if ((Lc == value))
          return;
        _lc = value;
        OnPropertyChanged("Lc");
      }}

    /// <summary>
    /// Gets or sets the Nitrit.
    /// </summary>
    [DataMember]
    public string Nitrit
    {get {return _nitrit;} set
      {
        if ((Nitrit == value))
          return;
        _nitrit = value;
        OnPropertyChanged("Nitrit");
      }}

    /// <summary>
    /// Gets or sets the PH.
    /// </summary>
    [DataMember]
    public string PH
    {get {return _pH;} set
      {
        if ((PH == value))
          return;
        _pH = value;
        OnPropertyChanged("PH");
      }}

    /// <summary>
    /// Gets or sets the Eiweiss.
    /// </summary>
    [DataMember]
    public string Eiweiss
    {get {return _eiweiss;} set
      {
        if ((Eiweiss == value))
          return;
        _eiweiss = value;
        OnPropertyChanged("Eiweiss");
      }}

    /// <summary>
    /// Gets or sets the Glucose.
    /// </summary>
    [DataMember]
    public string Glucose
    {get {return _glucose;} set
      {
        if ((Glucose == value))
          return;
        _glucose = value;
        OnPropertyChanged("Glucose");
      }}

    /// <summary>
    /// Gets or sets the Keton.
    /// </summary>
    [DataMember]
    public string Keton
    {get {return _keton;} set
      {
        if ((Keton == value))
          return;
        _keton = value;
        OnPropertyChanged("Keton");
      }}

    /// <summary>
    /// Gets or sets the Urobilinogen.
    /// </summary>
    [DataMember]
    public string Urobilinogen
    {get {return _urobilinogen;} set
      {
        if ((Urobilinogen == value))
          return;
        _urobilinogen = value;
        OnPropertyChanged("Urobilinogen");
      }}

    /// <summary>
    /// Gets or sets the Bilirubin.
    /// </summary>
    [DataMember]
    public string Bilirubin
    {get {return _bilirubin;} set
      {
        if ((Bilirubin == value))
          return;
        _bilirubin = value;
        OnPropertyChanged("Bilirubin");
      }}

    /// <summary>
    /// Gets or sets the Blut.
    /// </summary>
    [DataMember]
    public string Blut
    {get {return _blut;} set
      {
        if ((Blut == value))
          return;
        _blut = value;
        OnPropertyChanged("Blut");
      }}

    /// <summary>
    /// Gets or sets the Haemoglobin.
    /// </summary>
    [DataMember]
    public string Haemoglobin
    {get {return _haemoglobin;} set
      {
        if ((Haemoglobin == value))
          return;
        _haemoglobin = value;
        OnPropertyChanged("Haemoglobin");
      }}

    /// <summary>
    /// Gets or sets the Bemerkung.
    /// </summary>
    [DataMember]
    public string Bemerkung
    {get {return _bemerkung;} set
      {
        if ((Bemerkung == value))
          return;
        _bemerkung = value;
        OnPropertyChanged("Bemerkung");
      }}

    /// <summary>
    /// Gets or sets the LcID.
    /// </summary>
    [DataMember]
    [ReferenceField(LookUpTypeEnum.CBLc)]
    public int? LcID
    {get {return _lcID;} set
      {
        // LcID carries a ReferenceField lookup type while Lc carries none; each ID property below
        // follows the same pattern with its own LookUpTypeEnum value.
        if ((LcID == value))
          return;
        _lcID = value;
        OnPropertyChanged("LcID");
      }}

    /// <summary>
    /// Gets or sets the NitritID.
    /// </summary>
    [DataMember]
    [ReferenceField(LookUpTypeEnum.CBNitrint)]
    public int? NitritID
    {get {return _nitritID;} set
      {
        if ((NitritID == value))
          return;
        _nitritID = value;
        OnPropertyChanged("NitritID");
      }}

    /// <summary>
    /// Gets or sets the PHID.
    /// </summary>
    [DataMember]
    [ReferenceField(LookUpTypeEnum.CBPH)]
    public int? PHID
    {get {return _pHID;} set
      {
        if ((PHID == value))
          return;
        _pHID = value;
        OnPropertyChanged("PHID");
      }}

    /// <summary>
    /// Gets or sets the EiweissID.
    /// </summary>
    [DataMember]
    [ReferenceField(LookUpTypeEnum.CBEiweiss)]
    public int? EiweissID
    {get {return _eiweissID;} set
      {
        if ((EiweissID == value))
          return;
        _eiweissID = value;
        OnPropertyChanged("EiweissID");
      }}

    /// <summary>
    /// Gets or sets the GlucoseID.
    /// </summary>
    [DataMember]
    [ReferenceField(LookUpTypeEnum.CBGlucose)]
    public int? GlucoseID
    {get {return _glucoseID;} set
      {
        if ((GlucoseID == value))
          return;
        _glucoseID = value;
        OnPropertyChanged("GlucoseID");
      }}

    /// <summary>
    /// Gets or sets the KetonID.
    /// </summary>
    [DataMember]
    [ReferenceField(LookUpTypeEnum.CBKeton)]
    public int? KetonID
    {get {return _ketonID;} set
      {
        if ((KetonID == value))
          return;
        _ketonID = value;
        OnPropertyChanged("KetonID");
      }}

    /// <summary>
    /// Gets or sets the UrobilinogenID.
    /// </summary>
    [DataMember]
    [ReferenceField(LookUpTypeEnum.CBUrobilinogen)]
    public int? UrobilinogenID
    {get {return _urobilinogenID;} set
      {
        if ((UrobilinogenID == value))
          return;
        _urobilinogenID = value;
        OnPropertyChanged("UrobilinogenID");
      }}

    /// <summary>
    /// Gets or sets the BilirubinID.
    /// </summary>
    [DataMember]
    [ReferenceField(LookUpTypeEnum.CBBilirubin)]
    public int? BilirubinID
    {get {return _bilirubinID;} set
      {
        if ((BilirubinID == value))
          return;
        _bilirubinID = value;
        OnPropertyChanged("BilirubinID");
      }}

    /// <summary>
    /// Gets or sets the BlutID.
    /// </summary>
    [DataMember]
    [ReferenceField(LookUpTypeEnum.CBBlut)]
    public int? BlutID
    {get {return _blutID;} set
      {
        if ((BlutID == value))
          return;
        _blutID = value;
        OnPropertyChanged("BlutID");
      }}

    /// <summary>
    /// Gets or sets the HaemoglobinID.
    /// </summary>
    [DataMember]
    [ReferenceField(LookUpTypeEnum.CBHaemoglobin)]
    public int? HaemoglobinID
    {get {return haemoglobinID;} set
      {
        if ((HaemoglobinID == value))
          return;
        haemoglobinID = value;
        OnPropertyChanged("HaemoglobinID");
      }}

    /// <summary>
    /// Gets or sets the UrinTypID.
    /// </summary>
    [DataMember]
    [ReferenceField(LookUpTypeEnum.CBUrinTyp)]
    public int? UrinTypID
    {get {return urinTypID;} set
      {
        if ((UrinTypID == value))
          return;
        urinTypID = value;
        OnPropertyChanged("UrinTypID");
      }}

    /// <summary>
    /// Copies the <see cref="ComburTestDefBO"/> object.
    /// </summary>
    /// <returns>The copied <see cref="ComburTestDefBO"/> object.</returns>
    public new ComburTestDefBO Copy()
    {
      // Because this is declared new rather than override, a caller holding the object as its base
      // type gets the base Copy. The explicit cast throws InvalidCastException if base.Copy
      // returns an object of another type.
      return (ComburTestDefBO) base.Copy();
    }

    /// <summary>
    /// Clones this instance.
    /// </summary>
    /// <returns>The cloned <see cref="ComburTestDefBO"/> object.</returns>
    public new ComburTestDefBO Clone()
    {
      // Same hiding and cast rule as Copy, applied to the base Clone.
      return (ComburTestDefBO)base.Clone();
    }

    /// <summary>
    /// Any ResourceRepresentationBase goes to the typed RR merge. Every other argument goes to the
    /// base Merge(object), null included, because 'is' is false for null.
    /// </summary>
    public override void Merge(object other)
    {
    if (other is ResourceRepresentationBase)
    {
      // The static type produced by 'as' selects the Merge(ResourceRepresentationBase) overload,
      // so this call does not recurse into Merge(object).
      this.Merge(other as ResourceRepresentationBase);
      return;
    }
      base.Merge(other);
    }

    /// <summary>
    /// A base.Merge call is non-virtual, so another ComburTestDefBO never passes through the
    /// Merge(object) override above.
    /// </summary>
    public void Merge(ComburTestDefBO other)
    {
      base.Merge(other);
    }

    public override void Merge(ResourceRepresentationBase rr)
    {
      // This runs first, so GlobalID, the audit fields and ValidAt are set before the typed copy
      // sets GlobalID again. If no branch matches, these base fields are already overwritten when
      // the exception is thrown.
      base.Merge(rr);
    // The unqualified ComburTestRR resolves through the file's using directives and is tested
    // before the V1_Level12 type; any other representation ends in NotSupportedException.
    if (rr is ComburTestRR)
    Merge(rr as ComburTestRR);
    else if (rr is global::DORRIVIK.Shared.Backend.RR.V1_Level12.ComburTestRR)
    Merge(rr as global::DORRIVIK.Shared.Backend.RR.V1_Level12.ComburTestRR);
    else
    throw new NotSupportedException("Can merge only ComburTestRR");
    }

    public void Merge(ComburTestRR rr)
    {
    // Copies every field through its setter in this order, so each changed value raises its own
    // notification. Nulls in the representation replace local values rather than being skipped.
    this.GlobalID = rr.GlobalID;
    this.ID = rr.ID;
    this.BewohnerID = rr.BewohnerID;
    this.ReiterTypID = rr.ReiterTypID;
    this.ComburTestDatum = rr.ComburTestDatum;
    this.MitarbeiterID = rr.MitarbeiterID;
    this.FachPersonID = rr.FachPersonID;
    this.Lc = rr.Lc;
    this.Nitrit = rr.Nitrit;
    this.PH = rr.PH;
    this.Eiweiss = rr.Eiweiss;
    this.Glucose = rr.Glucose;
    this.Keton = rr.Keton;
    this.Urobilinogen = rr.Urobilinogen;
    this.Bilirubin = rr.Bilirubin;
    this.Blut = rr.Blut;
    this.Haemoglobin = rr.Haemoglobin;
    this.LcID = rr.LcID;
    this.NitritID = rr.NitritID;
    this.PHID = rr.PHID;
    this.EiweissID = rr.EiweissID;
    this.GlucoseID = rr.GlucoseID;
    this.KetonID = rr.KetonID;
    this.UrobilinogenID = rr.UrobilinogenID;
    this.BilirubinID = rr.BilirubinID;
    this.BlutID = rr.BlutID;
    this.HaemoglobinID = rr.HaemoglobinID;
    // Merging this representation writes null here, which clears any UrinTypID set earlier.
    this.UrinTypID = null;
    this.Bemerkung = rr.Bemerkung;
    // IsActive and LoschBemerkung live in EDKMBOBase, but its Merge(ResourceRepresentationBase)
    // does not set them, so each typed copy does.
    this.IsActive = rr.IsActive;
    this.LoschBemerkung = rr.LoschBemerkung;
    }

    public void Merge(global::DORRIVIK.Shared.Backend.RR.V1_Level12.ComburTestRR rr)
    {
    // The same copy as the overload above, except that UrinTypID is taken from the representation.
    this.GlobalID = rr.GlobalID;
    this.ID = rr.ID;
    this.BewohnerID = rr.BewohnerID;
    this.ReiterTypID = rr.ReiterTypID;
    this.ComburTestDatum = rr.ComburTestDatum;
    this.MitarbeiterID = rr.MitarbeiterID;
    this.FachPersonID = rr.FachPersonID;
    this.Lc = rr.Lc;
    this.Nitrit = rr.Nitrit;
    this.PH = rr.PH;
    this.Eiweiss = rr.Eiweiss;
    this.Glucose = rr.Glucose;
    this.Keton = rr.Keton;
    this.Urobilinogen = rr.Urobilinogen;
    this.Bilirubin = rr.Bilirubin;
    this.Blut = rr.Blut;
    this.Haemoglobin = rr.Haemoglobin;
    this.LcID = rr.LcID;
    this.NitritID = rr.NitritID;
    this.PHID = rr.PHID;
    this.EiweissID = rr.EiweissID;
    this.GlucoseID = rr.GlucoseID;
    this.KetonID = rr.KetonID;
    this.UrobilinogenID = rr.UrobilinogenID;
    this.BilirubinID = rr.BilirubinID;
    this.BlutID = rr.BlutID;
    this.HaemoglobinID = rr.HaemoglobinID;
    this.UrinTypID = rr.UrinTypID;
    this.Bemerkung = rr.Bemerkung;
    this.IsActive = rr.IsActive;
    this.LoschBemerkung = rr.LoschBemerkung;
    }

    } // ComburTestDefBO
    #endregion

} // DORRIVIK.Shared
