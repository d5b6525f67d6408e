/*
 * Wraps a PflegeleistungDefBO, a planned care service, and adds to it editable mapped properties,
 * display strings built from the application caches, and a PlaningDescriptor that holds the
 * planning settings in one object. The constructor copies the planning fields that match the BO's
 * PlaningType into a new descriptor. It then subscribes to the descriptor's PropertyChanged, so
 * later edits made through the descriptor are written back to the BO one property at a time.
 * OnGetNotificationPairs tells the base enhancer which wrapper properties to refresh when a BO
 * field changes. In design mode most computed getters return fixed sample values instead of
 * reading the caches. The Plan* properties are the IPlanableItem view of the same data.
 */
using Zendanix.Belmerel.Shared;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;

namespace DORRIVIK.Shared
{
    /// <summary>
    /// Represents a BO with cached data lookups.
    /// </summary>
    [DataContract]
    [DebuggerDisplay("{GetType()} {BO.Zeitpunkt} - {CreatedBy}")]
    public class PflegeleistungBO : BOEnhancer<PflegeleistungDefBO, int>, IPlanableItem
    {
        #region " Construction/Destruction "
        /// <summary>
        /// Konstruktor.
        /// </summary>
        /// <param name="origBO">Das zugrunde liegende BO.</param>
        public PflegeleistungBO(PflegeleistungDefBO origBO, IEnumerable<PflegeleistungTimeEntryDefBO> timeEntries, PflegeberichtDefBO pb)
            : base(origBO)
        {
            // The report is wrapped only when one is passed. Because the field starts as null,
            // assigning null through the setter returns early and raises no notification.
            if (pb != null)
                Pflegebericht = new PflegeberichtBO(pb);
            else
                Pflegebericht = null;
            // A fresh descriptor is built for every instance. The switch below fills only the
            // fields of the matching planning type, so fields of the other types keep the
            // descriptor's defaults.
            PlanDescriptor = new PlaningDescriptor();
            // PlaningType is stored as an int on the BO, so each case compares against the enum
            // member cast to int. A value matching none of the three cases copies nothing, and the
            // descriptor's own PlaningType stays at its default.
            switch (origBO.PlaningType)
            {
                case (int)PlaningTypeEnum.Bedarf:
                    PlanDescriptor.PlaningType = PlaningTypeEnum.Bedarf;
                    PlanDescriptor.BedarfMenge = origBO.BedarfMenge;
                    PlanDescriptor.BedarfMaxMenge = origBO.BedarfMaxMenge;
                    PlanDescriptor.BedarfBemerkung = origBO.BedarfBemerkung;
                    break;
                case (int)PlaningTypeEnum.Intervall:
                    PlanDescriptor.PlaningType = PlaningTypeEnum.Intervall;
                    PlanDescriptor.Intervall = origBO.Intervall;
                    PlanDescriptor.IntervallEinheitID = origBO.IntervallEinheitID;
                    PlanDescriptor.IntervallSchichtID = origBO.IntervallSchichtID;
                    PlanDescriptor.IntervallVon = origBO.IntervallVon;
                    PlanDescriptor.IntervallBis = origBO.IntervallBis;
                    PlanDescriptor.IntervallMenge = origBO.IntervallMenge;
                    PlanDescriptor.IntervallZeitPunkt = origBO.IntervallZeitPunkt;
                    break;
                case (int)PlaningTypeEnum.Tabelle:
                    PlanDescriptor.PlaningType = PlaningTypeEnum.Tabelle;
                    PlanDescriptor.TabelleMo = origBO.TabelleMo;
                    PlanDescriptor.TabelleDi = origBO.TabelleDi;
                    PlanDescriptor.TabelleMi = origBO.TabelleMi;
                    PlanDescriptor.TabelleDo = origBO.TabelleDo;
                    PlanDescriptor.TabelleFr = origBO.TabelleFr;
                    PlanDescriptor.TabelleSa = origBO.TabelleSa;
                    PlanDescriptor.TabelleSo = origBO.TabelleSo;
                    // Time entries are read only for the Tabelle type; for Bedarf or Intervall any
                    // passed entries are ignored. A null sequence simply leaves ZeitTabelle empty.
                    if (timeEntries != null)
                    {
                        // Each definition entry becomes one PlaningTimeTableItem, appended in the
                        // order the sequence yields. Because the descriptor is new, ZeitTabelle
                        // holds exactly these entries and nothing else.
                        foreach (var item in timeEntries)
                        {
                            var entry = new PlaningDescriptor.PlaningTimeTableItem();
                            entry.ID = item.ID;
                            entry.GlobalID = item.GlobalID;
                            entry.SchichtID = item.SchichtID;
                            entry.Von = item.Von;
                            entry.Bis = item.Bis;
                            entry.Menge = item.Menge;
                            entry.Zeitpunkt = item.ZeitPunkt;
                            PlanDescriptor.ZeitTabelle.Add(entry);
                        }
                    }
                    break;
            }
            // The handler is attached only after all copying is done, so the assignments above
            // cannot be echoed back into the BO. The subscription is made here only; the
            // PlanDescriptor setter does not attach it to a replacement descriptor.
            PlanDescriptor.PropertyChanged += PlanDescriptor_PropertyChanged;
        }
        #endregion " Construction "

        #region " Implementation IEnhancer<PflegeleistungDefBO,int> "


        /// <summary>
        /// Mirrors one descriptor property into the BO per event, chosen by the event's property
        /// name. Names that are not listed, such as changes inside ZeitTabelle, do not reach the BO
        /// through this handler.
        /// </summary>
        private void PlanDescriptor_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Each case copies the single changed value. Switching the planning type therefore
            // updates only BO.PlaningType and leaves the BO fields of the previous type as they
            // were.
            switch (e.PropertyName)
            {
                case nameof(PlanDescriptor.PlaningType):
                    BO.PlaningType = (int)PlanDescriptor.PlaningType;
                    break;

                case nameof(PlanDescriptor.BedarfMenge):
                    BO.BedarfMenge = PlanDescriptor.BedarfMenge;
                    break;

                case nameof(PlanDescriptor.BedarfMaxMenge):
                    BO.BedarfMaxMenge = PlanDescriptor.BedarfMaxMenge;
                    break;

                case nameof(PlanDescriptor.BedarfBemerkung):
                    BO.BedarfBemerkung = PlanDescriptor.BedarfBemerkung;
                    break;

                case nameof(PlanDescriptor.Intervall):
                    BO.Intervall = PlanDescriptor.Intervall;
                    break;

                case nameof(PlanDescriptor.IntervallEinheitID):
                    BO.IntervallEinheitID = PlanDescriptor.IntervallEinheitID;
                    break;

                case nameof(PlanDescriptor.IntervallSchichtID):
                    BO.IntervallSchichtID = PlanDescriptor.IntervallSchichtID;
                    break;

                case nameof(PlanDescriptor.IntervallVon):
                    BO.IntervallVon = PlanDescriptor.IntervallVon;
                    break;

                case nameof(PlanDescriptor.IntervallBis):
                    BO.IntervallBis = PlanDescriptor.IntervallBis;
                    break;

                case nameof(PlanDescriptor.IntervallMenge):
                    BO.IntervallMenge = PlanDescriptor.IntervallMenge;
                    break;

                case nameof(PlanDescriptor.IntervallZeitPunkt):
                    BO.IntervallZeitPunkt = PlanDescriptor.IntervallZeitPunkt;
                    break;

                case nameof(PlanDescriptor.TabelleMo):
                    BO.TabelleMo = PlanDescriptor.TabelleMo;
                    break;

                case nameof(PlanDescriptor.TabelleDi):
                    BO.TabelleDi = PlanDescriptor.TabelleDi;
                    break;

                case nameof(PlanDescriptor.TabelleMi):
                    BO.TabelleMi = PlanDescriptor.TabelleMi;
                    break;

                case nameof(PlanDescriptor.TabelleDo):
                    BO.TabelleDo = PlanDescriptor.TabelleDo;
                    break;

                case nameof(PlanDescriptor.TabelleFr):
                    BO.TabelleFr = PlanDescriptor.TabelleFr;
                    break;

                case nameof(PlanDescriptor.TabelleSa):
                    BO.TabelleSa = PlanDescriptor.TabelleSa;
                    break;

                case nameof(PlanDescriptor.TabelleSo):
                    BO.TabelleSo = PlanDescriptor.TabelleSo;
                    break;
            }
        }

        /// <inheritdoc />
        protected override IDictionary<string, IList<string>> OnGetNotificationPairs()
        {
            // Each pair maps a BO property name to the wrapper property names that are notified
            // when that BO property changes. The base result is extended rather than replaced, so
            // any pairs the base class defines stay in effect.
            var baseResult = base.OnGetNotificationPairs();
            // Keys and targets given as string literals rather than nameof are not checked by the
            // compiler, so a rename elsewhere will not be caught here.
            AddNotificationPair(baseResult, "MandID", new List<string> { "MandID" });
            AddNotificationPair(baseResult, nameof(BO.BewohnerID), new List<string> { nameof(BewohnerID) });
            AddNotificationPair(baseResult, nameof(BO.ReiterTypID), new List<string> { nameof(ReiterTyp) });
            // For example, one change of BO.Zeitpunkt refreshes ZeitpunktDate, ZeitpunktTime and
            // Zeitpunkt, because all three are derived from that single field.
            AddNotificationPair(baseResult, nameof(BO.Zeitpunkt), new List<string> { nameof(ZeitpunktDate), nameof(ZeitpunktTime), nameof(Zeitpunkt) });
            AddNotificationPair(baseResult, nameof(BO.MassnahmeID), new List<string> { nameof(MassnahmeID), nameof(MassnahmeName), nameof(Massnahme) });
            AddNotificationPair(baseResult, nameof(BO.AufDauer), new List<string> { "AufDauer" });
            AddNotificationPair(baseResult, nameof(BO.Dauer), new List<string> { "Dauer" });
            AddNotificationPair(baseResult, "DauerBemerkung", new List<string> { "DauerBemerkung" });
            // FromTo is listed under both Von and Bis because its text is composed from both
            // values.
            AddNotificationPair(baseResult, nameof(BO.Von), new List<string> { nameof(Von), nameof(VonTime), nameof(VonDate), nameof(FromTo) });
            AddNotificationPair(baseResult, nameof(BO.Bis), new List<string> { nameof(Bis), nameof(BisTime), nameof(BisDate), nameof(FromTo) });
            // A change of the date affects the presence flag, the text form and the combined info.
            // A change of the user ID or the remark, in the lines below, refreshes only the name
            // and info targets.
            AddNotificationPair(baseResult, nameof(BO.AbgesetztDatum), new List<string> { nameof(AbgesetztDatumPresent), nameof(AbgesetztDatumText), "AbgVorVisPresent", nameof(AbgesetztInfo) });
            AddNotificationPair(baseResult, nameof(BO.AbgesetztID), new List<string> { nameof(AbgesetztVisumName), nameof(AbgesetztInfo) });
            AddNotificationPair(baseResult, nameof(BO.AbgesetztBemerkung), new List<string> { nameof(AbgesetztVisumName), nameof(AbgesetztInfo) });
            AddNotificationPair(baseResult, nameof(BO.VorzeitigDatum), new List<string> { nameof(VorzeitigAbgesetztDatumPresent), nameof(VorzeitigAbgesetztDatumText), "AbgVorVisPresent", nameof(VorzeitigAbgesetztInfo) });
            AddNotificationPair(baseResult, nameof(BO.VorzeitigID), new List<string> { nameof(VorzeitigAbgesetztVisumName), nameof(VorzeitigAbgesetztInfo) });
            AddNotificationPair(baseResult, nameof(BO.VorzeitigBemerkung), new List<string> { nameof(VorzeitigAbgesetztBemerkung), nameof(AbgesetztVisumName), nameof(VorzeitigAbgesetztInfo) });
            return baseResult;
        }


        #endregion

        #region " Mapped properties "

        /// <summary>
        /// Bewohner ID.
        /// </summary>
        public int BewohnerID
        {
            get
            {
                // A plain pass-through. Change notification for this value comes from the
                // BewohnerID pair registered in OnGetNotificationPairs, not from this setter.
                return BO.BewohnerID;
            }
            set
            {
                BO.BewohnerID = value;
            }
        }


        /// <summary>
        /// Zeitpunkt.
        /// <para />
        /// Der genaue Zeitpunkt, zu dem eine Pflegeleistung begonnen wird.
        /// </summary>
        public DateTimeOffset Zeitpunkt
        {
            get
            {
                return BO.Zeitpunkt;
            }
            set
            {
                BO.Zeitpunkt = value;
            }
        }

        /// <summary>
        /// Zeitpunkt time part only (local timeand date)
        /// Helper property for ui databinding.
        /// </summary>
        public TimeSpan ZeitpunktTime
        {
            // The getter returns only the time part. The setter derives a new Zeitpunkt from the
            // current one and the given time, so the date part in effect before the call feeds
            // into the result.
            get { return BO.Zeitpunkt.ExtractLocalTime(); }
            set { BO.Zeitpunkt = BO.Zeitpunkt.SetLocalTime(value); }
        }

        /// <summary>
        /// Zeitpunkt date part only (local time and date).
        /// Helper property for ui databinding.
        /// </summary>
        public DateTimeOffset ZeitpunktDate
        {
            // The same split as ZeitpunktTime, but for the date part. Setting the date rebuilds
            // BO.Zeitpunkt from its current value, so one assignment raises the whole Zeitpunkt
            // notification group.
            get { return BO.Zeitpunkt.ExtractLocalDate(); }
            set { BO.Zeitpunkt = BO.Zeitpunkt.SetLocalDate(value); }
        }

        /// <summary>
        /// LeiKatDef ID.
        /// </summary>
        public int? MassnahmeID
        {
            get
            {
                return BO.MassnahmeID;
            }
            set
            {
                BO.MassnahmeID = value;
            }
        }

        /// <summary>
        /// Gets the name of the cached LeiKat BO instance.
        /// </summary>
        public string MassnahmeName
        {
            get
            {
                // Outside design mode the name comes from the LeiKat cache, keyed by MassnahmeID.
                // Both a missing ID and a cache miss give an empty string, never null.
                if (EDKMApplicationSource.IsDesignMode) return "Massnahme name";
                if (BO.MassnahmeID.HasValue)
                {
                    LeiKatBO item;
                    // The return value of TryGetData is not used; success is judged only by
                    // whether item is null afterwards.
                    EDKMApplicationSource.Application.LeiKatCache.TryGetData(BO.MassnahmeID.Value, out item);
                    if (item != null)
                        return item.BO.Bezeichnung;
                    else
                        return string.Empty;
                }
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// Gets the cached LeiKat BO instance.
        /// </summary>
        public LeiKatBO Massnahme
        {
            get
            {
                // Same lookup as MassnahmeName, but it returns the cached object itself. Callers
                // must expect null for a missing ID, a cache miss and design mode.
                if (EDKMApplicationSource.IsDesignMode) return null;
                if (BO.MassnahmeID.HasValue)
                {
                    LeiKatBO item;
                    EDKMApplicationSource.Application.LeiKatCache.TryGetData(BO.MassnahmeID.Value, out item);
                    return item;
                }
                else
                    return null;
            }
        }

        /// <summary>
        /// Gets the LeiKat name.
        /// </summary>
        public string MassnahmeInfo
        {
            get
            {
                // Outside design mode this only delegates to MassnahmeName, so it inherits its
                // empty-string results.
                if (EDKMApplicationSource.IsDesignMode) return "Paralen Ultra 500mg (Tabletten)";
                return MassnahmeName;
            }
        }

        /// <summary>
        /// Von.
        /// </summary>
        public DateTimeOffset Von
        {
            get
            {
                return BO.Von;
            }
            set
            {
                BO.Von = value;
            }

        }

        /// <summary>
        /// Von as local date.
        /// Helper property for ui databinding.
        /// </summary>
        public DateTimeOffset VonDate
        {
            get
            {
                // The getter and setter only read and write BO.Von, so the Von, VonTime, VonDate
                // and FromTo notifications all come from the Von pair.
                return BO.Von.ExtractLocalDate();
            }
            set
            {
                BO.Von = BO.Von.SetLocalDate(value);
            }
        }

        /// <summary>
        /// Von time part only (local timeand date)
        /// Helper property for ui databinding.
        /// </summary>
        public TimeSpan VonTime
        {
            get { return BO.Von.ExtractLocalTime(); }
            set { BO.Von = BO.Von.SetLocalTime(value); }
        }


        /// <summary>
        /// Bis.
        /// </summary>
        public DateTimeOffset? Bis
        {
            get { return BO.Bis; }
            set { BO.Bis = value; }
        }

        /// <summary>
        /// Bis as local date.
        /// Helper property for ui databinding.
        /// </summary>
        public DateTimeOffset? BisDate
        {
            get
            {
                // Bis is nullable, so the extracted date may be null. A null result is returned as
                // null, and otherwise the value is unwrapped and returned.
                var result = BO.Bis.ExtractLocalDate();
                if (result == null) return null;
                return result.Value;
            }
            set
            {
                BO.Bis = BO.Bis.SetLocalDate(value);
            }
        }

        /// <summary>
        /// Bis time part only (local timeand date)
        /// Helper property for ui databinding.
        /// </summary>
        public TimeSpan? BisTime
        {
            // The time helper for an optional end. Its nullable types let the UI clear or show an
            // empty time when Bis is not set.
            get { return BO.Bis.ExtractLocalTime(); }
            set { BO.Bis = BO.Bis.SetLocalTime(value); }
        }

        /// <summary>
        /// FromTo.
        /// </summary>
        public string FromTo
        {
            get
            {
                // LocalDateTime converts the stored offset to the machine's local time, and "G"
                // gives the culture's short date plus long time. When Bis is null the text still
                // ends in " - ", for example "01.05.2015 08:00:00 - " under a German culture.
                if (EDKMApplicationSource.IsDesignMode) return $"1.5.2015 - 15.5.2015";
                var sb = new StringBuilder();
                sb.Append($"{Von.LocalDateTime:G}");
                sb.Append(" - ");
                if (Bis.HasValue)
                {
                    sb.Append($"{Bis.Value.LocalDateTime:G}");
                }
                return sb.ToString();
            }
        }

        /// <summary>
        /// FromTo.
        /// </summary>
        public string FromTo2
        {
            get
            {
                // Like FromTo, but "d" prints only the short date of each end, so a range inside
                // one day shows the same date twice.
                if (EDKMApplicationSource.IsDesignMode) return $"1.5.2015 - 15.5.2015";
                var sb = new StringBuilder();
                sb.Append($"{Von.LocalDateTime:d}");
                sb.Append(" - ");
                if (Bis.HasValue)
                {
                    sb.Append($"{Bis.Value.LocalDateTime:d}");
                }
                return sb.ToString();
            }
        }

        /// <summary>
        /// Gets a flag indicating if a absetzen or vorzeitig entry is existing.
        /// </summary>
        public bool AbgVorPresent
        {
            // In design mode both flags return true, so this does too. Otherwise it is true when
            // either end date is set on the BO.
            get { return this.AbgesetztDatumPresent || this.VorzeitigAbgesetztDatumPresent; }
        }

        /// <summary>
        /// Gets the AbgeestztDatum as text, formatted using the current culture.
        /// </summary>
        public string AbgesetztDatumText
        {
            get
            {
                // A null date gives an empty string. Otherwise the date is formatted by the shared
                // DateTimeConverter, called with null target type and parameter, and a null
                // converter result also gives an empty string.
                if (EDKMApplicationSource.IsDesignMode) return "10.12.2016";
                if (BO.AbgesetztDatum.HasValue)
                {
                    var converter = new Zendanix.Belmerel.Shared.DateTimeConverter();
                    var result = converter.Convert(BO.AbgesetztDatum, null, null);
                    if (result != null)
                        return result.ToString();
                    else
                        return string.Empty;
                }
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// Gets/sets the field AbgesetztBemerkung.
        /// </summary>
        public string AbgesetztBemerkung
        {
            get
            {
                return BO.AbgesetztBemerkung;
            }
            set
            {
                BO.AbgesetztBemerkung = value;
            }
        }

        /// <summary>
        /// Gets the user name concatanted, using the user ID property AbgesetztID.
        /// </summary>
        public string AbgesetztVisumName
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode) return "Dr. Dracula";
                if (BO.AbgesetztID.HasValue)
                {
                    // A linear search of the user cache runs on every read. Null name parts become
                    // empty and the text keeps a trailing space: Name "X" and Vorname "Y" give "X
                    // Y ".
                    var user = EDKMApplicationSource.Application.UserCache.FirstOrDefault(x => x.ID == BO.AbgesetztID.Value);
                    if (user != null)
                        return $"{user.BO.Name ?? string.Empty} {user.BO.Vorname ?? string.Empty} ";
                    else
                        return string.Empty;
                }
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// Gets a flag indicating if the property AbgesetztDatum is set.
        /// </summary>
        public bool AbgesetztDatumPresent
        {
            get
            {
                // Drives the UI's visibility of the Absetzung fields. Design mode forces true so
                // the designer shows them.
                if (EDKMApplicationSource.IsDesignMode) return true;
                return BO.AbgesetztDatum.HasValue;
            }
        }

        /// <summary>
        /// Gets the concatenated information about Absetzung.
        /// </summary>
        public string AbgesetztInfo
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode) return "31.12.2016 - FPA, Bemerkung";
                if (BO.AbgesetztDatum.HasValue)
                {
                    var converter = new Zendanix.Belmerel.Shared.DateTimeConverter();
                    var dateText = converter.Convert(BO.AbgesetztDatum, null, null); ;
                    // Here AbgesetztID is compared still nullable, so when it is null no user
                    // matches and the visum stays empty.
                    var user = EDKMApplicationSource.Application.UserCache.FirstOrDefault(x => x.ID == BO.AbgesetztID);
                    string visum;
                    // The account setting GLB_VisumKurzel2 chooses which of the user's two short
                    // codes is shown.
                    if (user != null)
                        visum = EDKMApplicationSource.Application.CurrentAccountSettings.GLB_VisumKurzel2 ? user.BO.Kuerzel2 : user.BO.Kuerzel;
                    else
                        visum = string.Empty;
                    // With no matching user and no remark the text looks like "<date> - , ". A
                    // null converter result is interpolated as an empty string.
                    return $"{dateText} - {visum}, {BO.AbgesetztBemerkung}";
                }
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// Gets the VorzeitigAbgesetztDatum as text, formatted using the current culture.
        /// </summary>
        public string VorzeitigAbgesetztDatumText
        {
            get
            {
                // Mirrors AbgesetztDatumText for the early end date. Empty input and a null
                // converter result both yield an empty string.
                if (EDKMApplicationSource.IsDesignMode) return "10.12.2016";
                if (BO.VorzeitigDatum.HasValue)
                {
                    var converter = new Zendanix.Belmerel.Shared.DateTimeConverter();
                    var result = converter.Convert(BO.VorzeitigDatum, null, null);
                    if (result != null)
                        return result.ToString();
                    else
                        return string.Empty;
                }
                else
                    return string.Empty;
            }
        }


        /// <summary>
        /// Gets/sets the field VorzeitigAbgesetztBemerkung.
        /// </summary>
        public string VorzeitigAbgesetztBemerkung
        {
            get
            {
                return BO.VorzeitigBemerkung;
            }
            set
            {
                BO.VorzeitigBemerkung = value;
            }
        }


        /// <summary>
        /// Gets the user name concatanted, using the user ID property VorzeitigAbgesetztID.
        /// </summary>
        public string VorzeitigAbgesetztVisumName
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode) return "Dr. Dracula";
                if (BO.VorzeitigID.HasValue)
                {
                    // Same lookup and format as AbgesetztVisumName, using VorzeitigID. It yields
                    // an empty string when the ID is null or no cached user has that ID.
                    var user = EDKMApplicationSource.Application.UserCache.FirstOrDefault(x => x.ID == BO.VorzeitigID.Value);
                    if (user != null)
                        return $"{user.BO.Name ?? string.Empty} {user.BO.Vorname ?? string.Empty} ";
                    else
                        return string.Empty;
                }
                else
                    return string.Empty;
            }
        }


        /// <summary>
        /// Gets a flag indicating if the property VorzeitigAbgesetztDatum is set.
        /// </summary>
        public bool VorzeitigAbgesetztDatumPresent
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode) return true;
                return BO.VorzeitigDatum.HasValue;
            }
        }

        /// <summary>
        /// Gets the concatenated information about Absetzung.
        /// </summary>
        public string VorzeitigAbgesetztInfo
        {
            get
            {
                // Builds "<date> - <visum>, <remark>" from the early-end fields, using the same
                // pattern and fallbacks as AbgesetztInfo.
                if (EDKMApplicationSource.IsDesignMode) return "31.12.2016 - FPA, Bemerkung";
                if (BO.VorzeitigDatum.HasValue)
                {
                    var converter = new Zendanix.Belmerel.Shared.DateTimeConverter();
                    var dateText = converter.Convert(BO.VorzeitigDatum, null, null); ;
                    // The nullable VorzeitigID is compared directly, so a null ID never matches a
                    // user.
                    var user = EDKMApplicationSource.Application.UserCache.FirstOrDefault(x => x.ID == BO.VorzeitigID);
                    string visum;
                    if (user != null)
                        visum = EDKMApplicationSource.Application.CurrentAccountSettings.GLB_VisumKurzel2 ? user.BO.Kuerzel2 : user.BO.Kuerzel;
                    else
                        visum = string.Empty;
                    return $"{dateText} - {visum}, {BO.VorzeitigBemerkung}";
                }
                else
                    return string.Empty;
            }
        }

        /// <inheritdoc />
        public DateTimeOffset PlanVon
        {
            get
            {
                return BO.Von;
            }
        }

        /// <inheritdoc />
        public DateTimeOffset? PlanBis
        {
            get
            {
                // An early end date takes precedence over the planned Bis. With neither set the
                // plan is open-ended and the result is null.
                return BO.VorzeitigDatum ?? BO.Bis;
            }
        }

        /// <inheritdoc />
        public int PlanDauer
        {
            get
            {
                // A missing duration is reported to the planner as 0.
                return BO.Dauer ?? 0;
            }
        }

        /// <inheritdoc />
        public bool PlanAnzahlInsteadMenge
        {
            get
            {
                // True for every capture type except ImLNMitMengenangabe, including the
                // ImLNAnzeigen fallback used for empty or unparsable values.
                return this.PlanLNErfType != LNErfassungstyp.ImLNMitMengenangabe;
            }
        }

        /// <inheritdoc />
        public LNErfassungstyp PlanLNErfType
        {
            get
            {
                // Design mode, an empty or null stored string, and a string that maps to no enum
                // member all end at ImLNAnzeigen.
                if (EDKMApplicationSource.IsDesignMode) return LNErfassungstyp.ImLNAnzeigen;
                if (!string.IsNullOrEmpty(BO.LNErfassungsTyp))
                {
                    // The BO keeps the capture type as a string, and ToEnumFromStringValue maps it
                    // to the enum. A null result means that no member matched.
                    var enumValue = BO.LNErfassungsTyp.ToEnumFromStringValue<LNErfassungstyp>();
                    if (enumValue.HasValue)
                        return enumValue.Value;
                }
                return LNErfassungstyp.ImLNAnzeigen;
            }
        }

        /// <summary>
        /// The plan descriptor.
        /// </summary>
        [DataMember]
        private PlaningDescriptor _planDescriptor;

        /// <summary>
        /// Gets the plan descriptor.
        /// </summary>
        public PlaningDescriptor PlanDescriptor
        {
            get
            {
                return _planDescriptor;
            }
            protected set
            {
                // Assigning the instance already held does nothing and raises no notification.
                if (PlanDescriptor == value) return;
                _planDescriptor = value;
                OnPropertyChanged(nameof(PlanDescriptor));
            }
        }


        /// <summary>
        /// Gets the bedarf description.
        /// </summary>
        public string BedarfDescription
        {
            get
            {
                // Text is produced only when the descriptor exists and is of type Bedarf;
                // otherwise the result is an empty string. Each optional part is appended only
                // when its value is set.
                if (EDKMApplicationSource.IsDesignMode) return "Bei Bedarf, Menge: 1, täglich Max.: 10, Bemerkung: Nur im extrem Situation";
                var sb = new StringBuilder();
                if (this.PlanDescriptor != null && this.PlanDescriptor.PlaningType == PlaningTypeEnum.Bedarf)
                {
                    // Translated texts are looked up by key, with the German text as the fallback.
                    // With fallbacks, Menge 1, Max 10 and no remark give "Bei Bedarf, Menge: 1,
                    // täglich Max.: 10".
                    sb.Append(EDKMApplicationSource.Application.GetStringTranslation("PlaningTypeBedarfDescription1", "Bei Bedarf"));
                    if (this.PlanDescriptor.BedarfMenge.HasValue)
                    {
                        sb.Append(string.Format(EDKMApplicationSource.Application.GetStringTranslation("PlaningTypeBedarfDescription2", ", Menge: {0}"), PlanDescriptor.BedarfMenge.Value));
                    }
                    if (this.PlanDescriptor.BedarfMaxMenge.HasValue)
                    {
                        sb.Append(string.Format(EDKMApplicationSource.Application.GetStringTranslation("PlaningTypeBedarfDescription3", ", täglich Max.: {0}"), PlanDescriptor.BedarfMaxMenge.Value));
                    }
                    if (!string.IsNullOrEmpty(this.PlanDescriptor.BedarfBemerkung))
                    {
                        sb.Append(string.Format(EDKMApplicationSource.Application.GetStringTranslation("PlaningTypeBedarfDescription4", ", Bemerkung: {0}"), PlanDescriptor.BedarfBemerkung));
                    }

                }
                return sb.ToString();
            }
        }


        /// <summary>
        /// Gets the Intervall description.
        /// </summary>
        public string IntervallDescription
        {
            get
            {
                // Only an Intervall descriptor yields text. Every later segment starts with ", ",
                // so when the first segment is skipped the result begins with a comma.
                if (EDKMApplicationSource.IsDesignMode) return "Alle 20 Minuten, Morgens: 9:00 - 12:00, Menge: 1, Zeitpt.";
                var sb = new StringBuilder();
                if (this.PlanDescriptor != null && this.PlanDescriptor.PlaningType == PlaningTypeEnum.Intervall)
                {
                    // The "every N units" segment needs both Intervall and IntervallEinheitID, and
                    // the unit must also be found in the IntervallEinheit lookup cache; otherwise
                    // the segment is skipped silently.
                    if (this.PlanDescriptor.Intervall.HasValue)
                    {
                        if (this.PlanDescriptor.IntervallEinheitID.HasValue)
                        {
                            var einheit = EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.IntervallEinheit).FirstOrDefault(x => x.ID == this.PlanDescriptor.IntervallEinheitID.Value);
                            if (einheit != null)
                            {
                                sb.Append(string.Format(EDKMApplicationSource.Application.GetStringTranslation("PlaningTypeIntervallDescription1", "Alle {0} {1}"), this.PlanDescriptor.Intervall.Value, einheit.BO.Bezeichnung));
                            }
                        }
                    }

                    // The shift segment is added only when the shift ID, start and end are all set
                    // and the shift exists in SchichtCache.
                    if (this.PlanDescriptor.IntervallSchichtID.HasValue)
                    {
                        if (this.PlanDescriptor.IntervallVon.HasValue)
                        {
                            if (this.PlanDescriptor.IntervallBis.HasValue)
                            {
                                var schicht = EDKMApplicationSource.Application.SchichtCache.FirstOrDefault(x => x.ID == this.PlanDescriptor.IntervallSchichtID.Value);
                                if (schicht != null)
                                {
                                    // In the format string, {1:t} and {2:t} print the start and
                                    // end in the culture's short time pattern, for example ",
                                    // Morgens: 09:00 - 12:00".
                                    sb.Append(string.Format(EDKMApplicationSource.Application.GetStringTranslation("PlaningTypeIntervallDescription2", ", {0}: {1:t} - {2:t}"), schicht.BO.Bezeichnung, this.PlanDescriptor.IntervallVon.Value, PlanDescriptor.IntervallBis.Value));
                                }
                            }
                        }
                    }

                    if (this.PlanDescriptor.IntervallMenge.HasValue)
                    {
                        sb.Append(string.Format(EDKMApplicationSource.Application.GetStringTranslation("PlaningTypeIntervallDescription3", ", Menge: {0}"), PlanDescriptor.IntervallMenge.Value));
                    }

                    // Comparing with true treats a null IntervallZeitPunkt the same as false.
                    if (this.PlanDescriptor.IntervallZeitPunkt == true)
                    {
                        sb.Append(EDKMApplicationSource.Application.GetStringTranslation("PlaningTypeIntervallDescription4", ", Exactly"));
                    }

                }
                return sb.ToString();
            }
        }


        /// <summary>
        /// Gets the Tabelle description.
        /// </summary>
        public string TabelleDescription
        {
            get
            {
                // Each selected weekday adds its trimmed translation plus one space. With
                // fallbacks, Mo, Mi and Fr build "Mo - Mi - Fr - ".
                if (EDKMApplicationSource.IsDesignMode) return "Mo - Mi - Fr";
                var sb = new StringBuilder();
                // Day flags are nullable, so "== true" counts only explicit true. Descriptors of
                // any other type produce an empty string.
                if (this.PlanDescriptor != null && this.PlanDescriptor.PlaningType == PlaningTypeEnum.Tabelle)
                {
                    if (this.PlanDescriptor.TabelleMo == true)
                    {
                        sb.Append(EDKMApplicationSource.Application.GetStringTranslation("PlaningTypeTabelleDescriptionMo", "Mo -").Trim());
                        sb.Append(" ");
                    }

                    if (this.PlanDescriptor.TabelleDi == true)
                    {
                        sb.Append(EDKMApplicationSource.Application.GetStringTranslation("PlaningTypeTabelleDescriptionDi", "Di -").Trim());
                        sb.Append(" ");
                    }

                    if (this.PlanDescriptor.TabelleMi == true)
                    {
                        sb.Append(EDKMApplicationSource.Application.GetStringTranslation("PlaningTypeTabelleDescriptionMi", "Mi -").Trim());
                        sb.Append(" ");
                    }

                    if (this.PlanDescriptor.TabelleDo == true)
                    {
                        sb.Append(EDKMApplicationSource.Application.GetStringTranslation("PlaningTypeTabelleDescriptionDo", "Do -").Trim());
                        sb.Append(" ");
                    }

                    if (this.PlanDescriptor.TabelleFr == true)
                    {
                        sb.Append(EDKMApplicationSource.Application.GetStringTranslation("PlaningTypeTabelleDescriptionFr", "Fr -").Trim());
                        sb.Append(" ");
                    }

                    if (this.PlanDescriptor.TabelleSa == true)
                    {
                        sb.Append(EDKMApplicationSource.Application.GetStringTranslation("PlaningTypeTabelleDescriptionSa", "Sa -").Trim());
                        sb.Append(" ");
                    }
                    if (this.PlanDescriptor.TabelleSo == true)
                    {
                        // The Sunday fallback "So" has no trailing dash, so when Sunday is
                        // selected the check below finds nothing to strip. Mo and So give "Mo - So
                        // ".
                        sb.Append(EDKMApplicationSource.Application.GetStringTranslation("PlaningTypeTabelleDescriptionSo", "So").Trim());
                        sb.Append(" ");
                    }
                }
                string result = sb.ToString();
                // Only a trailing " - " is shortened. Dropping the last two characters turns "Mo -
                // Mi - Fr - " into "Mo - Mi - Fr ", which keeps one trailing space.
                if (result.EndsWith(" - "))
                {
                    result = result.Substring(0, result.Length - 2);
                }
                return result;
            }
        }




        /// <summary>
        /// Gets the cached Reiter typ with the same ID entry.
        /// </summary>
        public ReiterTypBO ReiterTyp
        {
            get
            {
                // Design mode returns a new sample tab type instead of reading the cache.
                if (EDKMApplicationSource.IsDesignMode) return new ReiterTypBO(new ReiterTypDefBO() { Kuerzel = "TR", Color = unchecked((int)0xffc0ffff), Bezeichnung = "Test Reiter" });
                // The match is on GlobalID, not ID, against BO.ReiterTypID. When no cached entry
                // matches, the result is null.
                var entry = EDKMApplicationSource.Application.ReiterTypCache.FirstOrDefault(x => x.GlobalID == BO.ReiterTypID);
                if (entry != null)
                    return entry;
                return null;
            }
        }

        /// <summary>
        /// Gets the cached Pflegebericht.
        /// This item is set/unset when doing a save or delete within the ViewModel.
        /// </summary>
        [DataMember]
        private PflegeberichtBO _pflegebericht;

        /// <summary>
        /// Gets or sets the cached Pflegebericht.
        /// </summary>
        public PflegeberichtBO Pflegebericht
        {
            get { return _pflegebericht; }
            set
            {
                // The value is stored and PropertyChanged is raised only when it differs from the
                // one already held.
                if (_pflegebericht == value)
                    return;
                _pflegebericht = value;
                OnPropertyChanged(nameof(Pflegebericht));
            }
        }

        #endregion
    }
}
