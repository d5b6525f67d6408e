#if DEBUG
using System;
using System.Collections.Generic;
using DORRIVIK.Shared.Backend;

namespace DORRIVIK.Shared.VL {
    public class InjektionEditDemoVL : InjektionEditVL {

        public InjektionEditDemoVL() {

            decimal dec1 = 1;
            decimal dec2 = 2;

            DORRIVIKApplicationSource.IsDesignMode = true;
            CurrentINJ = new InjektionBO(
                new InjektionDefBO {
                    CreatedBy = 1,
                    CreatedOn = DateTime.Now,
                    ModifiedBy = 1,
                    ModifiedOn = DateTime.Now,
                    //
                    InjektionDatum = new DateTimeOffset(2015,12,31,10,40,33,TimeSpan.Zero),
                    MedikamentID = 1,
                    MedikamentBemerkung = "Medikamentbemerkung",
                    FachPersonID = 1,
                    FachPersonBemerkung = "Fachpersonbemerkung",
                    Von = DateTime.Now,
                    Bis = DateTime.Now.AddDays(10),
                    AufDauer = true,
                    Dauer = 10,
                    DauerBemerkung = "Dauerbemerkung",
                    ApplikationID = 1,
                    ApplikationArtID = 1,
                    PlaningType = (int)PlaningTypeEnum.Tabelle,
                    BedarfMenge = dec1,
                    BedarfMaxMenge = dec2,
                    BedarfBemerkung = "Bedarfbemerkung",
                    Intervall = 3,
                    IntervallEinheitID = 1,
                    IntervallSchichtID = 1,
                    IntervallVon = new TimeSpan(8,0,0),
                    IntervallBis = new TimeSpan(10,0,0),
                    IntervallMenge = dec1,
                    IntervallZeitPunkt = true,
                    TabelleMo = true,
                    TabelleDi = false,
                    TabelleMi = true,
                    TabelleDo = false,
                    TabelleFr = true,
                    TabelleSa = false,
                    TabelleSo = true,
                    Rejected = true,
                },
                new List<InjektionTimeEntryDefBO> {
                    new InjektionTimeEntryDefBO {
                        SchichtID = 1,
                        Von = new TimeSpan(8,0,0),
                        Bis = new TimeSpan(10,0,0),
                        Menge = 1.5M,
                        ZeitPunkt = true
                    },
                    new InjektionTimeEntryDefBO {
                        SchichtID = 2,
                        Von = new TimeSpan(10,0,0),
                        Bis = new TimeSpan(12,0,0),
                        Menge = 0,
                        ZeitPunkt = false
                    },
                    new InjektionTimeEntryDefBO {
                        SchichtID = 3,
                        Von = new TimeSpan(12,0,0),
                        Bis = new TimeSpan(16,0,0),
                        Menge = 2.3M,
                        ZeitPunkt = true
                    },
                },
                new List<InjektionCustomEntryDefBO> {
                    new InjektionCustomEntryDefBO() {
                        SchichtID = 1,
                        Von = new DateTimeOffset(2016,1,9,8,0,0,TimeSpan.Zero),
                        Bis = new DateTimeOffset(2016,1,9,10,0,0,TimeSpan.Zero),
                        Menge = 1.5M
                    },
                    new InjektionCustomEntryDefBO() {
                        SchichtID = 2,
                        Von = new DateTimeOffset(2016,1,9,12,0,0,TimeSpan.Zero),
                        Bis = new DateTimeOffset(2016,1,9,14,0,0,TimeSpan.Zero),
                        Menge = 2.0M
                    },
                    new InjektionCustomEntryDefBO() {
                        SchichtID = 3,
                        Von = new DateTimeOffset(2016,1,9,16,0,0,TimeSpan.Zero),
                        Bis = new DateTimeOffset(2016,1,9,18,0,0,TimeSpan.Zero),
                        Menge = 0.5M
                    },
                    new InjektionCustomEntryDefBO() {
                        SchichtID = 1,
                        Von = new DateTimeOffset(2016,1,10,8,0,0,TimeSpan.Zero),
                        Bis = new DateTimeOffset(2016,1,10,10,0,0,TimeSpan.Zero),
                        Menge = 1.5M
                    },
                    new InjektionCustomEntryDefBO() {
                        SchichtID = 2,
                        Von = new DateTimeOffset(2016,1,10,12,0,0,TimeSpan.Zero),
                        Bis = new DateTimeOffset(2016,1,10,14,0,0,TimeSpan.Zero),
                        Menge = 2.0M
                    },
                    new InjektionCustomEntryDefBO() {
                        SchichtID = 3,
                        Von = new DateTimeOffset(2016,1,10,16,0,0,TimeSpan.Zero),
                        Bis = new DateTimeOffset(2016,1,10,18,0,0,TimeSpan.Zero),
                        Menge = 0.5M
                    },
                    new InjektionCustomEntryDefBO() {
                        SchichtID = 1,
                        Von = new DateTimeOffset(2016,1,11,8,0,0,TimeSpan.Zero),
                        Bis = new DateTimeOffset(2016,1,10,10,0,0,TimeSpan.Zero),
                        Menge = 1.5M
                    },
                    new InjektionCustomEntryDefBO() {
                        SchichtID = 2,
                        Von = new DateTimeOffset(2016,1,11,12,0,0,TimeSpan.Zero),
                        Bis = new DateTimeOffset(2016,1,10,14,0,0,TimeSpan.Zero),
                        Menge = 0.0M
                    },
                    new InjektionCustomEntryDefBO() {
                        SchichtID = 3,
                        Von = new DateTimeOffset(2016,1,11,16,0,0,TimeSpan.Zero),
                        Bis = new DateTimeOffset(2016,1,10,18,0,0,TimeSpan.Zero),
                        Menge = 0.5M
                    },
                    new InjektionCustomEntryDefBO() {
                        SchichtID = 1,
                        Von = new DateTimeOffset(2016,1,12,8,0,0,TimeSpan.Zero),
                        Bis = new DateTimeOffset(2016,1,10,10,0,0,TimeSpan.Zero),
                        Menge = 1.5M
                    },
                    new InjektionCustomEntryDefBO() {
                        SchichtID = 2,
                        Von = new DateTimeOffset(2016,1,12,12,0,0,TimeSpan.Zero),
                        Bis = new DateTimeOffset(2016,1,10,14,0,0,TimeSpan.Zero),
                        Menge = 2.0M
                    },
                    new InjektionCustomEntryDefBO() {
                        SchichtID = 3,
                        Von = new DateTimeOffset(2016,1,12,16,0,0,TimeSpan.Zero),
                        Bis = new DateTimeOffset(2016,1,10,18,0,0,TimeSpan.Zero),
                        Menge = 1.0M
                    },
                    new InjektionCustomEntryDefBO() {
                        SchichtID = 1,
                        Von = new DateTimeOffset(2016,1,13,8,0,0,TimeSpan.Zero),
                        Bis = new DateTimeOffset(2016,1,13,10,0,0,TimeSpan.Zero),
                        Menge = 1.5M
                    },
                    new InjektionCustomEntryDefBO() {
                        SchichtID = 2,
                        Von = new DateTimeOffset(2016,1,13,12,0,0,TimeSpan.Zero),
                        Bis = new DateTimeOffset(2016,1,13,14,0,0,TimeSpan.Zero),
                        Menge = 2.0M
                    },
                    new InjektionCustomEntryDefBO() {
                        SchichtID = 3,
                        Von = new DateTimeOffset(2016,1,13,16,0,0,TimeSpan.Zero),
                        Bis = new DateTimeOffset(2016,1,13,18,0,0,TimeSpan.Zero),
                        Menge = 0.0M
                    },
                }
            );
        }
    }
}
#endif
