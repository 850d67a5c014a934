using System;
using System.Linq;
using Alvilia.Aplikace;
using Alvilia.Win;
using Torravio.Framework;
using Torravio.Tests.Komunikace;
using Xunit;
using static Torravio.Tests.Desktop.SpustenyDesktop;

namespace Torravio.Tests.Desktop
{
    /// <summary>The delivery map (Obchod → Rozvoz): the received orders' list variant "mapa", its custom view ObjednavkyOnMap.</summary>
    [Collection("SupervisorCore")]
    public class DesktopRozvozTests
    {
        private const string Trasa = "{\"status\":\"OK\",\"routes\":[{\"waypoint_order\":[1,0],\"overview_polyline\":{\"points\":\"_p~iF~ps|U_ulLnnqC\"}," +
            "\"legs\":[{\"distance\":{\"value\":90000},\"duration\":{\"value\":3600}},{\"distance\":{\"value\":80000},\"duration\":{\"value\":3000}},{\"distance\":{\"value\":70000},\"duration\":{\"value\":2400}}]}]}";

        [Fact]
        public void TheMapListsTheOrdersToDeliverAndOptimisesTheRunsRoute()
        {
            using var server = new LocalHttpServer(r => (200, r.PathAndQuery.StartsWith("/directions") ? Trasa : "{\"status\":\"ZERO_RESULTS\",\"results\":[]}"));
            using var desktop = new SpustenyDesktop();
            var rozvoz = typeof(ObjednavkyOnMap).Assembly.GetType("Alvilia.Win.GoogleDirectionsApi").GetProperty("AdresaSluzby");
            var puvodni = rozvoz.GetValue(null);
            rozvoz.SetValue(null, server.BaseUrl + "/directions");
            Alvilia.Komunikace.core.GoogleApi.GoogleGeocodingApi.AdresaSluzby = server.BaseUrl + "/geocode";
            try
            {
                var oid = Pripravit();
                var okno = desktop.Program.HlavniOkno;
                Klikni(desktop.BocniMenu, "Rozvoz");
                Pumpuj(2000);
                var mapa = Prvky(okno).OfType<ObjednavkyOnMap>().Single();
                // The run picker shows today's run (its date, vehicle and driver).
                Assert.StartsWith(DateTime.Today.ToString("ddd dd.MM.yyyy"), Prvky(mapa).OfType<DevExpress.XtraEditors.LookUpEdit>().Single(x => x.Name == "lookUpEdit1").Text);
                Assert.Equal(new[] { oid[0] }, mapa.ObjednavkyKPreprave.Select(x => x.Oid));
                Assert.Equal(new[] { oid[1], oid[2] }, mapa.ObjednavkyNalozene.Select(x => x.Oid));

                Prvky(mapa).OfType<DevExpress.XtraEditors.SimpleButton>().Single(x => x.Text == "Optimalizovat trasu").PerformClick();
                Pumpuj(2000);
                Assert.Contains(server.Requests, x => Uri.UnescapeDataString(x.PathAndQuery).Contains("optimize:true"));
                Assert.Equal(new[] { oid[2], oid[1] }, mapa.ObjednavkyNalozene.Select(x => x.Oid));
                Assert.Contains(Prvky(mapa).OfType<DevExpress.XtraEditors.LabelControl>(), x => x.Text == "240 km");
            }
            finally
            {
                rozvoz.SetValue(null, puvodni);
            }
        }

        /// <summary>
        /// The user's company (the licence owner's IČO of the settings) at the depot, today's run starting there, an order
        /// waiting for delivery and two orders on the run, each with its goods and a delivery address with its position.
        /// </summary>
        private static int[] Pripravit()
        {
            var role = Role.RolePrihlasenehouzivatele;
            role.VychoziPravoKRadam = RightEnum.Zobrazit | RightEnum.Zalozit | RightEnum.Opravit;
            role.Save();
            using var prostor = new DatovyProstor();
            var s = prostor.Session;
            var zeme = s.Query<Zeme>().FirstOrDefault(x => x.Kod == "CZ") ?? new Zeme(s) { Kod = "CZ", Nazev = "Česká republika" };
            PostovniAdresa Adresa(string obec, double lat, double lon) =>
                new PostovniAdresa(s) { Obec = obec, Ulice = "Hlavní 1", Latitude = lat, Longitude = lon, Zeme = zeme };
            // Other tests may have entered the company without its seat, or its seat without its position.
            var majitel = s.Query<Firma>().FirstOrDefault(x => x.Ico == SupervisorKlasikCore.IcoMajiteleLicence) ?? new Firma(s) { Nazev = "Rozvozce s.r.o.", Ico = SupervisorKlasikCore.IcoMajiteleLicence };
            if (majitel.VychoziVazba.Sidlo == null || majitel.VychoziVazba.Sidlo.Latitude == 0)
                majitel.VychoziVazba.Sidlo = Adresa("Brno", 49.19, 16.61);
            var odberatel = new Firma(s) { Nazev = "Odběratel rozvozu", Ico = "87654321" };
            var zbozi = new Produkt(s) { Kod = "PAL-R", Nazev = "Paleta", VahaKg = 20 };
            var beh = new Rozvoz(s) { Datum = DateTime.Today, Start = Adresa("Brno", 49.19, 16.61) };
            var objednavky = new[] { ("Praha", 50.08, 14.42, (Rozvoz)null), ("Olomouc", 49.59, 17.25, beh), ("Jihlava", 49.40, 15.59, beh) }
                .Select(x =>
                {
                    var od = new ObjednavkaDosla(s) { Subjekt = odberatel, Datum = DateTime.Today, ProvozovnaAdresa = Adresa(x.Item1, x.Item2, x.Item3), Rozvoz = x.Item4 };
                    new PozadavekNaProdukt(s) { Doklad = od, Produkt = zbozi, PotvrzeneMnozstvi = 1 };
                    return od;
                }).ToList();
            Assert.True(prostor.Save(), prostor.Exception?.ToString());
            // The program's own session read the company before it got its seat here (the bank tests enter it without one): it reads it again.
            SupervisorKlasikCore.FirmaMajiteleLicence?.VychoziVazba?.Reload();
            return objednavky.Select(x => x.Oid).ToArray();
        }
    }
}
