/*
 * Wraps one stored medication definition, reached through BO, as a bindable object for display and
 * editing. Plain properties read and write BO directly, while computed properties build display
 * text from BO together with application caches for drugs, specialists, users, shifts, lookups and
 * tab types. The constructor copies the fields of the stored planning type into a
 * PlaningDescriptor and only then subscribes to its changes, so later edits to the descriptor flow
 * back into BO. OnGetNotificationPairs links each stored field to the properties derived from it,
 * and the IPlanableItem members hand the period, duration and plan texts to planning.
 */
using Zendanix.Belmerel.Shared;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;

namespace DORRIVIK.Shared
{
    /// <summary>
    /// Of the state declared in this class, only the two private fields below carry DataMember;
    /// every other property here reads or computes from BO and holds nothing of its own.
    /// </summary>
    [DataContract()]
    [System.Diagnostics.DebuggerDisplay("{GetType()} {BO.EreignisDatum} - {BO.EreignisBemerkung}")]
    public class MedikationBO : BOEnhancer<MedikationDefBO, int>, IPlanableItem
    {
        /// <summary>
        /// Backing field for PlanDescriptor. It is serialized with the object, but the handler that
        /// copies descriptor edits into BO is attached by the constructor, not by this field.
        /// </summary>
        [DataMember]
        private PlaningDescriptor _planDescriptor;

        /// <summary>
        /// Backing field for Pflegebericht; it stays null when the constructor receives no
        /// care-report definition.
        /// </summary>
        [DataMember]
        private PflegeberichtBO _pflegebericht;

        /// <summary>
        /// The plan descriptor is filled only from the fields of the stored planning type. The time
        /// and custom entry lists are read only for Tabelle and Custom respectively and may be
        /// null. An unknown type leaves the descriptor at its defaults.
        /// </summary>
        public MedikationBO(MedikationDefBO origBO, IEnumerable<MedikationTimeEntryDefBO> timeEntries, IEnumerable<MedikationCustomEntryDefBO> customEntries, PflegeberichtDefBO pb)
            : base(origBO)
        {

            // The value goes through the Pflegebericht setter, which compares references first.
            // During construction the field starts as null, so a null pb raises no change
            // notification, while a non-null pb raises one.
            if (pb != null)
                Pflegebericht = new PflegeberichtBO(pb);
            else
                Pflegebericht = null;

            // The descriptor is assigned before the handler is attached, so filling it here causes
            // no write-back into BO.
            PlanDescriptor = new PlaningDescriptor();
            // The stored type is an int and is compared against each enum value cast to int. Only
            // the branch that matches copies its fields, so values BO still holds for other
            // planning types never reach the descriptor.
            if (origBO.PlaningType == (int)PlaningTypeEnum.Bedarf)
            {
                // The type is set explicitly in each branch, so the descriptor only reports a
                // known type when one of these branches ran.
                PlanDescriptor.PlaningType = PlaningTypeEnum.Bedarf;
                PlanDescriptor.BedarfMenge = origBO.BedarfMenge;
                PlanDescriptor.BedarfMaxMenge = origBO.BedarfMaxMenge;
                PlanDescriptor.BedarfBemerkung = origBO.BedarfBemerkung;
            }
            else if (origBO.PlaningType == (int)PlaningTypeEnum.Intervall)
            {
                PlanDescriptor.PlaningType = PlaningTypeEnum.Intervall;
                PlanDescriptor.Intervall = origBO.Intervall;
                PlanDescriptor.IntervallEinheitID = origBO.IntervallEinheitID;
                PlanDescriptor.IntervallSchichtID = origBO.IntervallSchichtID;
                PlanDescriptor.IntervallVon = origBO.IntervallVon;
                PlanDescriptor.IntervallBis = origBO.IntervallBis;
                PlanDescriptor.IntervallMenge = origBO.IntervallMenge;
                PlanDescriptor.IntervallZeitPunkt = origBO.IntervallZeitPunkt;
            }
            else if (origBO.PlaningType == (int)PlaningTypeEnum.Tabelle)
            {
                PlanDescriptor.PlaningType = PlaningTypeEnum.Tabelle;
                PlanDescriptor.TabelleMo = origBO.TabelleMo;
                PlanDescriptor.TabelleDi = origBO.TabelleDi;
                PlanDescriptor.TabelleMi = origBO.TabelleMi;
                PlanDescriptor.TabelleDo = origBO.TabelleDo;
                PlanDescriptor.TabelleFr = origBO.TabelleFr;
                PlanDescriptor.TabelleSa = origBO.TabelleSa;
                PlanDescriptor.TabelleSo = origBO.TabelleSo;

                // A null timeEntries leaves the time table as the new descriptor created it.
                // Entries are added in the order the sequence yields them, with no sorting or
                // duplicate check.
                if (timeEntries != null)
                {
                    foreach (var timeEntry in timeEntries)
                    {
                        // Each entry is copied field by field into a new item, so the descriptor
                        // holds its own items and changing one of them later does not alter the
                        // definition objects passed in.
                        PlaningDescriptor.PlaningTimeTableItem zeitItem = new PlaningDescriptor.PlaningTimeTableItem();
                        zeitItem.ID = timeEntry.ID;
                        zeitItem.GlobalID = timeEntry.GlobalID;
                        zeitItem.SchichtID = timeEntry.SchichtID;
                        zeitItem.Von = timeEntry.Von;
                        zeitItem.Bis = timeEntry.Bis;
                        zeitItem.Menge = timeEntry.Menge;
                        zeitItem.Zeitpunkt = timeEntry.ZeitPunkt;
                        PlanDescriptor.ZeitTabelle.Add(zeitItem);
                    }
                }
            }
            else if (origBO.PlaningType == (int)PlaningTypeEnum.Custom)
            {
                PlanDescriptor.PlaningType = PlaningTypeEnum.Custom;

                // Custom entries carry no time point, unlike the time-table entries above, so only
                // ID, GlobalID, shift, range and quantity are copied.
                if (customEntries != null)
                {
                    foreach (var customEntry in customEntries)
                    {
                        // As with the time table, a new item is built per entry rather than
                        // storing the definition object itself.
                        PlaningDescriptor.PlaningCustomTableItem customItem = new PlaningDescriptor.PlaningCustomTableItem();
                        customItem.ID = customEntry.ID;
                        customItem.GlobalID = customEntry.GlobalID;
                        customItem.SchichtID = customEntry.SchichtID;
                        customItem.Von = customEntry.Von;
                        customItem.Bis = customEntry.Bis;
                        customItem.Menge = customEntry.Menge;
                        PlanDescriptor.CustomTabelle.Add(customItem);
                    }
                }
            }

            // From this point on, descriptor edits are copied into BO through
            // PlanDescriptor_PropertyChanged. A descriptor replaced later through the setter is
            // not subscribed.
            PlanDescriptor.PropertyChanged += PlanDescriptor_PropertyChanged;
        }

        /// <summary>
        /// This writes scalar descriptor changes back to the stored definition, matched by
        /// property-name string. ZeitTabelle and CustomTabelle changes are not copied here, and a
        /// name not listed is ignored.
        /// </summary>
        private void PlanDescriptor_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Each case reads the current value from PlanDescriptor rather than from the event
            // arguments, so it copies whatever the descriptor holds at the moment the event fires.
            switch (e.PropertyName)
            {
                // Only the type number is written back; the fields of the previous planning type
                // stay in BO unchanged.
                case "PlaningType":
                    BO.PlaningType = (int)PlanDescriptor.PlaningType;
                    break;
                case "BedarfMenge":
                    BO.BedarfMenge = PlanDescriptor.BedarfMenge;
                    break;
                case "BedarfMaxMenge":
                    BO.BedarfMaxMenge = PlanDescriptor.BedarfMaxMenge;
                    break;
                case "BedarfBemerkung":
                    BO.BedarfBemerkung = PlanDescriptor.BedarfBemerkung;
                    break;
                case "Intervall":
                    BO.Intervall = PlanDescriptor.Intervall;
                    break;
                case "IntervallEinheitID":
                    BO.IntervallEinheitID = PlanDescriptor.IntervallEinheitID;
                    break;
                case "IntervallSchichtID":
                    BO.IntervallSchichtID = PlanDescriptor.IntervallSchichtID;
                    break;
                case "IntervallVon":
                    BO.IntervallVon = PlanDescriptor.IntervallVon;
                    break;
                case "IntervallBis":
                    BO.IntervallBis = PlanDescriptor.IntervallBis;
                    break;
                case "IntervallMenge":
                    BO.IntervallMenge = PlanDescriptor.IntervallMenge;
                    break;
                case "IntervallZeitPunkt":
                    BO.IntervallZeitPunkt = PlanDescriptor.IntervallZeitPunkt;
                    break;
                case "TabelleMo":
                    BO.TabelleMo = PlanDescriptor.TabelleMo;
                    break;
                case "TabelleDi":
                    BO.TabelleDi = PlanDescriptor.TabelleDi;
                    break;
                case "TabelleMi":
                    BO.TabelleMi = PlanDescriptor.TabelleMi;
                    break;
                case "TabelleDo":
                    BO.TabelleDo = PlanDescriptor.TabelleDo;
                    break;
                case "TabelleFr":
                    BO.TabelleFr = PlanDescriptor.TabelleFr;
                    break;
                case "TabelleSa":
                    BO.TabelleSa = PlanDescriptor.TabelleSa;
                    break;
                case "TabelleSo":
                    BO.TabelleSo = PlanDescriptor.TabelleSo;
                    break;
                // Any other name, including a null or empty property name, matches no case, so
                // such a notification copies nothing into BO.
                default:
                    break;
            }
        }

        /// <summary>
        /// This maps each stored field to the display properties that must refresh when it changes.
        /// A new derived property needs its source field listed here, or the UI will not update.
        /// </summary>
        protected override IDictionary<string, IList<string>> OnGetNotificationPairs()
        {
            // The base pairs are taken first and this class's pairs are added to the same
            // dictionary, which is what gets returned.
            var pairs = base.OnGetNotificationPairs();

            // Keys are stored field names and values are the properties on this class to raise; a
            // field with a same-named pass-through property lists that property itself.
            AddNotificationPair(pairs, "MandID", new List<string> { "MandID" });
            AddNotificationPair(pairs, "BewohnerID", new List<string> { "BewohnerID" });
            // ReiterTyp is looked up from ReiterTypID, so a change of the ID must raise the
            // resolved tab type.
            AddNotificationPair(pairs, "ReiterTypID", new List<string> { "ReiterTyp" });
            // MedikationDatum feeds both split properties, so all three are raised together.
            AddNotificationPair(pairs, "MedikationDatum", new List<string> { "MedikationDate", "MedikationTime", "MedikationDatum" });

            // MedikamentName and Medikament are both resolved from the drug cache by this ID, so
            // both are raised alongside the ID.
            AddNotificationPair(pairs, "MedikamentID", new List<string> { "MedikamentID", "MedikamentName", "Medikament" });
            AddNotificationPair(pairs, "MedikamentBemerkung", new List<string> { "MedikamentBemerkung" });
            AddNotificationPair(pairs, "AufDauer", new List<string> { "AufDauer" });
            AddNotificationPair(pairs, "Dauer", new List<string> { "Dauer" });
            AddNotificationPair(pairs, "DauerBemerkung", new List<string> { "DauerBemerkung" });

            // FromTo and FromTo2 are built from Von and Bis, so both fields raise them.
            AddNotificationPair(pairs, "Von", new List<string> { "Von", "VonTime", "VonDate", "FromTo", "FromTo2" });
            AddNotificationPair(pairs, "Bis", new List<string> { "Bis", "BisTime", "BisDate", "FromTo", "FromTo2" });
            // FachPersonName is resolved from the specialist cache by this ID, so it is raised
            // together with the ID.
            AddNotificationPair(pairs, "FachPersonID", new List<string> { "FachPersonID", "FachPersonName" });
            AddNotificationPair(pairs, "FachPersonBemerkung", new List<string> { "FachPersonBemerkung" });
            AddNotificationPair(pairs, "ApplikationID", new List<string> { "ApplikationID" });
            AddNotificationPair(pairs, "MedikationArtID", new List<string> { "MedikationArtID" });
            AddNotificationPair(pairs, "RichtInfoID", new List<string> { "RichtInfoID" });
            AddNotificationPair(pairs, "ForceLNVisible", new List<string> { "ForceLNVisible" });
            // AbgVorVisPresent combines the three date flags, so each date field must raise it.
            AddNotificationPair(pairs, "AbgesetztDatum", new List<string> { "AbgesetztDatumPresent", "AbgesetztDatumText", "AbgVorVisPresent", "AbgesetztInfo" });
            // The user shown in AbgesetztVisumName and AbgesetztInfo is looked up by AbgesetztID.
            AddNotificationPair(pairs, "AbgesetztID", new List<string> { "AbgesetztVisumName", "AbgesetztInfo" });
            AddNotificationPair(pairs, "AbgesetztBemerkung", new List<string> { "AbgesetztVisumName", "AbgesetztInfo" });
            AddNotificationPair(pairs, "VorzeitigDatum", new List<string> { "VorzeitigAbgesetztDatumPresent", "VorzeitigAbgesetztDatumText", "AbgVorVisPresent", "VorzeitigAbgesetztInfo" });
            AddNotificationPair(pairs, "VorzeitigID", new List<string> { "VorzeitigAbgesetztVisumName", "VorzeitigAbgesetztInfo" });
            AddNotificationPair(pairs, "VorzeitigBemerkung", new List<string> { "VorzeitigAbgesetztBemerkung", "VorzeitigAbgesetztVisumName", "VorzeitigAbgesetztInfo" });
            // VisiertDatum feeds the presence flag, the date text, the combined flag and the info
            // text, so all four are raised when it changes.
            AddNotificationPair(pairs, "VisiertDatum", new List<string> { "VisiertDatumPresent", "VisiertDatumText", "AbgVorVisPresent", "VisiertInfo" });
            AddNotificationPair(pairs, "VisiertID", new List<string> { "VisiertName", "VisiertInfo" });

            return pairs;
        }

        /// <summary>
        /// Like the other plain properties, this reads and writes BO directly; its change
        /// notification is keyed under the field name in OnGetNotificationPairs.
        /// </summary>
        public int BewohnerID
        {            get { return BO.BewohnerID; }
            set { BO.BewohnerID = value; }
        }

        public DateTimeOffset MedikationDatum
        {
            get { return BO.MedikationDatum; }
            set { BO.MedikationDatum = value; }
        }

        /// <summary>
        /// MedikationDatum, MedikationTime and MedikationDate are three views of one stored value,
        /// so writing any of them changes BO.MedikationDatum, and the pair for that field raises
        /// all three.
        /// </summary>
        public TimeSpan MedikationTime
        {
            get { return BO.MedikationDatum.ExtractLocalTime(); }
            set { BO.MedikationDatum = BO.MedikationDatum.SetLocalTime(value); }
        }

        public DateTimeOffset MedikationDate
        {
            // The date part is taken in local time; the setter keeps the existing local time of
            // day.
            get { return (DateTimeOffset)BO.MedikationDatum.ExtractLocalDate(); }
            set { BO.MedikationDatum = BO.MedikationDatum.SetLocalDate(value); }
        }

        public int? MedikamentID
        {
            get { return BO.MedikamentID; }
            set { BO.MedikamentID = value; }
        }

        /// <summary>
        /// This returns an empty string when there is no drug ID or when the ID is missing from the
        /// LeiKat cache.
        /// </summary>
        public string MedikamentName
        {
            get
            {
                // The design-mode check comes first, so a designer never reaches the application
                // caches, which it has no access to at design time.
                if (DORRIVIKApplicationSource.IsDesignMode)
                    return "Paralen Ultra 500mg";

                if (BO.MedikamentID.HasValue)
                {
                    LeiKatBO leiKatBO;
                    // The return value of TryGetData is not used; the null test on the out value
                    // decides between the drug name and the empty string.
                    DORRIVIKApplicationSource.Application.LeiKatCache.TryGetData(BO.MedikamentID.Value, out leiKatBO);
                    if (leiKatBO != null)
                        return leiKatBO.BO.Bezeichnung;
                    return string.Empty;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Returns the cached drug object, or null in design mode, when there is no drug ID, or
        /// when the cache holds no entry for it.
        /// </summary>
        public LeiKatBO Medikament
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                    return null;

                if (BO.MedikamentID.HasValue)
                {
                    LeiKatBO leiKatBO;
                    DORRIVIKApplicationSource.Application.LeiKatCache.TryGetData(BO.MedikamentID.Value, out leiKatBO);
                    return leiKatBO;
                }

                return null;
            }
        }

        /// <summary>
        /// The lookup list is searched linearly on every read; a type ID not present in it yields
        /// "-" just like a null ID.
        /// </summary>
        public string MedikationArtName
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                    return "Tabletten";

                // A null MedikationArtID matches no item and yields "-".
                var medArt = DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.MedikationArt).FirstOrDefault(x => x.ID == BO.MedikationArtID);
                if (medArt != null)
                    return medArt.BO.Bezeichnung;
                return "-";
            }
        }

		/// <summary>
		/// Combines the two lookups into "name (type)". With neither a drug ID nor a type ID set,
		/// MedikamentName is empty and MedikationArtName is "-", so the text reads " (-)".
		/// </summary>
		public string MedikamentInfo
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                    return "Paralen Ultra 500mg (Tabletten)";
                return string.Format("{0} ({1})", MedikamentName, MedikationArtName);
            }
        }

        public string MedikamentBemerkung
        {
            get { return BO.MedikamentBemerkung; }
            set { BO.MedikamentBemerkung = value; }
        }

        public bool AufDauer
        {
            get { return BO.AufDauer; }
            set { BO.AufDauer = value; }
        }

        public int? Dauer
        {
            get { return BO.Dauer; }
            set { BO.Dauer = value; }
        }

        public string DauerBemerkung
        {
            get { return BO.DauerBemerkung; }
            set { BO.DauerBemerkung = value; }
        }

        /// <summary>
        /// The start is not nullable, unlike Bis; the split properties VonDate and VonTime below
        /// both write back into this one stored value.
        /// </summary>
        public DateTimeOffset Von
        {
            get { return BO.Von; }
            set { BO.Von = value; }
        }

        /// <summary>
        /// The getter returns local midnight of the start's local date; the cast from a Local-kind
        /// DateTime attaches the local offset.
        /// </summary>
        public DateTimeOffset VonDate
        {
            get { return (DateTimeOffset)BO.Von.LocalDateTime.Date; }
            // This replaces the date and keeps the local time of day. The cast from DateTime takes
            // the local offset for a value of Local or Unspecified kind.
            set { BO.Von = (DateTimeOffset)(value.Date + BO.Von.LocalDateTime.TimeOfDay); }
        }

        /// <summary>
        /// Reading gives the local time of day of the start, regardless of the offset stored in
        /// BO.Von.
        /// </summary>
        public TimeSpan VonTime
        {
            get { return BO.Von.LocalDateTime.TimeOfDay; }
            // This keeps the local date and replaces only the time of day.
            set { BO.Von = (DateTimeOffset)(BO.Von.LocalDateTime.Date + value); }
        }

        /// <summary>
        /// A null end means the medication has no end date; FromTo, FromTo2, BisDate and BisTime
        /// all handle that case.
        /// </summary>
        public DateTimeOffset? Bis
        {
            get { return BO.Bis; }
            set { BO.Bis = value; }
        }

        /// <summary>
        /// The getter mirrors VonDate but returns null when there is no end.
        /// </summary>
        public DateTimeOffset? BisDate
        {
            get { return BO.Bis.HasValue ? (DateTimeOffset)BO.Bis.Value.LocalDateTime.Date : (DateTimeOffset?)null; }
            set
            {
                // Clearing the date clears the whole end value, time included. For example,
                // choosing a date while Bis is null and the clock reads 14:30 stores that date at
                // 14:30 local time.
                if (value.HasValue)
                {
                    // When the end already has a value, its local time of day is kept and only the
                    // date changes. When it is null, the time of day comes from the current time.
                    if (BO.Bis.HasValue)
                        BO.Bis = (DateTimeOffset)(value.Value.Date + BO.Bis.Value.LocalDateTime.TimeOfDay);
                    else
                        BO.Bis = (DateTimeOffset)(value.Value.Date + DateTimeOffset.Now.TimeOfDay);
                }
                else
                {
                    BO.Bis = null;
                }
            }
        }

        /// <summary>
        /// The getter returns the local time of day of the end, or null when there is no end.
        /// </summary>
        public TimeSpan? BisTime
        {
            get { return BO.Bis.HasValue ? (TimeSpan?)BO.Bis.Value.LocalDateTime.TimeOfDay : null; }
            set
            {
                // When Bis is null, the given time is placed on today's local date; setting 08:00
                // then stores today at 08:00 local time.
                if (value.HasValue)
                {
                    if (BO.Bis.HasValue)
                        BO.Bis = (DateTimeOffset)(BO.Bis.Value.LocalDateTime.Date + value.Value);
                    else
                        BO.Bis = (DateTimeOffset)(DateTime.Now.Date + value.Value);
                }
                else
                {
                    // Clearing the time clears the whole end value, so the date is lost as well.
                    BO.Bis = null;
                }
            }
        }

        /// <summary>
        /// With no end date, the text ends in " - " and nothing follows. FromTo2 adds "..."
        /// instead.
        /// </summary>
        public string FromTo
        {
            // Dates use the short date format of the current culture on the local values of Von
            // and Bis. With no end, the result is the start date followed by " - ".
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                    return "1.5.2015 - 15.5.2015";

                StringBuilder sb = new StringBuilder();
                sb.Append(string.Format("{0:d}", Von.LocalDateTime));
                sb.Append(" - ");
                if (Bis.HasValue)
                    sb.Append(string.Format("{0:d}", Bis.Value.LocalDateTime));
                return sb.ToString();
            }
        }

        /// <summary>
        /// Same as FromTo except for the open end; with no end, the start date is followed by " -
        /// ...".
        /// </summary>
        public string FromTo2
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                    return "1.5.2015 - 15.5.2015";

                StringBuilder sb = new StringBuilder();
                sb.Append(string.Format("{0:d}", Von.LocalDateTime));
                sb.Append(" - ");
                if (Bis.HasValue)
                    sb.Append(string.Format("{0:d}", Bis.Value.LocalDateTime));
                else
                    sb.Append("...");
                return sb.ToString();
            }
        }

        public int? FachPersonID
        {
            get { return BO.FachPersonID; }
            set { BO.FachPersonID = value; }
        }

        /// <summary>
        /// Gives "Name Vorname " with a trailing space; a null part becomes empty, so a person with
        /// no first name gives the name followed by two spaces.
        /// </summary>
        public string FachPersonName
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                    return "Dr. Alban";

                if (BO.FachPersonID.HasValue)
                {
                    FachPersonBO fachPersonBO;
                    // As in MedikamentName, the null test on the out value decides, not the return
                    // value of TryGetData.
                    DORRIVIKApplicationSource.Application.FachPersonCache.TryGetData(BO.FachPersonID.Value, out fachPersonBO);
                    if (fachPersonBO != null)
                        return string.Format("{0} {1} ", fachPersonBO.BO.Name ?? string.Empty, fachPersonBO.BO.Vorname ?? string.Empty);
                    return string.Empty;
                }
                return string.Empty;
            }
        }

        public string FachPersonBemerkung
        {
            get { return BO.FachPersonBemerkung; }
            set { BO.FachPersonBemerkung = value; }
        }

        /// <summary>
        /// In design mode all three flags return true, so this is true as well; otherwise it is
        /// true when at least one of the three dates is set.
        /// </summary>
        public bool AbgVorVisPresent
        {
            get { return this.AbgesetztDatumPresent || this.VorzeitigAbgesetztDatumPresent || this.VisiertDatumPresent; }
        }

        public string AbgesetztDatumText
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                    return "10.12.2016";

                if (BO.AbgesetztDatum.HasValue)
                {
                    // The converter is called with a null culture, and a null result gives an
                    // empty string.
                    object convertResult = new DateTimeConverter().Convert(BO.AbgesetztDatum, null);
                    if (convertResult != null)
                        return convertResult.ToString();
                    return string.Empty;
                }
                return string.Empty;
            }
        }

        public string AbgesetztBemerkung
        {
            get { return BO.AbgesetztBemerkung; }
            set { BO.AbgesetztBemerkung = value; }
        }

        /// <summary>
        /// The user cache is searched linearly by AbgesetztID; an ID not found gives an empty
        /// string, the same as no ID.
        /// </summary>
        public string AbgesetztVisumName
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                    return "Dr. Dracula";

                if (BO.AbgesetztID.HasValue)
                {
                    var userBO = DORRIVIKApplicationSource.Application.UserCache.FirstOrDefault(x => x.ID == BO.AbgesetztID.Value);
                    if (userBO != null)
                        return string.Format("{0} {1} ", userBO.BO.Name ?? string.Empty, userBO.BO.Vorname ?? string.Empty);
                    return string.Empty;
                }
                return string.Empty;
            }
        }

        public bool AbgesetztDatumPresent
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                    return true;

                return BO.AbgesetztDatum.HasValue;
            }
        }

        /// <summary>
        /// The text has the form "date - abbreviation, remark". With no matching user and a null
        /// remark, only the date remains, followed by " - , ".
        /// </summary>
        public string AbgesetztInfo
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                    return "31.12.2016 - FPA, Bemerkung";

                if (BO.AbgesetztDatum.HasValue)
                {
                    var datestr = new DateTimeConverter().Convert(BO.AbgesetztDatum, null);
                    // A stop date with no stop user ID leaves the user text empty, as in
                    // VisiertInfo.
                    var userBO = BO.AbgesetztID.HasValue ? DORRIVIKApplicationSource.Application.UserCache.FirstOrDefault(x => x.ID == BO.AbgesetztID.Value) : null;
                    string usertext;
                    if (userBO != null)
                    {
                        // The account setting decides whether the second or the primary user
                        // abbreviation is shown.
                        usertext = DORRIVIKApplicationSource.Application.CurrentAccountSettings.GLB_VisumKurzel2 ? userBO.BO.Kuerzel2 : userBO.BO.Kuerzel;
                    }
                    else
                    {
                        usertext = string.Empty;
                    }
                    return string.Format("{0} - {1}, {2}", datestr, usertext, BO.AbgesetztBemerkung);
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Same pattern as AbgesetztDatumText, but for the premature stop date.
        /// </summary>
        public string VorzeitigAbgesetztDatumText
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                    return "10.12.2016";

                if (BO.VorzeitigDatum.HasValue)
                {
                    object convertResult = new DateTimeConverter().Convert(BO.VorzeitigDatum, null);
                    if (convertResult != null)
                        return convertResult.ToString();
                    return string.Empty;
                }
                return string.Empty;
            }
        }

        public string VorzeitigAbgesetztBemerkung
        {
            get { return BO.VorzeitigBemerkung; }
            set { BO.VorzeitigBemerkung = value; }
        }

        /// <summary>
        /// Same lookup as AbgesetztVisumName, using VorzeitigID instead.
        /// </summary>
        public string VorzeitigAbgesetztVisumName
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                    return "Dr. Dracula";

                if (BO.VorzeitigID.HasValue)
                {
                    var userBO = DORRIVIKApplicationSource.Application.UserCache.FirstOrDefault(x => x.ID == BO.VorzeitigID.Value);
                    if (userBO != null)
                        return string.Format("{0} {1} ", userBO.BO.Name ?? string.Empty, userBO.BO.Vorname ?? string.Empty);
                    return string.Empty;
                }
                return string.Empty;
            }
        }

        public bool VorzeitigAbgesetztDatumPresent
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                    return true;
                return BO.VorzeitigDatum.HasValue;
            }
        }

        /// <summary>
        /// Same form as AbgesetztInfo, "date - abbreviation, remark", built from the premature stop
        /// fields.
        /// </summary>
        public string VorzeitigAbgesetztInfo
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                    return "31.12.2016 - FPA, Bemerkung";

                if (BO.VorzeitigDatum.HasValue)
                {
                    var datestr = new DateTimeConverter().Convert(BO.VorzeitigDatum, null);
                    // A premature stop date with no user ID leaves the user text empty.
                    var userBO = BO.VorzeitigID.HasValue ? DORRIVIKApplicationSource.Application.UserCache.FirstOrDefault(x => x.ID == BO.VorzeitigID.Value) : null;
                    string usertext;
                    if (userBO != null)
                    {
                        // As in AbgesetztInfo, the account setting chooses between the second and
                        // the primary abbreviation.
                        usertext = DORRIVIKApplicationSource.Application.CurrentAccountSettings.GLB_VisumKurzel2 ? userBO.BO.Kuerzel2 : userBO.BO.Kuerzel;
                    }
                    else
                    {
                        usertext = string.Empty;
                    }
                    return string.Format("{0} - {1}, {2}", datestr, usertext, BO.VorzeitigBemerkung);
                }
                return string.Empty;
            }
        }

        public string VisiertDatumText
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                    return "10.12.2016";

                if (BO.VisiertDatum.HasValue)
                {
                    object convertResult = new DateTimeConverter().Convert(BO.VisiertDatum, null);
                    if (convertResult != null)
                        return convertResult.ToString();
                    return string.Empty;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Same lookup pattern as the other visum names, using VisiertID; a trailing space follows
        /// the first name.
        /// </summary>
        public string VisiertName
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                    return "Dr. Dracula";

                if (BO.VisiertID.HasValue)
                {
                    var userBO = DORRIVIKApplicationSource.Application.UserCache.FirstOrDefault(x => x.ID == BO.VisiertID.Value);
                    if (userBO != null)
                        return string.Format("{0} {1} ", userBO.BO.Name ?? string.Empty, userBO.BO.Vorname ?? string.Empty);
                    return string.Empty;
                }
                return string.Empty;
            }
        }

        public bool VisiertDatumPresent
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                    return true;

                return BO.VisiertDatum.HasValue;
            }
        }

        /// <summary>
        /// Unlike the two stop texts, this has no remark part: "date - abbreviation". With no
        /// matching user, the text ends in " - ".
        /// </summary>
        public string VisiertInfo
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                    return "31.12.2016 - FPA";

                if (BO.VisiertDatum.HasValue)
                {
                    string usertext = string.Empty;
                    var datestr = new DateTimeConverter().Convert(BO.VisiertDatum, null);
                    if (BO.VisiertID.HasValue)
                    {
                        var userBO = DORRIVIKApplicationSource.Application.UserCache.FirstOrDefault(x => x.ID == BO.VisiertID.Value);
                        if (userBO != null)
                        {
                            usertext = DORRIVIKApplicationSource.Application.CurrentAccountSettings.GLB_VisumKurzel2 ? userBO.BO.Kuerzel2 : userBO.BO.Kuerzel;
                        }
                    }
                    return string.Format("{0} - {1}", datestr, usertext);
                }
                return string.Empty;
            }
        }

        public int? ApplikationID
        {
            get { return BO.ApplikationID; }
            set { BO.ApplikationID = value; }
        }

        public int? MedikationArtID
        {
            get { return BO.MedikationArtID; }
            set { BO.MedikationArtID = value; }
        }

        public int? RichtInfoID
        {
            get { return BO.RichtInfoID; }
            set { BO.RichtInfoID = value; }
        }

        public bool ForceLNVisible
        {
            get { return BO.ForceLNVisible; }
            set { BO.ForceLNVisible = value; }
        }

        /// <summary>
        /// The date shown is MedikationDatum, and CreatedBy comes from the base class; the result
        /// reads "date - creator".
        /// </summary>
        public string CreatedInfo
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                    return "31.12.2016 - BMO";
                
                var ret = new DateTimeConverter().Convert(MedikationDatum, null);
                return string.Format("{0} - {1}", ret, CreatedBy);
            }
        }

        #region IPlanableItem Members
        /// <summary>
        /// Planning starts at the stored start value unchanged; a premature stop does not move it.
        /// </summary>
        public DateTimeOffset PlanVon
        {
            get { return BO.Von; }
        }

        public DateTimeOffset? PlanBis
        {
            // A premature stop date takes priority over the regular end date when the plan period
            // ends.
            get { return BO.VorzeitigDatum ?? BO.Bis; }
        }

        public int PlanDauer
        {
            // A missing duration is reported to planning as 0.
            get { return BO.Dauer ?? 0; }
        }

        /// <summary>
        /// Fixed to false for every medication; no field of this object affects it.
        /// </summary>
        public bool PlanAnzahlInsteadMenge
        {
            get { return false; }
        }

        /// <summary>
        /// Fixed for every medication; no field of this object affects it.
        /// </summary>
        public LNErfassungstyp PlanLNErfType
        {
            get { return LNErfassungstyp.ImLNAnzeigen; }
        }

        /// <summary>
        /// Planungsart
        /// </summary>
        public PlaningDescriptor PlanDescriptor
        {
            get { return _planDescriptor; }
            protected set
            {
                // The comparison is by reference, so assigning the same instance raises no
                // notification. A replacement descriptor does not get the write-back handler that
                // the constructor attached to the first one.
                if (PlanDescriptor == value) return;
                _planDescriptor = value;
                OnPropertyChanged("PlanDescriptor");
            }
        }

        /// <summary>
        /// Planungstext für Planungsart Bedarf
        /// </summary>
        public string BedarfDescription
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                    return "Bei Bedarf, Menge: 1, täglich Max.: 10, Bemerkung: Nur im extrem Situation";

                var ret = new StringBuilder();
                if (PlanDescriptor != null &&
                    PlanDescriptor.PlaningType == PlaningTypeEnum.Bedarf)
                {
                    ret.Append(DORRIVIKApplicationSource.Application.GetStringTranslation("PlaningTypeBedarfDescription1", "Bei Bedarf"));
                    if (PlanDescriptor.BedarfMenge.HasValue)
                    {
                        ret.Append(string.Format(DORRIVIKApplicationSource.Application.GetStringTranslation("PlaningTypeBedarfDescription2", ", Menge: {0}"), PlanDescriptor.BedarfMenge.Value));
                    }
                    
                    if (PlanDescriptor.BedarfMaxMenge.HasValue)
                    {
                        ret.Append(string.Format(DORRIVIKApplicationSource.Application.GetStringTranslation("PlaningTypeBedarfDescription3", ", täglich Max.: {0}"), PlanDescriptor.BedarfMaxMenge.Value));
                    }
                    if (!string.IsNullOrEmpty(PlanDescriptor.BedarfBemerkung))
                    {
                        ret.Append(string.Format(DORRIVIKApplicationSource.Application.GetStringTranslation("PlaningTypeBedarfDescription4", ", Bemerkung: {0}"), PlanDescriptor.BedarfBemerkung));
                    }
                }
                return ret.ToString();
            }
        }

        /// <summary>
        /// Planungstext für Planungsart Bedarf
        /// </summary>
        public string BedarfDescription2
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                    return "Menge: 1, täglich Max.: 10, Nur im extrem Situation";

                var ret = new StringBuilder();
                if (PlanDescriptor != null &&
                    PlanDescriptor.PlaningType == PlaningTypeEnum.Bedarf)
                {
                    if (PlanDescriptor.BedarfMenge.HasValue)
                    {
                        ret.Append(string.Format(DORRIVIKApplicationSource.Application.GetStringTranslation("PlaningTypeBedarfDescription22", "Menge: {0}"), PlanDescriptor.BedarfMenge.Value));
                    }

                    if (PlanDescriptor.BedarfMaxMenge.HasValue)
                    {
                        ret.Append(string.Format(DORRIVIKApplicationSource.Application.GetStringTranslation("PlaningTypeBedarfDescription23", ", täglich Max.: {0}"), PlanDescriptor.BedarfMaxMenge.Value));
                    }
                    if (!string.IsNullOrEmpty(PlanDescriptor.BedarfBemerkung))
                    {
                        ret.Append(string.Format(DORRIVIKApplicationSource.Application.GetStringTranslation("PlaningTypeBedarfDescription24", ", {0}"), PlanDescriptor.BedarfBemerkung));
                    }
                }
                return ret.ToString();
            }
        }

        /// <summary>
        /// Planungstext für Planungsart Intervall
        /// </summary>
        public string IntervallDescription
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                    return "Alle 20 Minuten, Morgens: 9:00 - 12:00, Menge: 1, Zeitpt.";

                var ret = new StringBuilder();
                if (PlanDescriptor != null &&
                    PlanDescriptor.PlaningType == PlaningTypeEnum.Intervall)
                {
                    if (PlanDescriptor.Intervall.HasValue)
                    {
                        if (PlanDescriptor.IntervallEinheitID.HasValue)
                        {
                            var einh = DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.IntervallEinheit).FirstOrDefault(x => x.ID == PlanDescriptor.IntervallEinheitID.Value);
                            if (einh != null)
                            {
                                ret.Append(string.Format(DORRIVIKApplicationSource.Application.GetStringTranslation("PlaningTypeIntervallDescription1", "Alle {0} {1}"), PlanDescriptor.Intervall.Value, einh.BO.Bezeichnung));
                            }
                        }
                    }
                    if (PlanDescriptor.IntervallSchichtID.HasValue)
                    {
                        if (PlanDescriptor.IntervallVon.HasValue &&
                            PlanDescriptor.IntervallBis.HasValue)
                        {
                            var schicht = DORRIVIKApplicationSource.Application.SchichtCache.FirstOrDefault(x => x.ID == PlanDescriptor.IntervallSchichtID.Value);
                            if (schicht != null)
                            {
                                ret.Append(string.Format(DORRIVIKApplicationSource.Application.GetStringTranslation("PlaningTypeIntervallDescription2", ", {0}: {1:t} - {2:t}"), schicht.BO.Bezeichnung, PlanDescriptor.IntervallVon.Value, PlanDescriptor.IntervallBis.Value));
                            }
                        }
                    }
                    if (PlanDescriptor.IntervallMenge.HasValue)
                    {
                        ret.Append(string.Format(DORRIVIKApplicationSource.Application.GetStringTranslation("PlaningTypeIntervallDescription3", ", Menge: {0}"), PlanDescriptor.IntervallMenge.Value));
                    }

                    // A null IntervallZeitPunkt counts as false.
                    if (PlanDescriptor.IntervallZeitPunkt.GetValueOrDefault())
                        ret.Append(DORRIVIKApplicationSource.Application.GetStringTranslation("PlaningTypeIntervallDescription4", ", Exactly"));
                }
                return ret.ToString();
            }
        }

        /// <summary>
        /// Planungstext für Planungsart Tabelle
        /// </summary>
        public string TabelleDescription
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                    return "Mo - Mi - Fr";

                var ret = new StringBuilder();
                if (PlanDescriptor != null &&
                    PlanDescriptor.PlaningType == PlaningTypeEnum.Tabelle)
                {
                    if (PlanDescriptor.TabelleMo.GetValueOrDefault())
                    {
                        ret.Append(DORRIVIKApplicationSource.Application.GetStringTranslation("PlaningTypeTabelleDescriptionMo", "Mo -").Trim());
                        ret.Append(" ");
                    }

                    if (PlanDescriptor.TabelleDi.GetValueOrDefault())
                    {
                        ret.Append(DORRIVIKApplicationSource.Application.GetStringTranslation("PlaningTypeTabelleDescriptionDi", "Di -").Trim());
                        ret.Append(" ");
                    }

                    if (PlanDescriptor.TabelleMi.GetValueOrDefault())
                    {
                        ret.Append(DORRIVIKApplicationSource.Application.GetStringTranslation("PlaningTypeTabelleDescriptionMi", "Mi -").Trim());
                        ret.Append(" ");                        
                    }

                    if (PlanDescriptor.TabelleDo.GetValueOrDefault())
                    {
                        ret.Append(DORRIVIKApplicationSource.Application.GetStringTranslation("PlaningTypeTabelleDescriptionDo", "Do -").Trim());
                        ret.Append(" ");
                    }

                    if (PlanDescriptor.TabelleFr.GetValueOrDefault())
                    {
                        ret.Append(DORRIVIKApplicationSource.Application.GetStringTranslation("PlaningTypeTabelleDescriptionFr", "Fr -").Trim());
                        ret.Append(" ");
                    }

                    if (PlanDescriptor.TabelleSa.GetValueOrDefault())
                    {
                        ret.Append(DORRIVIKApplicationSource.Application.GetStringTranslation("PlaningTypeTabelleDescriptionSa", "Sa -").Trim());
                        ret.Append(" ");
                    }

                    if (PlanDescriptor.TabelleSo.GetValueOrDefault())
                    {
                        ret.Append(DORRIVIKApplicationSource.Application.GetStringTranslation("PlaningTypeTabelleDescriptionSo", "So").Trim());
                        ret.Append(" ");
                    }
                }
                var str = ret.ToString();
                // The Sunday label carries no dash, so this trim only fires when a translated
                // label ends with " - ". The loop always appends a single space after each day, so
                // the output normally ends with a trailing space.
                if (str.EndsWith(" - "))
                    str = str.Substring(0, str.Length - 2);

                return str;
            }
        }

        /// <summary>
        /// Built from TabelleDescription on every read, so it is empty in the same cases.
        /// </summary>
        public string TabelleDescription2
        {
            get
            {
                // This swaps every dash for a space, so "Mo - Mi " becomes "Mo   Mi ". Dashes
                // inside translated day names are replaced as well.
                return TabelleDescription.Replace('-', ' ');
            }
        }

        /// <summary>
        /// One row of the custom planning grid. The header row holds column labels and eight day
        /// dates in Menge1 to Menge8; data rows hold a shift name, its start and end as text, and
        /// one quantity per day, with an empty string for a day without an entry.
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
        /// Planungstext für Planungsart Custom
        /// </summary>
        public List<CustomDescriptionLine> CustomDescription
        {
            get
            {
                // In design mode a fixed sample grid with one header and five rows is returned and
                // no cache is touched.
                var ret = new List<CustomDescriptionLine>();
                if (DORRIVIKApplicationSource.IsDesignMode)
                {
                    CustomDescriptionLine x = new CustomDescriptionLine();
                    x.IsHeader = true;
                    x.Zeitraum = "Zeitraum";
                    x.Von = "Von";
                    x.Bis = "Bis";
                    x.Menge1 = "20.12.";
                    x.Menge2 = "21.12.";
                    x.Menge3 = "22.12.";
                    x.Menge4 = "23.12.";
                    x.Menge5 = "24.12.";
                    x.Menge6 = "25.12.";
                    x.Menge7 = "26.12.";
                    x.Menge8 = "27.12.";
                    ret.Add(x);

                    x = new CustomDescriptionLine();
                    x.IsHeader = false;
                    x.Zeitraum = "Morgens";
                    x.Von = "8:00";
                    x.Bis = "10:00";
                    x.Menge1 = "1";
                    x.Menge2 = "";
                    x.Menge3 = "2";
                    x.Menge4 = "1";
                    x.Menge5 = "1";
                    x.Menge6 = "1";
                    x.Menge7 = "";
                    x.Menge8 = "";
                    ret.Add(x);

                    x = new CustomDescriptionLine();
                    x.IsHeader = false;
                    x.Zeitraum = "Vormittags";
                    x.Von = "10:00";
                    x.Bis = "12:00";
                    x.Menge1 = "";
                    x.Menge2 = "1";
                    x.Menge3 = "1";
                    x.Menge4 = "";
                    x.Menge5 = "1";
                    x.Menge6 = "";
                    x.Menge7 = "1";
                    x.Menge8 = "";
                    ret.Add(x);

                    x = new CustomDescriptionLine();
                    x.IsHeader = false;
                    x.Zeitraum = "Mittags";
                    x.Von = "12:00";
                    x.Bis = "14:00";
                    x.Menge1 = "1";
                    x.Menge2 = "";
                    x.Menge3 = "2";
                    x.Menge4 = "1";
                    x.Menge5 = "1";
                    x.Menge6 = "1";
                    x.Menge7 = "";
                    x.Menge8 = "";
                    ret.Add(x);

                    x = new CustomDescriptionLine();
                    x.IsHeader = false;
                    x.Zeitraum = "Nachmittags";
                    x.Von = "14:00";
                    x.Bis = "16:00";
                    x.Menge1 = "1";
                    x.Menge2 = "";
                    x.Menge3 = "1";
                    x.Menge4 = "1";
                    x.Menge5 = "";
                    x.Menge6 = "1";
                    x.Menge7 = "";
                    x.Menge8 = "";
                    ret.Add(x);

                    x = new CustomDescriptionLine();
                    x.IsHeader = false;
                    x.Zeitraum = "Abends";
                    x.Von = "16:00";
                    x.Bis = "19:00";
                    x.Menge1 = "1";
                    x.Menge2 = "";
                    x.Menge3 = "1";
                    x.Menge4 = "1";
                    x.Menge5 = "1";
                    x.Menge6 = "";
                    x.Menge7 = "";
                    x.Menge8 = "1";
                    ret.Add(x);

                    return ret;
                }

                // The grid is built only for the Custom planning type; any other type or a null
                // descriptor returns an empty list.
                if (PlanDescriptor != null &&
                    PlanDescriptor.PlaningType == PlaningTypeEnum.Custom)
                {

                    // Both the header dates and the row lookups use this single timestamp, so the
                    // column dates stay aligned even if the clock passes midnight during the
                    // build.
                    var minDate = DateTimeOffset.Now;
                    {
                        var customDescriptionLineHeader = new CustomDescriptionLine();
                        customDescriptionLineHeader.IsHeader = true;
                        customDescriptionLineHeader.Zeitraum = DORRIVIKApplicationSource.Application.GetStringTranslation("PlaningTypeCustomDescriptionZeitraum", "Zeitraum");
                        customDescriptionLineHeader.Von = DORRIVIKApplicationSource.Application.GetStringTranslation("PlaningTypeCustomDescriptionVon", "Von");
                        customDescriptionLineHeader.Bis = DORRIVIKApplicationSource.Application.GetStringTranslation("PlaningTypeCustomDescriptionBis", "Bis");
                        for (int i = 0; i < 8; i++)
                        {
                            // The header columns are filled by reflection on the property names
                            // Menge1 to Menge8, so renaming those properties breaks this at
                            // runtime. With a start of 20 December, the columns read "20.12."
                            // through "27.12.".
                            customDescriptionLineHeader.GetType().GetProperty("Menge" + (i + 1).ToString()).SetValue(customDescriptionLineHeader, string.Format("{0:d'.'M'.'}", minDate.AddDays(i).Date));
                        }
                        ret.Add(customDescriptionLineHeader);
                    }

                    // With no custom table, only the header row is returned.
                    if (PlanDescriptor.CustomTabelle == null)
                        return ret;

                    // Only custom entries whose start falls on or after the start of today are
                    // shown, so past days drop out of the grid. The columns are the 8 days
                    // starting today; entries further ahead are filtered in but never matched to a
                    // column.
                    var customTableItems = PlanDescriptor.CustomTabelle.Where(x => x.Von >= DateTimeOffset.Now.Date);
                    // customTableItems is a lazy query, so it is run again for the grouping and
                    // for each FirstOrDefault below, eight times per shift, and DateTimeOffset.Now
                    // is read again on each run. Groups come out in the order each shift first
                    // appears.
                    var schichtGruppen = customTableItems.GroupBy(x => x.SchichtID);
                    foreach (var schichtgroup in schichtGruppen)
                    {
                        var customDescriptionLine = new CustomDescriptionLine();
                        var schicht = DORRIVIKApplicationSource.Application.SchichtCache.FirstOrDefault(x => x.ID == schichtgroup.Key);
                        if (schicht != null)
                        {
                            // SeqNr carries the shift start in ticks so callers can sort rows by
                            // time of day. A shift missing from the cache leaves SeqNr at 0 and
                            // the label texts null, but the row is still added.
                            customDescriptionLine.SeqNr = schicht.BO.SchichtVon.Ticks;
                            customDescriptionLine.Zeitraum = schicht.BO.Bezeichnung;
                            // Shift start and end are shown as hours and minutes.
                            customDescriptionLine.Von = string.Format("{0:hh':'mm}", schicht.BO.SchichtVon);
                            customDescriptionLine.Bis = string.Format("{0:hh':'mm}", schicht.BO.SchichtBis);
                        }
                        for (int i = 0; i < 8; i++)
                        {
                            string customDescriptionLineValue = string.Empty;
                            // The first entry for this shift on the column's day wins; a second
                            // entry for the same shift and day is never displayed. The match
                            // compares dates in each value's own offset.
                            var custom = customTableItems.FirstOrDefault(x => x.SchichtID == schichtgroup.Key && x.Von.Date == minDate.AddDays(i).Date);
                            if (custom != null)
                            {
                                // The quantity is formatted with a plain placeholder, so a null
                                // quantity would produce an empty cell just like a missing entry.
                                customDescriptionLineValue = string.Format("{0}", custom.Menge);
                            }
                            // As in the header, the cell is found by the property name built from
                            // the column index, 1 to 8.
                            customDescriptionLine.GetType().GetProperty("Menge" + (i + 1).ToString()).SetValue(customDescriptionLine, customDescriptionLineValue);
                        }
                        ret.Add(customDescriptionLine);
                    }
                }
                return ret;
            }
        }

        /// <summary>
        /// Unlike most display properties here, this has no design-mode branch, and it reads the
        /// shift ID whatever the planning type is; a shift not in the cache gives an empty string.
        /// </summary>
        public string IntervallSchichtName
        {
            get
            {
                if (this.PlanDescriptor != null &&
                    PlanDescriptor.IntervallSchichtID.HasValue)
                {
                    var schicht = DORRIVIKApplicationSource.Application.SchichtCache.FirstOrDefault(x => x.ID == this.PlanDescriptor.IntervallSchichtID.Value);
                    if (schicht != null)
                        return schicht.BO.Bezeichnung;
                }
                return string.Empty;
            }
        }
        #endregion //IPlanableItem Members
        #region Reiter
        /// <summary>
        /// In design mode a new sample tab type is built on each read.
        /// </summary>
        public ReiterTypBO ReiterTyp
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                    return new ReiterTypBO(new ReiterTypDefBO { Kuerzel = "TR", Color = unchecked((int)0xFFC0FFFF), Bezeichnung = "Test Reiter" });

                // The cache is matched on GlobalID against ReiterTypID, not on ID. A missing entry
                // returns null.
                var ret = DORRIVIKApplicationSource.Application.ReiterTypCache.FirstOrDefault(x => x.GlobalID == BO.ReiterTypID);
                if (ret != null)
                    return ret;

                return null;
            }
        }
        #endregion //Reiter
        #region Pflegebericht
        /// <summary>
        /// The setter is public, so callers can replace or clear the care report after
        /// construction.
        /// </summary>
        public PflegeberichtBO Pflegebericht
        {
            get { return _pflegebericht; }
            set
            {
                // The setter skips reference-equal values, so the notification is raised only on a
                // real change.
                if (_pflegebericht == value) return;
                _pflegebericht = value;
                OnPropertyChanged("Pflegebericht");
            }
        }
        #endregion //Pflegebericht
    }
}
