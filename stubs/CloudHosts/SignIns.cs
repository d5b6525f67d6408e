// Part of the CloudHosts stand-in: one provider's OAuth 2 sign-in. The authorize page consents at once and redirects to
// the client's redirect_uri with an access token in the fragment (response_type=token, Dropbox) or a code in the query
// (response_type=code, Google); the token endpoint trades a code or a refresh token for a new access token. The file
// routes take only the access tokens issued here.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;

namespace CloudHosts
{
    class SignIns
    {
        readonly HashSet<string> _accessTokens = new HashSet<string>();
        readonly Dictionary<string, (string Client, string Redirect)> _codes = new Dictionary<string, (string, string)>();
        readonly Dictionary<string, string> _refreshTokens = new Dictionary<string, string>();

        static string NewToken() => Guid.NewGuid().ToString("N");

        public Task Authorize(HttpContext ctx)
        {
            string client = ctx.Request.Query["client_id"], redirect = ctx.Request.Query["redirect_uri"], state = ctx.Request.Query["state"];
            if (string.IsNullOrEmpty(client) || !Uri.TryCreate(redirect, UriKind.Absolute, out _))
                return Program.Send(ctx, 400, new JsonObject { ["error"] = "invalid_request" });

            string answer;
            lock (this)
            {
                switch ((string)ctx.Request.Query["response_type"])
                {
                    case "token":
                        string token = NewToken();
                        _accessTokens.Add(token);
                        answer = "#access_token=" + token + "&token_type=bearer&expires_in=14400";
                        break;
                    case "code":
                        string code = NewToken();
                        _codes[code] = (client, redirect);
                        answer = "?code=" + code;
                        break;
                    default:
                        return Program.Send(ctx, 400, new JsonObject { ["error"] = "unsupported_response_type" });
                }
            }
            ctx.Response.Redirect(redirect + answer + (state == null ? string.Empty : "&state=" + Uri.EscapeDataString(state)));
            return Task.CompletedTask;
        }

        /// <summary>
        /// The parameters come in the query string, as the clients send them.
        /// </summary>
        public Task Token(HttpContext ctx)
        {
            IQueryCollection q = ctx.Request.Query;
            string client = q["client_id"], code = q["code"], refresh = q["refresh_token"];
            var answer = new JsonObject();
            lock (this)
            {
                if (q["grant_type"] == "authorization_code" && code != null && _codes.Remove(code, out var issued) && issued.Client == client && issued.Redirect == q["redirect_uri"])
                {
                    answer["refresh_token"] = refresh = NewToken();
                    _refreshTokens[refresh] = client;
                }
                else if (q["grant_type"] != "refresh_token" || refresh == null || !_refreshTokens.TryGetValue(refresh, out var owner) || owner != client)
                    return Program.Send(ctx, 400, new JsonObject { ["error"] = "invalid_grant" });

                string token = NewToken();
                _accessTokens.Add(token);
                answer["access_token"] = token;
            }
            answer["token_type"] = "Bearer";
            answer["expires_in"] = 3599;
            return Program.Send(ctx, 200, answer);
        }

        public bool Allows(HttpRequest request)
        {
            string header = request.Headers.Authorization;
            lock (this)
                return header != null && header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) && _accessTokens.Contains(header.Substring(7));
        }
    }
}
