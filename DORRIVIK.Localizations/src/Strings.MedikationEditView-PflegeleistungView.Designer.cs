namespace DORRIVIK.Localizations {
    /// <summary>
    ///   Eine stark typisierte Ressourcenklasse zum Suchen von lokalisierten Zeichenfolgen usw.
    /// </summary>
    // Diese Klasse wurde von der StronglyTypedResourceBuilder automatisch generiert
    // -Klasse über ein Tool wie ResGen oder Visual Studio automatisch generiert.
    // Um einen Member hinzuzufügen oder zu entfernen, bearbeiten Sie die .ResX-Datei und führen Sie dann ResGen
    // mit der /str-Option erneut aus, oder Sie erstellen Ihr VS-Projekt neu.
    internal partial class Strings {
        
        internal static string MedikationEditView_CustomZeitraum {
            get {
                return ResourceManager.GetString("MedikationEditView_CustomZeitraum", resourceCulture);
            }
        }
        
        internal static string MedikationEditView_Datum {
            get {
                return ResourceManager.GetString("MedikationEditView_Datum", resourceCulture);
            }
        }
        
        internal static string MedikationEditView_Dauer {
            get {
                return ResourceManager.GetString("MedikationEditView_Dauer", resourceCulture);
            }
        }
        
        internal static string MedikationEditView_Dosierung {
            get {
                return ResourceManager.GetString("MedikationEditView_Dosierung", resourceCulture);
            }
        }
        
        internal static string MedikationEditView_EintragLN {
            get {
                return ResourceManager.GetString("MedikationEditView_EintragLN", resourceCulture);
            }
        }
        
        internal static string MedikationEditView_EintragPB {
            get {
                return ResourceManager.GetString("MedikationEditView_EintragPB", resourceCulture);
            }
        }
        
        internal static string MedikationEditView_Ereignis {
            get {
                return ResourceManager.GetString("MedikationEditView_Ereignis", resourceCulture);
            }
        }
        
        internal static string MedikationEditView_EreignisKomment {
            get {
                return ResourceManager.GetString("MedikationEditView_EreignisKomment", resourceCulture);
            }
        }
        
        internal static string MedikationEditView_Erlauterung {
            get {
                return ResourceManager.GetString("MedikationEditView_Erlauterung", resourceCulture);
            }
        }
        
        internal static string MedikationEditView_FachPerson {
            get {
                return ResourceManager.GetString("MedikationEditView_FachPerson", resourceCulture);
            }
        }
        
        internal static string MedikationEditView_FachPersonKomment {
            get {
                return ResourceManager.GetString("MedikationEditView_FachPersonKomment", resourceCulture);
            }
        }
        
        internal static string MedikationEditView_Intervall {
            get {
                return ResourceManager.GetString("MedikationEditView_Intervall", resourceCulture);
            }
        }
        
        internal static string MedikationEditView_IntervallAlle {
            get {
                return ResourceManager.GetString("MedikationEditView_IntervallAlle", resourceCulture);
            }
        }
        
        internal static string MedikationEditView_IntervallBis {
            get {
                return ResourceManager.GetString("MedikationEditView_IntervallBis", resourceCulture);
            }
        }
        
        internal static string MedikationEditView_IntervallMenge {
            get {
                return ResourceManager.GetString("MedikationEditView_IntervallMenge", resourceCulture);
            }
        }
        
        internal static string MedikationEditView_IntervallVon {
            get {
                return ResourceManager.GetString("MedikationEditView_IntervallVon", resourceCulture);
            }
        }
        
        internal static string MedikationEditView_IntervallZeitPunkt {
            get {
                return ResourceManager.GetString("MedikationEditView_IntervallZeitPunkt", resourceCulture);
            }
        }
        
        internal static string MedikationEditView_IntervallZeitraum {
            get {
                return ResourceManager.GetString("MedikationEditView_IntervallZeitraum", resourceCulture);
            }
        }
        
        internal static string MedikationEditView_Limitation {
            get {
                return ResourceManager.GetString("MedikationEditView_Limitation", resourceCulture);
            }
        }
        
        internal static string MedikationEditView_Medikament {
            get {
                return ResourceManager.GetString("MedikationEditView_Medikament", resourceCulture);
            }
        }
        
        internal static string MedikationEditView_MedikamentKomment {
            get {
                return ResourceManager.GetString("MedikationEditView_MedikamentKomment", resourceCulture);
            }
        }
        
        internal static string MedikationEditView_MedikamentTyp {
            get {
                return ResourceManager.GetString("MedikationEditView_MedikamentTyp", resourceCulture);
            }
        }
        
        internal static string MedikationEditView_MedikationArt {
            get {
                return ResourceManager.GetString("MedikationEditView_MedikationArt", resourceCulture);
            }
        }
        
        internal static string MedikationEditView_Optionen {
            get {
                return ResourceManager.GetString("MedikationEditView_Optionen", resourceCulture);
            }
        }
        
        internal static string MedikationEditView_Planning {
            get {
                return ResourceManager.GetString("MedikationEditView_Planning", resourceCulture);
            }
        }
        
        internal static string MedikationEditView_ReiterTyp {
            get {
                return ResourceManager.GetString("MedikationEditView_ReiterTyp", resourceCulture);
            }
        }
        
        internal static string MedikationEditView_RichtInfo {
            get {
                return ResourceManager.GetString("MedikationEditView_RichtInfo", resourceCulture);
            }
        }
        
        internal static string MedikationEditView_Tabelle {
            get {
                return ResourceManager.GetString("MedikationEditView_Tabelle", resourceCulture);
            }
        }
        
        internal static string MedikationEditView_TableBis {
            get {
                return ResourceManager.GetString("MedikationEditView_TableBis", resourceCulture);
            }
        }
        
        internal static string MedikationEditView_TableDi {
            get {
                return ResourceManager.GetString("MedikationEditView_TableDi", resourceCulture);
            }
        }
        
        internal static string MedikationEditView_TableDo {
            get {
                return ResourceManager.GetString("MedikationEditView_TableDo", resourceCulture);
            }
        }
        
        internal static string MedikationEditView_TableFr {
            get {
                return ResourceManager.GetString("MedikationEditView_TableFr", resourceCulture);
            }
        }
        
        internal static string MedikationEditView_TableMenge {
            get {
                return ResourceManager.GetString("MedikationEditView_TableMenge", resourceCulture);
            }
        }
        
        internal static string MedikationEditView_TableMi {
            get {
                return ResourceManager.GetString("MedikationEditView_TableMi", resourceCulture);
            }
        }
        
        internal static string MedikationEditView_TableMo {
            get {
                return ResourceManager.GetString("MedikationEditView_TableMo", resourceCulture);
            }
        }
        
        internal static string MedikationEditView_TableSa {
            get {
                return ResourceManager.GetString("MedikationEditView_TableSa", resourceCulture);
            }
        }
        
        internal static string MedikationEditView_TableSo {
            get {
                return ResourceManager.GetString("MedikationEditView_TableSo", resourceCulture);
            }
        }
        
        internal static string MedikationEditView_TableVon {
            get {
                return ResourceManager.GetString("MedikationEditView_TableVon", resourceCulture);
            }
        }
        
        internal static string MedikationEditView_TableWerktage {
            get {
                return ResourceManager.GetString("MedikationEditView_TableWerktage", resourceCulture);
            }
        }
        
        internal static string MedikationEditView_TableZeitPkt {
            get {
                return ResourceManager.GetString("MedikationEditView_TableZeitPkt", resourceCulture);
            }
        }
        
        internal static string MedikationEditView_TableZeitraum {
            get {
                return ResourceManager.GetString("MedikationEditView_TableZeitraum", resourceCulture);
            }
        }
        
        internal static string MedikationEditView_TableZeittabelle {
            get {
                return ResourceManager.GetString("MedikationEditView_TableZeittabelle", resourceCulture);
            }
        }
        
        internal static string MedikationEditView_Verrechenbar {
            get {
                return ResourceManager.GetString("MedikationEditView_Verrechenbar", resourceCulture);
            }
        }
        
        internal static string MedikationEditView_VisiertDatum {
            get {
                return ResourceManager.GetString("MedikationEditView_VisiertDatum", resourceCulture);
            }
        }
        
        internal static string MedikationEditView_Von {
            get {
                return ResourceManager.GetString("MedikationEditView_Von", resourceCulture);
            }
        }
        
        internal static string MedikationEditVL_BedarfFehler {
            get {
                return ResourceManager.GetString("MedikationEditVL_BedarfFehler", resourceCulture);
            }
        }
        
        internal static string MedikationEditVL_CustomFehler {
            get {
                return ResourceManager.GetString("MedikationEditVL_CustomFehler", resourceCulture);
            }
        }
        
        internal static string MedikationEditVL_DrugAllergiesCaption {
            get {
                return ResourceManager.GetString("MedikationEditVL_DrugAllergiesCaption", resourceCulture);
            }
        }
        
        internal static string MedikationEditVL_FachPersonFehler {
            get {
                return ResourceManager.GetString("MedikationEditVL_FachPersonFehler", resourceCulture);
            }
        }
        
        internal static string MedikationEditVL_IntervallFehler {
            get {
                return ResourceManager.GetString("MedikationEditVL_IntervallFehler", resourceCulture);
            }
        }
        
        internal static string MedikationEditVL_IntervallFehler2 {
            get {
                return ResourceManager.GetString("MedikationEditVL_IntervallFehler2", resourceCulture);
            }
        }
        
        internal static string MedikationEditVL_MedikamentFehler {
            get {
                return ResourceManager.GetString("MedikationEditVL_MedikamentFehler", resourceCulture);
            }
        }
        
        internal static string MedikationEditVL_TabelleFehler {
            get {
                return ResourceManager.GetString("MedikationEditVL_TabelleFehler", resourceCulture);
            }
        }
        
        internal static string MedikationEditVL_TabelleFehler2 {
            get {
                return ResourceManager.GetString("MedikationEditVL_TabelleFehler2", resourceCulture);
            }
        }
        
        internal static string MedikationEditVL_VonEditFehler {
            get {
                return ResourceManager.GetString("MedikationEditVL_VonEditFehler", resourceCulture);
            }
        }
        
        internal static string MedikationView_AbgesetztBemerkung {
            get {
                return ResourceManager.GetString("MedikationView_AbgesetztBemerkung", resourceCulture);
            }
        }
        
        internal static string MedikationView_AbgesetztDatum {
            get {
                return ResourceManager.GetString("MedikationView_AbgesetztDatum", resourceCulture);
            }
        }
        
        internal static string MedikationView_AbgesetztVisum {
            get {
                return ResourceManager.GetString("MedikationView_AbgesetztVisum", resourceCulture);
            }
        }
        
        internal static string MedikationView_Absetzen {
            get {
                return ResourceManager.GetString("MedikationView_Absetzen", resourceCulture);
            }
        }
        
        internal static string MedikationView_BedarfHeader {
            get {
                return ResourceManager.GetString("MedikationView_BedarfHeader", resourceCulture);
            }
        }
        
        internal static string MedikationView_BemerkungColumn {
            get {
                return ResourceManager.GetString("MedikationView_BemerkungColumn", resourceCulture);
            }
        }
        
        internal static string MedikationView_BisColumn {
            get {
                return ResourceManager.GetString("MedikationView_BisColumn", resourceCulture);
            }
        }
        
        internal static string MedikationView_Created {
            get {
                return ResourceManager.GetString("MedikationView_Created", resourceCulture);
            }
        }
        
        internal static string MedikationView_CustomHeader {
            get {
                return ResourceManager.GetString("MedikationView_CustomHeader", resourceCulture);
            }
        }
        
        internal static string MedikationView_DieColumn {
            get {
                return ResourceManager.GetString("MedikationView_DieColumn", resourceCulture);
            }
        }
        
        internal static string MedikationView_DonColumn {
            get {
                return ResourceManager.GetString("MedikationView_DonColumn", resourceCulture);
            }
        }
        
        internal static string MedikationView_Dosierung {
            get {
                return ResourceManager.GetString("MedikationView_Dosierung", resourceCulture);
            }
        }
        
        internal static string MedikationView_EinheitColumn {
            get {
                return ResourceManager.GetString("MedikationView_EinheitColumn", resourceCulture);
            }
        }
        
        internal static string MedikationView_FachPerson {
            get {
                return ResourceManager.GetString("MedikationView_FachPerson", resourceCulture);
            }
        }
        
        internal static string MedikationView_FachpersonColumn {
            get {
                return ResourceManager.GetString("MedikationView_FachpersonColumn", resourceCulture);
            }
        }
        
        internal static string MedikationView_FachPersonKomment {
            get {
                return ResourceManager.GetString("MedikationView_FachPersonKomment", resourceCulture);
            }
        }
        
        internal static string MedikationView_FilterCustom {
            get {
                return ResourceManager.GetString("MedikationView_FilterCustom", resourceCulture);
            }
        }
        
        internal static string MedikationView_FilterInterval {
            get {
                return ResourceManager.GetString("MedikationView_FilterInterval", resourceCulture);
            }
        }
        
        internal static string MedikationView_FilterOnDemand {
            get {
                return ResourceManager.GetString("MedikationView_FilterOnDemand", resourceCulture);
            }
        }
        
        internal static string MedikationView_FilterTimeTable {
            get {
                return ResourceManager.GetString("MedikationView_FilterTimeTable", resourceCulture);
            }
        }
        
        internal static string MedikationView_FreColumn {
            get {
                return ResourceManager.GetString("MedikationView_FreColumn", resourceCulture);
            }
        }
        
        internal static string MedikationView_IntervallColumn {
            get {
                return ResourceManager.GetString("MedikationView_IntervallColumn", resourceCulture);
            }
        }
        
        internal static string MedikationView_IntervallHeader {
            get {
                return ResourceManager.GetString("MedikationView_IntervallHeader", resourceCulture);
            }
        }
        
        internal static string MedikationView_Klassif {
            get {
                return ResourceManager.GetString("MedikationView_Klassif", resourceCulture);
            }
        }
        
        internal static string MedikationView_Medikament {
            get {
                return ResourceManager.GetString("MedikationView_Medikament", resourceCulture);
            }
        }
        
        internal static string MedikationView_MedikamentArt {
            get {
                return ResourceManager.GetString("MedikationView_MedikamentArt", resourceCulture);
            }
        }
        
        internal static string MedikationView_MedikamentColumn {
            get {
                return ResourceManager.GetString("MedikationView_MedikamentColumn", resourceCulture);
            }
        }
        
        internal static string MedikationView_MedikamentKomment {
            get {
                return ResourceManager.GetString("MedikationView_MedikamentKomment", resourceCulture);
            }
        }
        
        internal static string MedikationView_MedikationAllergie {
            get {
                return ResourceManager.GetString("MedikationView_MedikationAllergie", resourceCulture);
            }
        }
        
        internal static string MedikationView_MedikationArt {
            get {
                return ResourceManager.GetString("MedikationView_MedikationArt", resourceCulture);
            }
        }
        
        internal static string MedikationView_MedikationVonBis {
            get {
                return ResourceManager.GetString("MedikationView_MedikationVonBis", resourceCulture);
            }
        }
        
        internal static string MedikationView_MengeBedarfsfall {
            get {
                return ResourceManager.GetString("MedikationView_MengeBedarfsfall", resourceCulture);
            }
        }
        
        internal static string MedikationView_MengeColumn {
            get {
                return ResourceManager.GetString("MedikationView_MengeColumn", resourceCulture);
            }
        }
        
        internal static string MedikationView_MengeTaglichMax {
            get {
                return ResourceManager.GetString("MedikationView_MengeTaglichMax", resourceCulture);
            }
        }
        
        internal static string MedikationView_MitColumn {
            get {
                return ResourceManager.GetString("MedikationView_MitColumn", resourceCulture);
            }
        }
        
        internal static string MedikationView_MonColumn {
            get {
                return ResourceManager.GetString("MedikationView_MonColumn", resourceCulture);
            }
        }
        
        internal static string MedikationView_PlanTypTabelleDescription_Bis {
            get {
                return ResourceManager.GetString("MedikationView_PlanTypTabelleDescription_Bis", resourceCulture);
            }
        }
        
        internal static string MedikationView_PlanTypTabelleDescription_Menge {
            get {
                return ResourceManager.GetString("MedikationView_PlanTypTabelleDescription_Menge", resourceCulture);
            }
        }
        
        internal static string MedikationView_PlanTypTabelleDescription_Von {
            get {
                return ResourceManager.GetString("MedikationView_PlanTypTabelleDescription_Von", resourceCulture);
            }
        }
        
        internal static string MedikationView_PlanTypTabelleDescription_ZeitPkt {
            get {
                return ResourceManager.GetString("MedikationView_PlanTypTabelleDescription_ZeitPkt", resourceCulture);
            }
        }
        
        internal static string MedikationView_PlanTypTabelleDescription_Zeitraum {
            get {
                return ResourceManager.GetString("MedikationView_PlanTypTabelleDescription_Zeitraum", resourceCulture);
            }
        }
        
        internal static string MedikationView_Rein {
            get {
                return ResourceManager.GetString("MedikationView_Rein", resourceCulture);
            }
        }
        
        internal static string MedikationView_SamColumn {
            get {
                return ResourceManager.GetString("MedikationView_SamColumn", resourceCulture);
            }
        }
        
        internal static string MedikationView_Search {
            get {
                return ResourceManager.GetString("MedikationView_Search", resourceCulture);
            }
        }
        
        internal static string MedikationView_SonColumn {
            get {
                return ResourceManager.GetString("MedikationView_SonColumn", resourceCulture);
            }
        }
        
        internal static string MedikationView_Visieren {
            get {
                return ResourceManager.GetString("MedikationView_Visieren", resourceCulture);
            }
        }
        
        internal static string MedikationView_VisiertDatum {
            get {
                return ResourceManager.GetString("MedikationView_VisiertDatum", resourceCulture);
            }
        }
        
        internal static string MedikationView_VisiertID {
            get {
                return ResourceManager.GetString("MedikationView_VisiertID", resourceCulture);
            }
        }
        
        internal static string MedikationView_VonBisColumn {
            get {
                return ResourceManager.GetString("MedikationView_VonBisColumn", resourceCulture);
            }
        }
        
        internal static string MedikationView_VonColumn {
            get {
                return ResourceManager.GetString("MedikationView_VonColumn", resourceCulture);
            }
        }
        
        internal static string MedikationView_VorzeitigAbgesetztBemerkung {
            get {
                return ResourceManager.GetString("MedikationView_VorzeitigAbgesetztBemerkung", resourceCulture);
            }
        }
        
        internal static string MedikationView_VorzeitigAbgesetztDatum {
            get {
                return ResourceManager.GetString("MedikationView_VorzeitigAbgesetztDatum", resourceCulture);
            }
        }
        
        internal static string MedikationView_VorzeitigAbgesetztVisum {
            get {
                return ResourceManager.GetString("MedikationView_VorzeitigAbgesetztVisum", resourceCulture);
            }
        }
        
        internal static string MedikationView_VorzeitigAbsetzen {
            get {
                return ResourceManager.GetString("MedikationView_VorzeitigAbsetzen", resourceCulture);
            }
        }
        
        internal static string MedikationView_Wochenschema {
            get {
                return ResourceManager.GetString("MedikationView_Wochenschema", resourceCulture);
            }
        }
        
        internal static string MedikationView_ZeittabelleHeader {
            get {
                return ResourceManager.GetString("MedikationView_ZeittabelleHeader", resourceCulture);
            }
        }
        
        internal static string MedikationVL_DrugAllergiesCaption {
            get {
                return ResourceManager.GetString("MedikationVL_DrugAllergiesCaption", resourceCulture);
            }
        }
        
        internal static string MedikationVL_ReallyVisieren {
            get {
                return ResourceManager.GetString("MedikationVL_ReallyVisieren", resourceCulture);
            }
        }
        
        internal static string NumericValuePopup_InvalidText {
            get {
                return ResourceManager.GetString("NumericValuePopup_InvalidText", resourceCulture);
            }
        }
        
        internal static string PflegeberichtEditView_Aktion {
            get {
                return ResourceManager.GetString("PflegeberichtEditView_Aktion", resourceCulture);
            }
        }
        
        internal static string PflegeberichtEditView_AktionKomment {
            get {
                return ResourceManager.GetString("PflegeberichtEditView_AktionKomment", resourceCulture);
            }
        }
        
        internal static string PflegeberichtEditView_Besonderes {
            get {
                return ResourceManager.GetString("PflegeberichtEditView_Besonderes", resourceCulture);
            }
        }
        
        internal static string PflegeberichtEditView_BesonderesKomment {
            get {
                return ResourceManager.GetString("PflegeberichtEditView_BesonderesKomment", resourceCulture);
            }
        }
        
        internal static string PflegeberichtEditView_CreatedOn {
            get {
                return ResourceManager.GetString("PflegeberichtEditView_CreatedOn", resourceCulture);
            }
        }
        
        internal static string PflegeberichtEditView_EreignisDatum {
            get {
                return ResourceManager.GetString("PflegeberichtEditView_EreignisDatum", resourceCulture);
            }
        }
        
        internal static string PflegeberichtEditView_Event {
            get {
                return ResourceManager.GetString("PflegeberichtEditView_Event", resourceCulture);
            }
        }
        
        internal static string PflegeberichtEditView_EventKomment {
            get {
                return ResourceManager.GetString("PflegeberichtEditView_EventKomment", resourceCulture);
            }
        }
        
        internal static string PflegeberichtEditView_Medikament {
            get {
                return ResourceManager.GetString("PflegeberichtEditView_Medikament", resourceCulture);
            }
        }
        
        internal static string PflegeberichtEditView_MedikamentKomment {
            get {
                return ResourceManager.GetString("PflegeberichtEditView_MedikamentKomment", resourceCulture);
            }
        }
        
        internal static string PflegeberichtEditView_Pflegemass {
            get {
                return ResourceManager.GetString("PflegeberichtEditView_Pflegemass", resourceCulture);
            }
        }
        
        internal static string PflegeberichtEditView_PflegemassAmount {
            get {
                return ResourceManager.GetString("PflegeberichtEditView_PflegemassAmount", resourceCulture);
            }
        }
        
        internal static string PflegeberichtEditView_PflegemassErledigt {
            get {
                return ResourceManager.GetString("PflegeberichtEditView_PflegemassErledigt", resourceCulture);
            }
        }
        
        internal static string PflegeberichtEditView_PflegemassKomment {
            get {
                return ResourceManager.GetString("PflegeberichtEditView_PflegemassKomment", resourceCulture);
            }
        }
        
        internal static string PflegeberichtEditView_PflegemassMins {
            get {
                return ResourceManager.GetString("PflegeberichtEditView_PflegemassMins", resourceCulture);
            }
        }
        
        internal static string PflegeberichtEditVL_MissingEreignis {
            get {
                return ResourceManager.GetString("PflegeberichtEditVL_MissingEreignis", resourceCulture);
            }
        }
        
        internal static string PflegeberichtEditVL_MissingReservemedikation {
            get {
                return ResourceManager.GetString("PflegeberichtEditVL_MissingReservemedikation", resourceCulture);
            }
        }
        
        internal static string PflegeberichtView_Aktion {
            get {
                return ResourceManager.GetString("PflegeberichtView_Aktion", resourceCulture);
            }
        }
        
        internal static string PflegeberichtView_AktionKomment {
            get {
                return ResourceManager.GetString("PflegeberichtView_AktionKomment", resourceCulture);
            }
        }
        
        internal static string PflegeberichtView_Besonderes {
            get {
                return ResourceManager.GetString("PflegeberichtView_Besonderes", resourceCulture);
            }
        }
        
        internal static string PflegeberichtView_BesonderesKomment {
            get {
                return ResourceManager.GetString("PflegeberichtView_BesonderesKomment", resourceCulture);
            }
        }
        
        internal static string PflegeberichtView_Ereignis {
            get {
                return ResourceManager.GetString("PflegeberichtView_Ereignis", resourceCulture);
            }
        }
        
        internal static string PflegeberichtView_EreignisKomment {
            get {
                return ResourceManager.GetString("PflegeberichtView_EreignisKomment", resourceCulture);
            }
        }
        
        internal static string PflegeberichtView_Massnahme {
            get {
                return ResourceManager.GetString("PflegeberichtView_Massnahme", resourceCulture);
            }
        }
        
        internal static string PflegeberichtView_MassnahmeDauer {
            get {
                return ResourceManager.GetString("PflegeberichtView_MassnahmeDauer", resourceCulture);
            }
        }
        
        internal static string PflegeberichtView_MassnahmeKomment {
            get {
                return ResourceManager.GetString("PflegeberichtView_MassnahmeKomment", resourceCulture);
            }
        }
        
        internal static string PflegeberichtView_MassnahmeMins {
            get {
                return ResourceManager.GetString("PflegeberichtView_MassnahmeMins", resourceCulture);
            }
        }
        
        internal static string PflegeberichtView_Medikament {
            get {
                return ResourceManager.GetString("PflegeberichtView_Medikament", resourceCulture);
            }
        }
        
        internal static string PflegeberichtView_MedikamentKomment {
            get {
                return ResourceManager.GetString("PflegeberichtView_MedikamentKomment", resourceCulture);
            }
        }
        
        internal static string PflegeberichtView_MedikamentMenge {
            get {
                return ResourceManager.GetString("PflegeberichtView_MedikamentMenge", resourceCulture);
            }
        }
        
        internal static string PflegeberichtVL_NoLinkedItemFound {
            get {
                return ResourceManager.GetString("PflegeberichtVL_NoLinkedItemFound", resourceCulture);
            }
        }
        
        internal static string PflegeleistungView_AbgesetztDatum {
            get {
                return ResourceManager.GetString("PflegeleistungView_AbgesetztDatum", resourceCulture);
            }
        }
        
        internal static string PflegeleistungView_Absetzen {
            get {
                return ResourceManager.GetString("PflegeleistungView_Absetzen", resourceCulture);
            }
        }
        
        internal static string PflegeleistungView_AnwDerPflegeMitarbeiterenden {
            get {
                return ResourceManager.GetString("PflegeleistungView_AnwDerPflegeMitarbeiterenden", resourceCulture);
            }
        }
        
        internal static string PflegeleistungView_BedarfHeader {
            get {
                return ResourceManager.GetString("PflegeleistungView_BedarfHeader", resourceCulture);
            }
        }
        
        internal static string PflegeleistungView_Begrundung {
            get {
                return ResourceManager.GetString("PflegeleistungView_Begrundung", resourceCulture);
            }
        }
        
        internal static string PflegeleistungView_BisColumn {
            get {
                return ResourceManager.GetString("PflegeleistungView_BisColumn", resourceCulture);
            }
        }
        
        internal static string PflegeleistungView_Created {
            get {
                return ResourceManager.GetString("PflegeleistungView_Created", resourceCulture);
            }
        }
        
        internal static string PflegeleistungView_DieColumn {
            get {
                return ResourceManager.GetString("PflegeleistungView_DieColumn", resourceCulture);
            }
        }
        
        internal static string PflegeleistungView_DonColumn {
            get {
                return ResourceManager.GetString("PflegeleistungView_DonColumn", resourceCulture);
            }
        }
        
        internal static string PflegeleistungView_Dosierung {
            get {
                return ResourceManager.GetString("PflegeleistungView_Dosierung", resourceCulture);
            }
        }
        
        internal static string PflegeleistungView_EinheitColumn {
            get {
                return ResourceManager.GetString("PflegeleistungView_EinheitColumn", resourceCulture);
            }
        }
        
        internal static string PflegeleistungView_FachpersonColumn {
            get {
                return ResourceManager.GetString("PflegeleistungView_FachpersonColumn", resourceCulture);
            }
        }
        
        internal static string PflegeleistungView_FilterInterval {
            get {
                return ResourceManager.GetString("PflegeleistungView_FilterInterval", resourceCulture);
            }
        }
        
        internal static string PflegeleistungView_FilterOnDemand {
            get {
                return ResourceManager.GetString("PflegeleistungView_FilterOnDemand", resourceCulture);
            }
        }
        
        internal static string PflegeleistungView_FilterTimeTable {
            get {
                return ResourceManager.GetString("PflegeleistungView_FilterTimeTable", resourceCulture);
            }
        }
        
        internal static string PflegeleistungView_FreColumn {
            get {
                return ResourceManager.GetString("PflegeleistungView_FreColumn", resourceCulture);
            }
        }
        
        internal static string PflegeleistungView_IntervallColumn {
            get {
                return ResourceManager.GetString("PflegeleistungView_IntervallColumn", resourceCulture);
            }
        }
        
        internal static string PflegeleistungView_IntervallHeader {
            get {
                return ResourceManager.GetString("PflegeleistungView_IntervallHeader", resourceCulture);
            }
        }
        
        internal static string PflegeleistungView_Massnahme {
            get {
                return ResourceManager.GetString("PflegeleistungView_Massnahme", resourceCulture);
            }
        }
        
        internal static string PflegeleistungView_MassnahmeBemerkung {
            get {
                return ResourceManager.GetString("PflegeleistungView_MassnahmeBemerkung", resourceCulture);
            }
        }
        
        internal static string PflegeleistungView_MassnahmeColumn {
            get {
                return ResourceManager.GetString("PflegeleistungView_MassnahmeColumn", resourceCulture);
            }
        }
        
        internal static string PflegeleistungView_MassnahmeComment {
            get {
                return ResourceManager.GetString("PflegeleistungView_MassnahmeComment", resourceCulture);
            }
        }
        
        internal static string PflegeleistungView_MassnahmeCommentColumn {
            get {
                return ResourceManager.GetString("PflegeleistungView_MassnahmeCommentColumn", resourceCulture);
            }
        }
        
        internal static string PflegeleistungView_MengeBedarfsfall {
            get {
                return ResourceManager.GetString("PflegeleistungView_MengeBedarfsfall", resourceCulture);
            }
        }
        
        internal static string PflegeleistungView_MengeColumn {
            get {
                return ResourceManager.GetString("PflegeleistungView_MengeColumn", resourceCulture);
            }
        }
        
        internal static string PflegeleistungView_MengeTaglichMax {
            get {
                return ResourceManager.GetString("PflegeleistungView_MengeTaglichMax", resourceCulture);
            }
        }
        
        internal static string PflegeleistungView_MitColumn {
            get {
                return ResourceManager.GetString("PflegeleistungView_MitColumn", resourceCulture);
            }
        }
        
        internal static string PflegeleistungView_MitwirkungVonBewohner {
            get {
                return ResourceManager.GetString("PflegeleistungView_MitwirkungVonBewohner", resourceCulture);
            }
        }
        
        internal static string PflegeleistungView_MonColumn {
            get {
                return ResourceManager.GetString("PflegeleistungView_MonColumn", resourceCulture);
            }
        }
        
        internal static string PflegeleistungView_PflegeleistungVonBis {
            get {
                return ResourceManager.GetString("PflegeleistungView_PflegeleistungVonBis", resourceCulture);
            }
        }
        
        internal static string PflegeleistungView_PlanTypTabelleDescription_Bis {
            get {
                return ResourceManager.GetString("PflegeleistungView_PlanTypTabelleDescription_Bis", resourceCulture);
            }
        }
        
        internal static string PflegeleistungView_PlanTypTabelleDescription_Menge {
            get {
                return ResourceManager.GetString("PflegeleistungView_PlanTypTabelleDescription_Menge", resourceCulture);
            }
        }
        
        internal static string PflegeleistungView_PlanTypTabelleDescription_Von {
            get {
                return ResourceManager.GetString("PflegeleistungView_PlanTypTabelleDescription_Von", resourceCulture);
            }
        }
        
        internal static string PflegeleistungView_PlanTypTabelleDescription_ZeitPkt {
            get {
                return ResourceManager.GetString("PflegeleistungView_PlanTypTabelleDescription_ZeitPkt", resourceCulture);
            }
        }
        
        internal static string PflegeleistungView_PlanTypTabelleDescription_Zeitraum {
            get {
                return ResourceManager.GetString("PflegeleistungView_PlanTypTabelleDescription_Zeitraum", resourceCulture);
            }
        }
        
        internal static string PflegeleistungView_PunktuellerVerlauf {
            get {
                return ResourceManager.GetString("PflegeleistungView_PunktuellerVerlauf", resourceCulture);
            }
        }
        
        internal static string PflegeleistungView_SamColumn {
            get {
                return ResourceManager.GetString("PflegeleistungView_SamColumn", resourceCulture);
            }
        }
        
        internal static string PflegeleistungView_Search {
            get {
                return ResourceManager.GetString("PflegeleistungView_Search", resourceCulture);
            }
        }
        
        internal static string PflegeleistungView_SonColumn {
            get {
                return ResourceManager.GetString("PflegeleistungView_SonColumn", resourceCulture);
            }
        }
        
        internal static string PflegeleistungView_VonBis {
            get {
                return ResourceManager.GetString("PflegeleistungView_VonBis", resourceCulture);
            }
        }
        
        internal static string PflegeleistungView_VonBisColumn {
            get {
                return ResourceManager.GetString("PflegeleistungView_VonBisColumn", resourceCulture);
            }
        }
        
        internal static string PflegeleistungView_VonColumn {
            get {
                return ResourceManager.GetString("PflegeleistungView_VonColumn", resourceCulture);
            }
        }
        
        internal static string PflegeleistungView_VorzeitigAbgesetztDatum {
            get {
                return ResourceManager.GetString("PflegeleistungView_VorzeitigAbgesetztDatum", resourceCulture);
            }
        }
    }
}
