namespace DORRIVIK.Localizations {
    /// <summary>
    ///   Eine stark typisierte Ressourcenklasse zum Suchen von lokalisierten Zeichenfolgen usw.
    /// </summary>
    // Diese Klasse wurde von der StronglyTypedResourceBuilder automatisch generiert
    // -Klasse über ein Tool wie ResGen oder Visual Studio automatisch generiert.
    // Um einen Member hinzuzufügen oder zu entfernen, bearbeiten Sie die ResX-Datei und führen Sie dann ResGen
    // mit der /str-Option erneut aus, oder Sie erstellen Ihr VS-Projekt neu.
    internal partial class Strings {
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die bis ähnelt.
        /// </summary>
        internal static string VerfugungView_FromTo {
            get {
                // The key passed to GetString must match the resource name in the ResX file
                // exactly, including case. A mismatch makes the lookup return null instead of
                // throwing.
                return ResourceManager.GetString("VerfugungView_FromTo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Intensität ähnelt.
        /// </summary>
        internal static string VerfugungView_Intensitat {
            get {
                // Each read looks the string up again rather than caching it. A change to
                // resourceCulture or to the current UI culture therefore shows on the next access.
                return ResourceManager.GetString("VerfugungView_Intensitat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Intensität ähnelt.
        /// </summary>
        internal static string VerfugungView_IntensitatBemerkung {
            get {
                // This is a separate key from VerfugungView_Intensitat, so the label and its
                // remark can be translated independently, even where both currently read the same.
                return ResourceManager.GetString("VerfugungView_IntensitatBemerkung", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Patientenverfügung ähnelt.
        /// </summary>
        internal static string VerfugungView_Patientverfugung {
            get {
                return ResourceManager.GetString("VerfugungView_Patientverfugung", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Reanimation ähnelt.
        /// </summary>
        internal static string VerfugungView_Reanimation {
            get {
                // When resourceCulture is null, ResourceManager resolves the text through the
                // current thread's UI culture. It falls back through parent cultures to the
                // neutral resources.
                return ResourceManager.GetString("VerfugungView_Reanimation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Reanimation ähnelt.
        /// </summary>
        internal static string VerfugungView_ReanimationBemerkung {
            get {
                // This keeps its own key beside VerfugungView_Reanimation, so the remark caption
                // can diverge from the field label without touching callers.
                return ResourceManager.GetString("VerfugungView_ReanimationBemerkung", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die bis ähnelt.
        /// </summary>
        internal static string VerfugungView_To {
            get {
                return ResourceManager.GetString("VerfugungView_To", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Verfügung ähnelt.
        /// </summary>
        internal static string VerfugungView_Verfugung {
            get {
                return ResourceManager.GetString("VerfugungView_Verfugung", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Verfügung ähnelt.
        /// </summary>
        internal static string VerfugungView_VerfugungBemerkung {
            get {
                return ResourceManager.GetString("VerfugungView_VerfugungBemerkung", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Allgemeine ähnelt.
        /// </summary>
        internal static string VerordnungEditView_Allgemeine {
            get {
                return ResourceManager.GetString("VerordnungEditView_Allgemeine", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Auf Dauer ähnelt.
        /// </summary>
        internal static string VerordnungEditView_AufDauer {
            get {
                return ResourceManager.GetString("VerordnungEditView_AufDauer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Auf Dauer{Locked} ähnelt.
        /// </summary>
        internal static string VerordnungEditView_AufDauerInfo {
            get {
                // The stored text carries a {Locked} marker. Translators must leave it as it is,
                // because a changed marker would alter the displayed value.
                return ResourceManager.GetString("VerordnungEditView_AufDauerInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bei Bedarf ähnelt.
        /// </summary>
        internal static string VerordnungEditView_Bedarf {
            get {
                return ResourceManager.GetString("VerordnungEditView_Bedarf", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bemerkung ähnelt.
        /// </summary>
        internal static string VerordnungEditView_BedarfBemerkung {
            get {
                return ResourceManager.GetString("VerordnungEditView_BedarfBemerkung", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Menge ähnelt.
        /// </summary>
        internal static string VerordnungEditView_BedarfMenge {
            get {
                // The on-demand quantity, custom quantity, interval quantity and table quantity
                // labels are distinct keys. Each dosing mode can be worded separately.
                return ResourceManager.GetString("VerordnungEditView_BedarfMenge", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Menge Tägl. Max ähnelt.
        /// </summary>
        internal static string VerordnungEditView_BedarfTaglMax {
            get {
                return ResourceManager.GetString("VerordnungEditView_BedarfTaglMax", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bis ähnelt.
        /// </summary>
        internal static string VerordnungEditView_Bis {
            get {
                return ResourceManager.GetString("VerordnungEditView_Bis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Frei ähnelt.
        /// </summary>
        internal static string VerordnungEditView_Custom {
            get {
                return ResourceManager.GetString("VerordnungEditView_Custom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bis ähnelt.
        /// </summary>
        internal static string VerordnungEditView_CustomBis {
            get {
                return ResourceManager.GetString("VerordnungEditView_CustomBis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Menge ähnelt.
        /// </summary>
        internal static string VerordnungEditView_CustomMenge {
            get {
                return ResourceManager.GetString("VerordnungEditView_CustomMenge", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Von ähnelt.
        /// </summary>
        internal static string VerordnungEditView_CustomVon {
            get {
                return ResourceManager.GetString("VerordnungEditView_CustomVon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zeitraum ähnelt.
        /// </summary>
        internal static string VerordnungEditView_CustomZeitraum {
            get {
                // The custom-schedule and interval-schedule period labels use different keys, so
                // renaming one in the ResX file never affects the other.
                return ResourceManager.GetString("VerordnungEditView_CustomZeitraum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Datum ähnelt.
        /// </summary>
        internal static string VerordnungEditView_Datum {
            get {
                return ResourceManager.GetString("VerordnungEditView_Datum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Dauer ähnelt.
        /// </summary>
        internal static string VerordnungEditView_Dauer {
            get {
                return ResourceManager.GetString("VerordnungEditView_Dauer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Dosierung ähnelt.
        /// </summary>
        internal static string VerordnungEditView_Dosierung {
            get {
                return ResourceManager.GetString("VerordnungEditView_Dosierung", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Eintrag LN ähnelt.
        /// </summary>
        internal static string VerordnungEditView_EintragLN {
            get {
                return ResourceManager.GetString("VerordnungEditView_EintragLN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Eintrag PB ähnelt.
        /// </summary>
        internal static string VerordnungEditView_EintragPB {
            get {
                return ResourceManager.GetString("VerordnungEditView_EintragPB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Ereignis ähnelt.
        /// </summary>
        internal static string VerordnungEditView_Ereignis {
            get {
                return ResourceManager.GetString("VerordnungEditView_Ereignis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Ereigniskommentar ähnelt.
        /// </summary>
        internal static string VerordnungEditView_EreignisKomment {
            get {
                return ResourceManager.GetString("VerordnungEditView_EreignisKomment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Erlaeuterung ähnelt.
        /// </summary>
        internal static string VerordnungEditView_Erlauterung {
            get {
                return ResourceManager.GetString("VerordnungEditView_Erlauterung", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Verordnung durch ähnelt.
        /// </summary>
        internal static string VerordnungEditView_FachPerson {
            get {
                return ResourceManager.GetString("VerordnungEditView_FachPerson", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Fachpersonkommentar ähnelt.
        /// </summary>
        internal static string VerordnungEditView_FachPersonKomment {
            get {
                return ResourceManager.GetString("VerordnungEditView_FachPersonKomment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Intervall ähnelt.
        /// </summary>
        internal static string VerordnungEditView_Intervall {
            get {
                return ResourceManager.GetString("VerordnungEditView_Intervall", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Alle ähnelt.
        /// </summary>
        internal static string VerordnungEditView_IntervallAlle {
            get {
                return ResourceManager.GetString("VerordnungEditView_IntervallAlle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bis ähnelt.
        /// </summary>
        internal static string VerordnungEditView_IntervallBis {
            get {
                return ResourceManager.GetString("VerordnungEditView_IntervallBis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Menge ähnelt.
        /// </summary>
        internal static string VerordnungEditView_IntervallMenge {
            get {
                return ResourceManager.GetString("VerordnungEditView_IntervallMenge", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Von ähnelt.
        /// </summary>
        internal static string VerordnungEditView_IntervallVon {
            get {
                return ResourceManager.GetString("VerordnungEditView_IntervallVon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zeitpunkt ähnelt.
        /// </summary>
        internal static string VerordnungEditView_IntervallZeitPunkt {
            get {
                return ResourceManager.GetString("VerordnungEditView_IntervallZeitPunkt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zeitraum ähnelt.
        /// </summary>
        internal static string VerordnungEditView_IntervallZeitraum {
            get {
                return ResourceManager.GetString("VerordnungEditView_IntervallZeitraum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Optionen ähnelt.
        /// </summary>
        internal static string VerordnungEditView_Optionen {
            get {
                return ResourceManager.GetString("VerordnungEditView_Optionen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Planung ähnelt.
        /// </summary>
        internal static string VerordnungEditView_Planning {
            get {
                return ResourceManager.GetString("VerordnungEditView_Planning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Typ ähnelt.
        /// </summary>
        internal static string VerordnungEditView_ReiterTyp {
            get {
                return ResourceManager.GetString("VerordnungEditView_ReiterTyp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Tabelle ähnelt.
        /// </summary>
        internal static string VerordnungEditView_Tabelle {
            get {
                return ResourceManager.GetString("VerordnungEditView_Tabelle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bis ähnelt.
        /// </summary>
        internal static string VerordnungEditView_TableBis {
            get {
                return ResourceManager.GetString("VerordnungEditView_TableBis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Di ähnelt.
        /// </summary>
        internal static string VerordnungEditView_TableDi {
            get {
                // The weekday abbreviations for the edit table are separate from the
                // VerordnungView_*Column keys. The table and the list columns can use different
                // abbreviations.
                return ResourceManager.GetString("VerordnungEditView_TableDi", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Do ähnelt.
        /// </summary>
        internal static string VerordnungEditView_TableDo {
            get {
                return ResourceManager.GetString("VerordnungEditView_TableDo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Fr ähnelt.
        /// </summary>
        internal static string VerordnungEditView_TableFr {
            get {
                return ResourceManager.GetString("VerordnungEditView_TableFr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Menge ähnelt.
        /// </summary>
        internal static string VerordnungEditView_TableMenge {
            get {
                return ResourceManager.GetString("VerordnungEditView_TableMenge", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Mi ähnelt.
        /// </summary>
        internal static string VerordnungEditView_TableMi {
            get {
                return ResourceManager.GetString("VerordnungEditView_TableMi", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Mo ähnelt.
        /// </summary>
        internal static string VerordnungEditView_TableMo {
            get {
                return ResourceManager.GetString("VerordnungEditView_TableMo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Sa ähnelt.
        /// </summary>
        internal static string VerordnungEditView_TableSa {
            get {
                return ResourceManager.GetString("VerordnungEditView_TableSa", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die So ähnelt.
        /// </summary>
        internal static string VerordnungEditView_TableSo {
            get {
                return ResourceManager.GetString("VerordnungEditView_TableSo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Von ähnelt.
        /// </summary>
        internal static string VerordnungEditView_TableVon {
            get {
                return ResourceManager.GetString("VerordnungEditView_TableVon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Werktage ähnelt.
        /// </summary>
        internal static string VerordnungEditView_TableWerktage {
            get {
                // This label names the working-days option of the time table. It is looked up like
                // any other entry and carries no schedule logic itself.
                return ResourceManager.GetString("VerordnungEditView_TableWerktage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zeitpkt. ähnelt.
        /// </summary>
        internal static string VerordnungEditView_TableZeitPkt {
            get {
                return ResourceManager.GetString("VerordnungEditView_TableZeitPkt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zeitraum ähnelt.
        /// </summary>
        internal static string VerordnungEditView_TableZeitraum {
            get {
                return ResourceManager.GetString("VerordnungEditView_TableZeitraum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zeittabelle ähnelt.
        /// </summary>
        internal static string VerordnungEditView_TableZeittabelle {
            get {
                return ResourceManager.GetString("VerordnungEditView_TableZeittabelle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Verordnung ähnelt.
        /// </summary>
        internal static string VerordnungEditView_Verordnung {
            get {
                return ResourceManager.GetString("VerordnungEditView_Verordnung", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Verordnungskommentar ähnelt.
        /// </summary>
        internal static string VerordnungEditView_VerordnungKomment {
            get {
                return ResourceManager.GetString("VerordnungEditView_VerordnungKomment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Visiert ähnelt.
        /// </summary>
        internal static string VerordnungEditView_VisiertDatum {
            get {
                return ResourceManager.GetString("VerordnungEditView_VisiertDatum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Von ähnelt.
        /// </summary>
        internal static string VerordnungEditView_Von {
            get {
                return ResourceManager.GetString("VerordnungEditView_Von", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Menge darf nicht größer oder gleich null sein ähnelt.
        /// </summary>
        internal static string VerordnungEditVL_BedarfFehler {
            get {
                // This validation message is shared in wording with VerordnungEditVL_CustomFehler
                // but lives under its own key, so the on-demand and custom checks can report
                // differently.
                return ResourceManager.GetString("VerordnungEditVL_BedarfFehler", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Menge darf nicht größer oder gleich null sein ähnelt.
        /// </summary>
        internal static string VerordnungEditVL_CustomFehler {
            get {
                return ResourceManager.GetString("VerordnungEditVL_CustomFehler", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Interaktionskontrolle ähnelt.
        /// </summary>
        internal static string VerordnungEditVL_DrugAllergiesCaption {
            get {
                return ResourceManager.GetString("VerordnungEditVL_DrugAllergiesCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Fachperson darf nicht leer sein ähnelt.
        /// </summary>
        internal static string VerordnungEditVL_FachPersonFehler {
            get {
                return ResourceManager.GetString("VerordnungEditVL_FachPersonFehler", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zeitpunkt muss im Behandlungszeitraum liegen ähnelt.
        /// </summary>
        internal static string VerordnungEditVL_IntervallFehler {
            get {
                // IntervallFehler and IntervallFehler2 are two distinct checks. The first concerns
                // the treatment period and the second the end date, so callers must pick the key
                // that matches the failed rule.
                return ResourceManager.GetString("VerordnungEditVL_IntervallFehler", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zeitpunkt muss vor Bis-Datum liegen ähnelt.
        /// </summary>
        internal static string VerordnungEditVL_IntervallFehler2 {
            get {
                return ResourceManager.GetString("VerordnungEditVL_IntervallFehler2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zeitpunkt muss im Behandlungszeitraum liegen ähnelt.
        /// </summary>
        internal static string VerordnungEditVL_TabelleFehler {
            get {
                // This repeats the interval messages for the time-table mode under separate keys,
                // keeping each dosing mode's validation text independent.
                return ResourceManager.GetString("VerordnungEditVL_TabelleFehler", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zeitpunkt muss vor Bis-Datum liegen ähnelt.
        /// </summary>
        internal static string VerordnungEditVL_TabelleFehler2 {
            get {
                return ResourceManager.GetString("VerordnungEditVL_TabelleFehler2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Wirkstoff darf nicht leer sein ähnelt.
        /// </summary>
        internal static string VerordnungEditVL_VerordnungFehler {
            get {
                return ResourceManager.GetString("VerordnungEditVL_VerordnungFehler", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die *1* Bis-Datum muss vor *2* liegen ähnelt.
        /// </summary>
        internal static string VerordnungEditVL_VonEditFehler {
            get {
                // The text contains the *1* and *2* markers. Callers must replace them with the
                // concrete values before display, otherwise the markers appear literally.
                return ResourceManager.GetString("VerordnungEditVL_VonEditFehler", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bemerkung ähnelt.
        /// </summary>
        internal static string VerordnungView_AbgesetztBemerkung {
            get {
                return ResourceManager.GetString("VerordnungView_AbgesetztBemerkung", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Datum ähnelt.
        /// </summary>
        internal static string VerordnungView_AbgesetztDatum {
            get {
                return ResourceManager.GetString("VerordnungView_AbgesetztDatum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Visum ähnelt.
        /// </summary>
        internal static string VerordnungView_AbgesetztVisum {
            get {
                return ResourceManager.GetString("VerordnungView_AbgesetztVisum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Absetzen ähnelt.
        /// </summary>
        internal static string VerordnungView_Absetzen {
            get {
                // Absetzen and VorzeitigAbsetzen are separate actions, each with its own Datum,
                // Visum and Bemerkung labels below.
                return ResourceManager.GetString("VerordnungView_Absetzen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Menge ähnelt.
        /// </summary>
        internal static string VerordnungView_BedarfHeader {
            get {
                return ResourceManager.GetString("VerordnungView_BedarfHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bemerkung ähnelt.
        /// </summary>
        internal static string VerordnungView_BemerkungColumn {
            get {
                return ResourceManager.GetString("VerordnungView_BemerkungColumn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bis ähnelt.
        /// </summary>
        internal static string VerordnungView_BisColumn {
            get {
                return ResourceManager.GetString("VerordnungView_BisColumn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Erstellt ähnelt.
        /// </summary>
        internal static string VerordnungView_Created {
            get {
                return ResourceManager.GetString("VerordnungView_Created", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zeitplan ähnelt.
        /// </summary>
        internal static string VerordnungView_CustomHeader {
            get {
                return ResourceManager.GetString("VerordnungView_CustomHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Die ähnelt.
        /// </summary>
        internal static string VerordnungView_DieColumn {
            get {
                return ResourceManager.GetString("VerordnungView_DieColumn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Don ähnelt.
        /// </summary>
        internal static string VerordnungView_DonColumn {
            get {
                return ResourceManager.GetString("VerordnungView_DonColumn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Dosierung ähnelt.
        /// </summary>
        internal static string VerordnungView_Dosierung {
            get {
                return ResourceManager.GetString("VerordnungView_Dosierung", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die E ähnelt.
        /// </summary>
        internal static string VerordnungView_EinheitColumn {
            get {
                // This column header is a single letter, so the column can stay narrow.
                return ResourceManager.GetString("VerordnungView_EinheitColumn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Verordnung durch ähnelt.
        /// </summary>
        internal static string VerordnungView_FachPerson {
            get {
                return ResourceManager.GetString("VerordnungView_FachPerson", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Von ähnelt.
        /// </summary>
        internal static string VerordnungView_FachpersonColumn {
            get {
                return ResourceManager.GetString("VerordnungView_FachpersonColumn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Fachpersonkommentar ähnelt.
        /// </summary>
        internal static string VerordnungView_FachPersonKomment {
            get {
                return ResourceManager.GetString("VerordnungView_FachPersonKomment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zeitplan ähnelt.
        /// </summary>
        internal static string VerordnungView_FilterCustom {
            get {
                return ResourceManager.GetString("VerordnungView_FilterCustom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Intervall ähnelt.
        /// </summary>
        internal static string VerordnungView_FilterInterval {
            get {
                return ResourceManager.GetString("VerordnungView_FilterInterval", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bei Bedarf ähnelt.
        /// </summary>
        internal static string VerordnungView_FilterOnDemand {
            get {
                return ResourceManager.GetString("VerordnungView_FilterOnDemand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zeittabelle ähnelt.
        /// </summary>
        internal static string VerordnungView_FilterTimeTable {
            get {
                return ResourceManager.GetString("VerordnungView_FilterTimeTable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Fr ähnelt.
        /// </summary>
        internal static string VerordnungView_FreColumn {
            get {
                return ResourceManager.GetString("VerordnungView_FreColumn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bis | Von ähnelt.
        /// </summary>
        internal static string VerordnungView_InjektionVonBis {
            get {
                // The text reads "Bis | Von", with the end before the start. Any code that splits
                // this header on the separator has to follow that order.
                return ResourceManager.GetString("VerordnungView_InjektionVonBis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Alle ähnelt.
        /// </summary>
        internal static string VerordnungView_IntervallColumn {
            get {
                return ResourceManager.GetString("VerordnungView_IntervallColumn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Intervall ähnelt.
        /// </summary>
        internal static string VerordnungView_IntervallHeader {
            get {
                return ResourceManager.GetString("VerordnungView_IntervallHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Hinweis auf Allergie ähnelt.
        /// </summary>
        internal static string VerordnungView_MedikationAllergie {
            get {
                return ResourceManager.GetString("VerordnungView_MedikationAllergie", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Menge (max.) ähnelt.
        /// </summary>
        internal static string VerordnungView_MengeBedarfsfall {
            get {
                return ResourceManager.GetString("VerordnungView_MengeBedarfsfall", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Menge ähnelt.
        /// </summary>
        internal static string VerordnungView_MengeColumn {
            get {
                return ResourceManager.GetString("VerordnungView_MengeColumn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Menge Tägl. max. ähnelt.
        /// </summary>
        internal static string VerordnungView_MengeTaglichMax {
            get {
                return ResourceManager.GetString("VerordnungView_MengeTaglichMax", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Mit ähnelt.
        /// </summary>
        internal static string VerordnungView_MitColumn {
            get {
                return ResourceManager.GetString("VerordnungView_MitColumn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die M ähnelt.
        /// </summary>
        internal static string VerordnungView_MonColumn {
            get {
                return ResourceManager.GetString("VerordnungView_MonColumn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bis ähnelt.
        /// </summary>
        internal static string VerordnungView_PlanTypTabelleDescription_Bis {
            get {
                return ResourceManager.GetString("VerordnungView_PlanTypTabelleDescription_Bis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Menge ähnelt.
        /// </summary>
        internal static string VerordnungView_PlanTypTabelleDescription_Menge {
            get {
                return ResourceManager.GetString("VerordnungView_PlanTypTabelleDescription_Menge", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Von ähnelt.
        /// </summary>
        internal static string VerordnungView_PlanTypTabelleDescription_Von {
            get {
                return ResourceManager.GetString("VerordnungView_PlanTypTabelleDescription_Von", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zeitpkt. ähnelt.
        /// </summary>
        internal static string VerordnungView_PlanTypTabelleDescription_ZeitPkt {
            get {
                return ResourceManager.GetString("VerordnungView_PlanTypTabelleDescription_ZeitPkt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zeitraum ähnelt.
        /// </summary>
        internal static string VerordnungView_PlanTypTabelleDescription_Zeitraum {
            get {
                return ResourceManager.GetString("VerordnungView_PlanTypTabelleDescription_Zeitraum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Sa ähnelt.
        /// </summary>
        internal static string VerordnungView_SamColumn {
            get {
                return ResourceManager.GetString("VerordnungView_SamColumn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Suche ähnelt.
        /// </summary>
        internal static string VerordnungView_Search {
            get {
                return ResourceManager.GetString("VerordnungView_Search", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die So ähnelt.
        /// </summary>
        internal static string VerordnungView_SonColumn {
            get {
                return ResourceManager.GetString("VerordnungView_SonColumn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Verordnung ähnelt.
        /// </summary>
        internal static string VerordnungView_Verordnung {
            get {
                return ResourceManager.GetString("VerordnungView_Verordnung", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Typ ähnelt.
        /// </summary>
        internal static string VerordnungView_VerordnungArt {
            get {
                return ResourceManager.GetString("VerordnungView_VerordnungArt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Wirkstoff ähnelt.
        /// </summary>
        internal static string VerordnungView_VerordnungColumn {
            get {
                return ResourceManager.GetString("VerordnungView_VerordnungColumn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Kommentar ähnelt.
        /// </summary>
        internal static string VerordnungView_VerordnungKomment {
            get {
                return ResourceManager.GetString("VerordnungView_VerordnungKomment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bis | Von ähnelt.
        /// </summary>
        internal static string VerordnungView_VerordnungVonBis {
            get {
                // VerordnungVonBis and VerordnungVonBisColumn are separate keys, so a detail label
                // and a grid header can differ without a code change.
                return ResourceManager.GetString("VerordnungView_VerordnungVonBis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bis | Von ähnelt.
        /// </summary>
        internal static string VerordnungView_VerordnungVonBisColumn {
            get {
                return ResourceManager.GetString("VerordnungView_VerordnungVonBisColumn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Visieren ähnelt.
        /// </summary>
        internal static string VerordnungView_Visieren {
            get {
                return ResourceManager.GetString("VerordnungView_Visieren", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Datum ähnelt.
        /// </summary>
        internal static string VerordnungView_VisiertDatum {
            get {
                return ResourceManager.GetString("VerordnungView_VisiertDatum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Visum ähnelt.
        /// </summary>
        internal static string VerordnungView_VisiertID {
            get {
                return ResourceManager.GetString("VerordnungView_VisiertID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Von ähnelt.
        /// </summary>
        internal static string VerordnungView_VonColumn {
            get {
                return ResourceManager.GetString("VerordnungView_VonColumn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bemerkung ähnelt.
        /// </summary>
        internal static string VerordnungView_VorzeitigAbgesetztBemerkung {
            get {
                return ResourceManager.GetString("VerordnungView_VorzeitigAbgesetztBemerkung", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Datum ähnelt.
        /// </summary>
        internal static string VerordnungView_VorzeitigAbgesetztDatum {
            get {
                return ResourceManager.GetString("VerordnungView_VorzeitigAbgesetztDatum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Visum ähnelt.
        /// </summary>
        internal static string VerordnungView_VorzeitigAbgesetztVisum {
            get {
                return ResourceManager.GetString("VerordnungView_VorzeitigAbgesetztVisum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Vorzeitig absetzen ähnelt.
        /// </summary>
        internal static string VerordnungView_VorzeitigAbsetzen {
            get {
                return ResourceManager.GetString("VerordnungView_VorzeitigAbsetzen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Abgabezeit ähnelt.
        /// </summary>
        internal static string VerordnungView_ZeittabelleHeader {
            get {
                return ResourceManager.GetString("VerordnungView_ZeittabelleHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Interaktionskontrolle ähnelt.
        /// </summary>
        internal static string VerordnungVL_DrugAllergiesCaption {
            get {
                return ResourceManager.GetString("VerordnungVL_DrugAllergiesCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &apos;*1*\nZeitraum: *2* - *3*\n\n\nEintrag wirklich visieren?ähnelt.
        /// </summary>
        internal static string VerordnungVL_ReallyVisieren {
            get {
                // The confirmation text holds the *1*, *2* and *3* markers and line breaks. *1* is
                // the entry, and *2* and *3* are the period bounds. All three must be replaced
                // before the prompt is shown.
                return ResourceManager.GetString("VerordnungVL_ReallyVisieren", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Allgemeine ähnelt.
        /// </summary>
        internal static string VitalwerteEditView_Allgemeine {
            get {
                return ResourceManager.GetString("VitalwerteEditView_Allgemeine", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die  ähnelt.
        /// </summary>
        internal static string VitalwerteEditView_AtemEinheit {
            get {
                // The unit entries are looked up like labels. Code that appends them should still
                // work when a unit resolves to a short or blank text.
                return ResourceManager.GetString("VitalwerteEditView_AtemEinheit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Atemfrequenz ähnelt.
        /// </summary>
        internal static string VitalwerteEditView_Atemfrequenz {
            get {
                return ResourceManager.GetString("VitalwerteEditView_Atemfrequenz", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Typ ähnelt.
        /// </summary>
        internal static string VitalwerteEditView_AtemfrequenzTyp {
            get {
                return ResourceManager.GetString("VitalwerteEditView_AtemfrequenzTyp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Wert ähnelt.
        /// </summary>
        internal static string VitalwerteEditView_AtemfrequenzWert {
            get {
                return ResourceManager.GetString("VitalwerteEditView_AtemfrequenzWert", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Blutdruck ähnelt.
        /// </summary>
        internal static string VitalwerteEditView_Blutdruck {
            get {
                return ResourceManager.GetString("VitalwerteEditView_Blutdruck", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die  ähnelt.
        /// </summary>
        internal static string VitalwerteEditView_BlutdruckEinheit {
            get {
                return ResourceManager.GetString("VitalwerteEditView_BlutdruckEinheit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Typ ähnelt.
        /// </summary>
        internal static string VitalwerteEditView_BlutdruckTyp {
            get {
                return ResourceManager.GetString("VitalwerteEditView_BlutdruckTyp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Wert ähnelt.
        /// </summary>
        internal static string VitalwerteEditView_BlutdruckWert {
            get {
                return ResourceManager.GetString("VitalwerteEditView_BlutdruckWert", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Blutzucker ähnelt.
        /// </summary>
        internal static string VitalwerteEditView_Blutzucker {
            get {
                return ResourceManager.GetString("VitalwerteEditView_Blutzucker", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die  ähnelt.
        /// </summary>
        internal static string VitalwerteEditView_BlutzuckerEinheit {
            get {
                return ResourceManager.GetString("VitalwerteEditView_BlutzuckerEinheit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Typ ähnelt.
        /// </summary>
        internal static string VitalwerteEditView_BlutzuckerTyp {
            get {
                return ResourceManager.GetString("VitalwerteEditView_BlutzuckerTyp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Wert ähnelt.
        /// </summary>
        internal static string VitalwerteEditView_BlutzuckerWert {
            get {
                return ResourceManager.GetString("VitalwerteEditView_BlutzuckerWert", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Datum ähnelt.
        /// </summary>
        internal static string VitalwerteEditView_Datum {
            get {
                return ResourceManager.GetString("VitalwerteEditView_Datum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Intervall ähnelt.
        /// </summary>
        internal static string VitalwerteEditView_Diastolic {
            get {
                // Diastolic and Systolic are separate keys from the blood-pressure label, so each
                // component of a blood-pressure reading can be captioned on its own.
                return ResourceManager.GetString("VitalwerteEditView_Diastolic", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Eintrag PB ähnelt.
        /// </summary>
        internal static string VitalwerteEditView_EintragPB {
            get {
                return ResourceManager.GetString("VitalwerteEditView_EintragPB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Ereignis ähnelt.
        /// </summary>
        internal static string VitalwerteEditView_Ereignis {
            get {
                return ResourceManager.GetString("VitalwerteEditView_Ereignis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Ereigniskommentar ähnelt.
        /// </summary>
        internal static string VitalwerteEditView_EreignisKomment {
            get {
                return ResourceManager.GetString("VitalwerteEditView_EreignisKomment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Gewicht ähnelt.
        /// </summary>
        internal static string VitalwerteEditView_Gewicht {
            get {
                return ResourceManager.GetString("VitalwerteEditView_Gewicht", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die  ähnelt.
        /// </summary>
        internal static string VitalwerteEditView_GewichtEinheit {
            get {
                return ResourceManager.GetString("VitalwerteEditView_GewichtEinheit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Typ ähnelt.
        /// </summary>
        internal static string VitalwerteEditView_GewichtTyp {
            get {
                return ResourceManager.GetString("VitalwerteEditView_GewichtTyp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Wert ähnelt.
        /// </summary>
        internal static string VitalwerteEditView_GewichtWert {
            get {
                return ResourceManager.GetString("VitalwerteEditView_GewichtWert", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Gewicht ähnelt.
        /// </summary>
        internal static string VitalwerteEditView_Grosse {
            get {
                // Height is looked up under its own key, separate from VitalwerteEditView_Gewicht,
                // even though the ResX summaries describe both with the same text.
                return ResourceManager.GetString("VitalwerteEditView_Grosse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die  ähnelt.
        /// </summary>
        internal static string VitalwerteEditView_GrosseEinheit {
            get {
                return ResourceManager.GetString("VitalwerteEditView_GrosseEinheit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Typ ähnelt.
        /// </summary>
        internal static string VitalwerteEditView_GrosseTyp {
            get {
                return ResourceManager.GetString("VitalwerteEditView_GrosseTyp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Wert ähnelt.
        /// </summary>
        internal static string VitalwerteEditView_GrosseWert {
            get {
                return ResourceManager.GetString("VitalwerteEditView_GrosseWert", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Kniehöhe ähnelt.
        /// </summary>
        internal static string VitalwerteEditView_Kniehoehe {
            get {
                return ResourceManager.GetString("VitalwerteEditView_Kniehoehe", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die  ähnelt.
        /// </summary>
        internal static string VitalwerteEditView_KniehoheEinheit {
            get {
                return ResourceManager.GetString("VitalwerteEditView_KniehoheEinheit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Typ ähnelt.
        /// </summary>
        internal static string VitalwerteEditView_KniehoheTyp {
            get {
                return ResourceManager.GetString("VitalwerteEditView_KniehoheTyp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Wert ähnelt.
        /// </summary>
        internal static string VitalwerteEditView_KniehoheWert {
            get {
                return ResourceManager.GetString("VitalwerteEditView_KniehoheWert", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Messdatum ähnelt.
        /// </summary>
        internal static string VitalwerteEditView_MessungDatum {
            get {
                return ResourceManager.GetString("VitalwerteEditView_MessungDatum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die  ähnelt.
        /// </summary>
        internal static string VitalwerteEditView_O2Einheit {
            get {
                return ResourceManager.GetString("VitalwerteEditView_O2Einheit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Optionen ähnelt.
        /// </summary>
        internal static string VitalwerteEditView_Optionen {
            get {
                return ResourceManager.GetString("VitalwerteEditView_Optionen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Puls ähnelt.
        /// </summary>
        internal static string VitalwerteEditView_Puls {
            get {
                return ResourceManager.GetString("VitalwerteEditView_Puls", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die  ähnelt.
        /// </summary>
        internal static string VitalwerteEditView_PulsEinheit {
            get {
                return ResourceManager.GetString("VitalwerteEditView_PulsEinheit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Typ ähnelt.
        /// </summary>
        internal static string VitalwerteEditView_PulsTyp {
            get {
                return ResourceManager.GetString("VitalwerteEditView_PulsTyp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Wert ähnelt.
        /// </summary>
        internal static string VitalwerteEditView_PulsWert {
            get {
                return ResourceManager.GetString("VitalwerteEditView_PulsWert", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Schnellerfasung ähnelt.
        /// </summary>
        internal static string VitalwerteEditView_Quickwert {
            get {
                // The quick-entry value follows the same label, unit, type and value pattern as
                // the other vital signs, with four keys per measurement.
                return ResourceManager.GetString("VitalwerteEditView_Quickwert", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die  ähnelt.
        /// </summary>
        internal static string VitalwerteEditView_QuickwertEinheit {
            get {
                return ResourceManager.GetString("VitalwerteEditView_QuickwertEinheit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Typ ähnelt.
        /// </summary>
        internal static string VitalwerteEditView_QuickwertTyp {
            get {
                return ResourceManager.GetString("VitalwerteEditView_QuickwertTyp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Wert ähnelt.
        /// </summary>
        internal static string VitalwerteEditView_QuickwertWert {
            get {
                return ResourceManager.GetString("VitalwerteEditView_QuickwertWert", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Typ ähnelt.
        /// </summary>
        internal static string VitalwerteEditView_ReiterTyp {
            get {
                return ResourceManager.GetString("VitalwerteEditView_ReiterTyp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Reserve ähnelt.
        /// </summary>
        internal static string VitalwerteEditView_Reserve {
            get {
                return ResourceManager.GetString("VitalwerteEditView_Reserve", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die  ähnelt.
        /// </summary>
        internal static string VitalwerteEditView_ReserveEinheit {
            get {
                return ResourceManager.GetString("VitalwerteEditView_ReserveEinheit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Typ ähnelt.
        /// </summary>
        internal static string VitalwerteEditView_ReserveTyp {
            get {
                return ResourceManager.GetString("VitalwerteEditView_ReserveTyp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Wert ähnelt.
        /// </summary>
        internal static string VitalwerteEditView_ReserveWert {
            get {
                return ResourceManager.GetString("VitalwerteEditView_ReserveWert", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Sauerstoffsättigung ähnelt.
        /// </summary>
        internal static string VitalwerteEditView_Sauerstoffsattigung {
            get {
                return ResourceManager.GetString("VitalwerteEditView_Sauerstoffsattigung", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Typ ähnelt.
        /// </summary>
        internal static string VitalwerteEditView_SauerstoffsattigungTyp {
            get {
                return ResourceManager.GetString("VitalwerteEditView_SauerstoffsattigungTyp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Wert ähnelt.
        /// </summary>
        internal static string VitalwerteEditView_SauerstoffsattigungWert {
            get {
                return ResourceManager.GetString("VitalwerteEditView_SauerstoffsattigungWert", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Intervall ähnelt.
        /// </summary>
        internal static string VitalwerteEditView_Systolic {
            get {
                return ResourceManager.GetString("VitalwerteEditView_Systolic", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Temperatur ähnelt.
        /// </summary>
        internal static string VitalwerteEditView_Temperatur {
            get {
                return ResourceManager.GetString("VitalwerteEditView_Temperatur", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die  ähnelt.
        /// </summary>
        internal static string VitalwerteEditView_TemperaturEinheit {
            get {
                return ResourceManager.GetString("VitalwerteEditView_TemperaturEinheit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Typ ähnelt.
        /// </summary>
        internal static string VitalwerteEditView_TemperaturTyp {
            get {
                return ResourceManager.GetString("VitalwerteEditView_TemperaturTyp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Wert ähnelt.
        /// </summary>
        internal static string VitalwerteEditView_TemperaturWert {
            get {
                return ResourceManager.GetString("VitalwerteEditView_TemperaturWert", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Messdatum muss im Behandlungszeitraum liegen ähnelt.
        /// </summary>
        internal static string VitalwerteEditVL_VitalwerteDatumFehler {
            get {
                // The date check and the at-least-one-value check are reported with different
                // keys. A form that fails both can show both messages.
                return ResourceManager.GetString("VitalwerteEditVL_VitalwerteDatumFehler", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Mindestens ein Vitalwert muss angegeben werden ähnelt.
        /// </summary>
        internal static string VitalwerteEditVL_VitalwerteFehler {
            get {
                return ResourceManager.GetString("VitalwerteEditVL_VitalwerteFehler", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Datum ähnelt.
        /// </summary>
        internal static string VitalwerteView_AbgesetztDatum {
            get {
                // The view-side date label is independent of the edit-side
                // VitalwerteEditView_Datum, so list and form headers can be worded differently.
                return ResourceManager.GetString("VitalwerteView_AbgesetztDatum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Atem ähnelt.
        /// </summary>
        internal static string VitalwerteView_Atem {
            get {
                return ResourceManager.GetString("VitalwerteView_Atem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Blutdruck ähnelt.
        /// </summary>
        internal static string VitalwerteView_Blutdruck {
            get {
                return ResourceManager.GetString("VitalwerteView_Blutdruck", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Blutzucker ähnelt.
        /// </summary>
        internal static string VitalwerteView_Blutzucker {
            get {
                return ResourceManager.GetString("VitalwerteView_Blutzucker", resourceCulture);
            }
        }
    }
}
