/*
 * Builds a SturzProtokollVL whose SturzProtokollList already holds three records when the
 * constructor returns, without any backend call. Each record pairs its own SturzProtokollDefBO
 * with one PflegeberichtDefBO instance that all three share. The three definitions carry identical
 * field values, so the list shows three rows that differ only as separate objects. The inherited
 * OnLoadDataAsync clears SturzProtokollList before refilling it, so these rows stay only until a
 * load runs.
 */
using System;

using Zendanix.Belmerel.Shared;

namespace DORRIVIK.Shared.VL
{
    public class SturzProtokollDemoVL : SturzProtokollVL
    {
        /// <summary>
        /// Runs after the base class has initialised _sturzProtokollList, so the Add calls below
        /// can append to it directly.
        /// </summary>
        public SturzProtokollDemoVL() 
        {
            // Reused for all three records; each Add stores the current reference before sp is
            // reassigned, so the list ends up with three distinct objects.
            SturzProtokollBO sp;
            // The same instance is passed to all three SturzProtokollBO constructors below.
            PflegeberichtDefBO p = new PflegeberichtDefBO { EreignisBemerkung = "SturzProtokoll PB bemerkung", };

            // Every timestamp is the same value and every ID is 1, so these rows look the same in
            // any sort or filter on those fields.
            SturzProtokollDefBO d1 = new SturzProtokollDefBO 
            { 
                CreatedBy = 1, 
                CreatedOn = new DateTimeOffset(2016, 1, 20, 12, 0, 3, TimeSpan.Zero), 
                ModifiedBy = 1, 
                ModifiedOn = new DateTimeOffset(2016, 1, 20, 12, 0, 3, TimeSpan.Zero), 
                IsActive = true,
                SturzProtokollDatum = new DateTimeOffset(2016, 1, 20, 12, 0, 3, TimeSpan.Zero),
                SturzOrtID = 1,
                SturzOrtBemerkung = "Ortbemerkung",
                SturzArtID = 1,
                SturzArtBemerkung = "Artbemerkung",
                SturzUrsacheID = 1,
                SturzUrsacheBemerkung = "Ursachebemerkung",
                ArztEintragDatum= new DateTimeOffset(2016, 1, 20, 12, 0, 3, TimeSpan.Zero),
            };

            sp = new SturzProtokollBO(d1, p);
            SturzProtokollList.Add(sp);

            // A separate object with the same values as d1; changing one definition later does not
            // touch the others.
            SturzProtokollDefBO d2 = new SturzProtokollDefBO
            {
                CreatedBy = 1,
                CreatedOn = new DateTimeOffset(2016, 1, 20, 12, 0, 3, TimeSpan.Zero),
                ModifiedBy = 1,
                ModifiedOn = new DateTimeOffset(2016, 1, 20, 12, 0, 3, TimeSpan.Zero),
                IsActive = true,
                SturzProtokollDatum = new DateTimeOffset(2016, 1, 20, 12, 0, 3, TimeSpan.Zero),
                SturzOrtID = 1,
                SturzOrtBemerkung = "Ortbemerkung",
                SturzArtID = 1,
                SturzArtBemerkung = "Artbemerkung",
                SturzUrsacheID = 1,
                SturzUrsacheBemerkung = "Ursachebemerkung",
                ArztEintragDatum = new DateTimeOffset(2016, 1, 20, 12, 0, 3, TimeSpan.Zero),
            };
            
            sp = new SturzProtokollBO(d2, p);
            SturzProtokollList.Add(sp);

            // Third copy with the same values, built the same way as d1 and d2.
            SturzProtokollDefBO d3 = new SturzProtokollDefBO
            {
                CreatedBy = 1,
                CreatedOn = new DateTimeOffset(2016, 1, 20, 12, 0, 3, TimeSpan.Zero),
                ModifiedBy = 1,
                ModifiedOn = new DateTimeOffset(2016, 1, 20, 12, 0, 3, TimeSpan.Zero),
                IsActive = true,
                SturzProtokollDatum = new DateTimeOffset(2016, 1, 20, 12, 0, 3, TimeSpan.Zero),
                SturzOrtID = 1,
                SturzOrtBemerkung = "Ortbemerkung",
                SturzArtID = 1,
                SturzArtBemerkung = "Artbemerkung",
                SturzUrsacheID = 1,
                SturzUrsacheBemerkung = "Ursachebemerkung",
                ArztEintragDatum = new DateTimeOffset(2016, 1, 20, 12, 0, 3, TimeSpan.Zero),
            };

            sp = new SturzProtokollBO(d3,p);
            SturzProtokollList.Add(sp);
        }
    }
}
