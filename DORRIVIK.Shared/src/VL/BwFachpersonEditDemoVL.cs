/*
 * Demo subclass whose constructor, after the base constructor, builds one BwFachpersonDefBO and
 * sets it as CurrentBWFP, so the view starts with this record already present. The record is
 * active, uses id 1 for the creator, modifier, BewohnerID, FachPersonID and FachpBezugID, has all
 * four Info flags set and carries a fixed remark.
 */
using Zendanix.Belmerel.Shared;
using System;
using DORRIVIK.Shared;
using DORRIVIK.Shared.Backend;

namespace DORRIVIK.Shared.VL
{
    public class BwFachpersonEditDemoVL : BwFachpersonEditVL
    {
        public BwFachpersonEditDemoVL()
            : base()
        {
            BwFachpersonDefBO fp = new BwFachpersonDefBO();
            fp.CreatedBy = 1;
            // Creation and modification stamps are identical and use a zero offset.
            fp.CreatedOn = new DateTimeOffset(2016, 1, 20, 12, 0, 3, TimeSpan.Zero);
            fp.ModifiedBy = 1;
            fp.ModifiedOn = new DateTimeOffset(2016, 1, 20, 12, 0, 3, TimeSpan.Zero);
            fp.IsActive = true;
            fp.BewohnerID = 1;
            fp.FachPersonID = 1;
            fp.FachpBezugID = 1;
            fp.InfoSterbenTag = true;
            fp.InfoSterbenNacht = true;
            fp.InfoVerschlechtTag = true;
            fp.InfoVerschlechtNacht = true;
            fp.Bemerkung = "Bemerkung";
            CurrentBWFP = new BwFachpersonBO(fp);
        }

    }
}
