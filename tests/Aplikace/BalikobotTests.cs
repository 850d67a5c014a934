/*
 * Hands delivery notes to a carrier through the BalikoBot client. Each test points
 * BalikoBotClientFactory.ApiUrl at a LocalHttpServer that records requests and returns a fixed
 * status and body. NovyDodaciList saves a note with a dispatch point holding API credentials, a
 * GLS delivery method and an address. Each test then checks what the client sent, and what came
 * back into the note or its packages. ApiUrl is static, so every test sets it before calling the
 * code under test.
 */
using System.Linq;
using System.Threading.Tasks;
using Alvilia.Aplikace;
using BalikoBot;
using Torravio.Framework;
using Torravio.Tests.Komunikace;
using Xunit;

namespace Torravio.Tests.Aplikace
{
    /// <summary>
    /// A delivery note handed to its carrier through the shipping service (the BalikoBot client
    /// pointed at a local server).
    /// </summary>
    [Collection("SupervisorCore")]
    public class BalikobotTests
    {
        /// <summary>
        /// Saves the note and the four objects it references in one call. The session is disposed
        /// on return, so the tests reload the note by Oid in their own sessions.
        /// </summary>
        private static DodaciList NovyDodaciList()
        {
            using (var session = SupervisorCore.GetSession())
            {
                var dl = new DodaciList(session)
                {
                    VydejniMisto = new VydejniMisto(session) { BalikobotAPIUserName = "sklad", BalikobotAPIPassword = "heslo" },
                    ZpusobDodani = new ZpusobDodani(session) { TypPrepravce = TypPrepravceEnum.GLS },
                    ZpusobUhrady = new ZpusobUhrady(session),
                    ProvozovnaAdresa = new PostovniAdresa(session) { Adresat1 = "Jan Novák", Ulice = "Lipová 12", Obec = "Brno", PSC = "60200" },
                    PocetBaliku = 1,
                };
                session.Save(new object[] { dl.VydejniMisto, dl.ZpusobDodani, dl.ZpusobUhrady, dl.ProvozovnaAdresa, dl });
                return dl;
            }
        }

        [Fact]
        public async Task TheParcelGoesToTheCarrierAndItsRefusalComesBackAsText()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            // Every request is refused with status 400 and an error list. The message is expected
            // back with the service's name as a prefix.
            using var server = new LocalHttpServer(r => (400, "{\"errors\":[{\"message\":\"PSČ neexistuje\"}]}"));
            BalikoBotClientFactory.ApiUrl = server.BaseUrl + "/";
            var dl = NovyDodaciList();

            Assert.Equal("Balikobot: PSČ neexistuje", await DodaciList.OdeslatDoPrepravciAsync(dl));

            // One record per parcel, to the delivery method's carrier, with the delivery address.
            var request = server.Requests.Single();
            // GLS as the delivery method's carrier type leads to the gls path segment with the add
            // action.
            Assert.Equal("/gls/add", request.PathAndQuery);
            Assert.Contains("\"rec_name\":\"Jan Novák\"", request.Body);
            Assert.Contains("\"rec_zip\":\"60200\"", request.Body);
        }
        [Fact]
        public async Task AParcelsTrackedStateReachesItsDeliveryNote()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            // One tracking record whose carrier_id matches the saved package, so its status should
            // land on that package and on the note's transport state.
            using var server = new LocalHttpServer(r => (200, "[{\"carrier_id\":\"GLS-71\",\"status_id\":1,\"status_text\":\"Doručeno\"}]"));
            BalikoBotClientFactory.ApiUrl = server.BaseUrl + "/";
            var dl = NovyDodaciList();
            using (var session = SupervisorCore.GetSession())
            {
                var odeslany = session.GetObjectByKey<DodaciList>(dl.Oid);
                // Marks the note as already handed over to the carrier before its package is
                // added.
                odeslany.VyexportovanoPreprSpol = true;
                var balik = new BalikobotPackage(session) { Doklad = odeslany, CarrierBalikobot = Carriers.GLS, CarrierID = "GLS-71", PackageID = 71 };
                session.Save(new object[] { odeslany, balik });
            }

            // Takes no note argument, so the package is found through the records saved above.
            await DodaciList.AktualizaceStavuZasilekAsync();

            using (var session = SupervisorCore.GetSession())
            {
                var odeslany = session.GetObjectByKey<DodaciList>(dl.Oid);
                Assert.Equal(BalikoBotTrackStatuses.Delivered, odeslany.Balikobot.Single().StatusBalikobot);
                Assert.Equal("Doručeno", odeslany.StavPrepravy);
            }
        }

        /// <summary>A parcel sent from a second dispatch point is tracked once, with that point's own BalikoBot user.</summary>
        [Fact]
        public async Task AParcelIsTrackedWithItsOwnDispatchPointsUser()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            using var server = new LocalHttpServer(r => (200, "[]"));
            BalikoBotClientFactory.ApiUrl = server.BaseUrl + "/";
            // A first note with the default dispatch point's user is saved too. Two users are then
            // present, and the assertion must pick the request for GLS-92.
            NovyDodaciList();
            var dl = NovyDodaciList();
            using (var session = SupervisorCore.GetSession())
            {
                var odeslany = session.GetObjectByKey<DodaciList>(dl.Oid);
                odeslany.VydejniMisto = new VydejniMisto(session) { BalikobotAPIUserName = "pobocka", BalikobotAPIPassword = "heslo2" };
                odeslany.VyexportovanoPreprSpol = true;
                var balik = new BalikobotPackage(session) { Doklad = odeslany, CarrierBalikobot = Carriers.GLS, CarrierID = "GLS-92", PackageID = 92 };
                session.Save(new object[] { odeslany.VydejniMisto, odeslany, balik });
            }

            await DodaciList.AktualizaceStavuZasilekAsync();

            // Filtered by carrier id because the other note may also produce requests.
            // Assert.Single fails if GLS-92 was sent more than once.
            var dotaz = Assert.Single(server.Requests, x => x.Body.Contains("GLS-92"));
            // HTTP Basic form: the UTF-8 bytes of "user:password", base64-encoded.
            Assert.Equal("Basic " + System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("pobocka:heslo2")), dotaz.Authorization);
        }

        [Fact]
        public async Task AWithdrawalRefusedForOneParcelKeepsThatParcelAndTheNoteHandedOver()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            // One answer per parcel, in the order sent: the first is withdrawn, the second is refused.
            using var server = new LocalHttpServer(r => (200, "[{\"status\":200},{\"status\":404}]"));
            BalikoBotClientFactory.ApiUrl = server.BaseUrl + "/";
            var dl = NovyDodaciList();
            using (var session = SupervisorCore.GetSession())
            {
                var odeslany = session.GetObjectByKey<DodaciList>(dl.Oid);
                odeslany.VyexportovanoPreprSpol = true;
                var prvni = new BalikobotPackage(session) { Doklad = odeslany, CarrierBalikobot = Carriers.GLS, CarrierID = "GLS-81", PackageID = 81 };
                var druhy = new BalikobotPackage(session) { Doklad = odeslany, CarrierBalikobot = Carriers.GLS, CarrierID = "GLS-82", PackageID = 82 };
                session.Save(new object[] { odeslany, prvni, druhy });
            }

            // One drop request covers both packages, and the server's two answers are matched to
            // them in the order sent.
            await DodaciList.PredejDopravciDrop(dl);

            Assert.Equal("/gls/drop", server.Requests.Single().PathAndQuery);
            using (var session = SupervisorCore.GetSession())
            {
                var odeslany = session.GetObjectByKey<DodaciList>(dl.Oid);
                // Exactly one package keeps a positive PackageID. The note stays handed over
                // because a package remains with the carrier.
                Assert.Single(odeslany.Balikobot, x => x.PackageID > 0);
                Assert.True(odeslany.VyexportovanoPreprSpol);
            }
        }
    }
}
