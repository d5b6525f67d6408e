/*
 * Wraps one appointment record (TerminDefBO) for editing and display. The BO holds the stored
 * values. This class adds split date and time properties, a caption, display strings resolved from
 * application caches, and a collection of resource wrappers. It also adds an optional series
 * wrapper; both are built in the constructor. Start and end edits go straight to the BO, and the
 * notification pairs re-announce the derived properties when BO properties change. Adding or
 * removing resources re-announces the three resource summaries.
 */
using Zendanix.Belmerel.Shared;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;

namespace DORRIVIK.Shared
{
    [DataContract]
    [DebuggerDisplay("{GetType()} {BO.SozDienstDatum} - {CreatedBy}")]
    public class TerminBO : BOEnhancer<TerminDefBO, int>
    {
        /// <summary>
        /// Stays null when the constructor gets no series definition; as a DataMember it is
        /// serialized together with the record.
        /// </summary>
        [DataMember]
        private TerminSerieBO _serie = null;
        /// <summary>
        /// Starts as an empty collection rather than null, so the constructor and the summary
        /// getters can add and enumerate without a null check.
        /// </summary>
        [DataMember]
        private ObservableCollection<TerminResourceBO> _resources = new ObservableCollection<TerminResourceBO>();

        /// <summary>
        /// Wraps each resource definition and the series definition in their own wrappers. Null
        /// resources leave the collection empty, and a null serie leaves Serie null. The change
        /// handler is attached only after the initial fill, so the constructor's own additions
        /// raise no summary notifications.
        /// </summary>
        public TerminBO(TerminDefBO origBO, System.Collections.Generic.IEnumerable<TerminResourceDefBO> resources, TerminSerieDefBO serie)
            : base(origBO)
        {
            if (resources != null)
                Resources.AddRange(resources.Select(x => { return new TerminResourceBO(x); }));
            if (serie != null)
                Serie = new TerminSerieBO(serie);

            Resources.CollectionChanged += Resources_CollectionChanged;
        }

        /// <summary>
        /// The three summary strings are computed from Resources on every read, so any add, remove
        /// or replace in the collection re-announces them. A change inside an existing resource
        /// does not reach this handler.
        /// </summary>
        void Resources_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged("MitarbeiterInfo"); OnPropertyChanged("FachPersonInfo"); OnPropertyChanged("RaumGeratInfo");
        }

        /// <summary>
        /// Extends the base table that pairs a BO property name with the wrapper properties derived
        /// from it. For example, a change of TerminVon re-announces the split date and time, FromTo
        /// and ItemCaption, because the caption is built from the start.
        /// </summary>
        protected override System.Collections.Generic.IDictionary<string, System.Collections.Generic.IList<string>> OnGetNotificationPairs()
        {
            var pairs = base.OnGetNotificationPairs();

            AddNotificationPair(pairs, "MandID", new[] { "MandID" });
            AddNotificationPair(pairs, "BewohnerID", new[] { "BewohnerID" });
            AddNotificationPair(pairs, "ReiterTypID", new[] { "ReiterTyp" });
            AddNotificationPair(pairs, "TerminVon", new[] { "TerminVonDate", "TerminVonTime", "FromTo", "ItemCaption" });
            AddNotificationPair(pairs, "TerminBis", new[] { "TerminBisDate", "TerminBisTime", "FromTo" });
            AddNotificationPair(pairs, "TerminKatID", new[] { "TerminKatName" });
            return pairs;
        }

        protected override string OnGenerateItemCaption()
        {
            // Built from the start only: the culture's abbreviated weekday (ddd), a space, then
            // the shared converter's text for TerminVon, with the UI language's two-letter code as
            // parameter.
            return string.Format("{0} {1}", this.BO.TerminVon.ToString("ddd"), _datetimeCnv.Convert(BO.TerminVon, null, System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName));
        }

        #region SmartEdit properties
        /// <summary>
        /// Static, so a single converter instance serves every appointment.
        /// </summary>
        private static DateTimeConverter _datetimeCnv = new DateTimeConverter();

        public int BewohnerID
        {
            get { return BO.BewohnerID; }
            set { BO.BewohnerID = value; }
        }

        /// <summary>
        /// Moving the start shifts the end by the same amount, which keeps the duration. Example:
        /// 10:00–11:30 with the start set to 14:00 gives a delta of +4 h, so the end becomes 15:30.
        /// The old start must be read before the assignment for the delta to be computed.
        /// </summary>
        public DateTimeOffset TerminVon
        {
            get { return BO.TerminVon; }
            set
            {
                DateTimeOffset beforeVon = BO.TerminVon;
                BO.TerminVon = value;
                BO.TerminBis = BO.TerminBis.Add((BO.TerminVon - beforeVon));
            }
        }

        /// <summary>
        /// Replaces only the local time of day of the start and keeps its date. The end then shifts
        /// by the resulting delta, as in the TerminVon setter.
        /// </summary>
        public TimeSpan TerminVonTime
        {
            get { return BO.TerminVon.ExtractLocalTime(); }
            set
            {
                DateTimeOffset beforeVon = BO.TerminVon;
                BO.TerminVon = BO.TerminVon.SetLocalTime(value);
                BO.TerminBis = BO.TerminBis.Add((BO.TerminVon - beforeVon));
            }
        }

        /// <summary>
        /// The getter returns the local date part of the start. The setter replaces that date and
        /// keeps the time, and the end moves by the same delta, so a two-hour appointment moved to
        /// the next day stays two hours long.
        /// </summary>
        public DateTimeOffset TerminVonDate
        {
            get { return (DateTimeOffset)BO.TerminVon.ExtractLocalDate(); }
            set
            {
                DateTimeOffset beforeVon = BO.TerminVon;
                BO.TerminVon = BO.TerminVon.SetLocalDate(value);
                BO.TerminBis = BO.TerminBis.Add((BO.TerminVon - beforeVon));
            }
        }

        /// <summary>
        /// Unlike the start setter, setting the end never shifts the start, except to keep start ≤
        /// end. If the new end is earlier than the start, the start is pulled to it and the
        /// duration becomes zero. Example: start 10:00 and end set to 09:00 make both 09:00.
        /// </summary>
        public DateTimeOffset TerminBis
        {
            get { return BO.TerminBis; }
            set
            {
                BO.TerminBis = value;
                if (BO.TerminVon > BO.TerminBis)
                    BO.TerminVon = BO.TerminBis;
            }
        }

        /// <summary>
        /// Changes the end's local time and keeps its date, with the same clamp of the start.
        /// </summary>
        public TimeSpan TerminBisTime
        {
            get { return BO.TerminBis.ExtractLocalTime(); }
            set
            {
                BO.TerminBis = BO.TerminBis.SetLocalTime(value);
                if (BO.TerminVon > BO.TerminBis)
                    BO.TerminVon = BO.TerminBis;
            }
        }

        /// <summary>
        /// Changes the end's local date and keeps its time, with the same clamp of the start.
        /// </summary>
        public DateTimeOffset TerminBisDate
        {
            get { return (DateTimeOffset)BO.TerminBis.ExtractLocalDate(); }
            set
            {
                BO.TerminBis = BO.TerminBis.SetLocalDate(value);
                if (BO.TerminVon > BO.TerminBis)
                    BO.TerminVon = BO.TerminBis;
            }
        }

        /// <summary>
        /// Shows both ends in local time using the current culture's general format (G), joined by
        /// " - ". In the designer a fixed sample is returned instead.
        /// </summary>
        public string FromTo
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                    return "1.5.2015 - 15.5.2015";
                var sb = new System.Text.StringBuilder();
                sb.Append(String.Format("{0:G} - ", TerminVon.LocalDateTime));
                sb.Append(String.Format("{0:G}", BO.TerminBis.LocalDateTime));
                return sb.ToString();
            }
        }

        /// <summary>
        /// Like FromTo but hours and minutes only, in 24-hour HH:mm form, e.g. "09:00 - 10:30". The
        /// date is dropped.
        /// </summary>
        public string FromToTime
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                    return "1.5.2015 - 15.5.2015";
                var sb = new System.Text.StringBuilder();
                sb.Append(String.Format("{0} - ", TerminVon.LocalDateTime.ToString("HH:mm")));
                sb.Append(String.Format("{0}", BO.TerminBis.LocalDateTime.ToString("HH:mm")));
                return sb.ToString();
            }
        }

        public string TerminKatName
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                    return "TerminKatName";
                // A null TerminkatID matches no lookup item, so the result is an empty string, as
                // it is for an ID missing from the cache.
                var lkp = DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.TerminKat).FirstOrDefault(x => x.ID == BO.TerminkatID);
                if (lkp != null)
                    return lkp.BO.Bezeichnung;
                return string.Empty;
            }
        }

        /// <summary>
        /// Joins the names of the resources that have a MitarbeiterID, each followed by ", ", then
        /// trims commas and spaces from both ends. Example: names A and B give "A, B, " and then
        /// "A, B". No matching resources give an empty string.
        /// </summary>
        public string MitarbeiterInfo
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                    return "M1, M2, M3, ...";
                var result = new StringBuilder();
                foreach (var it in Resources.Where(x => x.BO.MitarbeiterID.HasValue))
                    result.Append(string.Format("{0}, ", it.MitarbeiterName));
                return result.ToString().Trim(',', ' ');
            }
        }

        /// <summary>
        /// Joins the same way over resources with a FachPersonID. Each FachPersonName ends in a
        /// space, so inner entries show a space before their comma; the trim removes only the last
        /// one.
        /// </summary>
        public string FachPersonInfo
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                    return "F1, F2, F3, ...";
                var result = new StringBuilder();
                foreach (var it in Resources.Where(x => x.BO.FachPersonID.HasValue))
                    result.Append(string.Format("{0}, ", it.FachPersonName));
                return result.ToString().Trim(',', ' ');
            }
        }

        /// <summary>
        /// Joins the same way over resources with a RaumGeratID.
        /// </summary>
        public string RaumGeratInfo
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                    return "R1, R2, R3, ...";
                var result = new StringBuilder();
                foreach (var it in Resources.Where(x => x.BO.RaumGeratID.HasValue))
                    result.Append(string.Format("{0}, ", it.RaumGeratName));
                return result.ToString().Trim(',', ' ');
            }
        }

        public ReiterTypBO ReiterTyp
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                    return new ReiterTypBO(new ReiterTypDefBO() { Kuerzel = "TR", Color = -4128769, Bezeichnung = "Test Reiter" });
                // Matches ReiterTypID against GlobalID in ReiterTypCache. A null ID or an unknown
                // ID matches nothing and yields null.
                var result = DORRIVIKApplicationSource.Application.ReiterTypCache.FirstOrDefault(x => x.GlobalID == BO.ReiterTypID);
                if (result != null)
                    return result;
                return null;
            }
        }

        public ObservableCollection<TerminResourceBO> Resources
        {
            get { return _resources; }
            // Protected. Assigning the same instance again skips the notification.
            protected set
            {
                if (Resources == value)
                    return;
                _resources = value;
                OnPropertyChanged("Resources");
            }
        }

        public TerminSerieBO Serie
        {
            get { return _serie; }
            // Raises Serie only when a different instance is assigned; null is accepted.
            set
            {
                if (Serie == value)
                    return;
                _serie = value;
                OnPropertyChanged("Serie");
            }
        }

        #endregion
    }
}
