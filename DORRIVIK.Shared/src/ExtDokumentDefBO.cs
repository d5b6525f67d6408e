/*
 * Persisted external-document record keyed by an int ID, holding BewohnerID, the
 * DokumentDatum-to-Bis range, name and origin, a ReadOnly flag and two lookup references. It can
 * be built from, or merged with, a ResourceRepresentationBase. Merge(object) routes such input to
 * Merge(ResourceRepresentationBase), which runs the base merge and then accepts only a
 * V1_Level1.ExtDokumentRR, copying its fields through the setters. Any other object goes to the
 * base merge with its int-ID guard.
 */
using System;
using System.Diagnostics;
using SQLite;
using System.Runtime.Serialization;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.Backend.RR;
using V1_Level1 = DORRIVIK.Shared.Backend.RR.V1_Level1;

namespace DORRIVIK.Shared
{
  [DebuggerDisplay("{GetType()} {DokumentName} - {DokumentDatum}")]
  [DataContract]
  public class ExtDokumentDefBO : EDKMBOBase<int>
  {
    #region members
    private int _bewohnerID;
    private DateTimeOffset? _dokumentDatum;
    public string _dokumentName;
    private string _dokumentUrsprung;
    private DateTimeOffset? _bis;
    private bool _readOnly;
    private int? _dokumentKategorieID;
    private int? _verfugungTypID;
    #endregion members


    #region construction
    public ExtDokumentDefBO()
    : base()
    {
    }

    public ExtDokumentDefBO(ResourceRepresentationBase rr) : base()
    {
      // Calls the virtual ResourceRepresentationBase overload, so an unsupported representation
      // makes the constructor throw NotSupportedException.
      this.Merge(rr);
    }
    #endregion construction


    #region properties
    /// <summary>
    /// Indexed creates a SQLite index on this column.
    /// </summary>
    [IndexedAttribute]
    [DataMember]
    public int BewohnerID
    {
      get
      {
        return _bewohnerID;
      }
      set
      {
        if(this.BewohnerID == value)
          return;

        _bewohnerID = value;
        OnPropertyChanged("BewohnerID");
      }
    }


    [DataMember]
    public DateTimeOffset? DokumentDatum
    {
      get
      {
        return _dokumentDatum;
      }
      set
      {
        if(this.DokumentDatum == value)
          return;

        _dokumentDatum = value;
        OnPropertyChanged("DokumentDatum");
      }
    }


    [DataMember]
    public string DokumentName
    {
      get
      {
        return _dokumentName;
      }
      set
      {
        if(this.DokumentName == value)
          return;

        _dokumentName = value;
        OnPropertyChanged("DokumentName");
      }
    }


    [DataMember]
    public string DokumentUrsprung
    {
      get
      {
        return _dokumentUrsprung;
      }
      set
      {
        if(this.DokumentUrsprung == value)
          return;

        _dokumentUrsprung = value;
        OnPropertyChanged("DokumentUrsprung");
      }
    }


    [DataMember]
    public DateTimeOffset? Bis
    {
      get
      {
        return _bis;
      }
      set
      {
        if(this.Bis == value)
          return;

        _bis = value;
        OnPropertyChanged("Bis");
      }
    }


    [DataMember]
    public bool ReadOnly
    {
      get
      {
        return _readOnly;
      }
      set
      {
        if(this.ReadOnly == value)
          return;

        _readOnly = value;
        OnPropertyChanged("ReadOnly");
      }
    }


    /// <summary>
    /// ReferenceField names the lookup type this nullable ID points into, here DokumentKategorie.
    /// </summary>
    [DataMember]
    [ReferenceField(LookUpTypeEnum.DokumentKategorie)]
    public int? DokumentKategorieID
    {
      get
      {
        return _dokumentKategorieID;
      }
      set
      {
        if(this.DokumentKategorieID == value)
          return;

        _dokumentKategorieID = value;
        OnPropertyChanged("DokumentKategorieID");
      }
    }


    [DataMember]
    [ReferenceField(LookUpTypeEnum.VerfugungTyp)]
    public int? VerfugungTypID
    {
      get
      {
        return _verfugungTypID;
      }
      set
      {
        if(this.VerfugungTypID == value)
          return;

        _verfugungTypID = value;
        OnPropertyChanged("VerfugungTypID");
      }
    }
    #endregion properties


    #region methods
    /// <summary>
    /// Copy carries GlobalID and ID over, while Clone does not set them itself. Both wrappers only
    /// narrow the return type.
    /// </summary>
    public new ExtDokumentDefBO Copy()
    {
      return (ExtDokumentDefBO)base.Copy();
    }


    public new ExtDokumentDefBO Clone()
    {
      return (ExtDokumentDefBO)base.Clone();
    }


    public override void Merge(object other)
    {
      if (other is ResourceRepresentationBase)
      {
        this.Merge(other as ResourceRepresentationBase);
      }
      else
        base.Merge(other);
    }


    /// <summary>
    /// The cast to object selects the object overload in the base chain, which for int IDs keeps a
    /// positive ID from turning negative.
    /// </summary>
    public void Merge(ExtDokumentDefBO other)
    {
      base.Merge((object)other);
    }


    public override void Merge(ResourceRepresentationBase rr)
    {
      // The base part is applied before the type check, so for an unsupported type it has already
      // run when the exception is thrown.
      base.Merge(rr);

      if (rr is V1_Level1.ExtDokumentRR)
      {
        this.Merge(rr as V1_Level1.ExtDokumentRR);
      }
      else
        throw new NotSupportedException("Can merge only ExtDokumentRR");
    }


    public void Merge(V1_Level1.ExtDokumentRR rr)
    {
      // GlobalID and ID come first. The setters in this class notify only when their value
      // actually changes, so merging identical data raises no events from them.
      this.GlobalID = rr.GlobalID;
      this.ID = rr.ID;

      this.BewohnerID = rr.BewohnerID;
      this.DokumentDatum = rr.DokumentDatum;
      this.DokumentName = rr.DokumentName;
      this.DokumentUrsprung = rr.DokumentUrsprung;
      this.Bis = rr.Bis;
      this.ReadOnly = rr.ReadOnly;
      this.DokumentKategorieID = rr.DokumentKategorieID;
      this.VerfugungTypID = rr.VerfugungTypID;
      this.IsActive = rr.IsActive;
      this.LoschBemerkung = rr.LoschBemerkung;
    }
    #endregion methods
  }
}
