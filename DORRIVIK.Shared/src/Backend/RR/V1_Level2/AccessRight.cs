/*
 * Holds one set of access flags for a MandID and ItemName, with an IsActive flag, a GlobalID and a
 * ModifiedOn stamp. Every property carries DataMember, so DataContractSerializer writes and reads
 * each of them.
 */
using System;

using System.Runtime.Serialization;

namespace DORRIVIK.Shared.Backend.RR.V1_Level2
{

  /// <summary>
  /// This class does not derive from ResourceRepresentationBase, so it declares its own GlobalID
  /// and ModifiedOn.
  /// </summary>
  [DataContract]
  public class AccessRight
  {

    [DataMember]
    public string MandID { get; set; }

    [DataMember]
    public String ItemName { get; set; }

    [DataMember]
    public bool Show { get; set; }

    [DataMember]
    public bool Insert { get; set; }

    [DataMember]
    public bool Update { get; set; }

    [DataMember]
    public bool Reiterset { get; set; }

    [DataMember]
    public bool Print { get; set; }

    [DataMember]
    public bool Extdok { get; set; }

    [DataMember]
    public bool Extins { get; set; }

    [DataMember]
    public bool Extupd { get; set; }

    [DataMember]
    public bool Verordnungvisieren { get; set; }

    [DataMember]
    public bool IsActive { get; set; }

    [DataMember]
    public Guid GlobalID { get; set; }

    [DataMember]
    public DateTimeOffset ModifiedOn { get; set; }
  }
}
