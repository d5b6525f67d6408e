// Part of the CloudHosts stand-in: the Dropbox API v2 file routes that DropboxFolder and DropboxFile call (api and
// content host in one, under /dropbox/2/), over an in-memory tree of folders and files addressed by path ("" is the
// root, "/a/b" below it; case is ignored as Dropbox does). Errors answer 409 with an error_summary such as
// "path/not_found/" or "path/conflict/file/".
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;

namespace CloudHosts
{
    class Dropbox
    {
        class Entry
        {
            public string Path, Id;
            public bool Folder;
            public byte[] Data;
        }

        readonly Dictionary<string, Entry> _entries = new Dictionary<string, Entry>(StringComparer.OrdinalIgnoreCase);
        int _lastId;

        public async Task Handle(HttpContext ctx, SignIns signIns)
        {
            if (!signIns.Allows(ctx.Request))
            {
                await Program.Send(ctx, 401, new JsonObject { ["error_summary"] = "invalid_access_token/" });
                return;
            }
            string op = (string)ctx.Request.RouteValues["op"];
            byte[] body = await Program.ReadBody(ctx);
            // upload and download take their arguments from a header, the others from the JSON body
            bool content = op == "files/upload" || op == "files/download";
            string json = content ? ctx.Request.Headers["Dropbox-API-Arg"].ToString() : Encoding.UTF8.GetString(body);
            JsonNode arg;
            try
            {
                arg = JsonNode.Parse(json);
            }
            catch (Exception)
            {
                await Program.Send(ctx, 400, null);
                return;
            }
            int status;
            JsonNode answer;
            byte[] data;
            lock (_entries)
                (status, answer, data) = Answer(op, arg, content ? body : null);
            await Program.Send(ctx, status, answer, data);
        }

        (int, JsonNode, byte[]) Answer(string op, JsonNode arg, byte[] body)
        {
            string path = Normalize(arg?["path"]);
            Entry entry;
            switch (op)
            {
                case "files/list_folder":
                    // A path that names a file answers path/not_found/ here, whereas Dropbox
                    // answers path/not_folder/.
                    if (path.Length > 0 && !IsFolder(path))
                        return Error("path/not_found/");
                    var entries = _entries.Values.Where(x => string.Equals(Parent(x.Path), path, StringComparison.OrdinalIgnoreCase)).Select(Metadata);
                    // The listing is always one page with has_more false, and
                    // files/list_folder/continue is not served, whereas real Dropbox can split a
                    // long listing across calls.
                    return (200, new JsonObject { ["entries"] = new JsonArray(entries.ToArray()), ["cursor"] = Guid.NewGuid().ToString("N"), ["has_more"] = false }, null);
                case "files/get_metadata":
                    return _entries.TryGetValue(path, out entry) ? (200, Metadata(entry), null) : Error("path/not_found/");
                case "files/create_folder_v2":
                    return Add(path, true, null, false);
                case "files/upload":
                    return Add(path, false, body, (string)arg?["mode"] == "overwrite");
                case "files/download":
                    // Only the bytes are sent; Dropbox also returns the file's metadata in the
                    // Dropbox-API-Result header.
                    return _entries.TryGetValue(path, out entry) && !entry.Folder ? (200, null, entry.Data) : Error("path/not_found/");
                case "files/delete_v2":
                    if (!_entries.TryGetValue(path, out entry))
                        return Error("path_lookup/not_found/");
                    foreach (string key in Below(path))
                        _entries.Remove(key);
                    return (200, new JsonObject { ["metadata"] = Metadata(entry) }, null);
                case "files/move_v2":
                    string from = Normalize(arg?["from_path"]), to = Normalize(arg?["to_path"]);
                    if (!_entries.TryGetValue(from, out entry))
                        return Error("from_lookup/not_found/");
                    if (_entries.ContainsKey(to))
                        return Error("to/conflict/");
                    if (!IsFolder(Parent(to)) || (to + "/").StartsWith(from + "/", StringComparison.OrdinalIgnoreCase))
                        return Error("to/not_found/");
                    foreach (string key in Below(from))
                    {
                        Entry moved = _entries[key];
                        _entries.Remove(key);
                        moved.Path = to + moved.Path.Substring(from.Length);
                        _entries[moved.Path] = moved;
                    }
                    return (200, new JsonObject { ["metadata"] = Metadata(entry) }, null);
                default:
                    return (404, new JsonObject { ["error_summary"] = "unknown_route/" }, null);
            }
        }

        /// <summary>
        /// A new folder, or a file written with mode "add" (refused when the path is taken) or "overwrite".
        /// </summary>
        (int, JsonNode, byte[]) Add(string path, bool folder, byte[] data, bool overwrite)
        {
            // A missing parent folder fails here, whereas Dropbox's upload creates missing parent
            // folders itself.
            if (path.Length == 0 || !IsFolder(Parent(path)))
                return Error("path/not_found/");
            if (_entries.TryGetValue(path, out Entry entry) && (folder || entry.Folder || !overwrite))
                return Error("path/conflict/" + (entry.Folder ? "folder/" : "file/"));
            entry = entry ?? new Entry { Path = path, Folder = folder, Id = "id:" + ++_lastId };
            entry.Data = data;
            _entries[path] = entry;
            return (200, folder ? new JsonObject { ["metadata"] = Metadata(entry) } : Metadata(entry), null);
        }

        static (int, JsonNode, byte[]) Error(string summary) => (409, new JsonObject { ["error_summary"] = summary }, null);

        static string Normalize(JsonNode path) => ((string)path ?? string.Empty).TrimEnd('/');

        static string Parent(string path) => path.Substring(0, Math.Max(0, path.LastIndexOf('/')));

        bool IsFolder(string path) => path.Length == 0 || (_entries.TryGetValue(path, out Entry entry) && entry.Folder);

        /// <summary>
        /// The keys of the entry at the path and of all below it.
        /// </summary>
        List<string> Below(string path) => _entries.Keys.Where(x => string.Equals(x, path, StringComparison.OrdinalIgnoreCase) || x.StartsWith(path + "/", StringComparison.OrdinalIgnoreCase)).ToList();

        static JsonNode Metadata(Entry entry)
        {
            var metadata = new JsonObject
            {
                [".tag"] = entry.Folder ? "folder" : "file",
                ["name"] = entry.Path.Substring(entry.Path.LastIndexOf('/') + 1),
                ["path_lower"] = entry.Path.ToLowerInvariant(),
                ["path_display"] = entry.Path,
                ["id"] = entry.Id
            };
            // Files carry only a size here; Dropbox's file metadata also has rev, client_modified,
            // server_modified and content_hash.
            if (!entry.Folder)
                metadata["size"] = entry.Data.Length;
            return metadata;
        }
    }
}
