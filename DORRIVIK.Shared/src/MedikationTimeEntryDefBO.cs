/*
 * Holds one timed medication entry as a data contract with an integer key: the Guid of its
 * medication, a SchichtID, a Von–Bis range of TimeSpan values, a decimal Menge and a ZeitPunkt
 * flag. Each setter returns early on an equal value; otherwise it stores the value and raises
 * OnPropertyChanged with the property name. The rr constructor fills the object through the
 * inherited Merge, and Copy and Clone cast the base results to this type.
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
  public class MedikationTimeEntryDefBO : EDKMBOBase<int>
  {
    public MedikationTimeEntryDefBO() { }
    public MedikationTimeEntryDefBO(ResourceRepresentationBase rr) { Merge(rr); }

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
    /// Von and Bis are TimeSpan values with no date, unlike the DateTimeOffset range of
    /// MedikationCustomEntryDefBO; nothing here checks that Von precedes Bis.
    /// </summary>
    private TimeSpan _von;
    [DataMember]
    public TimeSpan Von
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

    private TimeSpan _bis;
    [DataMember]
    public TimeSpan Bis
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

    /// <summary>
    /// Non-nullable, so a new entry starts with ZeitPunkt false, and setting false again raises
    /// nothing.
    /// </summary>
    private bool _zeitPunkt;
    [DataMember]
    public bool ZeitPunkt
    {
      get
      {
        return _zeitPunkt;
      }
      set
      {
        if (ZeitPunkt == value)
          return;

        _zeitPunkt = value;
        OnPropertyChanged("ZeitPunkt");
      }
    }

    /// <summary>
    /// Hides base.Copy with new, so the typed result is returned only through a
    /// MedikationTimeEntryDefBO reference; the cast throws if the base returns another type.
    /// </summary>
    public new MedikationTimeEntryDefBO Copy()
    {
      return (MedikationTimeEntryDefBO)base.Copy();
    }

    public new MedikationTimeEntryDefBO Clone()
    {
      return (MedikationTimeEntryDefBO)base.Clone();
    }
  }
}
