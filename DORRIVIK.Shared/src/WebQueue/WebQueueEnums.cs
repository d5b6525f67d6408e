/*
 * Declares enums for the web queue: failure kinds, undo outcomes, operation kinds, and a flag
 * result recording what processing did to a data object. Operation kinds are named as List or
 * Update variants, plus SendErrorLogOnline. Only ObjectProcessedEnum is a flags type; the others
 * are plain values.
 */
using System;
using DORRIVIK.Shared.WebQueue;

namespace DORRIVIK.Shared.WebQueue
{
    #region Enums
    public enum FailureType
    {
        /// <summary>
        /// Server is fixed at 0 and the rest follow implicitly, so Communication, Serialization and
        /// Other are 1, 2 and 3.
        /// </summary>
        Server = 0,                 //Was schief gegangen (z.b. Exception)
        Communication,              //ICmobile kriegt keine Verbindung mit dem Webserver
        Serialization,              //Was mit dem Json nicht gestimmt hat
        Other,                      //Other errors
    }


    public enum UndoResult
    {
        /// <summary>
        /// All three values are given explicitly, so reordering these lines leaves their numbers
        /// unchanged.
        /// </summary>
        Done = 0,
        ItemAlreadyProcessed = 1, // Item couldn't be negated since it was already processed
        ItemCannotBeUndone = 2,
    }

    public enum OperationTypeEnum
    {
        /// <summary>
        /// No member has an explicit value, so each number is its position counted from 0. The 43
        /// List members take 0 to 42, BewohnerUpdate is 43 and SendErrorLogOnline is 82. Inserting
        /// a member in the middle renumbers every member after it.
        /// </summary>
        MandantList,
        MitartbeiterList,
        StationList,
        HausList,
        PlSchichtList,
        SchichtList,
        LookUpList,
        BewohnerList,
        PflegeberichtList,
        MedikationList,
        InjektionList,
        VerordnungList,
        MenuItemList,
        ReiterTypList,
        LeiKatList,
        FachPersonList,
        FragenList,
        SchmerzprotList,
        VitalwerteList,
        WunddokuList,
        WundPhotoList,
        AusscheidungList,
        SettingsList,
        GespracheList,
        BezugsPersonList,
        FreiheitMassnahmeList,
        ZusatzblattList,
        ArztBefundList,
        VerfugungList,
        ExtDokumentList,
        DiagnoseKatList,
        AnfallsLeidenList,
        SozDienstList,
        SozBetreuList,
        BwFachpersonList,
        SturzProtokollList,
        PflegenachweisList,
        PflegeleistungList,
        ComburTestList,
        MaterialErfassungList,
        TerminList,
        RaumGeratList,
        PflegeStufeList,
        BewohnerUpdate,
        BewohnerGesundheitInfoUpdate,
        MitarbeiterUpdate,
        StationUpdate,
        HausUpdate,
        PflegeberichtUpdate,
        MedikationUpdate,
        BestellungDetailUpdate,
        InjektionUpdate,
        VerordnungUpdate,
        FragenUpdate,
        SchmerzprotUpdate,
        VitalwerteUpdate,
        VitalwerteOptionsUpdate,
        WunddokuUpdate,
        WundPhotoUpdate,
        AusscheidungUpdate,
        SettingsUpdate,
        BinaryDataUpdate,
        OfflineDataUpdate,
        UICustomizationUpdate,
        GespracheUpdate,
        BezugsPersonUpdate,
        FreiheitMassnahmeUpdate,
        ZusatzblattUpdate,
        ArztBefundUpdate,
        VerfugungUpdate,
        ExtDokumentUpdate,
        DiagnoseKatUpdate,
        AnfallsLeidenUpdate,
        SozDienstUpdate,
        SozBetreuUpdate,
        BwFachpersonUpdate,
        SturzProtokollUpdate,
        PflegenachweisUpdate,
        PflegeleistungUpdate,
        ComburTestUpdate,
        MaterialErfassungUpdate,
        TerminUpdate,
        SendErrorLogOnline,
    }

    [Flags]
    public enum ObjectProcessedEnum
    {
        /// <summary>
        /// CreatedNewDataObject and UpdatedDataObject are separate bits, so 3 means both are set
        /// and 0 means neither is set.
        /// </summary>
        NothingDone = 0,
        CreatedNewDataObject = 1,
        UpdatedDataObject = 2,
    }
    #endregion
}
