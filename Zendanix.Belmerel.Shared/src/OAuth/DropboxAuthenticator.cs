/*
 * Signs a user in to Dropbox through OAuth2 and keeps the resulting account as JSON in secure
 * storage under the client ID. Authenticate first tries to reuse a stored account. If none
 * deserializes, it builds an OAuth2Authenticator with the "token" argument, registers it in a
 * static list keyed by its InstanceID, starts its authentication sequence and awaits a
 * TaskCompletionSource. The static FinishAuthentication later receives the redirect and a session
 * Guid, and forwards the redirect to the entry whose InstanceID matches. That authenticator's
 * Completed or Failed event then resolves the pending Authenticate call, and Logout clears both
 * the stored and in-memory account.
 */
using Zendanix.Belmerel.Shared.Extensions;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Zendanix.Belmerel.Shared.OAuth
{
    public class DropboxAuthenticator : IOAuthAuthenticator
    {
        /// <summary>
        /// Sequence currently in progress, or null; OnAuthCompleted ignores events raised by any
        /// other instance, so an abandoned sequence cannot overwrite the account.
        /// </summary>
        private OAuth2Authenticator _oauthenticator;
        private OAuth2Account _account;
        /// <summary>
        /// Created anew for each browser sign-in and resolved by OnAuthCompleted or OnAuthError;
        /// Authenticate awaits its task.
        /// </summary>
        private TaskCompletionSource<bool> _loginFinished;
        private bool _isAuthenticated;
        private string _clientId;
        private string _clientSecret;
        private string _redirectUrl;
        private Action<Uri, Guid> _startBrowserDelegate;
        private ISecureStorage _secureStorage;
        /// <summary>
        /// Copied from the account's ExpiresAt after a restore or a successful sign-in; Logout
        /// leaves it unchanged.
        /// </summary>
        private DateTimeOffset? _accessTokenExpirationDate;
        


        /// <summary>
        /// The matching entry is removed before the redirect is forwarded, so a second redirect for
        /// the same session finds nothing; an unknown Guid is ignored.
        /// </summary>
        public static async Task FinishAuthentication(string redirectstring, Guid sessionid)
        {
            if (_waitingAuthenticators.Any(x => x.sessionId == sessionid))
            {
                var auth = _waitingAuthenticators.First(x => x.sessionId == sessionid);
                _waitingAuthenticators.Remove(auth);
                await auth.authenticator.FinishAuthentication(redirectstring);
            }
        }


        #region authentication endpoints

        /// <summary>
        /// Read by CreateAuthenticator each time, so assigning this public static field affects
        /// every authenticator built afterwards.
        /// </summary>
        public static string _authorizeUrl = "https://www.dropbox.com/oauth2/authorize";
        public static string _accessTokenUrl = "https://www.dropbox.com/oauth2/token";

        #endregion

        #region construction

        /// <summary>
        /// Scopes requested at sign-in; CreateAuthenticator joins their string values with single
        /// spaces.
        /// </summary>
        private List<DropboxScope> _scopes = new List<DropboxScope>();
        /// <summary>
        /// clientid, redirectUrl and startBrowserDelegate throw ArgumentNullException when null or
        /// empty; clientSecret and secureStorage are not checked. scopes is copied at once, so
        /// later changes to the caller's sequence have no effect, and a null scopes makes AddRange
        /// throw.
        /// </summary>
        public DropboxAuthenticator(string clientid, string clientSecret, string redirectUrl, IEnumerable<DropboxScope> scopes, Action<Uri, Guid> startBrowserDelegate, ISecureStorage secureStorage)
        {
            if (string.IsNullOrEmpty(clientid))
            {
                throw new ArgumentNullException("clientid");
            }

            if (string.IsNullOrEmpty(redirectUrl))
            {
                throw new ArgumentNullException("redirectUrl");
            }

            if (startBrowserDelegate == null)
            {
                throw new ArgumentNullException("startBrowserDelegate");
            }

            _clientId = clientid;
            _clientSecret = clientSecret;
            _redirectUrl = redirectUrl;
            _startBrowserDelegate = startBrowserDelegate;

            _scopes.AddRange(scopes);

            _secureStorage = secureStorage;
        }

        #endregion

        #region properties

        public string ClientID
        {
            get
            {
                return _clientId;
            }
        }

        public string RedirectUrl
        {
            get
            {
                return _redirectUrl;
            }
        }

        /// <summary>
        /// Null until an account is restored or a sign-in completes, and null again after Logout.
        /// </summary>
        public string AccessToken
        {
            get
            {
                if (_account == null)
                {
                    return null;
                }

                return _account.AccessToken;
            }
        }

        public string AccessTokenSchema
        {
            get
            {
                if (_account == null)
                {
                    return null;
                }

                return _account.AccessTokenSchema;
            }
        }

        /// <summary>
        /// The setter is protected, so only this class or a subclass can change the reported
        /// expiry.
        /// </summary>
        public DateTimeOffset? AccessTokenExpirationTime { get => _accessTokenExpirationDate; protected set => _accessTokenExpirationDate = value; }
        public bool IsAuthenticated
        {
            get
            {
                return _isAuthenticated;
            }
        }
        #endregion

        /// <summary>
        /// Any sequence left from an earlier call is unhooked and unregistered first, so its late
        /// events cannot resolve this call. With forceAuthentication the stored account is removed
        /// so it is not reused. A restored account returns true at once without looking at its
        /// expiry; otherwise the result is the outcome of the new browser sign-in.
        /// </summary>
        public async Task<bool> Authenticate(bool forceAuthentication)
        {
            lock (_waitingAuthenticators_lock)
            {
                if (_oauthenticator != null)
                {
                    _oauthenticator.Completed -= OnAuthCompleted;
                    _oauthenticator.Failed -= OnAuthError;
                    if (_waitingAuthenticators.Any(x => x.sessionId == _oauthenticator.InstanceID))
                    {
                        var auth = _waitingAuthenticators.First(x => x.sessionId == _oauthenticator.InstanceID);
                        _waitingAuthenticators.Remove(auth);
                    }
                    _oauthenticator = null;
                }
            }

            if (forceAuthentication)
            {
                await Logout();
            }

            // Storage is read only when nothing is in memory, so calls after a successful sign-in
            // skip it.
            if (_account == null)
            {
                _account = await RestoreAccount(_clientId);

                if (_account != null)
                {
                    _accessTokenExpirationDate = _account.ExpiresAt;
                    _isAuthenticated = true;
                }
            }

            if (_account == null)
            {
                // There is no stored account, so start an auth sequence

                _oauthenticator = CreateAuthenticator();
                // Handlers and the list entry are set up before StartAuthenticationSequence, so a
                // redirect that arrives immediately can already be routed and handled.
                _oauthenticator.Completed += OnAuthCompleted;
                _oauthenticator.Failed += OnAuthError;
                lock (_waitingAuthenticators_lock)
                {
                    _waitingAuthenticators.Add((_oauthenticator.InstanceID, _oauthenticator));
                }

                // Created before the sequence starts, so the handlers resolve this call's source
                // and not a previous one.
                _loginFinished = new TaskCompletionSource<bool>();
                _oauthenticator.StartAuthenticationSequence(null);
                return await _loginFinished.Task;
            }
            else
            {
                return true;
            }
        }


        /// <summary>
        /// Static, so pending sequences from every DropboxAuthenticator share one list and one
        /// lock, distinguished only by session Guid.
        /// </summary>
        private static object _waitingAuthenticators_lock = new object();
        private static List<(Guid sessionId, OAuth2Authenticator authenticator)> _waitingAuthenticators = new List<(Guid sessionId, OAuth2Authenticator authenticator)>();

        /// <summary>
        /// A fresh authenticator per sign-in; with two scopes whose string values are A and B, the
        /// scope argument becomes "A B".
        /// </summary>
        private OAuth2Authenticator CreateAuthenticator()
        {
            return new OAuth2Authenticator(
                        _clientId,
                        _clientSecret,
                        "token",
                        _scopes.ToDelimitedString(x => x.GetStringValue(), " "),
                        new Uri(_authorizeUrl),
                        new Uri(_redirectUrl),
                        new Uri(_accessTokenUrl),
                        _startBrowserDelegate);
        }

        /// <summary>
        /// Serializes the current in-memory account to JSON and writes it under key.
        /// </summary>
        private async Task StoreAccount(string key, OAuth2Account a)
        {
            var serializedobj = JsonConvert.SerializeObject(_account);
            await _secureStorage.SetAsync(key, serializedobj);
        }

        /// <summary>
        /// Storage is cleared before memory; IsAuthenticated is false afterwards.
        /// </summary>
        public async Task Logout()
        {
            // Remove a possible existing account from store storage
            await RemoveAccount();

            _account = null;
            _isAuthenticated = false;
        }
        private async Task RemoveAccount()
        {
            await _secureStorage.Remove(_clientId);
        }

        /// <summary>
        /// Only tests that a non-empty value is stored under the client ID; the value is neither
        /// parsed nor checked for expiry, so an unreadable entry still counts.
        /// </summary>
        public async Task<bool> HasAccessToken()
        {
            return !string.IsNullOrEmpty((await _secureStorage.GetAsync(_clientId)));
        }


        /// <summary>
        /// Reads the entry under the client ID and returns null when it is missing, empty or fails
        /// to deserialize, so a damaged entry leads to a new sign-in instead of an exception.
        /// </summary>
        private async Task<OAuth2Account> RestoreAccount(string key)
        {
            OAuth2Account result = null;

            var jsonstring = await _secureStorage.GetAsync(_clientId);
            if (!string.IsNullOrEmpty(jsonstring))
            {
                try
                {
                    result = JsonConvert.DeserializeObject<OAuth2Account>(jsonstring);
                }
                catch 
                {                    
                }
            }

            return result;
        }
        

        /// <summary>
        /// async void because it is an event handler. On success the account is written to storage
        /// before _loginFinished is resolved, so code resumed from Authenticate finds it stored; a
        /// failed result resolves with false.
        /// </summary>
        private async void OnAuthCompleted(object sender, OAuth2AuthenticatorCompletedEventArgs e)
        {
            OAuth2Authenticator authenticator = sender as OAuth2Authenticator;
            if (_oauthenticator != authenticator ||
                authenticator == null)
                return;

            authenticator.Completed -= OnAuthCompleted;
            authenticator.Failed -= OnAuthError;

            if (e.IsAuthenticated)
            {
                _account = e.Account;

                await StoreAccount(_clientId, _account);

                _accessTokenExpirationDate = _account.ExpiresAt;
                _isAuthenticated = true;
                _loginFinished.SetResult(true);
            }
            else
            {
                _isAuthenticated = false;
                _loginFinished.SetResult(false);
            }

            return;
        }
        /// <summary>
        /// Resolves the pending call with false for a failure from any sender, and unsubscribes the
        /// sender only when it is an OAuth2Authenticator.
        /// </summary>
        private void OnAuthError(object sender, OAuth2AuthenticatorErrorEventArgs e)
        {
            OAuth2Authenticator authenticator = sender as OAuth2Authenticator;
            if (authenticator != null)
            {
                authenticator.Completed -= OnAuthCompleted;
                authenticator.Failed -= OnAuthError;
            }

            _isAuthenticated = false;
            _loginFinished.SetResult(false);

            return;
        }
    }
}
