/*
 * Describes a schedule as plain serialized data: a PlaningType, demand amounts, an interval block,
 * seven nullable Tabelle flags and two item tables. PflegeleistungRR embeds it through
 * PlaningDescription. Unlike the record contracts beside it, it has no ResourceRepresentationBase.
 * Each nested item class carries its own [DataContract] so that its entries serialize inside the
 * lists.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace DORRIVIK.Shared.Backend.RR.V1_Level1
{
    [DataContract]
    public class PlaningDescriptor
    {
        /// <summary>
        /// Entries hold absolute DateTimeOffset values, so each one pins a concrete moment together
        /// with its offset, unlike PlaningTimeTableItem.
        /// </summary>
        [DataContract]
        public class PlaningCustomTableItem
        {
            [DataMember]
            public int ID { get; set; }
            [DataMember]
            public Guid GlobalID { get; set; }
            [DataMember]
            public int SchichtID { get; set; }   //PlSchicht ( M101 )
            [DataMember]
            public DateTimeOffset Von { get; set; }
            [DataMember]
            public DateTimeOffset Bis { get; set; }
            [DataMember]
            public decimal Menge { get; set; }
        }

        /// <summary>
        /// Von and Bis are TimeSpan values with no date or offset. ZeitPunkt here is a plain bool
        /// that reads false when absent, unlike the nullable top-level ZeitPunkt.
        /// </summary>
        [DataContract]
        public class PlaningTimeTableItem
        {
            [DataMember]
            public int ID { get; set; }
            [DataMember]
            public Guid GlobalID { get; set; }
            [DataMember]
            public int SchichtID { get; set; }   //PlSchicht ( M101 )
            [DataMember]
            public TimeSpan Von { get; set; }
            [DataMember]
            public TimeSpan Bis { get; set; }
            [DataMember]
            public decimal Menge { get; set; }
            [DataMember]
            public bool ZeitPunkt { get; set; }
        }

        /// <summary>
        /// The only top-level member that cannot be null; when it is absent from a payload, it
        /// takes the enum's default value.
        /// </summary>
        [DataMember]
        public PlaningTypeEnum PlaningType { get; set; }
        /// <summary>
        /// wenn nicht seriell, Bedarfsmenge für Massnahmen, Schmerzpunkt, Bedarfsmedikation & Reservemedikation
        ///                 Bewohner Menge für MAB
        /// </summary>
        [DataMember]
        public decimal? BedarfMenge { get; set; }
        /// <summary>
        /// Maximale Bedarfsmenge für Massnahmen, Schmerzpunkt, Bedarfsmedikation & Reservemedikation
        /// </summary>
        [DataMember]
        public decimal? BedarfMaxMenge { get; set; }
        /// <summary>
        /// Nothing in the class checks BedarfMenge against BedarfMaxMenge, so a pair such as 3 and
        /// 2 serializes without error.
        /// </summary>
        [DataMember]
        public string BedarfBemerkung { get; set; }
        /// <summary>
        /// Einheit ID (Tabelle M119). 0 = Stunde,  1 = Tag,    2 = Woche,   3 = Monat,   
        ///                            4 = Quartal, 5 = Halbjahr, 6 = Jahr, 7 = einmalig
        /// </summary>
        [DataMember]
        public int? IntervalEinheitID { get; set; }
        /// <summary>
        /// Intervall, IntervallVon, IntervallBis and IntervallMenge are each nullable and set
        /// independently; nothing here requires them to appear together with IntervalEinheitID.
        /// </summary>
        [DataMember]
        public int? Intervall { get; set; }
        [DataMember]
        public TimeSpan? IntervallVon { get; set; }
        [DataMember]
        public TimeSpan? IntervallBis { get; set; }
        [DataMember]
        public decimal? IntervallMenge { get; set; }

        /// <summary>
        /// Menge als Zeitpunkt oder Zeitspanne
        /// </summary>
        [DataMember]
        public bool? ZeitPunkt { get; set; }

        /// <summary>
        /// Schicht aus M101 für IntervallMenge
        /// </summary>
        [DataMember]
        public int? SchichtID { get; set; }
        /// <summary>
        /// Each flag has three states (true, false and null), so code reading the flags has to
        /// decide how to treat null.
        /// </summary>
        [DataMember]
        public bool? TabelleMo { get; set; }
        [DataMember]
        public bool? TabelleDi { get; set; }
        [DataMember]
        public bool? TabelleMi { get; set; }
        [DataMember]
        public bool? TabelleDo { get; set; }
        [DataMember]
        public bool? TabelleFr { get; set; }
        [DataMember]
        public bool? TabelleSa { get; set; }
        [DataMember]
        public bool? TabelleSo { get; set; }
        /// <summary>
        /// Both tables are null until assigned. ZeitTabelle holds entries without dates, and
        /// CustomTabelle holds dated ones.
        /// </summary>
        [DataMember]
        public List<PlaningTimeTableItem> ZeitTabelle { get; set; }
        [DataMember]
        public List<PlaningCustomTableItem> CustomTabelle { get; set; }
    }
}
