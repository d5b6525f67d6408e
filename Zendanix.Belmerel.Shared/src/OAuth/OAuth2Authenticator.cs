/*
 * Runs an OAuth 2.0 sign-in: StartAuthenticationSequence builds the authorize URL with a state
 * value and hands it to a caller-supplied browser delegate, and FinishAuthentication parses the
 * redirect string the caller passes back. For response type "code" it exchanges the code at the
 * token endpoint; for "token" it reads the token from the URL fragment. Outcomes are reported
 * through the Completed and Failed events, not return values. The two calls share _state, so
 * StartAuthenticationSequence must run first or the state check fails. RequestAccessTokenAsync
 * posts arbitrary parameters to the token endpoint and returns the JSON reply as a dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

using Zendanix.Belmerel.Shared;
using Zendanix.Belmerel.Shared.REST;

namespace Zendanix.Belmerel.Shared.OAuth
{
	public class OAuth2Authenticator
	{
		private string _clientID;
		private string _clientSecret;
		private string _scopes;
		private string _responsetype;
		private Uri _authorizeUrl;
		private Uri _redirectUrl;
		private Uri _accessTokenUrl;
		/// <summary>
		/// Receives the finished authorize URI together with InstanceID.
		/// </summary>
		private Action<Uri, Guid> _startBrowserDelegate;
		/// <summary>
		/// Null until StartAuthenticationSequence sets it; IsExpectedState clears it on a match, so
		/// replaying the same redirect fails the state check.
		/// </summary>
		private string _state;

		private Guid _instanceid = Guid.NewGuid();
		public Guid InstanceID { get { return _instanceid; } }

		/// <summary>
		/// Only clientID and the URIs and delegate are checked; a responsetype other than "code" or
		/// "token" makes FinishAuthentication raise no event for a non-empty redirect.
		/// </summary>
		public OAuth2Authenticator(
			string clientID,
			string clientSecret,
			string responsetype,
			string scopes,
			Uri authorizeUrl,
			Uri redirectUrl,
			Uri accessTokenUrl,
			Action<Uri, Guid> startBrowserDelegate)
		{
			if (string.IsNullOrEmpty(clientID))
			{
				throw new ArgumentException("'clientID' must be non-empty");
			}
			if (authorizeUrl == null)
			{
				throw new ArgumentNullException("authorizeUrl");
			}
			if (redirectUrl == null)
			{
				throw new ArgumentNullException("redirectUrl");
			}
			if (accessTokenUrl == null)
			{
				throw new ArgumentNullException("accessTokenUrl");
			}
			if (startBrowserDelegate == null)
			{
				throw new ArgumentNullException("startBrowserDelegate");
			}

			_clientID = clientID;
			_clientSecret = clientSecret;
			_scopes = scopes;
			_responsetype = responsetype;
			_authorizeUrl = authorizeUrl;
			_redirectUrl = redirectUrl;
			_accessTokenUrl = accessTokenUrl;
			_startBrowserDelegate = startBrowserDelegate;
		}

		/// <summary>
		/// Keys are appended as given and values URL-encoded, joined with '&amp;', and sent as the
		/// query string of a POST; a non-success status throws OAuth2Exception.
		/// </summary>
		public async Task<Dictionary<string, string>> RequestAccessTokenAsync(Dictionary<string, string> parameters)
		{
			if (parameters == null)
			{
				throw new ArgumentNullException("parameters");
			}

			using (var httpclient = new System.Net.Http.HttpClient())
			{
				StringBuilder sb = new StringBuilder();

				foreach (var each in parameters)
				{
					sb.Append(each.Key + "=" + RESTUtil.EncodeURLString(each.Value) + "&");
				}

				// Drops the trailing separator; an empty dictionary yields a URL ending in "?".
				var paras = sb.ToString().Trim('&');

				var httpMessage = new System.Net.Http.HttpRequestMessage();
				httpMessage.RequestUri = new Uri(string.Format("{0}?{1}", _accessTokenUrl, paras));
				httpMessage.Method = System.Net.Http.HttpMethod.Post;

				var response = await httpclient.SendAsync(httpMessage);

				if (response.IsSuccessStatusCode)
				{
					return RESTUtil.DeserializeFromJson<Dictionary<string, string>>(await response.Content.ReadAsStringAsync());
				}

				throw new OAuth2Exception("Failed to refresh access token.");
			}
		}

		/// <summary>
		/// Builds the query in order client_id, redirect_uri, response_type (unencoded, only if
		/// set), scope, state, then custom parameters.
		/// </summary>
		public async void StartAuthenticationSequence(List<(string, string)> customparameters = null)
		{
			StringBuilder sb = new StringBuilder();

			sb.Append("client_id=" + RESTUtil.EncodeURLString(_clientID) + "&");
			sb.Append("redirect_uri=" + RESTUtil.EncodeURLString(_redirectUrl.ToString()) + "&");
			if (!string.IsNullOrEmpty(_responsetype))
			{
				sb.Append("response_type=" + _responsetype + "&");
			}
			sb.Append("scope=" + RESTUtil.EncodeURLString(_scopes) + "&");

			// A caller-supplied "state" becomes the expected value and no generated state is
			// added; the custom pair itself is appended by the loop below, so it appears once. A
			// null value expects an empty state, which a redirect with no state matches.
			var customstate = customparameters?.Where(x => x.Item1 == "state").ToList();
			if (customstate != null && customstate.Count > 0)
			{
				_state = customstate[0].Item2 ?? string.Empty;
			}
			else
			{
				_state = CreateState();
				sb.Append("state=" + RESTUtil.EncodeURLString(_state) + "&");
			}

			if(customparameters != null)
			{
				foreach (var each in customparameters)
				{
					sb.Append(each.Item1 + "=" + RESTUtil.EncodeURLString(each.Item2) + "&");
				}
			}

			// Setting Query replaces any query already on the authorize URL.
			var uri = new UriBuilder(_authorizeUrl.AbsoluteUri);
			uri.Query = sb.ToString().Trim('&');
			_startBrowserDelegate(uri.Uri, _instanceid);
		}

		public async Task FinishAuthentication(string redirectstring)
		{
			BelmerelApplicationBase.Current.LogMessage("Redirect string received.");

			if (string.IsNullOrEmpty(redirectstring))
			{
				OnFailed("Authorization cancelled.");
				return;
			}

			if (_responsetype == "code")
			{
				var redirectParts = redirectstring.Split(new string[] { _redirectUrl.OriginalString + "?" }, StringSplitOptions.RemoveEmptyEntries);

				if (redirectParts.Length < 1)
				{
					OnFailed("Invalid redirect string.");

					return;
				}

				var pairs = redirectParts[0].Split('&');

				var query = new Dictionary<string, string>();

				foreach (var pair in pairs)
				{
					// Only the first two '=' pieces are used, so "a=b=c" stores "b";
					// Dictionary.Add throws on a repeated key.
					var keyValue = pair.Split('=');
					{
						if (keyValue.Length >= 2)
						{
							query.Add(keyValue[0], keyValue[1]);
						}
					}
				}

				// State is verified before the code is read, so a mismatched redirect fails even
				// if it carries a code.
				if (!IsExpectedState(query))
				{
					OnFailed("Invalid redirect string.");
					return;
				}

				if (!query.ContainsKey("code") || string.IsNullOrEmpty(query["code"]))
				{
					OnFailed("Authorization cancelled.");
					return;
				}

				// The code is percent-decoded here and re-encoded when added to the token request.
				var code = Uri.UnescapeDataString(query.Get("code"));

				using (var httpclient = new System.Net.Http.HttpClient())
				{
					StringBuilder sb = new StringBuilder();

					sb.Append("client_id=" + RESTUtil.EncodeURLString(_clientID) + "&");
					if (!string.IsNullOrEmpty(_clientSecret))
					{
						sb.Append("client_secret=" + RESTUtil.EncodeURLString(_clientSecret) + "&");
					}
					sb.Append("code=" + RESTUtil.EncodeURLString(code) + "&");
					sb.Append("redirect_uri=" + RESTUtil.EncodeURLString(_redirectUrl.AbsoluteUri) + "&");
					sb.Append("grant_type=authorization_code&");

					var paras = sb.ToString().Trim('&');

					var httpMessage = new System.Net.Http.HttpRequestMessage();
					httpMessage.RequestUri = new Uri(string.Format("{0}?{1}", _accessTokenUrl, paras));
					httpMessage.Method = System.Net.Http.HttpMethod.Post;

					var response = await httpclient.SendAsync(httpMessage);

					if (response.IsSuccessStatusCode)
					{
						var tokendic = RESTUtil.DeserializeFromJson<Dictionary<string, string>>(await response.Content.ReadAsStringAsync());

						if (!tokendic.ContainsKey("access_token") || string.IsNullOrEmpty(tokendic["access_token"]))
						{
							OnFailed("Authorization cancelled.");
							return;
						}

						var account = new OAuth2Account();

						account.AccessToken = tokendic.Get("access_token");
						account.AccessTokenSchema = tokendic.Get("token_type");
						account.RefreshToken = tokendic.Get("refresh_token");
						// expires_in is seconds, e.g. "3600" sets ExpiresAt one hour from now; a
						// missing or non-numeric value leaves it unset.
						if (Int32.TryParse(tokendic.Get("expires_in"), out var expiresIn))
						{
							account.ExpiresAt = DateTimeOffset.Now.AddSeconds(expiresIn);
						}
						account.AllParameters = tokendic;

						OnCompleted(true, account);

						return;
					}

					OnFailed("Failed to obtain access token.");
				}
			}

			// A separate check, not an else; the code branch leaves this false, so at most one
			// branch runs.
			if (_responsetype == "token")
			{
				// Requires exactly one '#'; the fragment holds the token parameters.
				var parts = redirectstring.Split('#');

				if (parts.Length != 2)
				{
					OnFailed("Invalid redirect string.");

					return;
				}

				var paras = parts[1].Split('&');

				// An error in the fragment is reported before state is checked;
				// "error=access_denied" fails with "access_denied", undecoded.
				var error = paras.FirstOrDefault(x => x.StartsWith("error="));
				if (!string.IsNullOrEmpty(error))
				{
					OnFailed(error.Split('=')[1]);

					return;
				}

				var tokendic = new Dictionary<string, string>();

				foreach (var one in paras)
				{
					var item = one.Split('=');

					if (item.Length >= 2)
					{
						// Values stay percent-encoded here, unlike the code in the other branch.
						tokendic.Add(item[0], item[1]);
					}
				}

				if (!IsExpectedState(tokendic))
				{
					OnFailed("Invalid redirect string.");
					return;
				}

				if (!tokendic.ContainsKey("access_token") || string.IsNullOrEmpty(tokendic["access_token"]))
				{
					OnFailed("Authorization cancelled.");
					return;
				}

				var account = new OAuth2Account();

				account.AccessToken = tokendic.Get("access_token");
				// The fragment's token_type is ignored; the scheme is always "Bearer".
				account.AccessTokenSchema = "Bearer";
				account.RefreshToken = tokendic.Get("refresh_token");
				if (Int32.TryParse(tokendic.Get("expires_in"), out var expiresIn))
				{
					account.ExpiresAt = DateTimeOffset.Now.AddSeconds(expiresIn);
				}
				account.AllParameters = tokendic;

				OnCompleted(true, account);
			}
		}

		/// <summary>
		/// 32 random bytes become 64 lowercase hex characters, which need no URL encoding, so the
		/// value returns unchanged in the redirect.
		/// </summary>
		private static string CreateState()
		{
			var bytes = new byte[32];
			using (var rng = System.Security.Cryptography.RandomNumberGenerator.Create())
			{
				rng.GetBytes(bytes);
			}
			return string.Concat(bytes.Select(b => b.ToString("x2")));
		}

		/// <summary>
		/// Matches the received state first as-is, then after turning '+' into space and
		/// percent-decoding; a match clears _state so it can succeed once. A missing state is
		/// compared as an empty string.
		/// </summary>
		private bool IsExpectedState(Dictionary<string, string> values)
		{
			var expected = _state;
			if (expected == null)
			{
				return false;
			}

			string received;
			if (!values.TryGetValue("state", out received) || received == null)
			{
				received = string.Empty;
			}

			if (received == expected)
			{
				_state = null;
				return true;
			}

			string decoded;
			try
			{
				decoded = Uri.UnescapeDataString(received.Replace('+', ' '));
			}
			catch (UriFormatException)
			{
				return false;
			}

			if (decoded == expected)
			{
				_state = null;
				return true;
			}

			return false;
		}

		public event EventHandler<OAuth2AuthenticatorErrorEventArgs> Failed;

		/// <summary>
		/// Handlers run synchronously on the calling thread; with no subscribers the failure is
		/// dropped.
		/// </summary>
		protected void OnFailed(string message)
		{
			Failed?.Invoke(this, new OAuth2AuthenticatorErrorEventArgs(message));
		}

		public event EventHandler<OAuth2AuthenticatorCompletedEventArgs> Completed;

		protected void OnCompleted(bool isAuthenticated, OAuth2Account account)
		{
			Completed?.Invoke(this, new OAuth2AuthenticatorCompletedEventArgs(isAuthenticated, account));
		}
	}

	/// <summary>
	/// The shown callers pass only true for IsAuthenticated; failures go through the Failed event
	/// instead.
	/// </summary>
	public class OAuth2AuthenticatorCompletedEventArgs
	{
		public OAuth2AuthenticatorCompletedEventArgs(bool isAuthenticated, OAuth2Account account)
		{
			IsAuthenticated = isAuthenticated;
			Account = account;
		}

		public bool IsAuthenticated { get; protected set; }

		public OAuth2Account Account { get; protected set; }
	}

	public class OAuth2AuthenticatorErrorEventArgs
	{
		public OAuth2AuthenticatorErrorEventArgs(string message)
		{
			Message = message;
		}

		public string Message { get; protected set; }
	}

	/// <summary>
	/// Thrown by RequestAccessTokenAsync when the token endpoint returns a non-success status.
	/// </summary>
	public class OAuth2Exception : Exception
	{
		public OAuth2Exception() : base()
		{
		}

		public OAuth2Exception(string message) : base(message)
		{
		}
	}
}
