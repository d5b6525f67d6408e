/*
 * Bundles one resident's records into a single data contract: BewohnerID and the Bewohner object
 * lead, followed by one list per record type, a single VitalwerteOptions object and a
 * PerformanceInfo string. Every member carries [DataMember], so a data contract serializer writes
 * and reads the whole set in one pass. A property added without that attribute is left out of the
 * wire form. The class holds no logic, so filling it and keeping its parts consistent rests with
 * the code that builds it.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace DORRIVIK.Shared.Backend.RR.V1_Level1
{
    [DataContract]
    public class OfflineDataRR : ResourceRepresentationBase
    {
        /// <summary>
        /// BewohnerID and Bewohner are independent members. Nothing here checks that they agree
        /// with each other, or with the BewohnerID carried by entries such as PflegeberichtRR.
        /// </summary>
        [DataMember]
        public int BewohnerID { get; set; }
        [DataMember]
        public BewohnerRR Bewohner { get; set; }
        /// <summary>
        /// No list has an initializer, so each is null on a new instance until it is assigned;
        /// readers have to handle both null and empty.
        /// </summary>
        [DataMember]
        public List<AusscheidungRR> AusscheidungList { get; set; }
        [DataMember]
        public List<FragenRR> FragenList { get; set; }
        [DataMember]
        public List<InjektionRR> InjektionList { get; set; }
        [DataMember]
        public List<MedikationRR> MedikationList { get; set; }
        [DataMember]
        public List<PflegeberichtRR> PflegeberichtList { get; set; }
        [DataMember]
        public List<SchmerzprotRR> SchmerzprotList { get; set; }
        [DataMember]
        public List<VerordnungRR> VerordnungList { get; set; }
        [DataMember]
        public List<VitalwerteRR> VitalwerteList { get; set; }
        /// <summary>
        /// A single object rather than a list, unlike the members around it.
        /// </summary>
        [DataMember]
        public VitalwerteOptionsRR VitalwerteOptions { get; set; }
        [DataMember]
        public List<WunddokuRR> WunddokuList { get; set; }
        [DataMember]
        public List<WundPhotoRR> WundPhotoList { get; set; }
        [DataMember]
        public List<GespracheRR> GespracheList { get; set; }
        [DataMember]
        public List<BezugsPersonRR> BezugsPersonList { get; set; }
        [DataMember]
        public List<FreiheitMassnahmeRR> FreiheitMassnahmeList { get; set; }
        [DataMember]
        public List<ZusatzblattRR> ZusatzblattList { get; set; }
        [DataMember]
        public List<ArztBefundRR> ArztBefundList { get; set; }
        [DataMember]
        public List<VerfugungRR> VerfugungList { get; set; }
        [DataMember]
        public List<ExtDokumentRR> ExtDokumentList { get; set; }
        [DataMember]
        public List<AnfallsLeidenRR> AnfallsLeidenList { get; set; }
        [DataMember]
        public List<SozDienstRR> SozDienstList { get; set; }
        [DataMember]
        public List<SozBetreuRR> SozBetreuList { get; set; }
        [DataMember]
        public List<BwFachpersonRR> BwFachpersonList { get; set; }
        [DataMember]
        public List<SturzProtokollRR> SturzProtokollList { get; set; }
        [DataMember]
        public List<PflegeleistungRR> PflegeleistungList { get; set; }
        [DataMember]
        public List<PflegenachweisRR> PflegenachweisList { get; set; }
        [DataMember]
        public List<ComburTestRR> ComburTestList { get; set; }
        [DataMember]
        public List<MatErfRR> MatErfList { get; set; }
        [DataMember]
        public List<TerminRR> TerminList { get; set; }
        [DataMember]
        public List<BinaryDataRR> BinaryDataList { get; set; }
        [DataMember]
        public string PerformanceInfo { get; set; }
    }
}
