namespace DORRIVIK.Localizations {
    internal partial class Strings {
        
        internal static string SozBetreuView_SozBetreuBemerkung {
            get {
                return ResourceManager.GetString("SozBetreuView_SozBetreuBemerkung", resourceCulture);
            }
        }
        
        internal static string SozDienstEditView_Allgemeine {
            get {
                return ResourceManager.GetString("SozDienstEditView_Allgemeine", resourceCulture);
            }
        }
        
        internal static string SozDienstEditView_Bemerkung {
            get {
                return ResourceManager.GetString("SozDienstEditView_Bemerkung", resourceCulture);
            }
        }
        
        internal static string SozDienstEditView_Dauer {
            get {
                return ResourceManager.GetString("SozDienstEditView_Dauer", resourceCulture);
            }
        }
        
        internal static string SozDienstEditView_EintragPB {
            get {
                return ResourceManager.GetString("SozDienstEditView_EintragPB", resourceCulture);
            }
        }
        
        internal static string SozDienstEditView_Ereignis {
            get {
                return ResourceManager.GetString("SozDienstEditView_Ereignis", resourceCulture);
            }
        }
        
        internal static string SozDienstEditView_EreignisKomment {
            get {
                return ResourceManager.GetString("SozDienstEditView_EreignisKomment", resourceCulture);
            }
        }
        
        internal static string SozDienstEditView_Optionen {
            get {
                return ResourceManager.GetString("SozDienstEditView_Optionen", resourceCulture);
            }
        }
        
        internal static string SozDienstEditView_ReiterTyp {
            get {
                return ResourceManager.GetString("SozDienstEditView_ReiterTyp", resourceCulture);
            }
        }
        
        internal static string SozDienstEditView_SozDienst {
            get {
                return ResourceManager.GetString("SozDienstEditView_SozDienst", resourceCulture);
            }
        }
        
        internal static string SozDienstEditView_SozDienstBemerkung {
            get {
                return ResourceManager.GetString("SozDienstEditView_SozDienstBemerkung", resourceCulture);
            }
        }
        
        internal static string SozDienstEditView_SozDienstDatum {
            get {
                return ResourceManager.GetString("SozDienstEditView_SozDienstDatum", resourceCulture);
            }
        }
        
        internal static string SozDienstEditVL_DauerFehler {
            get {
                return ResourceManager.GetString("SozDienstEditVL_DauerFehler", resourceCulture);
            }
        }
        
        internal static string SozDienstEditVL_SozDienstFehler {
            get {
                return ResourceManager.GetString("SozDienstEditVL_SozDienstFehler", resourceCulture);
            }
        }
        
        internal static string SozDienstView_Bemerkung {
            get {
                return ResourceManager.GetString("SozDienstView_Bemerkung", resourceCulture);
            }
        }
        
        internal static string SozDienstView_Dauer {
            get {
                return ResourceManager.GetString("SozDienstView_Dauer", resourceCulture);
            }
        }
        
        internal static string SozDienstView_FromTo {
            get {
                return ResourceManager.GetString("SozDienstView_FromTo", resourceCulture);
            }
        }
        
        internal static string SozDienstView_SozDienst {
            get {
                return ResourceManager.GetString("SozDienstView_SozDienst", resourceCulture);
            }
        }
        
        internal static string SozDienstView_SozDienstBemerkung {
            get {
                return ResourceManager.GetString("SozDienstView_SozDienstBemerkung", resourceCulture);
            }
        }
        
        internal static string SturzProtokollEditView_Allgemeine {
            get {
                return ResourceManager.GetString("SturzProtokollEditView_Allgemeine", resourceCulture);
            }
        }
        
        internal static string SturzProtokollEditView_AngehorigeBemerkung {
            get {
                return ResourceManager.GetString("SturzProtokollEditView_AngehorigeBemerkung", resourceCulture);
            }
        }
        
        internal static string SturzProtokollEditView_Angehorigebericht {
            get {
                return ResourceManager.GetString("SturzProtokollEditView_Angehorigebericht", resourceCulture);
            }
        }
        
        internal static string SturzProtokollEditView_Arzt {
            get {
                return ResourceManager.GetString("SturzProtokollEditView_Arzt", resourceCulture);
            }
        }
        
        internal static string SturzProtokollEditView_Arztbericht {
            get {
                return ResourceManager.GetString("SturzProtokollEditView_Arztbericht", resourceCulture);
            }
        }
        
        internal static string SturzProtokollEditView_ArztberichtBemerkung {
            get {
                return ResourceManager.GetString("SturzProtokollEditView_ArztberichtBemerkung", resourceCulture);
            }
        }
        
        internal static string SturzProtokollEditView_ArztDiagnose {
            get {
                return ResourceManager.GetString("SturzProtokollEditView_ArztDiagnose", resourceCulture);
            }
        }
        
        internal static string SturzProtokollEditView_ArztEintragDatum {
            get {
                return ResourceManager.GetString("SturzProtokollEditView_ArztEintragDatum", resourceCulture);
            }
        }
        
        internal static string SturzProtokollEditView_ArztSturzFolgeBemerkung {
            get {
                return ResourceManager.GetString("SturzProtokollEditView_ArztSturzFolgeBemerkung", resourceCulture);
            }
        }
        
        internal static string SturzProtokollEditView_ArztWeitereMassnahmen {
            get {
                return ResourceManager.GetString("SturzProtokollEditView_ArztWeitereMassnahmen", resourceCulture);
            }
        }
        
        internal static string SturzProtokollEditView_BettGitter {
            get {
                return ResourceManager.GetString("SturzProtokollEditView_BettGitter", resourceCulture);
            }
        }
        
        internal static string SturzProtokollEditView_BettNiveau {
            get {
                return ResourceManager.GetString("SturzProtokollEditView_BettNiveau", resourceCulture);
            }
        }
        
        internal static string SturzProtokollEditView_BodenVerhaltnis {
            get {
                return ResourceManager.GetString("SturzProtokollEditView_BodenVerhaltnis", resourceCulture);
            }
        }
        
        internal static string SturzProtokollEditView_Dauer {
            get {
                return ResourceManager.GetString("SturzProtokollEditView_Dauer", resourceCulture);
            }
        }
        
        internal static string SturzProtokollEditView_EintragPB {
            get {
                return ResourceManager.GetString("SturzProtokollEditView_EintragPB", resourceCulture);
            }
        }
        
        internal static string SturzProtokollEditView_Enhanced {
            get {
                return ResourceManager.GetString("SturzProtokollEditView_Enhanced", resourceCulture);
            }
        }
        
        internal static string SturzProtokollEditView_Ereignis {
            get {
                return ResourceManager.GetString("SturzProtokollEditView_Ereignis", resourceCulture);
            }
        }
        
        internal static string SturzProtokollEditView_EreignisKomment {
            get {
                return ResourceManager.GetString("SturzProtokollEditView_EreignisKomment", resourceCulture);
            }
        }
        
        internal static string SturzProtokollEditView_LichtErreichbar {
            get {
                return ResourceManager.GetString("SturzProtokollEditView_LichtErreichbar", resourceCulture);
            }
        }
        
        internal static string SturzProtokollEditView_Optionen {
            get {
                return ResourceManager.GetString("SturzProtokollEditView_Optionen", resourceCulture);
            }
        }
        
        internal static string SturzProtokollEditView_PflegeIntensitat {
            get {
                return ResourceManager.GetString("SturzProtokollEditView_PflegeIntensitat", resourceCulture);
            }
        }
        
        internal static string SturzProtokollEditView_ReiterTyp {
            get {
                return ResourceManager.GetString("SturzProtokollEditView_ReiterTyp", resourceCulture);
            }
        }
        
        internal static string SturzProtokollEditView_Risiko {
            get {
                return ResourceManager.GetString("SturzProtokollEditView_Risiko", resourceCulture);
            }
        }
        
        internal static string SturzProtokollEditView_RisikoMedikament {
            get {
                return ResourceManager.GetString("SturzProtokollEditView_RisikoMedikament", resourceCulture);
            }
        }
        
        internal static string SturzProtokollEditView_RisikoMedikamentBemerkung {
            get {
                return ResourceManager.GetString("SturzProtokollEditView_RisikoMedikamentBemerkung", resourceCulture);
            }
        }
        
        internal static string SturzProtokollEditView_RollenRader {
            get {
                return ResourceManager.GetString("SturzProtokollEditView_RollenRader", resourceCulture);
            }
        }
        
        internal static string SturzProtokollEditView_RufGlockErreichbar {
            get {
                return ResourceManager.GetString("SturzProtokollEditView_RufGlockErreichbar", resourceCulture);
            }
        }
        
        internal static string SturzProtokollEditView_Schuhwerk {
            get {
                return ResourceManager.GetString("SturzProtokollEditView_Schuhwerk", resourceCulture);
            }
        }
        
        internal static string SturzProtokollEditView_SpitalEinweis {
            get {
                return ResourceManager.GetString("SturzProtokollEditView_SpitalEinweis", resourceCulture);
            }
        }
        
        internal static string SturzProtokollEditView_Spitaleinweisung {
            get {
                return ResourceManager.GetString("SturzProtokollEditView_Spitaleinweisung", resourceCulture);
            }
        }
        
        internal static string SturzProtokollEditView_SpitaleinweisungBemerkung {
            get {
                return ResourceManager.GetString("SturzProtokollEditView_SpitaleinweisungBemerkung", resourceCulture);
            }
        }
        
        internal static string SturzProtokollEditView_SturzArt {
            get {
                return ResourceManager.GetString("SturzProtokollEditView_SturzArt", resourceCulture);
            }
        }
        
        internal static string SturzProtokollEditView_SturzArtBemerkung {
            get {
                return ResourceManager.GetString("SturzProtokollEditView_SturzArtBemerkung", resourceCulture);
            }
        }
        
        internal static string SturzProtokollEditView_SturzBeschreibung {
            get {
                return ResourceManager.GetString("SturzProtokollEditView_SturzBeschreibung", resourceCulture);
            }
        }
        
        internal static string SturzProtokollEditView_SturzFolgen {
            get {
                return ResourceManager.GetString("SturzProtokollEditView_SturzFolgen", resourceCulture);
            }
        }
        
        internal static string SturzProtokollEditView_SturzFolgenBemerkung {
            get {
                return ResourceManager.GetString("SturzProtokollEditView_SturzFolgenBemerkung", resourceCulture);
            }
        }
        
        internal static string SturzProtokollEditView_SturzHosen {
            get {
                return ResourceManager.GetString("SturzProtokollEditView_SturzHosen", resourceCulture);
            }
        }
        
        internal static string SturzProtokollEditView_SturzInten {
            get {
                return ResourceManager.GetString("SturzProtokollEditView_SturzInten", resourceCulture);
            }
        }
        
        internal static string SturzProtokollEditView_SturzMang {
            get {
                return ResourceManager.GetString("SturzProtokollEditView_SturzMang", resourceCulture);
            }
        }
        
        internal static string SturzProtokollEditView_SturzMarzt {
            get {
                return ResourceManager.GetString("SturzProtokollEditView_SturzMarzt", resourceCulture);
            }
        }
        
        internal static string SturzProtokollEditView_SturzMpdl {
            get {
                return ResourceManager.GetString("SturzProtokollEditView_SturzMpdl", resourceCulture);
            }
        }
        
        internal static string SturzProtokollEditView_SturzOrt {
            get {
                return ResourceManager.GetString("SturzProtokollEditView_SturzOrt", resourceCulture);
            }
        }
        
        internal static string SturzProtokollEditView_SturzOrtBemerkung {
            get {
                return ResourceManager.GetString("SturzProtokollEditView_SturzOrtBemerkung", resourceCulture);
            }
        }
        
        internal static string SturzProtokollEditView_SturzProtokollDatum {
            get {
                return ResourceManager.GetString("SturzProtokollEditView_SturzProtokollDatum", resourceCulture);
            }
        }
        
        internal static string SturzProtokollEditView_SturzRoen {
            get {
                return ResourceManager.GetString("SturzProtokollEditView_SturzRoen", resourceCulture);
            }
        }
        
        internal static string SturzProtokollEditView_SturzUrsache {
            get {
                return ResourceManager.GetString("SturzProtokollEditView_SturzUrsache", resourceCulture);
            }
        }
        
        internal static string SturzProtokollEditView_SturzUrsacheBemerkung {
            get {
                return ResourceManager.GetString("SturzProtokollEditView_SturzUrsacheBemerkung", resourceCulture);
            }
        }
        
        internal static string SturzProtokollEditView_SturzZeitpunktDatum {
            get {
                return ResourceManager.GetString("SturzProtokollEditView_SturzZeitpunktDatum", resourceCulture);
            }
        }
        
        internal static string SturzProtokollEditView_VerletzungArt {
            get {
                return ResourceManager.GetString("SturzProtokollEditView_VerletzungArt", resourceCulture);
            }
        }
        
        internal static string SturzProtokollEditView_VerletzungArtBemerkung {
            get {
                return ResourceManager.GetString("SturzProtokollEditView_VerletzungArtBemerkung", resourceCulture);
            }
        }
        
        internal static string SturzProtokollView_ArztEintragDatum {
            get {
                return ResourceManager.GetString("SturzProtokollView_ArztEintragDatum", resourceCulture);
            }
        }
        
        internal static string SturzProtokollView_Dauer {
            get {
                return ResourceManager.GetString("SturzProtokollView_Dauer", resourceCulture);
            }
        }
        
        internal static string SturzProtokollView_EintragArzt {
            get {
                return ResourceManager.GetString("SturzProtokollView_EintragArzt", resourceCulture);
            }
        }
        
        internal static string SturzProtokollView_SturzArtBemerkung {
            get {
                return ResourceManager.GetString("SturzProtokollView_SturzArtBemerkung", resourceCulture);
            }
        }
        
        internal static string SturzProtokollView_SturzArtName {
            get {
                return ResourceManager.GetString("SturzProtokollView_SturzArtName", resourceCulture);
            }
        }
        
        internal static string SturzProtokollView_SturzOrtBemerkung {
            get {
                return ResourceManager.GetString("SturzProtokollView_SturzOrtBemerkung", resourceCulture);
            }
        }
        
        internal static string SturzProtokollView_SturzOrtName {
            get {
                return ResourceManager.GetString("SturzProtokollView_SturzOrtName", resourceCulture);
            }
        }
        
        internal static string SturzProtokollView_SturzZeitpunkt {
            get {
                return ResourceManager.GetString("SturzProtokollView_SturzZeitpunkt", resourceCulture);
            }
        }
        
        internal static string TerminEditPopupView_Fachperson {
            get {
                return ResourceManager.GetString("TerminEditPopupView_Fachperson", resourceCulture);
            }
        }
        
        internal static string TerminEditPopupView_Mitarbeiter {
            get {
                return ResourceManager.GetString("TerminEditPopupView_Mitarbeiter", resourceCulture);
            }
        }
        
        internal static string TerminEditPopupView_Ressource {
            get {
                return ResourceManager.GetString("TerminEditPopupView_Ressource", resourceCulture);
            }
        }
        
        internal static string TerminEditView_Allgemeine {
            get {
                return ResourceManager.GetString("TerminEditView_Allgemeine", resourceCulture);
            }
        }
        
        internal static string TerminEditView_Bemerkung {
            get {
                return ResourceManager.GetString("TerminEditView_Bemerkung", resourceCulture);
            }
        }
        
        internal static string TerminEditView_Bis {
            get {
                return ResourceManager.GetString("TerminEditView_Bis", resourceCulture);
            }
        }
        
        internal static string TerminEditView_EintragPB {
            get {
                return ResourceManager.GetString("TerminEditView_EintragPB", resourceCulture);
            }
        }
        
        internal static string TerminEditView_Ereignis {
            get {
                return ResourceManager.GetString("TerminEditView_Ereignis", resourceCulture);
            }
        }
        
        internal static string TerminEditView_EreignisKomment {
            get {
                return ResourceManager.GetString("TerminEditView_EreignisKomment", resourceCulture);
            }
        }
        
        internal static string TerminEditView_Fachperson {
            get {
                return ResourceManager.GetString("TerminEditView_Fachperson", resourceCulture);
            }
        }
        
        internal static string TerminEditView_Mitarbeiter {
            get {
                return ResourceManager.GetString("TerminEditView_Mitarbeiter", resourceCulture);
            }
        }
        
        internal static string TerminEditView_Optionen {
            get {
                return ResourceManager.GetString("TerminEditView_Optionen", resourceCulture);
            }
        }
        
        internal static string TerminEditView_ReiterTyp {
            get {
                return ResourceManager.GetString("TerminEditView_ReiterTyp", resourceCulture);
            }
        }
        
        internal static string TerminEditView_Ressource {
            get {
                return ResourceManager.GetString("TerminEditView_Ressource", resourceCulture);
            }
        }
        
        internal static string TerminEditView_TerminKategorie {
            get {
                return ResourceManager.GetString("TerminEditView_TerminKategorie", resourceCulture);
            }
        }
        
        internal static string TerminEditView_Von {
            get {
                return ResourceManager.GetString("TerminEditView_Von", resourceCulture);
            }
        }
        
        internal static string TerminEditView_Wiederholung {
            get {
                return ResourceManager.GetString("TerminEditView_Wiederholung", resourceCulture);
            }
        }
        
        internal static string TerminEditView_WiederholungRemove {
            get {
                return ResourceManager.GetString("TerminEditView_WiederholungRemove", resourceCulture);
            }
        }
        
        internal static string TerminView_Bemerkung {
            get {
                return ResourceManager.GetString("TerminView_Bemerkung", resourceCulture);
            }
        }
        
        internal static string TerminView_CurrentDay {
            get {
                return ResourceManager.GetString("TerminView_CurrentDay", resourceCulture);
            }
        }
        
        internal static string TerminView_CurrentWeek {
            get {
                return ResourceManager.GetString("TerminView_CurrentWeek", resourceCulture);
            }
        }
        
        internal static string TerminView_Fachperson {
            get {
                return ResourceManager.GetString("TerminView_Fachperson", resourceCulture);
            }
        }
        
        internal static string TerminView_FromTo {
            get {
                return ResourceManager.GetString("TerminView_FromTo", resourceCulture);
            }
        }
        
        internal static string TerminView_Mitarbeiter {
            get {
                return ResourceManager.GetString("TerminView_Mitarbeiter", resourceCulture);
            }
        }
        
        internal static string TerminView_Resources {
            get {
                return ResourceManager.GetString("TerminView_Resources", resourceCulture);
            }
        }
        
        internal static string TerminView_Ressource {
            get {
                return ResourceManager.GetString("TerminView_Ressource", resourceCulture);
            }
        }
        
        internal static string TerminView_TerminKategorie {
            get {
                return ResourceManager.GetString("TerminView_TerminKategorie", resourceCulture);
            }
        }
        
        internal static string TerminVL_TerminOrSerieDelete {
            get {
                return ResourceManager.GetString("TerminVL_TerminOrSerieDelete", resourceCulture);
            }
        }
        
        internal static string TerminVL_TerminOrSerieEdit {
            get {
                return ResourceManager.GetString("TerminVL_TerminOrSerieEdit", resourceCulture);
            }
        }
        
        internal static string TerminWiederholungPopupView_Alle {
            get {
                return ResourceManager.GetString("TerminWiederholungPopupView_Alle", resourceCulture);
            }
        }
        
        internal static string TerminWiederholungPopupView_Am {
            get {
                return ResourceManager.GetString("TerminWiederholungPopupView_Am", resourceCulture);
            }
        }
        
        internal static string TerminWiederholungPopupView_Beginn {
            get {
                return ResourceManager.GetString("TerminWiederholungPopupView_Beginn", resourceCulture);
            }
        }
        
        internal static string TerminWiederholungPopupView_Dauer {
            get {
                return ResourceManager.GetString("TerminWiederholungPopupView_Dauer", resourceCulture);
            }
        }
        
        internal static string TerminWiederholungPopupView_Di {
            get {
                return ResourceManager.GetString("TerminWiederholungPopupView_Di", resourceCulture);
            }
        }
        
        internal static string TerminWiederholungPopupView_Do {
            get {
                return ResourceManager.GetString("TerminWiederholungPopupView_Do", resourceCulture);
            }
        }
        
        internal static string TerminWiederholungPopupView_EndeAm {
            get {
                return ResourceManager.GetString("TerminWiederholungPopupView_EndeAm", resourceCulture);
            }
        }
        
        internal static string TerminWiederholungPopupView_EndeNach {
            get {
                return ResourceManager.GetString("TerminWiederholungPopupView_EndeNach", resourceCulture);
            }
        }
        
        internal static string TerminWiederholungPopupView_Fr {
            get {
                return ResourceManager.GetString("TerminWiederholungPopupView_Fr", resourceCulture);
            }
        }
        
        internal static string TerminWiederholungPopupView_Im {
            get {
                return ResourceManager.GetString("TerminWiederholungPopupView_Im", resourceCulture);
            }
        }
        
        internal static string TerminWiederholungPopupView_Jarlich {
            get {
                return ResourceManager.GetString("TerminWiederholungPopupView_Jarlich", resourceCulture);
            }
        }
        
        internal static string TerminWiederholungPopupView_Jedem {
            get {
                return ResourceManager.GetString("TerminWiederholungPopupView_Jedem", resourceCulture);
            }
        }
        
        internal static string TerminWiederholungPopupView_JedenAlle {
            get {
                return ResourceManager.GetString("TerminWiederholungPopupView_JedenAlle", resourceCulture);
            }
        }
        
        internal static string TerminWiederholungPopupView_JedenArbeitstag {
            get {
                return ResourceManager.GetString("TerminWiederholungPopupView_JedenArbeitstag", resourceCulture);
            }
        }
        
        internal static string TerminWiederholungPopupView_Jedes {
            get {
                return ResourceManager.GetString("TerminWiederholungPopupView_Jedes", resourceCulture);
            }
        }
        
        internal static string TerminWiederholungPopupView_Mi {
            get {
                return ResourceManager.GetString("TerminWiederholungPopupView_Mi", resourceCulture);
            }
        }
        
        internal static string TerminWiederholungPopupView_MissingMAmTag {
            get {
                return ResourceManager.GetString("TerminWiederholungPopupView_MissingMAmTag", resourceCulture);
            }
        }
        
        internal static string TerminWiederholungPopupView_MissingMJedeMonates {
            get {
                return ResourceManager.GetString("TerminWiederholungPopupView_MissingMJedeMonates", resourceCulture);
            }
        }
        
        internal static string TerminWiederholungPopupView_MissingSerienAnzahl {
            get {
                return ResourceManager.GetString("TerminWiederholungPopupView_MissingSerienAnzahl", resourceCulture);
            }
        }
        
        internal static string TerminWiederholungPopupView_MissingTTage {
            get {
                return ResourceManager.GetString("TerminWiederholungPopupView_MissingTTage", resourceCulture);
            }
        }
        
        internal static string TerminWiederholungPopupView_MissingWeekday {
            get {
                return ResourceManager.GetString("TerminWiederholungPopupView_MissingWeekday", resourceCulture);
            }
        }
        
        internal static string TerminWiederholungPopupView_MissingWochen {
            get {
                return ResourceManager.GetString("TerminWiederholungPopupView_MissingWochen", resourceCulture);
            }
        }
        
        internal static string TerminWiederholungPopupView_MissingYTag {
            get {
                return ResourceManager.GetString("TerminWiederholungPopupView_MissingYTag", resourceCulture);
            }
        }
        
        internal static string TerminWiederholungPopupView_Mo {
            get {
                return ResourceManager.GetString("TerminWiederholungPopupView_Mo", resourceCulture);
            }
        }
        
        internal static string TerminWiederholungPopupView_Monates {
            get {
                return ResourceManager.GetString("TerminWiederholungPopupView_Monates", resourceCulture);
            }
        }
        
        internal static string TerminWiederholungPopupView_Monatlich {
            get {
                return ResourceManager.GetString("TerminWiederholungPopupView_Monatlich", resourceCulture);
            }
        }
        
        internal static string TerminWiederholungPopupView_Sa {
            get {
                return ResourceManager.GetString("TerminWiederholungPopupView_Sa", resourceCulture);
            }
        }
        
        internal static string TerminWiederholungPopupView_So {
            get {
                return ResourceManager.GetString("TerminWiederholungPopupView_So", resourceCulture);
            }
        }
        
        internal static string TerminWiederholungPopupView_Tage {
            get {
                return ResourceManager.GetString("TerminWiederholungPopupView_Tage", resourceCulture);
            }
        }
        
        internal static string TerminWiederholungPopupView_TagJedes {
            get {
                return ResourceManager.GetString("TerminWiederholungPopupView_TagJedes", resourceCulture);
            }
        }
        
        internal static string TerminWiederholungPopupView_Taglich {
            get {
                return ResourceManager.GetString("TerminWiederholungPopupView_Taglich", resourceCulture);
            }
        }
        
        internal static string TerminWiederholungPopupView_Wiederholung {
            get {
                return ResourceManager.GetString("TerminWiederholungPopupView_Wiederholung", resourceCulture);
            }
        }
        
        internal static string TerminWiederholungPopupView_Wiederholungen {
            get {
                return ResourceManager.GetString("TerminWiederholungPopupView_Wiederholungen", resourceCulture);
            }
        }
        
        internal static string TerminWiederholungPopupView_Wochen {
            get {
                return ResourceManager.GetString("TerminWiederholungPopupView_Wochen", resourceCulture);
            }
        }
        
        internal static string TerminWiederholungPopupView_Wochentlich {
            get {
                return ResourceManager.GetString("TerminWiederholungPopupView_Wochentlich", resourceCulture);
            }
        }
        
        internal static string TimeSelector_Header {
            get {
                return ResourceManager.GetString("TimeSelector_Header", resourceCulture);
            }
        }
        
        internal static string TimeSpanConverterDays {
            get {
                return ResourceManager.GetString("TimeSpanConverterDays", resourceCulture);
            }
        }
        
        internal static string TimeSpanConverterHours {
            get {
                return ResourceManager.GetString("TimeSpanConverterHours", resourceCulture);
            }
        }
        
        internal static string TimeSpanConverterMinutes {
            get {
                return ResourceManager.GetString("TimeSpanConverterMinutes", resourceCulture);
            }
        }
        
        internal static string TimeSpanConverterMonths {
            get {
                return ResourceManager.GetString("TimeSpanConverterMonths", resourceCulture);
            }
        }
        
        internal static string TimeSpanConverterSeconds {
            get {
                return ResourceManager.GetString("TimeSpanConverterSeconds", resourceCulture);
            }
        }
        
        internal static string TimeSpanConverterWeeks {
            get {
                return ResourceManager.GetString("TimeSpanConverterWeeks", resourceCulture);
            }
        }
        
        internal static string TimeSpanConverterYears {
            get {
                return ResourceManager.GetString("TimeSpanConverterYears", resourceCulture);
            }
        }
        
        internal static string UserBrowsePopupView_Browse {
            get {
                return ResourceManager.GetString("UserBrowsePopupView_Browse", resourceCulture);
            }
        }
        
        internal static string UserBrowsePopupView_Kuerzel {
            get {
                return ResourceManager.GetString("UserBrowsePopupView_Kuerzel", resourceCulture);
            }
        }
        
        internal static string UserBrowsePopupView_Nachname {
            get {
                return ResourceManager.GetString("UserBrowsePopupView_Nachname", resourceCulture);
            }
        }
        
        internal static string UserBrowsePopupView_Vorname {
            get {
                return ResourceManager.GetString("UserBrowsePopupView_Vorname", resourceCulture);
            }
        }
        
        internal static string UserProfileView_AssignPhoto {
            get {
                return ResourceManager.GetString("UserProfileView_AssignPhoto", resourceCulture);
            }
        }
        
        internal static string UserProfileView_Autolock {
            get {
                return ResourceManager.GetString("UserProfileView_Autolock", resourceCulture);
            }
        }
        
        internal static string UserProfileView_AutolockHint {
            get {
                return ResourceManager.GetString("UserProfileView_AutolockHint", resourceCulture);
            }
        }
        
        internal static string UserProfileView_Automode {
            get {
                return ResourceManager.GetString("UserProfileView_Automode", resourceCulture);
            }
        }
        
        internal static string UserProfileView_AutomodeHint {
            get {
                return ResourceManager.GetString("UserProfileView_AutomodeHint", resourceCulture);
            }
        }
        
        internal static string UserProfileView_DefaultHaus {
            get {
                return ResourceManager.GetString("UserProfileView_DefaultHaus", resourceCulture);
            }
        }
        
        internal static string UserProfileView_DefaultPlanungstyp {
            get {
                return ResourceManager.GetString("UserProfileView_DefaultPlanungstyp", resourceCulture);
            }
        }
        
        internal static string UserProfileView_DefaultStation {
            get {
                return ResourceManager.GetString("UserProfileView_DefaultStation", resourceCulture);
            }
        }
        
        internal static string UserProfileView_PIN {
            get {
                return ResourceManager.GetString("UserProfileView_PIN", resourceCulture);
            }
        }
        
        internal static string UserProfileView_PINVerify {
            get {
                return ResourceManager.GetString("UserProfileView_PINVerify", resourceCulture);
            }
        }
        
        internal static string UserProfileView_RemovePhoto {
            get {
                return ResourceManager.GetString("UserProfileView_RemovePhoto", resourceCulture);
            }
        }
        
        internal static string UserProfileVL_Caption {
            get {
                return ResourceManager.GetString("UserProfileVL_Caption", resourceCulture);
            }
        }
        
        internal static string UserProfileVL_MissingPIN {
            get {
                return ResourceManager.GetString("UserProfileVL_MissingPIN", resourceCulture);
            }
        }
        
        internal static string UserProfileVL_PINDigit {
            get {
                return ResourceManager.GetString("UserProfileVL_PINDigit", resourceCulture);
            }
        }
        
        internal static string UserProfileVL_PINVerify {
            get {
                return ResourceManager.GetString("UserProfileVL_PINVerify", resourceCulture);
            }
        }
        
        internal static string VerfugungEditView_Bis {
            get {
                return ResourceManager.GetString("VerfugungEditView_Bis", resourceCulture);
            }
        }
        
        internal static string VerfugungEditView_Datum {
            get {
                return ResourceManager.GetString("VerfugungEditView_Datum", resourceCulture);
            }
        }
        
        internal static string VerfugungEditView_Dokument {
            get {
                return ResourceManager.GetString("VerfugungEditView_Dokument", resourceCulture);
            }
        }
        
        internal static string VerfugungEditView_Intensitat {
            get {
                return ResourceManager.GetString("VerfugungEditView_Intensitat", resourceCulture);
            }
        }
        
        internal static string VerfugungEditView_IntensitatBemerkung {
            get {
                return ResourceManager.GetString("VerfugungEditView_IntensitatBemerkung", resourceCulture);
            }
        }
        
        internal static string VerfugungEditView_Patientverfugung {
            get {
                return ResourceManager.GetString("VerfugungEditView_Patientverfugung", resourceCulture);
            }
        }
        
        internal static string VerfugungEditView_PatientverfugungBemerkung {
            get {
                return ResourceManager.GetString("VerfugungEditView_PatientverfugungBemerkung", resourceCulture);
            }
        }
        
        internal static string VerfugungEditView_Reanimation {
            get {
                return ResourceManager.GetString("VerfugungEditView_Reanimation", resourceCulture);
            }
        }
        
        internal static string VerfugungEditView_ReanimationBemerkung {
            get {
                return ResourceManager.GetString("VerfugungEditView_ReanimationBemerkung", resourceCulture);
            }
        }
        
        internal static string VerfugungEditVL_PatientverfugungFehler {
            get {
                return ResourceManager.GetString("VerfugungEditVL_PatientverfugungFehler", resourceCulture);
            }
        }
        
        internal static string VerfugungEditVL_ReanimationFehler {
            get {
                return ResourceManager.GetString("VerfugungEditVL_ReanimationFehler", resourceCulture);
            }
        }
        
        internal static string VerfugungView_Bemerkung {
            get {
                return ResourceManager.GetString("VerfugungView_Bemerkung", resourceCulture);
            }
        }
        
        internal static string VerfugungView_CreatedBy {
            get {
                return ResourceManager.GetString("VerfugungView_CreatedBy", resourceCulture);
            }
        }
        
        internal static string VerfugungView_CreatedOn {
            get {
                return ResourceManager.GetString("VerfugungView_CreatedOn", resourceCulture);
            }
        }
        
        internal static string VerfugungView_Doktyp {
            get {
                return ResourceManager.GetString("VerfugungView_Doktyp", resourceCulture);
            }
        }
        
        internal static string VerfugungView_Dokumente {
            get {
                return ResourceManager.GetString("VerfugungView_Dokumente", resourceCulture);
            }
        }
        
        internal static string VerfugungView_DokumentName {
            get {
                return ResourceManager.GetString("VerfugungView_DokumentName", resourceCulture);
            }
        }
    }
}
