/*
 * Demo subclass of SturzProtokollEditVL whose constructor fills CurrentSP with a fixed
 * SturzProtokollBO built from sample values, so the edit view shows set content.
 */
using System;
using DORRIVIK.Shared.Backend;
using System.IO.Compression;

namespace DORRIVIK.Shared.VL
{
    public class SturzProtokollEditDemoVL : DORRIVIK.Shared.VL.SturzProtokollEditVL
    {

    public SturzProtokollEditDemoVL() 
      {

            PflegeberichtDefBO pbdef = new PflegeberichtDefBO
            {
                EreignisBemerkung = "SturzProtokoll PB bemerkung"
            };

            // Every timestamp uses the same fixed moment at zero offset, and every ID and user
            // field here is 1.
            SturzProtokollDefBO spdef = new SturzProtokollDefBO
            {
                CreatedBy = 1,
                CreatedOn = new DateTimeOffset(2016, 1, 20, 12, 0, 3, new TimeSpan(0, 0, 0)),
                ModifiedBy = 1,
                ModifiedOn = new DateTimeOffset(2016, 1, 20, 12, 0, 3, new TimeSpan(0, 0, 0)),
                IsActive = true,
                SturzProtokollDatum = new DateTimeOffset(2016, 1, 20, 12, 0, 3, new TimeSpan(0, 0, 0)),
                SturzOrtID = 1,
                SturzOrtBemerkung = "Ortbemerkung",
                SturzArtID = 1,
                SturzArtBemerkung = "Artbemerkung",
                SturzUrsacheID = 1,
                SturzUrsacheBemerkung = "Ursachebemerkung",
                ArztEintragDatum = new DateTimeOffset(2016, 1, 20, 12, 0, 3, new TimeSpan(0, 0, 0))
            };

            // The Pflegebericht definition carries only an EreignisBemerkung, and both definitions
            // are wrapped into one SturzProtokollBO.
            CurrentSP = new SturzProtokollBO(spdef, pbdef);
      }

    }
}
