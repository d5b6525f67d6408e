/*
 * Pairs an HTTP response message with its deserialized payload; RESTUtil's GET helpers pass a null
 * payload when the request fails.
 */
using System.Net;
using System.Net.Http;

namespace Zendanix.Belmerel.Shared.REST
{
    public class WebResponse<T>
    {
        public WebResponse(HttpResponseMessage msg, T payload)
        {
            this.Message = msg;
            this.Payload = payload;
        }

        public HttpResponseMessage Message { get; set; }
        public T Payload { get; set; }
    }
}
