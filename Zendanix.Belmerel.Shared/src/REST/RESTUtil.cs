/*
 * Builds request URLs from base, service-path, path and query pieces, sends GET requests through a
 * caller-supplied HttpClient, and turns successful JSON bodies into typed payloads wrapped with
 * the response message. The GET helpers call BuildUri, then the stream-based JSON readers. Every
 * serialize and deserialize helper sets up Newtonsoft the same way: Microsoft date format, nulls
 * included, unknown members ignored, and two nested converters. One converter handles TimeSpan as
 * ISO 8601 duration strings; the other handles DateTimeOffset as an object with DateTime and
 * OffsetMinutes properties. The user-agent string is read from BelmerelApplicationBase.Current
 * each time it is built.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Xml;

namespace Zendanix.Belmerel.Shared.REST
{
    public static class RESTUtil
    {
        #region Logic Methods
        /// <summary>
        /// As an extension this can be called as value.EncodeURLString(); WebUtility writes spaces
        /// as '+', and BuildUri escapes nothing itself, so query values must be encoded before they
        /// are passed in.
        /// </summary>
        public static string EncodeURLString(this string text)
        {
            return WebUtility.UrlEncode(text);
        }

        public static string DecodeURLString(string text)
        {
            return WebUtility.UrlDecode(text);
        }

        /// <summary>
        /// Reads every value from BelmerelApplicationBase.Current at call time, giving for example
        /// "Name/1.0 (DeviceID: a; DeviceName: b; DeviceSKU: c; AppInstallationID: d; OS: e)".
        /// </summary>
        public static string GenerateUserAgentString()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(string.Format("{0}/{1} (DeviceID: {2}; DeviceName: {3}; DeviceSKU: {4}; AppInstallationID: {5}; OS: {6})", BelmerelApplicationBase.Current.ApplicationName, BelmerelApplicationBase.Current.ApplicationVersion, BelmerelApplicationBase.Current.DeviceID, BelmerelApplicationBase.Current.DeviceName, BelmerelApplicationBase.Current.DeviceSKU, BelmerelApplicationBase.Current.ApplicationInstalationID, BelmerelApplicationBase.Current.OS));
            return builder.ToString();
        }

        public static string BuildUri(string baseurl, string servicepath, string path, string query)
        {
            StringBuilder result = new StringBuilder();
            // Only the base URL is required; every other piece may be null, empty or whitespace.
            if (string.IsNullOrWhiteSpace(baseurl))
                throw new ArgumentException("'baseurl' must be not null and not empty.");

            // A lone "/" counts as absent, the same as whitespace, so it never adds an empty
            // segment or a double slash.
            if (string.IsNullOrWhiteSpace(servicepath) || servicepath == "/")
                servicepath = string.Empty;

            if (string.IsNullOrWhiteSpace(path) || path == "/")
                path = string.Empty;

            if (string.IsNullOrWhiteSpace(query))
                query = string.Empty;

            //Adding base url
            result.Append(baseurl);
            // The base URL is otherwise copied verbatim; only a missing trailing slash is added.
            if (!baseurl.EndsWith("/"))
                result.Append("/");

            //Adding service path
            int startIndex;
            int length;

            // Only one leading and one trailing slash are cut, and inner slashes stay, so
            // "/v1/items/" becomes "v1/items".
            if (!string.IsNullOrWhiteSpace(servicepath))
            {
                if (servicepath.StartsWith("/"))
                    startIndex = 1;
                else
                    startIndex = 0;

                if (servicepath.EndsWith("/"))
                    length = servicepath.Length - 1 - startIndex;
                else
                    length = servicepath.Length - startIndex;

                result.Append(servicepath.Substring(startIndex, length));

                // The separator is added only when a path follows, so a URL with just a service
                // path has no trailing slash.
                if (!string.IsNullOrWhiteSpace(path))
                    result.Append("/");
            }

            //Adding api into url
            if (!string.IsNullOrWhiteSpace(path))
            {
                // Same trimming as the service path: "/orders/7/" becomes "orders/7".
                if (path.StartsWith("/"))
                    startIndex = 1;
                else
                    startIndex = 0;

                if (path.EndsWith("/"))
                    length = path.Length - 1 - startIndex;
                else
                    length = path.Length - startIndex;

                result.Append(path.Substring(startIndex, length));
            }

            //Adding query into url
            query = query.Trim('/');
            // Trim('/') removed every slash at both ends before this check, so "/" or "//" alone
            // leaves no query and no '?'.
            if (!string.IsNullOrWhiteSpace(query))
            {
                result.Append("?");

                // One leading '?' is dropped, so "?a=1" and "a=1" both give a single "?a=1"; the
                // query text is not otherwise changed.
                if (query.StartsWith("?"))
                    startIndex = 1;
                else
                    startIndex = 0;

                result.Append(query.Substring(startIndex));
            }

            return result.ToString();
        }

        /// <summary>
        /// A non-success status is not thrown; it returns the message with a null payload, so
        /// callers must check Message.IsSuccessStatusCode. Exceptions from the request or from
        /// parsing are not caught here.
        /// </summary>
        public static async Task<WebResponse<TResult>> GetAsync<TResult>(HttpClient client, string baseurl, string servicepath, string path, string query) where TResult : class
        {
            TResult payload = null;

            HttpResponseMessage operationresult = await client.GetAsync(RESTUtil.BuildUri(baseurl, servicepath, path, query));
            if (operationresult.IsSuccessStatusCode)
            {
                // The stream-based reader parses the body as it streams instead of loading it into
                // one string first.
                using (Stream stream = await operationresult.Content.ReadAsStreamAsync())
                {
                    payload = DeserializeFromJson<TResult>(stream);
                }
            }
            else
            {
                payload = null;
            }

            return new WebResponse<TResult>(operationresult, payload);
        }

        /// <summary>
        /// Same flow as the generic overload, for when the result type is known only at run time;
        /// the payload comes back as object.
        /// </summary>
        public static async Task<WebResponse<object>> GetAsync(HttpClient client, string baseurl, string servicepath, string path, string query, Type resultType)
        {
            object payload = null;

            HttpResponseMessage operationresult = await client.GetAsync(RESTUtil.BuildUri(baseurl, servicepath, path, query));
            if (operationresult.IsSuccessStatusCode)
            {
                using (Stream stream = await operationresult.Content.ReadAsStreamAsync())
                {
                    payload = DeserializeFromJson(stream, resultType);
                }
            }
            else
            {
                payload = null;
            }

            return new WebResponse<object>(operationresult, payload);
        }
        #endregion

        #region JSON
        /// <summary>
        /// Reads duration strings such as "PT1H30M" through XmlConvert into TimeSpan 01:30:00, and
        /// writes them back in the same ISO 8601 form.
        /// </summary>
        class TimeSpanConverter : JsonConverter
        {
            #region JsonConverter-derived
            public override bool CanConvert(Type objectType)
            {
                if
                (
                    objectType.Equals(typeof(TimeSpan)) ||
                    objectType.Equals(typeof(TimeSpan?))
                )
                    return true;

                return false;
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                if (objectType == typeof(TimeSpan))
                {
                    return XmlConvert.ToTimeSpan((reader.Value).ToString());
                }
                else if (objectType == typeof(TimeSpan?))
                {
                    // For TimeSpan? a JSON null maps to null; any other token is parsed as a
                    // duration string.
                    if (reader.TokenType == JsonToken.Null)
                    {
                        return null;
                    }
                    else
                    {
                        return XmlConvert.ToTimeSpan((reader.Value).ToString());
                    }
                }
                return null;
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                if (value is TimeSpan)
                {
                    TimeSpan temp = (TimeSpan)value;
                    // The day component is written only when Days is nonzero: 1 day 2 h 3 min
                    // 4.005 s gives "P1DT2H3M4.005S", and 5 minutes gives "PT0H5M0.000S".
                    if (temp.Days != 0)
                    {
                        // The quotes are part of the raw text, so the output is a JSON string
                        // token; milliseconds are padded to three digits.
                        writer.WriteRawValue(string.Format("\"P{0}DT{1}H{2}M{3}.{4:000}S\"", temp.Days, temp.Hours, temp.Minutes, temp.Seconds, temp.Milliseconds));
                    }
                    else
                    {
                        writer.WriteRawValue(string.Format("\"PT{0}H{1}M{2}.{3:000}S\"", temp.Hours, temp.Minutes, temp.Seconds, temp.Milliseconds));
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// Maps DateTimeOffset to and from an object {"DateTime": &lt;Microsoft date&gt;,
        /// "OffsetMinutes": &lt;int&gt;}.
        /// </summary>
        class DateTimeOffsetConverter : JsonConverter
        {
            #region JsonConverter-derived
            public override bool CanConvert(Type objectType)
            {
                if
                (
                    objectType.Equals(typeof(DateTimeOffset)) ||
                    objectType.Equals(typeof(DateTimeOffset?))
                )
                    return true;

                return false;
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                if (objectType == typeof(DateTimeOffset))
                {
                    // The reader starts on StartObject: the first two Reads reach the DateTime
                    // value, and the next two reach OffsetMinutes. Property names are not checked,
                    // so the object must list DateTime first and OffsetMinutes second.
                    reader.Read();
                    reader.Read();
                    // This cast relies on DateParseHandling.DateTime, which makes the reader hand
                    // the date over as a DateTime.
                    DateTime timestamp = (DateTime)reader.Value;
                    // The ticks are treated as UTC, then shown at the given offset: 12:00 with
                    // OffsetMinutes 120 gives 14:00 +02:00, the same instant.
                    DateTime normalTimeStamp = new DateTime(timestamp.Ticks, DateTimeKind.Utc);
                    reader.Read();
                    reader.Read();
                    // JsonTextReader reports integer tokens as Int64, hence the cast to long
                    // before narrowing.
                    Int32 offset = Convert.ToInt32((long)reader.Value);
                    DateTimeOffset dt = new DateTimeOffset(normalTimeStamp, new TimeSpan(0, 0, 0));
                    dt = dt.ToOffset(new TimeSpan(0, offset, 0));
                    // The last Read leaves the reader on EndObject, so the serializer resumes
                    // after the whole object.
                    reader.Read();
                    return dt;
                }
                else if (objectType == typeof(DateTimeOffset?))
                {
                    if (reader.TokenType == JsonToken.Null)
                    {
                        return null;
                    }
                    else
                    {
                        reader.Read();
                        reader.Read();
                        DateTime timestamp = (DateTime)reader.Value;
                        DateTime normalTimeStamp = new DateTime(timestamp.Ticks, DateTimeKind.Utc);
                        reader.Read();
                        reader.Read();
                        Int32 offset = Convert.ToInt32((long)reader.Value);
                        DateTimeOffset dt = new DateTimeOffset(normalTimeStamp, new TimeSpan(0, 0, 0));
                        dt = dt.ToOffset(new TimeSpan(0, offset, 0));
                        reader.Read();
                        return dt;
                    }
                }
                return null;
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                if (value is DateTimeOffset)
                {
                    // The instant is written as UTC in Microsoft format, such as
                    // "\/Date(1234567890000)\/". OffsetMinutes is always 0, so reading it back
                    // gives the same instant at +00:00.
                    DateTimeOffset dt = (DateTimeOffset)value;

                    JsonSerializerSettings settings = new JsonSerializerSettings();
                    settings.DefaultValueHandling = DefaultValueHandling.Include;
                    settings.MissingMemberHandling = MissingMemberHandling.Ignore;
                    settings.NullValueHandling = NullValueHandling.Include;
                    settings.DateParseHandling = DateParseHandling.DateTime;
                    settings.DateFormatHandling = DateFormatHandling.MicrosoftDateFormat;
                    settings.DateTimeZoneHandling = DateTimeZoneHandling.Utc;
                    string dateTimeString = JsonConvert.SerializeObject(dt.UtcDateTime, settings);

                    writer.WriteRawValue(string.Format("{{\"DateTime\":{0},\"OffsetMinutes\":{1}}}", dateTimeString, 0));
                }
            }
            #endregion
        }



        #region Shared By Server and Client
        /// <summary>
        /// Indented output using both nested converters; its settings match those of the
        /// deserializers below.
        /// </summary>
        public static string SerializeToJson(this object objectToSerialize)
        {
            string result = string.Empty;

            JsonSerializerSettings settings = new JsonSerializerSettings();
            settings.DefaultValueHandling = DefaultValueHandling.Include;
            settings.MissingMemberHandling = MissingMemberHandling.Ignore;
            settings.NullValueHandling = NullValueHandling.Include;
            settings.DateParseHandling = DateParseHandling.DateTime;
            settings.DateFormatHandling = DateFormatHandling.MicrosoftDateFormat;
            settings.DateTimeZoneHandling = DateTimeZoneHandling.Unspecified;
            settings.Converters.Add(new DateTimeOffsetConverter());
            settings.Converters.Add(new TimeSpanConverter());
            settings.Formatting = Newtonsoft.Json.Formatting.Indented;
            result = JsonConvert.SerializeObject(objectToSerialize, settings);

            return result;
        }

        /// <summary>
        /// The string and stream overloads all build the same settings and register both
        /// converters, so dates and durations read back the way SerializeToJson writes them.
        /// </summary>
        public static T DeserializeFromJson<T>(this string json) where T : class
        {
            JsonSerializerSettings settings = new JsonSerializerSettings();
            settings.DefaultValueHandling = DefaultValueHandling.Include;
            settings.MissingMemberHandling = MissingMemberHandling.Ignore;
            settings.NullValueHandling = NullValueHandling.Include;
            settings.DateParseHandling = DateParseHandling.DateTime;
            settings.DateFormatHandling = DateFormatHandling.MicrosoftDateFormat;
            settings.DateTimeZoneHandling = DateTimeZoneHandling.Unspecified;
            settings.Converters.Add(new DateTimeOffsetConverter());
            settings.Converters.Add(new TimeSpanConverter());
            return JsonConvert.DeserializeObject<T>(json, settings);
        }

        public static object DeserializeFromJson(string json, Type resultType)
        {
            JsonSerializerSettings settings = new JsonSerializerSettings();
            settings.DefaultValueHandling = DefaultValueHandling.Include;
            settings.MissingMemberHandling = MissingMemberHandling.Ignore;
            settings.NullValueHandling = NullValueHandling.Include;
            settings.DateParseHandling = DateParseHandling.DateTime;
            settings.DateFormatHandling = DateFormatHandling.MicrosoftDateFormat;
            settings.DateTimeZoneHandling = DateTimeZoneHandling.Unspecified;
            settings.Converters.Add(new DateTimeOffsetConverter());
            settings.Converters.Add(new TimeSpanConverter());
            return JsonConvert.DeserializeObject(json, resultType, settings);
        }

        /// <summary>
        /// With no target type, Newtonsoft returns its own token objects, such as a JObject or
        /// JArray, or a primitive. DefaultValueHandling is left at the library default here.
        /// </summary>
        public static object DeserializeFromJson(string json)
        {
            JsonSerializerSettings settings = new JsonSerializerSettings();
            settings.MissingMemberHandling = MissingMemberHandling.Ignore;
            settings.NullValueHandling = NullValueHandling.Include;
            settings.DateParseHandling = DateParseHandling.DateTime;
            settings.DateFormatHandling = DateFormatHandling.MicrosoftDateFormat;
            settings.DateTimeZoneHandling = DateTimeZoneHandling.Unspecified;
            settings.Converters.Add(new DateTimeOffsetConverter());
            settings.Converters.Add(new TimeSpanConverter());
            return JsonConvert.DeserializeObject(json, settings);
        }

        /// <summary>
        /// Disposing the StreamReader also closes the caller's stream, so it cannot be read again
        /// after this returns.
        /// </summary>
        public static T DeserializeFromJson<T>(Stream stream) where T : class
        {
            JsonSerializer serializer = new JsonSerializer();
            serializer.DefaultValueHandling = DefaultValueHandling.Include;
            serializer.MissingMemberHandling = MissingMemberHandling.Ignore;
            serializer.NullValueHandling = NullValueHandling.Include;
            serializer.DateParseHandling = DateParseHandling.DateTime;
            serializer.DateFormatHandling = DateFormatHandling.MicrosoftDateFormat;
            serializer.DateTimeZoneHandling = DateTimeZoneHandling.Unspecified;
            serializer.Converters.Add(new DateTimeOffsetConverter());
            serializer.Converters.Add(new TimeSpanConverter());
            using (StreamReader sr = new StreamReader(stream))
            using (JsonReader reader = new JsonTextReader(sr))
            {
                return serializer.Deserialize<T>(reader);
            }
        }

        /// <summary>
        /// The caller picks the target type at run time; it has the same stream handling as the
        /// generic overload.
        /// </summary>
        public static object DeserializeFromJson(Stream stream, Type resultType)
        {
            JsonSerializer serializer = new JsonSerializer();
            serializer.DefaultValueHandling = DefaultValueHandling.Include;
            serializer.MissingMemberHandling = MissingMemberHandling.Ignore;
            serializer.NullValueHandling = NullValueHandling.Include;
            serializer.DateParseHandling = DateParseHandling.DateTime;
            serializer.DateFormatHandling = DateFormatHandling.MicrosoftDateFormat;
            serializer.DateTimeZoneHandling = DateTimeZoneHandling.Unspecified;
            serializer.Converters.Add(new DateTimeOffsetConverter());
            serializer.Converters.Add(new TimeSpanConverter());
            using (StreamReader sr = new StreamReader(stream))
            using (JsonReader reader = new JsonTextReader(sr))
            {
                return serializer.Deserialize(reader, resultType);
            }
        }

        /// <summary>
        /// Untyped stream read; the result is Newtonsoft token objects or a primitive.
        /// </summary>
        public static object DeserializeFromJson(Stream stream)
        {
            JsonSerializer serializer = new JsonSerializer();
            serializer.DefaultValueHandling = DefaultValueHandling.Include;
            serializer.MissingMemberHandling = MissingMemberHandling.Ignore;
            serializer.NullValueHandling = NullValueHandling.Include;
            serializer.DateParseHandling = DateParseHandling.DateTime;
            serializer.DateFormatHandling = DateFormatHandling.MicrosoftDateFormat;
            serializer.DateTimeZoneHandling = DateTimeZoneHandling.Unspecified;
            serializer.Converters.Add(new DateTimeOffsetConverter());
            serializer.Converters.Add(new TimeSpanConverter());
            using (StreamReader sr = new StreamReader(stream))
            using (JsonReader reader = new JsonTextReader(sr))
            {
                return serializer.Deserialize(reader);
            }
        }
        #endregion
        #endregion
    }
}
