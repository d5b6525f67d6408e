/*
 * Converts a PflegeberichtBO wrapper into the Level6 PflegeberichtRR by copying each field from
 * the wrapper's BO one at a time. The result keeps the BO's GlobalID and audit values instead of
 * the fresh GUID and current timestamps that the base constructor assigns.
 */
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.Backend.RR.V1_Level6;

namespace DORRIVIK.Shared.Backend.RR.V1_Level6

{
    public static class RRFactory
	{
        /// <summary>
        /// A null pb throws NullReferenceException on the first field read; ValidAt is never
        /// assigned, so it stays null.
        /// </summary>
        public static PflegeberichtRR GetPflegeberichtRR(PflegeberichtBO pb)
        {
            PflegeberichtRR rr = new PflegeberichtRR();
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
            // The Level6 contract has no BedarfMedikamentID, so only MedikamentID is copied.
            rr.MedikamentID = pb.BO.MedikamentID;
            rr.MedikamentBemerkung = pb.BO.MedikamentBemerkung;
            rr.MedikamentDauer = pb.BO.MedikamentDauer;
            rr.ReiterTypID = pb.BO.ReiterTypID;
            rr.ReferenceFrom = pb.BO.ReferenceFrom;
            rr.ReferenceGuid = pb.BO.ReferenceGuid;
            rr.IsActive = pb.BO.IsActive;
            rr.LoschBemerkung = pb.BO.LoschBemerkung;
            rr.CreatedOn = pb.BO.CreatedOn;
            rr.ModifiedOn = pb.BO.ModifiedOn;
            rr.CreatedBy = pb.BO.CreatedBy;
            rr.ModifiedBy = pb.BO.ModifiedBy;
            return rr;
        }

	}
}
