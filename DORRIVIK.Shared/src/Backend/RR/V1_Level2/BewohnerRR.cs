/*
 * Serializable aggregate for one record identified by ID and StammID. It combines names and dates,
 * placement through HausID, StationID, Zimmer and Bett, administrative and insurance text, twelve
 * numbered GesundInfo strings, twelve numbered FlagColor integers, and a list of
 * BewohnerBeobachtungRR objects from the V1_Level1 namespace. No DataMember gives an explicit
 * Name, so each property name is also its serialized name, and renaming a property changes what
 * serializers read and write.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.Backend.RR.V1_Level1;

namespace DORRIVIK.Shared.Backend.RR.V1_Level2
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

        /// <summary>
        /// Geburtsdatum and Toddatum are DateTimeOffset values that keep their UTC offset, unlike
        /// AufnahmeDatum and AustrittsDatum further down.
        /// </summary>
        [DataMember]
        public DateTimeOffset? Geburtsdatum { get; set; }

        [DataMember]
        public DateTimeOffset? Toddatum { get; set; }

        [DataMember]
        public string Zimmer { get; set; }

        [DataMember]
        public bool IsActive { get; set; }

        [DataMember]
        public int HausID { get; set; }

        [DataMember]
        public int StationID { get; set; }

        /// <summary>
        /// GesundInfo1 to GesundInfo12 are independent optional strings; this class puts no limit
        /// on their content and does not link them to one another.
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
        /// FlagColor1 to FlagColor12 are non-nullable ints, so each arrives as 0 when not supplied,
        /// and code reading them cannot tell an unset flag from an explicit 0.
        /// </summary>
        [DataMember]
        public int FlagColor1 { get; set; }

        [DataMember]
        public int FlagColor2 { get; set; }

        [DataMember]
        public int FlagColor3 { get; set; }

        [DataMember]
        public int FlagColor4 { get; set; }

        [DataMember]
        public int FlagColor5 { get; set; }

        [DataMember]
        public int FlagColor6 { get; set; }

        [DataMember]
        public int FlagColor7 { get; set; }

        [DataMember]
        public int FlagColor8 { get; set; }

        [DataMember]
        public int FlagColor9 { get; set; }

        [DataMember]
        public int FlagColor10 { get; set; }

        [DataMember]
        public int FlagColor11 { get; set; }

        [DataMember]
        public int FlagColor12 { get; set; }

        [DataMember]
        public string Bett { get; set; }

        [DataMember]
        public string Faelligkeiten { get; set; }

        /// <summary>
        /// This allergy text uses the member name MedikamentenAllergie, whereas
        /// BewohnerGesundheitInfoRR uses MedikamentAllerie, so copying values between the two types
        /// has to map the names explicitly.
        /// </summary>
        [DataMember]
        public string MedikamentenAllergie { get; set; }

        [DataMember]
        public int? BlutGruppeID { get; set; }

        [DataMember]
        public int? RHesusFaktorID { get; set; }

        [DataMember]
        public string Geburtsname { get; set; }

        [DataMember]
        public int StaatsangeID { get; set; }

        [DataMember]
        public string Bemerkung1 { get; set; }

        [DataMember]
        public string Bemerkung2 { get; set; }

        [DataMember]
        public string Bemerkung3 { get; set; }

        [DataMember]
        public string BesaNr { get; set; }

        /// <summary>
        /// AufnahmeDatum and AustrittsDatum are nullable DateTime values that carry only a
        /// DateTimeKind, so converting them to or from the DateTimeOffset dates above requires
        /// choosing an offset.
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
        /// Austrittgrund is a non-nullable int, while Status and RechtsstatusID are nullable, so
        /// only the latter two can signal that no value was given.
        /// </summary>
        [DataMember]
        public int Austrittgrund { get; set; }

        [DataMember]
        public int? Status { get; set; }

        /// <summary>
        /// AnredeID, ZivilstandID, KonfessionID, GeschlechtID, StaatsangeID and PflegestufeID are
        /// plain ints and each defaults to 0 when absent.
        /// </summary>
        [DataMember]
        public int AnredeID { get; set; }

        [DataMember]
        public string Gebort { get; set; }

        [DataMember]
        public string HeimatOrt { get; set; }

        [DataMember]
        public int ZivilstandID { get; set; }

        [DataMember]
        public int KonfessionID { get; set; }

        [DataMember]
        public int GeschlechtID { get; set; }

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

        [DataMember]
        public bool Verwahrgeld { get; set; }

        [DataMember]
        public string Notiz { get; set; }

        [DataMember]
        public int PflegestufeID { get; set; }

        [DataMember]
        public int? RechtsstatusID { get; set; }

        /// <summary>
        /// REA is a nullable bool and has three states: true, false and not set.
        /// </summary>
        [DataMember]
        public bool? REA { get; set; }

        /// <summary>
        /// When no list is sent, Beobachtungs deserializes as null rather than as an empty list.
        /// </summary>
        [DataMember]
        public List<BewohnerBeobachtungRR> Beobachtungs { get; set; }
    }
}
