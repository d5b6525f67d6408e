/*
 * Design-time version of ArztBefundEditVL. Its constructor switches the application into design
 * mode and sets CurrentARZTBEFUND to a fixed sample record with a linked PflegeberichtDefBO, so
 * the edit page has content without loading data.
 */
using System;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.Backend;
using DORRIVIK.Shared.VL;

namespace DORRIVIK.Shared.VL
{
    public class ArztBefundEditDemoVL : DORRIVIK.Shared.VL.ArztBefundEditVL
    {
        public ArztBefundEditDemoVL()
            : base()
        {
            // A static flag on EDKMApplicationSource, so it applies to the whole application, not
            // just to this instance.
            EDKMApplicationSource.IsDesignMode = true;

            var pflegebericht = new PflegeberichtDefBO() { EreignisBemerkung = "ArztBefund PB bemerkung" };

            // Every id field is 1, and ArztBefundDatum and AbgesetztDatum share one fixed time,
            // while CreatedOn and ModifiedOn use the current time.
            this.CurrentARZTBEFUND = new ArztBefundBO(
                new ArztBefundDefBO()
                {
                    CreatedBy = 1,
                    CreatedOn = DateTimeOffset.Now,
                    ModifiedBy = 1,
                    ModifiedOn = DateTimeOffset.Now,
                    IsActive = true,

                    ArztBefundDatum = new DateTimeOffset(2015, 12, 31, 20, 12, 0, TimeSpan.Zero),

                    AbgesetztID = 1,
                    AbgesetztDatum = new DateTimeOffset(2015, 12, 31, 20, 12, 0, TimeSpan.Zero),
                    AbgesetztBemerkung = "Abgesetzt bemerkung",

                    BefundID = 1,
                    BefundBemerkung = "Befund bemerkung",

                    ArztKontaktID = 1,
                    ArztKontaktBemerkung = "Arzt bemerkung",

                    BehandlungID = 1,
                    BehandlungBemerkung = "Behandlung bemerkung",

                    DiagnoseKategorieID = 1,
                    DiagnoseKategorieBemerkung = "Diagnose kategorie bemerkung",

                    UnterDiagnoseKategorieID = 1,
                    UnterDiagnoseKategorieBemerkung = "Diagnose kategorie bemerkung",

                    Eintritt = true,
                    Relevant = true,
                    MMS = (decimal?)10.2,
                    Notiz = "Very long notice"
                },
                pflegebericht);
        }

    }
}
