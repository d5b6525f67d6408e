/*
 * Presents an ExtDokumentDefBO to the UI through BOEnhancer. It splits DokumentDatum and Bis into
 * separate local date and time properties that write back into the wrapped BO, and it builds a
 * FromTo range text. It also resolves DokumentKategorieName, VerfugungTypName and CreatedBy from
 * the application's lookup and user caches. OnGetNotificationPairs ties each BO property to the
 * derived properties computed from it, so a change of the stored value also announces the split
 * views. In design mode the text properties return fixed sample strings and never touch the
 * caches.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;
using Zendanix.Belmerel.Shared;

namespace DORRIVIK.Shared
{
  [DebuggerDisplay("{GetType()} {BO.DokumentDatum} - {CreatedBy}")]
  [DataContract]
  public class ExtDokumentBO : BOEnhancer<ExtDokumentDefBO, int>
  {
    #region members
    private bool _hasContent;
    #endregion members


    #region construction
    public ExtDokumentBO(ExtDokumentDefBO origBO)
      : base(origBO)
    {
    }

    protected override IDictionary<string, IList<string>> OnGetNotificationPairs()
    {
      var ret = base.OnGetNotificationPairs();
      AddNotificationPair(ret, "DokumentDatum", new List<string>() { "DokumentDate", "DokumentTime", "FromTo" });
      AddNotificationPair(ret, "DokumentKategorieID", new List<string>() { "DokumentKategorieName" });
      AddNotificationPair(ret, "VerfugungTypID", new List<string>() { "VerfugungTypName" });
      // Bis also feeds BisDatum, which only forwards Bis, and FromTo, which reads both ends of the
      // range.
      AddNotificationPair(ret, "Bis", new List<string>() { "BisDatum", "BisDate", "BisTime", "FromTo" });
      return ret;
    }
    #endregion construction


    #region properties
    public DateTimeOffset? DokumentDatum
    {
      get
      {
        return this.BO.DokumentDatum;
      }
      set
      {
        this.BO.DokumentDatum = value;
      }
    }


    /// <summary>
    /// Setting the time writes a whole new DokumentDatum into the BO. The change notification
    /// therefore comes from the BO property, and the pair registered for DokumentDatum fans it out.
    /// </summary>
    public TimeSpan? DokumentTime
    {
      get
      {
        return this.BO.DokumentDatum.ExtractLocalTime();
      }
      set
      {
        this.BO.DokumentDatum = this.BO.DokumentDatum.SetLocalTime(value);
      }
    }


    public DateTimeOffset? DokumentDate
    {
      get
      {
        var date = this.BO.DokumentDatum.ExtractLocalDate();
        // A missing date stays null rather than becoming a default value.
        return date.HasValue ? (DateTimeOffset?)date.Value : null;
      }
      set
      {
        this.BO.DokumentDatum = this.BO.DokumentDatum.SetLocalDate(value);
      }
    }


    public DateTimeOffset? BisDatum
    {
      get
      {
        return this.BO.Bis;
      }
      set
      {
        this.BO.Bis = value;
      }
    }


    public TimeSpan? BisTime
    {
      get
      {
        return this.BO.Bis.ExtractLocalTime();
      }
      set
      {
        this.BO.Bis = this.BO.Bis.SetLocalTime(value);
      }
    }


    public DateTimeOffset? BisDate
    {
      get
      {
        var date = this.BO.Bis.ExtractLocalDate();
        return date.HasValue ? (DateTimeOffset?)date.Value : null;
      }
      set
      {
        this.BO.Bis = this.BO.Bis.SetLocalDate(value);
      }
    }


    public string FromTo
    {
      get
      {
        if (EDKMApplicationSource.IsDesignMode)
          return "1.5.2015 - 15.5.2015";

        // Example: DokumentDatum set and Bis null gives the start in the current culture's general
        // date/time format followed by " - ". With both null the text is just " - ".
        var ret = new StringBuilder();
        if (DokumentDatum.HasValue)
          ret.Append(String.Format("{0:G}", DokumentDatum.Value.LocalDateTime));

        ret.Append(" - ");

        if (BisDatum.HasValue)
          ret.Append(String.Format("{0:G}", BisDatum.Value.LocalDateTime));

        return ret.ToString();
      }
    }


    public string DokumentKategorieName
    {
      get
      {
        if (EDKMApplicationSource.IsDesignMode)
          return "DokumentKategorieName";

        // Searched linearly in the lookup cache; if no item has a matching ID the name is an empty
        // string.
        var item = EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.DokumentKategorie).FirstOrDefault(x => x.ID == this.BO.DokumentKategorieID);
        if (item != null)
          return item.BO.Bezeichnung;

        return string.Empty;
      }
    }


    public string VerfugungTypName
    {
      get
      {
        if (EDKMApplicationSource.IsDesignMode)
          return "VerfugungTypName";

        var item = EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.VerfugungTyp).FirstOrDefault(x => x.ID == this.BO.VerfugungTypID);
        if (item != null)
          return item.BO.Bezeichnung;

        return string.Empty;
      }
    }


    public string CreatedBy
    {
      get
      {
        if (EDKMApplicationSource.IsDesignMode)
          return "XYZ";

        var user = EDKMApplicationSource.Application.UserCache.FirstOrDefault(x => x.ID == this.BO.CreatedBy);
        if (user != null)
          return user.BO.Kuerzel;

        return string.Empty;
      }
    }


    /// <summary>
    /// Unlike the other properties this flag lives on the wrapper, not in the BO, and is serialized
    /// with the wrapper.
    /// </summary>
    [DataMember]
    public bool HasContentInLocalDB
    {
      get
      {
        return _hasContent;
      }
      set
      {
        if(this.HasContentInLocalDB == value)
          return;

        _hasContent = value;
        OnPropertyChanged("HasContentInLocalDB");
      }
    }
    #endregion properties
  }
}
