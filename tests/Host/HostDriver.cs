using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace DORRIVIK.Tests.Host
{
    /// <summary>Starts stubs/Backend and stubs/DroidHost (built beside the tests) and drives the host's commands.</summary>
    static class HostPrograms
    {
        internal static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>A program built beside the tests (the test project references it), run with dotnet.</summary>
        internal static Process Run(string dll, params string[] args)
        {
            var info = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false, WorkingDirectory = AppContext.BaseDirectory };
            info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, dll));
            foreach (var a in args)
                info.ArgumentList.Add(a);
            return Process.Start(info);
        }

        internal static void WaitForBackend(int port)
        {
            using (var client = new HttpClient())
            {
                for (int i = 0; i < 300; i++)
                {
                    try
                    {
                        if (client.GetAsync("http://127.0.0.1:" + port + "/ws/MobileServiceV1.svc/ServiceInfo").Result.IsSuccessStatusCode)
                            return;
                    }
                    catch (AggregateException)
                    {
                    }
                    Thread.Sleep(100);
                }
            }
            throw new TimeoutException("The backend did not start.");
        }
    }

    internal sealed class DroidHostDriver : IDisposable
    {
        readonly Process _process;

        public DroidHostDriver(Process process)
        {
            _process = process;
        }

        /// <summary>The command's answer; fails on an "error: ..." answer.</summary>
        public string Do(string command)
        {
            _process.StandardInput.WriteLine(command);
            var lines = new List<string>();
            string line;
            while ((line = _process.StandardOutput.ReadLine()) != null && line != "ok")
            {
                Assert.False(line.StartsWith("error: "), command + " -> " + line + "\n" + string.Join("\n", lines));
                lines.Add(line);
            }
            Assert.True(line != null, command + ": the host ended\n" + string.Join("\n", lines));
            return string.Join("\n", lines);
        }

        /// <summary>Shows the screen until it holds the text (the app works in the background meanwhile).</summary>
        public string Until(string text, int seconds = 60)
        {
            var watch = Stopwatch.StartNew();
            string screen;
            while (!(screen = Do("show")).Contains(text))
            {
                Assert.True(watch.Elapsed.TotalSeconds < seconds, "not shown: " + text + "\n" + screen);
                Thread.Sleep(200);
            }
            return screen;
        }

        public void Dispose()
        {
            if (!_process.WaitForExit(5000))
                _process.Kill(true);
            _process.WaitForExit();
            _process.Dispose();
        }
    }
}
