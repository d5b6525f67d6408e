/*
 * Builds a fixed AnfallsLeiden record for designer previews. It switches the application into
 * design mode, fills the record with sample text, a Dauer of 10 and Inkontinenz set, and pairs it
 * with a care report that carries one remark.
 */
using System;

namespace DORRIVIK.Shared.VL
{
    #region AnfallsLeidenEditDemoVL
    /// <summary>
    /// AnfallsLeidenEdit DemoVL
    /// </summary>
    public class AnfallsLeidenEditDemoVL : AnfallsLeidenEditVL
    {
        #region Ctor
        /// <summary>
        /// public ctor for Demo
        /// </summary>
        public AnfallsLeidenEditDemoVL()
        {
            #region DemoCode
            int dauer = 10;
            bool inkontinenz = true;
            DORRIVIKApplicationSource.IsDesignMode = true;
            var pfb = new PflegeberichtDefBO() { EreignisBemerkung = "AnfallsLeiden PB bemerkung" };
            // All three timestamps use the same fixed UTC instant, so previews look the same every
            // time.
            var anfallsleidenDef = new AnfallsLeidenDefBO() { CreatedBy = 1, CreatedOn = new DateTimeOffset(2016, 1, 20, 12, 0, 3, 0, new TimeSpan(0)), ModifiedBy = 1, ModifiedOn = new DateTimeOffset(2016, 1, 20, 12, 0, 3, 0, new TimeSpan(0)), IsActive = true, AnfallsDatum = new DateTimeOffset(2016, 1, 20, 12, 0, 3, 0, new TimeSpan(0)), Ort = "Anfallort", Vorboten = "Vorbotenwert", Ablauf = "Ablaufwert", Dauer = dauer, Stadien = "Stadienwert", Verletzungen = "Verletzungenwert", Inkontinenz = inkontinenz, BezugsPersonID = 1, BezugsPersonBemerkung = "Bezugspersonbemerkung", FachPersonID=1 ,FachPersonBemerkung="Fachpersonbemerkung", Sonstiges = "Sonstigeswert" };
            // The record and the care report are combined into one AnfallsLeidenBO and assigned to
            // CurrentANFALL, which the edit view logic works on.
            CurrentANFALL = new AnfallsLeidenBO(anfallsleidenDef ,pfb );
            #endregion
        }
        #endregion
    }
    #endregion
}
