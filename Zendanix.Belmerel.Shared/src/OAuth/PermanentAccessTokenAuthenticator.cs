using System;
using System.Threading.Tasks;

namespace Zendanix.Belmerel.Shared.OAuth
{
    /// <summary>
    ///     Autenticatore che ritorna un token fisso. Utile per endpoint che non necessitano di refresh token.
    /// </summary>
    public class PermanentAccessTokenAuthenticator : IOAuthAuthenticator
    {
        /// <param name="accessTokenSchema">es "Bearer", "oauth"</param>
        public PermanentAccessTokenAuthenticator(string accessToken, string accessTokenSchema)
        {
            // An empty token is rejected like a null one, so AccessToken is never empty after
            // construction; the schema is not checked and may be null.
            if (string.IsNullOrEmpty(accessToken))
            {
                throw new ArgumentNullException("accessToken");
            }

            AccessToken = accessToken;
            AccessTokenSchema = accessTokenSchema;
        }  

        /// <summary>
        /// No client or redirect URL exists for a fixed token, so both are always null.
        /// </summary>
        public string ClientID => null;

        public string RedirectUrl => null;

        /// <summary>
        /// Access Token
        /// </summary>
        public string AccessToken { get; set; }

        /// <summary>
        /// es "Bearer", "oauth"
        /// </summary>
        public string AccessTokenSchema { get; set; }

        /// <summary>
        /// Scadenza dell'access token
        /// </summary>
        public DateTimeOffset? AccessTokenExpirationTime
        {
            // Never set here, so it stays null unless a caller assigns it.
            get;set;
        }

        /// <summary>
        /// Le credenziali sono sempre presenti.
        /// </summary>
        public async Task<bool> Authenticate(bool forceAuthentication)
        {
            // There is nothing to obtain, so this succeeds even when forceAuthentication is true.
            return true;
        }

        public bool IsAuthenticated => true;

        /// <summary>
        /// Nessun logout effettuato
        /// </summary>
        public async Task Logout()
        {
            
        }

        public async Task<bool> HasAccessToken()
        {
            // Always true because the constructor rejects a missing token.
            return true;
        }
    }
}
