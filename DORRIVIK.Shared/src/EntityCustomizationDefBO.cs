/*
 * Holds one persisted customization for a field of an entity, keyed by a Guid: MandID, EntityID,
 * FieldID, display Text and Hint, plus DecimalPlaces and SpinStep. Every setter returns early when
 * the value equals the current one. Otherwise it stores the value and raises OnPropertyChanged
 * with the property name, so assigning the same value again sends no notification.
 */
using System;
using System.Diagnostics;
using SQLite;
using System.Runtime.Serialization;

namespace DORRIVIK.Shared
{
  [DebuggerDisplay("{GetType()} {EntityID} - {FieldID} - {Text}")]
  [DataContract]
  public class EntityCustomizationDefBO : EDKMBOBase<Guid>
  {
    #region members
    private string _mandID;
    private string _entityID;
    private string _fieldID;
    private string _text;
    private string _hint;
    private int? _decimalPlaces;
    private decimal? _spinStep;
    #endregion members


    #region construction
    public EntityCustomizationDefBO()
    : base()
    {
    }
    #endregion construction


    #region properties
    /// <summary>
    /// MaxLength(250) sets the SQLite column length; in this class only MandID carries it.
    /// </summary>
    [DataMember]
    [MaxLength(250)]
    public string MandID
    {
      get
      {
        return _mandID;
      }
      set
      {
        if(this.MandID == value)
          return;

        _mandID = value;
        OnPropertyChanged("MandID");
      }
    }


    [DataMember]
    public string EntityID
    {
      get
      {
        return _entityID;
      }
      set
      {
        if(this.EntityID == value)
          return;

        _entityID = value;
        OnPropertyChanged("EntityID");
      }
    }


    [DataMember]
    public string FieldID
    {
      get
      {
        return _fieldID;
      }
      set
      {
        if(this.FieldID == value)
          return;

        _fieldID = value;
        OnPropertyChanged("FieldID");
      }
    }


    [DataMember]
    public string Text
    {
      get
      {
        return _text;
      }
      set
      {
        if(this.Text == value)
          return;

        _text = value;
        OnPropertyChanged("Text");
      }
    }


    [DataMember]
    public string Hint
    {
      get
      {
        return _hint;
      }
      set
      {
        if(this.Hint == value)
          return;

        _hint = value;
        OnPropertyChanged("Hint");
      }
    }


    /// <summary>
    /// Nullable, so an unset value stays distinct from 0. The == on int? treats null and null as
    /// equal, so clearing it twice notifies only once.
    /// </summary>
    [DataMember]
    public int? DecimalPlaces
    {
      get
      {
        return _decimalPlaces;
      }
      set
      {
        if(this.DecimalPlaces == value)
          return;

        _decimalPlaces = value;
        OnPropertyChanged("DecimalPlaces");
      }
    }


    [DataMember]
    public decimal? SpinStep
    {
      get
      {
        return _spinStep;
      }
      set
      {
        if(this.SpinStep == value)
          return;

        _spinStep = value;
        OnPropertyChanged("SpinStep");
      }
    }
    #endregion properties


    #region methods
    /// <summary>
    /// Hides the base Clone only to return the typed result; the cast needs the base clone to keep
    /// the runtime type.
    /// </summary>
    public new EntityCustomizationDefBO Clone()
    {
      return (EntityCustomizationDefBO)base.Clone();
    }
    #endregion methods
  }
}
