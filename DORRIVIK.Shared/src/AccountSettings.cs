/*
 * Reads account settings from the backend once, caches them, and returns typed values with fixed
 * keys and defaults. GetSettings loads the list under _settings_lock only when a current account
 * exists, and then subscribes to two broadcast events. LocalBOChanged merges changed SettingsBO
 * objects into cached entries with the same GlobalID, while LocalBOListChanged drops the cache so
 * that the next read reloads it. GetSettingValue picks a matching entry, preferring one for the
 * current mandant over a global one, and parses its Value into T. Most properties wrap that
 * lookup; EDKM_LastDBResetWarning also writes back through the backend, and Dispose unsubscribes
 * and clears the cache.
 */
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DORRIVIK.Shared
{
    public class AccountSettings : IDisposable
    {
        /// <summary>
        /// Serializes the lazy load, the in-place merges from change events and the cache resets,
        /// so none of them sees the list half-replaced.
        /// </summary>
        protected object _settings_lock = new object();
        /// <summary>
        /// Null means either not loaded yet or invalidated; the next GetSettings call loads it
        /// again.
        /// </summary>
        protected List<SettingsBO> _settings;

        /// <summary>
        /// With no current account the list stays null and every typed getter falls back to its
        /// default value. Handlers are subscribed only inside the load branch, so they are
        /// registered when a load actually happens and not on every call.
        /// </summary>
        protected List<SettingsBO> GetSettings()
        {
            lock (_settings_lock)
            {
                if (_settings == null)
                {
                    if (EDKMApplicationSource.Application.CurrentAccount != null)
                    {
                        // The Payload of the backend result becomes the cache; if it is null, the
                        // next call tries the load again.
                        _settings = EDKMApplicationSource.Application.CoreBackend.GetSettingsList(EDKMApplicationSource.Application.CurrentAccount).Payload;
                        EventBroadcaster.Current.SubscribeEvent<LocalBOChangedEventArgs>(LocalBOChanged);
                        EventBroadcaster.Current.SubscribeEvent<LocalBOListChangedEventArgs>(LocalBOListChanged);
                    }
                }

                // Returns the cached list object itself rather than a copy, so entries merged
                // later are visible through references already handed out.
                return _settings;
            }
        }

        /// <summary>
        /// Removes both handlers and the cache; a later GetSettings call would load and subscribe
        /// again.
        /// </summary>
        public void Dispose()
        {
            lock (_settings_lock)
            {
                EventBroadcaster.Current.UnsubscribeEvent<LocalBOChangedEventArgs>(LocalBOChanged);
                EventBroadcaster.Current.UnsubscribeEvent<LocalBOListChangedEventArgs>(LocalBOListChanged);
                _settings = null;
            }
        }

        /// <summary>
        /// Patches cached entries in place, matched by GlobalID. Changed settings not already in
        /// the cache are ignored here; they appear after the next full load.
        /// </summary>
        void LocalBOChanged(Type t, BroadcastEventArgs args)
        {
            // The broadcaster passes the event type, and only LocalBOChangedEventArgs is handled
            // here.
            if (t == typeof(LocalBOChangedEventArgs))
            {
                var updatedsettings = (args as LocalBOChangedEventArgs).ChangedBOs.Where(x => x is SettingsBO).Cast<SettingsBO>();

                foreach (var updatedsetting in updatedsettings)
                {
                    // The lock is taken once per item, so if the cache is cleared between items
                    // the remaining ones are skipped by the null check.
                    lock (_settings_lock)
                    {
                        if (_settings != null)
                        {
                            var oldsetting = _settings.FirstOrDefault(x => x.GlobalID == updatedsetting.GlobalID);
                            if (oldsetting != null)
                            {
                                // Merging into the existing BO keeps the same SettingsBO objects
                                // in the list instead of swapping them.
                                oldsetting.BO.Merge(updatedsetting.BO);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Additions or removals of SettingsBO are not patched; the whole cache is discarded and
        /// reloaded from the backend on the next read.
        /// </summary>
        void LocalBOListChanged(Type t, BroadcastEventArgs args)
        {
            if (t == typeof(LocalBOListChangedEventArgs) && (args as LocalBOListChangedEventArgs).BOType == typeof(SettingsBO))
            {
                lock (_settings_lock)
                {
                    _settings = null;
                }
            }
        }

        /// <summary>
        /// A null or empty domain, group or attribute acts as a wildcard. For example, domain
        /// "MOBILE" with an empty group and attribute "timeout" matches the first entry with that
        /// domain and attribute in any group. The result is the default when there are no settings,
        /// no matching entry, an unparsable value, or a T other than int, decimal, double, bool,
        /// their nullable forms, or string.
        /// </summary>
        private T GetSettingValue<T>(string domain, string group, string attribute, T defaultvalue)
        {
            var settings = GetSettings();

            if (settings != null)
            {
                SettingsBO settingbo;

                // With a current mandant, an entry whose MandID equals the mandant's MandID wins
                // over a global entry that has an empty MandID.
                if (EDKMApplicationSource.Application.CurrentMandant != null)
                {
                    settingbo =
                        settings.FirstOrDefault(x =>
                                    x.BO.MandID == EDKMApplicationSource.Application.CurrentMandant.BO.MandID &&
                                    (x.BO.Domain == domain || string.IsNullOrEmpty(domain)) &&
                                    (x.BO.Group == group || string.IsNullOrEmpty(group)) &&
                                    (x.BO.Attribute == attribute || string.IsNullOrEmpty(attribute)));

                    // Falls back to the global entry when no entry exists for this mandant.
                    if (settingbo == null)
                    {
                        settingbo =
                             settings.FirstOrDefault(x =>
                                        string.IsNullOrEmpty(x.BO.MandID) &&
                                         (x.BO.Domain == domain || string.IsNullOrEmpty(domain)) &&
                                         (x.BO.Group == group || string.IsNullOrEmpty(group)) &&
                                         (x.BO.Attribute == attribute || string.IsNullOrEmpty(attribute)));
                    }
                }
                else
                {
                    // Without a current mandant, entries tied to any MandID are never considered.
                    settingbo =
                         settings.FirstOrDefault(x =>
                                    string.IsNullOrEmpty(x.BO.MandID) &&
                                     (x.BO.Domain == domain || string.IsNullOrEmpty(domain)) &&
                                     (x.BO.Group == group || string.IsNullOrEmpty(group)) &&
                                     (x.BO.Attribute == attribute || string.IsNullOrEmpty(attribute)));
                }

                if (settingbo != null)
                {
                    var valuestr = settingbo.BO.Value;

                    // int and int? share the same parse. For example, Value "45" for timeout gives
                    // 45, while "abc" or null gives the default of 120.
                    if (typeof(T) == typeof(int) || typeof(T) == typeof(int?))
                    {
                        int value;
                        if (int.TryParse(valuestr, out value))
                        {
                            // The cast through object is needed because int cannot be cast
                            // directly to an open T; a boxed int unboxes to either int or int?.
                            return (T)(object)value;
                        }
                        else
                        {
                            return defaultvalue;
                        }
                    }
                    // decimal.TryParse and double.TryParse without a format provider use the
                    // current culture, so a decimal separator in Value is read by the device's
                    // culture.
                    if (typeof(T) == typeof(decimal) || typeof(T) == typeof(decimal?))
                    {
                        decimal value;
                        if (decimal.TryParse(valuestr, out value))
                        {
                            return (T)(object)value;
                        }
                        else
                        {
                            return defaultvalue;
                        }
                    }
                    if (typeof(T) == typeof(double) || typeof(T) == typeof(double?))
                    {
                        double value;
                        if (double.TryParse(valuestr, out value))
                        {
                            return (T)(object)value;
                        }
                        else
                        {
                            return defaultvalue;
                        }
                    }
                    // Numeric text maps to a bool by being nonzero: "0" gives false and "2" gives
                    // true. Any other non-null text is true only if it is exactly "Y", so "N" or
                    // "true" gives false, and null gives the default.
                    if (typeof(T) == typeof(bool) || typeof(T) == typeof(bool?))
                    {
                        int value;
                        if (int.TryParse(valuestr, out value))
                        {
                            return (T)(object)(value != 0);
                        }
                        else
                        {
                            if (valuestr == null)
                            {
                                return defaultvalue;
                            }
                            else
                            {
                                return (T)(object)(valuestr == "Y");
                            }
                        }
                    }
                    if (typeof(T) == typeof(string))
                    {
                        // An empty string Value is returned as is; only a null Value falls back to
                        // the default.
                        if (valuestr != null)
                        {
                            return (T)(object)valuestr;
                        }
                        else
                        {
                            return defaultvalue;
                        }
                    }
                }
            }

            // Reached when no settings are loaded, no entry matches, or T is not one of the
            // handled types.
            return defaultvalue;
        }

        public int MOB_NetworkTimeout => GetSettingValue<int>("MOBILE", "EINSTELLUNGEN", "timeout", 120);
        public int MOB_PingTimeout => GetSettingValue<int>("MOBILE", "EINSTELLUNGEN", "ping_timeout", 5);
        public int MOB_DaysComburtestPast => GetSettingValue<int>("MOBILE", "EINSTELLUNGEN", "dayFilter_preference_comburtest", 30);
        public int MOB_DaysSturzprotokolPast => GetSettingValue<int>("MOBILE", "EINSTELLUNGEN", "dayFilter_preference_sturzprotokoll", 30);
        public int MOB_DaysVitalwertePast => GetSettingValue<int>("MOBILE", "EINSTELLUNGEN", "dayFilter_preference_vitalwerte", 30);
        public int MOB_DaysFragenPast => GetSettingValue<int>("MOBILE", "EINSTELLUNGEN", "dayFilter_preference_fragen", 30);
        public int MOB_DaysPflegenachweisPast => GetSettingValue<int>("MOBILE", "EINSTELLUNGEN", "dayFilter_preference_pflegenachweis", 7);
        public int MOB_DaysGeneralFuture => GetSettingValue<int>("MOBILE", "EINSTELLUNGEN", "dayFilter_preference_future", 21);
        public int MOB_DaysGeneralPast => GetSettingValue<int>("MOBILE", "EINSTELLUNGEN", "dayFilter_preference", 30);
        public int MOB_DaysWundPhotoPast => GetSettingValue<int>("MOBILE", "EINSTELLUNGEN", "dayFilter_preference_wundfoto", 30);
        /// <summary>
        /// Defaults to an empty string, so a missing entry is indistinguishable from an entry with
        /// an empty value.
        /// </summary>
        public string MOB_EmergencyModePWD => GetSettingValue<string>("MOBILE", "EINSTELLUNGEN", "emergencymode_pwd", "");
        public int MOB_ReportRefreshInterval => GetSettingValue<int>("MOBILE", "UPDATE", "minute_for_update_for_report", 30);
        public int MOB_MaxAnzahlOffline => GetSettingValue<int>("MOBILE", "UPDATE", "day_offline_psw", 20);
        public int MOB_HoursOfflineWarningTimeout => GetSettingValue<int>("MOBILE", "UPDATE", "hour_alarm", 12);
        /// <summary>
        /// Null default: a missing entry or a null Value yields null.
        /// </summary>
        public string MOB_PreferredWLAN => GetSettingValue<string>("MOBILE", "EINSTELLUNGEN", "serverconfig_preferred_wlan", null);
        public int MOB_WLANMismatchWarningTimeout => GetSettingValue<int>("MOBILE", "EINSTELLUNGEN", "serverconfig_wlancheck_timeout", 60);
        /// <summary>
        /// Stored as UTC ticks in the text Value under MOBILE/EDKM/lastdbresetwarning. Unlike
        /// GetSettingValue, this lookup ignores MandID.
        /// </summary>
        public DateTimeOffset? EDKM_LastDBResetWarning
        {
            get
            {
                // With no settings loaded, the null-conditional makes the getter return null.
                var setting = GetSettings()?.FirstOrDefault(x => x.BO.Domain == "MOBILE" && x.BO.Group == "EDKM" && x.BO.Attribute == "lastdbresetwarning");

                if (setting != null)
                {
                    // A null or non-numeric Value reads as no warning time.
                    if (long.TryParse(setting.BO.Value, out long ticks))
                    {
                        // The offset is zero because the setter stores the ticks of the UTC time.
                        return new DateTimeOffset(ticks, TimeSpan.Zero);
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }
            }
            set
            {
                // A new entry is created only for a non-null value; setting null when no entry
                // exists does nothing.
                var setting = GetSettings().FirstOrDefault(x => x.BO.Domain == "MOBILE" && x.BO.Group == "EDKM" && x.BO.Attribute == "lastdbresetwarning");

                if (setting == null)
                {
                    if (value != null)
                    {
                        // A new entry gets a fresh ID and no MandID, so it is global. It is sent
                        // to the backend but is not added to _settings here.
                        setting = new SettingsBO(new SettingsDefBO { ID = Guid.NewGuid(), MandID = null, Domain = "MOBILE", Group = "EDKM",  Attribute = "lastdbresetwarning", Value = value.Value.ToUniversalTime().Ticks.ToString() });
                    }
                    else
                    {
                        // no action
                        return; 
                    }
                }
                else
                {
                    // With an existing entry a null value clears the stored value.
                    setting.BO.Value = value?.ToUniversalTime().Ticks.ToString();
                }

                // Both new and changed entries are written for the current account.
                EDKMApplicationSource.Application.CoreBackend.WriteEDKMSetting(EDKMApplicationSource.Application.CurrentAccount, setting);
            }
        }
        /// <summary>
        /// Uses the bool parsing rules of GetSettingValue: a numeric value counts as true when
        /// nonzero, and text counts as true only for "Y".
        /// </summary>
        public bool MOB_AutoLogin => GetSettingValue<bool>("MOBILE", "EINSTELLUNGEN", "autologin", false);
        public bool MOB_AutoLogoff => GetSettingValue<bool>("MOBILE", "EINSTELLUNGEN", "autologoff", true);
        public int MOB_AutoLogoffTimeout => GetSettingValue<int>("MOBILE", "EINSTELLUNGEN", "autologoff_timeout", 15);
            
        /// <summary>
        /// A fixed value that is not read from the settings.
        /// </summary>
        public int MOB_MaxWebRequestAge => 120;
        public int MOB_SyncDataAgeOnline => GetSettingValue<int>("MOBILE", "EINSTELLUNGEN", "sync_dataage_online", 120);
        public int MOB_SyncDataAgeOffline => GetSettingValue<int>("MOBILE", "EINSTELLUNGEN", "sync_dataage_offline", 240);
        public bool MOB_PartialDataDomain => GetSettingValue<bool>("MOBILE", "ENVIRONMENT", "partial_data_domain", false);
        public bool GLB_VisumKurzel2 => GetSettingValue<bool>("DESKTOP_GLOBAL", "VISUM", "KUERZEL2", false);
        public int GLB_PNPastEditable => GetSettingValue<int>("DESKTOP_GLOBAL", "PFLEGENACHWEIS", "ERLEDIGTPAST", 1440);
        public int GLB_PNFutureEditable => GetSettingValue<int>("DESKTOP_GLOBAL", "PFLEGENACHWEIS", "ERLEDIGTFUTURE", 1440);
        public int GLB_PNReset => GetSettingValue<int>("DESKTOP_GLOBAL", "PFLEGENACHWEIS", "ERLEDIGTRESET", 1440);

        public int WD_MAXRESMPX => GetSettingValue<int>("DESKTOP_GLOBAL", "WUNDDOKUOPTIONS", "WUNDFOTOMAXIMALEAUFLOESUNGINMEGAPIXELS", 2);

        /// <summary>
        /// With int? and a null default, a missing or unparsable value gives null rather than 0, so
        /// callers can tell an unset limit from zero.
        /// </summary>
        public int? VW_QuickwertMin => GetSettingValue<int?>("DESKTOP_VW", "VITALWERTEOPTIONS", "quickwert_min", null);
        public int? VW_QuickwertMax => GetSettingValue<int?>("DESKTOP_VW", "VITALWERTEOPTIONS", "quickwert_max", null);

        public int? VW_KniehoheMin => GetSettingValue<int?>("DESKTOP_VW", "VITALWERTEOPTIONS", "kniehohe_min", null);
        public int? VW_KniehoheMax => GetSettingValue<int?>("DESKTOP_VW", "VITALWERTEOPTIONS", "kniehohe_max", null);

        public int? VW_O2Min => GetSettingValue<int?>("DESKTOP_VW", "VITALWERTEOPTIONS", "o2_min", null);
        public int? VW_O2Max => GetSettingValue<int?>("DESKTOP_VW", "VITALWERTEOPTIONS", "o2_max", null);

        public int? VW_TemperaturMin => GetSettingValue<int?>("DESKTOP_VW", "VITALWERTEOPTIONS", "temperatur_min", null);
        public int? VW_TemperaturMax => GetSettingValue<int?>("DESKTOP_VW", "VITALWERTEOPTIONS", "temperatur_max", null);

        public int? VW_PulsMin => GetSettingValue<int?>("DESKTOP_VW", "VITALWERTEOPTIONS", "puls_min", null);
        public int? VW_PulsMax => GetSettingValue<int?>("DESKTOP_VW", "VITALWERTEOPTIONS", "puls_max", null);

        /// <summary>
        /// Both are always null and are never read from the settings.
        /// </summary>
        public int? VW_GrosseMin => null;
        public int? VW_GrosseMax => null;

        public int? VW_GewichtWocheintervall => GetSettingValue<int?>("DESKTOP_VW", "VITALWERTEOPTIONS", "gewicht_woche_interval", null);
        public int? VW_GewichtMin => GetSettingValue<int?>("DESKTOP_VW", "VITALWERTEOPTIONS", "gewicht_min", null);
        public int? VW_GewichtMax => GetSettingValue<int?>("DESKTOP_VW", "VITALWERTEOPTIONS", "gewicht_max", null);
        public int? VW_GewichtChangeIn => GetSettingValue<int?>("DESKTOP_VW", "VITALWERTEOPTIONS", "gewicht_change_in", null);

        public int? VW_BMIWomanMin => GetSettingValue<int?>("DESKTOP_VW", "VITALWERTEOPTIONS", "bmi_woman_min", null);
        public int? VW_BMIWomanMax => GetSettingValue<int?>("DESKTOP_VW", "VITALWERTEOPTIONS", "bmi_woman_max", null);
        public int? VW_BMIManMin => GetSettingValue<int?>("DESKTOP_VW", "VITALWERTEOPTIONS", "bmi_man_min", null);
        public int? VW_BMIManMax => GetSettingValue<int?>("DESKTOP_VW", "VITALWERTEOPTIONS", "bmi_man_max", null);

        public int? VW_BlutzuckerMin => GetSettingValue<int?>("DESKTOP_VW", "VITALWERTEOPTIONS", "blutzucker_min", null);
        public int? VW_BlutzuckerMax => GetSettingValue<int?>("DESKTOP_VW", "VITALWERTEOPTIONS", "blutzucker_max", null);

        public int? VW_BlutdruckSysMin => GetSettingValue<int?>("DESKTOP_VW", "VITALWERTEOPTIONS", "blutdruck_sys_min", null);
        public int? VW_BlutdruckSysMax => GetSettingValue<int?>("DESKTOP_VW", "VITALWERTEOPTIONS", "blutdruck_sys_max", null);
        public int? VW_BlutdruckDiaMin => GetSettingValue<int?>("DESKTOP_VW", "VITALWERTEOPTIONS", "blutdruck_dia_min", null);
        public int? VW_BlutdruckDiaMax => GetSettingValue<int?>("DESKTOP_VW", "VITALWERTEOPTIONS", "blutdruck_dia_max", null);

        public int? VW_AtemfreqMin => GetSettingValue<int?>("DESKTOP_VW", "VITALWERTEOPTIONS", "atemfrequenz_min", null);
        public int? VW_AtemfreqMax => GetSettingValue<int?>("DESKTOP_VW", "VITALWERTEOPTIONS", "atemfrequenz_max", null);

        /// <summary>
        /// These use int? but have non-null defaults, so they return null only when the matching
        /// entry holds a non-null value that fails to parse.
        /// </summary>
        public int? EM_BisMonthsMax => GetSettingValue<int?>("DESKTOP_EM", "FREIHEMASS", "MONTHBIS", 4);
        public int? EM_UberprufenMonthsNext => GetSettingValue<int?>("DESKTOP_EM", "FREIHEMASS", "NACHSTE", 1);
        public int? EM_ChildsCollapsed => GetSettingValue<int?>("DESKTOP_EM", "FREIHEMASS", "ChildDatenZugeklappt", 1);

        /// <summary>
        /// The group comes from the enum's string value, so each ReferenceFromEnum reads its own
        /// group under PFLEGEBERICHT. An empty string value would make the group a wildcard.
        /// </summary>
        public int? GetPBEreignisID(ReferenceFromEnum reffrom) => GetSettingValue<int?>("PFLEGEBERICHT", reffrom.GetStringValue(), "EreignisID", null);

        /// <summary>
        /// Null default: a missing entry gives null, so callers can tell an unset flag from false.
        /// </summary>
        public bool? GetPBEintrag(ReferenceFromEnum reffrom) => GetSettingValue<bool?>("PFLEGEBERICHT", reffrom.GetStringValue(), "EintragPB", null);

        public bool? GetPBEreignisHidden(ReferenceFromEnum reffrom) => GetSettingValue<bool?>("PFLEGEBERICHT", reffrom.GetStringValue(), "EreignisComboHidden", null);
    }
}
