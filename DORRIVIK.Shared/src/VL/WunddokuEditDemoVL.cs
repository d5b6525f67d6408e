/*
 * Builds a fixed sample wound record and five sample photos so the inherited edit logic has data
 * without loading any. The constructor fills a care-report definition and a wound definition,
 * wraps both in one WunddokuBO as CurrentWD, then fills WundPhotos and selects one of them as
 * CurrentPhoto. CurrentPhoto has to be set last, because it indexes into the finished list.
 */
using DORRIVIK.Shared;
using DORRIVIK.Shared.Utils;
using DORRIVIK.Shared.VL;
using System;
using System.Collections.ObjectModel;
using System.Resources;

namespace DORRIVIK.Shared.VL
{
    /// <summary>
    /// demo vl for editing wunddokus
    /// </summary>
    public class WunddokuEditDemoVL: WunddokuEditVL
    {

        /// <summary>
        /// constructor - creates a demo wunddoku and wundphotos
        /// </summary>
        public WunddokuEditDemoVL()
        {

            //--pflegeberichtdef--
            PflegeberichtDefBO pflegeberichtDef = new PflegeberichtDefBO()
            {
                EreignisBemerkung = "Wunddoku PB bemerkung"
            };

            //--wunddokudef--
            WunddokuDefBO wunddokuDef = new WunddokuDefBO()
            {
                CreatedBy = 1,
                CreatedOn = DateTimeOffset.Now,
                ModifiedBy = 1,
                ModifiedOn = DateTimeOffset.Now,
                IsActive = true
            };
            // These dates use fixed values with a zero offset, so they come out the same on every
            // machine, unlike the audit fields above that take DateTimeOffset.Now.
            wunddokuDef.WunddokuDatum = new DateTimeOffset(2015, 12, 31, 20, 12, 00, new TimeSpan());
            wunddokuDef.GultigVonDatum = new DateTimeOffset(2016, 1, 20, 12, 00, 03, 000, new TimeSpan());
            // Wound number 1 matches the WundNr given to every photo below.
            wunddokuDef.WundNr = 1;
            wunddokuDef.WundX = 100;
            wunddokuDef.WundY = 100;
            wunddokuDef.WundtypID = 1;
            wunddokuDef.HerkunfttypID = 1;
            wunddokuDef.LokalisationBemerkung = "lokalisation";

            // Each ID field in this block is set to the same key 1, so every lookup points at one
            // entry, whatever that entry is.
            wunddokuDef.KlassifikationID = 1;
            // The decimal(double) constructor converts the double 1.2 to the decimal 1.2, and 5.2
            // below to 5.2, rather than keeping the inexact binary value.
            wunddokuDef.Flache = new decimal(1.2);
            wunddokuDef.FlacheEinheitID = 1;
            wunddokuDef.FlacheBemerkung = "FlBem";
            wunddokuDef.Tiefe = new decimal(5.2);
            wunddokuDef.TiefeEinheitID = 1;
            wunddokuDef.TiefeBemerkung = "TfBem";
            wunddokuDef.Tachenbildung = true;
            wunddokuDef.NekroseID = 1;
            wunddokuDef.InfektionzeichenID = 1;
            wunddokuDef.EpithelbildungID = 1;
            wunddokuDef.ExsudationID = 1;
            wunddokuDef.GranulationID = 1;
            wunddokuDef.WundgeruchID = 1;
            wunddokuDef.WundgeruchBemerkung = "Geruch";
            wunddokuDef.WundumgebungID = 1;
            wunddokuDef.WundpflegeBemerkung = "Pflege Bemerkung";
            wunddokuDef.WundreinigungID = 1;
            wunddokuDef.WundreinigungBemerkung = "Reinigung";
            wunddokuDef.LokaleDesinfektionID = 1;
            wunddokuDef.LokaleDesinfektionBemerkung = "LokDesinf Bemerkung";
            wunddokuDef.WundfullerID = 1;
            wunddokuDef.WundfullerBemerkung = "Fuller Bemerkung";
            wunddokuDef.WundabdeckerID = 1;
            wunddokuDef.WundabdeckerBemerkung = "Abdecker Bemerkung";
            wunddokuDef.VakuumversiegelungID = 1;
            wunddokuDef.VakuumversiegelungBemerkung = "Vakuum Bemerkung";
            wunddokuDef.WundrandschutzID = 1;
            wunddokuDef.WundrandschutzBemerkung = "Randschutz";
            wunddokuDef.EinbindenID = 1;
            wunddokuDef.EinbindenBemerkung = "Einbinden Bemerkung";

            // Both definitions go into one business object, which becomes the record the editor
            // shows.
            this.CurrentWD = new WunddokuBO(wunddokuDef, pflegeberichtDef);

            //--wundphoto--
            this.WundPhotos = new ObservableCollection<WundPhotoBO>();

            // The first four photos have CreatedOn values that rise from the 10th to the 31st of
            // the same month, all at zero offset.
            this.WundPhotos.Add(new WundPhotoBO(new WundPhotoDefBO()
            {
                WundNr = 1,
                Bezeichnung = "Photo1",
                CreatedOn = new DateTimeOffset(2016, 12, 10, 13, 41, 56, new TimeSpan()),
                IsActive = true
            }));
            this.WundPhotos.Add(new WundPhotoBO(new WundPhotoDefBO()
            {
                WundNr = 1,
                Bezeichnung = "Photo2",
                CreatedOn = new DateTimeOffset(2016, 12, 13, 13, 15, 03, new TimeSpan()),
                IsActive = true
            }));
            this.WundPhotos.Add(new WundPhotoBO(new WundPhotoDefBO()
            {
                WundNr = 1,
                Bezeichnung = "Photo3",
                CreatedOn = new DateTimeOffset(2016, 12, 15, 13, 22, 56, new TimeSpan()),
                IsActive = true
            }));
            this.WundPhotos.Add(new WundPhotoBO(new WundPhotoDefBO()
            {
                WundNr = 1,
                Bezeichnung = "Photo4",
                CreatedOn = new DateTimeOffset(2016, 12, 31, 13, 31, 42, new TimeSpan()),
                IsActive = true
            }));
            // Unlike the other four, Photo5 sets neither CreatedOn nor IsActive, so it keeps
            // whatever defaults WundPhotoDefBO gives those properties.
            this.WundPhotos.Add(new WundPhotoBO(new WundPhotoDefBO()
            {
                WundNr = 1,
                Bezeichnung = "Photo5"
            }));

            // Index 1 is the second entry, Photo2, so this line needs at least two photos in the
            // list.
            this.CurrentPhoto = this.WundPhotos[1];
        }

    }
}
