using System;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.Backend.RR;
using DORRIVIK.Shared.Backend.RR.V1_Level1;

namespace DORRIVIK.Shared
{
    /// <summary>
    /// Wraps a <see cref="DiagnoseKatDefBO"/> object.
    /// </summary>
    [DataContract]
    [System.Diagnostics.DebuggerDisplay("{GetType()} {BO.Name}")]
    public class DiagnoseKatBO : BOEnhancer<DiagnoseKatDefBO, int>
    {
    /// <summary>
    /// Initializes a new instance of the <see cref="DiagnoseKatBO"/> class.
    /// </summary>
    /// <param name="origBO">DiagnoseKatDefBO object.</param>
    public DiagnoseKatBO(DiagnoseKatDefBO origBO) : base(origBO)
    {
    }
    } // DiagnoseKatBO



    #region DiagnoseKatDefBO

    /// <summary>
    /// The Business Object that represents the "DiagnoseKat" entity.
    /// </summary>
    [DataContract]
    [System.Diagnostics.DebuggerDisplay("{GetType()} {Name}")]
    public class DiagnoseKatDefBO : EDKMBOBase<int>
    {
    /// <summary>
    /// Holds several mandate IDs as one string of at most 250 characters; this class does not parse
    /// it.
    /// </summary>
    private string _mandIDs;
    public int? _parentID;
    private string _schlussel;
    private string _bezeichnung;
    private string _erlauterung;
    private string _version;
    private int? _vorgangerID;
    private int? _nachgangerID;

    /// <summary>
    /// Initializes a new instance of the <see cref="DiagnoseKatDefBO"/> class.
    /// </summary>
    public DiagnoseKatDefBO()
    {
    
    }

    /// <summary>
    /// Virtual Merge dispatch: only the two DiagnoseKatRR versions are accepted, anything else
    /// throws NotSupportedException.
    /// </summary>
    public DiagnoseKatDefBO(ResourceRepresentationBase rr)
    {
    Merge(rr);
    }

    #region Properties



    /// <summary>
    /// Gets or sets the MandIDs.
    /// </summary>
    [DataMember]
    [global::SQLite.MaxLength(250)]
    public string MandIDs
    {get {return _mandIDs;} set
      {
        if ((MandIDs == value))
          return;
        _mandIDs = value;
        OnPropertyChanged("MandIDs");
      }}



    /// <summary>
    /// Gets or sets the ParentID.
    /// </summary>
    [DataMember]
    public int? ParentID
    {get {return _parentID;} set
      {
        if ((ParentID == value))
          return;
        _parentID = value;
        OnPropertyChanged("ParentID");
      }}

    /// <summary>
    /// Gets or sets the Schlussel.
    /// </summary>
    [DataMember]
    [global::SQLite.MaxLength(30)]
    public string Schlussel
    {get {return _schlussel;} set
      {
        if ((Schlussel == value))
          return;
        _schlussel = value;
        OnPropertyChanged("Schlussel");
      }}

    /// <summary>
    /// Gets or sets the Bezeichnung.
    /// </summary>
    [DataMember]
    [global::SQLite.MaxLength(250)]
    public string Bezeichnung
    {get {return _bezeichnung;} set
      {
        if ((Bezeichnung == value))
          return;
        _bezeichnung = value;
        OnPropertyChanged("Bezeichnung");
      }}

    /// <summary>
    /// Gets or sets the Erlauterung.
    /// </summary>
    [DataMember]
    [global::SQLite.MaxLength(200)]
    public string Erlauterung
    {get {return _erlauterung;} set
      {
        if ((Erlauterung == value))
          return;
        _erlauterung = value;
        OnPropertyChanged("Erlauterung");
      }}

    /// <summary>
    /// Gets or sets the Version.
    /// </summary>
    [DataMember]
    [global::SQLite.MaxLength(20)]
    public string Version
    {get {return _version;} set
      {
        if ((Version == value))
          return;
        _version = value;
        OnPropertyChanged("Version");
      }}

    /// <summary>
    /// Gets or sets the VorgangerID.
    /// </summary>
    [DataMember]
    public int? VorgangerID
    {get {return _vorgangerID;} set
      {
        if ((VorgangerID == value))
          return;
        _vorgangerID = value;
        OnPropertyChanged("VorgangerID");
      }}

    /// <summary>
    /// Gets or sets the NachgangerID.
    /// </summary>
    [DataMember]
    public int? NachgangerID
    {get {return _nachgangerID;} set
      {
        if ((NachgangerID == value))
          return;
        _nachgangerID = value;
        OnPropertyChanged("NachgangerID");
      }}
    #endregion // Properties

    /// <summary>
    /// Copies the <see cref="DiagnoseKatDefBO"/> object.
    /// </summary>
    /// <returns>The copied <see cref="DiagnoseKatDefBO"/> object.</returns>
    public new DiagnoseKatDefBO Copy()
    {
      return (DiagnoseKatDefBO) base.Copy();
    }

    /// <summary>
    /// Clones this instance.
    /// </summary>
    /// <returns>The cloned <see cref="DiagnoseKatDefBO"/> object.</returns>
    public new DiagnoseKatDefBO Clone()
    {
      return (DiagnoseKatDefBO)base.Clone();
    }

    /// <summary>
    /// Transfer records take the typed path; any other object is left to the base merge.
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

    public void Merge(DiagnoseKatDefBO other)
    {
      base.Merge(other);
    }

    /// <summary>
    /// Audit fields are copied by the base first, so they are already replaced when an unsupported
    /// record throws.
    /// </summary>
    public override void Merge(ResourceRepresentationBase rr)
    {
      base.Merge(rr);
    // The unqualified DiagnoseKatRR is the V1_Level1 type. The second supported version is
    // V1_Level2 here, not V1_Level12 as for the urine test.
    if (rr is DiagnoseKatRR)
    Merge(rr as DiagnoseKatRR);
    else if (rr is global::DORRIVIK.Shared.Backend.RR.V1_Level2.DiagnoseKatRR)
    Merge(rr as global::DORRIVIK.Shared.Backend.RR.V1_Level2.DiagnoseKatRR);
    else
    throw new NotSupportedException("Can merge only DiagnoseKatRR");
    }

    /// <summary>
    /// Full overwrite from a V1_Level1 record, including GlobalID and ID; null values clear the
    /// current ones.
    /// </summary>
    public void Merge(DiagnoseKatRR rr)
    {
    this.GlobalID = rr.GlobalID;
    this.ID = rr.ID;
    // The V1_Level1 record names this field MandID, the V1_Level2 record MandIDs; both land in
    // MandIDs.
    this.MandIDs = rr.MandID;
    this.ParentID = rr.ParentID;
    this.Schlussel = rr.Schlussel;
    this.Bezeichnung = rr.Bezeichnung;
    this.Erlauterung = rr.Erlauterung;
    this.Version = rr.Version;
    this.VorgangerID = rr.VorgangerID;
    this.NachgangerID = rr.NachgangerID;
    this.IsActive = rr.IsActive;
    this.LoschBemerkung = rr.LoschBemerkung;
    }

    public void Merge(global::DORRIVIK.Shared.Backend.RR.V1_Level2.DiagnoseKatRR rr)
    {
    this.GlobalID = rr.GlobalID;
    this.ID = rr.ID;
    this.MandIDs = rr.MandIDs;
    this.ParentID = rr.ParentID;
    this.Schlussel = rr.Schlussel;
    this.Bezeichnung = rr.Bezeichnung;
    this.Erlauterung = rr.Erlauterung;
    this.Version = rr.Version;
    this.VorgangerID = rr.VorgangerID;
    this.NachgangerID = rr.NachgangerID;
    this.IsActive = rr.IsActive;
    this.LoschBemerkung = rr.LoschBemerkung;
    }

    } // DiagnoseKatDefBO
    #endregion

} // DORRIVIK.Shared
