/*
 * Sends HTTP requests through the base HttpClient with an OAuth token from an IOAuthAuthenticator
 * placed on the client's default Authorization header, and retries attempts that throw. Each
 * request method runs the same loop. When custom headers are given, it takes a one-slot semaphore
 * and adds them to DefaultRequestHeaders. It then authenticates if the authenticator reports it is
 * not, sends, and on a 401 calls Authenticate(true) and sends once more. An exception anywhere in
 * an attempt is caught; the finally takes the headers off and frees the semaphore, and after
 * RetryDelay milliseconds the next attempt starts, until MaxRetryCount attempts have failed and
 * the last exception is rethrown. The authenticator, the retry settings and DefaultRequestHeaders
 * are shared by all calls on one instance.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Zendanix.Belmerel.Shared.OAuth
{
    /// <summary>
    /// http client base with .net standard oauth support
    /// </summary>
    public class OAuthHttpClient : HttpClient
    {
        #region Private Fields

        /// <summary>
        /// Used when no count is given. Each call's counter starts at 1 and the catch rethrows once
        /// it has reached this value, so 3 means three attempts in total with two pauses between
        /// them.
        /// </summary>
        private const int _defaultRetryCount = 3;
        /// <summary>
        /// Pause between attempts in milliseconds, as Task.Delay(int) reads it, so the default
        /// waits one second before each further attempt.
        /// </summary>
        private const int _defaultRetryDelay = 1000;

        /// <summary>
        /// the authenticator to be used for authenticate the client
        /// </summary>
        private IOAuthAuthenticator _authenticator;

        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// default constructor takes the authenticator
        /// </summary>
        /// <param name="authenticator">authenticator to use</param>
        public OAuthHttpClient(IOAuthAuthenticator authenticator) : this(authenticator, _defaultRetryCount, _defaultRetryDelay)
        {
        }

        /// <summary>
        /// default constructor takes the authenticator
        /// </summary>
        /// <param name="authenticator">authenticator to use</param>
        public OAuthHttpClient(IOAuthAuthenticator authenticator, int? retryCount, int? retryDelay)
        {
            // Checked here because every request method reads the authenticator first thing inside
            // its try. There a null would only show up as a NullReferenceException that the loop
            // catches and retries until the count runs out.
            if (authenticator == null)
            {
                throw new ArgumentNullException(nameof(authenticator));
            }

            _authenticator = authenticator;
            // A null count falls back to the default; any other value is kept as is. With 0, 1 or
            // a negative number, the first failure already finds the counter at 1 >= the limit and
            // rethrows, so only one attempt is made.
            if (retryCount != null)
            {
                _maxRetryCount = retryCount.Value;
            }
            else
            {
                _maxRetryCount = _defaultRetryCount;
            }
            // A null delay falls back to 1000 ms. The value reaches Task.Delay outside the try of
            // each loop, so 0 retries without a pause, while a value Task.Delay rejects, such as
            // -2, throws straight out of the request method on its first failure.
            if (retryDelay != null)
            {
                _retryDelay = retryDelay.Value;
            }
            else
            {
                _retryDelay = _defaultRetryDelay;
            }
        }

        /// <summary>
        /// The loops read the field at each failed attempt rather than copying it when a call
        /// starts.
        /// </summary>
        public int MaxRetryCount { get => _maxRetryCount; set => _maxRetryCount = value; }
        /// <summary>
        /// Milliseconds, read each time a loop pauses before its next attempt.
        /// </summary>
        public int RetryDelay { get => _retryDelay; set => _retryDelay = value; }

        #endregion Public Constructors

        #region Private Methods

        /// <summary>
        /// The constructor body runs after these initializers and assigns both fields on every
        /// path, so these starting values never survive construction; they equal what a null
        /// argument yields.
        /// </summary>
        private int _maxRetryCount = _defaultRetryCount;
        private int _retryDelay = _defaultRetryDelay;
        /// <summary>
        /// Custom headers stand on DefaultRequestHeaders, which every request of this instance carries, from
        /// AddCustomHeaders until the attempt's finally takes them off: an attempt with custom headers holds this, so
        /// such attempts go one at a time and none carries the headers of another.
        /// </summary>
        private readonly SemaphoreSlim _customHeadersLock = new SemaphoreSlim(1, 1);

        /// <summary>
        /// creates the request headers for OAuth
        /// </summary>
        protected void SetupOAuthHeaders()
        {
            // Writes to DefaultRequestHeaders, not to one message, so the token goes out with
            // every request this instance sends from then on. Each attempt calls this after
            // authenticating, and again after a successful Authenticate(true), which is how the
            // resent request picks up the new token. With a scheme of "Bearer" and a token "abc",
            // the header reads "Bearer abc".
            DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue(_authenticator.AccessTokenSchema, _authenticator.AccessToken);
        }

        /// <summary>
        /// Puts the caller's headers on DefaultRequestHeaders so the next base send carries them.
        /// The loops call it only after taking _customHeadersLock and always follow it with
        /// RemoveCustomHeaders in their finally.
        /// </summary>
        protected void AddCustomHeaders(Dictionary<string, string> customheaders)
        {
            // A null dictionary would throw at Keys, so the loops call this only when one was
            // given. An empty one adds nothing, yet the attempt has still taken the semaphore and
            // its finally will free it.
            foreach (var key in customheaders.Keys)
            {
                // HttpHeaders.Add checks the name and value and throws for content header names
                // such as Content-Type or for malformed values. That exception happens inside the
                // attempt's try, so it is caught and retried like a failed send, failing the same
                // way on each attempt until it is rethrown.
                DefaultRequestHeaders.Add(key, customheaders[key]);
            }
        }

        /// <summary>
        /// Pass the same dictionary given to AddCustomHeaders, so the same keys are taken off. Then the next attempt
        /// with custom headers may go on: this releases _customHeadersLock, which the attempt took before its try.
        /// </summary>
        protected void RemoveCustomHeaders(Dictionary<string, string> customheaders)
        {
            try
            {
                // Removes by name, taking each header off with all its values. The dictionary must
                // hold the same keys it held in AddCustomHeaders, or headers added then stay on
                // the client for later requests.
                foreach (var key in customheaders.Keys)
                {
                    DefaultRequestHeaders.Remove(key);
                }
            }
            finally
            {
                // In a finally so the slot is freed even if a removal throws. The semaphore holds
                // at most one slot, so calling this without having taken it throws
                // SemaphoreFullException; that is why the loops call it under the same
                // customheaders != null test as the wait.
                _customHeadersLock.Release();
            }
        }

        /// <summary>
        /// Builds a new message with the same method, uri, version, headers and content, so a
        /// request can go out again after it was sent once.
        /// </summary>
        private static HttpRequestMessage CloneRequest(HttpRequestMessage request)
        {
            // HttpClient throws InvalidOperationException when asked to send one
            // HttpRequestMessage twice, hence a new message. Content is the same HttpContent
            // object, not a copy, so the clone sends whatever that object yields when read again.
            // Nothing besides method, uri, version, headers and content is carried over.
            var clone = new HttpRequestMessage(request.Method, request.RequestUri)
            {
                Content = request.Content,
                Version = request.Version
            };
            // TryAddWithoutValidation copies each header's values as they stand, without the
            // parsing Add would do. Content headers travel with the shared Content object rather
            // than through this loop.
            foreach (var header in request.Headers)
            {
                clone.Headers.TryAddWithoutValidation(header.Key, header.Value);
            }
            return clone;
        }

        #endregion Private Methods

        #region Public Methods

        /// <summary>
        /// gets the response message for a http get request
        /// </summary>
        /// <param name="requestUri">the uri to look up</param>
        /// <returns>resultindicating task</returns>
        public async Task<HttpResponseMessage> GetAsync(string requestUri, Dictionary<string, string> customheaders = null)
        {
            // Number of the attempt under way, starting at 1. The catch compares and then advances
            // it, so with MaxRetryCount 3 the run is attempt 1, pause, attempt 2, pause, attempt
            // 3, and a third failure is rethrown.
            var retrycounter = 1;
            while (true)
            {
                if (customheaders != null)
                {
                    // Taken before the try, and only when custom headers were given: the same
                    // condition under which the finally calls RemoveCustomHeaders to free it, so
                    // each wait meets exactly one release. Calls without custom headers never wait
                    // here.
                    await _customHeadersLock.WaitAsync();
                }
                try
                {
                    // Checked on every attempt, so a retry authenticates afresh if the
                    // authenticator no longer reports being authenticated.
                    if (!_authenticator.IsAuthenticated)
                    {
                        if (!await _authenticator.Authenticate())
                        {
                            // A failed first authentication returns a made-up 401 with no content
                            // instead of throwing. It is not retried, since only exceptions lead
                            // to another attempt. The finally still runs, so custom headers come
                            // off before the caller sees this response.
                            return new HttpResponseMessage(HttpStatusCode.Unauthorized);
                        }
                    }
                    // Applied after authentication on every attempt, so the header holds the
                    // authenticator's current scheme and token rather than those of an earlier
                    // attempt.
                    SetupOAuthHeaders();
                    if (customheaders != null)
                    {
                        AddCustomHeaders(customheaders);
                    }
                    // The base qualifier is needed. Written as GetAsync(requestUri), the call
                    // would bind to this same overload with customheaders defaulting to null,
                    // because C# prefers an applicable method of the derived class over the base
                    // one, and the method would call itself.
                    var response = await base.GetAsync(requestUri);
                    // Only 401 leads to re-authentication; any other status, such as 403 or 500,
                    // goes back to the caller as it came.
                    if (response.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        // Tried at most once per attempt. If it returns false, the first 401
                        // response falls through to the return below unchanged.
                        if (await _authenticator.Authenticate(true))
                        {
                            SetupOAuthHeaders();
                            // The second response is returned whatever its status, so a second 401
                            // ends the call instead of starting a third send.
                            return await base.GetAsync(requestUri);
                        }
                    }
                    return response;
                }
                catch
                {
                    // The comparison uses the value before the increment. With a limit of 3,
                    // failures at counters 1 and 2 fall through to the pause and leave 2 and 3; a
                    // failure at 3 rethrows. The bare catch takes every exception, from
                    // Authenticate, the header calls and both sends alike.
                    if (retrycounter++ >= _maxRetryCount)
                    {
                        throw;
                    }
                }
                finally
                {
                    if (customheaders != null)
                    {
                        // Runs on return, rethrow and fall-through alike. The headers are
                        // therefore off and the semaphore free before the pause, so other calls
                        // with custom headers can proceed while this one waits.
                        RemoveCustomHeaders(customheaders);
                    }
                }

                // Reached only after a caught failure with attempts left. The pause lies outside
                // the try, so anything thrown here is not retried.
                await Task.Delay(_retryDelay);
            }
        }

        /// <summary>
        /// gets the response message for a http get request
        /// </summary>
        /// <param name="requestUri">the uri to look up</param>
        /// <returns>resultindicating task</returns>
        public async Task<HttpResponseMessage> GetAsync(Uri requestUri, Dictionary<string, string> customheaders = null)
        {
            // Same attempt loop as the string overload above, with the target given as a Uri and
            // handed unchanged to HttpClient.GetAsync(Uri).
            var retrycounter = 1;
            while (true)
            {
                if (customheaders != null)
                {
                    await _customHeadersLock.WaitAsync();
                }
                try
                {
                    if (!_authenticator.IsAuthenticated)
                    {
                        if (!await _authenticator.Authenticate())
                        {
                            return new HttpResponseMessage(HttpStatusCode.Unauthorized);
                        }
                    }
                    SetupOAuthHeaders();
                    if (customheaders != null)
                    {
                        AddCustomHeaders(customheaders);
                    }
                    // A relative Uri is combined with this client's BaseAddress by HttpClient;
                    // without a BaseAddress the send throws, and that counts as a failed attempt
                    // like any other.
                    var response = await base.GetAsync(requestUri);
                    if (response.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        if (await _authenticator.Authenticate(true))
                        {
                            SetupOAuthHeaders();
                            return await base.GetAsync(requestUri);
                        }
                    }
                    return response;
                }
                catch
                {
                    // With the defaults, a target that always throws gives up after three attempts
                    // and about two seconds of pauses.
                    if (retrycounter++ >= _maxRetryCount)
                    {
                        throw;
                    }
                }
                finally
                {
                    if (customheaders != null)
                    {
                        RemoveCustomHeaders(customheaders);
                    }
                }

                await Task.Delay(_retryDelay);
            }
        }

        /// <summary>
        /// gets the response message for a http get request
        /// </summary>
        /// <param name="requestUri">the uri to look up</param>
        /// <returns>resultindicating task</returns>
        public async Task<HttpResponseMessage> GetAsync(Uri requestUri, HttpCompletionOption completionOptions, Dictionary<string, string> customheaders = null)
        {
            // The completion option is passed to every send of this loop, including the resend
            // after a 401.
            var retrycounter = 1;
            while (true)
            {
                if (customheaders != null)
                {
                    await _customHeadersLock.WaitAsync();
                }
                try
                {
                    if (!_authenticator.IsAuthenticated)
                    {
                        if (!await _authenticator.Authenticate())
                        {
                            return new HttpResponseMessage(HttpStatusCode.Unauthorized);
                        }
                    }
                    SetupOAuthHeaders();
                    if (customheaders != null)
                    {
                        AddCustomHeaders(customheaders);
                    }
                    // With ResponseHeadersRead the response comes back once the headers arrive,
                    // and the caller reads the body later from the returned message. Failures
                    // while reading that body happen outside this loop and are not retried.
                    var response = await base.GetAsync(requestUri, completionOptions);
                    if (response.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        if (await _authenticator.Authenticate(true))
                        {
                            SetupOAuthHeaders();
                            return await base.GetAsync(requestUri, completionOptions);
                        }
                    }
                    // The first response reaches here either because it was not a 401 or because
                    // Authenticate(true) returned false.
                    return response;
                }
                catch
                {
                    if (retrycounter++ >= _maxRetryCount)
                    {
                        throw;
                    }
                }
                finally
                {
                    if (customheaders != null)
                    {
                        RemoveCustomHeaders(customheaders);
                    }
                }

                await Task.Delay(_retryDelay);
            }
        }

        /// <summary>
        /// gets the response message for a http get request
        /// </summary>
        /// <param name="requestUri">the uri to look up</param>
        /// <returns>resultindicating task</returns>
        public async Task<HttpResponseMessage> GetAsync(string requestUri, HttpCompletionOption completionOptions, CancellationToken cancellationToken, Dictionary<string, string> customheaders = null)
        {
            // Same loop again; the token reaches only the two base sends.
            var retrycounter = 1;
            while (true)
            {
                if (customheaders != null)
                {
                    await _customHeadersLock.WaitAsync();
                }
                try
                {
                    if (!_authenticator.IsAuthenticated)
                    {
                        if (!await _authenticator.Authenticate())
                        {
                            return new HttpResponseMessage(HttpStatusCode.Unauthorized);
                        }
                    }
                    SetupOAuthHeaders();
                    if (customheaders != null)
                    {
                        AddCustomHeaders(customheaders);
                    }
                    // A canceled token makes the send throw an OperationCanceledException, which
                    // the bare catch handles like any other failure. While the token stays
                    // canceled each later attempt fails the same way, so the exception reaches the
                    // caller after MaxRetryCount attempts and the pauses between them.
                    var response = await base.GetAsync(requestUri, completionOptions, cancellationToken);
                    if (response.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        if (await _authenticator.Authenticate(true))
                        {
                            SetupOAuthHeaders();
                            return await base.GetAsync(requestUri, completionOptions, cancellationToken);
                        }
                    }
                    return response;
                }
                catch
                {
                    if (retrycounter++ >= _maxRetryCount)
                    {
                        throw;
                    }
                }
                finally
                {
                    if (customheaders != null)
                    {
                        RemoveCustomHeaders(customheaders);
                    }
                }

                await Task.Delay(_retryDelay);
            }
        }

        /// <summary>
        /// gets the response message for a http get request
        /// </summary>
        /// <param name="requestUri">the uri to look up</param>
        /// <returns>resultindicating task</returns>
        public async Task<HttpResponseMessage> GetAsync(Uri requestUri, HttpCompletionOption completionOptions, CancellationToken cancellationToken, Dictionary<string, string> customheaders = null)
        {
            // Uri form of the loop above; completion option and token go unchanged to both sends.
            var retrycounter = 1;
            while (true)
            {
                if (customheaders != null)
                {
                    await _customHeadersLock.WaitAsync();
                }
                try
                {
                    if (!_authenticator.IsAuthenticated)
                    {
                        if (!await _authenticator.Authenticate())
                        {
                            return new HttpResponseMessage(HttpStatusCode.Unauthorized);
                        }
                    }
                    SetupOAuthHeaders();
                    if (customheaders != null)
                    {
                        AddCustomHeaders(customheaders);
                    }
                    var response = await base.GetAsync(requestUri, completionOptions, cancellationToken);
                    if (response.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        // Re-authentication runs at most once per attempt. If the resend then
                        // throws, the catch counts it as this attempt's failure, and the next
                        // attempt starts again from the IsAuthenticated check.
                        if (await _authenticator.Authenticate(true))
                        {
                            SetupOAuthHeaders();
                            return await base.GetAsync(requestUri, completionOptions, cancellationToken);
                        }
                    }
                    return response;
                }
                catch
                {
                    if (retrycounter++ >= _maxRetryCount)
                    {
                        throw;
                    }
                }
                finally
                {
                    if (customheaders != null)
                    {
                        RemoveCustomHeaders(customheaders);
                    }
                }

                await Task.Delay(_retryDelay);
            }
        }

        /// <summary>
        /// gets the response message for a http post request
        /// </summary>
        /// <param name="requestUri">the uri to look up</param>
        /// <param name="content">the post content</param>
        /// <returns>resultindicating task</returns>
        public async Task<HttpResponseMessage> PostAsync(string requestUri, HttpContent content, Dictionary<string, string> customheaders = null)
        {
            // Same loop for POST. The one HttpContent object is handed to every send: the first
            // attempt, each retry and the 401 resend.
            var retrycounter = 1;
            while (true)
            {
                if (customheaders != null)
                {
                    await _customHeadersLock.WaitAsync();
                }
                try
                {
                    if (!_authenticator.IsAuthenticated)
                    {
                        if (!await _authenticator.Authenticate())
                        {
                            return new HttpResponseMessage(HttpStatusCode.Unauthorized);
                        }
                    }
                    SetupOAuthHeaders();
                    if (customheaders != null)
                    {
                        AddCustomHeaders(customheaders);
                    }
                    // Each retry posts the same content object again, so it has to be readable
                    // more than once; whether it is depends on the HttpContent type passed in.
                    var response = await base.PostAsync(requestUri, content);
                    if (response.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        if (await _authenticator.Authenticate(true))
                        {
                            SetupOAuthHeaders();
                            // When the first reply is 401 and re-authentication succeeds, the body
                            // is sent a second time within the same attempt.
                            return await base.PostAsync(requestUri, content);
                        }
                    }
                    return response;
                }
                catch
                {
                    if (retrycounter++ >= _maxRetryCount)
                    {
                        throw;
                    }
                }
                finally
                {
                    if (customheaders != null)
                    {
                        RemoveCustomHeaders(customheaders);
                    }
                }

                await Task.Delay(_retryDelay);
            }
        }

        /// <summary>
        /// gets the response message for a http post request
        /// </summary>
        /// <param name="requestUri">the uri to look up</param>
        /// <param name="content">the post content</param>
        /// <returns>resultindicating task</returns>
        public async Task<HttpResponseMessage> PostAsync(Uri requestUri, HttpContent content, Dictionary<string, string> customheaders = null)
        {
            // Uri form of the POST loop; it behaves like the string form attempt for attempt.
            var retrycounter = 1;
            while (true)
            {
                if (customheaders != null)
                {
                    await _customHeadersLock.WaitAsync();
                }
                try
                {
                    if (!_authenticator.IsAuthenticated)
                    {
                        if (!await _authenticator.Authenticate())
                        {
                            return new HttpResponseMessage(HttpStatusCode.Unauthorized);
                        }
                    }
                    SetupOAuthHeaders();
                    if (customheaders != null)
                    {
                        AddCustomHeaders(customheaders);
                    }
                    // Content headers such as Content-Type come from the HttpContent, not from
                    // customheaders, since adding them to DefaultRequestHeaders throws.
                    var response = await base.PostAsync(requestUri, content);
                    if (response.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        if (await _authenticator.Authenticate(true))
                        {
                            SetupOAuthHeaders();
                            return await base.PostAsync(requestUri, content);
                        }
                    }
                    return response;
                }
                catch
                {
                    // Retries do not look at whether the failed send reached the server; every
                    // caught exception leads to another POST while attempts remain.
                    if (retrycounter++ >= _maxRetryCount)
                    {
                        throw;
                    }
                }
                finally
                {
                    if (customheaders != null)
                    {
                        RemoveCustomHeaders(customheaders);
                    }
                }

                await Task.Delay(_retryDelay);
            }
        }

        /// <summary>
        /// gets the response message for a http post request
        /// </summary>
        /// <param name="requestUri">the uri to look up</param>
        /// <param name="content">the post content</param>
        /// <returns>resultindicating task</returns>
        public async Task<HttpResponseMessage> PostAsync(string requestUri, HttpContent content, CancellationToken cancellationToken, Dictionary<string, string> customheaders = null)
        {
            // POST loop with a token passed to both sends.
            var retrycounter = 1;
            while (true)
            {
                if (customheaders != null)
                {
                    await _customHeadersLock.WaitAsync();
                }
                try
                {
                    if (!_authenticator.IsAuthenticated)
                    {
                        if (!await _authenticator.Authenticate())
                        {
                            return new HttpResponseMessage(HttpStatusCode.Unauthorized);
                        }
                    }
                    SetupOAuthHeaders();
                    if (customheaders != null)
                    {
                        AddCustomHeaders(customheaders);
                    }
                    var response = await base.PostAsync(requestUri, content, cancellationToken);
                    if (response.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        if (await _authenticator.Authenticate(true))
                        {
                            SetupOAuthHeaders();
                            return await base.PostAsync(requestUri, content, cancellationToken);
                        }
                    }
                    return response;
                }
                catch
                {
                    // With a token that is already canceled, every attempt throws, so with the
                    // defaults a canceled call still waits through about two seconds of pauses
                    // before the OperationCanceledException is rethrown.
                    if (retrycounter++ >= _maxRetryCount)
                    {
                        throw;
                    }
                }
                finally
                {
                    if (customheaders != null)
                    {
                        RemoveCustomHeaders(customheaders);
                    }
                }

                await Task.Delay(_retryDelay);
            }
        }

        /// <summary>
        /// gets the response message for a http post request
        /// </summary>
        /// <param name="requestUri">the uri to look up</param>
        /// <param name="content">the post content</param>
        /// <returns>resultindicating task</returns>
        public async Task<HttpResponseMessage> PostAsync(Uri requestUri, HttpContent content, CancellationToken cancellationToken, Dictionary<string, string> customheaders = null)
        {
            // Uri form of the POST loop with a token.
            var retrycounter = 1;
            while (true)
            {
                if (customheaders != null)
                {
                    await _customHeadersLock.WaitAsync();
                }
                try
                {
                    if (!_authenticator.IsAuthenticated)
                    {
                        if (!await _authenticator.Authenticate())
                        {
                            return new HttpResponseMessage(HttpStatusCode.Unauthorized);
                        }
                    }
                    SetupOAuthHeaders();
                    if (customheaders != null)
                    {
                        AddCustomHeaders(customheaders);
                    }
                    var response = await base.PostAsync(requestUri, content, cancellationToken);
                    if (response.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        if (await _authenticator.Authenticate(true))
                        {
                            SetupOAuthHeaders();
                            return await base.PostAsync(requestUri, content, cancellationToken);
                        }
                    }
                    // Either the first reply was not 401, or Authenticate(true) returned false and
                    // the 401 is passed on.
                    return response;
                }
                catch
                {
                    if (retrycounter++ >= _maxRetryCount)
                    {
                        throw;
                    }
                }
                finally
                {
                    if (customheaders != null)
                    {
                        RemoveCustomHeaders(customheaders);
                    }
                }

                await Task.Delay(_retryDelay);
            }
        }

        /// <summary>
        /// gets the response message for a http put request
        /// </summary>
        /// <param name="requestUri">the uri to look up</param>
        /// <param name="content">the put content</param>
        /// <returns>resultindicating task</returns>
        public async Task<HttpResponseMessage> PutAsync(Uri requestUri, HttpContent content, Dictionary<string, string> customheaders = null)
        {
            // Same loop for PUT; as with POST, the content object is reused on every send.
            var retrycounter = 1;
            while (true)
            {
                if (customheaders != null)
                {
                    await _customHeadersLock.WaitAsync();
                }
                try
                {
                    if (!_authenticator.IsAuthenticated)
                    {
                        if (!await _authenticator.Authenticate())
                        {
                            return new HttpResponseMessage(HttpStatusCode.Unauthorized);
                        }
                    }
                    SetupOAuthHeaders();
                    if (customheaders != null)
                    {
                        AddCustomHeaders(customheaders);
                    }
                    // The base qualifier matters here too: an unqualified two-argument call would
                    // bind to this overload with customheaders null and call itself.
                    var response = await base.PutAsync(requestUri, content);
                    if (response.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        if (await _authenticator.Authenticate(true))
                        {
                            SetupOAuthHeaders();
                            return await base.PutAsync(requestUri, content);
                        }
                    }
                    return response;
                }
                catch
                {
                    // A PUT that threw is sent again unchanged, up to MaxRetryCount sends in
                    // total, plus one 401 resend within any attempt.
                    if (retrycounter++ >= _maxRetryCount)
                    {
                        throw;
                    }
                }
                finally
                {
                    if (customheaders != null)
                    {
                        RemoveCustomHeaders(customheaders);
                    }
                }

                await Task.Delay(_retryDelay);
            }
        }

        /// <summary>
        /// gets the response message for a http put request
        /// </summary>
        /// <param name="requestUri">the uri to look up</param>
        /// <param name="content">the put content</param>
        /// <returns>resultindicating task</returns>
        public async Task<HttpResponseMessage> PutAsync(string requestUri, HttpContent content, CancellationToken cancellationToken, Dictionary<string, string> customheaders = null)
        {
            // PUT loop with a string target and a token.
            var retrycounter = 1;
            while (true)
            {
                if (customheaders != null)
                {
                    await _customHeadersLock.WaitAsync();
                }
                try
                {
                    if (!_authenticator.IsAuthenticated)
                    {
                        if (!await _authenticator.Authenticate())
                        {
                            return new HttpResponseMessage(HttpStatusCode.Unauthorized);
                        }
                    }
                    SetupOAuthHeaders();
                    if (customheaders != null)
                    {
                        AddCustomHeaders(customheaders);
                    }
                    // A string that is not a valid URI makes HttpClient throw a UriFormatException
                    // inside the try, so it is retried and fails identically until the count runs
                    // out.
                    var response = await base.PutAsync(requestUri, content, cancellationToken);
                    if (response.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        if (await _authenticator.Authenticate(true))
                        {
                            SetupOAuthHeaders();
                            return await base.PutAsync(requestUri, content, cancellationToken);
                        }
                    }
                    return response;
                }
                catch
                {
                    if (retrycounter++ >= _maxRetryCount)
                    {
                        throw;
                    }
                }
                finally
                {
                    if (customheaders != null)
                    {
                        RemoveCustomHeaders(customheaders);
                    }
                }

                await Task.Delay(_retryDelay);
            }
        }

        /// <summary>
        /// gets the response message for a http put request
        /// </summary>
        /// <param name="requestUri">the uri to look up</param>
        /// <param name="content">the put content</param>
        /// <returns>resultindicating task</returns>
        public async Task<HttpResponseMessage> PutAsync(Uri requestUri, HttpContent content, CancellationToken cancellationToken, Dictionary<string, string> customheaders = null)
        {
            // Uri form of the PUT loop with a token.
            var retrycounter = 1;
            while (true)
            {
                if (customheaders != null)
                {
                    await _customHeadersLock.WaitAsync();
                }
                try
                {
                    if (!_authenticator.IsAuthenticated)
                    {
                        if (!await _authenticator.Authenticate())
                        {
                            return new HttpResponseMessage(HttpStatusCode.Unauthorized);
                        }
                    }
                    SetupOAuthHeaders();
                    if (customheaders != null)
                    {
                        AddCustomHeaders(customheaders);
                    }
                    var response = await base.PutAsync(requestUri, content, cancellationToken);
                    if (response.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        if (await _authenticator.Authenticate(true))
                        {
                            SetupOAuthHeaders();
                            // The resend is returned whatever its status; a further 401 is not
                            // answered with a third send.
                            return await base.PutAsync(requestUri, content, cancellationToken);
                        }
                    }
                    return response;
                }
                catch
                {
                    if (retrycounter++ >= _maxRetryCount)
                    {
                        throw;
                    }
                }
                finally
                {
                    if (customheaders != null)
                    {
                        RemoveCustomHeaders(customheaders);
                    }
                }

                await Task.Delay(_retryDelay);
            }
        }

        /// <summary>
        /// gets the response message for a http delete request
        /// </summary>
        /// <param name="requestUri">the uri to look up</param>
        /// <returns>resultindicating task</returns>
        public async Task<HttpResponseMessage> DeleteAsync(Uri requestUri, Dictionary<string, string> customheaders = null)
        {
            // Same loop for DELETE, which carries no body, so each attempt resends only the URI
            // and the default headers.
            var retrycounter = 1;
            while (true)
            {
                if (customheaders != null)
                {
                    await _customHeadersLock.WaitAsync();
                }
                try
                {
                    if (!_authenticator.IsAuthenticated)
                    {
                        if (!await _authenticator.Authenticate())
                        {
                            return new HttpResponseMessage(HttpStatusCode.Unauthorized);
                        }
                    }
                    SetupOAuthHeaders();
                    if (customheaders != null)
                    {
                        AddCustomHeaders(customheaders);
                    }
                    // The base qualifier keeps this on HttpClient.DeleteAsync; an unqualified
                    // one-argument call would bind to this overload.
                    var response = await base.DeleteAsync(requestUri);
                    if (response.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        if (await _authenticator.Authenticate(true))
                        {
                            SetupOAuthHeaders();
                            return await base.DeleteAsync(requestUri);
                        }
                    }
                    return response;
                }
                catch
                {
                    if (retrycounter++ >= _maxRetryCount)
                    {
                        throw;
                    }
                }
                finally
                {
                    if (customheaders != null)
                    {
                        RemoveCustomHeaders(customheaders);
                    }
                }

                await Task.Delay(_retryDelay);
            }
        }

        /// <summary>
        /// gets the response message for a http delete request
        /// </summary>
        /// <param name="requestUri">the uri to look up</param>
        /// <returns>resultindicating task</returns>
        public async Task<HttpResponseMessage> DeleteAsync(string requestUri, CancellationToken cancellationToken, Dictionary<string, string> customheaders = null)
        {
            // DELETE loop with a string target and a token given to both sends.
            var retrycounter = 1;
            while (true)
            {
                if (customheaders != null)
                {
                    await _customHeadersLock.WaitAsync();
                }
                try
                {
                    if (!_authenticator.IsAuthenticated)
                    {
                        if (!await _authenticator.Authenticate())
                        {
                            return new HttpResponseMessage(HttpStatusCode.Unauthorized);
                        }
                    }
                    SetupOAuthHeaders();
                    if (customheaders != null)
                    {
                        AddCustomHeaders(customheaders);
                    }
                    // An invalid URI string throws inside the try, so it is caught and tried again
                    // like a network failure.
                    var response = await base.DeleteAsync(requestUri, cancellationToken);
                    if (response.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        if (await _authenticator.Authenticate(true))
                        {
                            SetupOAuthHeaders();
                            return await base.DeleteAsync(requestUri, cancellationToken);
                        }
                    }
                    return response;
                }
                catch
                {
                    if (retrycounter++ >= _maxRetryCount)
                    {
                        throw;
                    }
                }
                finally
                {
                    if (customheaders != null)
                    {
                        RemoveCustomHeaders(customheaders);
                    }
                }

                await Task.Delay(_retryDelay);
            }
        }

        /// <summary>
        /// gets the response message for a http delete request
        /// </summary>
        /// <param name="requestUri">the uri to look up</param>
        /// <returns>resultindicating task</returns>
        public async Task<HttpResponseMessage> DeleteAsync(Uri requestUri, CancellationToken cancellationToken, Dictionary<string, string> customheaders = null)
        {
            // Uri form of the DELETE loop with a token.
            var retrycounter = 1;
            while (true)
            {
                if (customheaders != null)
                {
                    await _customHeadersLock.WaitAsync();
                }
                try
                {
                    if (!_authenticator.IsAuthenticated)
                    {
                        if (!await _authenticator.Authenticate())
                        {
                            return new HttpResponseMessage(HttpStatusCode.Unauthorized);
                        }
                    }
                    SetupOAuthHeaders();
                    if (customheaders != null)
                    {
                        AddCustomHeaders(customheaders);
                    }
                    var response = await base.DeleteAsync(requestUri, cancellationToken);
                    if (response.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        if (await _authenticator.Authenticate(true))
                        {
                            SetupOAuthHeaders();
                            return await base.DeleteAsync(requestUri, cancellationToken);
                        }
                    }
                    return response;
                }
                catch
                {
                    // Rethrows the exception of the last attempt; those of earlier attempts are
                    // not kept.
                    if (retrycounter++ >= _maxRetryCount)
                    {
                        throw;
                    }
                }
                finally
                {
                    if (customheaders != null)
                    {
                        RemoveCustomHeaders(customheaders);
                    }
                }

                await Task.Delay(_retryDelay);
            }
        }

        /// <summary>
        /// sends a http request message
        /// </summary>
        /// <param name="request">the request to send</param>
        /// <returns>reponse of the http requset</returns>
        public async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, Dictionary<string, string> customheaders = null)
        {
            // Sends the caller's own message. The caller's HttpRequestMessage goes out only while
            // the counter is 1; from the second attempt on, and for every 401 resend, a copy from
            // CloneRequest is sent instead.
            var retrycounter = 1;
            while (true)
            {
                if (customheaders != null)
                {
                    await _customHeadersLock.WaitAsync();
                }
                try
                {
                    if (!_authenticator.IsAuthenticated)
                    {
                        if (!await _authenticator.Authenticate())
                        {
                            return new HttpResponseMessage(HttpStatusCode.Unauthorized);
                        }
                    }
                    SetupOAuthHeaders();
                    if (customheaders != null)
                    {
                        AddCustomHeaders(customheaders);
                    }
                    // The counter exceeds 1 only after a caught failure, for example on attempt 2
                    // of 3. HttpClient will not send a message twice, so later attempts send a
                    // fresh clone. A clone is used even when the failed attempt threw before
                    // anything was sent.
                    var response = await base.SendAsync(retrycounter > 1 ? CloneRequest(request) : request);
                    if (response.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        if (await _authenticator.Authenticate(true))
                        {
                            SetupOAuthHeaders();
                            // The resend after a 401 always clones, since the message this attempt
                            // used has already gone out once.
                            return await base.SendAsync(CloneRequest(request));
                        }
                    }
                    return response;
                }
                catch
                {
                    if (retrycounter++ >= _maxRetryCount)
                    {
                        throw;
                    }
                }
                finally
                {
                    if (customheaders != null)
                    {
                        RemoveCustomHeaders(customheaders);
                    }
                }

                await Task.Delay(_retryDelay);
            }
        }

        /// <summary>
        /// sends a http request message
        /// </summary>
        /// <param name="request">the request to send</param>
        /// <param name="cancellationToken">the cancellation token</param>
        /// <returns>reponse of the http requset</returns>
        public async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken, Dictionary<string, string> customheaders = null)
        {
            // SendAsync loop with a token, which reaches every send, clones included.
            var retrycounter = 1;
            while (true)
            {
                if (customheaders != null)
                {
                    await _customHeadersLock.WaitAsync();
                }
                try
                {
                    if (!_authenticator.IsAuthenticated)
                    {
                        if (!await _authenticator.Authenticate())
                        {
                            return new HttpResponseMessage(HttpStatusCode.Unauthorized);
                        }
                    }
                    SetupOAuthHeaders();
                    if (customheaders != null)
                    {
                        AddCustomHeaders(customheaders);
                    }
                    // Method, URI and body come from the caller's message, not from this class;
                    // only the default headers added by this class change between attempts.
                    var response = await base.SendAsync(retrycounter > 1 ? CloneRequest(request) : request, cancellationToken);
                    if (response.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        if (await _authenticator.Authenticate(true))
                        {
                            SetupOAuthHeaders();
                            return await base.SendAsync(CloneRequest(request), cancellationToken);
                        }
                    }
                    return response;
                }
                catch
                {
                    if (retrycounter++ >= _maxRetryCount)
                    {
                        throw;
                    }
                }
                finally
                {
                    if (customheaders != null)
                    {
                        RemoveCustomHeaders(customheaders);
                    }
                }

                await Task.Delay(_retryDelay);
            }
        }

        /// <summary>
        /// sends a http request message
        /// </summary>
        /// <param name="request">the request to send</param>
        /// <param name="completionOption">the completion option</param>
        /// <returns>reponse of the http requset</returns>
        public async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, HttpCompletionOption completionOption, Dictionary<string, string> customheaders = null)
        {
            // SendAsync loop with a completion option, passed to both the first send and the 401
            // resend.
            var retrycounter = 1;
            while (true)
            {
                if (customheaders != null)
                {
                    await _customHeadersLock.WaitAsync();
                }
                try
                {
                    if (!_authenticator.IsAuthenticated)
                    {
                        if (!await _authenticator.Authenticate())
                        {
                            return new HttpResponseMessage(HttpStatusCode.Unauthorized);
                        }
                    }
                    SetupOAuthHeaders();
                    if (customheaders != null)
                    {
                        AddCustomHeaders(customheaders);
                    }
                    // With ResponseHeadersRead the body of the returned response is read later by
                    // the caller, outside the retry loop.
                    var response = await base.SendAsync(retrycounter > 1 ? CloneRequest(request) : request, completionOption);
                    if (response.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        if (await _authenticator.Authenticate(true))
                        {
                            SetupOAuthHeaders();
                            return await base.SendAsync(CloneRequest(request), completionOption);
                        }
                    }
                    return response;
                }
                catch
                {
                    if (retrycounter++ >= _maxRetryCount)
                    {
                        throw;
                    }
                }
                finally
                {
                    if (customheaders != null)
                    {
                        RemoveCustomHeaders(customheaders);
                    }
                }

                await Task.Delay(_retryDelay);
            }
        }

        /// <summary>
        /// sends a http request message
        /// </summary>
        /// <param name="request">the request to send</param>
        /// <param name="completionOption">the completion option</param>
        /// <param name="cancellationToken">the cancellation token</param>
        /// <returns>reponse of the http requset</returns>
        public async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, HttpCompletionOption completionOption, CancellationToken cancellationToken, Dictionary<string, string> customheaders = null)
        {
            // SendAsync loop with both a completion option and a token.
            var retrycounter = 1;
            while (true)
            {
                if (customheaders != null)
                {
                    await _customHeadersLock.WaitAsync();
                }
                try
                {
                    if (!_authenticator.IsAuthenticated)
                    {
                        if (!await _authenticator.Authenticate())
                        {
                            return new HttpResponseMessage(HttpStatusCode.Unauthorized);
                        }
                    }
                    SetupOAuthHeaders();
                    if (customheaders != null)
                    {
                        AddCustomHeaders(customheaders);
                    }
                    // All arguments but the message are passed as given; the message is the
                    // caller's on the first attempt and a clone afterwards.
                    var response = await base.SendAsync(retrycounter > 1 ? CloneRequest(request) : request, completionOption, cancellationToken);
                    if (response.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        if (await _authenticator.Authenticate(true))
                        {
                            SetupOAuthHeaders();
                            return await base.SendAsync(CloneRequest(request), completionOption, cancellationToken);
                        }
                    }
                    return response;
                }
                catch
                {
                    if (retrycounter++ >= _maxRetryCount)
                    {
                        throw;
                    }
                }
                finally
                {
                    if (customheaders != null)
                    {
                        RemoveCustomHeaders(customheaders);
                    }
                }

                await Task.Delay(_retryDelay);
            }
        }

        /// <summary>
        /// simulate a http patch with put
        /// </summary>
        /// <param name="requestUri">the request uri</param>
        /// <param name="content">the content</param>
        /// <returns>response message for the put request</returns>
        public async Task<HttpResponseMessage> PatchAsync(Uri requestUri, HttpContent content, Dictionary<string, string> customheaders = null)
        {
            // Sends the method "PATCH" through base.SendAsync. Each attempt builds its own
            // HttpRequestMessage from the Uri and content, so no clone is needed on retry.
            var retrycounter = 1;
            while (true)
            {
                if (customheaders != null)
                {
                    await _customHeadersLock.WaitAsync();
                }
                try
                {
                    if (!_authenticator.IsAuthenticated)
                    {
                        if (!await _authenticator.Authenticate())
                        {
                            return new HttpResponseMessage(HttpStatusCode.Unauthorized);
                        }
                    }
                    SetupOAuthHeaders();
                    if (customheaders != null)
                    {
                        AddCustomHeaders(customheaders);
                    }
                    // new HttpMethod("PATCH") names the verb by its string; HttpClient sends
                    // whatever method the message carries.
                    var req = new HttpRequestMessage(new HttpMethod("PATCH"), requestUri);
                    req.Content = content;
                    var response = await base.SendAsync(req);
                    if (response.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        if (await _authenticator.Authenticate(true))
                        {
                            SetupOAuthHeaders();
                            // The 401 resend builds yet another message with the same content,
                            // because req has already been sent.
                            return await base.SendAsync(new HttpRequestMessage(new HttpMethod("PATCH"), requestUri) { Content = content });
                        }
                    }
                    return response;
                }
                catch
                {
                    if (retrycounter++ >= _maxRetryCount)
                    {
                        throw;
                    }
                }
                finally
                {
                    if (customheaders != null)
                    {
                        RemoveCustomHeaders(customheaders);
                    }
                }

                await Task.Delay(_retryDelay);
            }
        }

        /// <summary>
        /// simulate a http patch with put
        /// </summary>
        /// <param name="requestUri">the request uri</param>
        /// <param name="content">the content</param>
        /// <returns>response message for the put request</returns>
        public async Task<HttpResponseMessage> PatchAsync(string requestUri, HttpContent content, Dictionary<string, string> customheaders = null)
        {
            // String form of the PATCH loop.
            var retrycounter = 1;
            while (true)
            {
                if (customheaders != null)
                {
                    await _customHeadersLock.WaitAsync();
                }
                try
                {
                    if (!_authenticator.IsAuthenticated)
                    {
                        if (!await _authenticator.Authenticate())
                        {
                            return new HttpResponseMessage(HttpStatusCode.Unauthorized);
                        }
                    }
                    SetupOAuthHeaders();
                    if (customheaders != null)
                    {
                        AddCustomHeaders(customheaders);
                    }
                    // The HttpRequestMessage constructor turns the string into a relative or
                    // absolute Uri; an invalid string throws a UriFormatException inside the try,
                    // which is caught and retried.
                    var request = new HttpRequestMessage(new HttpMethod("PATCH"), requestUri);
                    request.Content = content;
                    var response = await base.SendAsync(request);
                    if (response.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        if (await _authenticator.Authenticate(true))
                        {
                            SetupOAuthHeaders();
                            // Same fresh-message resend as in the Uri form, with the same content
                            // object.
                            return await base.SendAsync(new HttpRequestMessage(new HttpMethod("PATCH"), requestUri) { Content = content });
                        }
                    }
                    return response;
                }
                catch
                {
                    if (retrycounter++ >= _maxRetryCount)
                    {
                        throw;
                    }
                }
                finally
                {
                    if (customheaders != null)
                    {
                        RemoveCustomHeaders(customheaders);
                    }
                }

                await Task.Delay(_retryDelay);
            }
        }

        /// <summary>
        /// simulate a http patch with put
        /// </summary>
        /// <param name="requestUri">the request uri</param>
        /// <param name="content">the content</param>
        /// <returns>response message for the put request</returns>
        public async Task<HttpResponseMessage> PatchAsync(string requestUri, HttpContent content, CancellationToken cancellationToken, Dictionary<string, string> customheaders = null)
        {
            // PATCH loop with a string target and a token passed to both sends.
            var retrycounter = 1;
            while (true)
            {
                if (customheaders != null)
                {
                    await _customHeadersLock.WaitAsync();
                }
                try
                {
                    if (!_authenticator.IsAuthenticated)
                    {
                        if (!await _authenticator.Authenticate())
                        {
                            return new HttpResponseMessage(HttpStatusCode.Unauthorized);
                        }
                    }
                    SetupOAuthHeaders();
                    if (customheaders != null)
                    {
                        AddCustomHeaders(customheaders);
                    }
                    var request = new HttpRequestMessage(new HttpMethod("PATCH"), requestUri);
                    request.Content = content;
                    // A canceled token makes this throw, and the catch retries it like any other
                    // failure until MaxRetryCount attempts have been made.
                    var response = await base.SendAsync(request,cancellationToken);
                    if (response.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        if (await _authenticator.Authenticate(true))
                        {
                            SetupOAuthHeaders();
                            return await base.SendAsync(new HttpRequestMessage(new HttpMethod("PATCH"), requestUri) { Content = content }, cancellationToken);
                        }
                    }
                    return response;
                }
                catch
                {
                    if (retrycounter++ >= _maxRetryCount)
                    {
                        throw;
                    }
                }
                finally
                {
                    if (customheaders != null)
                    {
                        RemoveCustomHeaders(customheaders);
                    }
                }

                await Task.Delay(_retryDelay);
            }
        }

        /// <summary>
        /// simulate a http patch with put
        /// </summary>
        /// <param name="requestUri">the request uri</param>
        /// <param name="content">the content</param>
        /// <returns>response message for the put request</returns>
        public async Task<HttpResponseMessage> PatchAsync(Uri requestUri, HttpContent content, CancellationToken cancellationToken, Dictionary<string, string> customheaders = null)
        {
            // PATCH loop with a Uri target and a token.
            var retrycounter = 1;
            while (true)
            {
                if (customheaders != null)
                {
                    await _customHeadersLock.WaitAsync();
                }
                try
                {
                    if (!_authenticator.IsAuthenticated)
                    {
                        if (!await _authenticator.Authenticate())
                        {
                            return new HttpResponseMessage(HttpStatusCode.Unauthorized);
                        }
                    }
                    SetupOAuthHeaders();
                    if (customheaders != null)
                    {
                        AddCustomHeaders(customheaders);
                    }
                    // A new message each attempt keeps HttpClient's one-send rule; the HttpContent
                    // object is still the one the caller passed.
                    var request = new HttpRequestMessage(new HttpMethod("PATCH"), requestUri);
                    request.Content = content;
                    var response = await base.SendAsync(request, cancellationToken);
                    if (response.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        if (await _authenticator.Authenticate(true))
                        {
                            SetupOAuthHeaders();
                            return await base.SendAsync(new HttpRequestMessage(new HttpMethod("PATCH"), requestUri) { Content = content }, cancellationToken);
                        }
                    }
                    return response;
                }
                catch
                {
                    // The last exception escapes only after the finally has removed the custom
                    // headers and freed the semaphore.
                    if (retrycounter++ >= _maxRetryCount)
                    {
                        throw;
                    }
                }
                finally
                {
                    if (customheaders != null)
                    {
                        RemoveCustomHeaders(customheaders);
                    }
                }

                // No pause follows the final attempt, since the rethrow above leaves the loop
                // first.
                await Task.Delay(_retryDelay);
            }
        }
        #endregion Public Methods
    }
}
