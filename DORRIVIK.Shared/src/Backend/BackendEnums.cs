/*
 * Declares backend enums for kinds of binary data, numeric service error codes and service error
 * reasons. The binary data and reason members carry StringValue attributes, so each has a string
 * beside its number. The error code members have none.
 */
using Zendanix.Belmerel.Shared;

namespace DORRIVIK.Shared.Backend
{
    public enum EnumBinaryDataType
    {
        /// <summary>
        /// Every member's StringValue text equals its member name. Values are implicit, so
        /// WundPhoto is 0 and RawData is 12, and inserting a member shifts the numbers of all
        /// members after it.
        /// </summary>
        [StringValue("WundPhoto")] WundPhoto,               //Wundphotos                
        [StringValue("BewohnerPhoto")] BewohnerPhoto,       //Patientenfoto          
        [StringValue("UserPhoto")] UserPhoto,               //Mitarbeiterfoto        
        [StringValue("ExtDokument")] ExtDokument,           //Externe Dokumente        
        [StringValue("StdPflegeplanungRpt")] StdPflegeplanungRpt,         //Denormalisierte Pflegeplanung für Reporting 
        [StringValue("MedikationRpt")] MedikationRpt,       //Denormalisierte Medikationsanordnungen für Reporting   
        [StringValue("Medikation2Rpt")] Medikation2Rpt,     //Erweiterte Medikationsanordnungen für Reporting        
        [StringValue("MedikationRRpt")] MedikationRRpt,     //Medikamenten-Log für Reporting   
        [StringValue("BiographieRpt")] BiographieRpt,       //Biographie der Bewohner für Reporting
        [StringValue("VerordnungRpt")] VerordnungRpt,       //Verordnungen für Reporting             
        [StringValue("DiagnoseRpt")] DiagnoseRpt,           //Diagnosen für Reporting
        [StringValue("FlexMedDiagRpt")] FlexMedDiagRpt,     //FlexMed-Diagnosen Rohdaten              
        [StringValue("RawData")] RawData,                   //Rohdaten im Json-Format 
    }

    public enum ServiceErrorCodeEnum
    {
        /// <summary>
        /// Codes sit in separate bands: 0 and 1 at the bottom, NotLicensed at 10000, ServiceError
        /// at 20000, and the two server codes at 90000 and 90001.
        /// </summary>
        NoError = 0,
        GeneralError = 1,
        NotLicensed = 10000,
        ServiceError = 20000,
        ServerUnavailable = 90000,
        InternalServerError = 90001,
    }

    public enum ServiceErrorReason
    {
        /// <summary>
        /// Ok is 0 and General is negative. The PN_ reasons fill their own block from 1000 to 1004,
        /// and each member has English text as its string value.
        /// </summary>
        [StringValue("Succeeded.")]
        Ok = 0,
        [StringValue("General error.")]
        General = -1,
        [StringValue("Database concurency error.")]
        DBConcurency = 5,
        [StringValue("Too old/new data.")]
        DateOutOfRange = 6,
        [StringValue("PL_zeitid not filled.")]
        PN_PLZeitID_NotFound = 1000,
        [StringValue("PL zeittab not found.")]
        PN_ZeitTab_NotFound = 1001,
        [StringValue("Conflicted PLPN record.")]
        PN_PLConflict = 1002,
        [StringValue("Conflicted MED_VERORD_INJ record.")]
        PN_MEDVERORDINJConflict = 1003,
        [StringValue("Verlauf necessary.")]
        PN_VerlaufNecessary = 1004,
    }
}
