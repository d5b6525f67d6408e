/*
 * Holds one custom medication entry as a data contract with an integer key: the Guid of its
 * medication, a SchichtID, a Von–Bis DateTimeOffset range and a decimal Menge. Every setter
 * returns early on an equal value; otherwise it stores the value and raises OnPropertyChanged with
 * the property's name, so only real changes notify. The rr constructor fills the object through
 * the inherited Merge, and Copy and Clone cast the base results.
 */
using DORRIVIK.Shared.Backend.RR;
using SQLite;
using System;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace DORRIVIK.Shared
{
  [DataContract]
  [DebuggerDisplay("{GetType()}")]
  public class MedikationCustomEntryDefBO : EDKMBOBase<int>
  {
    public MedikationCustomEntryDefBO() { }
    public MedikationCustomEntryDefBO(ResourceRepresentationBase rr) { Merge(rr); }

    private Guid _medikationGuid;
    [DataMember]
    [Indexed]
    public Guid MedikationGuid
    {
      get
      {
        return _medikationGuid;
      }
      set
      {
        if (MedikationGuid == value)
          return;

        _medikationGuid = value;
        OnPropertyChanged("MedikationGuid");
      }
    }

    private int _schichtID;
    [DataMember]
    [Indexed]
    [ReferenceField(ReferenceFieldType.Schicht)]
    public int SchichtID
    {
      get
      {
        return _schichtID;
      }
      set
      {
        if (SchichtID == value)
          return;

        _schichtID = value;
        OnPropertyChanged("SchichtID");
      }
    }

    /// <summary>
    /// DateTimeOffset equality compares instants, so setting 10:00+01:00 over 09:00+00:00 counts as
    /// unchanged and the old offset is kept.
    /// </summary>
    private DateTimeOffset _von;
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

    private DateTimeOffset _bis;
    [DataMember]
    public DateTimeOffset Bis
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
    /// Decimal equality ignores scale, so setting 1.00 over 1.0 is skipped and the stored scale
    /// stays 1.0.
    /// </summary>
    private decimal _menge;
    [DataMember]
    public decimal Menge
    {
      get
      {
        return _menge;
      }
      set
      {
        if (Menge == value)
          return;

        _menge = value;
        OnPropertyChanged("Menge");
      }
    }

    public new MedikationCustomEntryDefBO Copy()
    {
      return (MedikationCustomEntryDefBO)base.Copy();
    }

    public new MedikationCustomEntryDefBO Clone()
    {
      return (MedikationCustomEntryDefBO)base.Clone();
    }
  }
}
