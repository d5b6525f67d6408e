/*
 * Abstract base for the business objects above. It holds a GlobalID, audit timestamps and user
 * IDs, a ValidAt instant, the Deleted, Rejected and IsActive flags, a LoschBemerkung and a
 * Version/VersionSynced counter pair. The constructor assigns a new GUID and the current time;
 * Merge(ResourceRepresentationBase) later replaces the identity and audit values. Each setter
 * returns early on an equal value and otherwise stores it and raises OnPropertyChanged with the
 * property name.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Linq.Expressions;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared;
using DORRIVIK.Shared.Backend.RR;

namespace DORRIVIK.Shared
{
    /// <summary>
    /// Base class that allows for changes on all the business objects.
    /// </summary>
    [DataContract]
    public abstract class EDKMBOBase : DTOBase
    {
    #region Private Fields
    private Guid _globalID;
    private DateTimeOffset? _modifiedOn;
    private DateTimeOffset? _createdOn;
    private int? _modifiedBy;
    private int? _createdBy;
    private DateTimeOffset _validAt;
    private bool _deleted;
    private bool _rejected;
    private bool _isActive;
    private string _loschBemerkung;
    private int _versionSynced;
    #endregion // Private Fields

    public EDKMBOBase()
    {
    // Each new object gets its own GlobalID and a ModifiedOn of the current local time.
    GlobalID = Guid.NewGuid();
    ModifiedOn = new DateTimeOffset(DateTime.Now);
    // .Value cannot throw here, because ModifiedOn was assigned on the line before.
    ValidAt = ModifiedOn.Value;
    Deleted = false;
    }

    /// <summary>
    /// Copies identity and audit data only. Deleted, Rejected, IsActive, LoschBemerkung and the
    /// version counters stay untouched. Unlike the constructor, this can set ModifiedOn and
    /// CreatedOn to null.
    /// </summary>
    public virtual void Merge(ResourceRepresentationBase rr)
    {
    GlobalID = rr.GlobalID;
    ModifiedBy = rr.ModifiedBy;
    ModifiedOn = rr.ModifiedOn;
    CreatedBy = rr.CreatedBy;
    CreatedOn = rr.CreatedOn;
    // ValidAt is not nullable, so it falls back from the representation's ValidAt to its
    // ModifiedOn to the current time. For example, with ValidAt null and ModifiedOn set, ValidAt
    // takes ModifiedOn.
    ValidAt = rr.ValidAt.HasValue ? rr.ValidAt.Value : rr.ModifiedOn.HasValue ? rr.ModifiedOn.Value : DateTimeOffset.Now;
    }

    /// <summary>
    /// A new object starts at Version 1 with VersionSynced at its default 0, the same state
    /// ResetVersionInfo restores.
    /// </summary>
    private int _version = 1;
    [OnDeserializing]
    public void OnDeserializing(StreamingContext context)
    {
    }

    [OnDeserialized]
    public void OnDeserialized(StreamingContext context)
    {
    }

    public virtual void IncreaseVersion()
    {
    Version++;
    }

    public virtual void ResetVersionInfo()
    {
    Version = 1;
    VersionSynced = 0;
    }

    /// <summary>
    /// No lower bound is kept, so Version can fall below 1 or below VersionSynced.
    /// </summary>
    public virtual void DecreaseVersion()
    {
    Version--;
    }
               
    /// <summary>
    /// After the increment, Version is raised to at least VersionSynced. For example, Version 3 and
    /// VersionSynced 3 become 4 and 4, while Version 5 with VersionSynced 2 gives VersionSynced 3
    /// and leaves Version at 5.
    /// </summary>
    public virtual void IncreaseVersionSynced()
    {
    VersionSynced++;
    Version = Math.Max(Version, VersionSynced);
    }



    #region Properties

    [DataMember]
    [global::SQLite.Indexed]
    public Guid GlobalID
    {
      get {return _globalID;}
      set
      {
        // Guid.Equals compares by value, so reassigning the same GUID raises nothing.
        if (_globalID.Equals(value))
          return;
        _globalID = value;
        OnPropertyChanged("GlobalID");
      }
    }

    /// <summary>
    /// Gets or sets the modified on.
    /// </summary>
    /// <value>
    /// The modified on.
    /// </value>
    [DataMember]
    public DateTimeOffset? ModifiedOn
    {
      get { return _modifiedOn; }
      set
      {
        // Lifted comparison treats two nulls as equal. DateTimeOffset values compare by instant,
        // so an offset-only change is neither stored nor raised; the same holds for ValidAt.
        if (_modifiedOn == value)
          return;
        _modifiedOn = value;
        OnPropertyChanged("ModifiedOn");
      }
    }

    /// <summary>
    /// Gets or sets the created on.
    /// </summary>
    /// <value>
    /// The created on.
    /// </value>
    [DataMember]
    public DateTimeOffset? CreatedOn
    {
      get { return _createdOn; }
      set
      {
        if (_createdOn == value)
          return;
        _createdOn = value;
        OnPropertyChanged("CreatedOn");
      }
    }

    /// <summary>
    /// Gets or sets the modified by.
    /// </summary>
    /// <value>
    /// The modified by.
    /// </value>
    [DataMember]
    public int? ModifiedBy
    {
      get { return _modifiedBy; }
      set
      {
        if (_modifiedBy == value)
          return;
        _modifiedBy = value;
        OnPropertyChanged("ModifiedBy");
      }
    }

    /// <summary>
    /// Gets or sets the created by.
    /// </summary>
    /// <value>
    /// The created by.
    /// </value>
    [DataMember]
    public int? CreatedBy
    {
      get { return _createdBy; }
      set
      {
        if (_createdBy == value)
          return;
        _createdBy = value;
        OnPropertyChanged("CreatedBy");
      }
    }

    [DataMember]
    public DateTimeOffset ValidAt
    {
      get { return _validAt; }
      set
      {
        if (_validAt == value)
          return;
        _validAt = value;
        OnPropertyChanged("ValidAt");
      }
    }

    [DataMember]
    public bool Deleted
    {
      get { return _deleted; }
      set
      {
        if (_deleted == value)
          return;
        _deleted = value;
        OnPropertyChanged("Deleted");
      }
    }

    /// <summary>
    /// A rejected will not get synced to any repo.
    /// </summary>
    [DataMember]
    public bool Rejected
    {
      get { return _rejected; }
      set
      {
        if (_rejected == value)
          return;
        _rejected = value;
        OnPropertyChanged("Rejected");
      }
    }

    [DataMember]
    public bool IsActive
    {
      get { return _isActive; }
      set
      {
        if (IsActive == value)
          return;
        _isActive = value;
        OnPropertyChanged("IsActive");
      }
    }

    [DataMember]
    public string LoschBemerkung
    {
      get { return _loschBemerkung; }
      set
      {
        if (LoschBemerkung == value)
          return;
        _loschBemerkung = value;
        OnPropertyChanged("LoschBemerkung");
      }
    }

    [DataMember]
    public int Version
    {
      get { return _version; }
      set
      {
        if (Version == value)
          return;
        _version = value;
        OnPropertyChanged("Version");
      }
    }

    [DataMember]
    public int VersionSynced
    {
      get { return _versionSynced; }
      set
      {
        if (VersionSynced == value)
          return;
        _versionSynced = value;
        OnPropertyChanged("VersionSynced");
      }
    }
    #endregion // Properties

    } // EDKMBOBase

} // DORRIVIK.Shared
