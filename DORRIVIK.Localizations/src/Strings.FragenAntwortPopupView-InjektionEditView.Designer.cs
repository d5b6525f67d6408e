namespace DORRIVIK.Localizations {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal partial class Strings {
        
        /// <summary>
        ///   Looks up a localized string similar to Mindestens eine Antwort/Bemerkung muss eingetragen werden..
        /// </summary>
        internal static string FragenAntwortPopupView_AnswerMandatory {
            get {
                return ResourceManager.GetString("FragenAntwortPopupView_AnswerMandatory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Antwort/Bemerkung.
        /// </summary>
        internal static string FragenAntwortPopupView_Antwort {
            get {
                return ResourceManager.GetString("FragenAntwortPopupView_Antwort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Antwortdatum.
        /// </summary>
        internal static string FragenAntwortPopupView_Antwortdatum {
            get {
                return ResourceManager.GetString("FragenAntwortPopupView_Antwortdatum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bewohner.
        /// </summary>
        internal static string FragenAntwortPopupView_Bewohner {
            get {
                return ResourceManager.GetString("FragenAntwortPopupView_Bewohner", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fragen / Antworten im {0} bis {1}.
        /// </summary>
        internal static string FragenAntwortPopupView_Caption {
            get {
                return ResourceManager.GetString("FragenAntwortPopupView_Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Datum.
        /// </summary>
        internal static string FragenAntwortPopupView_Datum {
            get {
                return ResourceManager.GetString("FragenAntwortPopupView_Datum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Frage.
        /// </summary>
        internal static string FragenAntwortPopupView_Fragen {
            get {
                return ResourceManager.GetString("FragenAntwortPopupView_Fragen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Allgemeine Informationen.
        /// </summary>
        internal static string FragenEditView_Allgemeine {
            get {
                return ResourceManager.GetString("FragenEditView_Allgemeine", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fragen/Antworten-Eintrag erfassen.
        /// </summary>
        internal static string FragenEditView_Antwort {
            get {
                return ResourceManager.GetString("FragenEditView_Antwort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Datum.
        /// </summary>
        internal static string FragenEditView_Datum {
            get {
                return ResourceManager.GetString("FragenEditView_Datum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PflegeBericht.
        /// </summary>
        internal static string FragenEditView_EintragPB {
            get {
                return ResourceManager.GetString("FragenEditView_EintragPB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Eingetretenes Ereignis / Änderung.
        /// </summary>
        internal static string FragenEditView_Ereignis {
            get {
                return ResourceManager.GetString("FragenEditView_Ereignis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Kommentar.
        /// </summary>
        internal static string FragenEditView_EreignisKomment {
            get {
                return ResourceManager.GetString("FragenEditView_EreignisKomment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fragen/Antworten oder Änderung erledigt.
        /// </summary>
        internal static string FragenEditView_Erledigt {
            get {
                return ResourceManager.GetString("FragenEditView_Erledigt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fachperson.
        /// </summary>
        internal static string FragenEditView_Fachperson {
            get {
                return ResourceManager.GetString("FragenEditView_Fachperson", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fragen.
        /// </summary>
        internal static string FragenEditView_Fragen {
            get {
                return ResourceManager.GetString("FragenEditView_Fragen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Speichern / Abbrechen.
        /// </summary>
        internal static string FragenEditView_Optionen {
            get {
                return ResourceManager.GetString("FragenEditView_Optionen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Angabe oder Fachperson.
        /// </summary>
        internal static string FragenEditView_ReiterTyp {
            get {
                return ResourceManager.GetString("FragenEditView_ReiterTyp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Es sind noch {0} Frage/n übrig.
        /// </summary>
        internal static string FragenEditVL_FragenFehler {
            get {
                return ResourceManager.GetString("FragenEditVL_FragenFehler", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Antwort: {0}.
        /// </summary>
        internal static string FragenEditVL_PBAnswer {
            get {
                return ResourceManager.GetString("FragenEditVL_PBAnswer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Frage: {0}.
        /// </summary>
        internal static string FragenEditVL_PBQuestion {
            get {
                return ResourceManager.GetString("FragenEditVL_PBQuestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Antwort.
        /// </summary>
        internal static string FragenView_Antwort {
            get {
                return ResourceManager.GetString("FragenView_Antwort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Erledigt / Zeitpunkt.
        /// </summary>
        internal static string FragenView_Erledigt {
            get {
                return ResourceManager.GetString("FragenView_Erledigt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fachperson.
        /// </summary>
        internal static string FragenView_Fachperson {
            get {
                return ResourceManager.GetString("FragenView_Fachperson", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fragen / Eintrag.
        /// </summary>
        internal static string FragenView_Fragen {
            get {
                return ResourceManager.GetString("FragenView_Fragen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to an.
        /// </summary>
        internal static string FreiheitMassnahmeDetailPopupView_BeteiligtePersonen {
            get {
                return ResourceManager.GetString("FreiheitMassnahmeDetailPopupView_BeteiligtePersonen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Freiheitsbeschränkende Massnahme Nr {0} vom {1} bis {2}.
        /// </summary>
        internal static string FreiheitMassnahmeDetailPopupView_Caption {
            get {
                return ResourceManager.GetString("FreiheitMassnahmeDetailPopupView_Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Entscheidung.
        /// </summary>
        internal static string FreiheitMassnahmeDetailPopupView_Entscheidung {
            get {
                return ResourceManager.GetString("FreiheitMassnahmeDetailPopupView_Entscheidung", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nächste Überprüfung am.
        /// </summary>
        internal static string FreiheitMassnahmeDetailPopupView_NachsteUberprufungDatum {
            get {
                return ResourceManager.GetString("FreiheitMassnahmeDetailPopupView_NachsteUberprufungDatum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Überprüfung am.
        /// </summary>
        internal static string FreiheitMassnahmeDetailPopupView_UberprufungDatum {
            get {
                return ResourceManager.GetString("FreiheitMassnahmeDetailPopupView_UberprufungDatum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Was wurde geprüft.
        /// </summary>
        internal static string FreiheitMassnahmeDetailPopupView_WasGepruft {
            get {
                return ResourceManager.GetString("FreiheitMassnahmeDetailPopupView_WasGepruft", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Allgemeine Informationen.
        /// </summary>
        internal static string FreiheitMassnahmeEditView_Allgemeine {
            get {
                return ResourceManager.GetString("FreiheitMassnahmeEditView_Allgemeine", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Angewandte Alternativen.
        /// </summary>
        internal static string FreiheitMassnahmeEditView_Alternative {
            get {
                return ResourceManager.GetString("FreiheitMassnahmeEditView_Alternative", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bemerkung.
        /// </summary>
        internal static string FreiheitMassnahmeEditView_AlternativeBemerkung {
            get {
                return ResourceManager.GetString("FreiheitMassnahmeEditView_AlternativeBemerkung", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Begleitmassnahme.
        /// </summary>
        internal static string FreiheitMassnahmeEditView_BeglMassnahme {
            get {
                return ResourceManager.GetString("FreiheitMassnahmeEditView_BeglMassnahme", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bemerkung.
        /// </summary>
        internal static string FreiheitMassnahmeEditView_BeglMassnahmeBemerkung {
            get {
                return ResourceManager.GetString("FreiheitMassnahmeEditView_BeglMassnahmeBemerkung", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bis.
        /// </summary>
        internal static string FreiheitMassnahmeEditView_Bis {
            get {
                return ResourceManager.GetString("FreiheitMassnahmeEditView_Bis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Einschränkungsart.
        /// </summary>
        internal static string FreiheitMassnahmeEditView_EinschrArt {
            get {
                return ResourceManager.GetString("FreiheitMassnahmeEditView_EinschrArt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bemerkung.
        /// </summary>
        internal static string FreiheitMassnahmeEditView_EinschrArtBemerkung {
            get {
                return ResourceManager.GetString("FreiheitMassnahmeEditView_EinschrArtBemerkung", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to | Einschränkungsart.
        /// </summary>
        internal static string FreiheitMassnahmeEditView_EinschrArtFehler {
            get {
                return ResourceManager.GetString("FreiheitMassnahmeEditView_EinschrArtFehler", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bewohner rechtlich Betreuende über Ort und Grund informiert am.
        /// </summary>
        internal static string FreiheitMassnahmeEditView_EinschrEinwill {
            get {
                return ResourceManager.GetString("FreiheitMassnahmeEditView_EinschrEinwill", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bemerkung.
        /// </summary>
        internal static string FreiheitMassnahmeEditView_EinschrEinwillBemerkung {
            get {
                return ResourceManager.GetString("FreiheitMassnahmeEditView_EinschrEinwillBemerkung", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to | Einwilligung/Information.
        /// </summary>
        internal static string FreiheitMassnahmeEditView_EinschrEinwillFehler {
            get {
                return ResourceManager.GetString("FreiheitMassnahmeEditView_EinschrEinwillFehler", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Die Massnahme darf nur an diesem Ort durchgeführt werden.
        /// </summary>
        internal static string FreiheitMassnahmeEditView_EinschrEinwillOrt {
            get {
                return ResourceManager.GetString("FreiheitMassnahmeEditView_EinschrEinwillOrt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bemerkung.
        /// </summary>
        internal static string FreiheitMassnahmeEditView_EinschrEinwillOrtBemerkung {
            get {
                return ResourceManager.GetString("FreiheitMassnahmeEditView_EinschrEinwillOrtBemerkung", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Begründung / Indikation.
        /// </summary>
        internal static string FreiheitMassnahmeEditView_EinschrGrund {
            get {
                return ResourceManager.GetString("FreiheitMassnahmeEditView_EinschrGrund", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bemerkung.
        /// </summary>
        internal static string FreiheitMassnahmeEditView_EinschrGrundBemerkung {
            get {
                return ResourceManager.GetString("FreiheitMassnahmeEditView_EinschrGrundBemerkung", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to | Einschränkungsgrund.
        /// </summary>
        internal static string FreiheitMassnahmeEditView_EinschrGrundFehler {
            get {
                return ResourceManager.GetString("FreiheitMassnahmeEditView_EinschrGrundFehler", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Entscheid durch.
        /// </summary>
        internal static string FreiheitMassnahmeEditView_EinschrUnterschrift1 {
            get {
                return ResourceManager.GetString("FreiheitMassnahmeEditView_EinschrUnterschrift1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name, Vorname.
        /// </summary>
        internal static string FreiheitMassnahmeEditView_EinschrUnterschrift1Name {
            get {
                return ResourceManager.GetString("FreiheitMassnahmeEditView_EinschrUnterschrift1Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Entscheid durch.
        /// </summary>
        internal static string FreiheitMassnahmeEditView_EinschrUnterschrift2 {
            get {
                return ResourceManager.GetString("FreiheitMassnahmeEditView_EinschrUnterschrift2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name Vorname.
        /// </summary>
        internal static string FreiheitMassnahmeEditView_EinschrUnterschrift2Name {
            get {
                return ResourceManager.GetString("FreiheitMassnahmeEditView_EinschrUnterschrift2Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Entscheid durch.
        /// </summary>
        internal static string FreiheitMassnahmeEditView_EinschrUnterschrift3 {
            get {
                return ResourceManager.GetString("FreiheitMassnahmeEditView_EinschrUnterschrift3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name Vorname.
        /// </summary>
        internal static string FreiheitMassnahmeEditView_EinschrUnterschrift3Name {
            get {
                return ResourceManager.GetString("FreiheitMassnahmeEditView_EinschrUnterschrift3Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Entscheid durch.
        /// </summary>
        internal static string FreiheitMassnahmeEditView_EinschrUnterschrift4 {
            get {
                return ResourceManager.GetString("FreiheitMassnahmeEditView_EinschrUnterschrift4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name Vorname.
        /// </summary>
        internal static string FreiheitMassnahmeEditView_EinschrUnterschrift4Name {
            get {
                return ResourceManager.GetString("FreiheitMassnahmeEditView_EinschrUnterschrift4Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Entscheid durch.
        /// </summary>
        internal static string FreiheitMassnahmeEditView_EinschrUnterschrift5 {
            get {
                return ResourceManager.GetString("FreiheitMassnahmeEditView_EinschrUnterschrift5", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name Vorname.
        /// </summary>
        internal static string FreiheitMassnahmeEditView_EinschrUnterschrift5Name {
            get {
                return ResourceManager.GetString("FreiheitMassnahmeEditView_EinschrUnterschrift5Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Entscheid durch.
        /// </summary>
        internal static string FreiheitMassnahmeEditView_EinschrUnterschrift6 {
            get {
                return ResourceManager.GetString("FreiheitMassnahmeEditView_EinschrUnterschrift6", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name Vorname.
        /// </summary>
        internal static string FreiheitMassnahmeEditView_EinschrUnterschrift6Name {
            get {
                return ResourceManager.GetString("FreiheitMassnahmeEditView_EinschrUnterschrift6Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PflegeBericht.
        /// </summary>
        internal static string FreiheitMassnahmeEditView_EintragPB {
            get {
                return ResourceManager.GetString("FreiheitMassnahmeEditView_EintragPB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Angepasste Version.
        /// </summary>
        internal static string FreiheitMassnahmeEditView_Enhanced {
            get {
                return ResourceManager.GetString("FreiheitMassnahmeEditView_Enhanced", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Eingetretenes Ereignis.
        /// </summary>
        internal static string FreiheitMassnahmeEditView_Ereignis {
            get {
                return ResourceManager.GetString("FreiheitMassnahmeEditView_Ereignis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Kommentar.
        /// </summary>
        internal static string FreiheitMassnahmeEditView_EreignisKomment {
            get {
                return ResourceManager.GetString("FreiheitMassnahmeEditView_EreignisKomment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Massnahme Nr:.
        /// </summary>
        internal static string FreiheitMassnahmeEditView_Nr {
            get {
                return ResourceManager.GetString("FreiheitMassnahmeEditView_Nr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Speichern / Abbrechen.
        /// </summary>
        internal static string FreiheitMassnahmeEditView_Optionen {
            get {
                return ResourceManager.GetString("FreiheitMassnahmeEditView_Optionen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Freiheitsbeschränkung.
        /// </summary>
        internal static string FreiheitMassnahmeEditView_ReiterTyp {
            get {
                return ResourceManager.GetString("FreiheitMassnahmeEditView_ReiterTyp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to | Nähste Überprüfung nicht vor dem nächsten Tag.
        /// </summary>
        internal static string FreiheitMassnahmeEditView_Uberprufung2Fehler {
            get {
                return ResourceManager.GetString("FreiheitMassnahmeEditView_Uberprufung2Fehler", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Überprüfung am.
        /// </summary>
        internal static string FreiheitMassnahmeEditView_UberprufungDatum {
            get {
                return ResourceManager.GetString("FreiheitMassnahmeEditView_UberprufungDatum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to | Überprüfung.
        /// </summary>
        internal static string FreiheitMassnahmeEditView_UberprufungFehler {
            get {
                return ResourceManager.GetString("FreiheitMassnahmeEditView_UberprufungFehler", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ursachen.
        /// </summary>
        internal static string FreiheitMassnahmeEditView_Ursache {
            get {
                return ResourceManager.GetString("FreiheitMassnahmeEditView_Ursache", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bemerkung.
        /// </summary>
        internal static string FreiheitMassnahmeEditView_UrsacheBemerkung {
            get {
                return ResourceManager.GetString("FreiheitMassnahmeEditView_UrsacheBemerkung", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Verhalten.
        /// </summary>
        internal static string FreiheitMassnahmeEditView_Verhalten {
            get {
                return ResourceManager.GetString("FreiheitMassnahmeEditView_Verhalten", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bemerkung.
        /// </summary>
        internal static string FreiheitMassnahmeEditView_VerhaltenBemerkung {
            get {
                return ResourceManager.GetString("FreiheitMassnahmeEditView_VerhaltenBemerkung", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Von.
        /// </summary>
        internal static string FreiheitMassnahmeEditView_Von {
            get {
                return ResourceManager.GetString("FreiheitMassnahmeEditView_Von", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to | Die Dauer darf nicht weniger als eine Tag umfassen.
        /// </summary>
        internal static string FreiheitMassnahmeEditView_VonBisFehler {
            get {
                return ResourceManager.GetString("FreiheitMassnahmeEditView_VonBisFehler", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Einschränkungsart.
        /// </summary>
        internal static string FreiheitMassnahmeEditVL_EinschrArtFehler {
            get {
                return ResourceManager.GetString("FreiheitMassnahmeEditVL_EinschrArtFehler", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bewohner rechtlich Betreuende über Ort und Grund informiert am..
        /// </summary>
        internal static string FreiheitMassnahmeEditVL_EinschrEinwillFehler {
            get {
                return ResourceManager.GetString("FreiheitMassnahmeEditVL_EinschrEinwillFehler", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Begründung / Indikation.
        /// </summary>
        internal static string FreiheitMassnahmeEditVL_EinschrGrundFehler {
            get {
                return ResourceManager.GetString("FreiheitMassnahmeEditVL_EinschrGrundFehler", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nähste Überprüfung nicht vor dem nächsten Tag.
        /// </summary>
        internal static string FreiheitMassnahmeEditVL_Uberprufung2Fehler {
            get {
                return ResourceManager.GetString("FreiheitMassnahmeEditVL_Uberprufung2Fehler", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Überprüfung am.
        /// </summary>
        internal static string FreiheitMassnahmeEditVL_UberprufungFehler {
            get {
                return ResourceManager.GetString("FreiheitMassnahmeEditVL_UberprufungFehler", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Die Dauer darf nicht weniger als eine Tag umfassen.
        /// </summary>
        internal static string FreiheitMassnahmeEditVL_VonBisFehler {
            get {
                return ResourceManager.GetString("FreiheitMassnahmeEditVL_VonBisFehler", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Angewandte Alternativen.
        /// </summary>
        internal static string FreiheitMassnahmenEditView_Alternative {
            get {
                return ResourceManager.GetString("FreiheitMassnahmenEditView_Alternative", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Begleitmassnahmen.
        /// </summary>
        internal static string FreiheitMassnahmenEditView_BeglMassnahmen {
            get {
                return ResourceManager.GetString("FreiheitMassnahmenEditView_BeglMassnahmen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ursachen.
        /// </summary>
        internal static string FreiheitMassnahmenEditView_Ursache {
            get {
                return ResourceManager.GetString("FreiheitMassnahmenEditView_Ursache", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Verhalten.
        /// </summary>
        internal static string FreiheitMassnahmenEditView_Verhalten {
            get {
                return ResourceManager.GetString("FreiheitMassnahmenEditView_Verhalten", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to an.
        /// </summary>
        internal static string FreiheitMassnahmeView_BeteiligtePersonen {
            get {
                return ResourceManager.GetString("FreiheitMassnahmeView_BeteiligtePersonen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Einschränkungsart.
        /// </summary>
        internal static string FreiheitMassnahmeView_EinschrArt {
            get {
                return ResourceManager.GetString("FreiheitMassnahmeView_EinschrArt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Einschränkungsart Bemerkung.
        /// </summary>
        internal static string FreiheitMassnahmeView_EinschrArtBemerkung {
            get {
                return ResourceManager.GetString("FreiheitMassnahmeView_EinschrArtBemerkung", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Einschränkungsgrund.
        /// </summary>
        internal static string FreiheitMassnahmeView_EinschrGrund {
            get {
                return ResourceManager.GetString("FreiheitMassnahmeView_EinschrGrund", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Entscheid.
        /// </summary>
        internal static string FreiheitMassnahmeView_Entscheidung {
            get {
                return ResourceManager.GetString("FreiheitMassnahmeView_Entscheidung", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to vom {0} bis {1}.
        /// </summary>
        internal static string FreiheitMassnahmeView_FromTo {
            get {
                return ResourceManager.GetString("FreiheitMassnahmeView_FromTo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nächste Überprüfung am / bis.
        /// </summary>
        internal static string FreiheitMassnahmeView_NachsteUberprufungDatum {
            get {
                return ResourceManager.GetString("FreiheitMassnahmeView_NachsteUberprufungDatum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Überprüfung.
        /// </summary>
        internal static string FreiheitMassnahmeView_Uberprufung {
            get {
                return ResourceManager.GetString("FreiheitMassnahmeView_Uberprufung", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Überprüfung am.
        /// </summary>
        internal static string FreiheitMassnahmeView_UberprufungDatum {
            get {
                return ResourceManager.GetString("FreiheitMassnahmeView_UberprufungDatum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bemerkung.
        /// </summary>
        internal static string FreiheitMassnahmeView_VorzeitigAbgesetztBemerkung {
            get {
                return ResourceManager.GetString("FreiheitMassnahmeView_VorzeitigAbgesetztBemerkung", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Vorzeitig abgesetzt am.
        /// </summary>
        internal static string FreiheitMassnahmeView_VorzeitigAbgesetztDatum {
            get {
                return ResourceManager.GetString("FreiheitMassnahmeView_VorzeitigAbgesetztDatum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Visum.
        /// </summary>
        internal static string FreiheitMassnahmeView_VorzeitigAbgesetztVisum {
            get {
                return ResourceManager.GetString("FreiheitMassnahmeView_VorzeitigAbgesetztVisum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Vorzeitiges Absetzen der Massnahme.
        /// </summary>
        internal static string FreiheitMassnahmeView_VorzeitigAbsetzen {
            get {
                return ResourceManager.GetString("FreiheitMassnahmeView_VorzeitigAbsetzen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Was wurde geprüft.
        /// </summary>
        internal static string FreiheitMassnahmeView_WasGepruft {
            get {
                return ResourceManager.GetString("FreiheitMassnahmeView_WasGepruft", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Wahl und Nr. Massnahme.
        /// </summary>
        internal static string FreiheitMassnahmeView_WundNr {
            get {
                return ResourceManager.GetString("FreiheitMassnahmeView_WundNr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Allgemeine Informationen.
        /// </summary>
        internal static string GespracheEditView_Allgemeine {
            get {
                return ResourceManager.GetString("GespracheEditView_Allgemeine", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bemerkung / Thema (wenn nicht aufgelistet).
        /// </summary>
        internal static string GespracheEditView_BemerkungThema {
            get {
                return ResourceManager.GetString("GespracheEditView_BemerkungThema", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Datum.
        /// </summary>
        internal static string GespracheEditView_Datum {
            get {
                return ResourceManager.GetString("GespracheEditView_Datum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Dauer (Min).
        /// </summary>
        internal static string GespracheEditView_Dauer {
            get {
                return ResourceManager.GetString("GespracheEditView_Dauer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PflegeBericht.
        /// </summary>
        internal static string GespracheEditView_EintragPB {
            get {
                return ResourceManager.GetString("GespracheEditView_EintragPB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Eingetretenes Ereignis / Änderung.
        /// </summary>
        internal static string GespracheEditView_Ereignis {
            get {
                return ResourceManager.GetString("GespracheEditView_Ereignis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Kommentar.
        /// </summary>
        internal static string GespracheEditView_EreignisKomment {
            get {
                return ResourceManager.GetString("GespracheEditView_EreignisKomment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Datum, in der das Gespräch tatsächlich stattgefunden hat.
        /// </summary>
        internal static string GespracheEditView_GespracheDatum {
            get {
                return ResourceManager.GetString("GespracheEditView_GespracheDatum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Gespräch planen oder bereits am:.
        /// </summary>
        internal static string GespracheEditView_Ist {
            get {
                return ResourceManager.GetString("GespracheEditView_Ist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Speichern / Abbrechen.
        /// </summary>
        internal static string GespracheEditView_Optionen {
            get {
                return ResourceManager.GetString("GespracheEditView_Optionen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Formal.
        /// </summary>
        internal static string GespracheEditView_Prozedere {
            get {
                return ResourceManager.GetString("GespracheEditView_Prozedere", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Gespräche.
        /// </summary>
        internal static string GespracheEditView_ReiterTyp {
            get {
                return ResourceManager.GetString("GespracheEditView_ReiterTyp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Datum, vom das Gespräch stattfinden muss.
        /// </summary>
        internal static string GespracheEditView_Soll {
            get {
                return ResourceManager.GetString("GespracheEditView_Soll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Teilnehmende.
        /// </summary>
        internal static string GespracheEditView_Teilnehmende {
            get {
                return ResourceManager.GetString("GespracheEditView_Teilnehmende", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Gesprächsthema.
        /// </summary>
        internal static string GespracheEditView_Thema {
            get {
                return ResourceManager.GetString("GespracheEditView_Thema", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to | Dauer (Min).
        /// </summary>
        internal static string GespracheEditVL_DauerFehler {
            get {
                return ResourceManager.GetString("GespracheEditVL_DauerFehler", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to | Gesprächsthema.
        /// </summary>
        internal static string GespracheEditVL_ThemaFehler {
            get {
                return ResourceManager.GetString("GespracheEditVL_ThemaFehler", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bemerkung / Thema.
        /// </summary>
        internal static string GespracheView_BemerkungThema {
            get {
                return ResourceManager.GetString("GespracheView_BemerkungThema", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Dauer.
        /// </summary>
        internal static string GespracheView_Dauer {
            get {
                return ResourceManager.GetString("GespracheView_Dauer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Datum (Ist/Soll).
        /// </summary>
        internal static string GespracheView_GespracheDatum {
            get {
                return ResourceManager.GetString("GespracheView_GespracheDatum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Teilnehmende.
        /// </summary>
        internal static string GespracheView_Teilnehmende {
            get {
                return ResourceManager.GetString("GespracheView_Teilnehmende", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Gesprächsthema.
        /// </summary>
        internal static string GespracheView_Thema {
            get {
                return ResourceManager.GetString("GespracheView_Thema", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Haus: Alle.
        /// </summary>
        internal static string Global_AllHauses {
            get {
                return ResourceManager.GetString("Global_AllHauses", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Station: Alle.
        /// </summary>
        internal static string Global_AllStations {
            get {
                return ResourceManager.GetString("Global_AllStations", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to EDKM.
        /// </summary>
        internal static string Global_AppName {
            get {
                return ResourceManager.GetString("Global_AppName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Durchsuchen.
        /// </summary>
        internal static string Global_Browse {
            get {
                return ResourceManager.GetString("Global_Browse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Abbrechen.
        /// </summary>
        internal static string Global_Cancel {
            get {
                return ResourceManager.GetString("Global_Cancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Der Server kann nicht erreicht werden..
        /// </summary>
        internal static string Global_CannotConnectServer {
            get {
                return ResourceManager.GetString("Global_CannotConnectServer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Auswählen.
        /// </summary>
        internal static string Global_Choose {
            get {
                return ResourceManager.GetString("Global_Choose", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Leeren.
        /// </summary>
        internal static string Global_Clear {
            get {
                return ResourceManager.GetString("Global_Clear", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Close.
        /// </summary>
        internal static string Global_Close {
            get {
                return ResourceManager.GetString("Global_Close", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Das Update ist nicht möglich, weil der Datensatz im Datenbank geändert ist..
        /// </summary>
        internal static string Global_ConflictedRequest {
            get {
                return ResourceManager.GetString("Global_ConflictedRequest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Kopieren.
        /// </summary>
        internal static string Global_Copy {
            get {
                return ResourceManager.GetString("Global_Copy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}: Erstellt von {1} am {2}..
        /// </summary>
        internal static string Global_Created {
            get {
                return ResourceManager.GetString("Global_Created", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fehlermeldung.
        /// </summary>
        internal static string Global_DataConflictCaption {
            get {
                return ResourceManager.GetString("Global_DataConflictCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Die Datei im Arbeitsspeicher ist nicht auf dem neusten Stand. Diese Operation kann zu Datenverlust führen. Das Feld mit der neusten Änderung im Arbeitsspeicher ist: {0} mit der Wert: {1}. Wollen Sie die Operation wiederholen mit der Datei vom Datenbank?.
        /// </summary>
        internal static string Global_DataConflictMessage {
            get {
                return ResourceManager.GetString("Global_DataConflictMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Löschen.
        /// </summary>
        internal static string Global_Delete {
            get {
                return ResourceManager.GetString("Global_Delete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ändern.
        /// </summary>
        internal static string Global_Edit {
            get {
                return ResourceManager.GetString("Global_Edit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Es sind noch {0} Ereignis/se übrig..
        /// </summary>
        internal static string Global_EreignisFehler {
            get {
                return ResourceManager.GetString("Global_EreignisFehler", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fehler.
        /// </summary>
        internal static string Global_Error {
            get {
                return ResourceManager.GetString("Global_Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fehler.
        /// </summary>
        internal static string Global_Error2 {
            get {
                return ResourceManager.GetString("Global_Error2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Das Feld {0} darf nicht leer sein..
        /// </summary>
        internal static string Global_FieldValidationMandatory {
            get {
                return ResourceManager.GetString("Global_FieldValidationMandatory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Die Zahl {0} muss zwischen {1} und {2} sein..
        /// </summary>
        internal static string Global_FieldValidationRange {
            get {
                return ResourceManager.GetString("Global_FieldValidationRange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ein allgemeiner Fehler ist aufgetreten..
        /// </summary>
        internal static string Global_GeneralError {
            get {
                return ResourceManager.GetString("Global_GeneralError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Informationen aktualisiert am {0}.
        /// </summary>
        internal static string Global_Idle {
            get {
                return ResourceManager.GetString("Global_Idle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bilder werden aktualisiert.
        /// </summary>
        internal static string Global_Loading {
            get {
                return ResourceManager.GetString("Global_Loading", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Wechseln des Benutzers.
        /// </summary>
        internal static string Global_Logout {
            get {
                return ResourceManager.GetString("Global_Logout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}: Das Feld darf nicht weniger als {1}..
        /// </summary>
        internal static string Global_Min {
            get {
                return ResourceManager.GetString("Global_Min", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nein.
        /// </summary>
        internal static string Global_No {
            get {
                return ResourceManager.GetString("Global_No", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Keine Daten..
        /// </summary>
        internal static string Global_NoData {
            get {
                return ResourceManager.GetString("Global_NoData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Das Update ist nicht möglich, weil der Datensatz im Datenbank geändert ist..
        /// </summary>
        internal static string Global_NotAcceptableRequest {
            get {
                return ResourceManager.GetString("Global_NotAcceptableRequest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Datensatz nicht gefunden..
        /// </summary>
        internal static string Global_NotFound {
            get {
                return ResourceManager.GetString("Global_NotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ok.
        /// </summary>
        internal static string Global_Ok {
            get {
                return ResourceManager.GetString("Global_Ok", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} nicht gespeicherte Änderungen..
        /// </summary>
        internal static string Global_PendingWrites {
            get {
                return ResourceManager.GetString("Global_PendingWrites", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to, PflegeBericht.
        /// </summary>
        internal static string Global_Pflegebericht {
            get {
                return ResourceManager.GetString("Global_Pflegebericht", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} Pflegebericht wird automatisch erstellt..
        /// </summary>
        internal static string Global_PflegeberichtAutomatically {
            get {
                return ResourceManager.GetString("Global_PflegeberichtAutomatically", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sind Sie sicher, dass Sie alle Felder im Reiter {0} leeren wollen??.
        /// </summary>
        internal static string Global_ReallyClearReiter {
            get {
                return ResourceManager.GetString("Global_ReallyClearReiter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sind Sie sicher, dass Sie {0} Nr. {1} löschen wollen?.
        /// </summary>
        internal static string Global_ReallyDelete {
            get {
                return ResourceManager.GetString("Global_ReallyDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Wechselt der Benutzer jetzt?.
        /// </summary>
        internal static string Global_ReallyLogout {
            get {
                return ResourceManager.GetString("Global_ReallyLogout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Die Datei ist obsolet. Im Datenbank ist ein neuere Version vorhanden..
        /// </summary>
        internal static string Global_RecordConflict {
            get {
                return ResourceManager.GetString("Global_RecordConflict", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Datensatzkonflikt.
        /// </summary>
        internal static string Global_RecordConflict2 {
            get {
                return ResourceManager.GetString("Global_RecordConflict2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Informationen werden aktualisiert.
        /// </summary>
        internal static string Global_Refreshing {
            get {
                return ResourceManager.GetString("Global_Refreshing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reiter.
        /// </summary>
        internal static string Global_Reiter {
            get {
                return ResourceManager.GetString("Global_Reiter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Speichern.
        /// </summary>
        internal static string Global_Save {
            get {
                return ResourceManager.GetString("Global_Save", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Änderungen speichern?.
        /// </summary>
        internal static string Global_SaveChanges {
            get {
                return ResourceManager.GetString("Global_SaveChanges", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Speichere ....
        /// </summary>
        internal static string Global_Saving {
            get {
                return ResourceManager.GetString("Global_Saving", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Suchen.
        /// </summary>
        internal static string Global_Search {
            get {
                return ResourceManager.GetString("Global_Search", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ungültig Anmeldung. Überprüfen Sie den Benutzernamen und den Passwort..
        /// </summary>
        internal static string Global_UnauthorizedRequest {
            get {
                return ResourceManager.GetString("Global_UnauthorizedRequest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Version 2.01h, 14.05.2025.
        /// </summary>
        internal static string Global_Version {
            get {
                return ResourceManager.GetString("Global_Version", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ja.
        /// </summary>
        internal static string Global_Yes {
            get {
                return ResourceManager.GetString("Global_Yes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Allgemeine Informationen.
        /// </summary>
        internal static string InjektionEditView_Allgemeine {
            get {
                return ResourceManager.GetString("InjektionEditView_Allgemeine", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Applikation.
        /// </summary>
        internal static string InjektionEditView_Applikation {
            get {
                return ResourceManager.GetString("InjektionEditView_Applikation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Art/Weg.
        /// </summary>
        internal static string InjektionEditView_ApplikationArt {
            get {
                return ResourceManager.GetString("InjektionEditView_ApplikationArt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Konstante Auflösung über Dauer hinaus.
        /// </summary>
        internal static string InjektionEditView_AufDauer {
            get {
                return ResourceManager.GetString("InjektionEditView_AufDauer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to info.
        /// </summary>
        internal static string InjektionEditView_AufDauerInfo {
            get {
                return ResourceManager.GetString("InjektionEditView_AufDauerInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to OnDemand, Notfall, Fremdanamnese, Zusatzindikation.
        /// </summary>
        internal static string InjektionEditView_Bedarf {
            get {
                return ResourceManager.GetString("InjektionEditView_Bedarf", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bemerkung.
        /// </summary>
        internal static string InjektionEditView_BedarfBemerkung {
            get {
                return ResourceManager.GetString("InjektionEditView_BedarfBemerkung", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Menge.
        /// </summary>
        internal static string InjektionEditView_BedarfMenge {
            get {
                return ResourceManager.GetString("InjektionEditView_BedarfMenge", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tgl Max.
        /// </summary>
        internal static string InjektionEditView_BedarfTaglMax {
            get {
                return ResourceManager.GetString("InjektionEditView_BedarfTaglMax", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to BtM (Betäubungsmittel).
        /// </summary>
        internal static string InjektionEditView_Betaubungsmittel {
            get {
                return ResourceManager.GetString("InjektionEditView_Betaubungsmittel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bis.
        /// </summary>
        internal static string InjektionEditView_Bis {
            get {
                return ResourceManager.GetString("InjektionEditView_Bis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Durch App erfasst.
        /// </summary>
        internal static string InjektionEditView_Custom {
            get {
                return ResourceManager.GetString("InjektionEditView_Custom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bis.
        /// </summary>
        internal static string InjektionEditView_CustomBis {
            get {
                return ResourceManager.GetString("InjektionEditView_CustomBis", resourceCulture);
            }
        }
    }
}
