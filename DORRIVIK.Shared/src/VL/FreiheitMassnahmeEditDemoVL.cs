/*
 * The constructor fills CurrentFM with fixed sample values: a PflegeberichtDefBO with one remark,
 * a FreiheitMassnahmeDefBO with every field set, and two detail entries. It runs after the
 * FreiheitMassnahmeEditVL base constructor, so the sample replaces whatever CurrentFM held at that
 * point.
 */
using System;
using Zendanix.Belmerel.Shared;

namespace DORRIVIK.Shared.VL
    {
    public class FreiheitMassnahmeEditDemoVL : FreiheitMassnahmeEditVL
        {

        public FreiheitMassnahmeEditDemoVL()
            {

            // Only EreignisBemerkung is set on the Pflegebericht definition; every other field
            // keeps its default.
            PflegeberichtDefBO pbdef = new PflegeberichtDefBO { EreignisBemerkung="FreiheitMassnahme PB bemerkung" };

            // All IDs are small numbers and all texts are short codes. Fields ending in "IDs" take
            // comma-separated strings such as "1,2". Bis lies twelve seconds after Von, and all
            // six Unterschrift slots are filled with IDs 1 to 6.
            FreiheitMassnahmeDefBO fmdef = new FreiheitMassnahmeDefBO
                {
                CreatedBy=1,
                CreatedOn=new DateTimeOffset(2016, 1, 20, 12, 0, 3, 0,TimeSpan.Zero),
                ModifiedBy=1,
                ModifiedOn=new DateTimeOffset(2016, 1, 20, 12, 0, 3, 0, TimeSpan.Zero),
                IsActive=true,
                Nr=1,
                Von=new DateTimeOffset(2016, 1, 20, 12, 0, 3, 0, TimeSpan.Zero),
                Bis=new DateTimeOffset(2016, 1, 20, 12, 0, 15, 0, TimeSpan.Zero),
                UberprufungDatum=new DateTimeOffset(2016, 1, 20, 12, 0, 15, 0, TimeSpan.Zero),
                EinschrGrundID=1,
                EinschrGrundBemerkung="GB",
                EinschrArtID=1,
                EinschrArtBemerkung="AB",
                EinschrEinwillID=1,
                EinschrEinwillBemerkung="EB",
                EinschrEinwillOrtID=1,
                EinschrEinwillOrtBemerkung="EOB",
                VerhaltenIDs="1,2",
                VerhaltenBemerkung="VB",
                UrsacheIDs="1,2",
                UrsacheBemerkung="UB",
                AlternativeIDs="1,2",
                AlternativeBemerkung="AB",
                BeglMassnahmeIDs="1,2",
                BeglMassnahmeBemerkung="BMM",
                EinschrUnterschrift1ID=1,
                EinschrUnterschrift1Name="U1",
                EinschrUnterschrift2ID=2,
                EinschrUnterschrift2Name="U2",
                EinschrUnterschrift3ID=3,
                EinschrUnterschrift3Name="U3",
                EinschrUnterschrift4ID=4,
                EinschrUnterschrift4Name="U4",
                EinschrUnterschrift5ID=5,
                EinschrUnterschrift5Name="U5",
                EinschrUnterschrift6ID=6,
                EinschrUnterschrift6Name="U6"

                };

            // Fill with Details
            var fmddefs = new FreiheitMassnahmeDetailDefBO[] { 
                new FreiheitMassnahmeDetailDefBO { UberprufungDatum=new DateTimeOffset(2016,1,20,12,0,3,0, TimeSpan.Zero)
                , NachsteUberprufungDatum=new DateTimeOffset(2016, 1, 20, 12, 0, 3, 0, TimeSpan.Zero)
                , BeteiligtePersonen="P1, P2"
                , WasGepruft="Etwas important"
                , Entscheidung="DO IT"
                }
            , new FreiheitMassnahmeDetailDefBO { UberprufungDatum=new DateTimeOffset(2016, 1, 21, 12, 0, 3, 0, TimeSpan.Zero)
                , NachsteUberprufungDatum=new DateTimeOffset(2016, 1, 21, 12, 0, 3, 0, TimeSpan.Zero)
                , BeteiligtePersonen="P1, P2, P3"
                , WasGepruft="Etwas even more important"
                , Entscheidung="DO IT"
                }
            };
            // Combines the Massnahme definition, the two detail definitions and the Pflegebericht
            // definition into the one object that the edit view works on.
            CurrentFM = new FreiheitMassnahmeBO(fmdef, fmddefs, pbdef);
            }

        }
    }
