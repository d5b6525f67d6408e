/*
 * Wraps a vital-signs record so it can be shown and edited. It passes identifiers and timestamps
 * straight through to the wrapped record and splits each timestamp into separate local date and
 * time parts. Each measurement gets a presence flag and three text forms: value with unit and
 * label, value with unit only, and label only. Labels are found by matching the stored ID against
 * the application's lookup cache for that measurement type. OnGetNotificationPairs registers, for
 * each stored field, the computed properties whose output depends on it. In design mode every text
 * property returns a fixed sample string and never reads the application cache.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.Serialization;
using System.Text;
using System.Xml.Serialization;
using Newtonsoft.Json;
using SQLite;
using Zendanix.Belmerel.Shared;

namespace DORRIVIK.Shared
{
    /// <summary>
    /// Only _pflegebericht is marked as a data member in this class. Every other property reads or
    /// writes the wrapped record through BO, so these properties hold no state of their own.
    /// </summary>
    [DataContract]
    [DebuggerDisplay("{GetType()} {BO.KontaktDatum} - {CreatedBy} - {BO.Fragen}")]
    public class VitalwerteBO : BOEnhancer<VitalwerteDefBO, int>
    {
        /// <summary>
        /// Backing store for Pflegebericht. It stays null when the constructor gets no report, and
        /// it is written only through the Pflegebericht setter.
        /// </summary>
        [DataMember]
        private PflegeberichtBO _pflegebericht;

        /// <summary>
        /// The report is wrapped only when pb is non-null, and the assignment goes through the
        /// setter. With null, the field is already null, so the setter returns early and raises
        /// nothing. With a report, the setter raises a Pflegebericht change notification during
        /// construction.
        /// </summary>
        public VitalwerteBO(VitalwerteDefBO origBO, PflegeberichtDefBO pb) : base(origBO) { if (pb != null) { Pflegebericht = new PflegeberichtBO(pb); } else { Pflegebericht = null; } }

        /// <summary>
        /// Starts from the base class's pairs and adds one entry per stored field. The key is the
        /// source property name, and the list holds the names registered with it. Adding a new
        /// measurement needs its value and ID fields registered here, or their dependent texts are
        /// not listed.
        /// </summary>
        protected override System.Collections.Generic.IDictionary<string, System.Collections.Generic.IList<string>> OnGetNotificationPairs()
        {
            var pairs = base.OnGetNotificationPairs();

            // MandID is given as a string literal. BewohnerID is paired with its own name.
            AddNotificationPair(pairs, "MandID", new List<string> { "MandID" });
            AddNotificationPair(pairs, nameof(BewohnerID), new List<string> { nameof(BewohnerID) });
            // Both halves read from the same DateTimeOffset, so a change to the full timestamp is
            // paired with the date half and the time half. MessungDatum is handled the same way on
            // the next line.
            AddNotificationPair(pairs, nameof(VitalwerteDatum), new List<string> { nameof(VitalwerteDate), nameof(VitalwerteTime) });
            AddNotificationPair(pairs, nameof(MessungDatum), new List<string> { nameof(MessungDate), nameof(MessungTime) });
            // ReiterTyp is computed from ReiterTypID through the cache lookup at the end of the
            // class, so the ID is paired with it.
            AddNotificationPair(pairs, nameof(BO.ReiterTypID), new List<string> { nameof(ReiterTyp)});
            // Each value field is paired with its Has flag and its full text, because both read
            // the value. The matching ID field below is paired only with the full text, because
            // the Has flags never read an ID.
            AddNotificationPair(pairs, nameof(BO.Puls), new List<string> { nameof(HasPuls), nameof(PulsText) });
            AddNotificationPair(pairs, nameof(BO.PulsID), new List<string> { nameof(PulsText) });
            AddNotificationPair(pairs, nameof(BO.Temperatur), new List<string> { nameof(HasTemperatur), nameof(TemperaturText) });
            AddNotificationPair(pairs, nameof(BO.TemperaturID), new List<string> { nameof(TemperaturText) });
            AddNotificationPair(pairs, nameof(BO.BlutdruckSys), new List<string> { nameof(HasBlutdruck), nameof(BlutdruckText) });
            // The diastolic value appears after the slash in BlutdruckText, so it is registered
            // alongside the systolic value.
            AddNotificationPair(pairs, nameof(BO.BlutdruckDia), new List<string> { nameof(HasBlutdruck), nameof(BlutdruckText) });
            AddNotificationPair(pairs, nameof(BO.BlutdruckID), new List<string> { nameof(BlutdruckText) });
            AddNotificationPair(pairs, nameof(BO.Blutzucker), new List<string> { nameof(HasBlutzucker), nameof(BlutzuckerText) });
            AddNotificationPair(pairs, nameof(BO.BlutzuckerID), new List<string> { nameof(BlutzuckerText) });
            AddNotificationPair(pairs, nameof(BO.Gewicht), new List<string> { nameof(HasGewicht), nameof(GewichtText) });
            AddNotificationPair(pairs, nameof(BO.GewichtID), new List<string> { nameof(GewichtText) });
            AddNotificationPair(pairs, nameof(BO.Grosse), new List<string> { nameof(HasGrosse), nameof(GrosseText) });
            AddNotificationPair(pairs, nameof(BO.GrosseID), new List<string> { nameof(GrosseText) });
            AddNotificationPair(pairs, nameof(BO.AtemFreq), new List<string> { nameof(HasAtem), nameof(AtemText) });
            AddNotificationPair(pairs, nameof(BO.AtemFreqID), new List<string> { nameof(AtemText) });
            AddNotificationPair(pairs, nameof(BO.O2), new List<string> { nameof(HasO2), nameof(O2Text) });
            AddNotificationPair(pairs, nameof(BO.O2ID), new List<string> { nameof(O2Text) });
            AddNotificationPair(pairs, nameof(BO.Kniehohe), new List<string> { nameof(HasKniehohe), nameof(KniehoheText) });
            AddNotificationPair(pairs, nameof(BO.KniehoheID), new List<string> { nameof(KniehoheText) });
            AddNotificationPair(pairs, nameof(BO.Quickwert), new List<string> { nameof(HasQuickwert), nameof(QuickwertText) });
            AddNotificationPair(pairs, nameof(BO.QuickwertID), new List<string> { nameof(QuickwertText) });
            AddNotificationPair(pairs, nameof(BO.Customwert), new List<string> { nameof(HasCustomwert), nameof(CustomText) });
            AddNotificationPair(pairs, nameof(BO.CustomwertID), new List<string> { nameof(CustomText) });

            return pairs;
        }

        /// <summary>
        /// Pass-through to the wrapped record, with no change notification of its own here.
        /// </summary>
        public int BewohnerID { get { return BO.BewohnerID; } set { BO.BewohnerID = value; } }
        public DateTimeOffset VitalwerteDatum { get { return BO.VitalwerteDatum; } set { BO.VitalwerteDatum = value; } }
        /// <summary>
        /// The getter takes the local time of day from VitalwerteDatum. The setter writes back the
        /// result of SetLocalTime, so the date part comes from the current timestamp and only the
        /// time changes.
        /// </summary>
        public TimeSpan VitalwerteTime { get { return BO.VitalwerteDatum.ExtractLocalTime(); } set { BO.VitalwerteDatum = BO.VitalwerteDatum.SetLocalTime(value); } }
        /// <summary>
        /// Mirrors VitalwerteTime for the calendar date. The extracted date is cast to a
        /// non-nullable DateTimeOffset because VitalwerteDatum itself is not nullable.
        /// </summary>
        public DateTimeOffset VitalwerteDate { get { return (DateTimeOffset)BO.VitalwerteDatum.ExtractLocalDate(); } set { BO.VitalwerteDatum = BO.VitalwerteDatum.SetLocalDate(value); } }
        /// <summary>
        /// Unlike VitalwerteDatum, the measurement timestamp may be null. Its date and time halves
        /// below are therefore nullable and pass null values through the same extension methods.
        /// </summary>
        public DateTimeOffset? MessungDatum { get { return BO.MessungDatum; } set { BO.MessungDatum = value; } }
        public DateTimeOffset? MessungDate {  get { return BO.MessungDatum.ExtractLocalDate(); } set { BO.MessungDatum = BO.MessungDatum.SetLocalDate(value); } }
        public TimeSpan? MessungTime {  get { return BO.MessungDatum.ExtractLocalTime(); } set { BO.MessungDatum = BO.MessungDatum.SetLocalTime(value); } }

        /// <summary>
        /// True exactly when a pulse value is stored. It ignores PulsID, so a label with no value
        /// still counts as absent.
        /// </summary>
        public bool HasPuls { get { return BO.Puls != null; } }
        /// <summary>
        /// Builds the value first, then "/min", then a space and the lookup label. For example,
        /// Puls 72 with a PulsID found in the Puls cache labelled X gives "72/min X". If the ID is
        /// not found in the cache, the label is skipped silently. If Puls is null, the result is
        /// empty even when PulsID is set.
        /// </summary>
        public string PulsText { get { if (EDKMApplicationSource.IsDesignMode) { return "66/min"; } var returnValue = new StringBuilder(); if (BO.Puls != null) { returnValue.Append(BO.Puls.Value.ToString()); returnValue.Append("/min"); if (BO.PulsID != null) { var lookup = EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Puls).FirstOrDefault(x => x.ID == BO.PulsID.Value); if (lookup != null) { returnValue.Append(" " + lookup.BO.Bezeichnung); } } } return returnValue.ToString(); } }
        /// <summary>
        /// Same value and unit as PulsText but never reads the lookup cache, so no label is added.
        /// </summary>
        public string PulsText2 { get { if (EDKMApplicationSource.IsDesignMode) { return "66/min"; } var returnValue = new StringBuilder(); if (BO.Puls != null) { returnValue.Append(BO.Puls.Value.ToString()); returnValue.Append("/min"); } return returnValue.ToString(); } }
        /// <summary>
        /// Label only, independent of whether a pulse value exists. It returns an empty string when
        /// PulsID is null or has no match in the cache.
        /// </summary>
        public string PulsText3 { get { if (EDKMApplicationSource.IsDesignMode) { return "(im Ruhe)"; } if (BO.PulsID != null) { var lookup = EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Puls).FirstOrDefault(x => x.ID == BO.PulsID.Value); if (lookup != null) { return lookup.BO.Bezeichnung; } } return String.Empty; } }

        public bool HasTemperatur { get { return BO.Temperatur != null; } }
        /// <summary>
        /// Formats with N1 in the current culture and adds "°C" with no space. For example, 37.46
        /// gives "37,5°C" under German culture and "37.5°C" under English culture. The label is
        /// added only when a temperature value exists.
        /// </summary>
        public string TemperaturText { get { if (EDKMApplicationSource.IsDesignMode) { return "37,5°C"; } var returnValue = new StringBuilder(); if (BO.Temperatur != null) { returnValue.Append(BO.Temperatur.Value.ToString("N1")); returnValue.Append("°C"); if (BO.TemperaturID != null) { var lookup = EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Temperatur).FirstOrDefault(x => x.ID == BO.TemperaturID.Value); if (lookup != null) { returnValue.Append(" " + lookup.BO.Bezeichnung); } } } return returnValue.ToString(); } }
        public string TemperaturText2 { get { if (EDKMApplicationSource.IsDesignMode) { return "37,5°C"; } var returnValue = new StringBuilder(); if (BO.Temperatur != null) { returnValue.Append(BO.Temperatur.Value.ToString("N1")); returnValue.Append("°C"); } return returnValue.ToString(); } }
        /// <summary>
        /// Returns the label or an empty string. The StringBuilder created here is never appended
        /// to.
        /// </summary>
        public string TemperaturText3 { get { if (EDKMApplicationSource.IsDesignMode) { return "Morgens"; } var returnValue = new StringBuilder(); if (BO.TemperaturID != null) { var lookup = EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Temperatur).FirstOrDefault(x => x.ID == BO.TemperaturID.Value); if (lookup != null) { return lookup.BO.Bezeichnung; } } return String.Empty; } }

        public bool HasBlutdruck { get { return BO.BlutdruckSys != null; } }
        /// <summary>
        /// The diastolic value is optional. Sys 120 with Dia 80 gives "120/80 mmHg", while Sys 120
        /// with no Dia gives "120 mmHg". A diastolic value without a systolic one yields an empty
        /// string, because the whole block depends on BlutdruckSys.
        /// </summary>
        public string BlutdruckText { get { if (EDKMApplicationSource.IsDesignMode) { return "120/80 mmHg"; } var returnValue = new StringBuilder(); if (BO.BlutdruckSys != null) { returnValue.Append(BO.BlutdruckSys.Value.ToString("N0")); if (BO.BlutdruckDia != null) { returnValue.Append("/"); returnValue.Append(BO.BlutdruckDia.Value.ToString("N0")); } returnValue.Append(" mmHg"); if (BO.BlutdruckID != null) { var lookup = EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Blutdruck).FirstOrDefault(x => x.ID == BO.BlutdruckID.Value); if (lookup != null) { returnValue.Append(" " + lookup.BO.Bezeichnung); } } } return returnValue.ToString(); } }
        public string BlutdruckText2 { get { if (EDKMApplicationSource.IsDesignMode) { return "120/80 mmHg"; } var returnValue = new StringBuilder(); if (BO.BlutdruckSys != null) { returnValue.Append(BO.BlutdruckSys.Value.ToString("N0")); if (BO.BlutdruckDia != null) { returnValue.Append("/"); returnValue.Append(BO.BlutdruckDia.Value.ToString("N0")); } returnValue.Append(" mmHg"); } return returnValue.ToString(); } }
        /// <summary>
        /// Label only, read from the Blutdruck lookup cache. It returns an empty string when
        /// BlutdruckID is unset or not found.
        /// </summary>
        public string BlutdruckText3 { get { if (EDKMApplicationSource.IsDesignMode) { return "morgens"; } var returnValue = new StringBuilder(); if (BO.BlutdruckID != null) { var lookup = EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Blutdruck).FirstOrDefault(x => x.ID == BO.BlutdruckID.Value); if (lookup != null) { return lookup.BO.Bezeichnung; } } return String.Empty; } }

        public bool HasBlutzucker { get { return BO.Blutzucker != null; } }
        /// <summary>
        /// Uses two decimals. For example, 5.5 gives "5,50 mmol/l" under German culture, followed
        /// by a space and the label if BlutzuckerID matches a Blutzucker cache entry.
        /// </summary>
        public string BlutzuckerText { get { if (EDKMApplicationSource.IsDesignMode) { return "100 mmol/l"; } var returnValue = new StringBuilder(); if (BO.Blutzucker != null) { returnValue.Append(BO.Blutzucker.Value.ToString("N2")); returnValue.Append(" mmol/l"); if (BO.BlutzuckerID != null) { var lookup = EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Blutzucker).FirstOrDefault(x => x.ID == BO.BlutzuckerID.Value); if (lookup != null) { returnValue.Append(" " + lookup.BO.Bezeichnung); } } } return returnValue.ToString(); } }
        public string BlutzuckerText2 { get { if (EDKMApplicationSource.IsDesignMode) { return "25.5 mmol/l"; } var returnValue = new StringBuilder(); if (BO.Blutzucker != null) { returnValue.Append(BO.Blutzucker.Value.ToString("N2")); returnValue.Append(" mmol/l"); } return returnValue.ToString(); } }
        public string BlutzuckerText3 { get { if (EDKMApplicationSource.IsDesignMode) { return "xxxx"; } var returnValue = new StringBuilder(); if (BO.BlutzuckerID != null) { var lookup = EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Blutzucker).FirstOrDefault(x => x.ID == BO.BlutzuckerID.Value); if (lookup != null) { return lookup.BO.Bezeichnung; } } return String.Empty; } }

        public bool HasGewicht { get { return BO.Gewicht != null; } }
        /// <summary>
        /// One decimal with a " kg" suffix. For example, 72.25 shows as "72,3 kg" under German
        /// culture, and the label follows only when a weight is stored.
        /// </summary>
        public string GewichtText { get { if (EDKMApplicationSource.IsDesignMode) { return "88 kg"; } var returnValue = new StringBuilder(); if (BO.Gewicht != null) { returnValue.Append(BO.Gewicht.Value.ToString("N1")); returnValue.Append(" kg"); if (BO.GewichtID != null) { var lookup = EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Gewicht).FirstOrDefault(x => x.ID == BO.GewichtID.Value); if (lookup != null) { returnValue.Append(" " + lookup.BO.Bezeichnung); } } } return returnValue.ToString(); } }
        public string GewichtText2 { get { if (EDKMApplicationSource.IsDesignMode) { return "88 kg"; } var returnValue = new StringBuilder(); if (BO.Gewicht != null) { returnValue.Append(BO.Gewicht.Value.ToString("N1")); returnValue.Append(" kg"); } return returnValue.ToString(); } }
        public string GewichtText3 { get { if (EDKMApplicationSource.IsDesignMode) { return "(morgens)"; } var returnValue = new StringBuilder(); if (BO.GewichtID != null) { var lookup = EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Gewicht).FirstOrDefault(x => x.ID == BO.GewichtID.Value); if (lookup != null) { return lookup.BO.Bezeichnung; } } return String.Empty; } }

        public bool HasGrosse { get { return BO.Grosse != null; } }
        /// <summary>
        /// Two decimals with an " m" suffix. For example, a stored 1.8 gives "1,80 m" under German
        /// culture.
        /// </summary>
        public string GrosseText { get { if (EDKMApplicationSource.IsDesignMode) { return "1,80 m"; } var returnValue = new StringBuilder(); if (BO.Grosse != null) { returnValue.Append(BO.Grosse.Value.ToString("N2")); returnValue.Append(" m"); if (BO.GrosseID != null) { var lookup = EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Grosse).FirstOrDefault(x => x.ID == BO.GrosseID.Value); if (lookup != null) { returnValue.Append(" " + lookup.BO.Bezeichnung); } } } return returnValue.ToString(); } }
        public string GrosseText2 { get { if (EDKMApplicationSource.IsDesignMode) { return "1,80 m"; } var returnValue = new StringBuilder(); if (BO.Grosse != null) { returnValue.Append(BO.Grosse.Value.ToString("N2")); returnValue.Append(" m"); } return returnValue.ToString(); } }
        public string GrosseText3 { get { if (EDKMApplicationSource.IsDesignMode) { return "morgens"; } var returnValue = new StringBuilder(); if (BO.GrosseID != null) { var lookup = EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Grosse).FirstOrDefault(x => x.ID == BO.GrosseID.Value); if (lookup != null) { return lookup.BO.Bezeichnung; } } return String.Empty; } }

        public bool HasAtem { get { return BO.AtemFreq != null; } }
        /// <summary>
        /// N0 prints no decimal places, followed by "/min". The label comes from the Atem lookup
        /// type and is keyed by AtemFreqID.
        /// </summary>
        public string AtemText { get { if (EDKMApplicationSource.IsDesignMode) { return "10/min"; } var returnValue = new StringBuilder(); if (BO.AtemFreq != null) { returnValue.Append(BO.AtemFreq.Value.ToString("N0")); returnValue.Append("/min"); if (BO.AtemFreqID != null) { var lookup = EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Atem).FirstOrDefault(x => x.ID == BO.AtemFreqID.Value); if (lookup != null) { returnValue.Append(" " + lookup.BO.Bezeichnung); } } } return returnValue.ToString(); } }
        public string AtemText2 { get { if (EDKMApplicationSource.IsDesignMode) { return "10/min"; } var returnValue = new StringBuilder(); if (BO.AtemFreq != null) { returnValue.Append(BO.AtemFreq.Value.ToString("N0")); returnValue.Append("/min"); } return returnValue.ToString(); } }
        public string AtemText3 { get { if (EDKMApplicationSource.IsDesignMode) { return "xxxxx"; } var returnValue = new StringBuilder(); if (BO.AtemFreqID != null) { var lookup = EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Atem).FirstOrDefault(x => x.ID == BO.AtemFreqID.Value); if (lookup != null) { return lookup.BO.Bezeichnung; } } return String.Empty; } }

        public bool HasO2 { get { return BO.O2 != null; } }
        /// <summary>
        /// Two decimals followed by " O2". The design-mode sample of O2Text2 below omits that
        /// suffix, but the runtime path of O2Text2 still adds it.
        /// </summary>
        public string O2Text { get { if (EDKMApplicationSource.IsDesignMode) { return "10 O2"; } var returnValue = new StringBuilder(); if (BO.O2 != null) { returnValue.Append(BO.O2.Value.ToString("N2")); returnValue.Append(" O2"); if (BO.O2ID != null) { var lookup = EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.O2).FirstOrDefault(x => x.ID == BO.O2ID.Value); if (lookup != null) { returnValue.Append(" " + lookup.BO.Bezeichnung); } } } return returnValue.ToString(); } }
        public string O2Text2 { get { if (EDKMApplicationSource.IsDesignMode) { return "10"; } var returnValue = new StringBuilder(); if (BO.O2 != null) { returnValue.Append(BO.O2.Value.ToString("N2")); returnValue.Append(" O2"); } return returnValue.ToString(); } }
        public string O2Text3 { get { if (EDKMApplicationSource.IsDesignMode) { return "xxxx"; } var returnValue = new StringBuilder(); if (BO.O2ID != null) { var lookup = EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.O2).FirstOrDefault(x => x.ID == BO.O2ID.Value); if (lookup != null) { return lookup.BO.Bezeichnung; } } return String.Empty; } }

        public bool HasKniehohe { get { return BO.Kniehohe != null; } }
        /// <summary>
        /// One decimal with a " cm" suffix. The label comes from the Kniehohe lookup type.
        /// </summary>
        public string KniehoheText { get { if (EDKMApplicationSource.IsDesignMode) { return "60 cm"; } var returnValue = new StringBuilder(); if (BO.Kniehohe != null) { returnValue.Append(BO.Kniehohe.Value.ToString("N1")); returnValue.Append(" cm"); if (BO.KniehoheID != null) { var lookup = EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Kniehohe).FirstOrDefault(x => x.ID == BO.KniehoheID.Value); if (lookup != null) { returnValue.Append(" " + lookup.BO.Bezeichnung); } } } return returnValue.ToString(); } }
        public string KniehoheText2 { get { if (EDKMApplicationSource.IsDesignMode) { return "60 cm"; } var returnValue = new StringBuilder(); if (BO.Kniehohe != null) { returnValue.Append(BO.Kniehohe.Value.ToString("N1")); returnValue.Append(" cm"); } return returnValue.ToString(); } }
        public string KniehoheText3 { get { if (EDKMApplicationSource.IsDesignMode) { return "xxxxx"; } var returnValue = new StringBuilder(); if (BO.KniehoheID != null) { var lookup = EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Kniehohe).FirstOrDefault(x => x.ID == BO.KniehoheID.Value); if (lookup != null) { return lookup.BO.Bezeichnung; } } return String.Empty; } }

        public bool HasQuickwert { get { return BO.Quickwert != null; } }
        /// <summary>
        /// One decimal followed by " %". For example, 85 gives "85,0 %" under German culture.
        /// </summary>
        public string QuickwertText { get { if (EDKMApplicationSource.IsDesignMode) { return "10 %"; } var returnValue = new StringBuilder(); if (BO.Quickwert != null) { returnValue.Append(BO.Quickwert.Value.ToString("N1")); returnValue.Append(" %"); if (BO.QuickwertID != null) { var lookup = EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Quickwert).FirstOrDefault(x => x.ID == BO.QuickwertID.Value); if (lookup != null) { returnValue.Append(" " + lookup.BO.Bezeichnung); } } } return returnValue.ToString(); } }
        public string QuickwertText2 { get { if (EDKMApplicationSource.IsDesignMode) { return "10 %"; } var returnValue = new StringBuilder(); if (BO.Quickwert != null) { returnValue.Append(BO.Quickwert.Value.ToString("N1")); returnValue.Append(" %"); } return returnValue.ToString(); } }
        public string QuickwertText3 { get { if (EDKMApplicationSource.IsDesignMode) { return "xxxxx"; } var returnValue = new StringBuilder(); if (BO.QuickwertID != null) { var lookup = EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Quickwert).FirstOrDefault(x => x.ID == BO.QuickwertID.Value); if (lookup != null) { return lookup.BO.Bezeichnung; } } return String.Empty; } }
        
        public bool HasCustomwert { get { return BO.Customwert != null; } }
        /// <summary>
        /// The lookup type for this value is VWCustom rather than a name matching the field. The
        /// value is suffixed with " (custom)" before any label.
        /// </summary>
        public string CustomText { get { if (EDKMApplicationSource.IsDesignMode) { return "20 (custom)"; } var returnValue = new StringBuilder(); if (BO.Customwert != null) { returnValue.Append(BO.Customwert.Value.ToString("N1")); returnValue.Append(" (custom)"); if (BO.CustomwertID != null) { var lookup = EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.VWCustom).FirstOrDefault(x => x.ID == BO.CustomwertID.Value); if (lookup != null) { returnValue.Append(" " + lookup.BO.Bezeichnung); } } } return returnValue.ToString(); } } 
        /// <summary>
        /// Unlike the other value-only texts, this prints just the one-decimal number with no unit
        /// or suffix.
        /// </summary>
        public string CustomText2 { get { if (EDKMApplicationSource.IsDesignMode) { return "20"; } var returnValue = new StringBuilder(); if (BO.Customwert != null) { returnValue.Append(BO.Customwert.Value.ToString("N1")); } return returnValue.ToString(); } }
        /// <summary>
        /// Returns the VWCustom label, or the empty builder's string when there is no ID or no
        /// match. That has the same effect as String.Empty.
        /// </summary>
        public string CustomText3 { get { if (EDKMApplicationSource.IsDesignMode) { return "(custom)"; } var returnValue = new StringBuilder(); if (BO.CustomwertID != null) { var lookup = EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.VWCustom).FirstOrDefault(x => x.ID == BO.CustomwertID.Value); if (lookup != null) { return lookup.BO.Bezeichnung; } } return returnValue.ToString(); } }

        /// <summary>
        /// In design mode this builds a new sample object on every read. Otherwise it returns the
        /// first ReiterTypCache entry whose GlobalID equals ReiterTypID, or null when none matches.
        /// No result is cached, so each read scans the cache again.
        /// </summary>
        public ReiterTypBO ReiterTyp { get { if (EDKMApplicationSource.IsDesignMode) { return new ReiterTypBO(new ReiterTypDefBO { Kuerzel = "TR", Color=-4128769, Bezeichnung = "Test Reiter" }); } var reiter =  EDKMApplicationSource.Application.ReiterTypCache.FirstOrDefault( x => x.GlobalID == BO.ReiterTypID); if(reiter != null) { return reiter; } return null; } }
        /// <summary>
        /// Raises a Pflegebericht change notification only when the new value differs by ==.
        /// Assigning the same instance again is silent.
        /// </summary>
        public PflegeberichtBO Pflegebericht { get { return _pflegebericht; } set { if (_pflegebericht == value) { return; } _pflegebericht = value; OnPropertyChanged(nameof(Pflegebericht)); } }
    }
}
