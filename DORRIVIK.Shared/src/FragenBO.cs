/*
 * Wraps a FragenDefBO as the view-facing object for a question, adding split date and time
 * properties, display strings and lookups of related objects. Most properties read and write
 * straight through to the wrapped BO. Erledigt, FachPersonName, ReiterTyp and Bewohner resolve
 * stored IDs through the application's user, specialist and tab-type caches or through the core
 * backend. OnGetNotificationPairs links each BO property name to the wrapper properties derived
 * from it, so that one change on the BO is also reported under those names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Zendanix.Belmerel.Shared;
using System.Diagnostics;
using DORRIVIK.Shared.Backend;
using DORRIVIK.Shared.Backend.RR.V1_Level1;
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace DORRIVIK.Shared
{
    /// <summary>
    /// Automatisch generierte BO Klasse
    /// </summary>
    [DataContract()]
    [DebuggerDisplay("{GetType()} {BO.KontaktDatum} - {CreatedBy} - {BO.Fragen}")]
    public class FragenBO : BOEnhancer<FragenDefBO, Int32>
    {
        /// <summary>
        /// The field starts out null and the setter returns early on an equal value, so passing a
        /// null pb raises no notification. Only a non-null pb produces a PflegeberichtBO and a
        /// PropertyChanged for Pflegebericht.
        /// </summary>
        public FragenBO (FragenDefBO origBO, PflegeberichtDefBO pb)
            : base (origBO)
        {
            if (pb != null)
                this.Pflegebericht = new PflegeberichtBO (pb);
            else
                this.Pflegebericht = null;
        }

        #region Notification
        /// <summary>
        /// Stellt die Zuordnung der Property Namen der BO und der ViewModel sicher.
        /// </summary>
        /// <returns></returns>
        protected override IDictionary<string, IList<string>> OnGetNotificationPairs ()
        {
            // Starts from the base class pairs and adds one entry per BO property. For example, a
            // change of KontaktDatum on the BO is announced as KontaktDate and KontaktTime. A
            // change of ErledigtDatum is announced as ErledigtDate and ErledigtTime, and also as
            // the display string Erledigt.
            var pairs = base.OnGetNotificationPairs ();
            AddNotificationPair (pairs, "MandID", new List<string> () { "MandID" });
            AddNotificationPair (pairs, "BewohnerID", new List<string> () { "BewohnerID" });
            AddNotificationPair (pairs, "ReiterTypID", new List<string> () { "ReiterTyp" });
            AddNotificationPair (pairs, "KontaktDatum", new List<string> () { "KontaktDate", "KontaktTime" });
            AddNotificationPair (pairs, "FragenDatum", new List<string> () { "FragenDate", "FragenTime" });
            AddNotificationPair (pairs, "ErledigtDatum", new List<string> () { "ErledigtDate", "ErledigtTime", "Erledigt" });
            return pairs;
        }

        #endregion

        #region Extensions
        
        public Int32 BewohnerID
        {
            get { return BO.BewohnerID; }
            set { BO.BewohnerID = value; }
        }

        public DateTimeOffset KontaktDatum
        {
            get { return BO.KontaktDatum; }
            set { BO.KontaktDatum = value; }
        }

        public TimeSpan KontaktTime
        {
            // Reads the local time-of-day part of KontaktDatum. The setter rebuilds KontaktDatum
            // with the new time through SetLocalTime.
            get { return BO.KontaktDatum.ExtractLocalTime (); }
            set { BO.KontaktDatum = BO.KontaktDatum.SetLocalTime (value); }
        }

        public DateTimeOffset KontaktDate
        {
            // Reads the local date part, cast back to DateTimeOffset. The setter replaces only the
            // date through SetLocalDate.
            get { return (DateTimeOffset) BO.KontaktDatum.ExtractLocalDate (); }
            set { BO.KontaktDatum = BO.KontaktDatum.SetLocalDate (value); }
        }

        public DateTimeOffset? FragenDatum
        {
            get { return BO.FragenDatum; }
            set { BO.FragenDatum = value; }
        }

        public DateTimeOffset? FragenDate
        {
            // Applies the same date and time split to the nullable FragenDatum.
            get { return BO.FragenDatum.ExtractLocalDate (); }
            set { BO.FragenDatum = BO.FragenDatum.SetLocalDate (value); }
        }

        public TimeSpan? FragenTime
        {
            get { return BO.FragenDatum.ExtractLocalTime (); }
            set { BO.FragenDatum = BO.FragenDatum.SetLocalTime (value); }
        }

        public DateTimeOffset? ErledigtDate
        {
            // Applies the same split to ErledigtDatum, which Erledigt and IsAnswered also read.
            get { return BO.ErledigtDatum.ExtractLocalDate (); }
            set { BO.ErledigtDatum = BO.ErledigtDatum.SetLocalDate (value); }
        }

        public TimeSpan? ErledigtTime
        {
            get { return BO.ErledigtDatum.ExtractLocalTime (); }
            set { BO.ErledigtDatum = BO.ErledigtDatum.SetLocalTime (value); }
        }

        /// <summary>
        /// Gibt an was zuletzt in dem Pflegebericht erledigt wurde
        /// </summary>
        public String Erledigt
        {

            get
            {

                // In design mode this returns a fixed string and reads neither ErledigtDatum nor
                // the user cache.
                if (DORRIVIKApplicationSource.IsDesignMode)
                    return "31.12.2015 12:00 - MMU";

                // Without ErledigtDatum the result is empty. Otherwise it is the local date in
                // short date format ("d"), without a time. " - " and the user's Kuerzel are
                // appended only when ErledigtMitarbeiterID is set and UserCache contains that
                // user, so an unknown user yields the date alone.
                if (BO.ErledigtDatum.HasValue)
                {
                    System.Text.StringBuilder rstr = new StringBuilder ();
                    rstr.Append (string.Format ("{0:d}", BO.ErledigtDatum.Value.LocalDateTime));
                    if (BO.ErledigtMitarbeiterID.HasValue)
                    {
                        UserBO owner = DORRIVIKApplicationSource.Application.UserCache.FirstOrDefault (x => x.ID == BO.ErledigtMitarbeiterID.Value);
                        if (owner != null)
                        {
                            rstr.Append (" - ");
                            rstr.Append (owner.BO.Kuerzel);
                        }
                    }
                    return rstr.ToString ();
                }
                else
                    return string.Empty;
            }
        }
       
        public Boolean IsAnswered
        {
            get
            {
                // A question counts as answered exactly when ErledigtDatum is set, whatever
                // Antwort holds.
                return BO.ErledigtDatum.HasValue;
            }
        }

        /// <summary>
        /// Gibt den Namen der Fach person des zugehörigen Pflegeberichts zurück
        /// </summary>
        public string FachPersonName
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                    return "Dr. Muster";

                // Returns an empty string when FachpersonID is null or the cache lookup leaves
                // fachPerson null. Otherwise each null part is replaced by an empty string, and
                // Name and Vorname are each followed by one space, so "Muster" and "Max" give
                // "Muster Max ".
                if (BO.FachpersonID.HasValue)
                {
                    FachPersonBO fachPerson;
                    DORRIVIKApplicationSource.Application.FachPersonCache.TryGetData (BO.FachpersonID.Value, out fachPerson);
                    if (fachPerson != null)
                    {
                        return string.Format ("{0} {1} ", fachPerson.BO.Name ?? string.Empty, fachPerson.BO.Vorname ?? string.Empty);
                    }
                    else
                        return string.Empty;
                }
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// One object shared by all instances, passed to LockHelper when the per-instance lock is
        /// obtained.
        /// </summary>
        private static object _lockForLocks = new object ();

        /// <summary>
        /// Holds the cached resident. As a DataMember it is serialized with the object, so a
        /// deserialized instance that already holds it does not call the backend again.
        /// </summary>
        [DataMember]
        private BewohnerBO _bewohner;

        [DataMember]
        private object _bewohner_lock;

        public BewohnerBO Bewohner
        {
            get
            {
                // Loading inside the lock means that concurrent readers of one instance wait for
                // the first backend call and then read its result, instead of each calling the
                // backend.
                lock (LockHelper.GetOrCreateLock (ref _bewohner_lock, _lockForLocks))
                {
                    if (_bewohner == null)
                    {
                        // Requests the resident for BO.BewohnerID through BelmerelTask.Sync and
                        // keeps only the Payload. If the Payload is null, _bewohner stays null and
                        // the next access calls the backend again.
                        _bewohner = BelmerelTask.Sync<ServiceResponse<BewohnerBO>> (
                            () => DORRIVIKApplicationSource.Application.CoreBackend.GetBewohner (DORRIVIKApplicationSource.Application.CurrentAccount, BO.BewohnerID),
                            null).Payload;
                    }
                    return _bewohner;
                }
            }
        }


        public ReiterTypBO ReiterTyp
        {
            get
            {
                // In design mode every call builds a new ReiterTypBO and never touches
                // ReiterTypCache.
                if (DORRIVIKApplicationSource.IsDesignMode)
                {
                    return new ReiterTypBO (new ReiterTypDefBO () { Kuerzel = "TR", Color = -4128769, Bezeichnung = "Test Reiter" });
                }

                // Returns the cached tab type whose GlobalID matches BO.ReiterTypID, or null when
                // none matches.
                var fz = DORRIVIKApplicationSource.Application.ReiterTypCache.FirstOrDefault (x => x.GlobalID == BO.ReiterTypID);
                if (fz != null)
                    return fz;
                else
                    return null;
            }
        }

        [DataMember]
        private PflegeberichtBO _pflegebericht;

        public PflegeberichtBO Pflegebericht
        {
            get { return _pflegebericht; }
            set
            {
                // Assigning the object already held skips both the assignment and the
                // notification.
                if (_pflegebericht == value)
                    return;

                _pflegebericht = value;
                OnPropertyChanged ("Pflegebericht");
            }
        }

        /// <summary>
        /// Kept on the wrapper alone, not on the wrapped FragenDefBO. Being a DataMember, it is
        /// still serialized with the object.
        /// </summary>
        [DataMember]
        private Boolean _answerEnabled;

        public Boolean AnswerEnabled
        {
            get { return _answerEnabled; }
            set
            {
                if (AnswerEnabled == value)
                    return;

                _answerEnabled = value;
                OnPropertyChanged ("AnswerEnabled");
            }
        }
#endregion

    }
}
