// Stand-in replacement of the Dropbox and Google Drive hosts that 003's storage and sign-in call (DropboxFS/DropboxFolder/
// DropboxFile, GoogleDriveFS/GoogleDriveFolder/GoogleDriveFile, DropboxAuthenticator and GoogleAuthenticator through
// OAuth2Authenticator): the authorize and token endpoints and the file routes, served from memory on 127.0.0.1.
// Start: dotnet run --project stubs/CloudHosts -- 5191
// Point the library at it (all on http://127.0.0.1:5191):
//   DropboxAuthenticator._authorizeUrl = /dropbox/oauth2/authorize; DropboxFS.HttpClient and HttpContentClient BaseAddress = /dropbox/2/
//   GoogleAuthenticator._authorizeUrl = /google/o/oauth2/auth, _accessTokenUrl = /google/oauth2/v4/token;
//   GoogleDriveFS.HttpClient BaseAddress = /google/drive/v3/, HttpUploadClient BaseAddress = /google/upload/drive/v3/
using System.IO;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;

namespace CloudHosts
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 5191;
            WebApplicationBuilder builder = WebApplication.CreateBuilder();
            builder.WebHost.UseUrls($"http://127.0.0.1:{port}");
            WebApplication app = builder.Build();

            var dropboxSignIns = new SignIns();
            var googleSignIns = new SignIns();
            var dropbox = new Dropbox();
            var drive = new Drive();
            app.MapGet("/dropbox/oauth2/authorize", ctx => dropboxSignIns.Authorize(ctx));
            app.MapPost("/dropbox/2/{**op}", ctx => dropbox.Handle(ctx, dropboxSignIns));
            app.MapGet("/google/o/oauth2/auth", ctx => googleSignIns.Authorize(ctx));
            app.MapPost("/google/oauth2/v4/token", ctx => googleSignIns.Token(ctx));
            app.MapMethods("/google/{api}/{**path}", new[] { "GET", "POST", "PATCH", "DELETE" }, ctx => drive.Handle(ctx, googleSignIns));
            app.Run();
        }

        internal static async Task<byte[]> ReadBody(HttpContext ctx)
        {
            using (var body = new MemoryStream())
            {
                await ctx.Request.Body.CopyToAsync(body);
                return body.ToArray();
            }
        }

        /// <summary>
        /// Answers with the bytes of a file when there are any, else with the JSON (if any).
        /// </summary>
        internal static async Task Send(HttpContext ctx, int status, JsonNode json, byte[] data = null)
        {
            ctx.Response.StatusCode = status;
            if (data != null)
            {
                ctx.Response.ContentType = "application/octet-stream";
                await ctx.Response.Body.WriteAsync(data);
            }
            else if (json != null)
            {
                ctx.Response.ContentType = "application/json";
                await ctx.Response.WriteAsync(json.ToJsonString());
            }
        }
    }
}
