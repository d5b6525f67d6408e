/*
 * Builds a design-time preview of the contact list without any backend. The constructor turns on
 * design mode and then adds three sample contacts to the inherited BezugsPersonList. Each contact
 * is made from a BezugsPersonDefBO with the same lookup IDs, contact data, functions and
 * notification flags, and all three are active. Only the names and the PrimaryPerson flag differ,
 * so the preview shows one primary contact among two non-primary ones, each with an absence that
 * runs from now for two days.
 */
using System;
using Newtonsoft.Json;

using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.Backend;
using DORRIVIK.Shared;

namespace DORRIVIK.Shared.VL
{
    /// <summary>
    /// Design-time preview that fills the list with three sample contacts.
    /// </summary>
    public class BezugsPersonDemoVL : BezugsPersonVL
    {
        /// <summary>
        /// Every new instance repeats the whole setup and fills only its own inherited list, while
        /// the design-mode flag is never reset here.
        /// </summary>
        public BezugsPersonDemoVL()
        {
            // Switches the whole application into design mode; the lookup list getters in
            // BezugsPersonEditVL then return null.
            DORRIVIKApplicationSource.IsDesignMode = true;

            #region BEZPERS Beispiel 1

            // The fixed sample timestamps keep the previews identical on every run, while the
            // absence period uses DateTimeOffset.Now, so it always spans the next two days.
            BezugsPersonDefBO bpbo1 = new BezugsPersonDefBO
            {
                CreatedBy = 1,
                CreatedOn = new DateTimeOffset(2016, 01, 20, 12, 00, 03, TimeSpan.Zero),
                ModifiedBy = 1,
                ModifiedOn = new DateTimeOffset(2016, 01, 20, 12, 00, 03, TimeSpan.Zero),
                IsActive = true,
                AnredeID = 1,
                AngehorigeRolleID = 1,
                BezugID = 1,
                Name = "Muster",
                Vorname = "Hans",
                TelefonPrivat = "123456",
                TelefonDienstlich = "123456",
                Fax = "789",
                Mobiltelefon = "123456789",
                Email = "x@demo.example",
                PrimaryPerson = false,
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
                AbwBemerkung = "asdfghjkl",
            };

            // Each sample definition is wrapped in a BezugsPersonBO because BezugsPersonList holds
            // BO objects, not raw definitions.
            var bpbo2 = new BezugsPersonBO(bpbo1);

            // Only the wrapped object goes into the list; the definition bpbo1 is not kept
            // anywhere else.
            BezugsPersonList.Add(bpbo2);

            #endregion
            
            #region BEZPERS Beispiel 2

            // Unlike the other two samples, this one has PrimaryPerson set to true, so it is the
            // only primary contact in the preview.
            BezugsPersonDefBO bpbo3 = new BezugsPersonDefBO
            {
                CreatedBy = 1,
                CreatedOn = new DateTimeOffset(2016, 01, 20, 12, 00, 03, TimeSpan.Zero),
                ModifiedBy = 1,
                ModifiedOn = new DateTimeOffset(2016, 01, 20, 12, 00, 03, TimeSpan.Zero),
                IsActive = true,
                AnredeID = 1,
                AngehorigeRolleID = 1,
                BezugID = 1,
                Name = "Beispiel",
                Vorname = "Anna",
                TelefonPrivat = "123456",
                TelefonDienstlich = "123456",
                Fax = "789",
                Mobiltelefon = "123456789",
                Email = "x@demo.example",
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
                AbwBemerkung = "asdfghjkl",
            };

            // Wrapped in the same way as the first sample, so every list entry has the same type.
            var bpbo4 = new BezugsPersonBO(bpbo3);

            // Added after the first sample, so the list now holds two entries from this
            // constructor.
            BezugsPersonList.Add(bpbo4);

            #endregion

            #region PERS_ANG Beispiel

            // This sample uses the same definition type and lookup IDs as the other two; only the
            // name fields differ.
            BezugsPersonDefBO bpbo5 = new BezugsPersonDefBO
            {
                CreatedBy = 1,
                CreatedOn = new DateTimeOffset(2016, 01, 20, 12, 00, 03, TimeSpan.Zero),
                ModifiedBy = 1,
                ModifiedOn = new DateTimeOffset(2016, 01, 20, 12, 00, 03, TimeSpan.Zero),
                IsActive = true,
                AnredeID = 1,
                AngehorigeRolleID = 1,
                BezugID = 1,
                Name = "Probst",
                Vorname = "Karl",
                TelefonPrivat = "123456",
                TelefonDienstlich = "123456",
                Fax = "789",
                Mobiltelefon = "123456789",
                Email = "x@demo.example",
                PrimaryPerson = false,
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
                AbwBemerkung = "asdfghjkl",
            };

            // Same wrapping as the other two samples.
            var bpbo6 = new BezugsPersonBO(bpbo5);

            // After this, the constructor has added exactly three contacts to the list.
            BezugsPersonList.Add(bpbo6);

            #endregion

        }
    }
}
