/*
 * Holds a serializable record for one BewohnerID over a Von to Bis DateTimeOffset span, with an
 * optional BeobachtungTypID and the IsActive and LoschBemerkung pair, and derives from
 * ResourceRepresentationBase.
 */
using System;

using System.Runtime.Serialization;

namespace DORRIVIK.Shared.Backend.RR.V1_Level2
{

  [DataContract]
  public class BewohnerBeobachtungRR : ResourceRepresentationBase
  {

    [DataMember]
    public int ID { get; set; }

    [DataMember]
    public int BewohnerID { get; set; }

    [DataMember]
    public DateTimeOffset Von { get; set; }

    [DataMember]
    public DateTimeOffset Bis { get; set; }

    [DataMember]
    public int? BeobachtungTypID { get; set; }

    [DataMember]
    public bool IsActive { get; set; }

    [DataMember]
    public string LoschBemerkung { get; set; }
  }
}
