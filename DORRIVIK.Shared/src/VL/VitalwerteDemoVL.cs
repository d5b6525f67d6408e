/*
 * Builds a fixed set of three vital-sign records for demonstration by filling the inherited
 * VitalwerteList in the constructor. Each record starts as a VitalwerteDefBO, is combined with one
 * shared PflegeberichtDefBO into a VitalwerteBO, and is then wrapped in a VitalwerteVL.VWAdapter.
 * After each Add, the constructor sets display fields such as PulsTrend on that adapter by its
 * list index. It ends by switching on every column flag so that all measurements can be shown.
 */
using System;
using System.Runtime.CompilerServices;

using Zendanix.Belmerel.Shared;
namespace DORRIVIK.Shared.VL
{
    public class VitalwerteDemoVL : VitalwerteVL
    {
        /// <summary>
        /// All data is hard-coded. The three records are one day apart, from 20 to 22 January 2016,
        /// each at 12:00:03 UTC.
        /// </summary>
        public VitalwerteDemoVL()
        {
            // The first three ints are the Gewicht values of the first, second and third record
            // (88, 86, 91). cmGroesse (60) is used as Kniehohe in all three records.
            int kgGewicht0 = 88;
            int cmGroesse = 60;
            int kgGewicht = 86;
            int kgGewicht2 = 91;

            // This one variable is reused for each record. It only needs to live until its adapter
            // has been added.
            VitalwerteBO vwBO;
            // The same instance is passed to all three VitalwerteBO constructors.
            PflegeberichtDefBO pbDef = new PflegeberichtDefBO()
            {
                EreignisBemerkung = "VW PB bemerkung"
            };


            // CreatedOn, ModifiedOn, VitalwerteDatum and MessungDatum all hold the same instant.
            VitalwerteDefBO vwDef = new VitalwerteDefBO { CreatedBy = 1 };
            vwDef.CreatedOn = new DateTimeOffset(2016, 01, 20, 12, 00, 03, TimeSpan.Zero);
            vwDef.ModifiedBy = 1;
            vwDef.ModifiedOn = new DateTimeOffset(2016, 01, 20, 12, 00, 03, TimeSpan.Zero);

            vwDef.VitalwerteDatum = new DateTimeOffset(2016, 01, 20, 12, 00, 03, TimeSpan.Zero);
            vwDef.MessungDatum = new DateTimeOffset(2016, 01, 20, 12, 00, 03, TimeSpan.Zero);

            vwDef.Puls = 77;
            vwDef.PulsID = 1;

            vwDef.Temperatur = 37.5M;
            vwDef.TemperaturID = 1;

            vwDef.BlutdruckSys = 124;
            vwDef.BlutdruckDia = 90;
            vwDef.BlutdruckID = 1;

            vwDef.Blutzucker = 9.5M;
            vwDef.BlutzuckerID = 1;

            vwDef.Gewicht = kgGewicht0;
            vwDef.GewichtID = 1;

            // Only this first record sets AtemFreq. The other two leave it at its default.
            vwDef.AtemFreq = 20;
            vwDef.AtemFreqID = 1;

            vwDef.Grosse = 1.88M;
            vwDef.GrosseID = 1;

            vwDef.O2 = 2.5M;
            vwDef.O2ID = 1;

            vwDef.Kniehohe = cmGroesse;
            vwDef.KniehoheID = 1;

            vwDef.Quickwert = 20.1M;
            vwDef.QuickwertID = 1;

            vwDef.Customwert = 44.4M;
            vwDef.CustomwertID = 1;


            // The adapter is what goes into the list, so the per-row fields below are set on the
            // adapter and not on the BO.
            vwBO = new VitalwerteBO(vwDef, pbDef);
            this.VitalwerteList.Add(new VitalwerteVL.VWAdapter(vwBO));
            // Indexes 0, 1 and 2 follow the order of the Add calls in this constructor. Inserting
            // or reordering records means these indexes must be updated.
            this.VitalwerteList[0].PulsTrend = 1;
            this.VitalwerteList[0].PulsWarning = "!!!!! Out of range !!!!!";
            // BMI is assigned here as a literal, not computed from Gewicht and Grosse. HasBMI is
            // set together with it, and only the first record gets either value.
            this.VitalwerteList[0].BMI = 34.56M;
            this.VitalwerteList[0].HasBMI = true;


            // The second record differs from the first in its date, Puls, Temperatur, Blutdruck,
            // Blutzucker and Gewicht.
            VitalwerteDefBO vwDef1 = new VitalwerteDefBO { CreatedBy = 1 };
            vwDef1.CreatedOn = new DateTimeOffset(2016, 01, 21, 12, 00, 03, TimeSpan.Zero);
            vwDef1.ModifiedBy = 1;
            vwDef1.ModifiedOn = new DateTimeOffset(2016, 01, 21, 12, 00, 03, TimeSpan.Zero);

            vwDef1.VitalwerteDatum = new DateTimeOffset(2016, 01, 21, 12, 00, 03, TimeSpan.Zero);
            vwDef1.MessungDatum = new DateTimeOffset(2016, 01, 21, 12, 00, 03, TimeSpan.Zero);

            vwDef1.Puls = 80;
            vwDef1.PulsID = 1;

            vwDef1.Temperatur = 39.1M;
            vwDef1.TemperaturID = 2;

            vwDef1.BlutdruckSys = 140;
            vwDef1.BlutdruckDia = 99;
            vwDef1.BlutdruckID = 1;

            vwDef1.Blutzucker = 15.2M;
            vwDef1.BlutzuckerID = 1;

            vwDef1.Gewicht = kgGewicht;
            vwDef1.GewichtID = 1;

            vwDef1.Grosse = 1.88M;
            vwDef1.GrosseID = 1;

            vwDef1.O2 = 2.5M;
            vwDef1.O2ID = 1;

            vwDef1.Kniehohe = cmGroesse;
            vwDef1.KniehoheID = 1;

            vwDef1.Quickwert = 20.1M;
            vwDef1.QuickwertID = 1;

            vwDef1.Customwert = 44.4M;
            vwDef1.CustomwertID = 1;

            vwBO = new VitalwerteBO(vwDef1, pbDef);
            this.VitalwerteList.Add(new VitalwerteVL.VWAdapter(vwBO));
            // Together with 1 and 0 on the other rows, the three records cover a positive, a
            // negative and a zero PulsTrend.
            this.VitalwerteList[1].PulsTrend = -1;


            // The third record has the highest Blutdruck values (180/100) and the heaviest Gewicht
            // (91).
            VitalwerteDefBO vwDef2 = new VitalwerteDefBO { CreatedBy = 1 };
            vwDef2.CreatedOn = new DateTimeOffset(2016, 01, 22, 12, 00, 03, TimeSpan.Zero);
            vwDef2.ModifiedBy = 1;
            vwDef2.ModifiedOn = new DateTimeOffset(2016, 01, 22, 12, 00, 03, TimeSpan.Zero);

            vwDef2.VitalwerteDatum = new DateTimeOffset(2016, 01, 22, 12, 00, 03, TimeSpan.Zero);
            vwDef2.MessungDatum = new DateTimeOffset(2016, 01, 22, 12, 00, 03, TimeSpan.Zero);

            vwDef2.Puls = 60;
            vwDef2.PulsID = 1;

            vwDef2.Temperatur = 38.1M;
            vwDef2.TemperaturID = 2;

            vwDef2.BlutdruckSys = 180;
            vwDef2.BlutdruckDia = 100;
            vwDef2.BlutdruckID = 1;

            vwDef2.Blutzucker = 8.2M;
            vwDef2.BlutzuckerID = 1;

            vwDef2.Gewicht = kgGewicht2;
            vwDef2.GewichtID = 1;

            vwDef2.Grosse = 1.88M;
            vwDef2.GrosseID = 1;

            vwDef2.O2 = 2.5M;
            vwDef2.O2ID = 1;

            vwDef2.Kniehohe = cmGroesse;
            vwDef2.KniehoheID = 1;

            vwDef2.Quickwert = 20.1M;
            vwDef2.QuickwertID = 1;

            vwDef2.Customwert = 44.4M;
            vwDef2.CustomwertID = 1;

            vwBO = new VitalwerteBO(vwDef2, pbDef);
            this.VitalwerteList.Add(new VitalwerteVL.VWAdapter(vwBO));
            this.VitalwerteList[2].PulsTrend = 0;

            // Every column flag is enabled, including OverviewOn, so no measurement is hidden in
            // the demo view.
            this.PulsOn = true;
            this.TemperaturOn = true;
            this.BlutDruckOn = true;
            this.BlutZuckerOn = true;
            this.GewichtOn = true;
            this.BMIOn = true;
            this.GrosseOn = true;
            this.AtemfreqOn = true;
            this.O2On = true;
            this.KniehoheOn = true;
            this.QuickwertOn = true;
            this.CustomOn = true;
            this.OverviewOn = true;

        }
    }
}
