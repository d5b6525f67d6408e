/*
 * Wraps one VerordnungDefBO record, which is passed to the base class and whose fields are read
 * and written through BO, and exposes those fields as bindable properties. It also builds display
 * texts from application caches such as LeiKatCache, FachPersonCache, UserCache, SchichtCache and
 * ReiterTypCache. The constructor copies the planning fields for the record's PlaningType into a
 * new PlaningDescriptor, adding time or custom table rows where that type uses them. Only then
 * does it subscribe to the descriptor, so later scalar edits on it are written back to BO.
 * OnGetNotificationPairs ties underlying field names to the computed properties that read them,
 * and most computed getters return fixed sample data when DORRIVIKApplicationSource.IsDesignMode
 * is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Diagnostics;
using System.ComponentModel;
using Zendanix.Belmerel.Shared;
using DateTimeConverter = Zendanix.Belmerel.Shared.DateTimeConverter;


namespace DORRIVIK.Shared
{
    /// <summary>
    /// Marked for data-contract serialization. The debugger display shows the runtime type,
    /// BO.VerordnungDatum and VerordnungName, and the last of these reads LeiKatCache outside
    /// design mode.
    /// </summary>
    [DataContract]
    [DebuggerDisplay("{GetType()} {BO.VerordnungDatum} - {VerordnungName}")]
    public class VerordnungBO: BOEnhancer<VerordnungDefBO, int>, IPlanableItem
    {
      
        /// <summary>
        /// Builds the wrapper around origBO and sets up the two objects it holds: Pflegebericht
        /// from pb and PlanDescriptor from the planning fields of origBO. timeEntries is read only
        /// when origBO.PlaningType is Tabelle, and customEntries only when it is Custom. Either may
        /// be null, which leaves the matching table with no added rows.
        /// </summary>
        public VerordnungBO(VerordnungDefBO origBO, IEnumerable<VerordnungTimeEntryDefBO> timeEntries, IEnumerable<VerordnungCustomEntryDefBO> customEntries, PflegeberichtDefBO pb) : base(origBO)
        {
            // A null pb gives a null Pflegebericht rather than an empty one, and both branches go
            // through the property setter.
            if (pb != null)
            {
                Pflegebericht = new PflegeberichtBO(pb);
            }
            else
            {
                Pflegebericht = null;
            }
            // A fresh descriptor is assigned through the protected setter, which raises a change
            // notification for PlanDescriptor.
            PlanDescriptor = new PlaningDescriptor();

            // Only the fields that belong to the stored planning type are copied, so a Bedarf
            // descriptor carries no Intervall or Tabelle values even if origBO holds some. A
            // PlaningType value matching none of the four cases leaves the descriptor as newly
            // constructed.
            switch (origBO.PlaningType)
            {
                case (int)PlaningTypeEnum.Bedarf:
                    {
                        PlanDescriptor.PlaningType = PlaningTypeEnum.Bedarf;
                        PlanDescriptor.BedarfMenge = origBO.BedarfMenge;
                        PlanDescriptor.BedarfMaxMenge = origBO.BedarfMaxMenge;
                        PlanDescriptor.BedarfBemerkung = origBO.BedarfBemerkung;
                        break;
                    }
                case (int)PlaningTypeEnum.Intervall:
                    {
                        PlanDescriptor.PlaningType = PlaningTypeEnum.Intervall;
                        PlanDescriptor.Intervall = origBO.Intervall;
                        PlanDescriptor.IntervallEinheitID = origBO.IntervallEinheitID;
                        PlanDescriptor.IntervallSchichtID = origBO.IntervallSchichtID;
                        PlanDescriptor.IntervallVon = origBO.IntervallVon;
                        PlanDescriptor.IntervallBis = origBO.IntervallBis;
                        PlanDescriptor.IntervallMenge = origBO.IntervallMenge;
                        PlanDescriptor.IntervallZeitPunkt = origBO.IntervallZeitPunkt;
                        break;
                    }
                case (int)PlaningTypeEnum.Tabelle:
                    {
                        PlanDescriptor.PlaningType = PlaningTypeEnum.Tabelle;
                        PlanDescriptor.TabelleMo = origBO.TabelleMo;
                        PlanDescriptor.TabelleDi = origBO.TabelleDi;
                        PlanDescriptor.TabelleMi = origBO.TabelleMi;
                        PlanDescriptor.TabelleDo = origBO.TabelleDo;
                        PlanDescriptor.TabelleFr = origBO.TabelleFr;
                        PlanDescriptor.TabelleSa = origBO.TabelleSa;
                        PlanDescriptor.TabelleSo = origBO.TabelleSo;
                        // Each time entry becomes one PlaningTimeTableItem that keeps its ID and
                        // GlobalID along with shift, range, amount and the ZeitPunkt flag, which
                        // is stored as Zeitpunkt. Entries are appended in the order the enumerable
                        // yields them.
                        if (timeEntries != null)
                        {
                            foreach (var item in timeEntries)
                            {
                                PlaningDescriptor.PlaningTimeTableItem x = new PlaningDescriptor.PlaningTimeTableItem();
                                x.ID = item.ID;
                                x.GlobalID = item.GlobalID;
                                x.SchichtID = item.SchichtID;
                                x.Von = item.Von;
                                x.Bis = item.Bis;
                                x.Menge = item.Menge;
                                x.Zeitpunkt = item.ZeitPunkt;
                                PlanDescriptor.ZeitTabelle.Add(x);
                            }
                        }
                        break;
                    }
                case (int)PlaningTypeEnum.Custom:
                    {
                        PlanDescriptor.PlaningType = PlaningTypeEnum.Custom;
                        // Custom entries carry no ID or GlobalID into the descriptor; only shift,
                        // range and amount are copied. CustomDescription later matches them by
                        // SchichtID and by the date of Von.
                        if (customEntries != null)
                        {
                            foreach (var item in customEntries)
                            {
                                PlaningDescriptor.PlaningCustomTableItem x = new PlaningDescriptor.PlaningCustomTableItem();
                                x.SchichtID = item.SchichtID;
                                x.Von = item.Von;
                                x.Bis = item.Bis;
                                x.Menge = item.Menge;
                                PlanDescriptor.CustomTabelle.Add(x);
                            }
                        }
                        break;
                    }

            }
            // The handler is subscribed only after the copy, so none of the assignments above
            // reach PlanDescriptor_PropertyChanged and building the wrapper does not write the
            // same values back into BO.
            PlanDescriptor.PropertyChanged += PlanDescriptor_PropertyChanged;
        }

        /// <summary>
        /// Writes a single changed descriptor property back to the field of the same name on BO, so
        /// edits made through PlanDescriptor end up in the wrapped record. The sender is not
        /// checked, and the property name alone picks the target. Rows added to or removed from
        /// ZeitTabelle or CustomTabelle are not copied by this handler.
        /// </summary>
        private void PlanDescriptor_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // The enum is stored on BO as its int value, matching the int cases used in the
                // constructor's switch.
                case nameof(PlanDescriptor.PlaningType):
                    {
                        this.BO.PlaningType = (int)PlanDescriptor.PlaningType;
                        break;
                    }
                case nameof(PlanDescriptor.BedarfMenge):
                    {
                        this.BO.BedarfMenge = PlanDescriptor.BedarfMenge;
                        break;
                    }
                case nameof(PlanDescriptor.BedarfMaxMenge):
                    {
                        this.BO.BedarfMaxMenge = PlanDescriptor.BedarfMaxMenge;
                        break;
                    }
                case nameof(PlanDescriptor.BedarfBemerkung):
                    {
                        this.BO.BedarfBemerkung = PlanDescriptor.BedarfBemerkung;
                        break;
                    }
                case nameof(PlanDescriptor.Intervall):
                    {
                        this.BO.Intervall = PlanDescriptor.Intervall;
                        break;
                    }
                case nameof(PlanDescriptor.IntervallEinheitID):
                    {
                        this.BO.IntervallEinheitID = PlanDescriptor.IntervallEinheitID;
                        break;
                    }
                case nameof(PlanDescriptor.IntervallSchichtID):
                    {
                        this.BO.IntervallSchichtID = PlanDescriptor.IntervallSchichtID;
                        break;
                    }
                case nameof(PlanDescriptor.IntervallVon):
                    {
                        this.BO.IntervallVon = PlanDescriptor.IntervallVon;
                        break;
                    }
                case nameof(PlanDescriptor.IntervallBis):
                    {
                        this.BO.IntervallBis = PlanDescriptor.IntervallBis;
                        break;
                    }
                case nameof(PlanDescriptor.IntervallMenge):
                    {
                        this.BO.IntervallMenge = PlanDescriptor.IntervallMenge;
                        break;
                    }
                case nameof(PlanDescriptor.IntervallZeitPunkt):
                    {
                        this.BO.IntervallZeitPunkt = PlanDescriptor.IntervallZeitPunkt;
                        break;
                    }
                   
                case nameof(PlanDescriptor.TabelleMo):
                    {
                        this.BO.TabelleMo = PlanDescriptor.TabelleMo;
                        break;
                    }
                case nameof(PlanDescriptor.TabelleDi):
                    {
                        this.BO.TabelleDi = PlanDescriptor.TabelleDi;
                        break;
                    }
                case nameof(PlanDescriptor.TabelleMi):
                    {
                        this.BO.TabelleMi = PlanDescriptor.TabelleMi;
                        break;
                    }
                case nameof(PlanDescriptor.TabelleDo):
                    {
                        this.BO.TabelleDo = PlanDescriptor.TabelleDo;
                        break;
                    }
                case nameof(PlanDescriptor.TabelleFr):
                    {
                        this.BO.TabelleFr = PlanDescriptor.TabelleFr;
                        break;
                    }
                case nameof(PlanDescriptor.TabelleSa):
                    {
                        this.BO.TabelleSa = PlanDescriptor.TabelleSa;
                        break;
                    }
                case nameof(PlanDescriptor.TabelleSo):
                    {
                        this.BO.TabelleSo = PlanDescriptor.TabelleSo;
                        break;
                    }
                // Any other property name is ignored.
                default:
                    {
                        break;
                    }
            }
        }

        /// <summary>
        /// Extends the base map of notification pairs. Each call pairs a source name with the names
        /// listed after it, which are the properties here computed from that source. For example,
        /// the Von entry lists VonTime, VonDate, FromTo and FromTo2, all of which read BO.Von.
        /// </summary>
        protected override IDictionary<string, IList<string>> OnGetNotificationPairs()
        {
            // The base entries are kept and added to, so the pairs defined there stay in force.
            IDictionary<string, IList<string>> notificationLists = base.OnGetNotificationPairs();
            // Keys given as string literals, such as MandID, AbgesetztDatum or VisiertID, have no
            // property of that name in this class, so nameof cannot be used for them. Renaming the
            // field they refer to will therefore not be caught by the compiler.
            this.AddNotificationPair(notificationLists, "MandID", new List<string>() { "MandID" });
            this.AddNotificationPair(notificationLists, nameof(BewohnerID), new List<string>() { nameof(BewohnerID) });
            // ReiterTypID lists ReiterTyp, which is the cache lookup keyed on BO.ReiterTypID.
            this.AddNotificationPair(notificationLists, "ReiterTypID", new List<string>() { nameof(ReiterTyp) });
            // VerordnungDate and VerordnungTime both split BO.VerordnungDatum, so both are listed
            // under it.
            this.AddNotificationPair(notificationLists, nameof(VerordnungDatum), new List<string>() { nameof(VerordnungDate), nameof(VerordnungTime) });
            // VerordnungName and Verordnung are both looked up in LeiKatCache by VerordnungID, so
            // they are listed with it.
            this.AddNotificationPair(notificationLists, nameof(VerordnungID), new List<string>()
            {
                nameof(VerordnungID), nameof(VerordnungName), nameof(Verordnung)
            });
            this.AddNotificationPair(notificationLists, nameof(VerordnungBemerkung), new List<string>() { nameof(VerordnungBemerkung) });
            this.AddNotificationPair(notificationLists, nameof(AufDauer), new List<string>() { nameof(AufDauer) });
            this.AddNotificationPair(notificationLists, nameof(Dauer), new List<string>() { nameof(Dauer) });
            this.AddNotificationPair(notificationLists, nameof(DauerBemerkung), new List<string>() { nameof(DauerBemerkung) });
            this.AddNotificationPair(notificationLists, nameof(Von), new List<string>() { nameof(Von), nameof(VonTime), nameof(VonDate), nameof(FromTo), nameof(FromTo2) });
            this.AddNotificationPair(notificationLists, nameof(Bis), new List<string>() { nameof(Bis), nameof(BisTime), nameof(BisDate), nameof(FromTo), nameof(FromTo2) });
            this.AddNotificationPair(notificationLists, nameof(FachPersonID), new List<string>() { nameof(FachPersonID)});
            this.AddNotificationPair(notificationLists, nameof(FachPersonBemerkung), new List<string>() { nameof(FachPersonBemerkung) });
            // AbgVorVisPresent depends on all three dates, so it appears under AbgesetztDatum,
            // VorzeitigDatum and VisiertDatum alike.
            this.AddNotificationPair(notificationLists, "AbgesetztDatum", new List<string>() { nameof(AbgesetztDatumPresent), nameof(AbgesetztDatumText), nameof(AbgVorVisPresent), nameof(AbgesetztInfo) });
            // The user ID feeds the name and info texts but not the date flags.
            this.AddNotificationPair(notificationLists, "AbgesetztID", new List<string>() { nameof(AbgesetztVisumName), nameof(AbgesetztInfo) });
            this.AddNotificationPair(notificationLists, nameof(AbgesetztBemerkung), new List<string>() { nameof(AbgesetztVisumName), nameof(AbgesetztInfo) });
            this.AddNotificationPair(notificationLists, "VorzeitigDatum", new List<string>() { nameof(VorzeitigAbgesetztDatumPresent), nameof(VorzeitigAbgesetztDatumText), nameof(AbgVorVisPresent), nameof(VorzeitigAbgesetztInfo) });
            this.AddNotificationPair(notificationLists, "VorzeitigID", new List<string>() { nameof(VorzeitigAbgesetztVisumName), nameof(VorzeitigAbgesetztInfo) });
            this.AddNotificationPair(notificationLists, "VorzeitigBemerkung", new List<string>() { nameof(VorzeitigAbgesetztBemerkung), nameof(VorzeitigAbgesetztVisumName), nameof(VorzeitigAbgesetztInfo) });
            this.AddNotificationPair(notificationLists, "VisiertDatum", new List<string>() { nameof(VisiertDatumPresent), nameof(VisiertDatumText), nameof(AbgVorVisPresent), nameof(VisiertInfo) });
            this.AddNotificationPair(notificationLists, "VisiertID", new List<string>() { nameof(VisiertName),nameof(VisiertInfo) });
            return notificationLists;
        }
        /// <summary>
        /// Serialized with the wrapper; read and written through PlanDescriptor.
        /// </summary>
        [DataMember]
        private PlaningDescriptor _planDescriptor;
        /// <summary>
        /// Serialized with the wrapper; read and written through Pflegebericht.
        /// </summary>
        [DataMember]
        private PflegeberichtBO _pflegebericht;

        #region Properties

        /// <summary>
        /// BewohnerID and the other plain properties below pass straight through to the field of
        /// the same name on BO and call no change notification here.
        /// </summary>
        public int BewohnerID
        {
            get
            {
                return BO.BewohnerID;
            }
            set
            {
                BO.BewohnerID = value;

            }
        }
        /// <summary>
        /// Pass-through to BO.VerordnungDatum. CreatedInfo formats this value and the debugger
        /// display shows it.
        /// </summary>
        public DateTimeOffset VerordnungDatum
        {
            get
            {
                return this.BO.VerordnungDatum;
            }
            set
            {
                this.BO.VerordnungDatum = value;
            }
        }
        /// <summary>
        /// Time of day of BO.VerordnungDatum. The setter replaces that part through SetLocalTime
        /// and writes the result back to the same field that VerordnungDate and VerordnungDatum
        /// wrap.
        /// </summary>
        public TimeSpan VerordnungTime
        {
            get
            {
                return BO.VerordnungDatum.ExtractLocalTime();
            }
            set
            {
                BO.VerordnungDatum = BO.VerordnungDatum.SetLocalTime(value);
            }
        }
        /// <summary>
        /// Date part of BO.VerordnungDatum, cast back to DateTimeOffset. The setter replaces the
        /// date through SetLocalDate on the same field.
        /// </summary>
        public DateTimeOffset VerordnungDate
        {
            get
            {
                return (DateTimeOffset)BO.VerordnungDatum.ExtractLocalDate();
            }
            set
            {
                BO.VerordnungDatum = BO.VerordnungDatum.SetLocalDate(value);
            }
        }

        public int? VerordnungID
        {
            get
            {
                return BO.VerordnungID;
            }
            set
            {
                BO.VerordnungID = value;
            }
        }
        /// <summary>
        /// Display name of the ordered item, taken from the Bezeichnung of the LeiKatCache entry
        /// for BO.VerordnungID. Both a null ID and a lookup that leaves x null give an empty
        /// string.
        /// </summary>
        public string VerordnungName
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                {
                    return "Verordnung";
                }
                else
                {
                    if (BO.VerordnungID.HasValue)
                    {
                        LeiKatBO x;
                        // The return value of TryGetData is ignored; the null check on x below
                        // decides the result.
                        DORRIVIKApplicationSource.Application.LeiKatCache.TryGetData(BO.VerordnungID.Value, out x);
                        if (x != null)
                        {
                            return x.BO.Bezeichnung;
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
        }
        /// <summary>
        /// Uses the same LeiKatCache lookup as VerordnungName but returns the cached object itself.
        /// It returns null when there is no ID, when x stays null, or in design mode.
        /// </summary>
        public LeiKatBO Verordnung
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                {
                    return null;
                }
                else
                {
                    if (BO.VerordnungID.HasValue)
                    {
                        LeiKatBO x;
                        DORRIVIKApplicationSource.Application.LeiKatCache.TryGetData(BO.VerordnungID.Value, out x);
                        return x;
                    }
                    else
                    {
                        return null;
                    }
                }
            }
        }
        public string VerordnungArtName
        {
            get
            {
                return "";
            }
        }
        /// <summary>
        /// Outside design mode this is the same text as VerordnungName, since the {0} format adds
        /// nothing to it.
        /// </summary>
        public string VerordnungInfo
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                {
                    return "Paralen Ultra 500mg (Tabletten)";
                }
                else
                {
                    return string.Format("{0}", this.VerordnungName);
                }
            }
        }
        public string VerordnungBemerkung
        {
            get
            {
                return BO.VerordnungBemerkung;
            }
            set
            {
                BO.VerordnungBemerkung = value;
            }
        }

        public bool AufDauer
        {
            get
            {
                return BO.AufDauer;
            }
            set
            {
                BO.AufDauer = value;
            }
        }
        public int? Dauer
        {
            get
            {
                return BO.Dauer;
            }
            set
            {
                BO.Dauer = value;
            }
        }
        public string DauerBemerkung
        {
            get
            {
                return BO.DauerBemerkung;
            }
            set
            {
                BO.DauerBemerkung = value;
            }
        }

        /// <summary>
        /// Start of the period; PlanVon returns the same value.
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
        /// Von reduced to its date in local time. Example: a Von of 06:30 local time reads back as
        /// the same day at 00:00.
        /// </summary>
        public DateTimeOffset VonDate
        {
            get
            {
                return BO.Von.LocalDateTime.Date;
            }
            set
            {
                // The setter keeps the current local time of day of Von and puts it on the new
                // date, with the date taken in value's own offset. The DateTime sum is converted
                // to a DateTimeOffset on assignment.
                BO.Von = value.Date + BO.Von.LocalDateTime.TimeOfDay;
            }
        }
        /// <summary>
        /// Local time of day of Von. The setter keeps the local date and adds the new time, so a
        /// TimeSpan of a day or more moves into following days: 25 hours gives 01:00 on the next
        /// day.
        /// </summary>
        public TimeSpan VonTime
        {
            get
            {
                return BO.Von.LocalDateTime.TimeOfDay;
            }
            set
            {
                BO.Von = BO.Von.LocalDateTime.Date + value;
            }
        }

        /// <summary>
        /// End of the period, where null means open-ended. PlanBis uses it only when
        /// BO.VorzeitigDatum is null.
        /// </summary>
        public DateTimeOffset? Bis
        {
            get
            {
                return BO.Bis;
            }
            set
            {
                BO.Bis = value;
            }
        }
        /// <summary>
        /// Date part of Bis in local time, or null when Bis is null.
        /// </summary>
        public DateTimeOffset? BisDate
        {
            get
            {
                if (BO.Bis.HasValue)
                {
                    return BO.Bis.Value.LocalDateTime.Date;
                }
                else
                {
                    return null;
                }
            }
            set
            {
                // Setting null clears Bis completely, time included.
                if (value.HasValue)
                {
                    if (BO.Bis.HasValue)
                    {
                        // With an existing Bis, its local time of day is kept and moved onto the
                        // new date.
                        BO.Bis = value.Value.Date + BO.Bis.Value.LocalDateTime.TimeOfDay;
                    }
                    else
                    {
                        // With no Bis yet, the new date gets the current clock time of day, so the
                        // same date set at two different moments gives two different Bis values.
                        BO.Bis = value.Value.Date + DateTimeOffset.Now.TimeOfDay;
                    }
                }
                else
                {
                    BO.Bis = null;
                }
            }
        }
        /// <summary>
        /// Local time of day of Bis, or null when Bis is null. Setting null clears Bis, date
        /// included.
        /// </summary>
        public TimeSpan? BisTime
        {
            get
            {
                if (BO.Bis.HasValue)
                {
                    return BO.Bis.Value.LocalDateTime.TimeOfDay;
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if (value.HasValue)
                {
                    if (BO.Bis.HasValue)
                    {
                        BO.Bis = BO.Bis.Value.LocalDateTime.Date + value.Value;
                    }
                    else
                    {
                        // With no Bis yet, the time is put on today's date, read from the clock at
                        // the moment of setting.
                        BO.Bis = System.DateTime.Now.Date + value.Value;
                    }
                }
                else
                {
                    BO.Bis = null;
                }
            }
        }
        /// <summary>
        /// Period text: Von's date in the short date pattern, then " - ", then Bis's date when
        /// present. With no Bis the text ends in the separator, as in "&lt;date&gt; - ".
        /// </summary>
        public string FromTo
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                {
                    return "1.5.2015 - 15.5.2015";
                }
                else
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append(string.Format("{0:d}", this.Von.LocalDateTime));
                    sb.Append(" - ");
                    if (this.Bis.HasValue)
                    {
                        sb.Append(string.Format("{0:d}", this.Bis.Value.LocalDateTime));
                    }
                    return sb.ToString();
                }
            }
        }
        /// <summary>
        /// Builds exactly the same text as FromTo; both are listed under Von and Bis in the
        /// notification pairs.
        /// </summary>
        public string FromTo2
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                {
                    return "1.5.2015 - 15.5.2015";
                }
                else
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append(string.Format("{0:d}", this.Von.LocalDateTime));
                    sb.Append(" - ");
                    if (this.Bis.HasValue)
                    {
                        sb.Append(string.Format("{0:d}", this.Bis.Value.LocalDateTime));
                    }
                    return sb.ToString();
                }
            }
        }
        public int? FachPersonID
        {
            get
            {
                return BO.FachPersonID;
            }
            set
            {

                BO.FachPersonID = value;

            }
        }
        /// <summary>
        /// Name of the professional with BO.FachPersonID from FachPersonCache, formatted as "Name
        /// Vorname " with a trailing space. A null part becomes empty, so a missing Name gives a
        /// leading space. The result is empty when there is no ID or no cached entry.
        /// </summary>
        public string FachPersonName
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                {
                    return "Dr. Alban";
                }
                else
                {
                    if (BO.FachPersonID.HasValue)
                    {
                        FachPersonBO x;
                        DORRIVIKApplicationSource.Application.FachPersonCache.TryGetData(BO.FachPersonID.Value, out x);
                        if (x != null)
                        {
                            return string.Format("{0} {1} ", x.BO.Name ?? string.Empty, x.BO.Vorname ?? string.Empty);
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
        }

        public string FachPersonBemerkung
        {
            get
            {
                return BO.FachPersonBemerkung;
            }
            set
            {
                BO.FachPersonBemerkung = value;
            }
        }
        /// <summary>
        /// True when any of the three dates is set. In design mode all three flags are true, so
        /// this is true as well.
        /// </summary>
        public bool AbgVorVisPresent
        {
            get
            {
                return this.AbgesetztDatumPresent || VorzeitigAbgesetztDatumPresent || VisiertDatumPresent;
            }
        }
        /// <summary>
        /// Text of BO.AbgesetztDatum as produced by DateTimeConverter.Convert with no target type
        /// or parameter. It is empty when the date is null or the converter returns null.
        /// </summary>
        public string AbgesetztDatumText
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                {
                    return "10.12.2016";
                }
                else
                {
                    if (BO.AbgesetztDatum.HasValue)
                    {
                        var x = new DateTimeConverter().Convert(BO.AbgesetztDatum, null, null);
                        if (x != null)
                        {
                            return x.ToString();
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
        }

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
        /// Full name of the user whose ID is BO.AbgesetztID, found by a linear search of UserCache
        /// and formatted like FachPersonName with a trailing space. It is empty when the ID is null
        /// or no user matches.
        /// </summary>
        public string AbgesetztVisumName
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                {
                    return "Dr. Dracula";
                }
                else
                {
                    if (BO.AbgesetztID.HasValue)
                    {
                        var x = DORRIVIKApplicationSource.Application.UserCache.FirstOrDefault(u => u.ID == BO.AbgesetztID.Value);
                        if (x != null)
                        {
                            return string.Format("{0} {1} ", x.BO.Name ?? string.Empty, x.BO.Vorname ?? string.Empty);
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
        }
        /// <summary>
        /// Whether BO.AbgesetztDatum is set; always true in design mode.
        /// </summary>
        public bool AbgesetztDatumPresent
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                {
                    return true;
                }
                else
                {
                    return BO.AbgesetztDatum.HasValue;
                }
            }
        }
        /// <summary>
        /// One-line summary made of the converted date, the short code of the user in
        /// BO.AbgesetztID, and the remark. It is empty when there is no date.
        /// </summary>
        public string AbgesetztInfo
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                {
                    return "31.12.2016 - FPA, Bemerkung";
                }
                else
                {
                    if (BO.AbgesetztDatum.HasValue)
                    {
                        StringBuilder sb = new StringBuilder();
                        string Kurzel = string.Empty;
                        var datum = new DateTimeConverter().Convert(BO.AbgesetztDatum, null, null);
                        // A stop date with no stop user ID leaves the short code empty.
                        var x = BO.AbgesetztID.HasValue ? DORRIVIKApplicationSource.Application.UserCache.FirstOrDefault(u => u.ID == BO.AbgesetztID.Value) : null;
                        if (x != null)
                        {
                            // The account setting GLB_VisumKurzel2 picks which of the user's two
                            // short codes is shown; VorzeitigAbgesetztInfo and VisiertInfo make
                            // the same choice.
                            Kurzel = DORRIVIKApplicationSource.Application.CurrentAccountSettings.GLB_VisumKurzel2 ? x.BO.Kuerzel2 : x.BO.Kuerzel;
                        }
                        else
                        {
                            Kurzel = string.Empty;
                        }
                        // A null remark formats as empty, so a date with a user but no remark
                        // gives "<date> - <code>, " with the comma still present.
                        return string.Format("{0} - {1}, {2}", datum, Kurzel, BO.AbgesetztBemerkung);

                    }
                    else
                    {
                        return string.Empty;
                    }
                }
            }
        }
        /// <summary>
        /// Same conversion as AbgesetztDatumText, applied to BO.VorzeitigDatum.
        /// </summary>
        public string VorzeitigAbgesetztDatumText
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                {
                    return "10.12.2016";
                }
                else
                {
                    if (BO.VorzeitigDatum.HasValue)
                    {
                        var x = new DateTimeConverter().Convert(BO.VorzeitigDatum, null, null);
                        if (x != null)
                        {
                            return x.ToString();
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
        }

        /// <summary>
        /// Pass-through to BO.VorzeitigBemerkung. Its notification key is the BO field name
        /// VorzeitigBemerkung, given as a string.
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
        /// Same user lookup and format as AbgesetztVisumName, keyed on BO.VorzeitigID.
        /// </summary>
        public string VorzeitigAbgesetztVisumName
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                {
                    return "Dr. Dracula";
                }
                else
                {
                    if (BO.VorzeitigID.HasValue)
                    {
                        var x = DORRIVIKApplicationSource.Application.UserCache.FirstOrDefault(u => u.ID == BO.VorzeitigID.Value);
                        if (x != null)
                        {
                            return string.Format("{0} {1} ", x.BO.Name ?? string.Empty, x.BO.Vorname ?? string.Empty);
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
        }
        /// <summary>
        /// Whether BO.VorzeitigDatum is set; always true in design mode. PlanBis also depends on
        /// this date.
        /// </summary>
        public bool VorzeitigAbgesetztDatumPresent
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                {
                    return true;
                }
                else
                {
                    return BO.VorzeitigDatum.HasValue;
                }
            }
        }
        /// <summary>
        /// Built like AbgesetztInfo from BO.VorzeitigDatum, BO.VorzeitigID and
        /// BO.VorzeitigBemerkung. It is empty when VorzeitigDatum is null.
        /// </summary>
        public string VorzeitigAbgesetztInfo
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                {
                    return "31.12.2016 - FPA, Bemerkung";
                }
                else
                {
                    if (BO.VorzeitigDatum.HasValue)
                    {
                        StringBuilder sb = new StringBuilder();
                        string Kurzel = string.Empty;
                        var datum = new DateTimeConverter().Convert(BO.VorzeitigDatum, null, null);
                        // An early-end date with no user ID leaves the short code empty.
                        var x = BO.VorzeitigID.HasValue ? DORRIVIKApplicationSource.Application.UserCache.FirstOrDefault(u => u.ID == BO.VorzeitigID.Value) : null;
                        if (x != null)
                        {
                            Kurzel = DORRIVIKApplicationSource.Application.CurrentAccountSettings.GLB_VisumKurzel2 ? x.BO.Kuerzel2 : x.BO.Kuerzel;
                        }
                        else
                        {
                            Kurzel = string.Empty;
                        }
                        return string.Format("{0} - {1}, {2}", datum, Kurzel, BO.VorzeitigBemerkung);
                    }
                    else
                    {
                        return string.Empty;
                    }
                }
            }
        }
        /// <summary>
        /// Same conversion as AbgesetztDatumText, applied to BO.VisiertDatum.
        /// </summary>
        public string VisiertDatumText
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                {
                    return "10.12.2016";
                }
                else
                {
                    if (BO.VisiertDatum.HasValue)
                    {
                        var x = new DateTimeConverter().Convert(BO.VisiertDatum, null, null);
                        if (x != null)
                        {
                            return x.ToString();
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
        }
        /// <summary>
        /// Same user lookup and format as AbgesetztVisumName, keyed on BO.VisiertID.
        /// </summary>
        public string VisiertName
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                {
                    return "Dr. Dracula";
                }
                else
                {
                    if (BO.VisiertID.HasValue)
                    {
                        var x = DORRIVIKApplicationSource.Application.UserCache.FirstOrDefault(u => u.ID == BO.VisiertID.Value);
                        if (x != null)
                        {
                            return string.Format("{0} {1} ", x.BO.Name ?? string.Empty, x.BO.Vorname ?? string.Empty);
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
        }
        /// <summary>
        /// Whether BO.VisiertDatum is set; always true in design mode.
        /// </summary>
        public bool VisiertDatumPresent
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                {
                    return true;
                }
                else
                {
                    return BO.VisiertDatum.HasValue;
                }
            }
        }
        /// <summary>
        /// Like AbgesetztInfo but without a remark: the converted VisiertDatum and the user's short
        /// code joined by " - ". It is empty when VisiertDatum is null.
        /// </summary>
        public string VisiertInfo
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                {
                    return "31.12.2016 - FPA";
                }
                else
                {
                    if (BO.VisiertDatum.HasValue)
                    {
                        string Kurzel = string.Empty;
                        StringBuilder sb = new StringBuilder();
                        var x = new DateTimeConverter().Convert(BO.VisiertDatum, null, null);
                        // As in the other two info texts, an approval date with no approving
                        // user gives "date - ".
                        if (BO.VisiertID.HasValue)
                        {
                            {
                                var user = DORRIVIKApplicationSource.Application.UserCache.FirstOrDefault(u => u.ID == BO.VisiertID.Value);
                                if (user != null)
                                {
                                    Kurzel = DORRIVIKApplicationSource.Application.CurrentAccountSettings.GLB_VisumKurzel2 ? user.BO.Kuerzel2 : user.BO.Kuerzel;
                                }
                            }
                        }
                        return string.Format("{0} - {1}", x, Kurzel);
                    }
                    else
                    {
                        return string.Empty;
                    }
                }
            }
        }
        /// <summary>
        /// Converted VerordnungDatum and CreatedBy joined by " - ". Unlike the other info texts it
        /// needs no null branch, because VerordnungDatum is not nullable.
        /// </summary>
        public string CreatedInfo
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                {
                    return "31.12.2016 - BMO";
                }
                else
                {
                    var x = new DateTimeConverter().Convert(this.VerordnungDatum, null, null);
                    return string.Format("{0} - {1}", x, this.CreatedBy);
                }
            }
        }
        #endregion
        /// <summary>
        /// Start used for planning: BO.Von unchanged.
        /// </summary>
        public DateTimeOffset PlanVon
        {
            get
            {
                return BO.Von;
            }
        }

        /// <summary>
        /// End used for planning: BO.VorzeitigDatum when set, otherwise BO.Bis. Example: with Bis
        /// on day 20 and VorzeitigDatum on day 12, planning stops on day 12. With no VorzeitigDatum
        /// it stops on day 20, and with neither date it is open-ended.
        /// </summary>
        public DateTimeOffset? PlanBis
        {
            get
            {
                DateTimeOffset? value = BO.VorzeitigDatum;
                if (value == null)
                {
                    return BO.Bis;
                }
                else
                {
                    return value;
                }
            }
        }

        /// <summary>
        /// BO.Dauer, with null read as 0.
        /// </summary>
        public int PlanDauer
        {
            get
            {
                return BO.Dauer ?? 0;
            }
        }
        /// <summary>
        /// Constant false for every instance.
        /// </summary>
        public bool PlanAnzahlInsteadMenge
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// Constant ImLNAnzeigen for every instance.
        /// </summary>
        public LNErfassungstyp PlanLNErfType
        {
            get
            {
                return LNErfassungstyp.ImLNAnzeigen;
            }
        }
       
        /// <summary>
        /// The descriptor built in the constructor. Only derived classes can replace it. The setter
        /// skips an assignment of the same value and otherwise raises a change for PlanDescriptor.
        /// </summary>
        public PlaningDescriptor PlanDescriptor
        {
            get
            {
                return this._planDescriptor;
            }
            protected set
            {
                if (PlanDescriptor == value)
                {
                    return;
                }
                this._planDescriptor = value;
                this.OnPropertyChanged(nameof(PlanDescriptor));
            }
        }
        /// <summary>
        /// Readable text for a Bedarf plan, built from translated pieces, with each optional part
        /// appended only when it is set. Example, with the lookups returning the given defaults:
        /// BedarfMenge 1, BedarfMaxMenge null and BedarfBemerkung "x" give "Bei Bedarf, Menge: 1,
        /// Bemerkung: x". The result is empty for any other planning type or a null descriptor.
        /// </summary>
        public string BedarfDescription
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                {
                    return "Bei Bedarf, Menge: 1, täglich Max.: 10, Bemerkung: Nur im extrem Situation";
                }
                else
                {
                    StringBuilder sb = new StringBuilder();
                    if (PlanDescriptor != null)
                    {
                        if (PlanDescriptor.PlaningType == PlaningTypeEnum.Bedarf)
                        {
                            sb.Append(DORRIVIKApplicationSource.Application.GetStringTranslation("PlaningTypeBedarfDescription1", "Bei Bedarf"));
                            if (PlanDescriptor.BedarfMenge.HasValue)
                            {
                                sb.Append(string.Format(DORRIVIKApplicationSource.Application.GetStringTranslation("PlaningTypeBedarfDescription2", ", Menge: {0}"), PlanDescriptor.BedarfMenge.Value));
                            }
                            if (PlanDescriptor.BedarfMaxMenge.HasValue)
                            {
                                sb.Append(string.Format(DORRIVIKApplicationSource.Application.GetStringTranslation("PlaningTypeBedarfDescription3", ", täglich Max.: {0}"), PlanDescriptor.BedarfMaxMenge.Value));
                            }
                            if (!string.IsNullOrEmpty(PlanDescriptor.BedarfBemerkung))
                            {
                                sb.Append(string.Format(DORRIVIKApplicationSource.Application.GetStringTranslation("PlaningTypeBedarfDescription4", ", Bemerkung: {0}"), PlanDescriptor.BedarfBemerkung));
                            }
                        }
                    }
                    return sb.ToString();
                }
            }
        }
        /// <summary>
        /// Same parts as BedarfDescription, without the leading "Bei Bedarf" and using different
        /// translation keys. When BedarfMenge is null the text starts with the next part's ", "
        /// separator, as in ", täglich Max.: 10".
        /// </summary>
        public string BedarfDescription2
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                {
                    return "Menge: 1, täglich Max.: 10, Nur im extrem Situation";
                }
                else
                {
                    StringBuilder sb = new StringBuilder();
                    if (PlanDescriptor != null)
                    {
                        if (PlanDescriptor.PlaningType == PlaningTypeEnum.Bedarf)
                        {
                         
                            if (PlanDescriptor.BedarfMenge.HasValue)
                            {
                                sb.Append(string.Format(DORRIVIKApplicationSource.Application.GetStringTranslation("PlaningTypeBedarfDescription22", "Menge: {0}"), PlanDescriptor.BedarfMenge.Value));
                            }
                            if (PlanDescriptor.BedarfMaxMenge.HasValue)
                            {
                                sb.Append(string.Format(DORRIVIKApplicationSource.Application.GetStringTranslation("PlaningTypeBedarfDescription23", ", täglich Max.: {0}"), PlanDescriptor.BedarfMaxMenge.Value));
                            }
                            if (!string.IsNullOrEmpty(PlanDescriptor.BedarfBemerkung))
                            {
                                sb.Append(string.Format(DORRIVIKApplicationSource.Application.GetStringTranslation("PlaningTypeBedarfDescription24", ", {0}"), PlanDescriptor.BedarfBemerkung));
                            }
                        }
                    }
                    return sb.ToString();
                }
            }
        }
        /// <summary>
        /// Readable text for an Intervall plan, made of up to four parts, each added only when its
        /// data is complete. With default texts, Intervall 20, a unit found in the IntervallEinheit
        /// lookup, a found shift with both times, Menge 1 and ZeitPunkt true give "Alle 20
        /// &lt;unit&gt;, &lt;shift&gt;: &lt;from&gt; - &lt;to&gt;, Menge: 1, Exactly".
        /// </summary>
        public string IntervallDescription
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                {
                    return "Alle 20 Minuten, Morgens: 9:00 - 12:00, Menge: 1, Zeitpt.";
                }
                else
                {
                    StringBuilder sb = new StringBuilder();
                    if (PlanDescriptor != null)
                    {
                        if (PlanDescriptor.PlaningType == PlaningTypeEnum.Intervall)
                        {
                            // The interval part needs Intervall, IntervallEinheitID and a matching
                            // lookup item. If any is missing, the first part that is added still
                            // begins with its own ", ".
                            if (PlanDescriptor.Intervall.HasValue)
                            {
                                if (PlanDescriptor.IntervallEinheitID.HasValue)
                                {
                                    {
                                        var x = DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.IntervallEinheit).FirstOrDefault(item => item.ID == PlanDescriptor.IntervallEinheitID.Value);
                                        if (x != null)
                                        {
                                            sb.Append(string.Format(DORRIVIKApplicationSource.Application.GetStringTranslation("PlaningTypeIntervallDescription1", "Alle {0} {1}"), PlanDescriptor.Intervall.Value, x.BO.Bezeichnung));
                                        }
                                    }
                                }
                            }
                            // The shift part needs a shift ID, both times and a matching
                            // SchichtCache entry. The times use the short time format t.
                            if (PlanDescriptor.IntervallSchichtID.HasValue)
                            {
                                if (PlanDescriptor.IntervallVon.HasValue)
                                {
                                    if (PlanDescriptor.IntervallBis.HasValue)
                                    {
                                        var x = DORRIVIKApplicationSource.Application.SchichtCache.FirstOrDefault(s => s.ID == PlanDescriptor.IntervallSchichtID.Value);
                                        if (x != null)
                                        {
                                            sb.Append(string.Format(DORRIVIKApplicationSource.Application.GetStringTranslation("PlaningTypeIntervallDescription2", ", {0}: {1:t} - {2:t}"), x.BO.Bezeichnung, PlanDescriptor.IntervallVon.Value, PlanDescriptor.IntervallBis.Value));
                                        }
                                    }
                                }
                            }
                            if (PlanDescriptor.IntervallMenge.HasValue)
                            {
                                sb.Append(string.Format(DORRIVIKApplicationSource.Application.GetStringTranslation("PlaningTypeIntervallDescription3", ", Menge: {0}"), PlanDescriptor.IntervallMenge.Value));
                            }
                            // A null IntervallZeitPunkt counts as false.
                            if (PlanDescriptor.IntervallZeitPunkt.GetValueOrDefault())
                            {
                                sb.Append(DORRIVIKApplicationSource.Application.GetStringTranslation("PlaningTypeIntervallDescription4", ", Exactly"));
                            }
                        }
                    }
                    return sb.ToString();
                }
            }
        }
        /// <summary>
        /// Lists the weekdays set in a Tabelle plan from Mo to So, each translated text trimmed and
        /// followed by a space. A trailing " - " is then shortened by two characters. Example with
        /// default texts and Mo and Mi set: "Mo - Mi - " becomes "Mo - Mi ". With So set, the text
        /// ends in "So ", which does not end in " - " and is left as is.
        /// </summary>
        public string TabelleDescription
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                {
                    return "Mo - Mi - Fr";
                }
                else
                {
                    StringBuilder sb = new StringBuilder();
                    if (PlanDescriptor != null)
                    {
                        if (PlanDescriptor.PlaningType == PlaningTypeEnum.Tabelle)
                        {
                            if (PlanDescriptor.TabelleMo.GetValueOrDefault())
                            {
                                sb.Append(DORRIVIKApplicationSource.Application.GetStringTranslation("PlaningTypeTabelleDescriptionMo", "Mo -").Trim());
                                sb.Append(" ");
                            }
                            if (PlanDescriptor.TabelleDi.GetValueOrDefault())
                            {
                                sb.Append(DORRIVIKApplicationSource.Application.GetStringTranslation("PlaningTypeTabelleDescriptionDi", "Di -").Trim());
                                sb.Append(" ");
                            }
                            if (PlanDescriptor.TabelleMi.GetValueOrDefault())
                            {
                                sb.Append(DORRIVIKApplicationSource.Application.GetStringTranslation("PlaningTypeTabelleDescriptionMi", "Mi -").Trim());
                                sb.Append(" ");
                            }
                            if (PlanDescriptor.TabelleDo.GetValueOrDefault())
                            {
                                sb.Append(DORRIVIKApplicationSource.Application.GetStringTranslation("PlaningTypeTabelleDescriptionDo", "Do -").Trim());
                                sb.Append(" ");
                            }
                            if (PlanDescriptor.TabelleFr.GetValueOrDefault())
                            {
                                sb.Append(DORRIVIKApplicationSource.Application.GetStringTranslation("PlaningTypeTabelleDescriptionFr", "Fr -").Trim());
                                sb.Append(" ");
                            }
                            if (PlanDescriptor.TabelleSa.GetValueOrDefault())
                            {
                                sb.Append(DORRIVIKApplicationSource.Application.GetStringTranslation("PlaningTypeTabelleDescriptionSa", "Sa -").Trim());
                                sb.Append(" ");
                            }
                            if (PlanDescriptor.TabelleSo.GetValueOrDefault())
                            {
                                sb.Append(DORRIVIKApplicationSource.Application.GetStringTranslation("PlaningTypeTabelleDescriptionSo", "So").Trim());
                                sb.Append(" ");
                            }
                        }
                    }
                    var x = sb.ToString();
                    // Only the dash and the space after it are removed; the space before the dash
                    // remains.
                    if (x.EndsWith(" - "))
                    {
                        x = x.Substring(0, x.Length - 2);
                    }
                    return x;

                }
            }
        }
        /// <summary>
        /// TabelleDescription with every '-' replaced by a space, so "Mo - Mi " becomes "Mo   Mi "
        /// with three spaces between the days.
        /// </summary>
        public string TabelleDescription2
        {
            get
            {
                return TabelleDescription.Replace('-', ' ');
            }
        }
        /// <summary>
        /// One row of the table that CustomDescription returns. It is either a header row with
        /// labels, or a shift row with the shift's name, its times and the amounts for eight
        /// consecutive days in Menge1 to Menge8.
        /// </summary>
        public class CustomDescriptionLine
        {
            public bool IsHeader { get; set; }
            /// <summary>
            /// For shift rows, the shift's SchichtVon in ticks. It stays 0 for header rows and for
            /// shifts not found in SchichtCache.
            /// </summary>
            public long SeqNr { get; set; }
            public string Zeitraum { get; set; }
            public string Von { get; set; }
            public string Bis { get; set; }
            /// <summary>
            /// CustomDescription sets Menge1 to Menge8 by name through reflection, so these
            /// properties must keep their exact names. A missing name makes GetRuntimeProperty
            /// return null, and the SetValue call then throws.
            /// </summary>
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
        /// Builds a day-by-shift grid of a Custom plan for the eight days starting today: a header
        /// row, then one row per shift found among the current entries. A new list is built on each
        /// read.
        /// </summary>
        public List<CustomDescriptionLine> CustomDescription
        {
            get
            {
                List<CustomDescriptionLine> result = new List<CustomDescriptionLine>();
                // Design mode returns a fixed sample grid with one header row and five shift rows.
                if (DORRIVIKApplicationSource.IsDesignMode)
                {
                    CustomDescriptionLine x;
                    x = new CustomDescriptionLine();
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
                    result.Add(x);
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
                    result.Add(x);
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
                    result.Add(x);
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
                    result.Add(x);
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
                    result.Add(x);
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
                    result.Add(x);
                    return result;
                }
                else
                {
                    if (PlanDescriptor != null)
                    {
                        // Any planning type other than Custom, or a null descriptor, gives an
                        // empty list without even a header row.
                        if (PlanDescriptor.PlaningType == PlaningTypeEnum.Custom)
                        {
                            // Today is read once here; the header labels and the day matching
                            // below both count from this value.
                            DateTimeOffset mindate = DateTimeOffset.Now;
                            CustomDescriptionLine colHead;
                            colHead = new CustomDescriptionLine();
                            colHead.IsHeader = true;
                            colHead.Zeitraum = DORRIVIKApplicationSource.Application.GetStringTranslation("PlaningTypeCustomDescriptionZeitraum", "Zeitraum");
                            colHead.Von = DORRIVIKApplicationSource.Application.GetStringTranslation("PlaningTypeCustomDescriptionVon", "Von");
                            colHead.Bis = DORRIVIKApplicationSource.Application.GetStringTranslation("PlaningTypeCustomDescriptionBis", "Bis");
                            for (int i = 0; i < 8; i++)
                            {
                                // Header labels show day and month without leading zeros, each
                                // followed by a dot. Column i is mindate plus i days.
                                colHead.GetType().GetRuntimeProperty("Menge" + (i + 1).ToString()).SetValue(colHead, string.Format("{0:d'.'M'.'}", mindate.AddDays(i).Date));
                            }
                            result.Add(colHead);
                            if (PlanDescriptor.CustomTabelle != null)
                            {
                                // Entries whose Von lies before the start of today are left out,
                                // while an entry from earlier today is kept. The query is deferred
                                // and runs again for the grouping and for each cell lookup below.
                                var relevantEntries = PlanDescriptor.CustomTabelle.Where(x => x.Von >= DateTimeOffset.Now.Date);
                                // One row per distinct SchichtID among the kept entries, in the
                                // order the shifts first appear. The rows are not sorted here;
                                // SeqNr carries each shift's start for that purpose.
                                foreach (var schichtgroup in relevantEntries.GroupBy(x => x.SchichtID))
                                {
                                    CustomDescriptionLine newLine = new CustomDescriptionLine();
                                    // A shift missing from SchichtCache still gets a row, with
                                    // empty name and times and SeqNr 0.
                                    var schicht = DORRIVIKApplicationSource.Application.SchichtCache.FirstOrDefault(x => x.ID == schichtgroup.Key);
                                    if(schicht != null)
                                    {
                                        newLine.SeqNr = schicht.BO.SchichtVon.Ticks;
                                        newLine.Zeitraum = schicht.BO.Bezeichnung;
                                        newLine.Von = string.Format("{0:hh':'mm}", schicht.BO.SchichtVon);
                                        newLine.Bis = string.Format("{0:hh':'mm}", schicht.BO.SchichtBis);
                                    }
                                    for(int i =0;i<8;i++)
                                    {
                                        string value = string.Empty;
                                        // Cell i takes the first entry of this shift whose Von
                                        // date equals mindate plus i days, so a second entry for
                                        // the same shift and day is not shown. Entries beyond the
                                        // eighth day pass the filter but fall into no column.
                                        var entry = relevantEntries.FirstOrDefault(x => x.SchichtID == schichtgroup.Key && x.Von.Date == mindate.AddDays(i).Date);
                                        if(entry!=null)
                                        {
                                            value = string.Format("{0}", entry.Menge);
                                        }
                                        newLine.GetType().GetRuntimeProperty("Menge" + (i + 1).ToString()).SetValue(newLine, value);
                                    }
                                    result.Add(newLine);
                                }
                            }
                        }
                    }
                    return result;
                }
            }
           
        }
        #region Pflegebericht

        /// <summary>
        /// Care report attached in the constructor, or null when none was given. The setter skips
        /// an assignment of the same value and otherwise raises a change for Pflegebericht.
        /// </summary>
        public PflegeberichtBO Pflegebericht
        {
            get
            {
                return this._pflegebericht;
            }
            set
            {
                if (this._pflegebericht == value)
                {
                    return;
                }
                this._pflegebericht = value;
                this.OnPropertyChanged(nameof(Pflegebericht));
            }
        } 
        #endregion
        /// <summary>
        /// The ReiterTypCache entry whose GlobalID equals BO.ReiterTypID, or null when none
        /// matches. In design mode a new sample object is built on each read.
        /// </summary>
        public ReiterTypBO ReiterTyp
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                {
                    return new ReiterTypBO(new ReiterTypDefBO()
                    {
                        Color = -4128769,
                        Bezeichnung = "Test Reiter",
                        Kuerzel = "TR"
                    });
                }
                else
                {
                    var x = DORRIVIKApplicationSource.Application.ReiterTypCache.FirstOrDefault(r => r.GlobalID == this.BO.ReiterTypID);
                    if (x != null)
                    {
                        return x;
                    }
                    else
                    {
                        return null;
                    }
                }
            }
        }
    }
}
