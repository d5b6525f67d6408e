/*
 * Builds a fixed set of five sample care entries for design-time display by filling the inherited
 * PNList in the constructor. Design mode is switched on first and the current date is set to
 * tomorrow. Each entry pairs its own PflegenachweisDefBO with one shared PflegeberichtDefBO, gets
 * its edit flags set, and is added to PNList. Once the list is full, five collection views are
 * built over that same list with filters that let every entry through, and medication display is
 * turned off last.
 */
using System;
using Zendanix.Belmerel.Shared;

namespace DORRIVIK.Shared.VL {
    public class PflegenachweisDemoVL: PflegenachweisVL {
        public PflegenachweisDemoVL() {
            // The flag is set through the type name rather than through this instance, so it is
            // seen by any other code that reads it, not just by this object.
            EDKMApplicationSource.IsDesignMode = true;

            // Takes today's local date and adds one day; run on 10 March, CurrentDate becomes 11
            // March. The sample times below are fixed in January 2016, so they never fall on
            // CurrentDate.
            CurrentDate = DateTimeOffset.Now.ExtractLocalDate().AddDays(1);

            // The variable is reused for each entry. Every assignment creates a new object, so
            // entries already added to PNList stay as they are.
            PflegenachweisBO pn1;
            // This one instance is passed to all five PflegenachweisBO constructors.
            PflegeberichtDefBO peb = new PflegeberichtDefBO() {
                EreignisBemerkung = @"Pflegenachweis PB bemerkung",
            };

            // First entry: planned 10:00 to 12:00 at offset zero, marked done on 25 January with a
            // remark.
            PflegenachweisDefBO pf1 = new PflegenachweisDefBO() {
                CreatedBy = 1,
                CreatedOn = new DateTimeOffset(2016, 01, 20, 12, 00, 03, new TimeSpan(0, 0, 0)),
                ModifiedBy = 1,
                ModifiedOn = new DateTimeOffset(2016, 01, 20, 12, 00, 03, new TimeSpan(0, 0, 0)),
                IsActive = true,
                SollVon = new DateTimeOffset(2016, 01, 20, 10, 00, 00, new TimeSpan(0, 0, 0)),
                SollBis = new DateTimeOffset(2016, 01, 20, 12, 00, 00, new TimeSpan(0, 0, 0)),
                ZeitPt = true,
                Beschreibung = @"Bew. wird fortlaufend informiert( 20 mal pro Tag):  ausserhalb jeglicher pflegerischen und betreuerischen Massnahme:
- PP stellt sich jeweils bei Bew.vor mit Namen
- PP orientiert Bew.jeweils welche Zeit es ist und worum es im Moment geht
- Wenn die Abt.verlassen wird,
erklärt PP wo es hin geht und wo man sich zur Zeit befindet.",
                Erledigt = true,
                ErledigtID = 1,
                ErledigtDatum = new DateTimeOffset(2016, 01, 25, 12, 00, 00, new TimeSpan(0, 0, 0)),
                ErledigtBemerkung = @"Done as described."
            };

            pn1 = new PflegenachweisBO(pf1, peb);
            // Both flags are false, so this entry is neither editable nor marked forbidden.
            pn1.EditEnabled = false;
            pn1.EditForbidden = false;
            PNList.Add(pn1);

            // Second entry: ZeitPt is false here, the only entry with that value. Erledigt is
            // false, but ErledigtID and ErledigtDatum are still filled in.
            PflegenachweisDefBO pf2 = new PflegenachweisDefBO() {
                CreatedBy = 1,
                CreatedOn = new DateTimeOffset(2016, 01, 20, 12, 00, 03, new TimeSpan(0, 0, 0)),
                ModifiedBy = 1,
                ModifiedOn = new DateTimeOffset(2016, 01, 20, 12, 00, 03, new TimeSpan(0, 0, 0)),
                IsActive = true,
                SollVon = new DateTimeOffset(2016, 01, 20, 13, 00, 00, new TimeSpan(0, 0, 0)),
                SollBis = new DateTimeOffset(2016, 01, 20, 15, 00, 00, new TimeSpan(0, 0, 0)),
                ZeitPt = false,
                Beschreibung = @"- Intimpflege im Bett
- Zehenzwischenräume kontrollieren, bei Bedarf waschen
- Beine eincremen im Bett
- Bew.auffordern das Gesicht zu waschen am Lavabo",
                Erledigt = false,
                ErledigtID = 1,
                ErledigtDatum = new DateTimeOffset(2016, 01, 25, 12, 10, 00, new TimeSpan(0, 0, 0))
            };

            pn1 = new PflegenachweisBO(pf2, peb);
            pn1.EditEnabled = false;
            pn1.EditForbidden = false;
            PNList.Add(pn1);
            
            // Third entry: no Erledigt fields are set, so they keep their default values.
            PflegenachweisDefBO pf3 = new PflegenachweisDefBO() {
                CreatedBy = 1,
                CreatedOn = new DateTimeOffset(2016, 01, 20, 12, 00, 03, new TimeSpan(0, 0, 0)),
                ModifiedBy = 1,
                ModifiedOn = new DateTimeOffset(2016, 01, 20, 12, 00, 03, new TimeSpan(0, 0, 0)),
                IsActive = true,
                SollVon = new DateTimeOffset(2016, 01, 20, 18, 00, 00, new TimeSpan(0, 0, 0)),
                SollBis = new DateTimeOffset(2016, 01, 20, 20, 00, 00, new TimeSpan(0, 0, 0)),
                ZeitPt = true,
                Beschreibung = @"5x tgl. mit dem Rollator. PP bleibt 1:1 dabei. Bei starken Gehblockaden->Rollstuhl."
            };

            pn1 = new PflegenachweisBO(pf3, peb);
            // This is the only entry with EditEnabled set to true.
            pn1.EditEnabled = true;
            pn1.EditForbidden = false;
            PNList.Add(pn1);

            // Same field values as the third entry. Only its EditEnabled flag differs, so the same
            // content appears once editable and once not.
            PflegenachweisDefBO pf4 = new PflegenachweisDefBO() {
                CreatedBy = 1,
                CreatedOn = new DateTimeOffset(2016, 01, 20, 12, 00, 03, new TimeSpan(0, 0, 0)),
                ModifiedBy = 1,
                ModifiedOn = new DateTimeOffset(2016, 01, 20, 12, 00, 03, new TimeSpan(0, 0, 0)),
                IsActive = true,
                SollVon = new DateTimeOffset(2016, 01, 20, 18, 00, 00, new TimeSpan(0, 0, 0)),
                SollBis = new DateTimeOffset(2016, 01, 20, 20, 00, 00, new TimeSpan(0, 0, 0)),
                ZeitPt = true,
                Beschreibung = @"5x tgl. mit dem Rollator. PP bleibt 1:1 dabei. Bei starken Gehblockaden->Rollstuhl."
            };

            pn1 = new PflegenachweisBO(pf4, peb);
            pn1.EditEnabled = false;
            pn1.EditForbidden = false;
            PNList.Add(pn1);

            // Differs from the previous two entries only in the count in Beschreibung.
            PflegenachweisDefBO pf5 = new PflegenachweisDefBO() {
                CreatedBy = 1,
                CreatedOn = new DateTimeOffset(2016, 01, 20, 12, 00, 03, new TimeSpan(0, 0, 0)),
                ModifiedBy = 1,
                ModifiedOn = new DateTimeOffset(2016, 01, 20, 12, 00, 03, new TimeSpan(0, 0, 0)),
                IsActive = true,
                SollVon = new DateTimeOffset(2016, 01, 20, 18, 00, 00, new TimeSpan(0, 0, 0)),
                SollBis = new DateTimeOffset(2016, 01, 20, 20, 00, 00, new TimeSpan(0, 0, 0)),
                ZeitPt = true,
                Beschreibung = @"1x tgl. mit dem Rollator. PP bleibt 1:1 dabei. Bei starken Gehblockaden->Rollstuhl."
            };

            pn1 = new PflegenachweisBO(pf5, peb);
            pn1.EditEnabled = false;
            // This is the only entry with EditForbidden set to true.
            pn1.EditForbidden = true;
            PNList.Add(pn1);
            
            // All five views wrap the same PNList with a predicate that always returns true, so
            // each view includes every entry added above.
            _PN_PLPlus_List = new CollectionView<PflegenachweisBO>(PNList, x => true);
            _PN_PL_List = new CollectionView<PflegenachweisBO>(PNList, x => true);
            _PN_MED_List = new CollectionView<PflegenachweisBO>(PNList, x => true);
            _PN_INJ_List = new CollectionView<PflegenachweisBO>(PNList, x => true);
            _PN_VERORD_List = new CollectionView<PflegenachweisBO>(PNList, x => true);

            // Turned off after the lists are built, as the last step of the constructor.
            MedikationOn = false;
        }
    }
}
