/*
 * Describes how one planned entry is scheduled, in the shape chosen by PlaningType. The Bedarf
 * shape uses Bedarf amounts and a remark, the Intervall shape uses the Intervall members with
 * SchichtID, and the Tabelle shape uses seven Tabelle flags plus rows in ZeitTabelle.
 * RRFactory.GetPflegeleistungRR sets only the group that matches PlaningType and leaves the rest
 * null. Two nested data-contract classes hold table rows: PlaningTimeTableItem uses TimeSpan
 * values for Von and Bis, while PlaningCustomTableItem uses full DateTimeOffset values.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace DORRIVIK.Shared.Backend.RR.V1_Level3
{
  [DataContract]
  public class PlaningDescriptor
  {


    [DataMember]
    public PlaningTypeEnum PlaningType { get; set; }

    [DataMember]
    public decimal? BedarfMenge { get; set; }

    [DataMember]
    public decimal? BedarfMaxMenge { get; set; }

    [DataMember]
    public string BedarfBemerkung { get; set; }

    [DataMember]
    public int? IntervalEinheitID { get; set; }

    [DataMember]
    public int? Intervall { get; set; }

    [DataMember]
    public int? SchichtID { get; set; }

    /// <summary>
    /// These are TimeSpan rather than DateTimeOffset, so IntervallVon and IntervallBis carry no
    /// date; RRFactory copies them from the BO's IntervallVon and IntervallBis.
    /// </summary>
    [DataMember]
    public TimeSpan? IntervallVon { get; set; }

    [DataMember]
    public TimeSpan? IntervallBis { get; set; }

    [DataMember]
    public decimal? IntervallMenge { get; set; }

    [DataMember]
    public bool? ZeitPunkt { get; set; }

    /// <summary>
    /// The seven Tabelle flags are set only when PlaningType is Tabelle; for any other type they
    /// stay null rather than false.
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

    [DataMember]
    public List<PlaningTimeTableItem> ZeitTabelle { get; set; }

    /// <summary>
    /// RRFactory never fills CustomTabelle, so it is null in every descriptor built there.
    /// </summary>
    [DataMember]
    public List<PlaningCustomTableItem> CustomTabelle { get; set; }

    [DataContract]
    public class PlaningCustomTableItem
    {
      [DataMember]
      public int ID { get; set; }
      [DataMember]
      public Guid GlobalID { get; set; }
      [DataMember]
      public int SchichtID { get; set; }
      [DataMember]
      public DateTimeOffset Von { get; set; }
      [DataMember]
      public DateTimeOffset Bis { get; set; }
      [DataMember]
      public decimal Menge { get; set; }
    }

    /// <summary>
    /// RRFactory creates these only from source rows whose Menge is not zero. It copies SchichtID,
    /// Von, Bis, Menge and ZeitPunkt, so ID and GlobalID keep their default values.
    /// </summary>
    [DataContract]
    public class PlaningTimeTableItem
    {
      [DataMember]
      public int ID { get; set; }
      [DataMember]
      public Guid GlobalID { get; set; }
      [DataMember]
      public int SchichtID { get; set; }
      [DataMember]
      public TimeSpan Von { get; set; }
      [DataMember]
      public TimeSpan Bis { get; set; }
      [DataMember]
      public decimal Menge { get; set; }
      [DataMember]
      public bool ZeitPunkt { get; set; }
    }

  }

}
