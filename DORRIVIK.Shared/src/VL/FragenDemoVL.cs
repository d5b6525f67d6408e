/*
 * Fills the question list it inherits with two sample questions when it is built. The first is
 * answered, with contact and completion times set to now and completing staff ID 1. The second is
 * open and has only a contact time and its question text.
 */
using System;

using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.Backend;
using DORRIVIK.Shared.WebQueue;

namespace DORRIVIK.Shared.VL
{
    public class FragenDemoVL : FragenVL
    {
        public FragenDemoVL()
            : base()
        {
            {
                var data = new PflegeberichtDefBO();
                data.EreignisBemerkung = "Medikation PB bemerkung";
            }

            {
                var data = new FragenBO(new FragenDefBO() { KontaktDatum=DateTimeOffset.Now,Fragen = "How many planets does have solar system?", Antwort = "The Solar system consists of 9 planets.", ErledigtDatum = DateTimeOffset.Now, ErledigtMitarbeiterID=1 }, null);
                FragenList.Add(data);
            }
            {
                var data = new FragenBO(new FragenDefBO() { KontaktDatum = DateTimeOffset.Now, Fragen = "How many years does the Earth exist?" }, null);
                FragenList.Add(data);
            }


        }
    }
}
