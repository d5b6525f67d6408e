/*
 * Wraps a wound documentation record (WunddokuDefBO, reached through BO) so it can be bound to a
 * UI and serialized, and pairs it with an optional PflegeberichtBO. Most properties pass straight
 * through to BO, split its date values into date and time parts, or turn stored IDs into display
 * text from the application's lookup caches. OnGetNotificationPairs tells the base class which
 * derived properties to re-announce when a stored value changes, so bound views stay current.
 * PreviewPhoto has no stored value; it asks the backend for the wound's photos on every read. In
 * design mode most display getters return fixed sample values instead of touching caches or the
 * backend.
 */
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.Backend;
using SQLite;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Serialization;

namespace DORRIVIK.Shared
{
    /// <summary>
    /// Within this class only the _pflegebericht field is marked as a DataMember; the pass-through
    /// properties carry no serialization attributes and read their values from BO.
    /// </summary>
    [DataContract]
    [DebuggerDisplay("{GetType()} {BO.WunddokuDatumDatum} - {BO.WundNr}")]
    public class WunddokuBO : BOEnhancer<WunddokuDefBO, int>
    {
        /// <summary>
        /// Backing field for Pflegebericht; assign through the property so that listeners get a
        /// change notification, since writing the field directly skips it.
        /// </summary>
        [DataMember]
        PflegeberichtBO _pflegebericht;
    
        #region properties

        

        /// <summary>
        /// origBO goes to the base wrapper first; pb is then wrapped in a new PflegeberichtBO, or
        /// null is stored when no care report is given.
        /// </summary>
        public WunddokuBO(WunddokuDefBO origBO, PflegeberichtDefBO pb) : base (origBO)
        {
            // Assignment goes through the property setter, so a notification is raised only when
            // pb is non-null, because the field starts out null and an equal value returns early.
            if (pb != null)
                Pflegebericht = new PflegeberichtBO(pb);
            else
                Pflegebericht = null;
        }

        /// <summary>
        /// PreviewPhoto is recomputed by a backend query on each read, so callers use this after
        /// adding or removing photos to make bindings read it again.
        /// </summary>
        public void RefreshPreviewPhoto()
        {
            OnPropertyChanged("PreviewPhoto");
        }

    
        /// <summary>
        /// Maps a changed source property name to the property names that must also be announced;
        /// entries are added onto the map produced by the base class.
        /// </summary>
        protected override IDictionary<string, IList<string>> OnGetNotificationPairs()
        {
            var baseValue = base.OnGetNotificationPairs();
            // MandID and BewohnerID are mapped to themselves, so their change notification carries
            // only the property itself.
            AddNotificationPair(baseValue, "MandID", new List<string>() { "MandID" });
            AddNotificationPair(baseValue, nameof(BewohnerID), new List<string>() { nameof(BewohnerID) });
            // WunddokuDate and WunddokuTime have no storage of their own and are derived from
            // WunddokuDatum, so a change of the full value must refresh both parts.
            AddNotificationPair(baseValue, nameof(WunddokuDatum), new List<string>() { nameof(WunddokuDate), nameof(WunddokuTime) });
            // FromTo is listed under both the start and the end value because its text contains
            // both bounds.
            AddNotificationPair(baseValue, nameof(GultigVonDatum), new List<string>() { nameof(GultigVonDate), nameof(GultigVonTime), nameof(FromTo) });
            AddNotificationPair(baseValue, nameof(GultigBisDatum), new List<string>() { nameof(GultigBisDate), nameof(GultigBisTime), nameof(FromTo) });
            // The stored key is ReiterTypID but the bound property is ReiterTyp, which looks the
            // key up in ReiterTypCache.
            AddNotificationPair(baseValue, "ReiterTypID", new List<string>() { nameof(ReiterTyp) });
            // HasPuls and PulsText are not declared in this class; the entry only names them as
            // dependents of Puls.
            AddNotificationPair(baseValue, "Puls", new List<string>() { "HasPuls", "PulsText" });
            return baseValue;
        }
    
        public int BewohnerID { get { return BO.BewohnerID; } set { BO.BewohnerID = value; } }
        public DateTimeOffset WunddokuDatum { get { return BO.WunddokuDatum; } set { BO.WunddokuDatum = value; } }
    
        /// <summary>
        /// Both accessors go through extension helpers on BO.WunddokuDatum; the setter writes the
        /// helper's result back into BO.WunddokuDatum, and the notification pair on WunddokuDatum
        /// refreshes this property.
        /// </summary>
        public TimeSpan WunddokuTime
        {
            get { return BO.WunddokuDatum.ExtractLocalTime(); }
            set { BO.WunddokuDatum = BO.WunddokuDatum.SetLocalTime(value); }
        }
    
        public DateTimeOffset WunddokuDate
        {
            get { return BO.WunddokuDatum.ExtractLocalDate(); }
            set { BO.WunddokuDatum = BO.WunddokuDatum.SetLocalDate(value); }
        }
       
        /// <summary>
        /// Nullable start of validity; null means no start is set, and FromTo then leaves the left
        /// side of its range empty.
        /// </summary>
        public DateTimeOffset? GultigVonDatum { get { return BO.GultigVonDatum; } set { BO.GultigVonDatum = value; } }
    
        /// <summary>
        /// Nullable helper overloads are used here, and the setter writes their result back into
        /// BO.GultigVonDatum.
        /// </summary>
        public DateTimeOffset? GultigVonDate
        {
            get { return BO.GultigVonDatum.ExtractLocalDate(); }
            set { BO.GultigVonDatum = BO.GultigVonDatum.SetLocalDate(value); }
        }
    
        public TimeSpan? GultigVonTime
        {
            get { return BO.GultigVonDatum.ExtractLocalTime(); }
            set { BO.GultigVonDatum = BO.GultigVonDatum.SetLocalTime(value); }
        }

        /// <summary>
        /// Nullable end of validity; null leaves the right side of FromTo empty.
        /// </summary>
        public DateTimeOffset? GultigBisDatum { get { return BO.GultigBisDatum; } set { BO.GultigBisDatum = value; } }
    
        public DateTimeOffset? GultigBisDate
        {
            get { return BO.GultigBisDatum.ExtractLocalDate(); }
            set { BO.GultigBisDatum = BO.GultigBisDatum.SetLocalDate(value); }
        }

        public TimeSpan? GultigBisTime
        {
            get { return BO.GultigBisDatum.ExtractLocalTime(); }
            set { BO.GultigBisDatum = BO.GultigBisDatum.SetLocalTime(value); }
        }

        /// <summary>
        /// The design-mode check comes first so that the designer never touches the application
        /// lookup caches; at runtime the name comes from the Wundtyp cache.
        /// </summary>
        public string WundtypName
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                    return "Typ";
                else
                {
                    // Linear search on every read; when several cache items share the ID,
                    // FirstOrDefault takes the first, and when none matches, the getter returns an
                    // empty string rather than null.
                    var item = EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Wundtyp).FirstOrDefault(x => x.ID == BO.WundtypID); 
                    if (item != null)
                        return item.BO.Bezeichnung;
                    else
                        return string.Empty;
                }
            }      
        }

        /// <summary>
        /// Same lookup pattern as WundtypName, here against the WundHerkunft cache keyed by
        /// BO.HerkunfttypID.
        /// </summary>
        public string HerkunftName
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                    return "Herkunftname";
                else
                {
                    var item = EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.WundHerkunft).FirstOrDefault(x => x.ID == BO.HerkunfttypID);
                    if (item != null)
                        return item.BO.Bezeichnung;
                    else
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// Same lookup pattern, against the WundKlassifikation cache keyed by BO.KlassifikationID.
        /// </summary>
        public string KlassifikationName
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                    return "Klassifname";
                else
                {
                    var item = EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.WundKlassifikation).FirstOrDefault(x => x.ID == BO.KlassifikationID);
                    if (item != null)
                        return item.BO.Bezeichnung;
                    else
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// Same lookup pattern, against the WundReinigung cache keyed by BO.WundreinigungID.
        /// </summary>
        public string WundReinigungName
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                    return "Reinigungname";
                else
                {
                    var item = EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.WundReinigung).FirstOrDefault(x => x.ID == BO.WundreinigungID);
                    if (item != null)
                        return item.BO.Bezeichnung;
                    else
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// Builds "start - end" from both validity bounds; the separator is always appended, so
        /// with both bounds null the result is " - ", and with only a start it ends in " - ".
        /// </summary>
        public string FromTo
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                {
                    return "1.5.2015 - 15.5.2015";
                }
                else
                {
                    System.Text.StringBuilder sb = new System.Text.StringBuilder();
                    if (GultigVonDatum.HasValue)
                        sb.Append(string.Format("{0:G}", GultigVonDatum.Value.LocalDateTime));

                    sb.Append(" - ");
                
                    if (GultigBisDatum.HasValue)
                        sb.Append(string.Format("{0:G}", GultigBisDatum.Value.LocalDateTime));

                    return sb.ToString();
                }
            }
        }

        /// <summary>
        /// Returns an empty string when BO.Flache is null; otherwise the text is value, unit and
        /// remark, e.g. Flache 12.34, unit "cm²" and remark "links" give "12.3 cm² (links)" under a
        /// culture that uses a point as its decimal separator.
        /// </summary>
        public string FlacheInfo
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                {
                    return "FlacheInfo";
                }
                else
                {
                    string wunde = string.Empty;
                    string einheit = string.Empty;
                    if (BO.Flache.HasValue)
                    {
                        // The unit is only looked up when an area value exists; if no unit matches
                        // BO.FlacheEinheitID, the unit is empty and the text contains two spaces
                        // before the parenthesis.
                        var item = EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.WundFlacheEinheit).FirstOrDefault(x => x.ID == BO.FlacheEinheitID);
                        if (item != null)
                            einheit = item.BO.Bezeichnung;
                        else
                            einheit = string.Empty;

                        // The inner format rounds to one decimal place; a null FlacheBemerkung is
                        // rendered by string.Format as nothing, giving "()".
                        wunde = string.Format("{0} {1} ({2})", string.Format("{0:0.0}", BO.Flache), einheit, BO.FlacheBemerkung);
                    }
                    
                    return wunde;
                }
            }
        }

        /// <summary>
        /// Same shape as FlacheInfo, built from BO.Tiefe, the WundTiefeEinheit cache and
        /// BO.TiefeBemerkung.
        /// </summary>
        public string TiefeInfo
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                {
                    return "TiefeInfo";
                }
                else
                {
                    string wunde = string.Empty;
                    string einheit = string.Empty;
                    // Whether depth is shown is decided by BO.Tiefe.HasValue.
                    if (BO.Tiefe.HasValue)
                    {
                        var item = EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.WundTiefeEinheit).FirstOrDefault(x => x.ID == BO.TiefeEinheitID);
                        if (item != null)
                            einheit = item.BO.Bezeichnung;
                        else
                            einheit = string.Empty;

                        wunde = string.Format("{0} {1} ({2})", string.Format("{0:0.0}", BO.Tiefe), einheit, BO.TiefeBemerkung);
                    }

                    return wunde;
                }
            }
        }

        /// <summary>
        /// A new BoolToStringConverter is created on every read and given BO.Tachenbildung with
        /// empty strings for the remaining arguments; its result is turned into text with ToString.
        /// </summary>
        public string TachenbildungName
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                    return "Ja";
                else
                    return new BoolToStringConverter().Convert(BO.Tachenbildung, string.Empty, string.Empty).ToString();
            }
        }

        /// <summary>
        /// Same conversion as TachenbildungName, applied to BO.Unterminierung.
        /// </summary>
        public string UnterminierungName
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                    return "Ja";
                else
                    return new BoolToStringConverter().Convert(BO.Unterminierung, string.Empty, string.Empty).ToString();
            }
        }

        /// <summary>
        /// Returns the matching item's Bezeichnung; when no item matches, the else statement
        /// produces a value that is not used, control leaves the else block and the final return
        /// yields an empty string, the same result as in the earlier lookup getters.
        /// </summary>
        public string NekroseName
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                    return "NekroseName";
                else
                {
                    var item = EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.WundNekrose).FirstOrDefault(x => x.ID == BO.NekroseID);

                    if (item != null)
                        return item.BO.Bezeichnung;
                    else
                        string.Empty.ToString();
                }
                // Reached only when no cache item matched, because both the design-mode branch and
                // the match branch return earlier.
                return string.Empty;
            }
        }

        /// <summary>
        /// Same lookup and fall-through shape as NekroseName, against the WundInfektZeich cache
        /// keyed by BO.InfektionzeichenID.
        /// </summary>
        public string InfektionzeichenName
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                    return "InfektionzeichenName";
                else
                {
                    var item = EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.WundInfektZeich).FirstOrDefault(x => x.ID == BO.InfektionzeichenID);

                    if (item != null)
                        return item.BO.Bezeichnung;
                    else
                        string.Empty.ToString();
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Same lookup and fall-through shape, against the WundExsudation cache keyed by
        /// BO.ExsudationID.
        /// </summary>
        public string ExsudationName
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                    return "ExsudationName";
                else
                {
                    var item = EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.WundExsudation).FirstOrDefault(x => x.ID == BO.ExsudationID);

                    if (item != null)
                        return item.BO.Bezeichnung;
                    else
                        string.Empty.ToString();
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Same lookup and fall-through shape, against the WundEpithelbildung cache keyed by
        /// BO.EpithelbildungID.
        /// </summary>
        public string EpithelbildungName
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                    return "EpithelbildungName";
                else
                {
                    var item = EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.WundEpithelbildung).FirstOrDefault(x => x.ID == BO.EpithelbildungID);
                    
                    if (item != null)
                        return item.BO.Bezeichnung;
                    else
                        string.Empty.ToString();
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Same lookup and fall-through shape, against the WundGeruch cache keyed by
        /// BO.WundgeruchID.
        /// </summary>
        public string WundgeruchName
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                    return "WundgeruchName";
                else
                {
                    var item = EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.WundGeruch).FirstOrDefault(x => x.ID == BO.WundgeruchID);

                    if (item != null)
                        return item.BO.Bezeichnung;
                    else
                        string.Empty.ToString();
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Same lookup and fall-through shape, against the WundUmgebung cache keyed by
        /// BO.WundumgebungID.
        /// </summary>
        public string WundumgebungName
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                    return "WundumgebungName";
                else
                {
                    var item = EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.WundUmgebung).FirstOrDefault(x => x.ID == BO.WundumgebungID);

                    if (item != null)
                        return item.BO.Bezeichnung;
                    else
                        string.Empty.ToString();
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Same lookup and fall-through shape, against the WundLokDesinf cache keyed by
        /// BO.LokaleDesinfektionID.
        /// </summary>
        public string LokaleDesinfektionName
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                    return "LokaleDesinfektionName";
                else
                {
                    var item = EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.WundLokDesinf).FirstOrDefault(x => x.ID == BO.LokaleDesinfektionID);

                    if (item != null)
                        return item.BO.Bezeichnung;
                    else
                        string.Empty.ToString();
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Same lookup and fall-through shape, against the WundFuller cache keyed by
        /// BO.WundfullerID.
        /// </summary>
        public string WundfullerName
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                    return "WundfullerName";
                else
                {
                    var item = EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.WundFuller).FirstOrDefault(x => x.ID == BO.WundfullerID);

                    if (item != null)
                        return item.BO.Bezeichnung;
                    else
                        string.Empty.ToString();
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Same lookup and fall-through shape, against the WundAbdecker cache keyed by
        /// BO.WundabdeckerID.
        /// </summary>
        public string WundabdeckerName
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                    return "WundabdeckerName";
                else
                {
                    var item = EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.WundAbdecker).FirstOrDefault(x => x.ID == BO.WundabdeckerID);

                    if (item != null)
                        return item.BO.Bezeichnung;
                    else
                        string.Empty.ToString();
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Same lookup and fall-through shape, against the WundVakuumversiegelung cache keyed by
        /// BO.VakuumversiegelungID.
        /// </summary>
        public string VakuumversiegelungName
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                    return "VakuumversiegelungName";
                else
                {
                    var item = EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.WundVakuumversiegelung).FirstOrDefault(x => x.ID == BO.VakuumversiegelungID);

                    if (item != null)
                        return item.BO.Bezeichnung;
                    else
                        string.Empty.ToString();
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Same lookup and fall-through shape, against the WundRandschutz cache keyed by
        /// BO.WundrandschutzID.
        /// </summary>
        public string WundrandschutzName
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                    return "WundrandschutzName";
                else
                {
                    var item = EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.WundRandschutz).FirstOrDefault(x => x.ID == BO.WundrandschutzID);

                    if (item != null)
                        return item.BO.Bezeichnung;
                    else
                        string.Empty.ToString();
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Same lookup and fall-through shape, against the WundEinbinden cache keyed by
        /// BO.EinbindenID.
        /// </summary>
        public string EinbindenName
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                    return "EinbindenName";
                else
                {
                    var item = EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.WundEinbinden).FirstOrDefault(x => x.ID == BO.EinbindenID);

                    if (item != null)
                        return item.BO.Bezeichnung;
                    else
                        string.Empty.ToString();
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Same lookup and fall-through shape, against the WundGranulation cache keyed by
        /// BO.GranulationID.
        /// </summary>
        public string GranulationName
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                    return "GranulationName";
                else
                {
                    var item = EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.WundGranulation).FirstOrDefault(x => x.ID == BO.GranulationID);

                    if (item != null)
                        return item.BO.Bezeichnung;
                    else
                        string.Empty.ToString();
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Unlike the name getters, this returns the whole cached ReiterTypBO, or null when no
        /// entry matches, so bindings must allow a missing tab type.
        /// </summary>
        public ReiterTypBO ReiterTyp
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                {
                    // In design mode a new sample object with a short code, a color value and a
                    // name is built on every read, so the designer has something to render.
                    return new ReiterTypBO(new ReiterTypDefBO()
                    {
                        Kuerzel = "TR",
                        Color = -4128769,
                        Bezeichnung = "Test Reiter"
                    });
                }
                else
                {
                    // The match compares the cache entry's GlobalID, not an ID field, against
                    // BO.ReiterTypID.
                    return EDKMApplicationSource.Application.ReiterTypCache.FirstOrDefault(x => (x.GlobalID == BO.ReiterTypID));
                }
            }
        }
        
        /// <summary>
        /// Has no design-mode branch; each read runs a backend query, so binding it to many rows
        /// costs one call per row and per refresh.
        /// </summary>
        public WundPhotoBO PreviewPhoto
        {
            get
            {
                // The query needs a wound number, so records without BO.WundNr have no preview and
                // return null without calling the backend.
                if (BO.WundNr.HasValue)
                {
                    // The call is made synchronously through BelmerelTask.Sync with the current
                    // account and mandant, the resident, the wound number, this record's GlobalID
                    // and a true flag.
                    var task = BelmerelTask.Sync(() => EDKMApplicationSource.Application.CoreBackend.GetWundPhotoList(EDKMApplicationSource.Application.CurrentAccount, EDKMApplicationSource.Application.CurrentMandant, BO.BewohnerID, BO.WundNr.Value, BO.GlobalID, true), null);

                    // A null task, a task that reports an error and an empty payload all end in
                    // the same null result, so callers cannot tell the three cases apart.
                    if (task == null)
                        return null;

                    if (task.HasError)
                        return null;

                    // The photo with the latest CreatedOn wins; for example, photos created on the
                    // 3rd and on the 7th yield the one from the 7th.
                    if (task.Payload.Any())
                        return task.Payload.OrderByDescending(x => x.BO.CreatedOn).FirstOrDefault();
                    else
                        return null;
                }
                else
                    return null;
            }
        }

        /// <summary>
        /// Exposes the care report paired with this record; it is set by the constructor and may be
        /// null.
        /// </summary>
        public PflegeberichtBO Pflegebericht
        { 
            get { return _pflegebericht;  }
            set
            {
                // Assigning the value already held returns early, so no notification is raised and
                // bindings are not refreshed needlessly.
                if (_pflegebericht == value)
                    return;

                _pflegebericht = value;

                OnPropertyChanged(nameof(Pflegebericht));
            }
        }

        #endregion
      
    }
}
