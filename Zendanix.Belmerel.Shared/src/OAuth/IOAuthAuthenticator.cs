/*
 * Declares what an OAuth sign-in provider exposes: client and redirect settings, the current
 * access token with its scheme and expiry, and asynchronous authenticate, token-check and logout
 * calls.
 */
using System;
using System.Threading.Tasks;

namespace Zendanix.Belmerel.Shared.OAuth
{
    public interface IOAuthAuthenticator
    {
        string ClientID { get; }
        string RedirectUrl { get; }

        string AccessToken { get; }
        string AccessTokenSchema { get; }

        DateTimeOffset? AccessTokenExpirationTime { get; }

        Task<Boolean> Authenticate(Boolean forceAuthentication = false);
        Boolean IsAuthenticated { get; }

        Task<bool> HasAccessToken();
        Task Logout();
    }
}
