/*
 * Fills the inherited SchmerzprotList with two fixed sample entries so the list view has data
 * without a backend. Each entry wraps a SchmerzprotDefBO dated at construction time in a
 * SchmerzprotAdapter, passes null as the second SchmerzprotBO argument, and differs only in
 * HauptschmerzenID and texts.
 */
using System;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.Backend;

namespace DORRIVIK.Shared.VL
{
   public class SchmerzprotDemoVL : SchmerzprotVL
   {
      public SchmerzprotDemoVL()
         : base()
      {
         PflegeberichtDefBO pb = new PflegeberichtDefBO();
         pb.EreignisBemerkung = "Medikation PB bemerkung";

         SchmerzprotAdapter schm;

         // Both entries get DateTimeOffset.Now, so their dates differ only by construction time.
         schm = new SchmerzprotAdapter(new SchmerzprotBO(new SchmerzprotDefBO
         {
            SchmerzprotDatum = DateTimeOffset.Now,
            HauptschmerzenID = 1,
            HauptschmerzenBemerkung = "Haupt Bemerkung",
            SchmerzenSeit = "Pain seit"
         }, null));
         SchmerzprotList.Add(schm);

         schm = new SchmerzprotAdapter(new SchmerzprotBO(new SchmerzprotDefBO
         {
            SchmerzprotDatum = DateTimeOffset.Now,
            HauptschmerzenID = 2,
            HauptschmerzenBemerkung = "Haupt Bemerkung2",
            SchmerzenSeit = "Pain seit2"
         }, null));
         SchmerzprotList.Add(schm);
      }
   }
}
