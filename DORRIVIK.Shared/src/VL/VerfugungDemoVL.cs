/*
 * Fills the inherited VerfugungList with two active VerfugungBO entries and ExtDokumentList with
 * one active ExtDokumentBO named "Dokument 1". Each entry is built from a definition object with
 * fixed audit fields, so a view bound to VerfugungVL shows sample rows; this constructor makes no
 * backend calls of its own.
 */
using System;

using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.Backend;

namespace DORRIVIK.Shared.VL
{
    public class VerfugungDemoVL : VerfugungVL
    {
        public VerfugungDemoVL()
        {
            var d1 = new VerfugungDefBO()
            {
                CreatedBy = 1, CreatedOn = new DateTimeOffset(2016,01,21, 12,00,03,TimeSpan.Zero), ModifiedBy = 1,
                ModifiedOn = new DateTimeOffset(2016, 01, 21, 12, 00, 03, TimeSpan.Zero), IsActive = true
            };

            var v1 = new VerfugungBO(d1);

            VerfugungList.Add(v1);
            var d2 = new VerfugungDefBO()
            {
                CreatedBy = 1,
                CreatedOn = new DateTimeOffset(2016, 01, 22, 12, 00, 03, TimeSpan.Zero),
                ModifiedBy = 1,
                ModifiedOn = new DateTimeOffset(2016, 01, 22, 12, 00, 03, TimeSpan.Zero),
                IsActive = true
            };

            // Reassigning v1 leaves the first VerfugungBO in the list unchanged, because the list
            // holds its own reference to it.
            v1 = new VerfugungBO(d2);

            VerfugungList.Add(v1);

            var d3 = new ExtDokumentDefBO()
            {
                CreatedBy = 1,
                CreatedOn = new DateTimeOffset(2016, 01, 22, 12, 00, 03, TimeSpan.Zero),
                ModifiedBy = 1,
                ModifiedOn = new DateTimeOffset(2016, 01, 22, 12, 00, 03, TimeSpan.Zero),
                IsActive = true,
                DokumentName = "Dokument 1",
                DokumentDatum = new DateTimeOffset(2016, 01, 22, 12, 00, 03, TimeSpan.Zero)
            };

            var d = new ExtDokumentBO(d3);

            ExtDokumentList.Add(d);
        }
    }
}
