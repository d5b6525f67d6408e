// Stand-in replacement of the app's backend server (the mobile service the client in DORRIVIK.Shared calls through
// CoreBackend and its WebQueue): serves the routes under /{serviceRoot}/MobileServiceV1.svc/ on 127.0.0.1 from Store
// and renders the residents' reports (PDF) from its rows.
// Start: dotnet run --project stubs/Backend -- 5080 [seed.json]
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Backend
{
    public static class Program
    {
        // collections the client reads as one object, not as a list
        static readonly HashSet<string> Single = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "VitalwerteOptions", "Customizations", "UICustomization", "BinaryData" };
        // the global lists the client asks for without credentials (before the login, or for catalogues)
        static readonly HashSet<string> Open = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "Mandants", "Settings", "Mitarbeiters", "Hauses", "Stations", "LookUps", "LeiKats", "RaumGerats", "FachPersons", "Schichts", "PlSchichts", "PflegeStufes", "ReiterTyps", "DiagnoseKats", "ErrorLogs" };
        // other names the client uses for a collection
        static readonly Dictionary<string, string> Aliases = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) { ["FmMassnahmen"] = "FreiheitMassnahmes" };
        // the field a key segment after the collection names (.../LookUps/{name}, .../Mitarbeiters/{login}, else .../{ID})
        static readonly Dictionary<string, string> KeyFields = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) { ["LookUps"] = "LookUpName", ["Mitarbeiters"] = "Kuerzel" };
        // query parameters that are no field filters
        static readonly string[] Options = { "OnlyActive", "DateFrom", "IgnoreConflict" };
        // the reports the server renders as PDF (BinaryData of a resident by DataType): a line for each active row of the
        // resident in Rows: its date, the name of the catalogue row it names and its remark
        static readonly Dictionary<string, (string Title, string Rows, string Date, string Catalogue, string Ref, string Text)> Reports = new Dictionary<string, (string, string, string, string, string, string)>
        {
            ["DiagnoseRpt"] = ("Diagnosen", "ArztBefunds", "ArztBefundDatum", "DiagnoseKats", "DiagnoseKategorieID", "BefundBemerkung"),
            ["FlexMedDiagRpt"] = ("Diagnosen (FlexMed)", "ArztBefunds", "ArztBefundDatum", "DiagnoseKats", "DiagnoseKategorieID", "BefundBemerkung"),
            ["MedikationRpt"] = ("Medikation", "Medikations", "Von", "LeiKats", "MedikamentID", "MedikamentBemerkung"),
            ["VerordnungRpt"] = ("Verordnungen", "Verordnungs", "Von", "LeiKats", "VerordnungID", "VerordnungBemerkung"),
        };
        // the lists of an OfflineData bundle: <kind>List from collection <kind>s, changed since <kind>ModifiedSince
        static readonly string[] OfflineKinds = { "Ausscheidung", "Fragen", "Injektion", "Medikation", "Pflegebericht", "Schmerzprot", "Verordnung", "Vitalwerte", "Wunddoku", "WundPhoto", "Gesprache", "BezugsPerson", "FreiheitMassnahme", "Zusatzblatt", "ArztBefund", "Verfugung", "ExtDokument", "AnfallsLeiden", "SozDienst", "SozBetreu", "BwFachperson", "SturzProtokoll", "Pflegeleistung", "Pflegenachweis", "ComburTest", "MatErf", "Termin" };

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 5080;
            Store store = Store.Load(args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "seed.json"));

            WebApplicationBuilder builder = WebApplication.CreateBuilder();
            builder.WebHost.UseUrls($"http://127.0.0.1:{port}");
            WebApplication app = builder.Build();
            app.MapMethods("/{serviceRoot}/MobileServiceV1.svc/{**path}", new[] { "GET", "POST" }, ctx => Handle(ctx, store));
            app.Run();
        }

        static async Task Handle(HttpContext ctx, Store store)
        {
            string[] seg = ((string)ctx.Request.RouteValues["path"] ?? string.Empty).Split('/', StringSplitOptions.RemoveEmptyEntries).Select(s => s.Replace('+', ' ')).ToArray();
            JToken body = null;
            if (HttpMethods.IsPost(ctx.Request.Method))
            {
                // the client sends "text/json": the raw body is read, no model binding
                using (StreamReader reader = new StreamReader(ctx.Request.Body, Encoding.UTF8))
                {
                    try { body = Store.Parse(await reader.ReadToEndAsync()); }
                    catch (JsonException) { ctx.Response.StatusCode = 400; return; }
                }
            }
            (int status, JToken answer) = Answer(store, seg, HttpMethods.IsPost(ctx.Request.Method), body, ctx.Request);
            ctx.Response.StatusCode = status;
            if (answer != null)
            {
                ctx.Response.ContentType = "application/json; charset=utf-8";
                await ctx.Response.WriteAsync(Store.Write(answer));
            }
        }

        static (int, JToken) Answer(Store store, string[] seg, bool post, JToken body, HttpRequest req)
        {
            (int, JToken) notFound = (404, null), unauthorized = (401, null);
            if (seg.Length == 1 && seg[0] == "ServiceInfo" && !post)
                return store.Rows("ServiceInfo").FirstOrDefault() is JObject info ? (200, info) : notFound;
            if (seg.Length == 0 || seg[0] != "DACs")
                return notFound;
            if (seg.Length == 1)
                return post ? notFound : (200, new JArray(store.Rows("DACs")));

            // /DACs/{d}[/Mandants/{m}[/Bewohners/{b}]]/{collection}[/{key}]
            string dac = seg[1], mand = null, bew = null;
            int i = 2;
            if (!store.Rows("DACs", x => Eq(x["Name"], dac)).Any())
                return notFound;
            if (seg.Length > 4 && seg[2] == "Mandants")
            {
                mand = seg[3];
                i = 4;
                if (!store.Rows("Mandants", x => Eq(x["MandID"], mand)).Any())
                    return notFound;
                if (seg.Length > 6 && seg[4] == "Bewohners")
                {
                    bew = seg[5];
                    i = 6;
                }
            }
            if (seg.Length > i + 2 || (post && seg.Length > i + 1))
                return notFound;
            string coll = Aliases.TryGetValue(seg[i], out string alias) ? alias : seg[i];
            string key = seg.Length == i + 2 ? seg[i + 1] : null;

            bool special = post && ((bew != null && coll == "GesundheitInfo") || (bew == null && mand != null && (coll == "DeviceBewohners" || coll == "OfflineData")));
            if (!special && (!store.Has(coll) || (post && bew != null)))
                return notFound;

            // Basic "login@DAC:password" is checked wherever the client sends it; only the global lists go without
            JObject user = null;
            string auth = req.Headers.Authorization;
            if (!string.IsNullOrEmpty(auth))
            {
                user = CheckLogin(store, dac, auth);
                if (user == null)
                    return unauthorized;
            }
            else if (!(Open.Contains(coll) && bew == null && (key == null || coll == "LookUps") && (!post || coll == "ErrorLogs")))
                return unauthorized;
            int? userid = user?["ID"]?.Value<int?>();
            IQueryCollection q = req.Query;

            if (post)
            {
                if (coll == "GesundheitInfo")
                {
                    if (!(body is JObject info))
                        return (400, null);
                    // the resident's health data are part of the resident row
                    store.Patch("Bewohners", x => Eq(x["ID"], bew), x =>
                    {
                        x["MedikamentenAllergie"] = info["MedikamentAllerie"];
                        x["BlutGruppeID"] = info["BlutGruppeID"];
                        x["RHesusFaktorID"] = info["RHesusFaktorID"];
                    });
                    info["ValidAt"] = Store.Now();
                    info["ModifiedOn"] = Store.Now();
                    return (200, info);
                }
                if (coll == "DeviceBewohners")
                {
                    if (!(body is JArray guids))
                        return (400, null);
                    // the current state of the residents the device holds
                    HashSet<Guid> held = new HashSet<Guid>(guids.Select(Store.ReadGuid));
                    return (200, new JArray(store.Rows("Bewohners", x => held.Contains(Store.ReadGuid(x["GlobalID"])))));
                }
                if (coll == "OfflineData")
                    return int.TryParse(q["BewohnerID"], out int b) ? (200, OfflineData(store, b.ToString(), body as JObject ?? new JObject())) : (400, null);
                if (!(body is JObject row))
                    return (400, null);
                return (200, store.Upsert(coll, row, userid));
            }

            if (coll == "Mitarbeiters" && key != null && !Eq(user["Kuerzel"], key))
                return unauthorized;
            string keyfield = KeyFields.TryGetValue(coll, out string kf) ? kf : "ID";
            bool onlyactive = string.Equals(q["OnlyActive"], "true", StringComparison.OrdinalIgnoreCase);
            DateTimeOffset? from = q.ContainsKey("DateFrom") ? DateTimeOffset.Parse(q["DateFrom"], CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal) : (DateTimeOffset?)null;
            // the client's If-Modified-Since is the newest ValidAt it holds (whole seconds): rows from then on are sent,
            // inactive ones included unless OnlyActive asks for the first load
            DateTimeOffset? since = req.GetTypedHeaders().IfModifiedSince;
            if (coll == "BinaryData" && Reports.TryGetValue(q["DataType"].ToString(), out var report))
            {
                JObject rendered = Report(store, q["ID"], q["DataType"], report);
                return rendered != null && !(Store.ReadDate(rendered["ValidAt"]) < since) ? (200, rendered) : notFound;
            }
            List<JObject> rows = store.Rows(coll, x =>
                (mand == null || OfMandant(x, mand)) &&
                (bew == null || Eq(x["BewohnerID"], bew)) &&
                (key == null || Eq(x[keyfield], key)) &&
                q.Where(p => !Options.Contains(p.Key, StringComparer.OrdinalIgnoreCase)).All(p => Matches(x, p.Key, p.Value)) &&
                (!onlyactive || x["IsActive"] == null || x["IsActive"].Type != JTokenType.Boolean || (bool)x["IsActive"]) &&
                (from == null || !(Store.MainDate(x) < from)) &&
                (since == null || !(Store.ReadDate(x["ValidAt"]) < since)));
            if (Single.Contains(coll) || (key != null && coll != "LookUps"))
                return rows.Count > 0 ? (200, rows[0]) : notFound;
            return (200, new JArray(rows));
        }

        /// <summary>One resident with all its documents changed since the dates the request names.</summary>
        static JObject OfflineData(Store store, string bew, JObject request)
        {
            JObject result = new JObject
            {
                ["BewohnerID"] = int.Parse(bew),
                ["GlobalID"] = Guid.NewGuid().ToString(),
                ["ValidAt"] = Store.Now(),
                ["Bewohner"] = store.Rows("Bewohners", x => Eq(x["ID"], bew)).FirstOrDefault(),
                ["VitalwerteOptions"] = store.Rows("VitalwerteOptions", x => Eq(x["BewohnerID"], bew)).FirstOrDefault(),
            };
            foreach (string kind in OfflineKinds.Where(k => store.Has(k + "s")))
            {
                DateTimeOffset? since = Store.ReadDate(request.GetValue(kind + "ModifiedSince", StringComparison.OrdinalIgnoreCase));
                result[kind + "List"] = new JArray(store.Rows(kind + "s", x => Eq(x["BewohnerID"], bew) && !(Store.ReadDate(x["ValidAt"]) < since)));
            }
            return result;
        }

        /// <summary>
        /// The report of the resident with that GlobalID rendered from the current rows, null where it has no row in force. Its
        /// ValidAt is the newest of the resident's rows and the catalogue's, so it stays the same while they do.
        /// </summary>
        static JObject Report(Store store, string gid, string type, (string Title, string Rows, string Date, string Catalogue, string Ref, string Text) report)
        {
            JObject bew = store.Rows("Bewohners", x => Store.ReadGuid(x["GlobalID"]) == Store.ReadGuid(gid)).FirstOrDefault();
            List<JObject> rows = bew == null ? new List<JObject>() : store.Rows(report.Rows, x => Eq(x["BewohnerID"], bew["ID"].ToString()));
            List<JObject> catalogue = store.Rows(report.Catalogue);
            // the rows in force: active and not ended (an edited row's closed version has its Bis, a doctor finding's its AbgesetztDatum)
            List<JObject> inForce = rows.Where(x => x.Value<bool?>("IsActive") == true && !(Store.ReadDate(x["Bis"]) <= DateTimeOffset.UtcNow) && !(Store.ReadDate(x["AbgesetztDatum"]) <= DateTimeOffset.UtcNow)).ToList();
            if (inForce.Count == 0)
                return null;
            List<string> lines = new List<string> { report.Title + ": " + bew["Nachname"] + " " + bew["Vorname"], string.Empty };
            foreach (JObject row in inForce.OrderBy(x => Store.ReadDate(x[report.Date])))
                lines.Add(string.Join("   ", Store.ReadDate(row[report.Date])?.ToString("dd.MM.yyyy"), catalogue.FirstOrDefault(x => Eq(x["ID"], row[report.Ref]?.ToString()))?["Bezeichnung"], row[report.Text]));

            JObject validAt = Store.Wrap(rows.Concat(catalogue).Select(x => Store.ReadDate(x["ValidAt"]) ?? DateTimeOffset.MinValue).Max());
            return new JObject { ["GlobalID"] = bew["GlobalID"], ["DataType"] = type, ["Data"] = Convert.ToBase64String(Pdf(lines)), ["AlternativeData"] = null, ["ValidAt"] = validAt, ["ModifiedOn"] = validAt.DeepClone(), ["CreatedOn"] = validAt.DeepClone() };
        }

        /// <summary>
        /// The plainest PDF: A4 pages of 48 lines of Helvetica text in WinAnsi (Latin-1) encoding, so German letters show. In
        /// Latin-1 each character is one byte, so the string's positions are the byte offsets the xref table gives.
        /// </summary>
        static byte[] Pdf(List<string> lines)
        {
            List<string> objects = new List<string> { "<< /Type /Catalog /Pages 2 0 R >>", null, "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>" };
            List<int> pages = new List<int>();
            for (int i = 0; i < lines.Count; i += 48)
            {
                string content = "BT /F1 11 Tf 16 TL 40 800 Td " + string.Concat(lines.Skip(i).Take(48).Select(l => "(" + l.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)") + ") Tj T* ")) + "ET";
                objects.Add($"<< /Length {content.Length} >>\nstream\n{content}\nendstream");
                objects.Add($"<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 3 0 R >> >> /Contents {objects.Count} 0 R >>");
                pages.Add(objects.Count);
            }
            objects[1] = $"<< /Type /Pages /Kids [{string.Join(" ", pages.Select(x => x + " 0 R"))}] /Count {pages.Count} >>";
            StringBuilder pdf = new StringBuilder("%PDF-1.4\n");
            List<int> offsets = new List<int>();
            for (int i = 0; i < objects.Count; i++)
            {
                offsets.Add(pdf.Length);
                pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
            }
            int xref = pdf.Length;
            pdf.Append($"xref\n0 {objects.Count + 1}\n0000000000 65535 f \n").Append(string.Concat(offsets.Select(x => $"{x:D10} 00000 n \n")));
            pdf.Append($"trailer\n<< /Size {objects.Count + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
            return Encoding.Latin1.GetBytes(pdf.ToString());
        }

        /// <summary>The active user whose Kuerzel, DAC and password the Basic credentials give, else null.</summary>
        static JObject CheckLogin(Store store, string dac, string header)
        {
            if (!header.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
                return null;
            string credentials;
            try { credentials = Encoding.UTF8.GetString(Convert.FromBase64String(header.Substring(6).Trim())); }
            catch (FormatException) { return null; }
            int colon = credentials.IndexOf(':');
            int at = colon < 0 ? -1 : credentials.LastIndexOf('@', colon);
            if (at < 0 || !credentials.Substring(at + 1, colon - at - 1).Equals(dac, StringComparison.OrdinalIgnoreCase))
                return null;
            string login = credentials.Substring(0, at), password = credentials.Substring(colon + 1);
            return store.Rows("Mitarbeiters", x => Eq(x["Kuerzel"], login) && x.Value<bool?>("IsActive") == true && x.Value<string>("Password") == password).FirstOrDefault();
        }

        /// <summary>A row belongs to a mandant by its MandID, or by its MandIDs list (an empty entry: every mandant).</summary>
        static bool OfMandant(JObject row, string mand)
        {
            if (row["MandID"] != null && row["MandID"].Type == JTokenType.String && (string)row["MandID"] != string.Empty)
                return Eq(row["MandID"], mand);
            if (row["MandIDs"] != null && row["MandIDs"].Type == JTokenType.String)
                return ((string)row["MandIDs"]).Split(',').Any(x => x.Trim() == string.Empty || x.Trim().Equals(mand, StringComparison.OrdinalIgnoreCase));
            return true;
        }

        /// <summary>A query parameter filters the field of its name; ID is a lookup's ValueID or a GlobalID where the row has no ID, GUID the GlobalID.</summary>
        static bool Matches(JObject row, string name, string value)
        {
            string field = name.Equals("GUID", StringComparison.OrdinalIgnoreCase) ? "GlobalID" : name;
            if (name.Equals("ID", StringComparison.OrdinalIgnoreCase) && row["ID"] == null)
                field = row["ValueID"] != null ? "ValueID" : "GlobalID";
            JToken token = row.GetValue(field, StringComparison.OrdinalIgnoreCase);
            return token == null || Eq(token, value);
        }

        static bool Eq(JToken token, string value)
        {
            return token != null && token.Type != JTokenType.Null && string.Equals(token.ToString(), value, StringComparison.OrdinalIgnoreCase);
        }
    }
}
