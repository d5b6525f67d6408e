/*
 * Declares the shared enums, a planning interface and a platform helper interface. Many enum
 * members carry a StringValueAttribute code, a text key kept apart from the member's number.
 * Several enums reuse codes or member names at different numbers, so casting a number from one
 * enum to another does not keep its code. Some LookUpTypeEnum members also carry
 * LookUpTypeMinAPILevel with an ApiVersionEnum level cast to int. IPlanableItem is visible only
 * inside this assembly, while IPlatformDependentHelpers gathers image handling, binary data
 * access, cache sizing and HTTP handler creation behind one interface.
 */
using System;
using System.Threading.Tasks;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.Backend;
using System.Net.Http;

namespace DORRIVIK.Shared
{
    /// <summary>
    /// Implicit numbering continues after the explicit None = -1, so Medikation is 0, Verordnung 1
    /// and Pflegeleistung 21; inserting or reordering a member shifts every later number but leaves
    /// each string code unchanged.
    /// </summary>
    public enum ReferenceFromEnum
    {
        /// <summary>
        /// None is the only member without a StringValueAttribute, and its value -1 lies below the
        /// 0 to 21 range of all the others.
        /// </summary>
        None = -1
        , [StringValueAttribute("MEDIKAT")]
        Medikation
        , [StringValueAttribute("VERORD")]
        Verordnung
        , [StringValueAttribute("INJEKTION")]
        Injektion
        , [StringValueAttribute("FRAGEN")]
        Fragen
        , [StringValueAttribute("PFSCHMERZ")]
        Schmerzprot
        , [StringValueAttribute("VITALWERTE")]
        Vitalwerte
        , [StringValueAttribute("WUNDDOKU")]
        Wunddoku
        , [StringValueAttribute("AUSSCH")]
        Ausscheidung
        , [StringValueAttribute("GESPR")]
        Gesprache
        , [StringValueAttribute("BEM")]
        FreiheitMassnahme
        , [StringValueAttribute("ZUSATZBLAT")]
        Zusatzblatt
        , [StringValueAttribute("ARZTBEF")]
        ArztBefund
        , [StringValueAttribute("ANFALL")]
        AnfallsLeiden
        , [StringValueAttribute("SOZIALDIEN")]
        SozDienst
        , [StringValueAttribute("SOZIALBETR")]
        SozBetreu
        , [StringValueAttribute("STURZP")]
        SturzProtokoll
        , [StringValueAttribute("PFLEGENACH")]
        Pflegenachweis
        , [StringValueAttribute("N_PFLEGENA")]
        PflegenachweisNichtErl
        , [StringValueAttribute("COMBUR")]
        ComburTest
        , [StringValueAttribute("MATERIAL")]
        MaterialErfassung
        , [StringValueAttribute("PFLEGEBERICHT")]
        Pflegebericht
        , [StringValueAttribute("PFLEGELEISTUNG")]
        Pflegeleistung
    };

    /// <summary>
    /// Numbers start at 1, so the default value 0 of a PlaningTypeEnum field names none of these
    /// members; Custom = 4 is the highest.
    /// </summary>
    public enum PlaningTypeEnum
    {
        Bedarf = 1,
        Intervall = 2,
        Tabelle = 3,
        Custom = 4
    }

    /// <summary>
    /// Only the first member is numbered explicitly, so ImLNAusblenden is 1, ImLNMitMengenangabe 2
    /// and ImLNMitPraziserDauer 3; a default LNErfassungstyp value is ImLNAnzeigen.
    /// </summary>
    public enum LNErfassungstyp
    {
        [StringValueAttribute("LN")]
        ImLNAnzeigen = 0,
        [StringValueAttribute("NOLN")]
        ImLNAusblenden,
        [StringValueAttribute("LNMENGE")]
        ImLNMitMengenangabe,
        [StringValueAttribute("LNPRAEZDAUER")]
        ImLNMitPraziserDauer
    }

    /// <summary>
    /// Unlike most enums here, these members carry no StringValueAttribute, so the explicit values
    /// 1 to 4 are their only key; 0 names no member.
    /// </summary>
    public enum TerminWiederholungTypeEnum
    {
        T = 1,
        W = 2,
        M = 3,
        J = 4
    }

    /// <summary>
    /// Member numbers follow declaration order from PlanungTyp = 0, so they move whenever a member
    /// is inserted, while each code stays fixed. Six members carry LookUpTypeMinAPILevel:
    /// PatientenVerfugungTyp, UserAction, UserActionType and GespracheEinschatzung at V2, Lieferant
    /// at V10 and CBUrinTyp at V12. The cast passes the level's number, for example V12 as 12. All
    /// other members carry no minimum level.
    /// </summary>
    public enum LookUpTypeEnum
    {
        /// <summary>
        /// Codes often differ from member names beyond letter case, such as Grosse with GROESSE, O2
        /// with VITAL_O2 and Atem with ATEMFREQ, so a member name cannot be turned into its code by
        /// upper-casing it.
        /// </summary>
        [StringValueAttribute("PLANTYP")]
        PlanungTyp = 0
        ,[StringValueAttribute("BEWSTAT")]
        BewohnerStatus
        ,[StringValueAttribute("ANREDE")]
        Anrede
        ,[StringValueAttribute("KONFESSION")]
        Konfession
        ,[StringValueAttribute("GESCHLECHT")]
        Geschlecht
        ,[StringValueAttribute("ZIVILSTAND")]
        ZivilStand
        ,[StringValueAttribute("LAND")]
        Land
        ,[StringValueAttribute("AKTION")]
        Aktion
        ,[StringValueAttribute("BESONDERES")]
        Besonderes
        ,[StringValueAttribute("EREIGNIS")]
        Ereignis
        ,[StringValueAttribute("LEISTUNGSEINHEIT")]
        LeistungsEinheit
        ,[StringValueAttribute("INTERVALLEINH")]
        IntervallEinheit
        ,[StringValueAttribute("APPLIKAT")]
        Applikation
        ,[StringValueAttribute("APPLART")]
        ApplikationArt
        ,[StringValueAttribute("MEDITYP")]
        MedikamentTyp
        ,[StringValueAttribute("MEDIKATIONSART")]
        MedikationArt
        ,[StringValueAttribute("RICHTINFO")]
        RichtInfo
        ,[StringValueAttribute("FACHRICHTUNG")]
        FachRichtung
        ,[StringValueAttribute("EMEDIAT_GRPCD")]
        LeiKatGroup
        ,[StringValueAttribute("ARZTKONT")]
        ArztKontakt
        ,[StringValueAttribute("HAUPTSCHMERZ")]
        Hauptschmerz
        ,[StringValueAttribute("SCHMERZAUSLOE")]
        Schmerzausl
        ,[StringValueAttribute("SCHMERZLIND")]
        Schmerzlind
        ,[StringValueAttribute("LOESCHBEM")]
        LoschBemerkung
        ,[StringValueAttribute("THEMA")]
        Thema
        ,[StringValueAttribute("ANGEROLLE")]
        AngehorigeRolle
        ,[StringValueAttribute("BEWBEZUG")]
        BewohnerBezug
        ,[StringValueAttribute("AUSART")]
        Ausscheidungart
        ,[StringValueAttribute("AUSBEMERK")]
        Ausscheidungbemerkung
        ,[StringValueAttribute("ANFALLSART")]
        AnfallsArt
        ,[StringValueAttribute("SOZDIENST")]
        SozDienst
        ,[StringValueAttribute("SOZBETREU")]
        SozBetreu
        ,[StringValueAttribute("FACHPBEZUG")]
        FachpBezug
        ,[StringValueAttribute("STURZORT")]
        SturzOrt
        ,[StringValueAttribute("STURZART")]
        SturzArt
        ,[StringValueAttribute("STURZURSACHE")]
        SturzUrsache
        ,[StringValueAttribute("VERLART")]
        VerlArt
        ,[StringValueAttribute("PFLINTEN")]
        PflInten
        ,[StringValueAttribute("BODENV")]
        BodenV
        ,[StringValueAttribute("SCHUHW")]
        SchuhW
        ,[StringValueAttribute("BETTNIV")]
        BettNiv
        ,[StringValueAttribute("STURZINTEN")]
        SturzInten
        ,[StringValueAttribute("STURZMANG")]
        SturzMang
        ,[StringValueAttribute("STURZMPDL")]
        SturzMpdl
        ,[StringValueAttribute("STURZMARZT")]
        SturzMarzt
        ,[StringValueAttribute("STURZROEN")]
        SturzRoen
        ,[StringValueAttribute("BETTGI")]
        BettGi
        ,[StringValueAttribute("STURZFOLG")]
        SturzFolg
        ,[StringValueAttribute("ROLLRAE")]
        RollRae
        ,[StringValueAttribute("ARZTDIAG")]
        ArztDiag
        ,[StringValueAttribute("ANWESENHEITPFLEGE")]
        AnwesenheitPflege
        ,[StringValueAttribute("BEOBACHTUNGSTYP")]
        Beobachtungstyp
        ,[StringValueAttribute("BEOBACHTUNGSVERHALTE")]
        BeobachtungVerhalten
        ,[StringValueAttribute("ITEMGRP")]
        ItemGrp
        ,[StringValueAttribute("STRISIKO")]
        StRisiko
        ,[StringValueAttribute("SPITALWEIS")]
        SpitalWeis
        ,[StringValueAttribute("BEFUND")]
        Befund
        ,[StringValueAttribute("BEHANDLUNG")]
        Behandlung
        ,[StringValueAttribute("INTENSITAET")]
        Intensitat
        ,[StringValueAttribute("REANIMATION")]
        Reanimation
        ,[StringValueAttribute("YESNO")]
        YesNo
        ,[StringValueAttribute("DOKKAT")]
        DokumentKategorie
        ,[StringValueAttribute("VERFDOC")]
        VerfugungTyp
        ,[LookUpTypeMinAPILevel((int)ApiVersionEnum.V2)]
        [StringValueAttribute("PATIENTENVERFUEGUNG")]
        PatientenVerfugungTyp
        ,[StringValueAttribute("RECHTSSTATUS")]
        Rechtsstatus
        ,[StringValueAttribute("EMART")]
        EmArt
        ,[StringValueAttribute("EMEINWILL")]
        EmEinwill
        ,[StringValueAttribute("EMEINWILLORT")]
        EmEinwillOrt
        ,[StringValueAttribute("EMGRUND")]
        EmGrund
        ,[StringValueAttribute("EMUNTERSCHRIFTEN")]
        EmUnterschrift
        ,[StringValueAttribute("EMVERHALTEN")]
        EmVerhalt
        ,[StringValueAttribute("EMURSACHEN")]
        EmUrsache
        ,[StringValueAttribute("EMALTERNATIVEN")]
        EmAlternative
        ,[StringValueAttribute("EMMASSNAHMEN")]
        EmBeglMassname
        ,[StringValueAttribute("WUNDTYP")]
        Wundtyp
        ,[StringValueAttribute("WUHERK")]
        WundHerkunft
        ,[StringValueAttribute("WU_KLASS")]
        WundKlassifikation
        ,[StringValueAttribute("WU_FLAE")]
        WundFlacheEinheit
        ,[StringValueAttribute("WU_TIEF")]
        WundTiefeEinheit
        ,[StringValueAttribute("NEKROSE")]
        WundNekrose
        ,[StringValueAttribute("INFEKTZ")]
        WundInfektZeich
        ,[StringValueAttribute("EXSUDA")]
        WundExsudation
        ,[StringValueAttribute("GRANUL")]
        WundGranulation
        ,[StringValueAttribute("EPITHEL")]
        WundEpithelbildung
        ,[StringValueAttribute("WUNDGER")]
        WundGeruch
        ,[StringValueAttribute("WUNDUMG")]
        WundUmgebung
        ,[StringValueAttribute("WV_REIN")]
        WundReinigung
        ,[StringValueAttribute("WV_LOKA")]
        WundLokDesinf
        ,[StringValueAttribute("WV_FULL")]
        WundFuller
        ,[StringValueAttribute("WV_ABDE")]
        WundAbdecker
        ,[StringValueAttribute("WV_VAKU")]
        WundVakuumversiegelung
        ,[StringValueAttribute("WV_RAND")]
        WundRandschutz
        ,[StringValueAttribute("WV_EINB")]
        WundEinbinden
        ,[StringValueAttribute("PULS")]
        Puls
        ,[StringValueAttribute("TEMPERATUR")]
        Temperatur
        ,[StringValueAttribute("BLUTDRUCK")]
        Blutdruck
        ,[StringValueAttribute("BLUTZUCKER")]
        Blutzucker
        ,[StringValueAttribute("GEWICHT")]
        Gewicht
        ,[StringValueAttribute("GROESSE")]
        Grosse
        ,[StringValueAttribute("ATEMFREQ")]
        Atem
        ,[StringValueAttribute("VITAL_O2")]
        O2
        ,[StringValueAttribute("KNIEHOHE")]
        Kniehohe
        ,[StringValueAttribute("QUICKWERT")]
        Quickwert
        ,[StringValueAttribute("VITALRESERVE1")]
        VWCustom
        ,[StringValueAttribute("MITWIRKUNGBEWOHNER")]
        Mitwirkungbewohner
        ,[StringValueAttribute("PFLEGEKRITERIUM")]
        Pflegekriterium
        ,[StringValueAttribute("CBBILIRUBIN")]
        CBBilirubin
        ,[StringValueAttribute("CBBLUT")]
        CBBlut
        ,[StringValueAttribute("CBEIWEISS")]
        CBEiweiss
        ,[StringValueAttribute("CBGLUCOSE")]
        CBGlucose
        ,[StringValueAttribute("CBHAEMOGLOBIN")]
        CBHaemoglobin
        ,[StringValueAttribute("CBKETON")]
        CBKeton
        ,[StringValueAttribute("CBLC")]
        CBLc
        ,[StringValueAttribute("CBNITRIT")]
        CBNitrint
        ,[StringValueAttribute("CBPH")]
        CBPH
        ,[StringValueAttribute("CBUROBILINOGEN")]
        CBUrobilinogen
        ,[LookUpTypeMinAPILevel((int)ApiVersionEnum.V12)]
        [StringValueAttribute("CB_URINTYP")]
        CBUrinTyp
        ,[StringValueAttribute("LEISTUNGSKATEGORIE")]
        LeistungsKategorie
        ,[StringValueAttribute("TERMINKAT")]
        TerminKat
        ,[StringValueAttribute("LEIKAT_LISTENTYP")]
        ListenTyp
        ,[StringValueAttribute("KALANZ")]
        Kalanz
        ,[StringValueAttribute("MONAT")]
        Monat
        ,[StringValueAttribute("TAG")]
        Tag
        ,[StringValueAttribute("ABRECHENB")]
        AbrechenBar
        ,[StringValueAttribute("MITARB_Q")]
        MitarbeiterQualifikation
        ,[StringValueAttribute("MASSN_TYP")]
        MassnahmenTyp
        ,[LookUpTypeMinAPILevel((int)ApiVersionEnum.V2)]
        [StringValueAttribute("USERACTION")]
        UserAction
        ,[LookUpTypeMinAPILevel((int)ApiVersionEnum.V2)]
        [StringValueAttribute("USERACTION_TYPE")]
        UserActionType
        ,[StringValueAttribute("BLUTGRUPPE")]
        BlutGruppe
        ,[StringValueAttribute("RHESUSFAKTOR")]
        RHesusFaktor
        ,[StringValueAttribute("AUSTRGRUND")]
        AustrittGrund
        ,[LookUpTypeMinAPILevel((int)ApiVersionEnum.V2)]
        [StringValueAttribute("GESPR_EINSCHAETZUNG")]
        GespracheEinschatzung
        ,[LookUpTypeMinAPILevel((int)ApiVersionEnum.V10)]
        [StringValueAttribute("LIEFERANT")]
        Lieferant
    }

    /// <summary>
    /// Every member carries a code, and numbers run implicitly from AerzeBewoh = 0 to Wund = 23.
    /// Several codes also appear in ReferenceFromEnum, namely ARZTBEF, COMBUR, FRAGEN, MEDIKAT,
    /// VERORD and SOZIALBETR, but at other numbers: COMBUR is 6 here and 18 there.
    /// </summary>
    public enum EnumDokumentKategorie
    {
        [StringValueAttribute("AERZEBEWOH")]
        AerzeBewoh,
        [StringValueAttribute("ANFLEIDEN")]
        AnfLeiden,
        [StringValueAttribute("ANGEHOERIG")]
        Angehoerig,
        [StringValueAttribute("ARZTBEF")]
        ArztBef,
        [StringValueAttribute("AUSSCHEID")]
        AusScheid,
        [StringValueAttribute("BEWOHNER")]
        Bewohner,
        [StringValueAttribute("COMBUR")]
        Combur,
        [StringValueAttribute("FRAGEN")]
        Fragen,
        /// <summary>
        /// Gesprache has the code GESPR in ReferenceFromEnum, so the members of this name in the
        /// two enums do not share a code.
        /// </summary>
        [StringValueAttribute("GESPRACHE")]
        Gesprache,
        /// <summary>
        /// MaterialErfassung shares its member name with ReferenceFromEnum but not its code, which
        /// is MATERIAL there.
        /// </summary>
        [StringValueAttribute("MATERIALERFASSUNG")]
        MaterialErfassung,
        [StringValueAttribute("MEDIKAT")]
        Medikat,
        [StringValueAttribute("PATHVERFUE")]
        PathVerfue,
        [StringValueAttribute("PFLBERICHT")]
        Pflbericht,
        [StringValueAttribute("LEISTUNGNA")]
        Leistungna,
        [StringValueAttribute("VERFUEGUNG")]
        Verfuegung,
        [StringValueAttribute("SELBSTSM")]
        Selbstsm,
        [StringValueAttribute("SCHMERZ")]
        Schmerz,
        /// <summary>
        /// Same member name as ReferenceFromEnum.SozDienst but a different code, SOZDIENST here
        /// against SOZIALDIEN there; it matches the code of LookUpTypeEnum.SozDienst instead.
        /// </summary>
        [StringValueAttribute("SOZDIENST")]
        SozDienst,
        [StringValueAttribute("SOZIALBETR")]
        SozialBetr,
        [StringValueAttribute("STURZPROT")]
        SturzProt,
        [StringValueAttribute("TERMINE")]
        Termine,
        [StringValueAttribute("VERORD")]
        Verord,
        [StringValueAttribute("VITALWERT")]
        VitalWert,
        [StringValueAttribute("WUND")]
        Wund
    }

    /// <summary>
    /// Explicit values 0 to 4, so the default value is Medikament.
    /// </summary>
    public enum LeistungTypEnum
    {
        Medikament = 0
        ,Anordnung = 1
        ,Massnahme = 2
        ,Material = 3
        ,Dienstleistung = 4
    }

    /// <summary>
    /// Levels of the server API (ServiceInfoRR.MaxLevel). The value is the level number, compared
    /// with AccountDefBO.MaxApiVersion.
    /// </summary>
    public enum ApiVersionEnum
    {
        /// <summary>
        /// Each value equals the number in its name, and there is no V0, so an unset ApiVersionEnum
        /// is 0, below V1; V12 is the highest level declared.
        /// </summary>
        V1 = 1
        ,V2 = 2
        ,V3 = 3
        ,V4 = 4
        ,V5 = 5
        ,V6 = 6
        ,V7 = 7
        ,V8 = 8
        ,V9 = 9
        ,V10 = 10
        ,V11 = 11
        ,V12 = 12
    }

    /// <summary>
    /// Undo marker sent with a write: the write created the content, so undoing it deletes it.
    /// </summary>
    public enum ResponseActionTypeEnum
    {
        /// <summary>
        /// This is the only member and is implicitly 0, so a default ResponseActionTypeEnum value
        /// equals NewContentCreated.
        /// </summary>
        NewContentCreated
    }

    /// <summary>
    /// Special diet codes of a resident.
    /// </summary>
    public enum SonderkostEnum
    {
        /// <summary>
        /// Exitus is implicitly 0 and the only member, so an unset SonderkostEnum value reads as
        /// Exitus.
        /// </summary>
        [StringValueAttribute("EXITUS")]
        Exitus
    }

    /// <summary>
    /// Every property has only a getter, so the interface gives a read-only view. PlanVon always
    /// holds a value while PlanBis is nullable, and PlanLNErfType reuses LNErfassungstyp.
    /// </summary>
    internal interface IPlanableItem
    {
        DateTimeOffset PlanVon { get; }
        DateTimeOffset? PlanBis { get; }
        Int32 PlanDauer { get; }
        bool PlanAnzahlInsteadMenge { get; }
        LNErfassungstyp PlanLNErfType { get; }
        PlaningDescriptor PlanDescriptor { get; }
    }

    /// <summary>
    /// Explicit values 0 to 13 fix each member's number, so reordering the members changes no
    /// value; LookUp is the default.
    /// </summary>
    public enum ReferenceFieldType
    {
        LookUp=0
        ,PlSchicht=1
        ,Schicht=2
        ,LeiKat=3
        ,DiagnoseKat=4
        ,FachPerson=5
        ,RaumGerat=6
        ,PflegeStufe=7
        ,Reiter=8
        ,Haus=9
        ,Station=10
        ,Mitarbeiter=11
        ,Bewohner=12
        ,BezugsPerson=13
    }

    /// <summary>
    /// Images pass through as plain Object in ResizeImage and GetImage, so each platform can use
    /// its own image type without shared code depending on it.
    /// </summary>
    public interface IPlatformDependentHelpers
    {
        /// <summary>
        /// Works on a stream and returns Task&lt;Stream&gt;, unlike ResizeImage, which takes and
        /// returns an Object; both default onlydownsize to true for callers that omit it.
        /// </summary>
        Task<System.IO.Stream> FixImageRotationAndResize(System.IO.Stream originalimagedata, double targetmpx, bool onlydownsize = true);
        object ResizeImage(Object image, double mpx, bool onlydownsize = true);
        /// <summary>
        /// GetImage and GetBinData take the same key of row Guid, EnumBinaryDataType and
        /// alternativedata flag; one returns an Object image, the other a Stream.
        /// </summary>
        Object GetImage(Guid rowguid, EnumBinaryDataType bintype, bool alternativedata);
        System.IO.Stream GetBinData(Guid rowguid, EnumBinaryDataType bintype, bool alternativedata);
        double GetWundThumbMPX();
        double GetWundPhotoMPX();
        /// <summary>
        /// Three separate capacities and one maximum age are queried, so each cache kind can be
        /// sized independently on each platform.
        /// </summary>
        int GetBinaryCachePersonCapacity();
        int GetBinaryCacheWundThumbCapacity();
        int GetBinaryCacheOtherCapacity();
        TimeSpan GetBinaryCacheMaxAge();
        /// <summary>
        /// Returns the handler an HttpClient can be constructed with, so HTTP settings are left to
        /// each platform.
        /// </summary>
        HttpClientHandler BuildHttpClientHandler();
    }
}
