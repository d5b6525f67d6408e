using System.Runtime.Serialization;

namespace DORRIVIK.Shared.Backend.RR.V1_Level1
{
    /// <summary>
    /// Configuration entry. CoreBackend.ZusatzblattBezugsPersonFreiheitMassnahmeRead.cs names the type; no call reads a member of it yet.
    /// </summary>
    [DataContract]
    public class ConfigurationItemRR : ResourceRepresentationBase
    {
    }
}
