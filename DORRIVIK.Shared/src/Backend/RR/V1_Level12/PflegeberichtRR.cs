/*
 * Defines the level-12 care-report contract and a static factory that turns business objects into
 * contracts. Each factory method reads each value it copies from the BO member of its argument and
 * writes it into a fresh contract in a single object initializer. Nothing is shared between calls,
 * and the result depends only on that BO. GetPflegeberichtRR fills the contract declared here, and
 * GetComburTestRR does the same for a test record that holds one text value and one ID per
 * reading.
 */
using System;
using System.Runtime.Serialization;

namespace DORRIVIK.Shared.Backend.RR.V1_Level12
{
	/// <summary>
	/// Contract for one care-report entry. It is also nested inside other contracts as their
	/// Pflegebericht.
	/// </summary>
	[DataContract]
	public class PflegeberichtRR : ResourceRepresentationBase
	{
		/// <summary>
		/// The factory below copies this from the BO's ID, and it sets GlobalID, a base-class
		/// member, alongside it.
		/// </summary>
		[DataMember]public int ID {get;set;}
		/// <summary>
		/// This is a non-nullable int, so a contract whose BewohnerID was never assigned is sent as
		/// 0 rather than null.
		/// </summary>
		[DataMember]public int BewohnerID {get;set;}
		[DataMember]public DateTimeOffset EreignisDatum {get;set;}
		/// <summary>
		/// Codes and their Bemerkung texts come in pairs: Ereignis, Aktion and Besond. A code may
		/// be null while its text is set, and the factory copies both without checking one against
		/// the other.
		/// </summary>
		[DataMember]public int? EreignisCode {get;set;}
		[DataMember]public string EreignisBemerkung {get;set;}
		[DataMember]public int? AktionCode {get;set;}
		[DataMember]public string AktionBemerkung {get;set;}
		[DataMember]public int? BesondCode {get;set;}
		[DataMember]public string BesondBemerkung {get;set;}
		/// <summary>
		/// This is copied straight from the BO. Nothing in this file filters out inactive entries,
		/// so they still reach the receiver, with false here.
		/// </summary>
		[DataMember]public bool IsActive {get;set;}
		[DataMember]public string LoschBemerkung {get;set;}
		/// <summary>
		/// GetPflegeberichtRR fills this from the BO's MedikamentID, so in a contract built there
		/// it holds the same value as MedikamentID.
		/// </summary>
		[DataMember]public int? BedarfMedikamentID {get;set;}
		[DataMember]public int? AnordnungID {get;set;}
		[DataMember]public int? MassnahmenID {get;set;}
		[DataMember]public string MassnahmenBemerkung {get;set;}
		/// <summary>
		/// A decimal? keeps fractional values exactly, and a null stays distinct from 0.
		/// </summary>
		[DataMember]public decimal? MassnahmenDauer {get;set;}
		/// <summary>
		/// This is an int? rather than a bool, so it can carry values other than 0 and 1 as well as
		/// a null state.
		/// </summary>
		[DataMember]public int? MassnahmenErledigt {get;set;}
		[DataMember]public int? IQPMassnahmeCode {get;set;}
		[DataMember]public string IQPMassnahmeBeschreibung {get;set;}
		[DataMember]public int? MedikamentID {get;set;}
		[DataMember]public string MedikamentBemerkung {get;set;}
		[DataMember]public decimal? MedikamentDauer {get;set;}
		[DataMember]public Guid? ReiterTypID {get;set;}
		/// <summary>
		/// Unlike EreignisDatum, this is nullable, so an entry can carry only a start time; the
		/// factory copies it as is.
		/// </summary>
		[DataMember]public DateTimeOffset? EreignisDatum2 {get;set;}
		[DataMember]public string ReferenceFrom {get;set;}
		/// <summary>
		/// This is paired with ReferenceFrom. The factory copies both unchanged, and either may be
		/// null without the other.
		/// </summary>
		[DataMember]public Guid? ReferenceGuid {get;set;}
	}
	/// <summary>
	/// Maps business objects to contracts by plain field copy. A null argument, or a null BO on it,
	/// throws NullReferenceException.
	/// </summary>
	public static class RRFactory
	{
		/// <summary>
		/// GlobalID and the Created and Modified fields are base-class members. They are copied
		/// here so the contract keeps the object's identity and audit data.
		/// </summary>
		public static PflegeberichtRR GetPflegeberichtRR(PflegeberichtBO pb)
		{
			// Only members named in this initializer are filled; any contract property not listed
			// keeps its default.
			return new PflegeberichtRR()
			{
				GlobalID = pb.BO.GlobalID,
				ID = pb.BO.ID,
				ReiterTypID = pb.BO.ReiterTypID,
				BewohnerID = pb.BO.BewohnerID,
				EreignisDatum = pb.BO.EreignisDatum,
				EreignisDatum2 = pb.BO.EreignisDatum2,
				EreignisCode = pb.BO.EreignisCode,
				EreignisBemerkung = pb.BO.EreignisBemerkung,
				AktionCode = pb.BO.AktionCode,
				AktionBemerkung = pb.BO.AktionBemerkung,
				BesondCode = pb.BO.BesondCode,
				BesondBemerkung = pb.BO.BesondBemerkung,
				IsActive = pb.BO.IsActive,
				AnordnungID = pb.BO.AnordnungID,
				MassnahmenID = pb.BO.MassnahmenID,
				MassnahmenBemerkung = pb.BO.MassnahmenBemerkung,
				MassnahmenDauer = pb.BO.MassnahmenDauer,
				MassnahmenErledigt = pb.BO.MassnahmenErledigt,
				IQPMassnahmeCode = pb.BO.IQPMassnahmeCode,
				IQPMassnahmeBeschreibung = pb.BO.IQPMassnahmeBeschreibung,
				BedarfMedikamentID = pb.BO.MedikamentID,
				MedikamentID = pb.BO.MedikamentID,
				MedikamentBemerkung = pb.BO.MedikamentBemerkung,
				MedikamentDauer = pb.BO.MedikamentDauer,
				ReferenceFrom = pb.BO.ReferenceFrom,
				ReferenceGuid = pb.BO.ReferenceGuid,
				LoschBemerkung = pb.BO.LoschBemerkung,
				CreatedOn = pb.BO.CreatedOn,
				ModifiedOn = pb.BO.ModifiedOn,
				CreatedBy = pb.BO.CreatedBy,
				ModifiedBy = pb.BO.ModifiedBy,
            };
		}
        /// <summary>
        /// Copies every text reading and its ID. The two are passed through unchecked.
        /// </summary>
        public static ComburTestRR GetComburTestRR(ComburTestBO comburtest)
        {
            // The audit fields are copied from the BO in this same initializer, so the contract
            // carries the stored creation and modification data. Any ComburTestRR member not named
            // here keeps its default.
            return new ComburTestRR()
            {
                ID = comburtest.BO.ID,
                GlobalID = comburtest.BO.GlobalID,
                ReiterTypID = comburtest.BO.ReiterTypID,
                BewohnerID = comburtest.BO.BewohnerID,
                ComburTestDatum = comburtest.BO.ComburTestDatum,
                MitarbeiterID = comburtest.BO.MitarbeiterID,
                FachPersonID = comburtest.BO.FachPersonID,
                Lc = comburtest.BO.Lc,
                Nitrit = comburtest.BO.Nitrit,
                PH= comburtest.BO.PH,
                Eiweiss= comburtest.BO.Eiweiss,
                Glucose= comburtest.BO.Glucose,
                Keton= comburtest.BO.Keton,
                Urobilinogen= comburtest.BO.Urobilinogen,
                Bilirubin= comburtest.BO.Bilirubin,
                Blut= comburtest.BO.Blut,
                Haemoglobin= comburtest.BO.Haemoglobin,
                LcID= comburtest.BO.LcID,
                NitritID= comburtest.BO.NitritID,
                PHID= comburtest.BO.PHID,
                EiweissID= comburtest.BO.EiweissID,
                GlucoseID= comburtest.BO.GlucoseID,
                KetonID= comburtest.BO.KetonID,
                UrobilinogenID= comburtest.BO.UrobilinogenID,
                BilirubinID= comburtest.BO.BilirubinID,
                BlutID= comburtest.BO.BlutID,
                HaemoglobinID= comburtest.BO.HaemoglobinID,
                UrinTypID = comburtest.BO.UrinTypID,
                Bemerkung = comburtest.BO.Bemerkung,
                IsActive = comburtest.BO.IsActive,
                LoschBemerkung = comburtest.BO.LoschBemerkung,
                CreatedOn = comburtest.BO.CreatedOn,
                ModifiedOn = comburtest.BO.ModifiedOn,
                CreatedBy = comburtest.BO.CreatedBy,
                ModifiedBy = comburtest.BO.ModifiedBy,
            };
        }
    }
}
