/*
 * Builds one reference-person record filled with fixed sample values and sets it as the current
 * item of the edit view, with the design-mode flag raised first. Everything happens in the
 * constructor, so the edit view has data to show without any loading step.
 */
using Zendanix.Belmerel.Shared;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Net.Http;

namespace DORRIVIK.Shared.VL
{
    /// <summary>
    /// design mode tools
    /// </summary>
    public class BezugsPersonEditDemoVL : BezugsPersonEditVL
    {
        public BezugsPersonEditDemoVL()
        {
            DORRIVIKApplicationSource.IsDesignMode = true;



            // Text fields, all five functions, all four notification flags and an absence period
            // are set. AbwBis comes from a second read of the clock plus two days, so the period
            // is at least two days long.
            BezugsPersonDefBO bp = new BezugsPersonDefBO()
            {
                CreatedBy = 1,
                CreatedOn = DateTimeOffset.Now,
                ModifiedBy = 1,
                ModifiedOn = DateTimeOffset.Now,
                IsActive = true,
                AnredeID = 1,
                AngehorigeRolleID = 1,
                BezugID = 1,

                Name = "Palko",
                Vorname = "Ferko",

                TelefonPrivat = "123456",
                TelefonDienstlich = "123456",
                Fax = "789",
                Mobiltelefon = "123456789",
                Email = "x@mail.example",
                PrimaryPerson = true,


                Strasse = "Hauptstrasse",
                PLZ = "CH12345",
                Ort = "New York",

                Bemerkung = "qwertyuiop",

                Funktion1 = "F1",
                Funktion2 = "F2",
                Funktion3 = "F3",
                Funktion4 = "F4",
                Funktion5 = "F5",

                Notif_Verschlechterung_Tag = true,
                Notif_Verschlechterung_Nacht = true,
                Notif_Sterben_Tag = true,
                Notif_Sterben_Nacht = true,

                AbwVon = DateTimeOffset.Now,
                AbwBis = DateTimeOffset.Now.AddDays(2),
                AbwBemerkung = "asdfghjkl"


            };
            // The definition object is passed to the BezugsPersonBO constructor, and the resulting
            // wrapper, not bp itself, is what CurrentBEZPERS holds.
            this.CurrentBEZPERS = new BezugsPersonBO(bp);
        }
    }
}
