/*
 * Reads an HTTP body and deserializes it as JSON into T. Null content throws
 * ArgumentNullException, while an empty body, a JSON null or any parse failure yields default(T)
 * instead of an exception.
 */
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace Zendanix.Belmerel.Shared.OAuth
{
    public static class HttpContentExtensions
    {
        public static async Task<T> ReadAsJsonObject<T>(this HttpContent content)
        {
            if (content == null)
                throw new ArgumentNullException();

            var resultObj = default(T);
            var jsonstring = await content.ReadAsStringAsync();
            if (!string.IsNullOrEmpty(jsonstring))
            {
                try
                {
                    var boundobject = JsonConvert.DeserializeObject<T>(jsonstring);
                    if (boundobject != null)
                    {
                        return boundobject;
                    }
                    else
                    {
                        return default(T);
                    }
                }
                catch 
                {
                    // For a reference type T callers must check for null; for a value type they
                    // get its zero value, such as 0 for int.
                    return default(T);
                }
            }
            return resultObj;
        }

    }
}
