/*
 * Defines the serializable request for creating one order detail line, plus a factory that fills
 * it from plain arguments. Each call to GetBestellungDetailCreateRR stamps a new random GlobalID,
 * so two requests built from identical arguments still carry different identities.
 */
using System;
using System.Runtime.Serialization;

namespace DORRIVIK.Shared.Backend.RR.V1_Level10
{
    [DataContract]
    public class BestellungDetailCreateRR
    {
        [DataMember]
        public Guid GlobalID { get; set; }

        [DataMember]
        public System.Nullable<System.Int32> BestellungID { get; set; }

        [DataMember]
        public System.Nullable<System.Int32> LieferantID { get; set; }

        [DataMember]
        public System.Int32 BewohnerID { get; set; }

        [DataMember]
        public System.Int32 LeikatID { get; set; }

        [DataMember]
        public System.Decimal Menge { get; set; }

        [DataMember]
        public System.String Bemerkung { get; set; }
    }

    public static class RRFactory
    {
        /// <summary>
        /// lieferantid is a plain int, so requests built here always carry a supplier ID even
        /// though the property allows null; bestellungid is the only argument that can arrive as
        /// null.
        /// </summary>
        public static BestellungDetailCreateRR GetBestellungDetailCreateRR(int? bestellungid,
                                                                           int bewohnerid,
                                                                           int lieferantid,
                                                                           int leikatid,
                                                                           decimal menge,
                                                                           string bemerkung)
        {
            BestellungDetailCreateRR rr = new BestellungDetailCreateRR()
                {
                    GlobalID = Guid.NewGuid(),
                    BestellungID = bestellungid,
                    BewohnerID = bewohnerid,
                    LieferantID = lieferantid,
                    LeikatID = leikatid,
                    Menge = menge,
                    Bemerkung = bemerkung
                };
            return rr;
        }
    }
    
}
