/*
 * Wraps one injection definition record (BO) in a bindable object that exposes its fields, derives
 * display texts from application caches and turns its schedule into a PlaningDescriptor. The
 * constructor copies into a new descriptor the schedule fields that match the record's planing
 * type, plus any time or custom rows passed in. Only then does it subscribe to the descriptor's
 * PropertyChanged, after which each scalar change on the descriptor is written back to the record.
 * Most getters first check EDKMApplicationSource.IsDesignMode and return fixed sample values;
 * otherwise they resolve IDs through the application's caches and fall back to empty text or null
 * on a miss. OnGetNotificationPairs ties record fields to the properties derived from them, while
 * the Plan and Description members present the schedule to planning and display code.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;

using Zendanix.Belmerel.Shared;

using SQLite;
using DORRIVIK.Shared;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;

namespace DORRIVIK.Shared
{
    /// <summary>
    /// Bindable wrapper around one InjektionDefBO keyed by int that also implements IPlanableItem
    /// through its Plan properties. The debugger display shows the runtime type, the record's
    /// InjektionDatum and the resolved MedikamentName. Plain properties read and write the wrapped
    /// record directly, so the wrapper keeps no copy of those values; only the schedule is
    /// duplicated, in the descriptor.
    /// </summary>
    [DataContract]
    [System.Diagnostics.DebuggerDisplay("{GetType()} {BO.InjektionDatum} - {MedikamentName}")]
    public class InjektionBO : BOEnhancer<InjektionDefBO, int>, IPlanableItem
    {
        #region Fields

        /// <summary>
        /// Backing store for PlanDescriptor. It is marked DataMember so that it is part of the
        /// object's data contract, alongside whatever the base contributes.
        /// </summary>
        [DataMember]
        private PlaningDescriptor _planDescriptor;

        #endregion

        #region Constructor


        /// <summary>
        /// timeEntries is read only when the record's type is Tabelle, and customEntries only when
        /// it is Custom. Either may be null, which leaves the matching descriptor table empty.
        /// origBO is read directly for its schedule fields, so a null origBO fails as soon as
        /// PlaningType is read.
        /// </summary>
        public InjektionBO(InjektionDefBO origBO, IEnumerable<InjektionTimeEntryDefBO> timeEntries, IEnumerable<InjektionCustomEntryDefBO> customEntries)
            : base(origBO)
        {
            // A new descriptor is created for every wrapper. Because the field starts out null,
            // this assignment always passes the setter's equality check and raises PropertyChanged
            // for PlanDescriptor.
            this.PlanDescriptor = new PlaningDescriptor();
            // The record stores the planing type as an int, and each case compares it against the
            // enum value cast to int. A stored value that matches none of the four cases leaves
            // the descriptor as freshly constructed, with no fields or rows copied.
            switch (origBO.PlaningType)
            {
                // On-demand plans carry only a per-dose amount, a maximum amount and a remark.
                case (int)PlaningTypeEnum.Bedarf:
                    this.PlanDescriptor.PlaningType = DORRIVIK.Shared.PlaningTypeEnum.Bedarf;
                    this.PlanDescriptor.BedarfMenge = origBO.BedarfMenge;
                    this.PlanDescriptor.BedarfMaxMenge = origBO.BedarfMaxMenge;
                    this.PlanDescriptor.BedarfBemerkung = origBO.BedarfBemerkung;
                    break;
                // Interval plans copy the interval length and its unit ID, the shift ID, the
                // Von/Bis window, the amount and the exact-time flag.
                case (int)PlaningTypeEnum.Intervall:
                    this.PlanDescriptor.PlaningType = DORRIVIK.Shared.PlaningTypeEnum.Intervall;
                    this.PlanDescriptor.Intervall = origBO.Intervall;
                    this.PlanDescriptor.IntervallEinheitID = origBO.IntervallEinheitID;
                    this.PlanDescriptor.IntervallSchichtID = origBO.IntervallSchichtID;
                    this.PlanDescriptor.IntervallVon = origBO.IntervallVon;
                    this.PlanDescriptor.IntervallBis = origBO.IntervallBis;
                    this.PlanDescriptor.IntervallMenge = origBO.IntervallMenge;
                    this.PlanDescriptor.IntervallZeitPunkt = origBO.IntervallZeitPunkt;
                    break;
                // Table plans copy the seven weekday flags and then add one time-table row per
                // time entry, in the order the enumerable yields them.
                case (int)PlaningTypeEnum.Tabelle:
                    this.PlanDescriptor.PlaningType = DORRIVIK.Shared.PlaningTypeEnum.Tabelle;
                    this.PlanDescriptor.TabelleMo = origBO.TabelleMo;
                    this.PlanDescriptor.TabelleDi = origBO.TabelleDi;
                    this.PlanDescriptor.TabelleMi = origBO.TabelleMi;
                    this.PlanDescriptor.TabelleDo = origBO.TabelleDo;
                    this.PlanDescriptor.TabelleFr = origBO.TabelleFr;
                    this.PlanDescriptor.TabelleSa = origBO.TabelleSa;
                    this.PlanDescriptor.TabelleSo = origBO.TabelleSo;
                    if (timeEntries != null)
                    {
                        foreach (InjektionTimeEntryDefBO time in timeEntries)
                        {
                            // Each time row keeps the entry's ID and GlobalID together with its
                            // shift, window, amount and exact-time flag. The entry's ZeitPunkt
                            // property maps to the row's Zeitpunkt.
                            PlaningDescriptor.PlaningTimeTableItem to = new PlaningDescriptor.PlaningTimeTableItem();
                            to.ID = time.ID;
                            to.GlobalID = time.GlobalID;
                            to.SchichtID = time.SchichtID;
                            to.Von = time.Von;
                            to.Bis = time.Bis;
                            to.Menge = time.Menge;
                            to.Zeitpunkt = time.ZeitPunkt;
                            this.PlanDescriptor.ZeitTabelle.Add(to);
                        }
                    }
                    break;
                case (int)PlaningTypeEnum.Custom:
                    this.PlanDescriptor.PlaningType = DORRIVIK.Shared.PlaningTypeEnum.Custom;
                    if (customEntries != null)
                    {
                        // Custom rows copy only shift, window and amount. Unlike the time rows,
                        // they carry no ID or GlobalID from their source entry.
                        foreach (InjektionCustomEntryDefBO custom in customEntries)
                        {
                            PlaningDescriptor.PlaningCustomTableItem to = new PlaningDescriptor.PlaningCustomTableItem();
                            to.SchichtID = custom.SchichtID;
                            to.Von = custom.Von; ;
                            to.Bis = custom.Bis;
                            to.Menge = custom.Menge;
                            this.PlanDescriptor.CustomTabelle.Add(to);
                        }
                    }
                    break;
            }

            // Subscribing only after the copy means the initial fill above does not run the
            // write-back handler. From here on, scalar edits made on the descriptor are mirrored
            // into BO. The descriptor keeps a reference to this wrapper through the handler for as
            // long as it lives.
            this.PlanDescriptor.PropertyChanged += PlanDescriptor_PropertyChanged;
        }

        /// <summary>
        /// Mirrors one changed descriptor property into the record, selected by the name in the
        /// event. The case labels must match the descriptor's property names exactly; if a property
        /// there is renamed, its value simply stops being copied. ZeitTabelle and CustomTabelle
        /// fall into the default branch, so edits to table rows do not reach BO through this
        /// handler.
        /// </summary>
        private void PlanDescriptor_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // The enum is converted back to the int column form. For example, switching the
                // descriptor to Intervall stores (int)PlaningTypeEnum.Intervall in BO.PlaningType.
                case "PlaningType":
                    this.BO.PlaningType = (int)this.PlanDescriptor.PlaningType;
                    break;
                case "BedarfMenge":
                    this.BO.BedarfMenge = this.PlanDescriptor.BedarfMenge;
                    break;
                case "BedarfMaxMenge":
                    this.BO.BedarfMaxMenge = this.PlanDescriptor.BedarfMaxMenge;
                    break;
                case "BedarfBemerkung":
                    this.BO.BedarfBemerkung = this.PlanDescriptor.BedarfBemerkung;
                    break;
                case "Intervall":
                    this.BO.Intervall = this.PlanDescriptor.Intervall;
                    break;
                case "IntervallEinheitID":
                    this.BO.IntervallEinheitID = this.PlanDescriptor.IntervallEinheitID;
                    break;
                case "IntervallSchichtID":
                    this.BO.IntervallSchichtID = this.PlanDescriptor.IntervallSchichtID;
                    break;
                case "IntervallVon":
                    this.BO.IntervallVon = this.PlanDescriptor.IntervallVon;
                    break;
                case "IntervallBis":
                    this.BO.IntervallBis = this.PlanDescriptor.IntervallBis;
                    break;
                case "IntervallMenge":
                    this.BO.IntervallMenge = this.PlanDescriptor.IntervallMenge;
                    break;
                case "IntervallZeitPunkt":
                    this.BO.IntervallZeitPunkt = this.PlanDescriptor.IntervallZeitPunkt;
                    break;
                case "TabelleMo":
                    this.BO.TabelleMo = this.PlanDescriptor.TabelleMo;
                    break;
                case "TabelleDi":
                    this.BO.TabelleDi = this.PlanDescriptor.TabelleDi;
                    break;
                case "TabelleMi":
                    this.BO.TabelleMi = this.PlanDescriptor.TabelleMi;
                    break;
                case "TabelleDo":
                    this.BO.TabelleDo = this.PlanDescriptor.TabelleDo;
                    break;
                case "TabelleFr":
                    this.BO.TabelleFr = this.PlanDescriptor.TabelleFr;
                    break;
                case "TabelleSa":
                    this.BO.TabelleSa = this.PlanDescriptor.TabelleSa;
                    break;
                case "TabelleSo":
                    this.BO.TabelleSo = this.PlanDescriptor.TabelleSo;
                    break;
                default:
                    break;
            }
        }

        #endregion

        #region Notification Pairs

        /// <summary>
        /// Starts from the base's pairs and adds one entry per record field. Each key is a record
        /// field name, and its list names the properties of this class that read that field. For
        /// example, MedikamentID feeds MedikamentName and Medikament, so those lists should be kept
        /// in step with the getters further down.
        /// </summary>
        protected override IDictionary<string, IList<string>> OnGetNotificationPairs()
        {
            IDictionary<string, IList<string>> pairs = base.OnGetNotificationPairs();

            this.AddNotificationPair(pairs, "MandID", new List<string>() { "MandID" });
            this.AddNotificationPair(pairs, "BewohnerID", new List<string>() { "BewohnerID" });
            this.AddNotificationPair(pairs, "ReiterTypID", new List<string>() { "ReiterTyp" });
            this.AddNotificationPair(pairs, "MedikationDatum", new List<string>() { "MedikationDate", "MedikationTime" });
            // CreatedInfo is listed here because it formats InjektionDatum; InjektionDate and
            // InjektionTime are both split from the same value.
            this.AddNotificationPair(pairs, "InjektionDatum", new List<string>() { "InjektionDatum", "InjektionDate", "InjektionTime", "CreatedInfo" });
            this.AddNotificationPair(pairs, "MedikamentID", new List<string>() { "MedikamentID", "MedikamentName", "Medikament" });
            this.AddNotificationPair(pairs, "MedikamentBemerkung", new List<string>() { "MedikamentBemerkung" });
            this.AddNotificationPair(pairs, "AufDauer", new List<string>() { "AufDauer" });
            this.AddNotificationPair(pairs, "Dauer", new List<string>() { "Dauer" });
            this.AddNotificationPair(pairs, "DauerBemerkung", new List<string>() { "DauerBemerkung" });
            // Von and Bis each list their date and time halves, because VonDate, VonTime, BisDate
            // and BisTime all read and rewrite the single underlying value.
            this.AddNotificationPair(pairs, "Von", new List<string>() { "Von", "VonTime", "VonDate" });
            this.AddNotificationPair(pairs, "Bis", new List<string>() { "Bis", "BisTime", "BisDate" });
            this.AddNotificationPair(pairs, "FachPersonID", new List<string>() { "FachPersonID" });
            this.AddNotificationPair(pairs, "FachPersonBemerkung", new List<string>() { "FachPersonBemerkung" });
            this.AddNotificationPair(pairs, "ApplikationID", new List<string>() { "ApplikationID", "ApplikationName" });
            // Both spellings are listed because ApplikationArtName and ApplicationArtName each
            // resolve ApplikationArtID.
            this.AddNotificationPair(pairs, "ApplikationArtID", new List<string>() { "ApplikationArtID", "ApplikationArtName", "ApplicationArtName" });
            // AbgVorVisPresent is listed because it ORs AbgesetztDatumPresent with
            // VisiertDatumPresent, and it appears again under VisiertDatum for the same reason.
            this.AddNotificationPair(pairs, "AbgesetztDatum", new List<string>() { "AbgesetztDatumPresent", "AbgesetztDatumText", "AbgVorVisPresent", "AbgesetztInfo" });
            this.AddNotificationPair(pairs, "AbgesetztID", new List<string>() { "AbgesetztVisumName", "AbgesetztInfo" });
            this.AddNotificationPair(pairs, "AbgesetztBemerkung", new List<string>() { "AbgesetztVisumName", "AbgesetztInfo" });
            this.AddNotificationPair(pairs, "VorzeitigDatum", new List<string>() { "VorzeitigAbgesetztDatumPresent", "VorzeitigAbgesetztDatumText", "AbgVorVisPresent", "VorzeitigAbgesetztInfo" });
            this.AddNotificationPair(pairs, "VorzeitigID", new List<string>() { "VorzeitigAbgesetztVisumName", "VorzeitigAbgesetztInfo" });
            this.AddNotificationPair(pairs, "VorzeitigAbgesetztBemerkung", new List<string>() { "AbgesetztVisumName", "VorzeitigAbgesetztInfo" });
            this.AddNotificationPair(pairs, "VisiertDatum", new List<string>() { "VisiertDatumPresent", "VisiertDatumText", "AbgVorVisPresent", "VisiertInfo" });
            this.AddNotificationPair(pairs, "VisiertID", new List<string>() { "VisiertName", "VisiertInfo" });

            return pairs;
        }
        #endregion

        #region Properties

        public int BewohnerID
        {
            get { return this.BO.BewohnerID; }
            set { this.BO.BewohnerID = value; }
        }

        public DateTimeOffset InjektionDatum
        {
            get { return this.BO.InjektionDatum; }
            set { this.BO.InjektionDatum = value; }
        }

        /// <summary>
        /// Reads and replaces the time part of InjektionDatum through the ExtractLocalTime and
        /// SetLocalTime helpers; the setter writes the combined value back to BO.InjektionDatum.
        /// </summary>
        public TimeSpan InjektionTime
        {
            get { return BO.InjektionDatum.ExtractLocalTime(); }
            set { BO.InjektionDatum = BO.InjektionDatum.SetLocalTime(value); }
        }

        /// <summary>
        /// Counterpart of InjektionTime for the date part. The helper's result is cast to
        /// DateTimeOffset on read, and the setter writes the recombined value back to the record.
        /// </summary>
        public DateTimeOffset InjektionDate
        {
            get { return (DateTimeOffset)BO.InjektionDatum.ExtractLocalDate(); }
            set { BO.InjektionDatum = BO.InjektionDatum.SetLocalDate(value); }
        }

        public int? MedikamentID
        {
            get { return this.BO.MedikamentID; }
            set { this.BO.MedikamentID = value; }
        }

        /// <summary>
        /// Resolves MedikamentID through the LeiKat cache and returns the entry's Bezeichnung. A
        /// null ID and a cache miss both give an empty string, never null, so bindings can display
        /// the result directly. In design mode a fixed sample name is returned instead.
        /// </summary>
        public string MedikamentName
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                {
                    return "Paralen Ultra 500mg";
                }

                if (this.BO.MedikamentID != null)
                {
                    LeiKatBO tmp = null;
                    // The boolean result of TryGetData is not used; the null check on tmp that
                    // follows is what decides between the found name and empty text.
                    EDKMApplicationSource.Application.LeiKatCache.TryGetData(this.BO.MedikamentID.Value, out tmp);

                    if (tmp != null)
                    {
                        return tmp.BO.Bezeichnung;
                    }
                    else
                    {
                        return string.Empty;
                    }
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Performs the same cache lookup as MedikamentName but returns the entry itself. The
        /// result is null in design mode, for a null ID, or when the cache holds no entry.
        /// </summary>
        public LeiKatBO Medikament
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                {
                    return null;
                }

                if (this.BO.MedikamentID != null)
                {
                    LeiKatBO tmp = null;
                    EDKMApplicationSource.Application.LeiKatCache.TryGetData(this.BO.MedikamentID.Value, out tmp);

                    return tmp;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Scans the ApplikationArt lookup list for the item whose ID equals ApplikationArtID and
        /// returns its Bezeichnung, or empty text when nothing matches. ApplicationArtName further
        /// down performs the same lookup and differs only in its design-mode text.
        /// </summary>
        public string ApplikationArtName
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                {
                    return "Applikationart";
                }

                LookUpItemBO tmp = EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.ApplikationArt).FirstOrDefault(x => x.ID == BO.ApplikationArtID);

                if (tmp != null)
                {
                    return tmp.BO.Bezeichnung;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Joins the name and the application type as "name (type)". When neither resolves, the
        /// result is " ()" rather than an empty string.
        /// </summary>
        public string MedikamentInfo
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                {
                    return "Paralen Ultra 500mg (Tabletten)";
                }
                return string.Format("{0} ({1})", this.MedikamentName, this.ApplicationArtName);
            }
        }

        public string MedikamentBemerkung
        {
            get { return this.BO.MedikamentBemerkung; }
            set { this.BO.MedikamentBemerkung = value; }
        }

        public bool AufDauer
        {
            get { return this.BO.AufDauer; }
            set { this.BO.AufDauer = value; }
        }

        public int? Dauer
        {
            get { return this.BO.Dauer; }
            set { this.BO.Dauer = value; }
        }

        public string DauerBemerkung
        {
            get { return this.BO.DauerBemerkung; }
            set { this.BO.DauerBemerkung = value; }
        }

        public DateTimeOffset Von
        {
            get { return this.BO.Von; }
            set { this.BO.Von = value; }
        }

        /// <summary>
        /// Works on the local calendar day of Von. The getter returns local midnight of that day.
        /// The setter keeps the current local time of day and moves it onto the new date: a Von of
        /// 08:30 set to another day becomes 08:30 on that day. The DateTime sum converts back
        /// through the local offset.
        /// </summary>
        public DateTimeOffset VonDate
        {
            get { return this.BO.Von.LocalDateTime.Date; }
            set { this.BO.Von = value.Date + this.BO.Von.LocalDateTime.TimeOfDay; }
        }

        /// <summary>
        /// The getter returns the local time of day of Von. The setter keeps the local date and
        /// adds the new time, so setting 14:00 on a Von of 08:30 gives 14:00 on the same local day.
        /// </summary>
        public TimeSpan VonTime
        {
            get { return this.BO.Von.LocalDateTime.TimeOfDay; }
            set { this.BO.Von = this.BO.Von.LocalDateTime.Date + value; }
        }

        /// <summary>
        /// A null Bis leaves the range open; FromTo then prints nothing after its dash.
        /// </summary>
        public DateTimeOffset? Bis
        {
            get { return this.BO.Bis; }
            set { this.BO.Bis = value; }
        }

        /// <summary>
        /// The getter returns the local date of Bis, or null when Bis is unset. The setter behaves
        /// like VonDate, except that it also handles a missing Bis.
        /// </summary>
        public DateTimeOffset? BisDate
        {
            get { return this.BO.Bis != null ? this.BO.Bis.Value.LocalDateTime.Date : (DateTimeOffset?)null; }
            set
            {
                if (value != null)
                {
                    // When Bis already has a value, its local time of day is kept. Otherwise the
                    // current local time of day is used, so choosing a date at 15:10 stores 15:10
                    // on that date.
                    if (this.BO.Bis != null)
                        this.BO.Bis = value.Value.Date + this.BO.Bis.Value.LocalDateTime.TimeOfDay;
                    else
                        this.BO.Bis = value.Value.Date + DateTimeOffset.Now.TimeOfDay;
                }
                else
                {
                    // Setting null clears Bis entirely, time included, and not just the date half.
                    this.BO.Bis = null;
                }

            }
        }

        /// <summary>
        /// Counterpart of BisDate for the time half. When Bis is unset, the new time is attached to
        /// today's local date; setting null clears the whole value.
        /// </summary>
        public TimeSpan? BisTime
        {
            get { return this.BO.Bis != null ? this.BO.Bis.Value.LocalDateTime.TimeOfDay : (TimeSpan?)null; }
            set
            {
                if (value != null)
                {
                    if (this.BO.Bis != null)
                        this.BO.Bis = this.BO.Bis.Value.LocalDateTime.Date + value.Value;
                    else
                        this.BO.Bis = DateTime.Now.Date + value.Value;
                }
                else
                {
                    this.BO.Bis = null;
                }
            }
        }

        /// <summary>
        /// Formats Von and Bis in local time with the culture's short date pattern ({0:d}). With
        /// Bis null the text ends in " - ", for example "&lt;date&gt; - ". FromTo2 below builds
        /// exactly the same text.
        /// </summary>
        public string FromTo
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                {
                    return "1.5.2015 - 15.5.2015";
                }

                StringBuilder tmp = new StringBuilder();

                tmp.Append(string.Format("{0:d}", this.Von.LocalDateTime));
                tmp.Append(" - ");
                if (Bis != null)
                {
                    tmp.Append(string.Format("{0:d}", this.Bis.Value.LocalDateTime));
                }
                return tmp.ToString();
            }
        }

        /// <summary>
        /// Produces the same text as FromTo by the same steps, including the design-mode sample.
        /// </summary>
        public string FromTo2
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                {
                    return "1.5.2015 - 15.5.2015";
                }

                StringBuilder tmp = new StringBuilder();

                tmp.Append(string.Format("{0:d}", this.Von.LocalDateTime));
                tmp.Append(" - ");
                if (Bis != null)
                {
                    tmp.Append(string.Format("{0:d}", this.Bis.Value.LocalDateTime));
                }
                return tmp.ToString();
            }
        }

        public int? FachPersonID
        {
            get { return this.BO.FachPersonID; }
            set { this.BO.FachPersonID = value; }
        }

        /// <summary>
        /// Resolves FachPersonID through FachPersonCache and returns "Name Vorname " with a
        /// trailing space; null name parts become empty. A null ID or a cache miss gives an empty
        /// string.
        /// </summary>
        public string FachPersonName
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                {
                    return "Dr. Alban";
                }

                if (this.BO.FachPersonID != null)
                {
                    FachPersonBO tmp = null;
                    EDKMApplicationSource.Application.FachPersonCache.TryGetData(this.BO.FachPersonID.Value, out tmp);

                    if (tmp != null)
                    {
                        return string.Format("{0} {1} ", tmp.BO.Name ?? string.Empty, tmp.BO.Vorname ?? string.Empty);
                    }
                    else
                    {
                        return string.Empty;
                    }
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        public string FachPersonBemerkung
        {
            get { return this.BO.FachPersonBemerkung; }
            set { this.BO.FachPersonBemerkung = value; }
        }


        // Abgesetzt
        public bool AbgVorVisPresent
        {
            // True when either AbgesetztDatum or VisiertDatum is set. In design mode both inputs
            // return true, so this is true as well.
            get
            {
                return this.AbgesetztDatumPresent || this.VisiertDatumPresent;
            }
        }

        /// <summary>
        /// Formats AbgesetztDatum with DateTimeConverter.Convert, passing null for the extra
        /// arguments. A null date or a null converter result both yield an empty string.
        /// </summary>
        public string AbgesetztDatumText
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                {
                    return "10.12.2016";
                }

                if (this.BO.AbgesetztDatum != null)
                {
                    DateTimeConverter conv = new DateTimeConverter();
                    string value = conv.Convert(this.BO.AbgesetztDatum, null, null);
                    if (value != null)
                    {
                        return value.ToString();
                    }
                    return string.Empty;
                }
                return string.Empty;
            }
        }

        public string AbgesetztBemerkung
        {
            get { return this.BO.AbgesetztBemerkung; }
            set { this.BO.AbgesetztBemerkung = value; }
        }

        /// <summary>
        /// Finds the user whose ID equals AbgesetztID by a linear FirstOrDefault over UserCache.
        /// The result is "Name Vorname " with a trailing space, or empty text when the ID is null
        /// or no user matches.
        /// </summary>
        public string AbgesetztVisumName
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                {
                    return "Dr. Dracula";
                }

                if (this.BO.AbgesetztID != null)
                {
                    UserBO tmp = EDKMApplicationSource.Application.UserCache.FirstOrDefault(x => x.ID == this.BO.AbgesetztID.Value); ;

                    if (tmp != null)
                    {
                        return string.Format("{0} {1} ", tmp.BO.Name ?? string.Empty, tmp.BO.Vorname ?? string.Empty);
                    }
                    else
                    {
                        return string.Empty;
                    }
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Reports whether a date has been set in AbgesetztDatum; in design mode it is always true.
        /// </summary>
        public bool AbgesetztDatumPresent
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                {
                    return true;
                }

                return this.BO.AbgesetztDatum != null;
            }
        }

        /// <summary>
        /// Builds "date - visum, remark", but only when AbgesetztDatum is set; otherwise it returns
        /// empty text. The visum is the user's Kuerzel2 when the current account setting
        /// GLB_VisumKurzel2 is on, and Kuerzel otherwise. An unset or unknown user leaves it empty,
        /// which gives "date - , remark".
        /// </summary>
        public string AbgesetztInfo
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                {
                    return "31.12.2016 - FPA, Bemerkung";
                }

                if (this.BO.AbgesetztDatum != null)
                {
                    StringBuilder tmp = new StringBuilder();

                    DateTimeConverter conv = new DateTimeConverter();
                    string value = conv.Convert(this.BO.AbgesetztDatum, null, null);

                    string visum;
                    UserBO user = null;
                    if (this.BO.AbgesetztID != null)
                        user = EDKMApplicationSource.Application.UserCache.FirstOrDefault(x => x.ID == this.BO.AbgesetztID.Value);
                    // The account setting is read on every call, so a change to it shows up on the
                    // next read of this property.
                    if (user != null)
                        visum = EDKMApplicationSource.Application.CurrentAccountSettings.GLB_VisumKurzel2 ? user.BO.Kuerzel2 : user.BO.Kuerzel;
                    else
                        visum = string.Empty;

                    return string.Format("{0} - {1}, {2}", value, visum, this.BO.AbgesetztBemerkung);
                }
                return string.Empty;
            }
        }

        // Visiert
        public string VisiertDatumText
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                {
                    return "10.12.2016";
                }

                // Same formatting path as AbgesetztDatumText, applied to VisiertDatum; a null date
                // or null result gives empty text.
                if (this.BO.VisiertDatum != null)
                {
                    DateTimeConverter conv = new DateTimeConverter();
                    string value = conv.Convert(this.BO.VisiertDatum, null, null);
                    if (value != null)
                    {
                        return value.ToString();
                    }
                    return string.Empty;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Follows the same lookup and "Name Vorname " format as AbgesetztVisumName, keyed by
        /// VisiertID instead.
        /// </summary>
        public string VisiertName
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                {
                    return "Dr. Dracula";
                }

                if (this.BO.VisiertID != null)
                {
                    UserBO tmp = EDKMApplicationSource.Application.UserCache.FirstOrDefault(x => x.ID == this.BO.VisiertID.Value); ;

                    if (tmp != null)
                    {
                        return string.Format("{0} {1} ", tmp.BO.Name ?? string.Empty, tmp.BO.Vorname ?? string.Empty);
                    }
                    else
                    {
                        return string.Empty;
                    }
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Reports whether a date has been set in VisiertDatum; in design mode it is always true.
        /// </summary>
        public bool VisiertDatumPresent
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                {
                    return true;
                }

                return this.BO.VisiertDatum != null;
            }
        }

        /// <summary>
        /// Builds "date - visum" with no remark part, choosing between Kuerzel2 and Kuerzel by the
        /// same account setting. When the user is not resolved the text ends in " - ".
        /// </summary>
        public string VisiertInfo
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                {
                    return "31.12.2016 - FPA";
                }

                if (this.BO.VisiertDatum != null)
                {
                    string visum = string.Empty;

                    StringBuilder tmp = new StringBuilder();

                    DateTimeConverter conv = new DateTimeConverter();
                    string value = conv.Convert(this.BO.VisiertDatum, null, null);

                    if (this.BO.VisiertID != null)
                    {
                        var user = EDKMApplicationSource.Application.UserCache.FirstOrDefault(x => x.ID == this.BO.VisiertID.Value);
                        if (user != null)
                            visum = EDKMApplicationSource.Application.CurrentAccountSettings.GLB_VisumKurzel2 ? user.BO.Kuerzel2 : user.BO.Kuerzel;
                    }

                    return string.Format("{0} - {1}", value, visum);
                }
                return string.Empty;
            }
        }

        public int? ApplikationID
        {
            get { return this.BO.ApplikationID; }
            set { this.BO.ApplikationID = value; }
        }

        /// <summary>
        /// Resolves ApplikationID against the Applikation lookup list and returns its Bezeichnung,
        /// or empty text when no item matches.
        /// </summary>
        public string ApplikationName
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                {
                    return "Fettgewebe";
                }

                LookUpItemBO tmp = EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Applikation).FirstOrDefault(x => x.ID == BO.ApplikationID);

                if (tmp != null)
                {
                    return string.Format("{0}", tmp.BO.Bezeichnung);
                }
                return string.Empty;
            }
        }

        public int? ApplikationArtID
        {
            get { return this.BO.ApplikationArtID; }
            set { this.BO.ApplikationArtID = value; }
        }

        /// <summary>
        /// Performs the same ApplikationArt lookup as ApplikationArtName. This is the spelling that
        /// MedikamentInfo reads.
        /// </summary>
        public string ApplicationArtName
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                {
                    return "Fettgewebe";
                }

                LookUpItemBO tmp = EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.ApplikationArt).FirstOrDefault(x => x.ID == BO.ApplikationArtID);

                if (tmp != null)
                {
                    return string.Format("{0}", tmp.BO.Bezeichnung);
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Combines the converted InjektionDatum with CreatedBy, which is supplied by the base
        /// class. There is no design-independent null check: a null CreatedBy simply prints as
        /// empty, because string.Format renders null arguments that way.
        /// </summary>
        public string CreatedInfo
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                {
                    return "31.12.2016 - BMO";
                }

                DateTimeConverter conv = new DateTimeConverter();
                string value = conv.Convert(this.InjektionDatum, null, null);
                return string.Format("{0} - {1}", value, this.CreatedBy);
            }
        }

        #endregion

        #region Plan Properties
        /// <summary>
        /// The plan properties give planning code read-only views of the record. PlanDauer maps a
        /// null Dauer to 0, PlanAnzahlInsteadMenge is always false, and PlanLNErfType is always
        /// ImLNAnzeigen.
        /// </summary>
        public DateTimeOffset PlanVon
        {
            get { return this.BO.Von; }
        }
        public DateTimeOffset? PlanBis { get { return this.BO.Bis; } }
        public int PlanDauer
        {
            get { return this.BO.Dauer.HasValue ? this.BO.Dauer.Value : 0; }
        }

        public bool PlanAnzahlInsteadMenge
        {
            get { return false; }
        }

        public LNErfassungstyp PlanLNErfType
        {
            get { return LNErfassungstyp.ImLNAnzeigen; }
        }

        public PlaningDescriptor PlanDescriptor
        {
            get
            {
                return this._planDescriptor;
            }
            // The setter is protected, so outside code cannot replace the descriptor. Assigning
            // the current instance returns early, without a second PropertyChanged. A replacement
            // set here would not carry the write-back subscription that the constructor adds.
            protected set
            {
                if (this.PlanDescriptor == value)
                    return;

                this._planDescriptor = value;
                this.OnPropertyChanged(nameof(this.PlanDescriptor));

            }
        }
        #endregion

        #region Bedarf Description
        /// <summary>
        /// Builds the on-demand text only when the descriptor's type is Bedarf; any other type
        /// gives an empty string. Each part comes from a translation key with a default, and parts
        /// are appended only when their value is set. With the defaults, an amount of 1, a maximum
        /// of 10 and no remark give "Bei Bedarf, Menge: 1, täglich Max.: 10".
        /// </summary>
        public string BedarfDescription
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                {
                    return "Bei Bedarf, Menge: 1, täglich Max.: 10, Bemerkung: Nur im extrem Situation";
                }

                StringBuilder desc = new StringBuilder();

                if (this.PlanDescriptor != null && this.PlanDescriptor.PlaningType == PlaningTypeEnum.Bedarf)
                {
                    desc.Append(EDKMApplicationSource.Application.GetStringTranslation("PlaningTypeBedarfDescription1", "Bei Bedarf"));

                    if (this.PlanDescriptor.BedarfMenge != null)
                    {
                        // A translated text must keep the single {0} placeholder, because the
                        // amount is formatted into it.
                        desc.Append(string.Format(EDKMApplicationSource.Application.GetStringTranslation("PlaningTypeBedarfDescription2", ", Menge: {0}"), this.PlanDescriptor.BedarfMenge.Value));
                    }

                    if (this.PlanDescriptor.BedarfMaxMenge != null)
                    {
                        desc.Append(string.Format(EDKMApplicationSource.Application.GetStringTranslation("PlaningTypeBedarfDescription3", ", täglich Max.: {0}"), this.PlanDescriptor.BedarfMaxMenge.Value));
                    }

                    if (!string.IsNullOrEmpty(this.PlanDescriptor.BedarfBemerkung))
                    {
                        desc.Append(string.Format(EDKMApplicationSource.Application.GetStringTranslation("PlaningTypeBedarfDescription4", ", Bemerkung: {0}"), this.PlanDescriptor.BedarfBemerkung));
                    }
                }

                return desc.ToString();
            }
        }
        /// <summary>
        /// Same on-demand details as BedarfDescription, but without the leading label and with the
        /// remark shown bare. With no amount and a maximum of 10, the text begins with the
        /// separator: ", täglich Max.: 10".
        /// </summary>
        public string BedarfDescription2
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                {
                    return "Menge: 1, täglich Max.: 10, Nur im extrem Situation";
                }

                StringBuilder desc = new StringBuilder();

                if (this.PlanDescriptor != null && this.PlanDescriptor.PlaningType == PlaningTypeEnum.Bedarf)
                {

                    if (this.PlanDescriptor.BedarfMenge != null)
                    {
                        desc.Append(string.Format(EDKMApplicationSource.Application.GetStringTranslation("PlaningTypeBedarfDescription22", "Menge: {0}"), this.PlanDescriptor.BedarfMenge.Value));
                    }

                    if (this.PlanDescriptor.BedarfMaxMenge != null)
                    {
                        desc.Append(string.Format(EDKMApplicationSource.Application.GetStringTranslation("PlaningTypeBedarfDescription23", ", täglich Max.: {0}"), this.PlanDescriptor.BedarfMaxMenge.Value));
                    }

                    if (!string.IsNullOrEmpty(this.PlanDescriptor.BedarfBemerkung))
                    {
                        desc.Append(string.Format(EDKMApplicationSource.Application.GetStringTranslation("PlaningTypeBedarfDescription24", ", {0}"), this.PlanDescriptor.BedarfBemerkung));
                    }
                }

                return desc.ToString();
            }
        }
        #endregion

        #region Intervall Description
        /// <summary>
        /// Builds the interval text only for the Intervall type. The interval part needs Intervall,
        /// IntervallEinheitID and a matching unit lookup item; the shift part needs the shift ID,
        /// Von, Bis and a cached shift. If the interval part is skipped, the text starts with ", ".
        /// With the defaults, a length of 20, unit text U and an amount of 1 give "Alle 20 U,
        /// Menge: 1".
        /// </summary>
        public string IntervallDescription
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                {
                    return "Alle 20 Minuten, Morgens: 9:00 - 12:00, Menge: 1, Zeitpt.";
                }

                StringBuilder desc = new StringBuilder();

                if (this.PlanDescriptor != null && this.PlanDescriptor.PlaningType == PlaningTypeEnum.Intervall)
                {
                    if (this.PlanDescriptor.Intervall != null)
                    {
                        if (this.PlanDescriptor.IntervallEinheitID != null)
                        {
                            LookUpItemBO intervall = EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.IntervallEinheit).FirstOrDefault(x => x.ID == this.PlanDescriptor.IntervallEinheitID.Value);
                            if (intervall != null)
                            {
                                desc.Append(string.Format(EDKMApplicationSource.Application.GetStringTranslation("PlaningTypeIntervallDescription1", "Alle {0} {1}"), this.PlanDescriptor.Intervall.Value, intervall.BO.Bezeichnung));
                            }
                        }
                    }

                    if (this.PlanDescriptor.IntervallSchichtID != null)
                    {
                        if (this.PlanDescriptor.IntervallVon != null)
                        {
                            if (this.PlanDescriptor.IntervallBis != null)
                            {
                                SchichtBO schicht = EDKMApplicationSource.Application.SchichtCache.FirstOrDefault(x => x.ID == this.PlanDescriptor.IntervallSchichtID.Value);

                                if (schicht != null)
                                {
                                    // The shift's name is followed by IntervallVon and
                                    // IntervallBis, each formatted with the "t" specifier.
                                    desc.Append(string.Format(EDKMApplicationSource.Application.GetStringTranslation("PlaningTypeIntervallDescription2", ", {0}: {1:t} - {2:t}"), schicht.BO.Bezeichnung, this.PlanDescriptor.IntervallVon.Value, this.PlanDescriptor.IntervallBis.Value));
                                }
                            }
                        }
                    }

                    if (this.PlanDescriptor.IntervallMenge != null)
                    {
                        desc.Append(string.Format(EDKMApplicationSource.Application.GetStringTranslation("PlaningTypeIntervallDescription3", ", Menge: {0}"), this.PlanDescriptor.IntervallMenge.Value));
                    }

                    // A null exact-time flag counts as false, so nothing is appended for it.
                    if (this.PlanDescriptor.IntervallZeitPunkt.GetValueOrDefault())
                    {
                        desc.Append(EDKMApplicationSource.Application.GetStringTranslation("PlaningTypeIntervallDescription4", ", Exactly"));
                    }
                }

                return desc.ToString();
            }
        }
        #endregion

        #region Tabelle Description

        /// <summary>
        /// Lists the selected weekdays using per-day translation keys; each default carries a
        /// trailing " -" except the one for So. Each trimmed label is followed by a space. With
        /// only Mo and Fr selected and the defaults, the builder holds "Mo - Fr - ". When no day is
        /// selected, or the type is not Tabelle, the result is empty.
        /// </summary>
        public string TabelleDescription
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                {
                    return "Mo - Mi - Fr";
                }

                StringBuilder desc = new StringBuilder();

                if (this.PlanDescriptor != null && this.PlanDescriptor.PlaningType == PlaningTypeEnum.Tabelle)
                {
                    // A null weekday flag counts as not selected.
                    if (this.PlanDescriptor.TabelleMo.GetValueOrDefault())
                    {
                        desc.Append(EDKMApplicationSource.Application.GetStringTranslation("PlaningTypeTabelleDescriptionMo", "Mo -").Trim());
                        desc.Append(" ");
                    }

                    if (this.PlanDescriptor.TabelleDi.GetValueOrDefault())
                    {
                        desc.Append(EDKMApplicationSource.Application.GetStringTranslation("PlaningTypeTabelleDescriptionDi", "Di -").Trim());
                        desc.Append(" ");
                    }

                    if (this.PlanDescriptor.TabelleMi.GetValueOrDefault())
                    {
                        desc.Append(EDKMApplicationSource.Application.GetStringTranslation("PlaningTypeTabelleDescriptionMi", "Mi -").Trim());
                        desc.Append(" ");
                    }

                    if (this.PlanDescriptor.TabelleDo.GetValueOrDefault())
                    {
                        desc.Append(EDKMApplicationSource.Application.GetStringTranslation("PlaningTypeTabelleDescriptionDo", "Do -").Trim());
                        desc.Append(" ");
                    }

                    if (this.PlanDescriptor.TabelleFr.GetValueOrDefault())
                    {
                        desc.Append(EDKMApplicationSource.Application.GetStringTranslation("PlaningTypeTabelleDescriptionFr", "Fr -").Trim());
                        desc.Append(" ");
                    }

                    if (this.PlanDescriptor.TabelleSa.GetValueOrDefault())
                    {
                        desc.Append(EDKMApplicationSource.Application.GetStringTranslation("PlaningTypeTabelleDescriptionSa", "Sa -").Trim());
                        desc.Append(" ");
                    }

                    if (this.PlanDescriptor.TabelleSo.GetValueOrDefault())
                    {
                        desc.Append(EDKMApplicationSource.Application.GetStringTranslation("PlaningTypeTabelleDescriptionSo", "So").Trim());
                        desc.Append(" ");
                    }
                }
                var descStr = desc.ToString();
                // Only a trailing " - " is shortened, by its last two characters, so "Mo - Fr - "
                // becomes "Mo - Fr ". Text that ends with So is left unchanged.
                if (descStr.EndsWith(" - "))
                    descStr = descStr.Substring(0, descStr.Length - 2);

                return descStr;
            }
        }

        /// <summary>
        /// Replaces every dash in TabelleDescription with a space, so "Mo - Fr " becomes "Mo   Fr
        /// ". Dashes inside translated day names are replaced as well.
        /// </summary>
        public string TabelleDescription2
        {
            get
            {
                return this.TabelleDescription.Replace('-', ' ');
            }
        }
        #endregion

        #region Custom Description
        /// <summary>
        /// One row of an eight-day grid. The header row holds the column titles and day labels;
        /// each data row holds one shift's name, its window and the amounts for the eight days in
        /// Menge1 to Menge8. SeqNr is filled from the shift's start ticks.
        /// </summary>
        public class CustomDescriptionLine
        {
            public bool IsHeader { get; set; }
            public long SeqNr { get; set; }
            public string Zeitraum { get; set; }
            public string Von { get; set; }
            public string Bis { get; set; }
            public string Menge1 { get; set; }
            public string Menge2 { get; set; }
            public string Menge3 { get; set; }
            public string Menge4 { get; set; }
            public string Menge5 { get; set; }
            public string Menge6 { get; set; }
            public string Menge7 { get; set; }
            public string Menge8 { get; set; }
        }

        /// <summary>
        /// Builds the grid for the Custom type: a header row followed by one row per shift that has
        /// entries from today onwards. Design mode returns a fixed five-row sample, and any other
        /// planing type gives an empty list. A new list is built on every read.
        /// </summary>
        public List<CustomDescriptionLine> CustomDescription
        {
            get
            {
                List<CustomDescriptionLine> tmp = new List<CustomDescriptionLine>();

                if (EDKMApplicationSource.IsDesignMode)
                {
                    CustomDescriptionLine head = new CustomDescriptionLine();

                    head.IsHeader = true;
                    head.Zeitraum = "Zeitraum";
                    head.Von = "Von";
                    head.Bis = "Bis";
                    head.Menge1 = "20.12.";
                    head.Menge2 = "21.12.";
                    head.Menge3 = "22.12.";
                    head.Menge4 = "23.12.";
                    head.Menge5 = "24.12.";
                    head.Menge6 = "25.12.";
                    head.Menge7 = "26.12.";
                    head.Menge8 = "27.12.";

                    tmp.Add(head);
                    CustomDescriptionLine data1 = new CustomDescriptionLine();

                    data1.IsHeader = false;
                    data1.Zeitraum = "Morgens";
                    data1.Von = "8:00";
                    data1.Bis = "10:00";
                    data1.Menge1 = "1";
                    data1.Menge2 = "";
                    data1.Menge3 = "2";
                    data1.Menge4 = "1";
                    data1.Menge5 = "1";
                    data1.Menge6 = "1";
                    data1.Menge7 = "";
                    data1.Menge8 = "";

                    tmp.Add(data1);
                    CustomDescriptionLine data2 = new CustomDescriptionLine();

                    data2.IsHeader = false;
                    data2.Zeitraum = "Vormittags";
                    data2.Von = "10:00";
                    data2.Bis = "12:00";
                    data2.Menge1 = "";
                    data2.Menge2 = "1";
                    data2.Menge3 = "1";
                    data2.Menge4 = "";
                    data2.Menge5 = "1";
                    data2.Menge6 = "";
                    data2.Menge7 = "1";
                    data2.Menge8 = "";

                    tmp.Add(data2);
                    CustomDescriptionLine data3 = new CustomDescriptionLine();

                    data3.IsHeader = false;
                    data3.Zeitraum = "Mittags";
                    data3.Von = "12:00";
                    data3.Bis = "14:00";
                    data3.Menge1 = "1";
                    data3.Menge2 = "";
                    data3.Menge3 = "2";
                    data3.Menge4 = "1";
                    data3.Menge5 = "1";
                    data3.Menge6 = "1";
                    data3.Menge7 = "";
                    data3.Menge8 = "";

                    tmp.Add(data3);
                    CustomDescriptionLine data4 = new CustomDescriptionLine();

                    data4.IsHeader = false;
                    data4.Zeitraum = "Nachmittags";
                    data4.Von = "14:00";
                    data4.Bis = "16:00";
                    data4.Menge1 = "1";
                    data4.Menge2 = "";
                    data4.Menge3 = "1";
                    data4.Menge4 = "1";
                    data4.Menge5 = "";
                    data4.Menge6 = "1";
                    data4.Menge7 = "";
                    data4.Menge8 = "";

                    tmp.Add(data4);
                    CustomDescriptionLine data5 = new CustomDescriptionLine();

                    data5.IsHeader = false;
                    data5.Zeitraum = "Abends";
                    data5.Von = "16:00";
                    data5.Bis = "19:00";
                    data5.Menge1 = "1";
                    data5.Menge2 = "";
                    data5.Menge3 = "1";
                    data5.Menge4 = "1";
                    data5.Menge5 = "1";
                    data5.Menge6 = "";
                    data5.Menge7 = "";
                    data5.Menge8 = "1";

                    tmp.Add(data5);
                    return tmp;
                }

                if (this.PlanDescriptor != null && this.PlanDescriptor.PlaningType == PlaningTypeEnum.Custom)
                {
                    // The start day is read once, so the header labels and the row lookups all use
                    // the same eight days, even if midnight passes while the grid is being built.
                    DateTimeOffset mindate = DateTimeOffset.Now;

                    CustomDescriptionLine head = new CustomDescriptionLine();

                    head.IsHeader = true;
                    head.Zeitraum = EDKMApplicationSource.Application.GetStringTranslation("PlaningTypeCustomDescriptionZeitraum", "Zeitraum");
                    head.Von = EDKMApplicationSource.Application.GetStringTranslation("PlaningTypeCustomDescriptionVon", "Von");
                    head.Bis = EDKMApplicationSource.Application.GetStringTranslation("PlaningTypeCustomDescriptionBis", "Bis");

                    // Menge1 to Menge8 are set by reflection, so those property names must stay as
                    // they are: a missing name makes GetRuntimeProperty return null and the
                    // SetValue call fail. The format "d'.'M'.'" turns day 7 of month 11 into
                    // "7.11.".
                    for (int i = 0; i < 8; i++)
                    {
                        head.GetType().GetRuntimeProperty("Menge" + (i + 1).ToString()).SetValue(head, string.Format("{0:d'.'M'.'}", mindate.AddDays(i).Date));
                    }

                    tmp.Add(head);

                    // When CustomTabelle is null, the grid consists of the header row only.
                    if (this.PlanDescriptor.CustomTabelle == null)
                    {
                        return tmp;
                    }

                    // Keeps only items whose Von is at or after today's local midnight. The query
                    // is deferred, so the filter runs again for every FirstOrDefault below.
                    var tableitems = this.PlanDescriptor.CustomTabelle.Where(x => x.Von >= DateTimeOffset.Now.Date);

                    // Produces one row per shift ID, in the order each shift first appears among
                    // the items. The rows are not sorted by SeqNr here.
                    foreach (var schichtgroup in tableitems.GroupBy(x => x.SchichtID))
                    {
                        CustomDescriptionLine line = new CustomDescriptionLine();

                        SchichtBO schicht = EDKMApplicationSource.Application.SchichtCache.FirstOrDefault(x => x.ID == schichtgroup.Key);
                        // A shift ID missing from SchichtCache still produces a row, with null
                        // labels and a SeqNr of 0.
                        if (schicht != null)
                        {
                            line.SeqNr = schicht.BO.SchichtVon.Ticks;
                            line.Zeitraum = schicht.BO.Bezeichnung;
                            line.Von = string.Format("{0:hh':'mm}", schicht.BO.SchichtVon);
                            line.Bis = string.Format("{0:hh':'mm}", schicht.BO.SchichtBis);
                        }

                        for (int i = 0; i < 8; i++)
                        {
                            string value = string.Empty;

                            // Only the first item for a given shift and day is shown, so
                            // duplicates are dropped. The item's date is taken in its own offset,
                            // while the day it is compared with is local. Items more than seven
                            // days ahead appear in no column.
                            var tableitem = tableitems.FirstOrDefault(x => x.SchichtID == schichtgroup.Key && x.Von.Date == mindate.AddDays(i).Date);
                            if (tableitem != null)
                            {
                                // A null Menge is formatted as empty text, the same as a day with
                                // no item.
                                value = string.Format("{0}", tableitem.Menge);
                            }

                            line.GetType().GetRuntimeProperty("Menge" + (i + 1).ToString()).SetValue(line, value);
                        }

                        tmp.Add(line);
                    }
                }

                return tmp;
            }
        }
        #endregion

        #region Extra Properties

        /// <summary>
        /// Returns the cached ReiterTyp whose GlobalID equals the record's ReiterTypID, or null
        /// when none matches. In design mode it returns a newly built sample instead.
        /// </summary>
        public ReiterTypBO ReiterTyp
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                {
                    // The unchecked cast is required because the hexadecimal literal is larger
                    // than int.MaxValue.
                    return new ReiterTypBO(new ReiterTypDefBO() { Kuerzel = "TR", Color = unchecked((int)0xFFC0FFFF), Bezeichnung = "Test Reiter" });
                }

                var reiter = EDKMApplicationSource.Application.ReiterTypCache.FirstOrDefault(x => x.GlobalID == BO.ReiterTypID);
                if (reiter != null)
                    return reiter;

                return null;
            }
        }

        #endregion

    }
}
