/*
 * Checks RESTUtil's URI joining, its service date wrapper of milliseconds plus OffsetMinutes, ISO
 * 8601 durations and a serialize-deserialize round trip, with a message handler class answering in
 * place of a network.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Xunit;
using Zendanix.Belmerel.Shared.REST;

namespace DORRIVIK.Tests.Framework
{
    public class RestJsonTests
    {
        public class Dto
        {
            public string Name { get; set; }
            public DateTimeOffset When { get; set; }
            public DateTimeOffset? Until { get; set; }
            public TimeSpan Duration { get; set; }
        }

        /// <summary>
        /// Records the requested URI and answers with the set status and body, using an empty body
        /// when Body is null.
        /// </summary>
        class ReplyHandler : HttpMessageHandler
        {
            public Uri Requested;
            public HttpStatusCode Status = HttpStatusCode.OK;
            public string Body;

            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                Requested = request.RequestUri;
                return Task.FromResult(new HttpResponseMessage(Status) { Content = new StringContent(Body ?? string.Empty) });
            }
        }

        [Fact]
        public async Task GetAsync_BuildsTheUriAndReadsTheServiceDateFormat()
        {
            var handler = new ReplyHandler { Body = "{\"Name\":\"x\",\"When\":{\"DateTime\":\"\\/Date(1700000000000)\\/\",\"OffsetMinutes\":120},\"Until\":null,\"Duration\":\"PT1H2M3.000S\"}" };
            var result = await RESTUtil.GetAsync<Dto>(new HttpClient(handler), "http://127.0.0.1:1", "/svc/", "/items/", "?a=1");

            // The base, service and resource parts are joined with single slashes, and the
            // trailing slash of "/items/" is dropped before the query.
            Assert.Equal("http://127.0.0.1:1/svc/items?a=1", handler.Requested.ToString());
            // The milliseconds give the instant, and OffsetMinutes 120 only sets the +2 hour
            // offset it is expressed in.
            Assert.Equal(DateTimeOffset.FromUnixTimeMilliseconds(1700000000000), result.Payload.When);
            Assert.Equal(TimeSpan.FromHours(2), result.Payload.When.Offset);
            Assert.Null(result.Payload.Until);
            Assert.Equal(new TimeSpan(1, 2, 3), result.Payload.Duration);

            handler.Status = HttpStatusCode.NotFound;
            // A not-found reply gives a null payload instead of an exception.
            Assert.Null((await RESTUtil.GetAsync<Dto>(new HttpClient(handler), "http://127.0.0.1:1", "svc", "items", null)).Payload);
        }

        [Fact]
        public void SerializeToJson_WritesUtcWrapperAndIsoDurationThatReadBack()
        {
            var dto = new Dto { Name = "x", When = new DateTimeOffset(2024, 1, 2, 3, 4, 5, TimeSpan.FromHours(2)), Until = null, Duration = new TimeSpan(1, 2, 0, 0, 250) };
            string json = RESTUtil.SerializeToJson(dto);

            // The +2 hour time is written as UTC milliseconds with OffsetMinutes 0, so the offset
            // is not kept; DateTimeOffset equality compares instants, so the value read back still
            // equals the original.
            Assert.Contains("\"When\": {\"DateTime\":\"\\/Date(1704157445000)\\/\",\"OffsetMinutes\":0}", json);
            // One day, two hours and 250 milliseconds: zero minutes and seconds are still written,
            // and the milliseconds take three digits.
            Assert.Contains("\"P1DT2H0M0.250S\"", json);
            var back = RESTUtil.DeserializeFromJson<Dto>(json);
            Assert.Equal(dto.When, back.When);
            Assert.Equal(dto.Duration, back.Duration);
            Assert.Null(back.Until);
        }
    }
}
