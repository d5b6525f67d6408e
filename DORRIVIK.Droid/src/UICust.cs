/*
 * Each constant's value is its own identifier through nameof, so renaming one changes the key
 * string and breaks the match with its stored translation.
 */
namespace DORRIVIK.Droid
{
    /// <summary>
    /// Translation keys of the care report screen's customizable texts, by name.
    /// </summary>
    public static class UICust
    {
        /// <summary>
        /// The Global_ keys are shared with other screens; WebQueueDialog passes Global_NoData as a
        /// literal, which must stay equal to this value.
        /// </summary>
        public const string Global_NoData = nameof(Global_NoData);
        public const string Global_Search = nameof(Global_Search);
        public const string PflegeberichtView_Aktion = nameof(PflegeberichtView_Aktion);
        public const string PflegeberichtView_AktionKomment = nameof(PflegeberichtView_AktionKomment);
        public const string PflegeberichtView_Besonderes = nameof(PflegeberichtView_Besonderes);
        public const string PflegeberichtView_BesonderesKomment = nameof(PflegeberichtView_BesonderesKomment);
        public const string PflegeberichtView_Ereignis = nameof(PflegeberichtView_Ereignis);
        public const string PflegeberichtView_EreignisKomment = nameof(PflegeberichtView_EreignisKomment);
        public const string PflegeberichtView_Massnahme = nameof(PflegeberichtView_Massnahme);
        /// <summary>
        /// Duration and minutes have separate keys, so each can be translated on its own.
        /// </summary>
        public const string PflegeberichtView_MassnahmeDauer = nameof(PflegeberichtView_MassnahmeDauer);
        public const string PflegeberichtView_MassnahmeKomment = nameof(PflegeberichtView_MassnahmeKomment);
        public const string PflegeberichtView_MassnahmeMins = nameof(PflegeberichtView_MassnahmeMins);
        public const string PflegeberichtView_Medikament = nameof(PflegeberichtView_Medikament);
        public const string PflegeberichtView_MedikamentKomment = nameof(PflegeberichtView_MedikamentKomment);
        public const string PflegeberichtView_MedikamentMenge = nameof(PflegeberichtView_MedikamentMenge);
    }
}
