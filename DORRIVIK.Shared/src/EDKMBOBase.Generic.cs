/*
 * Generic base for business objects that carry a typed local ID next to a GlobalID. Equality and
 * hashing go only by GlobalID, so two objects with different IDs but the same GlobalID compare
 * equal. Copy sets GlobalID, ID, ModifiedOn and ValidAt on the base clone, while Clone sets only
 * ModifiedOn and ValidAt. For int IDs, Merge keeps a positive ID when the merge would leave a
 * negative one.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using SQLite;
using System.Runtime.Serialization;


namespace DORRIVIK.Shared
{
  [DataContract]
  public abstract class EDKMBOBase<TID> : EDKMBOBase, IEquatable<EDKMBOBase<TID>>
    where TID : IEquatable<TID>
  {
    #region members
    private TID _ID;
    #endregion members


    #region construction
    public EDKMBOBase()
    {
      ID = default(TID);
      // ModifiedOn starts at the local time of construction, with the local offset.
      ModifiedOn = new DateTimeOffset(DateTime.Now);
    }

    public virtual object Copy()
    {
      var ret = (EDKMBOBase<TID>)base.Clone();
      ret.GlobalID = GlobalID;
      ret.ID = ID;
      ret.ModifiedOn = ModifiedOn;
      ret.ValidAt = ValidAt;

      return ret;
    }

    public override object Clone()
    {
      var ret = (EDKMBOBase<TID>)base.Clone();
      ret.ModifiedOn = ModifiedOn;
      ret.ValidAt = ValidAt;

      return ret;
    }
    #endregion construction


    #region operators
    public override void Merge(object other)
    {
      if (typeof(TID) == typeof(int))
      {
        // Example: ID is 7 and the merged object brings -2. After base.Merge the ID is put back to
        // 7, and an attached debugger breaks first.
        var origID = (int)(object)this.ID;
        base.Merge(other);
        if (origID > 0 && (int)(object)this.ID < 0)
        {
          if (Debugger.IsAttached)
            Debugger.Break();

          this.ID = (TID)(object)origID;
        }
      }
      else
        base.Merge(other);
    }
    #endregion operators

    #region properties
    [DataMember]
    [PrimaryKey]
    public TID ID
    {
      get
      {
        return _ID;
      }
      set
      {
        if (object.Equals(this._ID, value))
          return;

        _ID = value;
        OnPropertyChanged("ID");
      }
    }
    #endregion properties


    #region methods
    public override int GetHashCode()
    {
      return GlobalID.GetHashCode();
    }

    public override bool Equals(object obj)
    {
      return obj is EDKMBOBase<TID> && this.Equals(obj as EDKMBOBase<TID>);
    }
    #endregion methods


    #region interfaces
    public bool Equals(EDKMBOBase<TID> other)
    {
      return GlobalID.Equals(other.GlobalID);
    }
    #endregion interfaces
  }
}
