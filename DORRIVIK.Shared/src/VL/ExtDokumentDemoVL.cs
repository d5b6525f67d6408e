/*
 * Builds a fixed sample list: the constructor fills a definition object with constant creator and
 * modifier IDs, timestamps and the name "Dokument 1", wraps it in an ExtDokumentBO and adds it to
 * the inherited ExtDokumentList, so the list starts with exactly one entry.
 */
using Zendanix.Belmerel.Shared;
using System;

namespace DORRIVIK.Shared.VL
{
    //----------------------------------------------------------------------
    [Serializable]
    public class ExtDokumentDemoVL : ExtDokumentVL
    {
        //----------------------------------------------------------------------
        public ExtDokumentDemoVL() : base()
        {
            var vBO = new ExtDokumentDefBO()
            {
                CreatedBy = 1,
                CreatedOn = new DateTimeOffset(2016, 1, 22, 12, 0, 3, TimeSpan.Zero),
                ModifiedBy = 1,
                ModifiedOn = new DateTimeOffset(2016, 1, 22, 12, 0, 3, TimeSpan.Zero),
                IsActive = true,
                DokumentName = "Dokument 1",
                DokumentDatum = new DateTimeOffset(2016, 1, 22, 12, 0, 3, TimeSpan.Zero)
            };
            ExtDokumentBO Demo_EXDOC = new ExtDokumentBO(vBO);
            ExtDokumentList.Add(Demo_EXDOC);

        }
    }
}
