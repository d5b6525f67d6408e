/*
 * Supplies sample data for a design-time preview of the conversation list: a subclass of
 * GespracheVL whose constructor switches the application into design mode and then adds fixed
 * GespracheBO entries to the inherited GespracheList. No backend call is made here, and every
 * value is a literal, so the preview shows the same entries on each run.
 */
using DORRIVIK.Shared.Backend;
using System;
using Zendanix.Belmerel;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.WebQueue;

namespace DORRIVIK.Shared.VL
{
    /// <summary>
    /// Only a constructor is added; list handling and display stay with the inherited GespracheVL.
    /// </summary>
    public class GespracheDemoVL : GespracheVL
    {
        /// <summary>
        /// IsDesignMode is set on the DORRIVIKApplicationSource type rather than on this instance,
        /// so it stays set after the constructor returns and applies to the whole application.
        /// </summary>
        public GespracheDemoVL()
        {
            // Design mode is set before the sample list is filled, so the list preview works
            // without a backend.
            DORRIVIKApplicationSource.IsDesignMode = true;

            GespracheBO tt;
            // One care report definition is created here, and the same reference is passed to all
            // three GespracheBO constructors below.
            PflegeberichtDefBO pflegeberichtDefBO = new PflegeberichtDefBO()
            {
                EreignisBemerkung = "Gesprache PB bemerkung"
            };

            // Three active entries on consecutive days that share one care report definition
            // object. They differ only in their timestamps, so the preview shows ordering by date.
            GespracheList.Add(tt = new GespracheBO(
                new GespracheDefBO
                {
                    CreatedBy = 1,
                    CreatedOn = new DateTimeOffset(2016, 1, 20, 12, 0, 3, 0, TimeSpan.Zero),
                    ModifiedBy = 1,
                    ModifiedOn = new DateTimeOffset(2016, 1, 20, 12, 0, 3, 0, TimeSpan.Zero),
                    IsActive = true,
                    GespracheDatum = new DateTimeOffset(2016, 1, 20, 12, 0, 3, 0, TimeSpan.Zero),
                    ThemaID = 1,
                    ThemaBemerkung = "Thema Bemerkung",
                    Teilnehmende = "X,Y,Z",
                    Ist = "Ist",
                    Soll = "Soll",
                    Prozedere = "Prozedere",
                    Dauer = 10
                }, pflegeberichtDefBO));

            // Same values as the first entry, one day later; CreatedOn, ModifiedOn and
            // GespracheDatum again share a single timestamp with a zero offset.
            GespracheList.Add(tt = new GespracheBO(
                new GespracheDefBO
                {
                    CreatedBy = 1,
                    CreatedOn = new DateTimeOffset(2016, 1, 21, 12, 0, 3, 0, TimeSpan.Zero),
                    ModifiedBy = 1,
                    ModifiedOn = new DateTimeOffset(2016, 1, 21, 12, 0, 3, 0, TimeSpan.Zero),
                    IsActive = true,
                    GespracheDatum = new DateTimeOffset(2016, 1, 21, 12, 0, 3, 0, TimeSpan.Zero),
                    ThemaID = 1,
                    ThemaBemerkung = "Thema Bemerkung",
                    Teilnehmende = "X,Y,Z",
                    Ist = "Ist",
                    Soll = "Soll",
                    Prozedere = "Prozedere",
                    Dauer = 10
                }, pflegeberichtDefBO));

            // Third entry, one more day later, so the sample dates rise by exactly one day per
            // entry in the order they are added.
            GespracheList.Add(tt = new GespracheBO(
                new GespracheDefBO
                {
                    CreatedBy = 1,
                    CreatedOn = new DateTimeOffset(2016, 1, 22, 12, 0, 3, 0, TimeSpan.Zero),
                    ModifiedBy = 1,
                    ModifiedOn = new DateTimeOffset(2016, 1, 22, 12, 0, 3, 0, TimeSpan.Zero),
                    IsActive = true,
                    GespracheDatum = new DateTimeOffset(2016, 1, 22, 12, 0, 3, 0, TimeSpan.Zero),
                    ThemaID = 1,
                    ThemaBemerkung = "Thema Bemerkung",
                    Teilnehmende = "X,Y,Z",
                    Ist = "Ist",
                    Soll = "Soll",
                    Prozedere = "Prozedere",
                    Dauer = 10
                }, pflegeberichtDefBO));
         }
    }
}
