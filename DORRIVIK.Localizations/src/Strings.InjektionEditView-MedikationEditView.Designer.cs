namespace DORRIVIK.Localizations {
    internal partial class Strings {
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Innenmenge&quot; ähnelt.
        /// </summary>
        internal static string InjektionEditView_CustomMenge {
            get {
                return ResourceManager.GetString("InjektionEditView_CustomMenge", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;von&quot; ähnelt.
        /// </summary>
        internal static string InjektionEditView_CustomVon {
            get {
                return ResourceManager.GetString("InjektionEditView_CustomVon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Zeitraum (h)&quot; ähnelt.
        /// </summary>
        internal static string InjektionEditView_CustomZeitraum {
            get {
                return ResourceManager.GetString("InjektionEditView_CustomZeitraum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Datum&quot; ähnelt.
        /// </summary>
        internal static string InjektionEditView_Datum {
            get {
                return ResourceManager.GetString("InjektionEditView_Datum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Dauer&quot; ähnelt.
        /// </summary>
        internal static string InjektionEditView_Dauer {
            get {
                return ResourceManager.GetString("InjektionEditView_Dauer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Dos.&quot; ähnelt.
        /// </summary>
        internal static string InjektionEditView_Dosierung {
            get {
                return ResourceManager.GetString("InjektionEditView_Dosierung", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Eintrag LN&quot; ähnelt.
        /// </summary>
        internal static string InjektionEditView_EintragLN {
            get {
                return ResourceManager.GetString("InjektionEditView_EintragLN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Eintrag PB&quot; ähnelt.
        /// </summary>
        internal static string InjektionEditView_EintragPB {
            get {
                return ResourceManager.GetString("InjektionEditView_EintragPB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Ereignis&quot; ähnelt.
        /// </summary>
        internal static string InjektionEditView_Ereignis {
            get {
                return ResourceManager.GetString("InjektionEditView_Ereignis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Ereigniskommentar&quot; ähnelt.
        /// </summary>
        internal static string InjektionEditView_EreignisKomment {
            get {
                return ResourceManager.GetString("InjektionEditView_EreignisKomment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Erläuterung&quot; ähnelt.
        /// </summary>
        internal static string InjektionEditView_Erlauterung {
            get {
                return ResourceManager.GetString("InjektionEditView_Erlauterung", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Fachperson&quot; ähnelt.
        /// </summary>
        internal static string InjektionEditView_FachPerson {
            get {
                return ResourceManager.GetString("InjektionEditView_FachPerson", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Fachpersonkommentar&quot; ähnelt.
        /// </summary>
        internal static string InjektionEditView_FachPersonKomment {
            get {
                return ResourceManager.GetString("InjektionEditView_FachPersonKomment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Gruppe&quot; ähnelt.
        /// </summary>
        internal static string InjektionEditView_Group {
            get {
                return ResourceManager.GetString("InjektionEditView_Group", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Indikation&quot; ähnelt.
        /// </summary>
        internal static string InjektionEditView_Indikation {
            get {
                return ResourceManager.GetString("InjektionEditView_Indikation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Intervall&quot; ähnelt.
        /// </summary>
        internal static string InjektionEditView_Intervall {
            get {
                return ResourceManager.GetString("InjektionEditView_Intervall", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Menge&quot; ähnelt.
        /// </summary>
        internal static string InjektionEditView_IntervallAlle {
            get {
                return ResourceManager.GetString("InjektionEditView_IntervallAlle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;bis&quot; ähnelt.
        /// </summary>
        internal static string InjektionEditView_IntervallBis {
            get {
                return ResourceManager.GetString("InjektionEditView_IntervallBis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;St.&quot; ähnelt.
        /// </summary>
        internal static string InjektionEditView_IntervallMenge {
            get {
                return ResourceManager.GetString("InjektionEditView_IntervallMenge", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Innenmenge&quot; ähnelt.
        /// </summary>
        internal static string InjektionEditView_IntervallVon {
            get {
                return ResourceManager.GetString("InjektionEditView_IntervallVon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Zeitpkt&quot; ähnelt.
        /// </summary>
        internal static string InjektionEditView_IntervallZeitPunkt {
            get {
                return ResourceManager.GetString("InjektionEditView_IntervallZeitPunkt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Zeitraum (h)&quot; ähnelt.
        /// </summary>
        internal static string InjektionEditView_IntervallZeitraum {
            get {
                return ResourceManager.GetString("InjektionEditView_IntervallZeitraum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Kontraindikation&quot; ähnelt.
        /// </summary>
        internal static string InjektionEditView_Kontraindikation {
            get {
                return ResourceManager.GetString("InjektionEditView_Kontraindikation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Limitation&quot; ähnelt.
        /// </summary>
        internal static string InjektionEditView_Limitation {
            get {
                return ResourceManager.GetString("InjektionEditView_Limitation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Medikament&quot; ähnelt.
        /// </summary>
        internal static string InjektionEditView_Medikament {
            get {
                return ResourceManager.GetString("InjektionEditView_Medikament", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Medikamentenkommentar&quot; ähnelt.
        /// </summary>
        internal static string InjektionEditView_MedikamentKomment {
            get {
                return ResourceManager.GetString("InjektionEditView_MedikamentKomment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Optionen&quot; ähnelt.
        /// </summary>
        internal static string InjektionEditView_Optionen {
            get {
                return ResourceManager.GetString("InjektionEditView_Optionen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Planung&quot; ähnelt.
        /// </summary>
        internal static string InjektionEditView_Planing {
            get {
                return ResourceManager.GetString("InjektionEditView_Planing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Posologie&quot; ähnelt.
        /// </summary>
        internal static string InjektionEditView_Posologie {
            get {
                return ResourceManager.GetString("InjektionEditView_Posologie", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Preis&quot; ähnelt.
        /// </summary>
        internal static string InjektionEditView_Preis {
            get {
                return ResourceManager.GetString("InjektionEditView_Preis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Typ&quot; ähnelt.
        /// </summary>
        internal static string InjektionEditView_ReiterTyp {
            get {
                return ResourceManager.GetString("InjektionEditView_ReiterTyp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Richtinformation&quot; ähnelt.
        /// </summary>
        internal static string InjektionEditView_RichtInfo {
            get {
                return ResourceManager.GetString("InjektionEditView_RichtInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Tabelle&quot; ähnelt.
        /// </summary>
        internal static string InjektionEditView_Tabelle {
            get {
                return ResourceManager.GetString("InjektionEditView_Tabelle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;bis&quot; ähnelt.
        /// </summary>
        internal static string InjektionEditView_TableBis {
            get {
                return ResourceManager.GetString("InjektionEditView_TableBis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Di.&quot; ähnelt.
        /// </summary>
        internal static string InjektionEditView_TableDi {
            get {
                return ResourceManager.GetString("InjektionEditView_TableDi", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Do.&quot; ähnelt.
        /// </summary>
        internal static string InjektionEditView_TableDo {
            get {
                return ResourceManager.GetString("InjektionEditView_TableDo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;FR.&quot; ähnelt.
        /// </summary>
        internal static string InjektionEditView_TableFr {
            get {
                return ResourceManager.GetString("InjektionEditView_TableFr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Menge&quot; ähnelt.
        /// </summary>
        internal static string InjektionEditView_TableMenge {
            get {
                return ResourceManager.GetString("InjektionEditView_TableMenge", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Mi.&quot; ähnelt.
        /// </summary>
        internal static string InjektionEditView_TableMi {
            get {
                return ResourceManager.GetString("InjektionEditView_TableMi", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Mo.&quot; ähnelt.
        /// </summary>
        internal static string InjektionEditView_TableMo {
            get {
                return ResourceManager.GetString("InjektionEditView_TableMo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Sa.&quot; ähnelt.
        /// </summary>
        internal static string InjektionEditView_TableSa {
            get {
                return ResourceManager.GetString("InjektionEditView_TableSa", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;So.&quot; ähnelt.
        /// </summary>
        internal static string InjektionEditView_TableSo {
            get {
                return ResourceManager.GetString("InjektionEditView_TableSo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;von&quot; ähnelt.
        /// </summary>
        internal static string InjektionEditView_TableVon {
            get {
                return ResourceManager.GetString("InjektionEditView_TableVon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Nur Werktage&quot; ähnelt.
        /// </summary>
        internal static string InjektionEditView_TableWerktage {
            get {
                return ResourceManager.GetString("InjektionEditView_TableWerktage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Zeitpkt&quot; ähnelt.
        /// </summary>
        internal static string InjektionEditView_TableZeitPkt {
            get {
                return ResourceManager.GetString("InjektionEditView_TableZeitPkt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Zeitraum (h)&quot; ähnelt.
        /// </summary>
        internal static string InjektionEditView_TableZeitraum {
            get {
                return ResourceManager.GetString("InjektionEditView_TableZeitraum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Zeittabelle&quot; ähnelt.
        /// </summary>
        internal static string InjektionEditView_TableZeittabelle {
            get {
                return ResourceManager.GetString("InjektionEditView_TableZeittabelle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Verrechenbar&quot; ähnelt.
        /// </summary>
        internal static string InjektionEditView_Verrechenbar {
            get {
                return ResourceManager.GetString("InjektionEditView_Verrechenbar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Visiert Datum&quot; ähnelt.
        /// </summary>
        internal static string InjektionEditView_VisiertDatum {
            get {
                return ResourceManager.GetString("InjektionEditView_VisiertDatum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Von&quot; ähnelt.
        /// </summary>
        internal static string InjektionEditView_Von {
            get {
                return ResourceManager.GetString("InjektionEditView_Von", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Unter Medikation ist Bedarfsmedikament erforderlich.&quot; ähnelt.
        /// </summary>
        internal static string InjektionEditVL_BedarfFehler {
            get {
                return ResourceManager.GetString("InjektionEditVL_BedarfFehler", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Bei Planungsart Custom muss Zeitraum grösser als 0 sein.
        ///Und bis muss grösser sein als von.&quot; ähnelt.
        /// </summary>
        internal static string InjektionEditVL_CustomFehler {
            get {
                return ResourceManager.GetString("InjektionEditVL_CustomFehler", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Medikation&quot; ähnelt.
        /// </summary>
        internal static string InjektionEditVL_DrugAllergiesCaption {
            get {
                return ResourceManager.GetString("InjektionEditVL_DrugAllergiesCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Es muss eine Fachperson ausgewählt sein, die die Medikation verordnet.&quot; ähnelt.
        /// </summary>
        internal static string InjektionEditVL_FachPersonFehler {
            get {
                return ResourceManager.GetString("InjektionEditVL_FachPersonFehler", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Bei Planungsart Intervall muss Zeitraum grösser als 0 sein.&quot; ähnelt.
        /// </summary>
        internal static string InjektionEditVL_IntervallFehler {
            get {
                return ResourceManager.GetString("InjektionEditVL_IntervallFehler", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Die Applikation muss definiert sein.&quot; ähnelt.
        /// </summary>
        internal static string InjektionEditVL_IntervallFehler2 {
            get {
                return ResourceManager.GetString("InjektionEditVL_IntervallFehler2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Es muss ein Medikament ausgewählt sein.&quot; ähnelt.
        /// </summary>
        internal static string InjektionEditVL_MedikamentFehler {
            get {
                return ResourceManager.GetString("InjektionEditVL_MedikamentFehler", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Bei Planungsart &quot;Zeittabelle&quot; muss in allen Zeitpunkten eine Anzahl gesetzt sein.&quot; ähnelt.
        /// </summary>
        internal static string InjektionEditVL_TabelleFehler {
            get {
                return ResourceManager.GetString("InjektionEditVL_TabelleFehler", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Achtung&quot;in allen Injektionen zu löschen&quot; ähnelt.
        /// </summary>
        internal static string InjektionEditVL_TabelleFehler2 {
            get {
                return ResourceManager.GetString("InjektionEditVL_TabelleFehler2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Das Datum in &quot;Von/Bis&quot; draf nicht leer sein &quot; ähnelt.
        /// </summary>
        internal static string InjektionEditVL_VonEditFehler {
            get {
                return ResourceManager.GetString("InjektionEditVL_VonEditFehler", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Absetzen-Bemerkung&quot; ähnelt.
        /// </summary>
        internal static string InjektionView_AbgesetztBemerkung {
            get {
                return ResourceManager.GetString("InjektionView_AbgesetztBemerkung", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Absetzen-Datum&quot; ähnelt.
        /// </summary>
        internal static string InjektionView_AbgesetztDatum {
            get {
                return ResourceManager.GetString("InjektionView_AbgesetztDatum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Absetzen-Visum&quot; ähnelt.
        /// </summary>
        internal static string InjektionView_AbgesetztVisum {
            get {
                return ResourceManager.GetString("InjektionView_AbgesetztVisum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Absetzen&quot; ähnelt.
        /// </summary>
        internal static string InjektionView_Absetzen {
            get {
                return ResourceManager.GetString("InjektionView_Absetzen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Applikation&quot; ähnelt.
        /// </summary>
        internal static string InjektionView_Applikation {
            get {
                return ResourceManager.GetString("InjektionView_Applikation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Applikationsart&quot; ähnelt.
        /// </summary>
        internal static string InjektionView_ApplikationArt {
            get {
                return ResourceManager.GetString("InjektionView_ApplikationArt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Art&quot; ähnelt.
        /// </summary>
        internal static string InjektionView_Art {
            get {
                return ResourceManager.GetString("InjektionView_Art", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Bedarfsfall&quot; ähnelt.
        /// </summary>
        internal static string InjektionView_BedarfHeader {
            get {
                return ResourceManager.GetString("InjektionView_BedarfHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Bis&quot; ähnelt.
        /// </summary>
        internal static string InjektionView_BisColumn {
            get {
                return ResourceManager.GetString("InjektionView_BisColumn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Created&quot; ähnelt.
        /// </summary>
        internal static string InjektionView_Created {
            get {
                return ResourceManager.GetString("InjektionView_Created", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Di.&quot; ähnelt.
        /// </summary>
        internal static string InjektionView_DieColumn {
            get {
                return ResourceManager.GetString("InjektionView_DieColumn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Do.&quot; ähnelt.
        /// </summary>
        internal static string InjektionView_DonColumn {
            get {
                return ResourceManager.GetString("InjektionView_DonColumn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Dosierung&quot; ähnelt.
        /// </summary>
        internal static string InjektionView_Dosierung {
            get {
                return ResourceManager.GetString("InjektionView_Dosierung", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Einheit&quot; ähnelt.
        /// </summary>
        internal static string InjektionView_EinheitColumn {
            get {
                return ResourceManager.GetString("InjektionView_EinheitColumn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Fachperson&quot; ähnelt.
        /// </summary>
        internal static string InjektionView_FachPerson {
            get {
                return ResourceManager.GetString("InjektionView_FachPerson", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Fachpersonbemerkung&quot; ähnelt.
        /// </summary>
        internal static string InjektionView_FachPersonBemerkung {
            get {
                return ResourceManager.GetString("InjektionView_FachPersonBemerkung", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Fachpersonkürzel&quot; ähnelt.
        /// </summary>
        internal static string InjektionView_FachpersonColumn {
            get {
                return ResourceManager.GetString("InjektionView_FachpersonColumn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Fachpersonkommentar&quot; ähnelt.
        /// </summary>
        internal static string InjektionView_FachPersonKomment {
            get {
                return ResourceManager.GetString("InjektionView_FachPersonKomment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Custom&quot; ähnelt.
        /// </summary>
        internal static string InjektionView_FilterCustom {
            get {
                return ResourceManager.GetString("InjektionView_FilterCustom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Intervall&quot; ähnelt.
        /// </summary>
        internal static string InjektionView_FilterInterval {
            get {
                return ResourceManager.GetString("InjektionView_FilterInterval", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Nach Bedarf&quot; ähnelt.
        /// </summary>
        internal static string InjektionView_FilterOnDemand {
            get {
                return ResourceManager.GetString("InjektionView_FilterOnDemand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Zeittabelle&quot; ähnelt.
        /// </summary>
        internal static string InjektionView_FilterTimeTable {
            get {
                return ResourceManager.GetString("InjektionView_FilterTimeTable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Fr.&quot; ähnelt.
        /// </summary>
        internal static string InjektionView_FreColumn {
            get {
                return ResourceManager.GetString("InjektionView_FreColumn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Injektion&quot; ähnelt.
        /// </summary>
        internal static string InjektionView_InjektionVonBis {
            get {
                return ResourceManager.GetString("InjektionView_InjektionVonBis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Intv.&quot; ähnelt.
        /// </summary>
        internal static string InjektionView_IntervallColumn {
            get {
                return ResourceManager.GetString("InjektionView_IntervallColumn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Intervall&quot; ähnelt.
        /// </summary>
        internal static string InjektionView_IntervallHeader {
            get {
                return ResourceManager.GetString("InjektionView_IntervallHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;M-Kom&quot; ähnelt.
        /// </summary>
        internal static string InjektionView_MassnahmeCommentColumn {
            get {
                return ResourceManager.GetString("InjektionView_MassnahmeCommentColumn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Medikament&quot; ähnelt.
        /// </summary>
        internal static string InjektionView_Medikament {
            get {
                return ResourceManager.GetString("InjektionView_Medikament", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Medikament&quot; ähnelt.
        /// </summary>
        internal static string InjektionView_MedikamentColumn {
            get {
                return ResourceManager.GetString("InjektionView_MedikamentColumn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;II&quot; ähnelt.
        /// </summary>
        internal static string InjektionView_MedikamentComment {
            get {
                return ResourceManager.GetString("InjektionView_MedikamentComment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Medikamentenkommentar&quot; ähnelt.
        /// </summary>
        internal static string InjektionView_MedikamentCommentColumn {
            get {
                return ResourceManager.GetString("InjektionView_MedikamentCommentColumn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Medikament&quot; ähnelt.
        /// </summary>
        internal static string InjektionView_MedikamentKomment {
            get {
                return ResourceManager.GetString("InjektionView_MedikamentKomment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Medikation&quot; ähnelt.
        /// </summary>
        internal static string InjektionView_MedikationAllergie {
            get {
                return ResourceManager.GetString("InjektionView_MedikationAllergie", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Menge&quot; ähnelt.
        /// </summary>
        internal static string InjektionView_MengeBedarfsfallColumn {
            get {
                return ResourceManager.GetString("InjektionView_MengeBedarfsfallColumn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Menge&quot; ähnelt.
        /// </summary>
        internal static string InjektionView_MengeColumn {
            get {
                return ResourceManager.GetString("InjektionView_MengeColumn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;MengemaxTag&quot; ähnelt.
        /// </summary>
        internal static string InjektionView_MengeTaglichMax {
            get {
                return ResourceManager.GetString("InjektionView_MengeTaglichMax", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;mengeTaglichMax&quot; ähnelt.
        /// </summary>
        internal static string InjektionView_MengeTaglichMaxColumn {
            get {
                return ResourceManager.GetString("InjektionView_MengeTaglichMaxColumn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Mi.&quot; ähnelt.
        /// </summary>
        internal static string InjektionView_MitColumn {
            get {
                return ResourceManager.GetString("InjektionView_MitColumn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Mo.&quot; ähnelt.
        /// </summary>
        internal static string InjektionView_MonColumn {
            get {
                return ResourceManager.GetString("InjektionView_MonColumn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;bis&quot; ähnelt.
        /// </summary>
        internal static string InjektionView_PlanTypTabelleDescription_Bis {
            get {
                return ResourceManager.GetString("InjektionView_PlanTypTabelleDescription_Bis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Menge&quot; ähnelt.
        /// </summary>
        internal static string InjektionView_PlanTypTabelleDescription_Menge {
            get {
                return ResourceManager.GetString("InjektionView_PlanTypTabelleDescription_Menge", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;von&quot; ähnelt.
        /// </summary>
        internal static string InjektionView_PlanTypTabelleDescription_Von {
            get {
                return ResourceManager.GetString("InjektionView_PlanTypTabelleDescription_Von", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Zeitpkt.&quot; ähnelt.
        /// </summary>
        internal static string InjektionView_PlanTypTabelleDescription_ZeitPkt {
            get {
                return ResourceManager.GetString("InjektionView_PlanTypTabelleDescription_ZeitPkt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Zeitraum (h)&quot; ähnelt.
        /// </summary>
        internal static string InjektionView_PlanTypTabelleDescription_Zeitraum {
            get {
                return ResourceManager.GetString("InjektionView_PlanTypTabelleDescription_Zeitraum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Sa.&quot; ähnelt.
        /// </summary>
        internal static string InjektionView_SamColumn {
            get {
                return ResourceManager.GetString("InjektionView_SamColumn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Suche&quot; ähnelt.
        /// </summary>
        internal static string InjektionView_Search {
            get {
                return ResourceManager.GetString("InjektionView_Search", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;So.&quot; ähnelt.
        /// </summary>
        internal static string InjektionView_SonColumn {
            get {
                return ResourceManager.GetString("InjektionView_SonColumn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Visieren&quot; ähnelt.
        /// </summary>
        internal static string InjektionView_Visieren {
            get {
                return ResourceManager.GetString("InjektionView_Visieren", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Visiert Datum&quot; ähnelt.
        /// </summary>
        internal static string InjektionView_VisiertDatum {
            get {
                return ResourceManager.GetString("InjektionView_VisiertDatum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Visum&quot; ähnelt.
        /// </summary>
        internal static string InjektionView_VisiertID {
            get {
                return ResourceManager.GetString("InjektionView_VisiertID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Von/Bis&quot; ähnelt.
        /// </summary>
        internal static string InjektionView_VonBisColumn {
            get {
                return ResourceManager.GetString("InjektionView_VonBisColumn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Von&quot; ähnelt.
        /// </summary>
        internal static string InjektionView_VonColumn {
            get {
                return ResourceManager.GetString("InjektionView_VonColumn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Vorzeitig-Abgesetzt-Bemerkung&quot; ähnelt.
        /// </summary>
        internal static string InjektionView_VorzeitigAbgesetztBemerkung {
            get {
                return ResourceManager.GetString("InjektionView_VorzeitigAbgesetztBemerkung", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Vorzeitig-Abgesetzt-Datum&quot; ähnelt.
        /// </summary>
        internal static string InjektionView_VorzeitigAbgesetztDatum {
            get {
                return ResourceManager.GetString("InjektionView_VorzeitigAbgesetztDatum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Vorzeitig-Abgesetzt-Visum&quot; ähnelt.
        /// </summary>
        internal static string InjektionView_VorzeitigAbgesetztVisum {
            get {
                return ResourceManager.GetString("InjektionView_VorzeitigAbgesetztVisum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Vorzeitig-Absetzen&quot; ähnelt.
        /// </summary>
        internal static string InjektionView_VorzeitigAbsetzen {
            get {
                return ResourceManager.GetString("InjektionView_VorzeitigAbsetzen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Zeittabelle&quot; ähnelt.
        /// </summary>
        internal static string InjektionView_ZeittabelleHeader {
            get {
                return ResourceManager.GetString("InjektionView_ZeittabelleHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Medikation&quot; ähnelt.
        /// </summary>
        internal static string InjektionVL_DrugAllergiesCaption {
            get {
                return ResourceManager.GetString("InjektionVL_DrugAllergiesCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Wollen Sie diese Medikation wirklich visieren ?&quot; ähnelt.
        /// </summary>
        internal static string InjektionVL_ReallyVisieren {
            get {
                return ResourceManager.GetString("InjektionVL_ReallyVisieren", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Einheit&quot; ähnelt.
        /// </summary>
        internal static string ItemBrowsePopupView_Description {
            get {
                return ResourceManager.GetString("ItemBrowsePopupView_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;B Liste&quot; ähnelt.
        /// </summary>
        internal static string LeiKatBrowsePopupView_B_Liste {
            get {
                return ResourceManager.GetString("LeiKatBrowsePopupView_B_Liste", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Betäubungsmittel&quot; ähnelt.
        /// </summary>
        internal static string LeiKatBrowsePopupView_Betaubungsmittel {
            get {
                return ResourceManager.GetString("LeiKatBrowsePopupView_Betaubungsmittel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Bezeichnung&quot; ähnelt.
        /// </summary>
        internal static string LeiKatBrowsePopupView_Bezeichnung {
            get {
                return ResourceManager.GetString("LeiKatBrowsePopupView_Bezeichnung", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Auswahl&quot; ähnelt.
        /// </summary>
        internal static string LeiKatBrowsePopupView_Browse {
            get {
                return ResourceManager.GetString("LeiKatBrowsePopupView_Browse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Erläuterung&quot; ähnelt.
        /// </summary>
        internal static string LeiKatBrowsePopupView_Erlauterung {
            get {
                return ResourceManager.GetString("LeiKatBrowsePopupView_Erlauterung", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Gruppe&quot; ähnelt.
        /// </summary>
        internal static string LeiKatBrowsePopupView_Group {
            get {
                return ResourceManager.GetString("LeiKatBrowsePopupView_Group", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Indikation&quot; ähnelt.
        /// </summary>
        internal static string LeiKatBrowsePopupView_Indikation {
            get {
                return ResourceManager.GetString("LeiKatBrowsePopupView_Indikation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Kontraindikation&quot; ähnelt.
        /// </summary>
        internal static string LeiKatBrowsePopupView_Kontraindikation {
            get {
                return ResourceManager.GetString("LeiKatBrowsePopupView_Kontraindikation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Posologie&quot; ähnelt.
        /// </summary>
        internal static string LeiKatBrowsePopupView_Posologie {
            get {
                return ResourceManager.GetString("LeiKatBrowsePopupView_Posologie", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Preis&quot; ähnelt.
        /// </summary>
        internal static string LeiKatBrowsePopupView_Preis {
            get {
                return ResourceManager.GetString("LeiKatBrowsePopupView_Preis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Geben Sie Ihre PIN ein:&quot; ähnelt.
        /// </summary>
        internal static string LockView_EnterPIN {
            get {
                return ResourceManager.GetString("LockView_EnterPIN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;&lt;b&gt;Notiz:&lt;/b&gt;&lt;br&gt;
        ///Die Anwendung wird offline gesperrt um ungewünschte Datenübertragung zu vermeiden.&quot; ähnelt.
        /// </summary>
        internal static string LockView_Note {
            get {
                return ResourceManager.GetString("LockView_Note", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Miamed2 gesperrt&quot; ähnelt.
        /// </summary>
        internal static string LockVL_Caption {
            get {
                return ResourceManager.GetString("LockVL_Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Fehler beim Login&quot; ähnelt.
        /// </summary>
        internal static string LoginVL_LoginFailed {
            get {
                return ResourceManager.GetString("LoginVL_LoginFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Grund&quot; ähnelt.
        /// </summary>
        internal static string LoschBemerkungBrowsePopupView_Bemerkung {
            get {
                return ResourceManager.GetString("LoschBemerkungBrowsePopupView_Bemerkung", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Löschbemerkungen&quot; ähnelt.
        /// </summary>
        internal static string LoschBemerkungBrowsePopupView_Caption {
            get {
                return ResourceManager.GetString("LoschBemerkungBrowsePopupView_Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Bewohner&quot; ähnelt.
        /// </summary>
        internal static string MainMenu_Bewohner {
            get {
                return ResourceManager.GetString("MainMenu_Bewohner", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Zu bearbeitende Fragen&quot; ähnelt.
        /// </summary>
        internal static string MainMenu_Fragen {
            get {
                return ResourceManager.GetString("MainMenu_Fragen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Letzte Bewohner&quot; ähnelt.
        /// </summary>
        internal static string MainMenu_LetzteBewohner {
            get {
                return ResourceManager.GetString("MainMenu_LetzteBewohner", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Offline&quot; ähnelt.
        /// </summary>
        internal static string MainMenu_Offline {
            get {
                return ResourceManager.GetString("MainMenu_Offline", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Termine&quot; ähnelt.
        /// </summary>
        internal static string MainMenu_Termine {
            get {
                return ResourceManager.GetString("MainMenu_Termine", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;miamed2&quot; ähnelt.
        /// </summary>
        internal static string MainVL_Caption {
            get {
                return ResourceManager.GetString("MainVL_Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Fehler beim Initialisieren des Mandanten&quot; ähnelt.
        /// </summary>
        internal static string MandantSelect_ErrorInitializingMandant {
            get {
                return ResourceManager.GetString("MandantSelect_ErrorInitializingMandant", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Verfügbare Mandanten:&quot; ähnelt.
        /// </summary>
        internal static string MandantSelectView_AvailableMandants {
            get {
                return ResourceManager.GetString("MandantSelectView_AvailableMandants", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Lade Initialdaten...&quot; ähnelt.
        /// </summary>
        internal static string MandantSelectView_LoadingInitialData {
            get {
                return ResourceManager.GetString("MandantSelectView_LoadingInitialData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Anmelden&quot; ähnelt.
        /// </summary>
        internal static string MandantSelectView_Login {
            get {
                return ResourceManager.GetString("MandantSelectView_Login", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;&lt;b&gt;Notiz:&lt;/b&gt;&lt;br&gt;
        ///Die Anwendung wird offline gesperrt um ungewünschte Datenübertragung zu vermeiden.&quot; ähnelt.
        /// </summary>
        internal static string MandantSelectView_Note {
            get {
                return ResourceManager.GetString("MandantSelectView_Note", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Passwort:&quot; ähnelt.
        /// </summary>
        internal static string MandantSelectView_Password {
            get {
                return ResourceManager.GetString("MandantSelectView_Password", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Planungsart:&quot; ähnelt.
        /// </summary>
        internal static string MandantSelectView_PlaningType {
            get {
                return ResourceManager.GetString("MandantSelectView_PlaningType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Hier können Sie sich an einem anderen Mandanten mit anderem Konto anmelden.&quot; ähnelt.
        /// </summary>
        internal static string MandantSelectView_SelectDifferentAccounts {
            get {
                return ResourceManager.GetString("MandantSelectView_SelectDifferentAccounts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Synchro jetzt&quot; ähnelt.
        /// </summary>
        internal static string MandantSelectView_SyncNow {
            get {
                return ResourceManager.GetString("MandantSelectView_SyncNow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Benutzer:&quot; ähnelt.
        /// </summary>
        internal static string MandantSelectView_User {
            get {
                return ResourceManager.GetString("MandantSelectView_User", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;miamed2 - Mandanten&quot; ähnelt.
        /// </summary>
        internal static string MandantSelectVL_Caption {
            get {
                return ResourceManager.GetString("MandantSelectVL_Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Fehler beim Laden des Mandanten &apos;{0}&apos;. &quot; ähnelt.
        /// </summary>
        internal static string MandantSelectVL_ErrorInitializingMandant {
            get {
                return ResourceManager.GetString("MandantSelectVL_ErrorInitializingMandant", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Letzte Synchronisierung am&quot; ähnelt.
        /// </summary>
        internal static string MandantSelectVL_LastSyncDoneAt1 {
            get {
                return ResourceManager.GetString("MandantSelectVL_LastSyncDoneAt1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;um&quot; ähnelt.
        /// </summary>
        internal static string MandantSelectVL_LastSyncDoneAt2 {
            get {
                return ResourceManager.GetString("MandantSelectVL_LastSyncDoneAt2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Login&quot; ähnelt.
        /// </summary>
        internal static string MandantSelectVL_Login {
            get {
                return ResourceManager.GetString("MandantSelectVL_Login", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Fehler beim Login&quot; ähnelt.
        /// </summary>
        internal static string MandantSelectVL_LoginFailed {
            get {
                return ResourceManager.GetString("MandantSelectVL_LoginFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Nie&quot; ähnelt.
        /// </summary>
        internal static string MandantSelectVL_SyncNever {
            get {
                return ResourceManager.GetString("MandantSelectVL_SyncNever", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Achtung:&quot; ähnelt.
        /// </summary>
        internal static string MandantSelectVL_WarningOffline {
            get {
                return ResourceManager.GetString("MandantSelectVL_WarningOffline", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Die Aplikation wurde mittels Sperren gesichert. Gehen Sie zurück zum Sperrbildschirm(Zurück-Knopf links oben).&quot; ähnelt.
        /// </summary>
        internal static string MandantSelectVL_WarningOffline2 {
            get {
                return ResourceManager.GetString("MandantSelectVL_WarningOffline2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Artikel/MiGel&quot; ähnelt.
        /// </summary>
        internal static string MatErfEditView_Allgemeine {
            get {
                return ResourceManager.GetString("MatErfEditView_Allgemeine", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Ansatz&quot; ähnelt.
        /// </summary>
        internal static string MatErfEditView_Ansatz {
            get {
                return ResourceManager.GetString("MatErfEditView_Ansatz", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Bemerkung&quot; ähnelt.
        /// </summary>
        internal static string MatErfEditView_Bemerkung {
            get {
                return ResourceManager.GetString("MatErfEditView_Bemerkung", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Einheit&quot; ähnelt.
        /// </summary>
        internal static string MatErfEditView_Einheit {
            get {
                return ResourceManager.GetString("MatErfEditView_Einheit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Eintrag PB&quot; ähnelt.
        /// </summary>
        internal static string MatErfEditView_EintragPB {
            get {
                return ResourceManager.GetString("MatErfEditView_EintragPB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Ereignis&quot; ähnelt.
        /// </summary>
        internal static string MatErfEditView_Ereignis {
            get {
                return ResourceManager.GetString("MatErfEditView_Ereignis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Ereigniskommentar&quot; ähnelt.
        /// </summary>
        internal static string MatErfEditView_EreignisKomment {
            get {
                return ResourceManager.GetString("MatErfEditView_EreignisKomment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Datum&quot; ähnelt.
        /// </summary>
        internal static string MatErfEditView_MatErfDatum {
            get {
                return ResourceManager.GetString("MatErfEditView_MatErfDatum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Artikel&quot; ähnelt.
        /// </summary>
        internal static string MatErfEditView_Material {
            get {
                return ResourceManager.GetString("MatErfEditView_Material", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Menge&quot; ähnelt.
        /// </summary>
        internal static string MatErfEditView_Menge {
            get {
                return ResourceManager.GetString("MatErfEditView_Menge", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;MiGel-Code&quot; ähnelt.
        /// </summary>
        internal static string MatErfEditView_MigelCode {
            get {
                return ResourceManager.GetString("MatErfEditView_MigelCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Nummer&quot; ähnelt.
        /// </summary>
        internal static string MatErfEditView_Nummer {
            get {
                return ResourceManager.GetString("MatErfEditView_Nummer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Optionen&quot; ähnelt.
        /// </summary>
        internal static string MatErfEditView_Optionen {
            get {
                return ResourceManager.GetString("MatErfEditView_Optionen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Typ&quot; ähnelt.
        /// </summary>
        internal static string MatErfEditView_ReiterTyp {
            get {
                return ResourceManager.GetString("MatErfEditView_ReiterTyp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Es muss ein Artikel ausgewählt sein.&quot; ähnelt.
        /// </summary>
        internal static string MatErfEditVL_MaterialFehler {
            get {
                return ResourceManager.GetString("MatErfEditVL_MaterialFehler", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Es muss eine Menge ausgewählt sein.&quot; ähnelt.
        /// </summary>
        internal static string MatErfEditVL_MengeFehler {
            get {
                return ResourceManager.GetString("MatErfEditVL_MengeFehler", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Bemerkungen&quot; ähnelt.
        /// </summary>
        internal static string MatErfView_Bemerkung {
            get {
                return ResourceManager.GetString("MatErfView_Bemerkung", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Artikel&quot; ähnelt.
        /// </summary>
        internal static string MatErfView_Material {
            get {
                return ResourceManager.GetString("MatErfView_Material", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Menge&quot; ähnelt.
        /// </summary>
        internal static string MatErfView_Menge {
            get {
                return ResourceManager.GetString("MatErfView_Menge", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Anmeldekommentar&quot; ähnelt.
        /// </summary>
        internal static string MediaktionView_FachPersonKomment {
            get {
                return ResourceManager.GetString("MediaktionView_FachPersonKomment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Allgemeine&quot; ähnelt.
        /// </summary>
        internal static string MedikationdView_Typ {
            get {
                return ResourceManager.GetString("MedikationdView_Typ", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Allgemeine&quot; ähnelt.
        /// </summary>
        internal static string MedikationEditView_Allgemeine {
            get {
                return ResourceManager.GetString("MedikationEditView_Allgemeine", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Applikation&quot; ähnelt.
        /// </summary>
        internal static string MedikationEditView_Applikation {
            get {
                return ResourceManager.GetString("MedikationEditView_Applikation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Bedarfsfall&quot; ähnelt.
        /// </summary>
        internal static string MedikationEditView_AufDauer {
            get {
                return ResourceManager.GetString("MedikationEditView_AufDauer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Indikation etc.&quot; ähnelt.
        /// </summary>
        internal static string MedikationEditView_AufDauerInfo {
            get {
                return ResourceManager.GetString("MedikationEditView_AufDauerInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Bedarfsfall&quot; ähnelt.
        /// </summary>
        internal static string MedikationEditView_Bedarf {
            get {
                return ResourceManager.GetString("MedikationEditView_Bedarf", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Bedarfsfallbemerkung e.g. &apos;Nur bei starken Krämpfen&apos;&quot; ähnelt.
        /// </summary>
        internal static string MedikationEditView_BedarfBemerkung {
            get {
                return ResourceManager.GetString("MedikationEditView_BedarfBemerkung", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Menge&quot; ähnelt.
        /// </summary>
        internal static string MedikationEditView_BedarfMenge {
            get {
                return ResourceManager.GetString("MedikationEditView_BedarfMenge", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;max. Tagesdosierung&quot; ähnelt.
        /// </summary>
        internal static string MedikationEditView_BedarfTaglMax {
            get {
                return ResourceManager.GetString("MedikationEditView_BedarfTaglMax", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;bis&quot; ähnelt.
        /// </summary>
        internal static string MedikationEditView_Bis {
            get {
                return ResourceManager.GetString("MedikationEditView_Bis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Custom&quot; ähnelt.
        /// </summary>
        internal static string MedikationEditView_Custom {
            get {
                return ResourceManager.GetString("MedikationEditView_Custom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;bis&quot; ähnelt.
        /// </summary>
        internal static string MedikationEditView_CustomBis {
            get {
                return ResourceManager.GetString("MedikationEditView_CustomBis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Menge&quot; ähnelt.
        /// </summary>
        internal static string MedikationEditView_CustomMenge {
            get {
                return ResourceManager.GetString("MedikationEditView_CustomMenge", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;von&quot; ähnelt.
        /// </summary>
        internal static string MedikationEditView_CustomVon {
            get {
                return ResourceManager.GetString("MedikationEditView_CustomVon", resourceCulture);
            }
        }
    }
}
