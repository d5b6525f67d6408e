// Part of the CloudHosts stand-in: the Google Drive v3 routes that GoogleDriveFS, GoogleDriveFolder and GoogleDriveFile
// call (/google/drive/v3/files... and the media upload under /google/upload/drive/v3/files/{id}), over in-memory items
// with an id, a name, a MIME type, parents and content. "root" is the drive's top folder. Unknown ids answer 404.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;

namespace CloudHosts
{
    class Drive
    {
        const string FolderType = "application/vnd.google-apps.folder";

        class Item
        {
            public string Id, Name, MimeType;
            public List<string> Parents = new List<string>();
            public byte[] Data = new byte[0];
        }

        readonly Dictionary<string, Item> _items = new Dictionary<string, Item> { ["root"] = new Item { Id = "root", Name = "My Drive", MimeType = FolderType } };

        public async Task Handle(HttpContext ctx, SignIns signIns)
        {
            if (!signIns.Allows(ctx.Request))
            {
                await Program.Send(ctx, 401, new JsonObject { ["error"] = new JsonObject { ["code"] = 401, ["message"] = "Invalid Credentials" } });
                return;
            }
            string api = (string)ctx.Request.RouteValues["api"];
            string[] path = ((string)ctx.Request.RouteValues["path"] ?? string.Empty).Split('/', StringSplitOptions.RemoveEmptyEntries);
            byte[] body = await Program.ReadBody(ctx);
            int status;
            JsonNode answer;
            byte[] data;
            lock (_items)
            {
                // Only a simple media upload onto an existing file is served here. Drive's
                // multipart and resumable uploads answer 400, and an upload that creates a file
                // answers 404.
                if (api == "upload" && path.Length == 4 && path[0] == "drive" && path[1] == "v3" && path[2] == "files" && ctx.Request.Method == "PATCH")
                    (status, answer, data) = Upload(path[3], ctx.Request.Query["uploadType"], body);
                else if (api == "drive" && path.Length >= 2 && path.Length <= 3 && path[0] == "v3" && path[1] == "files")
                    (status, answer, data) = Files(ctx.Request, path.Length == 3 ? path[2] : null, body);
                else
                    (status, answer, data) = (404, null, null);
            }
            await Program.Send(ctx, status, answer, data);
        }

        (int, JsonNode, byte[]) Files(HttpRequest request, string id, byte[] body)
        {
            Item item = null;
            if (id != null && !_items.TryGetValue(id, out item))
                return NotFound(id);
            switch (request.Method)
            {
                case "GET" when id == null:
                    // Every match comes back in one list with no nextPageToken, whereas the real
                    // Drive API pages its results.
                    return List(request.Query["q"]);
                case "GET":
                    if (request.Query["alt"] == "media")
                        return item.MimeType == FolderType ? (403, Message(403, "Only files with binary content can be downloaded."), null) : (200, null, item.Data);
                    return (200, Metadata(item), null);
                case "POST" when id == null:
                    JsonNode created = Parse(body);
                    item = new Item { Id = Guid.NewGuid().ToString("N"), Name = (string)created?["name"] ?? "Untitled", MimeType = (string)created?["mimeType"] ?? "application/octet-stream" };
                    item.Parents.AddRange((created?["parents"] as JsonArray)?.Select(x => (string)x) ?? new[] { "root" });
                    string missing = item.Parents.FirstOrDefault(x => !IsFolder(x));
                    if (missing != null)
                        return NotFound(missing);
                    _items[item.Id] = item;
                    return (200, Metadata(item), null);
                case "PATCH":
                    var add = ((string)request.Query["addParents"] ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries);
                    string absent = add.FirstOrDefault(x => !IsFolder(x));
                    if (absent != null)
                        return NotFound(absent);
                    item.Parents.RemoveAll(x => ((string)request.Query["removeParents"] ?? string.Empty).Split(',').Contains(x));
                    item.Parents.AddRange(add.Except(item.Parents));
                    item.Name = (string)Parse(body)?["name"] ?? item.Name;
                    return (200, Metadata(item), null);
                case "DELETE":
                    if (id == "root")
                        return (403, Message(403, "The root folder cannot be deleted."), null);
                    Delete(id);
                    return (204, null, null);
                default:
                    return (405, null, null);
            }
        }

        /// <summary>
        /// The query the folders ask with, "'ID' in parents and trashed = false"; without a query, every item.
        /// </summary>
        (int, JsonNode, byte[]) List(string q)
        {
            IEnumerable<Item> items = _items.Values.Where(x => x.Id != "root");
            if (q != null)
            {
                // Only this one query form is understood here; any other query answers 400,
                // although the real API accepts its full query language.
                Match m = Regex.Match(q, @"^'((?:[^'\\]|\\.)*)' in parents and trashed = false$");
                if (!m.Success)
                    return (400, Message(400, "Invalid Value"), null);
                string parent = Regex.Replace(m.Groups[1].Value, @"\\(.)", "$1");
                items = items.Where(x => x.Parents.Contains(parent));
            }
            return (200, new JsonObject { ["kind"] = "drive#fileList", ["incompleteSearch"] = false, ["files"] = new JsonArray(items.Select(Metadata).ToArray()) }, null);
        }

        (int, JsonNode, byte[]) Upload(string id, string uploadType, byte[] body)
        {
            if (!_items.TryGetValue(id, out Item item))
                return NotFound(id);
            if (uploadType != "media" || item.MimeType == FolderType)
                return (400, Message(400, "Invalid upload request."), null);
            item.Data = body;
            return (200, Metadata(item), null);
        }

        /// <summary>
        /// Deletes the item and, for a folder, all it holds.
        /// </summary>
        void Delete(string id)
        {
            _items.Remove(id);
            foreach (Item child in _items.Values.Where(x => x.Parents.Contains(id)).ToList())
                Delete(child.Id);
        }

        bool IsFolder(string id) => _items.TryGetValue(id, out Item item) && item.MimeType == FolderType;

        static JsonNode Parse(byte[] body) => body.Length == 0 ? null : JsonNode.Parse(Encoding.UTF8.GetString(body));

        /// <summary>
        /// This always includes parents and ignores any fields parameter. The real v3 API returns
        /// only kind, id, name and mimeType unless fields asks for more.
        /// </summary>
        static JsonNode Metadata(Item item) => new JsonObject
        {
            ["kind"] = "drive#file",
            ["id"] = item.Id,
            ["name"] = item.Name,
            ["mimeType"] = item.MimeType,
            ["parents"] = new JsonArray(item.Parents.Select(x => (JsonNode)x).ToArray())
        };

        static JsonNode Message(int code, string message) => new JsonObject { ["error"] = new JsonObject { ["code"] = code, ["message"] = message } };

        static (int, JsonNode, byte[]) NotFound(string id) => (404, Message(404, "File not found: " + id + "."), null);
    }
}
