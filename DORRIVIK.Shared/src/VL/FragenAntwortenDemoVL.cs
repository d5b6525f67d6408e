/*
 * Demo view logic that switches on design mode and fills FragenList with sample question and
 * resident pairs. It then sets the ordering flags, a search text and an error message so the view
 * has content to show.
 */
using System;
using DORRIVIK.Shared;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.Backend;

namespace DORRIVIK.Shared.VL
{
	public class FragenAntwortenDemoVL : FragenAntwortenVL
	{
		public FragenAntwortenDemoVL ()
		{
			EDKMApplicationSource.IsDesignMode = true;
			// Twenty entries, with i from 0 to 19. Entry i is dated i days back and its resident
			// is named Einstein plus i, so entry 0 is today and Einstein0.
			for (int i = 0; i < 20; i++)
			{
				// Each birth date is 77 years back plus i minus 1 days, so for i = 0 it is one day
				// before that mark.
				FragenList.Add(new System.Tuple<FragenBO, BewohnerBO>(new FragenBO(
					new FragenDefBO {
						FragenDatum = DateTime.Now.AddDays(-1 * i),
						BewohnerID = 0,
						KontaktDatum = DateTime.Now.AddDays(-1 * i),
						Fragen = "How many planets does have solar system?",
						Antwort = "The Solar system consists of 9 planets.",
						ErledigtDatum = DateTimeOffset.Now,
						ErledigtMitarbeiterID = 1
					},
					null),
					new BewohnerBO(new BewohnerDefBO{
						Nachname = String.Format("Einstein{0}", i),
						Vorname = "Albert",
						Geburtsdatum = DateTime.Now.AddYears(-77).AddDays(i - 1),
						Status = 0,
						HausID = 0,
						StationID = 0,
						Zimmer = "101",
						Bett = "2",
            GesundInfo1 = "GesInfo1",
            FlagColor1 = 0xFF0000,
            GesundInfo7 = "GesInfo7",
            FlagColor7 = 0x00FF00,
            GesundInfo12 = "GesInfo12",
            FlagColor12 = 0x0000FF
          })
				));
			}

			// Only creation ordering is switched on, and the search text and error message are
			// fixed sample values.
			OrderByCreation = true;
      OrderByLastname = false;
      OrderByZimmerNr = false;
      FullTextSearch = "abc";
      ErrorMessage = "This will be replaced by error message.";
		}

	}
}
