namespace DORRIVIK.Localizations {
    internal partial class Strings {
        
        internal static string BewohnerListView_OrderByZimmer {
            get {
                return ResourceManager.GetString("BewohnerListView_OrderByZimmer", resourceCulture);
            }
        }
        
        internal static string BewohnerListView_PflegeStufe {
            get {
                return ResourceManager.GetString("BewohnerListView_PflegeStufe", resourceCulture);
            }
        }
        
        internal static string BewohnerListView_Station {
            get {
                return ResourceManager.GetString("BewohnerListView_Station", resourceCulture);
            }
        }
        
        internal static string BewohnerListView_Status {
            get {
                return ResourceManager.GetString("BewohnerListView_Status", resourceCulture);
            }
        }
        
        internal static string BewohnerListVL_Caption {
            get {
                return ResourceManager.GetString("BewohnerListVL_Caption", resourceCulture);
            }
        }
        
        internal static string BewohnerPlaceInfoCnv_Bett {
            get {
                return ResourceManager.GetString("BewohnerPlaceInfoCnv_Bett", resourceCulture);
            }
        }
        
        internal static string BewohnerPlaceInfoCnv_Zimmer {
            get {
                return ResourceManager.GetString("BewohnerPlaceInfoCnv_Zimmer", resourceCulture);
            }
        }
        
        internal static string BewohnerVL_BewohnerMenuItem {
            get {
                return ResourceManager.GetString("BewohnerVL_BewohnerMenuItem", resourceCulture);
            }
        }
        
        internal static string BewohnerVL_PflegeberichtMenuItem {
            get {
                return ResourceManager.GetString("BewohnerVL_PflegeberichtMenuItem", resourceCulture);
            }
        }
        
        internal static string BewohnerVL_VitalwerteMenuItem {
            get {
                return ResourceManager.GetString("BewohnerVL_VitalwerteMenuItem", resourceCulture);
            }
        }
        
        internal static string BezugsPersonEditView_AbwBemerkung {
            get {
                return ResourceManager.GetString("BezugsPersonEditView_AbwBemerkung", resourceCulture);
            }
        }
        
        internal static string BezugsPersonEditView_AbwBis {
            get {
                return ResourceManager.GetString("BezugsPersonEditView_AbwBis", resourceCulture);
            }
        }
        
        internal static string BezugsPersonEditView_AbwVon {
            get {
                return ResourceManager.GetString("BezugsPersonEditView_AbwVon", resourceCulture);
            }
        }
        
        internal static string BezugsPersonEditView_Allgemeine {
            get {
                return ResourceManager.GetString("BezugsPersonEditView_Allgemeine", resourceCulture);
            }
        }
        
        internal static string BezugsPersonEditView_Andrede {
            get {
                return ResourceManager.GetString("BezugsPersonEditView_Andrede", resourceCulture);
            }
        }
        
        internal static string BezugsPersonEditView_Bemerkung {
            get {
                return ResourceManager.GetString("BezugsPersonEditView_Bemerkung", resourceCulture);
            }
        }
        
        internal static string BezugsPersonEditView_Benachrichtigung {
            get {
                return ResourceManager.GetString("BezugsPersonEditView_Benachrichtigung", resourceCulture);
            }
        }
        
        internal static string BezugsPersonEditView_Email {
            get {
                return ResourceManager.GetString("BezugsPersonEditView_Email", resourceCulture);
            }
        }
        
        internal static string BezugsPersonEditView_Enhanced {
            get {
                return ResourceManager.GetString("BezugsPersonEditView_Enhanced", resourceCulture);
            }
        }
        
        internal static string BezugsPersonEditView_Fax {
            get {
                return ResourceManager.GetString("BezugsPersonEditView_Fax", resourceCulture);
            }
        }
        
        internal static string BezugsPersonEditView_Funktion {
            get {
                return ResourceManager.GetString("BezugsPersonEditView_Funktion", resourceCulture);
            }
        }
        
        internal static string BezugsPersonEditView_Funktion1 {
            get {
                return ResourceManager.GetString("BezugsPersonEditView_Funktion1", resourceCulture);
            }
        }
        
        internal static string BezugsPersonEditView_Funktion2 {
            get {
                return ResourceManager.GetString("BezugsPersonEditView_Funktion2", resourceCulture);
            }
        }
        
        internal static string BezugsPersonEditView_Funktion3 {
            get {
                return ResourceManager.GetString("BezugsPersonEditView_Funktion3", resourceCulture);
            }
        }
        
        internal static string BezugsPersonEditView_Funktion4 {
            get {
                return ResourceManager.GetString("BezugsPersonEditView_Funktion4", resourceCulture);
            }
        }
        
        internal static string BezugsPersonEditView_Funktion5 {
            get {
                return ResourceManager.GetString("BezugsPersonEditView_Funktion5", resourceCulture);
            }
        }
        
        internal static string BezugsPersonEditView_Mobiltelefon {
            get {
                return ResourceManager.GetString("BezugsPersonEditView_Mobiltelefon", resourceCulture);
            }
        }
        
        internal static string BezugsPersonEditView_Nacht {
            get {
                return ResourceManager.GetString("BezugsPersonEditView_Nacht", resourceCulture);
            }
        }
        
        internal static string BezugsPersonEditView_Name {
            get {
                return ResourceManager.GetString("BezugsPersonEditView_Name", resourceCulture);
            }
        }
        
        internal static string BezugsPersonEditView_Ort {
            get {
                return ResourceManager.GetString("BezugsPersonEditView_Ort", resourceCulture);
            }
        }
        
        internal static string BezugsPersonEditView_PLZ {
            get {
                return ResourceManager.GetString("BezugsPersonEditView_PLZ", resourceCulture);
            }
        }
        
        internal static string BezugsPersonEditView_PrimaryPerson {
            get {
                return ResourceManager.GetString("BezugsPersonEditView_PrimaryPerson", resourceCulture);
            }
        }
        
        internal static string BezugsPersonEditView_Rolle {
            get {
                return ResourceManager.GetString("BezugsPersonEditView_Rolle", resourceCulture);
            }
        }
        
        internal static string BezugsPersonEditView_Sterben {
            get {
                return ResourceManager.GetString("BezugsPersonEditView_Sterben", resourceCulture);
            }
        }
        
        internal static string BezugsPersonEditView_Strasse {
            get {
                return ResourceManager.GetString("BezugsPersonEditView_Strasse", resourceCulture);
            }
        }
        
        internal static string BezugsPersonEditView_Tag {
            get {
                return ResourceManager.GetString("BezugsPersonEditView_Tag", resourceCulture);
            }
        }
        
        internal static string BezugsPersonEditView_TelefonDienstlich {
            get {
                return ResourceManager.GetString("BezugsPersonEditView_TelefonDienstlich", resourceCulture);
            }
        }
        
        internal static string BezugsPersonEditView_TelefonPrivat {
            get {
                return ResourceManager.GetString("BezugsPersonEditView_TelefonPrivat", resourceCulture);
            }
        }
        
        internal static string BezugsPersonEditView_Verschlechterung {
            get {
                return ResourceManager.GetString("BezugsPersonEditView_Verschlechterung", resourceCulture);
            }
        }
        
        internal static string BezugsPersonEditView_Vorname {
            get {
                return ResourceManager.GetString("BezugsPersonEditView_Vorname", resourceCulture);
            }
        }
        
        internal static string BezugsPersonEditVL_FunktionFehler {
            get {
                return ResourceManager.GetString("BezugsPersonEditVL_FunktionFehler", resourceCulture);
            }
        }
        
        internal static string BezugsPersonEditVL_NameFehler {
            get {
                return ResourceManager.GetString("BezugsPersonEditVL_NameFehler", resourceCulture);
            }
        }
        
        internal static string BezugsPersonView_Abwesend {
            get {
                return ResourceManager.GetString("BezugsPersonView_Abwesend", resourceCulture);
            }
        }
        
        internal static string BezugsPersonView_Funktion {
            get {
                return ResourceManager.GetString("BezugsPersonView_Funktion", resourceCulture);
            }
        }
        
        internal static string BezugsPersonView_Mobiltelefon {
            get {
                return ResourceManager.GetString("BezugsPersonView_Mobiltelefon", resourceCulture);
            }
        }
        
        internal static string BezugsPersonView_Name {
            get {
                return ResourceManager.GetString("BezugsPersonView_Name", resourceCulture);
            }
        }
        
        internal static string BezugsPersonView_PrimaryPerson {
            get {
                return ResourceManager.GetString("BezugsPersonView_PrimaryPerson", resourceCulture);
            }
        }
        
        internal static string BezugsPersonView_Rolle {
            get {
                return ResourceManager.GetString("BezugsPersonView_Rolle", resourceCulture);
            }
        }
        
        internal static string BelmerelAgeConverter_Age {
            get {
                return ResourceManager.GetString("BelmerelAgeConverter_Age", resourceCulture);
            }
        }
        
        internal static string BelmerelBoolToStringConverter_No {
            get {
                return ResourceManager.GetString("BelmerelBoolToStringConverter_No", resourceCulture);
            }
        }
        
        internal static string BelmerelBoolToStringConverter_Yes {
            get {
                return ResourceManager.GetString("BelmerelBoolToStringConverter_Yes", resourceCulture);
            }
        }
        
        internal static string BelmerelFilePicker_Caption {
            get {
                return ResourceManager.GetString("BelmerelFilePicker_Caption", resourceCulture);
            }
        }
        
        internal static string BelmerelMessageBox_Cancel {
            get {
                return ResourceManager.GetString("BelmerelMessageBox_Cancel", resourceCulture);
            }
        }
        
        internal static string BelmerelMessageBox_No {
            get {
                return ResourceManager.GetString("BelmerelMessageBox_No", resourceCulture);
            }
        }
        
        internal static string BelmerelMessageBox_Ok {
            get {
                return ResourceManager.GetString("BelmerelMessageBox_Ok", resourceCulture);
            }
        }
        
        internal static string BelmerelMessageBox_Yes {
            get {
                return ResourceManager.GetString("BelmerelMessageBox_Yes", resourceCulture);
            }
        }
        
        internal static string BwFachpersonEditView_Bemerkung {
            get {
                return ResourceManager.GetString("BwFachpersonEditView_Bemerkung", resourceCulture);
            }
        }
        
        internal static string BwFachpersonEditView_Benachrichtigung {
            get {
                return ResourceManager.GetString("BwFachpersonEditView_Benachrichtigung", resourceCulture);
            }
        }
        
        internal static string BwFachpersonEditView_FachpBezug {
            get {
                return ResourceManager.GetString("BwFachpersonEditView_FachpBezug", resourceCulture);
            }
        }
        
        internal static string BwFachpersonEditView_Fachperson {
            get {
                return ResourceManager.GetString("BwFachpersonEditView_Fachperson", resourceCulture);
            }
        }
        
        internal static string BwFachpersonEditView_Nacht {
            get {
                return ResourceManager.GetString("BwFachpersonEditView_Nacht", resourceCulture);
            }
        }
        
        internal static string BwFachpersonEditView_Sterben {
            get {
                return ResourceManager.GetString("BwFachpersonEditView_Sterben", resourceCulture);
            }
        }
        
        internal static string BwFachpersonEditView_Tag {
            get {
                return ResourceManager.GetString("BwFachpersonEditView_Tag", resourceCulture);
            }
        }
        
        internal static string BwFachpersonEditView_Verschlechterung {
            get {
                return ResourceManager.GetString("BwFachpersonEditView_Verschlechterung", resourceCulture);
            }
        }
        
        internal static string BwFachpersonEditVL_FachpBezugFehler {
            get {
                return ResourceManager.GetString("BwFachpersonEditVL_FachpBezugFehler", resourceCulture);
            }
        }
        
        internal static string BwFachpersonView_Bemerkung {
            get {
                return ResourceManager.GetString("BwFachpersonView_Bemerkung", resourceCulture);
            }
        }
        
        internal static string BwFachpersonView_FachpBezug {
            get {
                return ResourceManager.GetString("BwFachpersonView_FachpBezug", resourceCulture);
            }
        }
        
        internal static string ComburTestEditView_Allgemeine {
            get {
                return ResourceManager.GetString("ComburTestEditView_Allgemeine", resourceCulture);
            }
        }
        
        internal static string ComburTestEditView_Bemerkung {
            get {
                return ResourceManager.GetString("ComburTestEditView_Bemerkung", resourceCulture);
            }
        }
        
        internal static string ComburTestEditView_Bilirubin {
            get {
                return ResourceManager.GetString("ComburTestEditView_Bilirubin", resourceCulture);
            }
        }
        
        internal static string ComburTestEditView_Blut {
            get {
                return ResourceManager.GetString("ComburTestEditView_Blut", resourceCulture);
            }
        }
        
        internal static string ComburTestEditView_Datum {
            get {
                return ResourceManager.GetString("ComburTestEditView_Datum", resourceCulture);
            }
        }
        
        internal static string ComburTestEditView_EintragPB {
            get {
                return ResourceManager.GetString("ComburTestEditView_EintragPB", resourceCulture);
            }
        }
        
        internal static string ComburTestEditView_Eiweiss {
            get {
                return ResourceManager.GetString("ComburTestEditView_Eiweiss", resourceCulture);
            }
        }
        
        internal static string ComburTestEditView_Ereignis {
            get {
                return ResourceManager.GetString("ComburTestEditView_Ereignis", resourceCulture);
            }
        }
        
        internal static string ComburTestEditView_EreignisKomment {
            get {
                return ResourceManager.GetString("ComburTestEditView_EreignisKomment", resourceCulture);
            }
        }
        
        internal static string ComburTestEditView_Fachperson {
            get {
                return ResourceManager.GetString("ComburTestEditView_Fachperson", resourceCulture);
            }
        }
        
        internal static string ComburTestEditView_Glucose {
            get {
                return ResourceManager.GetString("ComburTestEditView_Glucose", resourceCulture);
            }
        }
        
        internal static string ComburTestEditView_Haemoglobin {
            get {
                return ResourceManager.GetString("ComburTestEditView_Haemoglobin", resourceCulture);
            }
        }
        
        internal static string ComburTestEditView_Keton {
            get {
                return ResourceManager.GetString("ComburTestEditView_Keton", resourceCulture);
            }
        }
        
        internal static string ComburTestEditView_LC {
            get {
                return ResourceManager.GetString("ComburTestEditView_LC", resourceCulture);
            }
        }
        
        internal static string ComburTestEditView_Mitarbeiter {
            get {
                return ResourceManager.GetString("ComburTestEditView_Mitarbeiter", resourceCulture);
            }
        }
        
        internal static string ComburTestEditView_Nitrit {
            get {
                return ResourceManager.GetString("ComburTestEditView_Nitrit", resourceCulture);
            }
        }
        
        internal static string ComburTestEditView_Optionen {
            get {
                return ResourceManager.GetString("ComburTestEditView_Optionen", resourceCulture);
            }
        }
        
        internal static string ComburTestEditView_PH {
            get {
                return ResourceManager.GetString("ComburTestEditView_PH", resourceCulture);
            }
        }
        
        internal static string ComburTestEditView_ReiterTyp {
            get {
                return ResourceManager.GetString("ComburTestEditView_ReiterTyp", resourceCulture);
            }
        }
        
        internal static string ComburTestEditView_Urobilinogen {
            get {
                return ResourceManager.GetString("ComburTestEditView_Urobilinogen", resourceCulture);
            }
        }
        
        internal static string ComburTestEditVL_MitarbeiterFehler {
            get {
                return ResourceManager.GetString("ComburTestEditVL_MitarbeiterFehler", resourceCulture);
            }
        }
        
        internal static string ComburTestEditVL_ValueFehler {
            get {
                return ResourceManager.GetString("ComburTestEditVL_ValueFehler", resourceCulture);
            }
        }
        
        internal static string ComburTestView_Bemerkung {
            get {
                return ResourceManager.GetString("ComburTestView_Bemerkung", resourceCulture);
            }
        }
        
        internal static string ComburTestView_Bilirubin {
            get {
                return ResourceManager.GetString("ComburTestView_Bilirubin", resourceCulture);
            }
        }
        
        internal static string ComburTestView_Blut {
            get {
                return ResourceManager.GetString("ComburTestView_Blut", resourceCulture);
            }
        }
        
        internal static string ComburTestView_Eiweiss {
            get {
                return ResourceManager.GetString("ComburTestView_Eiweiss", resourceCulture);
            }
        }
        
        internal static string ComburTestView_Fachperson {
            get {
                return ResourceManager.GetString("ComburTestView_Fachperson", resourceCulture);
            }
        }
        
        internal static string ComburTestView_Glucose {
            get {
                return ResourceManager.GetString("ComburTestView_Glucose", resourceCulture);
            }
        }
        
        internal static string ComburTestView_Haemoglobin {
            get {
                return ResourceManager.GetString("ComburTestView_Haemoglobin", resourceCulture);
            }
        }
        
        internal static string ComburTestView_Keton {
            get {
                return ResourceManager.GetString("ComburTestView_Keton", resourceCulture);
            }
        }
        
        internal static string ComburTestView_LC {
            get {
                return ResourceManager.GetString("ComburTestView_LC", resourceCulture);
            }
        }
        
        internal static string ComburTestView_Mitarbeiter {
            get {
                return ResourceManager.GetString("ComburTestView_Mitarbeiter", resourceCulture);
            }
        }
        
        internal static string ComburTestView_Nitrit {
            get {
                return ResourceManager.GetString("ComburTestView_Nitrit", resourceCulture);
            }
        }
        
        internal static string ComburTestView_PH {
            get {
                return ResourceManager.GetString("ComburTestView_PH", resourceCulture);
            }
        }
        
        internal static string ComburTestView_Urobilinogen {
            get {
                return ResourceManager.GetString("ComburTestView_Urobilinogen", resourceCulture);
            }
        }
        
        internal static string CustomEntryPopupView_Bis {
            get {
                return ResourceManager.GetString("CustomEntryPopupView_Bis", resourceCulture);
            }
        }
        
        internal static string CustomEntryPopupView_Menge {
            get {
                return ResourceManager.GetString("CustomEntryPopupView_Menge", resourceCulture);
            }
        }
        
        internal static string CustomEntryPopupView_Von {
            get {
                return ResourceManager.GetString("CustomEntryPopupView_Von", resourceCulture);
            }
        }
        
        internal static string CustomEntryPopupView_Zeitraum {
            get {
                return ResourceManager.GetString("CustomEntryPopupView_Zeitraum", resourceCulture);
            }
        }
        
        internal static string DataSyncView_Cancel {
            get {
                return ResourceManager.GetString("DataSyncView_Cancel", resourceCulture);
            }
        }
        
        internal static string DataSyncView_Caption {
            get {
                return ResourceManager.GetString("DataSyncView_Caption", resourceCulture);
            }
        }
        
        internal static string DataSyncView_Continue {
            get {
                return ResourceManager.GetString("DataSyncView_Continue", resourceCulture);
            }
        }
        
        internal static string DataSyncView_DoSync {
            get {
                return ResourceManager.GetString("DataSyncView_DoSync", resourceCulture);
            }
        }
        
        internal static string DataSyncView_EmergencyMode {
            get {
                return ResourceManager.GetString("DataSyncView_EmergencyMode", resourceCulture);
            }
        }
        
        internal static string DataSyncView_Fails {
            get {
                return ResourceManager.GetString("DataSyncView_Fails", resourceCulture);
            }
        }
        
        internal static string DataSyncView_LastSync {
            get {
                return ResourceManager.GetString("DataSyncView_LastSync", resourceCulture);
            }
        }
        
        internal static string DataSyncView_Status {
            get {
                return ResourceManager.GetString("DataSyncView_Status", resourceCulture);
            }
        }
        
        internal static string DataSyncView_StatusAvailable {
            get {
                return ResourceManager.GetString("DataSyncView_StatusAvailable", resourceCulture);
            }
        }
        
        internal static string DataSyncView_StatusNotAvailable {
            get {
                return ResourceManager.GetString("DataSyncView_StatusNotAvailable", resourceCulture);
            }
        }
        
        internal static string DataSyncView_SyncItems {
            get {
                return ResourceManager.GetString("DataSyncView_SyncItems", resourceCulture);
            }
        }
        
        internal static string DataSyncVL_AreaBewohner {
            get {
                return ResourceManager.GetString("DataSyncVL_AreaBewohner", resourceCulture);
            }
        }
        
        internal static string DataSyncVL_AreaGlobalData {
            get {
                return ResourceManager.GetString("DataSyncVL_AreaGlobalData", resourceCulture);
            }
        }
        
        internal static string DataSyncVL_AreaLookups {
            get {
                return ResourceManager.GetString("DataSyncVL_AreaLookups", resourceCulture);
            }
        }
        
        internal static string DataSyncVL_AreaStatus {
            get {
                return ResourceManager.GetString("DataSyncVL_AreaStatus", resourceCulture);
            }
        }
        
        internal static string DataSyncVL_AreaWrites {
            get {
                return ResourceManager.GetString("DataSyncVL_AreaWrites", resourceCulture);
            }
        }
        
        internal static string DataSyncVL_Canceled {
            get {
                return ResourceManager.GetString("DataSyncVL_Canceled", resourceCulture);
            }
        }
        
        internal static string DataSyncVL_Caption {
            get {
                return ResourceManager.GetString("DataSyncVL_Caption", resourceCulture);
            }
        }
        
        internal static string DataSyncVL_ChangeMode {
            get {
                return ResourceManager.GetString("DataSyncVL_ChangeMode", resourceCulture);
            }
        }
        
        internal static string DataSyncVL_Conflicted {
            get {
                return ResourceManager.GetString("DataSyncVL_Conflicted", resourceCulture);
            }
        }
        
        internal static string DataSyncVL_Conflicted2 {
            get {
                return ResourceManager.GetString("DataSyncVL_Conflicted2", resourceCulture);
            }
        }
        
        internal static string DataSyncVL_ConflictInj {
            get {
                return ResourceManager.GetString("DataSyncVL_ConflictInj", resourceCulture);
            }
        }
        
        internal static string DataSyncVL_ConflictMed {
            get {
                return ResourceManager.GetString("DataSyncVL_ConflictMed", resourceCulture);
            }
        }
        
        internal static string DataSyncVL_ConflictPn {
            get {
                return ResourceManager.GetString("DataSyncVL_ConflictPn", resourceCulture);
            }
        }
        
        internal static string DataSyncVL_ConflictVerord {
            get {
                return ResourceManager.GetString("DataSyncVL_ConflictVerord", resourceCulture);
            }
        }
        
        internal static string DataSyncVL_EnterPassword {
            get {
                return ResourceManager.GetString("DataSyncVL_EnterPassword", resourceCulture);
            }
        }
        
        internal static string DataSyncVL_Failed {
            get {
                return ResourceManager.GetString("DataSyncVL_Failed", resourceCulture);
            }
        }
        
        internal static string DataSyncVL_Failed2 {
            get {
                return ResourceManager.GetString("DataSyncVL_Failed2", resourceCulture);
            }
        }
        
        internal static string DataSyncVL_OkPasswordMessage {
            get {
                return ResourceManager.GetString("DataSyncVL_OkPasswordMessage", resourceCulture);
            }
        }
        
        internal static string DataSyncVL_Password {
            get {
                return ResourceManager.GetString("DataSyncVL_Password", resourceCulture);
            }
        }
        
        internal static string DataSyncVL_ServerUnavailable {
            get {
                return ResourceManager.GetString("DataSyncVL_ServerUnavailable", resourceCulture);
            }
        }
        
        internal static string DataSyncVL_Success {
            get {
                return ResourceManager.GetString("DataSyncVL_Success", resourceCulture);
            }
        }
        
        internal static string DataSyncVL_SyncNever {
            get {
                return ResourceManager.GetString("DataSyncVL_SyncNever", resourceCulture);
            }
        }
        
        internal static string DataSyncVL_WrongPasswordMessage {
            get {
                return ResourceManager.GetString("DataSyncVL_WrongPasswordMessage", resourceCulture);
            }
        }
        
        internal static string DateBrowsePopupView_Caption {
            get {
                return ResourceManager.GetString("DateBrowsePopupView_Caption", resourceCulture);
            }
        }
        
        internal static string DateBrowsePopupView_Today {
            get {
                return ResourceManager.GetString("DateBrowsePopupView_Today", resourceCulture);
            }
        }
        
        internal static string DateSelector_Header {
            get {
                return ResourceManager.GetString("DateSelector_Header", resourceCulture);
            }
        }
        
        internal static string DateTimeBrowsePopupView_Caption {
            get {
                return ResourceManager.GetString("DateTimeBrowsePopupView_Caption", resourceCulture);
            }
        }
        
        internal static string DownloadDataView_Bewohner {
            get {
                return ResourceManager.GetString("DownloadDataView_Bewohner", resourceCulture);
            }
        }
        
        internal static string DownloadDataView_DataToDownload {
            get {
                return ResourceManager.GetString("DownloadDataView_DataToDownload", resourceCulture);
            }
        }
        
        internal static string DownloadDataView_DeleteAll {
            get {
                return ResourceManager.GetString("DownloadDataView_DeleteAll", resourceCulture);
            }
        }
        
        internal static string DownloadDataView_Download {
            get {
                return ResourceManager.GetString("DownloadDataView_Download", resourceCulture);
            }
        }
        
        internal static string DownloadDataView_DownloadAndOffline {
            get {
                return ResourceManager.GetString("DownloadDataView_DownloadAndOffline", resourceCulture);
            }
        }
        
        internal static string DownloadDataView_Haus {
            get {
                return ResourceManager.GetString("DownloadDataView_Haus", resourceCulture);
            }
        }
        
        internal static string DownloadDataView_Hint {
            get {
                return ResourceManager.GetString("DownloadDataView_Hint", resourceCulture);
            }
        }
        
        internal static string DownloadDataView_Search {
            get {
                return ResourceManager.GetString("DownloadDataView_Search", resourceCulture);
            }
        }
        
        internal static string DownloadDataView_Station {
            get {
                return ResourceManager.GetString("DownloadDataView_Station", resourceCulture);
            }
        }
        
        internal static string DownloadDataVL_Caption {
            get {
                return ResourceManager.GetString("DownloadDataVL_Caption", resourceCulture);
            }
        }
        
        internal static string DownloadDataVL_ChangeMode {
            get {
                return ResourceManager.GetString("DownloadDataVL_ChangeMode", resourceCulture);
            }
        }
        
        internal static string DownloadDataVL_Failed {
            get {
                return ResourceManager.GetString("DownloadDataVL_Failed", resourceCulture);
            }
        }
        
        internal static string DORRIVIKViewLogicBase_NoLinkedItemFound {
            get {
                return ResourceManager.GetString("DORRIVIKViewLogicBase_NoLinkedItemFound", resourceCulture);
            }
        }
        
        internal static string DORRIVIKViewLogicBase_NoLinkedItemFound2 {
            get {
                return ResourceManager.GetString("DORRIVIKViewLogicBase_NoLinkedItemFound2", resourceCulture);
            }
        }
        
        internal static string ExtDokumentEdit_BinDataFehler {
            get {
                return ResourceManager.GetString("ExtDokumentEdit_BinDataFehler", resourceCulture);
            }
        }
        
        internal static string ExtDokumentEdit_BisDatumFehler {
            get {
                return ResourceManager.GetString("ExtDokumentEdit_BisDatumFehler", resourceCulture);
            }
        }
        
        internal static string ExtDokumentEdit_DokumentDatumFehler {
            get {
                return ResourceManager.GetString("ExtDokumentEdit_DokumentDatumFehler", resourceCulture);
            }
        }
        
        internal static string ExtDokumentEdit_DokumentDatumFehler1 {
            get {
                return ResourceManager.GetString("ExtDokumentEdit_DokumentDatumFehler1", resourceCulture);
            }
        }
        
        internal static string ExtDokumentEdit_InhaltFehler {
            get {
                return ResourceManager.GetString("ExtDokumentEdit_InhaltFehler", resourceCulture);
            }
        }
        
        internal static string ExtDokumentEditView_Bis {
            get {
                return ResourceManager.GetString("ExtDokumentEditView_Bis", resourceCulture);
            }
        }
        
        internal static string ExtDokumentEditView_Datum {
            get {
                return ResourceManager.GetString("ExtDokumentEditView_Datum", resourceCulture);
            }
        }
        
        internal static string ExtDokumentEditView_Doktyp {
            get {
                return ResourceManager.GetString("ExtDokumentEditView_Doktyp", resourceCulture);
            }
        }
        
        internal static string ExtDokumentEditView_Dokument {
            get {
                return ResourceManager.GetString("ExtDokumentEditView_Dokument", resourceCulture);
            }
        }
        
        internal static string ExtDokumentEditView_DokumentUrsprung {
            get {
                return ResourceManager.GetString("ExtDokumentEditView_DokumentUrsprung", resourceCulture);
            }
        }
        
        internal static string ExtDokumentEditView_Verfugungstyp {
            get {
                return ResourceManager.GetString("ExtDokumentEditView_Verfugungstyp", resourceCulture);
            }
        }
        
        internal static string ExtDokumentEditVL_CapturedFileName {
            get {
                return ResourceManager.GetString("ExtDokumentEditVL_CapturedFileName", resourceCulture);
            }
        }
        
        internal static string ExtDokumentView_Bemerkung {
            get {
                return ResourceManager.GetString("ExtDokumentView_Bemerkung", resourceCulture);
            }
        }
        
        internal static string ExtDokumentView_CreatedBy {
            get {
                return ResourceManager.GetString("ExtDokumentView_CreatedBy", resourceCulture);
            }
        }
        
        internal static string ExtDokumentView_CreatedOn {
            get {
                return ResourceManager.GetString("ExtDokumentView_CreatedOn", resourceCulture);
            }
        }
        
        internal static string ExtDokumentView_Doktyp {
            get {
                return ResourceManager.GetString("ExtDokumentView_Doktyp", resourceCulture);
            }
        }
        
        internal static string ExtDokumentView_DokumentName {
            get {
                return ResourceManager.GetString("ExtDokumentView_DokumentName", resourceCulture);
            }
        }
        
        internal static string ExtDokumentView_To {
            get {
                return ResourceManager.GetString("ExtDokumentView_To", resourceCulture);
            }
        }
        
        internal static string FragenAntwortenFilterSettingsPopupView_ByCreation {
            get {
                return ResourceManager.GetString("FragenAntwortenFilterSettingsPopupView_ByCreation", resourceCulture);
            }
        }
        
        internal static string FragenAntwortenFilterSettingsPopupView_ByName {
            get {
                return ResourceManager.GetString("FragenAntwortenFilterSettingsPopupView_ByName", resourceCulture);
            }
        }
        
        internal static string FragenAntwortenFilterSettingsPopupView_ByZimmerNummer {
            get {
                return ResourceManager.GetString("FragenAntwortenFilterSettingsPopupView_ByZimmerNummer", resourceCulture);
            }
        }
        
        internal static string FragenAntwortenFilterSettingsPopupView_Caption {
            get {
                return ResourceManager.GetString("FragenAntwortenFilterSettingsPopupView_Caption", resourceCulture);
            }
        }
        
        internal static string FragenAntwortenFilterSettingsPopupView_Haus {
            get {
                return ResourceManager.GetString("FragenAntwortenFilterSettingsPopupView_Haus", resourceCulture);
            }
        }
        
        internal static string FragenAntwortenFilterSettingsPopupView_Order {
            get {
                return ResourceManager.GetString("FragenAntwortenFilterSettingsPopupView_Order", resourceCulture);
            }
        }
        
        internal static string FragenAntwortenFilterSettingsPopupView_Station {
            get {
                return ResourceManager.GetString("FragenAntwortenFilterSettingsPopupView_Station", resourceCulture);
            }
        }
        
        internal static string FragenAntwortenView_Antwort {
            get {
                return ResourceManager.GetString("FragenAntwortenView_Antwort", resourceCulture);
            }
        }
        
        internal static string FragenAntwortenView_Bewohner {
            get {
                return ResourceManager.GetString("FragenAntwortenView_Bewohner", resourceCulture);
            }
        }
        
        internal static string FragenAntwortenView_Datum {
            get {
                return ResourceManager.GetString("FragenAntwortenView_Datum", resourceCulture);
            }
        }
        
        internal static string FragenAntwortenView_Erledigt {
            get {
                return ResourceManager.GetString("FragenAntwortenView_Erledigt", resourceCulture);
            }
        }
        
        internal static string FragenAntwortenView_FachPerson {
            get {
                return ResourceManager.GetString("FragenAntwortenView_FachPerson", resourceCulture);
            }
        }
        
        internal static string FragenAntwortenView_Fragen {
            get {
                return ResourceManager.GetString("FragenAntwortenView_Fragen", resourceCulture);
            }
        }
        
        internal static string FragenAntwortenView_Search {
            get {
                return ResourceManager.GetString("FragenAntwortenView_Search", resourceCulture);
            }
        }
        
        internal static string FragenAntwortPopupView_AnswerDateMandatory {
            get {
                return ResourceManager.GetString("FragenAntwortPopupView_AnswerDateMandatory", resourceCulture);
            }
        }
    }
}
