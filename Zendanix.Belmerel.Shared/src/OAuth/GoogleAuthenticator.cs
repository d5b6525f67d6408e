/*
 * Signs a user in to Google through OAuth2 and keeps the account as JSON in secure storage under a
 * caller-supplied account key rather than the client ID. Authenticate prefers a stored account.
 * When that account has a refresh token, it sends a refresh_token grant to the token endpoint and
 * keeps the account with the new access token. Only when no usable account remains does it build
 * an OAuth2Authenticator with the "code" argument and start its authentication sequence. That
 * authenticator waits in a static list keyed by session Guid until the static FinishAuthentication
 * delivers the redirect, and its Completed or Failed event then resolves the awaiting Authenticate
 * call.
 */
using Zendanix.Belmerel.Shared.Extensions;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Zendanix.Belmerel.Shared.OAuth
{
    public class GoogleAuthenticator : IOAuthAuthenticator
    {
        /// <summary>
        /// Sequence currently in progress, or null; OnAuthCompleted ignores events from any other
        /// instance.
        /// </summary>
        private OAuth2Authenticator _oauthenticator;
        private OAuth2Account _account;
        /// <summary>
        /// Created for each browser sign-in and resolved by OnAuthCompleted or OnAuthError.
        /// </summary>
        private TaskCompletionSource<bool> _loginFinished;
        private bool _isAuthenticated;
        /// <summary>
        /// Key for every read, write and removal in secure storage, and the only key this class
        /// uses there.
        /// </summary>
        private string _accountKey;
        private string _clientId;
        private string _clientSecret;
        private string _redirectUrl;
        private Action<Uri, Guid> _startBrowserDelegate;
        private ISecureStorage _secureStorage;
        private DateTimeOffset? _accessTokenExpirationDate;
        


        /// <summary>
        /// Looks only in this class's own static list, so a Guid from a Dropbox sequence never
        /// reaches it. The entry is removed before forwarding, so a repeated redirect is ignored.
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
        /// Read on each CreateAuthenticator call, so changing this public static field affects
        /// later authenticators.
        /// </summary>
        public static string _authorizeUrl = "https://accounts.google.com/o/oauth2/auth";
        /// <summary>
        /// Used both for the browser code exchange and for the refresh request in Authenticate,
        /// since both go through an authenticator built by CreateAuthenticator.
        /// </summary>
        public static string _accessTokenUrl = "https://www.googleapis.com/oauth2/v4/token";
        public static string _userInfoUrl = "https://www.googleapis.com/oauth2/v2/userinfo";

        #endregion

        #region construction

        private List<GoogleScope> _scopes = new List<GoogleScope>();
        /// <summary>
        /// accountkey, clientId, redirectUrl and startBrowserDelegate throw ArgumentNullException
        /// when null or empty; clientSecret and secureStorage are not checked. scopes is copied at
        /// once, and a null scopes makes AddRange throw.
        /// </summary>
        public GoogleAuthenticator(string accountkey, string clientId, string clientSecret, string redirectUrl, IEnumerable<GoogleScope> scopes, Action<Uri, Guid> startBrowserDelegate, ISecureStorage secureStorage)
        {
            if (string.IsNullOrEmpty(accountkey))
            {
                throw new ArgumentNullException("accountkey");
            }

            if (string.IsNullOrEmpty(clientId))
            {
                throw new ArgumentNullException("clientId");
            }

            if (string.IsNullOrEmpty(redirectUrl))
            {
                throw new ArgumentNullException("redirectUrl");
            }

            if (startBrowserDelegate == null)
            {
                throw new ArgumentNullException("startBrowserDelegate");
            }

            _accountKey = accountkey;
            _clientId = clientId;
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

        public string ClientSecret
        {
            get
            {
                return _clientSecret;
            }
        }

        public string RedirectUrl
        {
            get
            {
                return _redirectUrl;
            }
        }

        public string AccessToken
        {
            get
            {
                if (_account == null)
                    return null;

                return _account.AccessToken;
            }
        }

        public string AccessTokenSchema
        {
            get
            {
                if (_account == null)
                    return null;

                return _account.AccessTokenSchema;
            }
        }

        /// <summary>
        /// Set from ExpiresAt, or from expires_in after a refresh; the setter is protected.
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
        /// Any earlier pending sequence is unhooked and unregistered first. forceAuthentication
        /// removes the stored entry so it is not reused. A stored account is used only if its
        /// refresh token yields a new access token. The method returns true without a browser
        /// sign-in in that case, returns false on an OAuth2Exception, and otherwise falls through
        /// to a new sign-in.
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

            if (_account == null)
            {
                _account = await RestoreAccount(_accountKey);

                if (_account != null)
                {
                    // A stored account without a refresh token is dropped in the else branch,
                    // which forces the browser sign-in below.
                    var refreshToken = _account.RefreshToken;
                    if (!string.IsNullOrEmpty(refreshToken))
                    {
                        var auth = CreateAuthenticator();
                        // Form fields of an OAuth2 refresh_token grant.
                        var p = new Dictionary<string, string>();
                        p["refresh_token"] = refreshToken;
                        p["client_id"] = _clientId;
                        p["grant_type"] = "refresh_token";
                        try
                        {
                            var tokenResult = await auth.RequestAccessTokenAsync(p);
                            // Only access_token is taken from the response; any other fields in it
                            // are not copied into the account.
                            if (tokenResult.ContainsKey("access_token"))
                            {
                                _account.AccessToken = tokenResult["access_token"];
                                // The old entry is removed before the updated account is written
                                // under the same key.
                                await RemoveAccount();
                                await StoreAccount(_accountKey, _account);

                                // Starts from the stored ExpiresAt, then uses now plus expires_in
                                // when that is present and a whole number; for example, "3600"
                                // gives one hour from now. The stored ExpiresAt itself is not
                                // changed.
                                _accessTokenExpirationDate = _account.ExpiresAt;
                                if (tokenResult.ContainsKey("expires_in") && long.TryParse(tokenResult["expires_in"], out var expiresIn))
                                    _accessTokenExpirationDate = DateTimeOffset.Now.AddSeconds(expiresIn);
                                _isAuthenticated = true;
                            }
                            else
                            {
                                // A response without access_token discards the account, so the
                                // browser sign-in below runs.
                                _accessTokenExpirationDate = null;                                
                                _account = null;
                                _isAuthenticated = false;
                            }
                        }
                        catch (OAuth2Exception)
                        {
                            // An OAuth2Exception returns false at once with no browser sign-in,
                            // and the stored entry stays in place.
                            _accessTokenExpirationDate = null;
                            _account = null;
                            _isAuthenticated = false;
                            return false;
                        }
                        catch 
                        {
                            // Any other exception clears the in-memory account and propagates to
                            // the caller.
                            _account = null;
                            throw;
                        }
                    }
                    else
                    {
                        _accessTokenExpirationDate = null;                        
                        _isAuthenticated = false;
                        _account = null;
                    }
                }
            }

            // Reached with no account when storage is empty or unreadable, the refresh response
            // lacked access_token, or the stored account had no refresh token.
            if (_account == null)
            {
                // There is no stored account, so start an auth sequence

                _oauthenticator = CreateAuthenticator();
                _oauthenticator.Completed += OnAuthCompleted;
                _oauthenticator.Failed += OnAuthError;
                
                // Registered before StartAuthenticationSequence so an immediate redirect can be
                // routed.
                lock (_waitingAuthenticators_lock)
                {
                    _waitingAuthenticators.Add((_oauthenticator.InstanceID, _oauthenticator));
                }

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
        /// Static and separate from DropboxAuthenticator's list, so pending Google sequences from
        /// every instance share this one.
        /// </summary>
        private static object _waitingAuthenticators_lock = new object();
        private static List<(Guid sessionId, OAuth2Authenticator authenticator)> _waitingAuthenticators = new List<(Guid sessionId, OAuth2Authenticator authenticator)>();

        /// <summary>
        /// A fresh authenticator per use, built with the "code" argument and the scope values
        /// joined by single spaces.
        /// </summary>
        private OAuth2Authenticator CreateAuthenticator()
        {
            return new OAuth2Authenticator(
                        _clientId,
                        _clientSecret,
                        "code",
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
        /// Storage is cleared before memory; IsAuthenticated becomes false.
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
            await _secureStorage.Remove(_accountKey);
        }

        /// <summary>
        /// Only tests that a non-empty value is stored under the account key; it neither parses it
        /// nor checks expiry.
        /// </summary>
        public async Task<bool> HasAccessToken()
        {
            return !string.IsNullOrEmpty((await _secureStorage.GetAsync(_accountKey)));
        }

        /// <summary>
        /// Reads the entry under the account key and returns null when it is missing, empty or
        /// fails to deserialize.
        /// </summary>
        private async Task<OAuth2Account> RestoreAccount(string key)
        {
            OAuth2Account result = null;

            var jsonstring = await _secureStorage.GetAsync(_accountKey);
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
        /// async void event handler; events from a null sender or a non-current authenticator are
        /// ignored. On success the account is written to storage before _loginFinished is resolved.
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

                await StoreAccount(_accountKey, _account);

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
        /// sender when it is an OAuth2Authenticator.
        /// </summary>
        private void OnAuthError(object sender, OAuth2AuthenticatorErrorEventArgs e)
        {
            if (sender is OAuth2Authenticator authenticator)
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
