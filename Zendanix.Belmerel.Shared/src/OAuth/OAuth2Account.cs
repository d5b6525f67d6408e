/*
 * Tokens and expiry of one OAuth2 sign-in; the authenticators serialize it with Newtonsoft.Json
 * into secure storage and restore it from there.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
namespace Zendanix.Belmerel.Shared.OAuth
{
    [DataContract]
    public class OAuth2Account
    {
        [DataMember] public string AccessToken { get; set; }
        [DataMember] public string AccessTokenSchema { get; set; }
        [DataMember] public string RefreshToken { get; set; }
        [DataMember] public System.DateTimeOffset? ExpiresAt { get; set; }
        [DataMember] public Dictionary<string, string> AllParameters { get; set; }
    }
}
