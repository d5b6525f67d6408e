using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using DORRIVIK.Shared.Backend.RR.V1_Level1;
using Xunit;
using Zendanix.Belmerel.Shared.REST;
using BinaryDataRR = DORRIVIK.Shared.Backend.RR.V1_Level9.BinaryDataRR;

namespace DORRIVIK.Tests.Host
{
    /// <summary>
    /// The rules of stubs/Backend that the documentation jobs rest on, in the app's own wire format (the RRs it uploads and
    /// reads, through RESTUtil): a new wound gets the resident's next number, and a report is made from the current rows.
    /// </summary>
    public class BackendTests
    {
        static readonly Lazy<HttpClient> Client = new Lazy<HttpClient>(() =>
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            new Thread(() => Backend.Program.Main(new[] { port.ToString() })) { IsBackground = true }.Start();
            var client = new HttpClient { BaseAddress = new Uri($"http://127.0.0.1:{port}/ws/MobileServiceV1.svc/DACs/demo/Mandants/M1/") };
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes("AMU@demo:demo")));
            for (int i = 0; i < 100 && !Ready(client); i++)
                Thread.Sleep(100);
            return client;
        });

        static bool Ready(HttpClient client)
        {
            try { return client.GetAsync("Bewohners?HausID=1&StationID=1").Result.IsSuccessStatusCode; }
            catch (AggregateException) { return false; }
        }

        static T Post<T>(string path, T rr) where T : class
        {
            var response = Client.Value.PostAsync(path, new StringContent(RESTUtil.SerializeToJson(rr))).Result;
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            return RESTUtil.DeserializeFromJson<T>(response.Content.ReadAsStringAsync().Result);
        }

        [Fact]
        public void NewWoundsGetTheResidentsNextNumber()
        {
            WunddokuRR Wound(int? nr) => new WunddokuRR { BewohnerID = 2, WunddokuDatum = DateTimeOffset.Now, WundNr = nr, IsActive = true };
            var first = Post("Wunddokus", Wound(null));
            var second = Post("Wunddokus", Wound(0));
            var followUp = Post("Wunddokus", Wound(first.WundNr));
            var edited = Post("Wunddokus", new WunddokuRR { GlobalID = first.GlobalID, BewohnerID = 2, WunddokuDatum = DateTimeOffset.Now, IsActive = true });

            Assert.Equal(new int?[] { 1, 2, 1, 1 }, new[] { first.WundNr, second.WundNr, followUp.WundNr, edited.WundNr });
            Assert.Equal(first.ID, edited.ID);
            Assert.Equal(1, Post("Wunddokus", new WunddokuRR { BewohnerID = 1, WunddokuDatum = DateTimeOffset.Now }).WundNr);
        }

        [Fact]
        public void AReportIsAPdfOfTheResidentsCurrentRows()
        {
            const string report = "BinaryData?ID=27034c22-802d-5821-bb89-e16cf534d7ea&DataType=DiagnoseRpt";
            BinaryDataRR Get() => RESTUtil.DeserializeFromJson<BinaryDataRR>(Client.Value.GetStringAsync(report).Result);
            string Text(BinaryDataRR rr) => Encoding.Latin1.GetString(Convert.FromBase64String(rr.Data));

            var seeded = Get();
            Assert.StartsWith("%PDF-", Text(seeded));
            Assert.Contains("Diabetes mellitus Typ 2", Text(seeded));
            Assert.Equal(seeded.ValidAt, Get().ValidAt);

            var added = Post("ArztBefunds", new ArztBefundRR { BewohnerID = 3, ArztBefundDatum = DateTimeOffset.Now, DiagnoseKategorieID = 2, BefundBemerkung = "Ödeme an beiden Beinen", IsActive = true });
            var withNew = Get();
            Assert.Contains("Ödeme an beiden Beinen", Text(withNew));
            Assert.True(withNew.ValidAt > seeded.ValidAt);

            added.IsActive = false;
            Post("ArztBefunds", added);
            Assert.DoesNotContain("Ödeme", Text(Get()));
            Assert.Equal(HttpStatusCode.NotFound, Client.Value.GetAsync(report.Replace("27034c22-802d-5821-bb89-e16cf534d7ea", "0595a2c9-1874-5214-8f3d-c9ee44a4b684")).Result.StatusCode);
        }
    }
}
