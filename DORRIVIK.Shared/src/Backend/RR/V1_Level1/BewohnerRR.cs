/*
 * Carries the full record for one Bewohner as a serializable data contract. It repeats the fields
 * of BewohnerMiniRR and adds many more scalar fields, the numbered GesundInfo and FlagColor slots,
 * and a nested list of BewohnerBeobachtungRR. Every property is marked DataMember, so the whole
 * graph is written and read, including that list. Value-typed members that are not nullable, such
 * as HausID or PflegestufeID, come out as 0 or false when the sender leaves them out, so they
 * cannot express "not set".
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace DORRIVIK.Shared.Backend.RR.V1_Level1
{
    [DataContract]
    public class BewohnerRR : ResourceRepresentationBase
    {
        [DataMember]
        public int ID { get; set; }
        [DataMember]
        public string StammID { get; set; }
        [DataMember]
        public string Nachname { get; set; }
        [DataMember]
        public string Vorname { get; set; }
        [DataMember]
        public DateTimeOffset? Geburtsdatum { get; set; }
        /// <summary>
        /// Toddatum appears only in this full form, not in BewohnerMiniRR.
        /// </summary>
        [DataMember]
        public DateTimeOffset? Toddatum { get; set; }
        [DataMember]
        public string Zimmer { get; set; }
        [DataMember]
        public bool IsActive { get; set; }
        /// <summary>
        /// Unlike in BewohnerMiniRR, these two IDs are non-nullable, so an absent value
        /// deserializes as 0 rather than null.
        /// </summary>
        [DataMember]
        public Int32 HausID { get; set; }
        [DataMember]
        public Int32 StationID { get; set; }
        /// <summary>
        /// GesundInfo1 to GesundInfo12 are twelve numbered text slots with no names of their own,
        /// so any meaning per slot lies outside this type.
        /// </summary>
        [DataMember]
        public string GesundInfo1 { get; set; }
        [DataMember]
        public string GesundInfo2 { get; set; }
        [DataMember]
        public string GesundInfo3 { get; set; }
        [DataMember]
        public string GesundInfo4 { get; set; }
        [DataMember]
        public string GesundInfo5 { get; set; }
        [DataMember]
        public string GesundInfo6 { get; set; }
        [DataMember]
        public string GesundInfo7 { get; set; }
        [DataMember]
        public string GesundInfo8 { get; set; }
        [DataMember]
        public string GesundInfo9 { get; set; }
        [DataMember]
        public string GesundInfo10 { get; set; }
        [DataMember]
        public string GesundInfo11 { get; set; }
        [DataMember]
        public string GesundInfo12 { get; set; }
        /// <summary>
        /// FlagColor1 to FlagColor12 are twelve plain Int32 values, numbered like the GesundInfo
        /// slots. They are non-nullable, so an unset one is 0.
        /// </summary>
        [DataMember]
        public Int32 FlagColor1 { get; set; }
        [DataMember]
        public Int32 FlagColor2 { get; set; }
        [DataMember]
        public Int32 FlagColor3 { get; set; }
        [DataMember]
        public Int32 FlagColor4 { get; set; }
        [DataMember]
        public Int32 FlagColor5 { get; set; }
        [DataMember]
        public Int32 FlagColor6 { get; set; }
        [DataMember]
        public Int32 FlagColor7 { get; set; }
        [DataMember]
        public Int32 FlagColor8 { get; set; }
        [DataMember]
        public Int32 FlagColor9 { get; set; }
        [DataMember]
        public Int32 FlagColor10 { get; set; }
        [DataMember]
        public Int32 FlagColor11 { get; set; }
        [DataMember]
        public Int32 FlagColor12 { get; set; }
        [DataMember]
        public string Bett { get; set; }
        [DataMember]
        public string Faelligkeiten { get; set; }
        [DataMember]
        public string MedikamentenAllergie { get; set; }
        /// <summary>
        /// BlutGruppeID and RHesusFaktorID can be null, as can Status and RechtsstatusID further
        /// down. StaatsangeID, AnredeID, ZivilstandID, KonfessionID, GeschlechtID and PflegestufeID
        /// always hold a number, which is 0 when unset.
        /// </summary>
        [DataMember]
        public Int32? BlutGruppeID { get; set; }
        [DataMember]
        public Int32? RHesusFaktorID { get; set; }
        [DataMember]
        public string Geburtsname { get; set; }
        [DataMember]
        public Int32 StaatsangeID { get; set; }
        [DataMember]
        public string Bemerkung1 { get; set; }
        [DataMember]
        public string Bemerkung2 { get; set; }
        [DataMember]
        public string Bemerkung3 { get; set; }
        [DataMember]
        public string BesaNr { get; set; }
        /// <summary>
        /// AufnahmeDatum and AustrittsDatum use DateTime? with no offset, while Geburtsdatum and
        /// Toddatum are DateTimeOffset?, so the two pairs carry time-zone information differently.
        /// </summary>
        [DataMember]
        public DateTime? AufnahmeDatum { get; set; }
        [DataMember]
        public DateTime? AustrittsDatum { get; set; }
        [DataMember]
        public string Bestatter { get; set; }
        [DataMember]
        public string Bew_tel { get; set; }
        [DataMember]
        public string Bew_mobile { get; set; }
        [DataMember]
        public string Bew_mail { get; set; }
        /// <summary>
        /// Austrittgrund is a non-nullable Int32, while Status beside it is nullable.
        /// </summary>
        [DataMember]
        public Int32 Austrittgrund { get; set; }
        [DataMember]
        public Int32? Status { get; set; }
        [DataMember]
        public Int32 AnredeID { get; set; }
        [DataMember]
        public string Gebort { get; set; }
        [DataMember]
        public string HeimatOrt { get; set; }
        [DataMember]
        public Int32 ZivilstandID { get; set; }
        [DataMember]
        public Int32 KonfessionID { get; set; }
        [DataMember]
        public Int32 GeschlechtID { get; set; }
        [DataMember]
        public string Bezugspers { get; set; }
        [DataMember]
        public string Bezugspers_tel { get; set; }
        [DataMember]
        public string RechnEmpfaenger { get; set; }
        [DataMember]
        public string Krankenkasse { get; set; }
        [DataMember]
        public string KK_geschaeftstelle { get; set; }
        [DataMember]
        public string KK_tel { get; set; }
        [DataMember]
        public string KK_versichertenNr { get; set; }
        [DataMember]
        public string Letztwohnadr { get; set; }
        [DataMember]
        public string Letztwohnort { get; set; }
        /// <summary>
        /// Verwahrgeld is a plain bool, so false and "not sent" look the same after
        /// deserialization.
        /// </summary>
        [DataMember]
        public bool Verwahrgeld { get; set; }
        [DataMember]
        public string Notiz { get; set; }
        [DataMember]
        public Int32 PflegestufeID { get; set; }
        [DataMember]
        public Int32? RechtsstatusID { get; set; }
        /// <summary>
        /// REA is the only nullable bool in this class. That gives it a third state, null, besides
        /// true and false.
        /// </summary>
        [DataMember]
        public bool? REA { get; set; }
        /// <summary>
        /// There is no initializer, so Beobachtungs stays null until it is assigned or filled by
        /// deserialization. Code reading it has to handle null as well as an empty list.
        /// </summary>
        [DataMember]
        public List<DORRIVIK.Shared.Backend.RR.V1_Level1.BewohnerBeobachtungRR> Beobachtungs { get; set; }
    }
}
