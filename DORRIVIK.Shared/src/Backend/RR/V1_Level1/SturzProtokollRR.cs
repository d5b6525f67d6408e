/*
 * Data contract for one SturzProtokoll of a Bewohner, the widest record here. Most facts are
 * optional int? lookup IDs, many paired with a free-text Bemerkung. Yes/no facts are plain bools,
 * several of them also paired with a Bemerkung string. A second block, from ArztEintragDatum to
 * ArztWeitereMassnahmen, holds the Arzt fields. The record carries a nested PflegeberichtRR and
 * ends with the IsActive and LoschBemerkung pair. Each [DataMember] property is serialized under
 * its own name.
 */
using System;
using System.Runtime.Serialization;

namespace DORRIVIK.Shared.Backend.RR.V1_Level1
{
    [DataContract]
    public class SturzProtokollRR : ResourceRepresentationBase
    {
        [DataMember]
        public int ID { get; set; }
        [DataMember]
        public int BewohnerID { get; set; }
        [DataMember]
        public DateTimeOffset SturzProtokollDatum { get; set; }
        /// <summary>
        /// SturzProtokollDatum is required, while SturzZeitpunkt may be null when no time is given.
        /// </summary>
        [DataMember]
        public DateTimeOffset? SturzZeitpunkt { get; set; }
        [DataMember]
        public int? HilfeLeistungsDauer { get; set; }
        [DataMember]
        public int? SturzOrtID { get; set; }
        [DataMember]
        public string SturzOrtBemerkung { get; set; }
        [DataMember]
        public int? SturzArtID { get; set; }
        [DataMember]
        public string SturzArtBemerkung { get; set; }
        [DataMember]
        public int? SturzUrsacheID { get; set; }
        [DataMember]
        public string SturzUrsacheBemerkung { get; set; }
        [DataMember]
        public int? VerletzungArtID { get; set; }
        [DataMember]
        public string VerletzungArtBemerkung { get; set; }
        [DataMember]
        public int? PflegeIntensitatID { get; set; }
        [DataMember]
        public int? BodenVerhaltnisID { get; set; }
        [DataMember]
        public int? SchuhwerkID { get; set; }
        [DataMember]
        public int? BettNiveauID { get; set; }
        [DataMember]
        public string SturzBeschreibung { get; set; }
        /// <summary>
        /// SturzHosen is a non-nullable bool, unlike the int? lookups around it, so an omitted
        /// value arrives as false rather than null.
        /// </summary>
        [DataMember]
        public bool SturzHosen { get; set; }
        [DataMember]
        public int? BettGitterID { get; set; }
        [DataMember]
        public int? RollenRaderID { get; set; }
        [DataMember]
        public int? SturzFolgenID { get; set; }
        [DataMember]
        public string SturzFolgenBemerkung { get; set; }
        /// <summary>
        /// SpitalEinweisID and the bool Spitaleinweisung further down are separate members. The
        /// class keeps nothing in step between them.
        /// </summary>
        [DataMember]
        public int? SpitalEinweisID { get; set; }
        [DataMember]
        public int? RisikoID { get; set; }
        /// <summary>
        /// When absent, these bools deserialize as false. The Bemerkung strings that follow
        /// Arztbericht, Angehorigebericht and Spitaleinweisung are separate members, and nothing
        /// here links them to their flag.
        /// </summary>
        [DataMember]
        public bool RufGlockErreichbar { get; set; }
        [DataMember]
        public bool LichtErreichbar { get; set; }
        [DataMember]
        public bool Arztbericht { get; set; }
        [DataMember]
        public string ArztberichtBemerkung { get; set; }
        [DataMember]
        public bool Angehorigebericht { get; set; }
        [DataMember]
        public string AngehorigeBemerkung { get; set; }
        [DataMember]
        public bool Spitaleinweisung { get; set; }
        [DataMember]
        public string SpitaleinweisungBemerkung { get; set; }
        [DataMember]
        public int? RisikoMedikamentID { get; set; }
        [DataMember]
        public string RisikoMedikamentBemerkung { get; set; }
        /// <summary>
        /// Null means no Arzt entry date. Every Arzt field after it is also optional, either a
        /// nullable int or a string.
        /// </summary>
        [DataMember]
        public DateTimeOffset? ArztEintragDatum { get; set; }
        [DataMember]
        public string ArztSturzFolgeBemerkung { get; set; }
        [DataMember]
        public int? ArztDiagnoseID { get; set; }
        [DataMember]
        public int? SturzRoenID { get; set; }
        [DataMember]
        public int? SturzMarztID { get; set; }
        [DataMember]
        public int? SturzIntenID { get; set; }
        [DataMember]
        public int? SturzMangID { get; set; }
        [DataMember]
        public int? SturzMpdlID { get; set; }
        [DataMember]
        public string ArztWeitereMassnahmen { get; set; }
        [DataMember]
        public Guid? ReiterTypID { get; set; }
        [DataMember]
        public PflegeberichtRR Pflegebericht { get; set; }
        [DataMember]
        public bool IsActive { get; set; }
        [DataMember]
        public string LoschBemerkung { get; set; }
    }
}
