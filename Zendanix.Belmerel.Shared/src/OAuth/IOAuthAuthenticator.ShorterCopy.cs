/*
 * Common contract for the Dropbox and Google authenticators: sign in, sign out, check storage,
 * read token state.
 */
using System;
using System.Threading.Tasks;

namespace Zendanix.Belmerel.Shared.OAuth
{
    public interface IOAuthAuthenticator
    {
        Task<bool> Authenticate(bool forceAuthentication);
        Task Logout();
        Task<bool> HasAccessToken();
        string RedirectUrl { get; }
        string AccessToken { get; }
        DateTimeOffset? AccessTokenExpirationTime { get; }
        bool IsAuthenticated { get; }
    }
}
