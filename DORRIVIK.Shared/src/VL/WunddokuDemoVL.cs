/*
 * Fills a WunddokuVL with three fixed WunddokuBO sample entries instead of loaded records. The
 * constructor builds three WunddokuDefBO definitions, pairs each with one shared
 * PflegeberichtDefBO to make a WunddokuBO, and appends them in order to the inherited
 * WunddokuList. It then turns OverviewOn on and sets FullTextSearch to an empty string; everything
 * else comes unchanged from WunddokuVL.
 */
using System;
using Zendanix.Belmerel.Shared.Extensions;

using Newtonsoft.Json;
using DORRIVIK.Shared.VL;

namespace DORRIVIK.Shared.VL
{
    /// <summary>
    /// Adds only a constructor, so all list handling and every other property keep the base class's
    /// behaviour.
    /// </summary>
    public class WunddokuDemoVL : WunddokuVL
    {
        /// <summary>
        /// The base constructor runs before this body, so WunddokuList must already exist here; if
        /// it were null, the first Add would throw a NullReferenceException.
        /// </summary>
        public WunddokuDemoVL()
        {
            // Reused to hold each new entry in turn; Add stores the reference it has at that
            // moment, so assigning a new object later leaves earlier list entries unchanged.
            WunddokuBO w1;
            // This single instance is passed to all three WunddokuBO constructors, so every entry
            // receives the same object rather than one of its own.
            PflegeberichtDefBO pf = new PflegeberichtDefBO() { EreignisBemerkung = "WD PB bemerkung" };
            // The three definitions differ only in their timestamps, which move forward one day
            // per entry, in WundNr and in WundX/WundY. Entry n has WundNr n and position n*100 on
            // both axes, for example entry 2 at (200, 200). Every lookup ID is 1, and every
            // timestamp uses a zero offset (UTC).
            WunddokuDefBO wddef1 = new WunddokuDefBO() { CreatedBy = 1 ,  CreatedOn = new DateTimeOffset(2016, 1, 20, 12,0,3,0, TimeSpan.Zero) , ModifiedBy = 1 , ModifiedOn = new DateTimeOffset(2016, 1, 20, 12, 0, 3, 0, TimeSpan.Zero) , IsActive = true , WunddokuDatum = new DateTimeOffset(2016, 1, 20, 12, 0, 3, 0, TimeSpan.Zero) , GultigVonDatum = new DateTimeOffset(2016, 1, 20, 12, 0, 3, 0, TimeSpan.Zero)  ,
                WundNr = 1 , WundX = 100 , WundY = 100 , WundtypID = 1 , HerkunfttypID = 1 , LokalisationBemerkung = "lokalisation" , KlassifikationID = 1 , Flache = 1.2M , FlacheEinheitID = 1 , FlacheBemerkung = "FlBem" , Tiefe = 5.2M , TiefeEinheitID = 1 , TiefeBemerkung = "TfBem" , Tachenbildung = true ,
                NekroseID = 1 , InfektionzeichenID = 1 , ExsudationID = 1 , GranulationID = 1 , EpithelbildungID = 1 , WundgeruchID = 1 , WundgeruchBemerkung = "Geruch" , WundumgebungID = 1 ,
                WundpflegeBemerkung = "Pflege Bemerkung",  WundreinigungID = 1 , WundreinigungBemerkung = "Reinigung" , LokaleDesinfektionID = 1 , LokaleDesinfektionBemerkung = "LokDesinf Bemerkung" , WundfullerID = 1 , WundfullerBemerkung = "Fuller Bemerkung" , WundabdeckerID  = 1,
                WundabdeckerBemerkung = "Abdecker Bemerkung" , VakuumversiegelungID = 1 , VakuumversiegelungBemerkung = "Vakuum Bemerkung" , WundrandschutzID = 1 , WundrandschutzBemerkung = "Randschutz"  , EinbindenID = 1 , EinbindenBemerkung = "Einbinden Bemerkung" };
            w1 = new WunddokuBO(wddef1,pf);
            // Entries keep the order in which they are added, so this one comes first.
            WunddokuList.Add(w1);

            WunddokuDefBO wddef2 = new WunddokuDefBO() { CreatedBy = 1, CreatedOn = new DateTimeOffset(2016, 1, 21, 12, 0, 3, 0, TimeSpan.Zero), ModifiedBy = 1, ModifiedOn = new DateTimeOffset(2016, 1, 21, 12, 0, 3, 0, TimeSpan.Zero), IsActive = true, WunddokuDatum = new DateTimeOffset(2016, 1, 21, 12, 0, 3, 0, TimeSpan.Zero), GultigVonDatum = new DateTimeOffset(2016, 1, 21, 12, 0, 3, 0, TimeSpan.Zero),
                WundNr = 2, WundX = 200, WundY = 200, WundtypID = 1, HerkunfttypID = 1, LokalisationBemerkung = "lokalisation", KlassifikationID = 1, Flache = 1.2M, FlacheEinheitID = 1, FlacheBemerkung = "FlBem", Tiefe = 5.2M, TiefeEinheitID = 1, TiefeBemerkung = "TfBem", Tachenbildung = true,
                NekroseID = 1, InfektionzeichenID = 1, ExsudationID = 1, GranulationID = 1, EpithelbildungID = 1, WundgeruchID = 1, WundgeruchBemerkung = "Geruch", WundumgebungID = 1,
                WundpflegeBemerkung = "Pflege Bemerkung", WundreinigungID = 1, WundreinigungBemerkung = "Reinigung", LokaleDesinfektionID = 1, LokaleDesinfektionBemerkung = "LokDesinf Bemerkung", WundfullerID = 1, WundfullerBemerkung = "Fuller Bemerkung", WundabdeckerID = 1,
                WundabdeckerBemerkung = "Abdecker Bemerkung", VakuumversiegelungID = 1, VakuumversiegelungBemerkung = "Vakuum Bemerkung", WundrandschutzID = 1, WundrandschutzBemerkung = "Randschutz", EinbindenID = 1, EinbindenBemerkung = "Einbinden Bemerkung" };
            // Built the same way as the first entry, from wddef2 and the shared pf.
            w1 = new WunddokuBO(wddef2, pf);
            WunddokuList.Add(w1);

            WunddokuDefBO wddef3 = new WunddokuDefBO() { CreatedBy = 1, CreatedOn = new DateTimeOffset(2016, 1, 22, 12, 0, 3, 0, TimeSpan.Zero), ModifiedBy = 1, ModifiedOn = new DateTimeOffset(2016, 1, 22, 12, 0, 3, 0, TimeSpan.Zero), IsActive = true, WunddokuDatum = new DateTimeOffset(2016, 1, 22, 12, 0, 3, 0, TimeSpan.Zero), GultigVonDatum = new DateTimeOffset(2016, 1, 22, 12, 0, 3, 0, TimeSpan.Zero),
                WundNr = 3, WundX = 300, WundY = 300, WundtypID = 1, HerkunfttypID = 1, LokalisationBemerkung = "lokalisation", KlassifikationID = 1, Flache = 1.2M, FlacheEinheitID = 1, FlacheBemerkung = "FlBem", Tiefe = 5.2M, TiefeEinheitID = 1, TiefeBemerkung = "TfBem", Tachenbildung = true,
                NekroseID = 1, InfektionzeichenID = 1, ExsudationID = 1, GranulationID = 1, EpithelbildungID = 1, WundgeruchID = 1, WundgeruchBemerkung = "Geruch", WundumgebungID = 1,
                WundpflegeBemerkung = "Pflege Bemerkung", WundreinigungID = 1, WundreinigungBemerkung = "Reinigung", LokaleDesinfektionID = 1, LokaleDesinfektionBemerkung = "LokDesinf Bemerkung", WundfullerID = 1, WundfullerBemerkung = "Fuller Bemerkung", WundabdeckerID = 1,
                WundabdeckerBemerkung = "Abdecker Bemerkung", VakuumversiegelungID = 1, VakuumversiegelungBemerkung = "Vakuum Bemerkung", WundrandschutzID = 1, WundrandschutzBemerkung = "Randschutz", EinbindenID = 1, EinbindenBemerkung = "Einbinden Bemerkung" };
            w1 = new WunddokuBO(wddef3, pf);
            // After this Add, the constructor has appended three entries in WundNr order 1, 2, 3.
            WunddokuList.Add(w1);



            // A new instance starts with the overview enabled.
            OverviewOn = true;
            // Set to String.Empty rather than null, so code that reads FullTextSearch gets a
            // zero-length string.
            FullTextSearch = String.Empty;
        }

    }
}
