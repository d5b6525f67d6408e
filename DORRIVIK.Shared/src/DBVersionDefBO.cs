using System;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.Backend.RR;

namespace DORRIVIK.Shared
{
    #region DBVersionDefBO

    /// <summary>
    /// The Business Object that represents the "DBVersion" entity.
    /// </summary>
    [DataContract]
    [System.Diagnostics.DebuggerDisplay("{GetType()} {VersionNumber} {VersionNote}")]
    public class DBVersionDefBO : EDKMBOBase<Guid>
    {
    /// <summary>
    /// The key type is Guid, unlike the int-keyed test and catalogue entries.
    /// </summary>
    private DateTimeOffset _migratedOn;
    private long _versionNumber;
    private string _versionNote;

    public DBVersionDefBO()
    {
    }

    /// <summary>
    /// There is no type-specific merge in this class, so the inherited Merge decides which fields
    /// are taken from rr. VersionNumber, VersionNote and MigratedOn are not set by the base merge
    /// shown.
    /// </summary>
    public DBVersionDefBO(ResourceRepresentationBase rr)
    {
    Merge(rr);
    }

    /// <summary>
    /// Gets or sets the MigratedOn.
    /// </summary>
    [DataMember]
    public DateTimeOffset MigratedOn
    {get {return _migratedOn;} set
      {
        if ((MigratedOn == value))
          return;
        _migratedOn = value;
        OnPropertyChanged("MigratedOn");
      }}

    /// <summary>
    /// Gets or sets the VersionNumber.
    /// </summary>
    [DataMember]
    public long VersionNumber
    {get {return _versionNumber;} set
      {
        if ((VersionNumber == value))
          return;
        _versionNumber = value;
        OnPropertyChanged("VersionNumber");
      }}

    /// <summary>
    /// Gets or sets the VersionNote.
    /// </summary>
    [DataMember]
    [global::SQLite.MaxLength(1000)]
    public string VersionNote
    {get {return _versionNote;} set
      {
        if ((VersionNote == value))
          return;
        _versionNote = value;
        OnPropertyChanged("VersionNote");
      }}

    /// <summary>
    /// Copies the <see cref="DBVersionDefBO"/> object.
    /// </summary>
    /// <returns>The copied <see cref="DBVersionDefBO"/> object.</returns>
    public new DBVersionDefBO Copy()
    {
      return (DBVersionDefBO) base.Copy();
    }

    /// <summary>
    /// Clones this instance.
    /// </summary>
    /// <returns>The cloned <see cref="DBVersionDefBO"/> object.</returns>
    public new DBVersionDefBO Clone()
    {
      return (DBVersionDefBO)base.Clone();
    }

    /// <summary>
    /// Typed overload only narrows the parameter; the base merge does the copying.
    /// </summary>
    public void Merge(DBVersionDefBO other)
    {
      base.Merge(other);
    }

    } // DBVersionDefBO
    #endregion

} // DORRIVIK.Shared
