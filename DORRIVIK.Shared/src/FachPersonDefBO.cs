/*
 * Persisted contact record for a person keyed by an int ID, holding MandIDs, a FachrichtungID
 * lookup reference, and name, address, phone, fax and email fields. Every setter stores a value
 * only when it differs and then raises OnPropertyChanged with the property name. Merge(object)
 * sends a ResourceRepresentationBase to the overload that runs the base merge and then copies
 * fields from either a V1_Level1 or a V1_Level2 FachPersonRR. That overload throws
 * NotSupportedException for any other representation. Other objects go to the int-ID guarded base
 * merge.
 */
using System;
using System.Diagnostics;
using SQLite;
using System.Runtime.Serialization;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.Backend.RR;
using V1_Level1 = DORRIVIK.Shared.Backend.RR.V1_Level1;
using V1_Level2 = DORRIVIK.Shared.Backend.RR.V1_Level2;

namespace DORRIVIK.Shared
{
  [DebuggerDisplay("{GetType()} {Name}")]
  [DataContract]
  public class FachPersonDefBO : EDKMBOBase<int>
  {
    #region members
    private string _mandIDs;
    private int? _fachRichtungID;
    private string _name;
    private string _vorName;
    private string _strasse;
    private string _plz;
    private string _ort;
    private string _tel_p;
    private string _tel_g;
    private string _fax;
    private string _mobiltel;
    private string _email;
    #endregion members


    #region contruction
    public FachPersonDefBO()
    : base()
    {
    }

    public FachPersonDefBO(ResourceRepresentationBase rr)
      : base()
    {
      // Goes through the virtual ResourceRepresentationBase overload, so the constructor throws
      // NotSupportedException for a representation that is neither FachPersonRR version.
      this.Merge(rr);
    }
    #endregion construction


    #region properties
    /// <summary>
    /// Indexed for SQLite lookups and limited to 250 characters. It is filled from MandID of a
    /// level-1 representation or from MandIDs of a level-2 one.
    /// </summary>
    [DataMember]
    [MaxLength(250)]
    [Indexed]
    public string MandIDs
    {
      get
      {
        return _mandIDs;
      }
      set
      {
        if(this.MandIDs == value)
          return;

        _mandIDs = value;
        OnPropertyChanged("MandIDs");
      }
    }


    /// <summary>
    /// ReferenceField marks this nullable ID as pointing into the FachRichtung lookup. The setter
    /// notifies under FachrichtungID, the property name, not the field name.
    /// </summary>
    [DataMember]
    [ReferenceField(LookUpTypeEnum.FachRichtung)]
    public int? FachrichtungID
    {
      get
      {
        return _fachRichtungID;
      }
      set
      {
        if(this.FachrichtungID == value)
          return;

        _fachRichtungID = value;
        OnPropertyChanged("FachrichtungID");
      }
    }


    /// <summary>
    /// Name and Vorname carry no MaxLength, unlike the address and contact fields below.
    /// </summary>
    [DataMember]
    public string Name
    {
      get
      {
        return _name;
      }
      set
      {
        if(this.Name == value)
          return;

        _name = value;
        OnPropertyChanged("Name");
      }
    }


    [DataMember]
    public string Vorname
    {
      get
      {
        return _vorName;
      }
      set
      {
        if(this.Vorname == value)
          return;

        _vorName = value;
        OnPropertyChanged("Vorname");
      }
    }


    [DataMember]
    [MaxLength(250)]
    public string Strasse
    {
      get
      {
        return _strasse;
      }
      set
      {
        if(this.Strasse == value)
          return;

        _strasse = value;
        OnPropertyChanged("Strasse");
      }
    }


    [DataMember]
    [MaxLength(250)]
    public string PLZ
    {
      get
      {
        return _plz;
      }
      set
      {
        if(this.PLZ == value)
          return;

        _plz = value;
        OnPropertyChanged("PLZ");
      }
    }


    [DataMember]
    [MaxLength(250)]
    public string Ort
    {
      get
      {
        return _ort;
      }
      set
      {
        if(this.Ort == value)
          return;

        _ort = value;
        OnPropertyChanged("Ort");
      }
    }


    [DataMember]
    [MaxLength(250)]
    public string Tel_p
    {
      get
      {
        return _tel_p;
      }
      set
      {
        if(this.Tel_p == value)
          return;

        _tel_p = value;
        OnPropertyChanged("Tel_p");
      }
    }


    [DataMember]
    [MaxLength(250)]
    public string Tel_g
    {
      get
      {
        return _tel_g;
      }
      set
      {
        if(this.Tel_g == value)
          return;

        _tel_g = value;
        OnPropertyChanged("Tel_g");
      }
    }


    [DataMember]
    [MaxLength(250)]
    public string Fax
    {
      get
      {
        return _fax;
      }
      set
      {
        if(this.Fax == value)
          return;

        _fax = value;
        OnPropertyChanged("Fax");
      }
    }


    [DataMember]
    [MaxLength(250)]
    public string Mobiltel
    {
      get
      {
        return _mobiltel;
      }
      set
      {
        if(this.Mobiltel == value)
          return;

        _mobiltel = value;
        OnPropertyChanged("Mobiltel");
      }
    }


    [DataMember]
    [MaxLength(250)]
    public string Email
    {
      get
      {
        return _email;
      }
      set
      {
        if(this.Email == value)
          return;

        _email = value;
        OnPropertyChanged("Email");
      }
    }
    #endregion properties


    #region methods
    public new FachPersonDefBO Copy()
    {
      return (FachPersonDefBO)base.Copy();
    }


    public new FachPersonDefBO Clone()
    {
      return (FachPersonDefBO)base.Clone();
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


    public void Merge(FachPersonDefBO other)
    {
      // Casting to object selects the base object overload, keeping the int-ID guard that restores
      // a positive ID if the merged one is negative.
      base.Merge((object)other);
    }


    public override void Merge(ResourceRepresentationBase rr)
    {
      // Base fields are merged before the version check, so they are already applied when an
      // unsupported type throws.
      base.Merge(rr);

      // Level 1 is tested first. The two FachPersonRR types differ only in the source of MandIDs.
      if (rr is V1_Level1.FachPersonRR)
      {
        this.Merge(rr as V1_Level1.FachPersonRR);
      }
      else if (rr is V1_Level2.FachPersonRR)
      {
        this.Merge(rr as V1_Level2.FachPersonRR);
      }
      else
        throw new NotSupportedException("Can merge only FachPersonRR");
    }


    public void Merge(V1_Level1.FachPersonRR rr)
    {
      // GlobalID and ID are set before the data fields, and each setter in this class notifies
      // only on an actual change.
      this.GlobalID = rr.GlobalID;
      this.ID = rr.ID;

      // Level 1 has a single MandID, which is stored into MandIDs unchanged.
      this.MandIDs = rr.MandID;
      this.FachrichtungID = rr.FachrichtungID;
      this.Name = rr.Name;
      this.Vorname = rr.Vorname;
      this.Strasse = rr.Strasse;
      this.PLZ = rr.PLZ;
      this.Ort = rr.Ort;
      this.Tel_p = rr.Tel_p;
      this.Tel_g = rr.Tel_g;
      this.Fax = rr.Fax;
      this.Mobiltel = rr.Mobiltel;
      this.Email = rr.Email;
      this.IsActive = rr.IsActive;
    }


    public void Merge(V1_Level2.FachPersonRR rr)
    {
      this.GlobalID = rr.GlobalID;
      this.ID = rr.ID;

      // Level 2 supplies MandIDs directly; the other assignments match the level-1 merge field for
      // field.
      this.MandIDs = rr.MandIDs;
      this.FachrichtungID = rr.FachrichtungID;
      this.Name = rr.Name;
      this.Vorname = rr.Vorname;
      this.Strasse = rr.Strasse;
      this.PLZ = rr.PLZ;
      this.Ort = rr.Ort;
      this.Tel_p = rr.Tel_p;
      this.Tel_g = rr.Tel_g;
      this.Fax = rr.Fax;
      this.Mobiltel = rr.Mobiltel;
      this.Email = rr.Email;
      this.IsActive = rr.IsActive;
    }
    #endregion methods
  }
}
