/*
 * Two static classes of string constants whose values equal their own identifiers through nameof,
 * so code can name a form or control key with compile-time checking instead of a literal. Because
 * each value is the identifier, renaming a constant changes the key string itself. Anything stored
 * or looked up under the old string then no longer matches.
 */
namespace DORRIVIK.Droid
{
    /// <summary>
    /// Names of the forms the fall protocol screen customizes its controls under (UI customization parent names).
    /// </summary>
    public static class FormKey
    {
        /// <summary>
        /// Value is the string SturzDialogNew; the identifier must stay spelled exactly as the key
        /// the customization expects.
        /// </summary>
        public const string SturzDialogNew = nameof(SturzDialogNew);
        /// <summary>
        /// Value is the string SturzForm; as with every constant here, a rename is a key change,
        /// not only a refactoring.
        /// </summary>
        public const string SturzForm = nameof(SturzForm);
    }

    /// <summary>
    /// Names of the fall protocol screen's controls in the UI customization (item names).
    /// </summary>
    public static class ControlKey
    {
        /// <summary>
        /// The leading underscore is part of the value, so these two keys also start with an
        /// underscore.
        /// </summary>
        public const string _cbSpitaleinweisung = nameof(_cbSpitaleinweisung);
        public const string _cbSturzrisiko = nameof(_cbSturzrisiko);
        /// <summary>
        /// Entries are in ordinal order, where the underscore sorts before lowercase letters, which
        /// is why the two underscore names come first; keeping new entries in that order keeps the
        /// list searchable. A duplicate name would not compile, so each key appears once.
        /// </summary>
        public const string btnReiterSet = nameof(btnReiterSet);
        public const string btnSaveReiterType = nameof(btnSaveReiterType);
        /// <summary>
        /// The value must match the control's name letter for letter, so the spelling is kept as it
        /// stands.
        /// </summary>
        public const string cbArtzdiag = nameof(cbArtzdiag);
        public const string cbBettgitter = nameof(cbBettgitter);
        public const string cbBettniveau = nameof(cbBettniveau);
        public const string cbBodenverh = nameof(cbBodenverh);
        public const string cbIntensitaet = nameof(cbIntensitaet);
        public const string cbMeldange = nameof(cbMeldange);
        public const string cbMeldarzt = nameof(cbMeldarzt);
        public const string cbMeldpdl = nameof(cbMeldpdl);
        public const string cbPflegeintens = nameof(cbPflegeintens);
        public const string cbRisikomedi = nameof(cbRisikomedi);
        public const string cbRoentgen = nameof(cbRoentgen);
        public const string cbRollrae = nameof(cbRollrae);
        public const string cbShuwerk = nameof(cbShuwerk);
        public const string cbSturzArt = nameof(cbSturzArt);
        public const string cbSturzOrt = nameof(cbSturzOrt);
        public const string cbSturzUrs = nameof(cbSturzUrs);
        public const string cbSturzfolg = nameof(cbSturzfolg);
        public const string cbVerletzart = nameof(cbVerletzart);
        public const string cdotLabel1 = nameof(cdotLabel1);
        public const string cdotLabel3 = nameof(cdotLabel3);
        public const string cdotLabel4 = nameof(cdotLabel4);
        public const string chkArztBericht = nameof(chkArztBericht);
        public const string chkBezPersonBericht = nameof(chkBezPersonBericht);
        public const string chkLichterr = nameof(chkLichterr);
        public const string chkRufglockerr = nameof(chkRufglockerr);
        public const string chkSpitalEinw = nameof(chkSpitalEinw);
        public const string chkSturzhosen = nameof(chkSturzhosen);
        public const string dtArztDatum = nameof(dtArztDatum);
        public const string dtDatum = nameof(dtDatum);
        public const string dtSturzzeit = nameof(dtSturzzeit);
        /// <summary>
        /// Many label keys share their ending with a cb, tb or dt key (lblDauer and tbDauer,
        /// lblSturzzeit and dtSturzzeit), but not every key has such a partner and the endings are
        /// not always spelled alike, so each string has to be taken as written.
        /// </summary>
        public const string lblArztDatum = nameof(lblArztDatum);
        public const string lblArztKontaktKomm = nameof(lblArztKontaktKomm);
        public const string lblArztdiag = nameof(lblArztdiag);
        public const string lblArztsturzfolgekomm = nameof(lblArztsturzfolgekomm);
        public const string lblAusfuhrArt = nameof(lblAusfuhrArt);
        public const string lblBettgitter = nameof(lblBettgitter);
        public const string lblBettniveau = nameof(lblBettniveau);
        public const string lblBezPersKontaktKomm = nameof(lblBezPersKontaktKomm);
        public const string lblBodenverh = nameof(lblBodenverh);
        public const string lblDatum = nameof(lblDatum);
        public const string lblDauer = nameof(lblDauer);
        public const string lblIntensitaet = nameof(lblIntensitaet);
        public const string lblMeldange = nameof(lblMeldange);
        public const string lblMeldarzt = nameof(lblMeldarzt);
        public const string lblMeldpdl = nameof(lblMeldpdl);
        public const string lblPflegeintens = nameof(lblPflegeintens);
        public const string lblRisikomedi = nameof(lblRisikomedi);
        public const string lblRisikomedikomm = nameof(lblRisikomedikomm);
        public const string lblRoentgen = nameof(lblRoentgen);
        public const string lblRollrae = nameof(lblRollrae);
        public const string lblShuwerk = nameof(lblShuwerk);
        public const string lblSpitalEinwKomm = nameof(lblSpitalEinwKomm);
        public const string lblSturzArtKomm = nameof(lblSturzArtKomm);
        public const string lblSturzOrt = nameof(lblSturzOrt);
        public const string lblSturzOrtKomm = nameof(lblSturzOrtKomm);
        public const string lblSturzUrs = nameof(lblSturzUrs);
        public const string lblSturzUrsKomm = nameof(lblSturzUrsKomm);
        public const string lblSturzb = nameof(lblSturzb);
        public const string lblSturzfolg = nameof(lblSturzfolg);
        public const string lblSturzfolgenkomm = nameof(lblSturzfolgenkomm);
        public const string lblSturzzeit = nameof(lblSturzzeit);
        public const string lblVerletzart = nameof(lblVerletzart);
        public const string lblWeitmass = nameof(lblWeitmass);
        /// <summary>
        /// The tb keys follow the same rule: the string is the identifier, including its exact
        /// casing, since nameof keeps case as written.
        /// </summary>
        public const string tbArtzdiagkomm = nameof(tbArtzdiagkomm);
        public const string tbArztKontaktKomm = nameof(tbArztKontaktKomm);
        public const string tbBezPersKontaktKomm = nameof(tbBezPersKontaktKomm);
        public const string tbDauer = nameof(tbDauer);
        public const string tbRisikomedikomm = nameof(tbRisikomedikomm);
        public const string tbSpitalEinwKomm = nameof(tbSpitalEinwKomm);
        public const string tbSturzArtKomm = nameof(tbSturzArtKomm);
        public const string tbSturzOrtKomm = nameof(tbSturzOrtKomm);
        public const string tbSturzUrsKomm = nameof(tbSturzUrsKomm);
        public const string tbSturzb = nameof(tbSturzb);
        public const string tbSturzfolgenkomm = nameof(tbSturzfolgenkomm);
        public const string tbVerletzart = nameof(tbVerletzart);
        public const string tbWeitmass = nameof(tbWeitmass);
    }
}
