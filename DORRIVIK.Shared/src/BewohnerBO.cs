/*
 * Wraps a resident record (BewohnerDefBO) and turns its foreign-key IDs into display text by
 * looking each one up in application-wide caches. In design mode every text property returns a
 * fixed sample string instead. The notification pairs link each raw BO property to the wrapper
 * property whose text depends on it. Observation periods are fetched from the core backend on the
 * first read of Beobachtungs, under a per-instance lock, and kept for later reads.
 * ActiveBeobachtung and BeobachtungInfo both read that list.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.Backend;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System.Runtime.Serialization;
using System.Linq.Expressions;
using System.Text;

namespace DORRIVIK.Shared
{
    [DataContract]
    [DebuggerDisplay("{GetType()} {BO.Vorname} {BO.Nachname}")]
    public class BewohnerBO : BOEnhancer<BewohnerDefBO, int>
    {
        #region Members
        /// <summary>
        /// Static and shared by every instance; it is passed to LockHelper.GetOrCreateLock together
        /// with the instance's own lock field.
        /// </summary>
        private static object _lockForLocks = new object();
        /// <summary>
        /// Stays null until Beobachtungs loads it successfully. After a failed fetch it is still
        /// null, so the next read calls the backend again.
        /// </summary>
        [DataMember]
        private List<BewohnerBeobachtungBO> _beobachtungs;
        [DataMember]
        private object _beobachtungs_lock;
        
        /// <summary>
        /// Static, so the translation is fetched once for the type rather than once per resident.
        /// BeobachtungInfo uses it as the label at the start of its text.
        /// </summary>
        private static string _beobachtungmsg = DORRIVIKApplicationSource.Application.GetStringTranslation("BewohnerBO_Beobachtung", "Beobachtungsphase");
        #endregion

        #region Constructor
        public BewohnerBO(BewohnerDefBO origBO)
            : base(origBO)
        {

        }
        #endregion

        /// <summary>
        /// Adds to the base pairs. Each entry maps a BO property name to the wrapper properties
        /// derived from it. For example, a change to BO.HausID is paired with HausName.
        /// </summary>
        protected override IDictionary<string, IList<string>> OnGetNotificationPairs()
        {
            IDictionary<string, IList<string>> pairs = base.OnGetNotificationPairs();

            AddNotificationPair(pairs, nameof(BO.Geburtsdatum), new List<string>() { nameof(IsBirthday) });
            AddNotificationPair(pairs, nameof(BO.HausID), new List<string>() { nameof(HausName) });
            AddNotificationPair(pairs, nameof(BO.StationID), new List<string>() { nameof(StationName) });
            AddNotificationPair(pairs, nameof(BO.AnredeID), new List<string>() { nameof(Anrede) });
            AddNotificationPair(pairs, nameof(BO.Status), new List<string>() { nameof(Status) });
            AddNotificationPair(pairs, nameof(BO.StaatsangeID), new List<string>() { nameof(Staatsange) });
            AddNotificationPair(pairs, nameof(BO.ZivilstandID), new List<string>() { nameof(Zivilstand) });
            AddNotificationPair(pairs, nameof(BO.GeschlechtID), new List<string>() { nameof(Geschlecht) });
            AddNotificationPair(pairs, nameof(BO.PflegestufeID), new List<string>() { nameof(Pflegestufe) });
            return pairs;
        }

        public bool IsBirthday
        {
            get
            {
                // Without a birth date there is no birthday to test.
                if (!BO.Geburtsdatum.HasValue)
                    return false;

                DateTimeOffset today = DateTimeOffset.Now.ToUniversalTime();
                DateTimeOffset birthd = BO.Geburtsdatum.Value.ToUniversalTime();

                // Moves the birth instant into the current year by adding the year difference.
                // AddYears turns 29 Feb into 28 Feb in a non-leap year.
                birthd = birthd.AddYears(today.Year - birthd.Year);
                TimeSpan s = today - birthd;

                // True only during the 24 hours (1440 minutes) that start at the birth instant in
                // UTC, not the local calendar day. Example: born 1940-03-05 00:00 UTC and now is
                // 2024-03-05 10:00 UTC gives 600 minutes, so true. At 2024-03-04 23:00 UTC the
                // difference is negative, so false.
                return s.TotalMinutes > 0 && s.TotalMinutes < 1440;
            }
        }

        public string HausName
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                {
                    return "Haus1";
                }
                // The first cached house with a matching ID supplies the name. If none matches,
                // the result is an empty string rather than null. The other lookup properties
                // below follow the same pattern.
                HausBO found = DORRIVIKApplicationSource.Application.HausCache.FirstOrDefault(x => x.ID == BO.HausID);
                if (found != null)
                    return found.BO.Name;

                return string.Empty;
            }
        }

        public string StationName
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                {
                    return "Station1";
                }
                StationBO found = DORRIVIKApplicationSource.Application.StationCache.FirstOrDefault(x => x.ID == BO.StationID);
                if (found != null)
                    return found.BO.Name;

                return string.Empty;
            }
        }

        public string Anrede
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                {
                    return "Herr";
                }
                // Lookup items are cached per LookUpTypeEnum, so the ID is matched only among
                // salutation entries.
                LookUpItemBO found = DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Anrede).FirstOrDefault(x => x.ID == BO.AnredeID);
                if (found != null)
                    return found.BO.Bezeichnung;

                return string.Empty;
            }
        }

        public string Konfession
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                {
                    return "Evangelisch";
                }
                LookUpItemBO found = DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Konfession).FirstOrDefault(x => x.ID == BO.KonfessionID);
                if (found != null)
                    return found.BO.Bezeichnung;

                return string.Empty;
            }
        }

        public string Status
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                {
                    return "Anwesend";
                }
                // BO.Status holds a lookup ID. This wrapper property of the same name returns that
                // ID's text, which is why the notification pair for Status maps the name to
                // itself.
                LookUpItemBO found = DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.BewohnerStatus).FirstOrDefault(x => x.ID == BO.Status);
                if (found != null)
                    return found.BO.Bezeichnung;

                return string.Empty;
            }
        }

        public string Staatsange
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                {
                    return "Switzerland";
                }
                LookUpItemBO found = DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Land).FirstOrDefault(x => x.ID == BO.StaatsangeID);
                if (found != null)
                    return found.BO.Bezeichnung;

                return string.Empty;
            }
        }

        public string Zivilstand
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                {
                    return "Verheiratet";
                }
                LookUpItemBO found = DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.ZivilStand).FirstOrDefault(x => x.ID == BO.ZivilstandID);
                if (found != null)
                    return found.BO.Bezeichnung;

                return string.Empty;
            }
        }

        public string Geschlecht
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                {
                    return "Weiblich";
                }
                LookUpItemBO found = DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Geschlecht).FirstOrDefault(x => x.ID == BO.GeschlechtID);
                if (found != null)
                    return found.BO.Bezeichnung;

                return string.Empty;
            }
        }

        public string Pflegestufe
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                {
                    return "BESA 8";
                }
                PflegeStufeBO found = DORRIVIKApplicationSource.Application.PflegeStufeCache.FirstOrDefault(x => x.ID == BO.PflegestufeID);
                if (found != null)
                    return found.BO.Bezeichnung;

                return string.Empty;
            }
        }

        public string ModifiedBy
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                {
                    return "Mitarbeiter2";
                }
                // BO.ModifiedBy is a user ID; the result is that user's Kuerzel from the user
                // cache.
                UserBO found = DORRIVIKApplicationSource.Application.UserCache.FirstOrDefault(x => x.ID == BO.ModifiedBy);
                if (found != null)
                    return found.BO.Kuerzel;

                return string.Empty;
            }
        }

        public string Rechtsstatus
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                {
                    return "Weiblich";
                }
                LookUpItemBO found = DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Rechtsstatus).FirstOrDefault(x => x.ID == BO.RechtsstatusID);
                if (found != null)
                    return found.BO.Bezeichnung;

                return string.Empty;
            }
        }

        public BewohnerBeobachtungBO ActiveBeobachtung
        {
            get
            {
                // Reading Beobachtungs may trigger the backend fetch. Both ends of the range are
                // inclusive, and the first matching period wins. The result is null when the list
                // could not be loaded or when no period covers the current moment.
                return Beobachtungs?.FirstOrDefault(x => x.VonDate <= DateTimeOffset.Now && DateTimeOffset.Now <= x.BisDate);
            }
        }

        public string MedikamentAllergieInfo
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                {
                    return "Medikamentenallergie: 444555";
                }
                // With no allergy text the property yields an empty string, not a bare label.
                if (string.IsNullOrEmpty(BO.MedikamentenAllergie))
                    return string.Empty;
                string allergie = DORRIVIKApplicationSource.Application.GetStringTranslation("BewohnerBO_Medikamentenallergie", "Medikamentenallergie");
                var removeLinebreaksConverter = new RemoveLinebreaksConverter();
                // Line breaks are removed so the text fits on one line. The converter gets null
                // for its second and third arguments.
                string afterConvert = removeLinebreaksConverter.Convert(BO.MedikamentenAllergie, null, null);

                return string.Format("{0}: {1}", allergie, afterConvert);
            }
        }

        public string BeobachtungInfo
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                {
                    return "Beobachtungsphase: 27.02.2017 bis 03.03.2017 RAI-Beobachtung";
                }

                // All text is built from the period that is active now. With none active the
                // result is empty.
                BewohnerBeobachtungBO beob = ActiveBeobachtung;
                if (beob == null)
                    return string.Empty;

                StringBuilder info = new StringBuilder();

                // The dates are converted to local time and formatted as short dates in the
                // current culture, so the output depends on the machine's culture.
                string von = string.Format("{0:d}", beob.VonDate.LocalDateTime);
                string bis = string.Format("{0:d}", beob.BisDate.LocalDateTime);

                // If the observation type ID has no entry in the Beobachtungstyp cache, typ stays
                // empty and the text ends with a trailing space.
                string typ = string.Empty;
                LookUpItemBO found = DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Beobachtungstyp).FirstOrDefault(x => x.ID == beob.BO.BeobachtungTypID);
                if (found != null)
                    typ = found.BO.Bezeichnung;

                // Result shape: "<label>: <von> - <bis> <typ>".
                info.Append(string.Format("{0}: {1} - {2} {3}", _beobachtungmsg, von, bis, typ));

                return info.ToString();
            }
        }

        public List<BewohnerBeobachtungBO> Beobachtungs
        {
            get
            {
                // The lock makes concurrent first reads on the same instance wait for each other,
                // so the list is loaded only once. Callers get the cached list itself and use it
                // outside the lock.
                lock (LockHelper.GetOrCreateLock(ref _beobachtungs_lock, _lockForLocks))
                {
                    if (_beobachtungs == null)
                    {
                        // Loads observations for the current account and mandant, filtered by this
                        // resident's ID, passing true as the last argument. The call goes through
                        // BelmerelTask.Sync and returns a ServiceResponse.
                        ServiceResponse<List<BewohnerBeobachtungBO>> response = BelmerelTask.Sync(() => DORRIVIKApplicationSource.Application.CoreBackend.GetBewohnerBeobachtungs(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, BO.ID, true), null);
                        if (!response.HasError)
                        {
                            // Stored only on success. A null payload leaves the field null, so the
                            // next read fetches again.
                            _beobachtungs = response.Payload;
                        }
                        else
                            return null;
                    }
                    // On later reads the list is returned without contacting the backend, so
                    // changes made on the server after the first load are not seen here.
                    return _beobachtungs;
                }
            }
        }
    }
}
