/*
 * Covers two automat jobs. The first puts this test assembly first in
 * SupervisorCore.LoadedAssemblies and runs the GodFunction job by a method's name. It then puts
 * the list back as it was. The second starts a loopback TCP listener and points the http_proxy
 * variable at it, so the rates load's HTTP requests reach it. Each request gets a one-rate daily
 * sheet for the date it asked for.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Alvilia.Aplikace;
using Torravio.Framework;
using Xunit;

namespace Torravio.Tests.Aplikace
{
    /// <summary>The automat job that runs a service function marked GodFunction by its name.</summary>
    [Collection("SupervisorCore")]
    public class AutomatGodFunctionTests
    {
        public static class TestovaciBozskeFunkce
        {
            /// <summary>
            /// Shared counter. It is reset to 0 before the run, so a value of exactly 1 proves a
            /// single call.
            /// </summary>
            public static int PocetBehu;

            [GodFunction]
            public static void ZapocitejBehAutomatuGodFunctionTests() => PocetBehu++;
        }

        [Fact]
        public void TheJobRunsTheNamedParameterlessFunctionOnceAndSucceeds()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            var sestava = typeof(AutomatGodFunctionTests).Assembly;
            // Only an assembly this test inserted is removed in the finally block, so a list that
            // already held it is left unchanged.
            bool pridana = !SupervisorCore.LoadedAssemblies.Contains(sestava);
            if (pridana)
                SupervisorCore.LoadedAssemblies.Insert(0, sestava);
            try
            {
                TestovaciBozskeFunkce.PocetBehu = 0;

                // The job takes the function's name as its string parameter. .Result blocks until
                // the job's task completes.
                bool vysledek = new AXGodFunctionMetadata().SafeRun(new AXValueAutomatParams<string>("ZapocitejBehAutomatuGodFunctionTests")).Result;

                Assert.True(vysledek);
                Assert.Equal(1, TestovaciBozskeFunkce.PocetBehu);
            }
            finally
            {
                if (pridana)
                    SupervisorCore.LoadedAssemblies.Remove(sestava);
            }
        }

        /// <summary>The rates' load over the year end, 30 December to 2 January, makes a sheet for each of the four days.</summary>
        [Fact]
        public async Task TheRatesLoadOverTheYearEndMakesASheetForEachDay()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            var cnb = new TcpListener(IPAddress.Loopback, 0);
            cnb.Start();
            // Each accepted connection is answered on a background task, one request per
            // connection.
            _ = Task.Run(() => { while (true) OdpovezJakoCnb(cnb.AcceptTcpClient()); });
            var proxy = Environment.GetEnvironmentVariable("http_proxy");
            // Routes the load's HTTP traffic through the local listener. The value read on the
            // line above is restored in finally, even if the load throws.
            Environment.SetEnvironmentVariable("http_proxy", "http://" + cnb.LocalEndpoint);
            string protokol;
            try
            {
                protokol = await BLKurzy.NactiKurzyCNB(new DateTime(2040, 12, 30), new DateTime(2041, 1, 2));
            }
            finally
            {
                Environment.SetEnvironmentVariable("http_proxy", proxy);
                cnb.Stop();
            }

            Assert.Contains("Vytvořeno 4 nových", protokol);
        }

        /// <summary>Answers one request for the bank's daily sheet with a sheet of the date asked for.</summary>
        private static void OdpovezJakoCnb(TcpClient klient)
        {
            using var proud = klient.GetStream();
            var cti = new StreamReader(proud, Encoding.ASCII);
            // Takes the request target, the second space-separated token of the request line, and
            // keeps the text after its last '='. For example, a target ending '?d=X' gives 'X'.
            string datum = cti.ReadLine().Split(' ')[1].Split('=').Last();
            // Reads and discards the header lines up to the blank line that ends them.
            while (!string.IsNullOrEmpty(cti.ReadLine())) { }
            // The sheet repeats the requested date in its first line, followed by a header row and
            // one EUR row. This gives the load one sheet per requested day.
            var telo = Encoding.UTF8.GetBytes(datum + " #1\nzemě|měna|množství|kód|kurz\nEMU|euro|1|EUR|25,000\n");
            // An exact Content-Length with Connection: close lets the client read the whole body
            // and see the end when the stream is disposed.
            var hlavicka = Encoding.ASCII.GetBytes($"HTTP/1.1 200 OK\r\nContent-Length: {telo.Length}\r\nConnection: close\r\n\r\n");
            proud.Write(hlavicka, 0, hlavicka.Length);
            proud.Write(telo, 0, telo.Length);
        }
    }
}
