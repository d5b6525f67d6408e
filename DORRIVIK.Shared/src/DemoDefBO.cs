using System;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.Backend.RR;

namespace DORRIVIK.Shared
{
    #region DemoDefBO

    /// <summary>
    /// The Business Object that represents the "Demo" entity.
    /// </summary>
    [DataContract]
    [System.Diagnostics.DebuggerDisplay("{GetType()} {Name}")]
    public class DemoDefBO : EDKMBOBase<Guid>
    {
    private string _name;
    private string _password;

    public DemoDefBO()
    {
    }

    /// <summary>
    /// With no transfer-record merge of its own, only what the inherited Merge copies is taken from
    /// rr. Name and Password are not set by the base merge shown.
    /// </summary>
    public DemoDefBO(ResourceRepresentationBase rr)
    {
    Merge(rr);
    }

    /// <summary>
    /// Gets or sets the Name.
    /// </summary>
    [DataMember]
    [global::SQLite.MaxLength(250)]
    public string Name
    {get {return _name;} set
      {
        // Ordinal string equality, so a change in case alone still counts as a change and
        // notifies.
        if ((Name == value))
          return;
        _name = value;
        OnPropertyChanged("Name");
      }}

    /// <summary>
    /// Gets or sets the Password.
    /// </summary>
    [DataMember]
    [global::SQLite.MaxLength(250)]
    public string Password
    {get {return _password;} set
      {
        if ((Password == value))
          return;
        _password = value;
        OnPropertyChanged("Password");
      }}

    /// <summary>
    /// Copies the <see cref="DemoDefBO"/> object.
    /// </summary>
    /// <returns>The copied <see cref="DemoDefBO"/> object.</returns>
    public new DemoDefBO Copy()
    {
      return (DemoDefBO) base.Copy();
    }

    /// <summary>
    /// Clones this instance.
    /// </summary>
    /// <returns>The cloned <see cref="DemoDefBO"/> object.</returns>
    public new DemoDefBO Clone()
    {
      return (DemoDefBO)base.Clone();
    }

    public void Merge(DemoDefBO other)
    {
      base.Merge(other);
    }

    } // DemoDefBO
    #endregion

} // DORRIVIK.Shared
