/*
 * Maps Level5 business objects onto their serializable RR counterparts by copying fields from each
 * wrapper's BO property. GetGespracheRR reuses GetPflegeberichtRR to fill the nested report, so
 * changes to the report mapping also reach conversation results. The ResourceRepresentationBase
 * constructor first stamps the current time and a new GlobalID on each RR, and these methods then
 * overwrite those values with the stored ones.
 */
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.Backend.RR.V1_Level5;

namespace DORRIVIK.Shared.Backend.RR.V1_Level5
{
    public static class RRFactory
	{
        /// <summary>
        /// Copies the report's identity, dates, codes, remarks, measure, medication, reference and
        /// audit fields one at a time; ValidAt is never assigned, so it stays null.
        /// </summary>
        public static PflegeberichtRR GetPflegeberichtRR(PflegeberichtBO pb)
        {
            PflegeberichtRR rr = new PflegeberichtRR();
            // Replaces the GUID the constructor generated, so the RR keeps the stored record's
            // GUID instead of a new one.
            rr.GlobalID = pb.BO.GlobalID;
            rr.ID = pb.BO.ID;
            rr.ReiterTypID = pb.BO.ReiterTypID;
            rr.BewohnerID = pb.BO.BewohnerID;
            rr.EreignisDatum = pb.BO.EreignisDatum;
            rr.EreignisDatum2 = pb.BO.EreignisDatum2;
            rr.EreignisCode = pb.BO.EreignisCode;
            rr.EreignisBemerkung = pb.BO.EreignisBemerkung;
            rr.AktionCode = pb.BO.AktionCode;
            rr.AktionBemerkung = pb.BO.AktionBemerkung;
            rr.BesondCode = pb.BO.BesondCode;
            rr.BesondBemerkung = pb.BO.BesondBemerkung;
            rr.IsActive = pb.BO.IsActive;
            rr.AnordnungID = pb.BO.AnordnungID;
            rr.MassnahmenID = pb.BO.MassnahmenID;
            rr.MassnahmenBemerkung = pb.BO.MassnahmenBemerkung;
            rr.MassnahmenDauer = pb.BO.MassnahmenDauer;
            rr.MassnahmenErledigt = pb.BO.MassnahmenErledigt;
            rr.IQPMassnahmeCode = pb.BO.IQPMassnahmeCode;
            rr.IQPMassnahmeBeschreibung = pb.BO.IQPMassnahmeBeschreibung;
            rr.BedarfMedikamentID = pb.BO.MedikamentID;
            rr.MedikamentID = pb.BO.MedikamentID;
            rr.MedikamentBemerkung = pb.BO.MedikamentBemerkung;
            rr.MedikamentDauer = pb.BO.MedikamentDauer;
            rr.ReiterTypID = pb.BO.ReiterTypID;
            rr.ReferenceFrom = pb.BO.ReferenceFrom;
            rr.ReferenceGuid = pb.BO.ReferenceGuid;
            rr.IsActive = pb.BO.IsActive;
            rr.LoschBemerkung = pb.BO.LoschBemerkung;
            // Stored audit values replace the constructor's current-time defaults.
            rr.CreatedOn = pb.BO.CreatedOn;
            rr.ModifiedOn = pb.BO.ModifiedOn;
            rr.CreatedBy = pb.BO.CreatedBy;
            rr.ModifiedBy = pb.BO.ModifiedBy;
            return rr;
        }

        /// <summary>
        /// Maps a conversation wrapper to GespracheRR; the BO's ThemaID and ThemaBemerkung land in
        /// ThemeID and ThemeBemerkung.
        /// </summary>
        public static GespracheRR GetGespracheRR(GespracheBO gespr)
        {
            GespracheRR rr = new GespracheRR();
            rr.ID = gespr.BO.ID;
            rr.GlobalID = gespr.BO.GlobalID;
            rr.BewohnerID = gespr.BO.BewohnerID;
            rr.ReiterTypID = gespr.BO.ReiterTypID;
            rr.GespracheDatum = gespr.BO.GespracheDatum;
            rr.ThemeID = gespr.BO.ThemaID;
            rr.ThemeBemerkung = gespr.BO.ThemaBemerkung;
            rr.Teilnehmende = gespr.BO.Teilnehmende;
            rr.Ist = gespr.BO.Ist;
            rr.Soll = gespr.BO.Soll;
            rr.Prozedere = gespr.BO.Prozedere;
            rr.Dauer = gespr.BO.Dauer;
            rr.EinschatzungID = gespr.BO.EinschatzungID;
            rr.IsActive = gespr.BO.IsActive;
            rr.LoschBemerkung = gespr.BO.LoschBemerkung;
            // Without an attached report, the Pflegebericht property stays null rather than
            // holding an empty RR.
            if(gespr.Pflegebericht != null)
            {
                rr.Pflegebericht = GetPflegeberichtRR(gespr.Pflegebericht);
            }
            rr.CreatedOn = gespr.BO.CreatedOn;
            rr.ModifiedOn = gespr.BO.ModifiedOn;
            rr.CreatedBy = gespr.BO.CreatedBy;
            rr.ModifiedBy = gespr.BO.ModifiedBy;
            return rr;
        }
    }
}
