// Stand-in replacement of the app's backend server (the mobile service the client in DORRIVIK.Shared calls through
// CoreBackend and its WebQueue): an in-memory store of JSON rows per collection, seeded from seed.json beside the project.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Backend
{
    /// <summary>
    /// Rows are kept as the client writes them (Newtonsoft, Microsoft date format, DateTimeOffset as
    /// {"DateTime":"\/Date(ms)\/","OffsetMinutes":0}); the collection names are the route segments the client uses.
    /// </summary>
    public class Store
    {
        static readonly string[] StampFields = { "ModifiedOn", "CreatedOn", "ValidAt" };
        // numbers counted per resident (a wound's number groups its documents): collection -> field
        static readonly Dictionary<string, string> Numbered = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) { ["Wunddokus"] = "WundNr" };

        readonly object _lock = new object();
        readonly Dictionary<string, List<JObject>> _collections = new Dictionary<string, List<JObject>>(StringComparer.OrdinalIgnoreCase);

        public static Store Load(string path)
        {
            Store store = new Store();
            JObject seed = (JObject)Parse(File.ReadAllText(path));
            JObject now = Now();
            // seed dates are given relative to the start, so they stay within the client's DateFrom: "@today-3" is midnight (UTC) three days ago
            foreach (JValue v in seed.Descendants().OfType<JValue>().Where(x => x.Type == JTokenType.String).ToList())
            {
                Match m = Regex.Match((string)v, @"^@today([+-]\d+)$");
                if (m.Success)
                    v.Replace(Wrap(new DateTimeOffset(DateTime.UtcNow.Date, TimeSpan.Zero).AddDays(int.Parse(m.Groups[1].Value))));
            }
            // a row (an object in a list) the seed gives no GlobalID gets one made from its place in the seed, the same at every start
            foreach (JObject row in seed.Descendants().OfType<JObject>().Where(x => x.Parent is JArray && x["GlobalID"] == null).ToList())
            {
                using (MD5 md5 = MD5.Create())
                    row["GlobalID"] = new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(row.Path))).ToString();
            }
            foreach (JProperty p in seed.Properties())
            {
                List<JObject> rows = p.Value.Children<JObject>().ToList();
                foreach (JObject row in rows)
                {
                    foreach (string f in StampFields)
                        if (row[f] == null || row[f].Type == JTokenType.Null) row[f] = now.DeepClone();
                }
                store._collections[p.Name] = rows;
            }
            return store;
        }

        public bool Has(string collection)
        {
            return _collections.ContainsKey(collection);
        }

        /// <summary>Copies of the rows of a collection that pass the filter.</summary>
        public List<JObject> Rows(string collection, Func<JObject, bool> filter = null)
        {
            lock (_lock)
            {
                return _collections[collection].Where(x => filter == null || filter(x)).Select(x => (JObject)x.DeepClone()).ToList();
            }
        }

        /// <summary>
        /// Stores the row under its GlobalID (replacing an older version) and returns the stored copy: a row with ID 0 or
        /// below gets the next positive ID of its collection, ValidAt/ModifiedOn are the server's write time. A nested
        /// object with a GlobalID whose collection is its property name plus "s" (e.g. Pflegebericht) is stored there too.
        /// A wound is numbered here (see Numbered), and so are the photos that name it without a number.
        /// </summary>
        public JObject Upsert(string collection, JObject row, int? userid)
        {
            lock (_lock)
            {
                List<JObject> rows = _collections[collection];
                Guid gid = ReadGuid(row["GlobalID"]);
                if (gid == Guid.Empty)
                {
                    gid = Guid.NewGuid();
                    row["GlobalID"] = gid.ToString();
                }
                JObject old = rows.FirstOrDefault(x => ReadGuid(x["GlobalID"]) == gid);
                // a row without its number (null or 0 and below) keeps the one it had, else gets the resident's highest + 1
                if (Numbered.TryGetValue(collection, out string nr) && !(row.Value<int?>(nr) > 0))
                    row[nr] = old?.Value<int?>(nr) > 0 ? old[nr] : rows.Where(x => x["BewohnerID"]?.ToString() == row["BewohnerID"]?.ToString()).Select(x => x.Value<int?>(nr) ?? 0).DefaultIfEmpty(0).Max() + 1;
                // a wound photo without its number (0 and below) takes the number of the wound its WundGUID names: at its own
                // upload where the wound is stored, else at the wound's
                if (collection == "WundPhotos" && !(row.Value<int?>("WundNr") > 0) && Has("Wunddokus"))
                    row["WundNr"] = _collections["Wunddokus"].FirstOrDefault(x => ReadGuid(x["GlobalID"]) == ReadGuid(row["WundGUID"]))?["WundNr"] ?? row["WundNr"];
                if (collection == "Wunddokus" && Has("WundPhotos"))
                    Patch("WundPhotos", x => ReadGuid(x["WundGUID"]) == gid && !(x.Value<int?>("WundNr") > 0), x => x["WundNr"] = row["WundNr"]);

                foreach (JProperty p in row.Properties().ToList())
                {
                    if (p.Value is JObject nested && nested["GlobalID"] != null && Has(p.Name + "s"))
                        p.Value = Upsert(p.Name + "s", nested, userid);
                }

                if (row["ID"] != null && row["ID"].Type == JTokenType.Integer && (long)row["ID"] <= 0)
                {
                    if (old != null && old["ID"] != null && (long)old["ID"] > 0)
                        row["ID"] = old["ID"];
                    else
                        row["ID"] = rows.Select(x => x["ID"] != null && x["ID"].Type == JTokenType.Integer ? (long)x["ID"] : 0).DefaultIfEmpty(0).Max() + 1;
                }
                // a row of a nested list (e.g. a plan's ZeitTabelle) with ID 0 or below gets one as the row does: the ID it had in
                // the older version, else the next positive ID of the rows at that place in the collection
                foreach (JObject item in row.Descendants().OfType<JObject>().Where(x => x.Parent is JArray && x["ID"]?.Type == JTokenType.Integer && (long)x["ID"] <= 0).ToList())
                {
                    string path = item.Parent.Path.Substring(row.Path.Length).TrimStart('.');
                    JObject had = (old?.SelectToken(path) as JArray)?.OfType<JObject>().FirstOrDefault(x => x.Value<long?>("ID") > 0 && ReadGuid(x["GlobalID"]) != Guid.Empty && ReadGuid(x["GlobalID"]) == ReadGuid(item["GlobalID"]));
                    item["ID"] = had?["ID"] ?? rows.Append(row).SelectMany(x => (x.SelectToken(path) as JArray)?.OfType<JObject>() ?? Enumerable.Empty<JObject>()).Select(x => x.Value<long?>("ID") ?? 0).Append(0).Max() + 1;
                }

                JObject now = Now();
                row["ValidAt"] = now.DeepClone();
                row["ModifiedOn"] = now.DeepClone();
                row["ModifiedBy"] = userid;
                if (old != null)
                {
                    row["CreatedOn"] = old["CreatedOn"];
                    row["CreatedBy"] = old["CreatedBy"];
                    rows[rows.IndexOf(old)] = row;
                }
                else
                {
                    row["CreatedOn"] = now.DeepClone();
                    row["CreatedBy"] = userid;
                    rows.Add(row);
                }
                return (JObject)row.DeepClone();
            }
        }

        /// <summary>Sets fields of the stored rows that pass the filter and stamps them as changed now.</summary>
        public void Patch(string collection, Func<JObject, bool> filter, Action<JObject> change)
        {
            lock (_lock)
            {
                foreach (JObject row in _collections[collection].Where(filter))
                {
                    change(row);
                    row["ValidAt"] = Now();
                    row["ModifiedOn"] = Now();
                }
            }
        }

        #region JSON
        public static JToken Parse(string json)
        {
            if (string.IsNullOrWhiteSpace(json)) return null;
            using (JsonTextReader reader = new JsonTextReader(new StringReader(json)))
            {
                // dates stay the strings the client wrote, so they go back out in the same format
                reader.DateParseHandling = DateParseHandling.None;
                reader.FloatParseHandling = FloatParseHandling.Decimal;
                return JToken.ReadFrom(reader, new JsonLoadSettings { CommentHandling = CommentHandling.Ignore });
            }
        }

        /// <summary>JSON as the client's RESTUtil writes it: Password fields never leave the server.</summary>
        public static string Write(JToken token)
        {
            token = token.DeepClone();
            foreach (JProperty p in token.SelectTokens("$..Password").Select(x => x.Parent).OfType<JProperty>().ToList())
                p.Remove();
            return token.ToString(Formatting.Indented).Replace("\"/Date(", "\"\\/Date(").Replace(")/\"", ")\\/\"");
        }

        public static JObject Now()
        {
            return Wrap(DateTimeOffset.UtcNow);
        }

        /// <summary>A DateTimeOffset as the client writes it.</summary>
        public static JObject Wrap(DateTimeOffset d)
        {
            return new JObject { ["DateTime"] = "/Date(" + d.ToUnixTimeMilliseconds() + ")/", ["OffsetMinutes"] = 0 };
        }

        /// <summary>Reads a DateTimeOffset wrapper, a Microsoft date string or (inside a wrapper) an ISO date.</summary>
        public static DateTimeOffset? ReadDate(JToken token)
        {
            bool wrapped = false;
            if (token is JObject o && o["DateTime"] != null) { token = o["DateTime"]; wrapped = true; }
            if (token == null || token.Type != JTokenType.String) return null;
            string s = (string)token;
            Match m = Regex.Match(s, @"^/Date\((-?\d+)([+-]\d{4})?\)/$");
            if (m.Success) return DateTimeOffset.FromUnixTimeMilliseconds(long.Parse(m.Groups[1].Value));
            if (wrapped && DateTimeOffset.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out DateTimeOffset d)) return d;
            return null;
        }

        /// <summary>The row's own first date (e.g. EreignisDatum, VitalwerteDatum), not its change stamps.</summary>
        public static DateTimeOffset? MainDate(JObject row)
        {
            return row.Properties().Where(p => !StampFields.Contains(p.Name)).Select(p => ReadDate(p.Value)).FirstOrDefault(x => x.HasValue);
        }

        public static Guid ReadGuid(JToken token)
        {
            Guid g;
            return token != null && Guid.TryParse(token.ToString(), out g) ? g : Guid.Empty;
        }
        #endregion
    }
}
