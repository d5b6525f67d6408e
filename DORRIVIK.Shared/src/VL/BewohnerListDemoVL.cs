/*
 * Builds a design-time copy of the resident list. It sets the application into design mode, fills
 * the list with twenty sample residents and one status entry, and sets filter, sort and error text
 * so a designer has content to show.
 */
using System;
using Zendanix.Belmerel.Shared;

namespace DORRIVIK.Shared.VL
{
    public class BewohnerListDemoVL : BewohnerListVL
    {

        public BewohnerListDemoVL()
            : base()
        {
            EDKMApplicationSource.IsDesignMode = true;

            OnlyRecent = false;

            // Each sample gets a numbered surname. Its birth date is 77 years back, shifted by i-1
            // days, so i=0 lies one day earlier than that point.
            for (int i = 0; i < 20; i++)
            {
                BewohnerList.Add(new BewohnerBO(new BewohnerDefBO() { Nachname = string.Format("Einstein{0}", i), Vorname = "Albert", Geburtsdatum = DateTime.Now.AddYears(-77).AddDays(i - 1),
                                                                        Status = 0, HausID = 0, StationID = 0, Zimmer = "101", Bett = "2", GesundInfo1 = "GesInfo1",FlagColor1 = 0xFF0000,
                                                                        GesundInfo7 = "GesInfo7", FlagColor7 = 0x00FF00, GesundInfo12 = "GesInfo12",FlagColor12 = 0x0000FF,
                                                                        GesundInfo6 = "GesInfo6", FlagColor6 = 0x0000FF, GesundInfo8 = "GesInfo8", FlagColor8 = 0x0000FF, GesundInfo10 = "GesInfo10", FlagColor10 = 0xFF0000,
                                                                        GesundInfo11 = "GesInfo11",FlagColor11 = 0x0000FF}));

            }


            BewohnerStatusList.Add(new LookUpItemBO(new LookUpItemDefBO() { KurzBezeichnung = "Anw", Bezeichnung = "Anwesend", ID = 0 }));

            // Selecting the first status cannot fail here, since one entry was just added; any
            // exception from the property setter is swallowed.
            try
            {
                CurrentBewohnerStatus = BewohnerStatusList[0];
            }
            catch
            {
                ;
            }
            OrderByLastname = true;
            OrderByZimmerNr = false;

            FullTextSearch = "abc";
            ErrorMessage = "This will be replaced by error message.";

        }

    }

}
