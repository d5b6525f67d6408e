/*
 * Lists the actions a user can start, plus two flag enums that classify actions by type and by
 * usage. Each UserAction member is annotated three ways: a StringValue key, an ActionTarget whose
 * first argument is a German label, and ActionParams giving its usage. Most keys end in _ADD for
 * entry actions or _SHOW for display actions, and several labels have one of each. Every member
 * here passes UserActionUsage.Any.
 */
using Zendanix.Belmerel.Shared;
using System;

namespace DORRIVIK.Shared
{
    /// <summary>
    /// Mandatory, Recommended and Custom are single bits 1, 2 and 4, and All is their union 7. A
    /// new bit such as 8 would need All raised to 15 by hand, since All does not follow new
    /// members.
    /// </summary>
    [Flags()]
    public enum UserActionType
    {
        [StringValue("MANDATORY")]
        Mandatory = 1,
        [StringValue("RECOMMENDED")]
        Recommended = 2,
        [StringValue("CUSTOM")]
        Custom = 4,
        All = 7,
    }

    /// <summary>
    /// Any is 3, which is DirectAction (1) combined with FolgeAction (2). So a check such as
    /// usage.HasFlag(UserActionUsage.DirectAction) is true when usage is Any.
    /// </summary>
    [Flags()]
    public enum UserActionUsage
    {
        DirectAction = 1,
        FolgeAction = 2,
        Any = 3,
    }

    /// <summary>
    /// Not a flags enum: members are plain ordinals numbered 0 to 42 with no gaps, so the next free
    /// number is 43. All StringValue keys so far are distinct.
    /// </summary>
    public enum UserAction
    {
        /// <summary>
        /// Entries that give a sixth ActionTarget argument pass the ReferenceFromEnum value and two
        /// nulls before it. The sixth follows the pattern number, underscore, name, as in
        /// 160_Anfallsleiden.
        /// </summary>
        [StringValue("ANFALLSLEIDEN_ADD")]
        [ActionTarget("Amputationen", null, ReferenceFromEnum.AnfallsLeiden, null, null, "160_Anfallsleiden")]
        [ActionParams(UserActionUsage.Any)]
        Anfallsleiden_erfassen = 0,
        [StringValue("ARZTBEFUND_ADD")]
        [ActionTarget("Arztbefund", null, ReferenceFromEnum.ArztBefund)]
        [ActionParams(UserActionUsage.Any)]
        Arztbefund_erfassen = 1,
        [StringValue("AUSSCHEIDUNG_ADD")]
        [ActionTarget("Ausscheidung", null, ReferenceFromEnum.Ausscheidung)]
        [ActionParams(UserActionUsage.Any)]
        Ausscheidung_erfassen = 2,
        [StringValue("COMBURTEST_ADD")]
        [ActionTarget("Comburtest", null, ReferenceFromEnum.ComburTest, null, null, "170_Comburtest")]
        [ActionParams(UserActionUsage.Any)]
        Comburtest_erfassen = 3,
        /// <summary>
        /// The only entry whose second ActionTarget argument is mixed-case text identical to the
        /// label, rather than an upper-case code. It also gives no ReferenceFromEnum.
        /// </summary>
        [StringValue("FRAGE_BEANT_SHOW")]
        [ActionTarget("Fragen beantworten", "Fragen beantworten")]
        [ActionParams(UserActionUsage.Any)]
        FragenBeantworten_anzeigen = 4,
        [StringValue("FRAGE_ARZT_ADD")]
        [ActionTarget("Fragen Kontakte", null, ReferenceFromEnum.Fragen)]
        [ActionParams(UserActionUsage.Any)]
        FrageAnDenArzt_erfassen = 5,
        [StringValue("GESPRAECHE_ADD")]
        [ActionTarget("Gespräche", null, ReferenceFromEnum.Gesprache, null, null, "293_Gespraeche")]
        [ActionParams(UserActionUsage.Any)]
        Gesprach_erfassen = 6,
        [StringValue("INJEKTION_ADD")]
        [ActionTarget("Injektion", null, ReferenceFromEnum.Injektion, null, null, "179_Injektion_Infusion")]
        [ActionParams(UserActionUsage.Any)]
        Injektion_erfassen = 7,
        /// <summary>
        /// Of the five _ADD entries under the Leistungsnachweis label, only this one carries a
        /// ReferenceFromEnum (Pflegenachweis). The four Bedarf entries that follow give the label
        /// alone.
        /// </summary>
        [StringValue("LN_ADD")]
        [ActionTarget("Leistungsnachweis", null, ReferenceFromEnum.Pflegenachweis)]
        [ActionParams(UserActionUsage.Any)]
        LN_ZusatzlicherAufwand_erfassen = 8,      //Zusaetzlicher Aufwand   
        [StringValue("LN_BEDARFMASS_ADD")]
        [ActionTarget("Leistungsnachweis")]
        [ActionParams(UserActionUsage.Any)]
        LN_BedarfsMASS_erfassung = 9,              //Bedarfsmassnahme
        [StringValue("LN_BEDARFMEDI_ADD")]
        [ActionTarget("Leistungsnachweis")]
        [ActionParams(UserActionUsage.Any)]
        LN_BedarfsMEDIabgabe_erfassung = 10,  //Bedarfsmedikation
        [StringValue("LN_BEDARFVERORD_ADD")]
        [ActionTarget("Leistungsnachweis")]
        [ActionParams(UserActionUsage.Any)]
        LN_BedarfsVERORD_erfassung = 11,      //Bedarfsverordnung
        [StringValue("LN_BEDARFINJ_ADD")]
        [ActionTarget("Leistungsnachweis")]
        [ActionParams(UserActionUsage.Any)]
        LN_BedarfsINJ_erfassung = 12,              //Bedarfsinjektion
        /// <summary>
        /// The display entry for the same Leistungsnachweis label as members 8 to 12. It is told
        /// apart from them by its LN_SHOW key and the LEISTUNGSNACHWEIS second argument.
        /// </summary>
        [StringValue("LN_SHOW")]
        [ActionTarget("Leistungsnachweis", "LEISTUNGSNACHWEIS")]
        [ActionParams(UserActionUsage.Any)]
        LN_anzeigen = 13,
        [StringValue("LSTPL_SHOW")]
        [ActionTarget("Leistungsplanung", "LEISTUNGSPLANUNG")]
        [ActionParams(UserActionUsage.Any)]
        Leistungsplanung_anzeigen = 14,
        [StringValue("MATERF_ADD")]
        [ActionTarget("Materialerfassung", null, ReferenceFromEnum.MaterialErfassung, null, null, "400_Materialerfassung")]
        [ActionParams(UserActionUsage.Any)]
        Materialerfassung_erfassen = 15,
        [StringValue("MEDIKATION_ADD")]
        [ActionTarget("Medikation", null, ReferenceFromEnum.Medikation)]
        [ActionParams(UserActionUsage.Any)]
        Medikation_erfassen = 16,
        /// <summary>
        /// The one key with neither an _ADD nor a _SHOW suffix, although its ActionTarget has the
        /// same shape as the other entry actions.
        /// </summary>
        [StringValue("PFLEGEBERICHT")]
        [ActionTarget("Pflegebericht", null, ReferenceFromEnum.Pflegebericht)]
        [ActionParams(UserActionUsage.Any)]
        Pflegebericht_erfassen = 17,
        [StringValue("SCHMERZPROTOKOLL_ADD")]
        [ActionTarget("Schmerzprotokoll", null, ReferenceFromEnum.Schmerzprot, null, null, "206_Schmerzprotokoll")]
        [ActionParams(UserActionUsage.Any)]
        Schmerzprotokoll_erfassen = 18,
        /// <summary>
        /// The display counterpart of member 18, sharing its label and sixth argument. Passing
        /// ReferenceFromEnum.None fills the third positional slot so that the sixth can be given.
        /// </summary>
        [StringValue("SCHMERZPROTOKOLL_SHOW")]
        [ActionTarget("Schmerzprotokoll", "SCHMERZPROTOKOLL", ReferenceFromEnum.None, null, null, "206_Schmerzprotokoll")]
        [ActionParams(UserActionUsage.Any)]
        Schmerzprotokoll_anzeigen = 19,
        /// <summary>
        /// FEM_ADD and FEM_SHOW share the label. The entry action refers to
        /// ReferenceFromEnum.FreiheitMassnahme, while the display action passes FREIHEITMASS as its
        /// code.
        /// </summary>
        [StringValue("FEM_ADD")]
        [ActionTarget("Selbstschützende Massnahmen", null, ReferenceFromEnum.FreiheitMassnahme)]
        [ActionParams(UserActionUsage.Any)]
        SelbstschutzendeMassnahmen_erfassen = 20,
        [StringValue("FEM_SHOW")]
        [ActionTarget("Selbstschützende Massnahmen", "FREIHEITMASS")]
        [ActionParams(UserActionUsage.Any)]
        SelbstschutzendeMassnahmen_anzeigen = 21,
        [StringValue("SOZIALBETREUUNG_ADD")]
        [ActionTarget("Sozialbetreuung", null, ReferenceFromEnum.SozBetreu)]
        [ActionParams(UserActionUsage.Any)]
        Sozialbetreuung_erfassen = 22,
        [StringValue("SOZIALDIENST_ADD")]
        [ActionTarget("Sozialdienst", null, ReferenceFromEnum.SozDienst)]
        [ActionParams(UserActionUsage.Any)]
        Sozialdienst_erfassen = 23,
        [StringValue("STURZPROT_ADD")]
        [ActionTarget("Sturzprotokoll", null, ReferenceFromEnum.SturzProtokoll, null, null, "159_Sturzprotokoll")]
        [ActionParams(UserActionUsage.Any)]
        Sturzprotokoll_erfassen = 24,
        /// <summary>
        /// Termine_erfassen gives only the label, unlike most _ADD entries, while its partner
        /// Termine_anzeigen adds the TERMIN code.
        /// </summary>
        [StringValue("TERMINE_ADD")]
        [ActionTarget("Termine")]
        [ActionParams(UserActionUsage.Any)]
        Termine_erfassen = 25,
        [StringValue("TERMINE_SHOW")]
        [ActionTarget("Termine", "TERMIN")]
        [ActionParams(UserActionUsage.Any)]
        Termine_anzeigen = 26,
        /// <summary>
        /// Verfugung has only a display entry in this enum, with VERFDOC as its code; no _ADD
        /// member exists for it.
        /// </summary>
        [StringValue("VERFUGUNG_SHOW")]
        [ActionTarget("Verfügung", "VERFDOC")]
        [ActionParams(UserActionUsage.Any)]
        Verfugung_anzeigen = 27,
        [StringValue("VERORDNUNG_ADD")]
        [ActionTarget("Verordnung", null, ReferenceFromEnum.Verordnung)]
        [ActionParams(UserActionUsage.Any)]
        Verordnung_erfassen = 28,
        /// <summary>
        /// Members 29 to 40 share the Vitalwerte label and ReferenceFromEnum.Vitalwerte. VW_ADD is
        /// the general entry, and the eleven members after it differ only in the measurement named
        /// in their StringValue key.
        /// </summary>
        [StringValue("VW_ADD")]
        [ActionTarget("Vitalwerte", null, ReferenceFromEnum.Vitalwerte)]
        [ActionParams(UserActionUsage.Any)]
        Vitalwert_erfassen = 29,
        [StringValue("VW_PULS_ADD")]
        [ActionTarget("Vitalwerte", null, ReferenceFromEnum.Vitalwerte)]
        [ActionParams(UserActionUsage.Any)]
        VitalwertPuls_erfassen = 30,
        [StringValue("VW_TEMP_ADD")]
        [ActionTarget("Vitalwerte", null, ReferenceFromEnum.Vitalwerte)]
        [ActionParams(UserActionUsage.Any)]
        VitalwertTemperatur_erfassen = 31,
        [StringValue("VW_BLUTDRUCK_ADD")]
        [ActionTarget("Vitalwerte", null, ReferenceFromEnum.Vitalwerte)]
        [ActionParams(UserActionUsage.Any)]
        VitalwertBlutdruck_erfassen = 32,
        [StringValue("VW_BLUTZUCKER_ADD")]
        [ActionTarget("Vitalwerte", null, ReferenceFromEnum.Vitalwerte)]
        [ActionParams(UserActionUsage.Any)]
        VitalwertBlutzucker_erfassen = 33,
        [StringValue("VW_GEWICHT_ADD")]
        [ActionTarget("Vitalwerte", null, ReferenceFromEnum.Vitalwerte)]
        [ActionParams(UserActionUsage.Any)]
        VitalwertGewicht_erfassen = 34,
        [StringValue("VW_GROSSE_ADD")]
        [ActionTarget("Vitalwerte", null, ReferenceFromEnum.Vitalwerte)]
        [ActionParams(UserActionUsage.Any)]
        VitalwertGrosse_erfassen = 35,
        [StringValue("VW_ATEM_ADD")]
        [ActionTarget("Vitalwerte", null, ReferenceFromEnum.Vitalwerte)]
        [ActionParams(UserActionUsage.Any)]
        VitalwertAtemfrequenz_erfassen = 36,
        [StringValue("VW_O2_ADD")]
        [ActionTarget("Vitalwerte", null, ReferenceFromEnum.Vitalwerte)]
        [ActionParams(UserActionUsage.Any)]
        VitalwertSauerstoffsattigung_erfassen = 37,
        [StringValue("VW_KNIEHOHE_ADD")]
        [ActionTarget("Vitalwerte", null, ReferenceFromEnum.Vitalwerte)]
        [ActionParams(UserActionUsage.Any)]
        VitalwertKniehöhe_erfassen = 38,
        [StringValue("VW_QUICKWERT_ADD")]
        [ActionTarget("Vitalwerte", null, ReferenceFromEnum.Vitalwerte)]
        [ActionParams(UserActionUsage.Any)]
        VitalwertQuickwert_erfassen = 39,
        [StringValue("VW_CUSTOM_ADD")]
        [ActionTarget("Vitalwerte", null, ReferenceFromEnum.Vitalwerte)]
        [ActionParams(UserActionUsage.Any)]
        VitalwertReserve_erfassen = 40,
        [StringValue("WUNDDOKU_ADD")]
        [ActionTarget("Wunddokumenation", null, ReferenceFromEnum.Wunddoku, null, null, "171_Wunddokumentation")]
        [ActionParams(UserActionUsage.Any)]
        Wundprotokoll_erfassen = 41,
        /// <summary>
        /// Pairs with member 41 the way 19 pairs with 18. It keeps the same label and sixth
        /// argument, and adds the WUNDDOKU code with ReferenceFromEnum.None.
        /// </summary>
        [StringValue("WUNDDOKU_SHOW")]
        [ActionTarget("Wunddokumenation", "WUNDDOKU", ReferenceFromEnum.None, null, null, "171_Wunddokumentation")]
        [ActionParams(UserActionUsage.Any)]
        Wundprotokoll_anzeigen = 42,
    }
}
