/*
 * Fills the inherited PflegeberichtList with four sample care report entries, one per day counting
 * back from today. Each entry has a second timestamp 130 minutes before its first, fixed German
 * sample texts, and durations of 10 and 4.
 */
using System;

namespace DORRIVIK.Shared.VL
{
    public class PflegeberichtDemoVL:PflegeberichtVL
    {
        public PflegeberichtDemoVL()
        {
            int dauer1 = 10;
            int dauer2 = 4;
            // i runs 0 to 3, giving dates of today and 1, 2 and 3 days ago; even i sets
            // MassnahmenErledigt to 0 and odd i sets it to 1.
            for (int i = 0; i < 4; i++)
            {
                this.PflegeberichtList.Add(new PflegeberichtBO(new PflegeberichtDefBO()
                {
                    EreignisDatum = DateTimeOffset.Now.AddDays(-1 * i),
                    EreignisDatum2 = DateTimeOffset.Now.AddDays(-1 * i).AddMinutes(-130),
                    EreignisCode = 0,
                    EreignisBemerkung = "Herr XYZ habe angst vor mich.",
                    AktionCode = 0,
                    AktionBemerkung = "Bewohner wunscht ein Theater besuchen.",
                    MassnahmenID = 0,
                    MassnahmenDauer = dauer1,
                    MassnahmenErledigt = i % 2 == 0 ? 0 : 1,
                    MassnahmenBemerkung = "Bewohner war erfolgreich beruhigt.",
                    BesondCode = 0,
                    BesondBemerkung = "",
                    MedikamentID = 0,
                    MedikamentDauer = dauer2,
                    MedikamentBemerkung = "Das Medikament wurde dem Patienten verabreicht"


                }));
            }
        }
    }
}
