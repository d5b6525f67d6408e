
/*
 * Supplies a demo version of the vital-signs edit logic whose constructor fills CurrentVW with one
 * fixed set of readings and a linked nursing-report entry, so the inherited edit logic has data
 * without loading any.
 */
namespace DORRIVIK.Shared.VL
{
    public class VitalwerteEditDemoVL : VitalwerteEditVL
    {
        /// <summary>
        /// The base constructor runs first, so this assignment replaces any CurrentVW it set.
        /// </summary>
        public VitalwerteEditDemoVL()
        {
            int blutZuckerInt = 100;
            int gewichtInt = 88;
            int kniehoehe = 60;
            // Only the remark is filled; this report definition is passed with the readings as the
            // second argument.
            var fullPB = new PflegeberichtDefBO
            {
                EreignisBemerkung = "Vitalwerte PB bemerkung"
            };

            // Created and modified stamps use the current time and differ per instance, while the
            // fixed UTC dates put the measurement one minute after the record date.
            CurrentVW = new VitalwerteBO(new VitalwerteDefBO
            {
                CreatedBy = 1,
                CreatedOn = System.DateTimeOffset.Now,
                ModifiedBy = 1,
                ModifiedOn = System.DateTimeOffset.Now,
                VitalwerteDatum = new System.DateTimeOffset(2015, 12, 31, 20, 12, 0, System.TimeSpan.Zero),
                MessungDatum = new System.DateTimeOffset(2015, 12, 31, 20, 13, 0, System.TimeSpan.Zero),
                Puls = 77,
                PulsID = 1,
                Temperatur = 37.5M,
                TemperaturID = 1,
                BlutdruckSys = 124,
                BlutdruckDia = 90,
                BlutdruckID = 1,
                Blutzucker = blutZuckerInt,
                BlutzuckerID = 1,
                Gewicht = gewichtInt,
                GewichtID = 1,
                Grosse = 1.88M,
                GrosseID = 1,
                AtemFreq = 20,
                AtemFreqID = 1,
                O2 = 2.5M,
                O2ID = 1,
                Kniehohe = kniehoehe,
                KniehoheID = 1,
                Quickwert = 20.1M,
                QuickwertID = 1,
                Customwert = 44.4M,
                CustomwertID = 1
            }, fullPB);
        }
    }
}
