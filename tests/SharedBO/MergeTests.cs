/*
 * Checks how business objects take over their RR records. MandantDefBO copies its record's fields
 * and throws NotSupportedException for a foreign record type. LeiKatDefBO reads each level's
 * mandant field and its catalogue type given as text. HausDefBO's Copy keeps identity, and its
 * Merge keeps the server's positive ID.
 */
using System;
using DORRIVIK.Shared;
using Xunit;
using L1 = DORRIVIK.Shared.Backend.RR.V1_Level1;
using L2 = DORRIVIK.Shared.Backend.RR.V1_Level2;
using L11 = DORRIVIK.Shared.Backend.RR.V1_Level11;

namespace DORRIVIK.Tests.SharedBO
{
    public class MergeTests
    {
        [Fact]
        public void MandantMergesFromItsRecordAndRefusesOthers()
        {
            var rr = new L1.MandantRR { ID = 4, MandID = "M1", Name = "Heim", PN_Med = true, IsActive = true, ValidAt = DateTimeOffset.Now.AddDays(-1) };
            var def = new MandantDefBO(rr);
            // Every field is compared in one tuple, GlobalID and ValidAt included, so a field left
            // out of the copy fails here.
            Assert.Equal((4, "M1", "Heim", true, true, rr.GlobalID, rr.ValidAt.Value), (def.ID, def.MandID, def.Name, def.PN_Med, def.IsActive, def.GlobalID, def.ValidAt));
            // A MandantDefBO accepts only a Mandant record; a Haus record is refused with
            // NotSupportedException.
            Assert.Throws<NotSupportedException>(() => def.Merge(new L1.HausRR()));
        }

        /// <summary>
        /// Level 1 has one MandID, later levels a MandIDs list; the catalogue type comes as text.
        /// </summary>
        [Theory]
        [InlineData("2", LeistungTypEnum.Massnahme)]
        [InlineData("Material", LeistungTypEnum.Material)]
        [InlineData("X", null)]
        public void LeiKatMergesEachLevel(string typ, LeistungTypEnum? expected)
        {
            // The type text may be a number ("2") or a name ("Material"). Text that matches
            // neither ("X") yields a null Typ.
            var l1 = new LeiKatDefBO(new L1.LeiKatRR { ID = 1, MandID = "M1", Typ = typ, Bezeichnung = "A" });
            Assert.Equal(("M1", expected, "A"), (l1.MandIDs, l1.Typ, l1.Bezeichnung));
            // MandIDs is taken as given, leading comma included, and the level-11 fields are
            // copied as well.
            var l11 = new LeiKatDefBO(new L11.LeiKatRR { ID = 1, MandIDs = ",M2", Typ = typ, LeistungsKategorieID = 7, LNErfassungsTyp = "ANZ" });
            Assert.Equal((",M2", expected, 7, "ANZ"), (l11.MandIDs, l11.Typ, l11.LeistungsKategorieID, l11.LNErfassungsTyp));
        }

        /// <summary>
        /// A local entry (negative ID) merged over a stored one keeps the server's positive ID.
        /// </summary>
        [Fact]
        public void MergeKeepsPositiveIDAndCopyKeepsIdentity()
        {
            var stored = new HausDefBO(new L2.HausRR { ID = 8, Name = "Haus A", MandID = "M1", IsActive = true });
            var local = stored.Copy();
            Assert.Equal((8, stored.GlobalID, "Haus A"), (local.ID, local.GlobalID, local.Name));
            local.ID = -1;
            local.Name = "Haus B";
            Assert.Equal("Haus A", stored.Name);

            // The merged-in entry has ID -1. The stored object keeps 8 but takes the new name.
            stored.Merge(local);
            Assert.Equal((8, "Haus B"), (stored.ID, stored.Name));
        }
    }
}
