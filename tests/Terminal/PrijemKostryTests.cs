using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using Alvilia.Aplikace;
using Alvilia.Win;
using Alvilia.ZalriVel.DotykovyTerminal;
using Torravio.Framework;
using Xunit;

namespace Torravio.Tests.Terminal
{
    /// <summary>
    /// The terminal's "Přijmout kostru": a new frame receipt of the centre's series PR gets one piece of the casing for
    /// cycle I and is saved by the terminal's own helper, with the casing's new series, into the store.
    /// </summary>
    [Collection("SupervisorCore")]
    public class PrijemKostryTests
    {
        [Fact]
        public void ACasingReceivedForCycleOneIsSavedAsAReceiptOfSeriesPR()
        {
            var application = SupervisorCore.ApplicationSupervisor;
            var platform = SupervisorCore.PlatformSuperVisor;
            var server = SupervisorCore.ServerName;
            var database = SupervisorCore.DatabaseName;
            var pooling = SupervisorCore.IsPoolingEnabled;
            var precreation = SupervisorCore.IsPoolingPrecreationEnabled;
            var implementace = AplikaceHelperCore.Implementace;
            // The test's rules go into a proxy of its own; the other tests get theirs back.
            var proxy = typeof(SupervisorCore).GetField("proxy", BindingFlags.NonPublic | BindingFlags.Static);
            var puvodniProxy = proxy.GetValue(null);
            var systemova = typeof(SupervisorKlasikCore).GetField("_SystemovaSession", BindingFlags.NonPublic | BindingFlags.Static);
            var systemSession = systemova.GetValue(null);
            // The terminal caches the logged-in user's centre on first read.
            var stredisko = typeof(DotykackaWinSupervisor).GetField("stredisko", BindingFlags.NonPublic | BindingFlags.Static);
            try
            {
                systemova.SetValue(null, null);
                stredisko.SetValue(null, null);
                proxy.SetValue(null, null);
                // What the terminal's start gives the business layer (AplikaceHelper.Start, and the rules of the receipt,
                // its movements and their series that SupervisorCore.Start reads into the proxy).
                AplikaceHelperCore.Implementace = new AplikaceHelperCoreImplementace();
                foreach (var typ in new[] { typeof(Alvilia.ZalriVel.Data.ValidacePrijemkaSolrozo), typeof(PohybyProduktuValidace), typeof(ValidaceSerie) })
                    SupervisorCore.Proxy.AddType(typ);
                SupervisorCore.ApplicationSupervisor = new SolrozoSupervisor();
                SupervisorCore.PlatformSuperVisor = new DotykackaWinSupervisor();
                SupervisorCore.PlatformSuperVisor.ConnectToDatabase(SupervisorCore.AXDatabaseTypeEnum.MSSQL, "localhost", "PrijemKostry", null, null, DevExpress.Xpo.DB.AutoCreateOption.SchemaAlreadyExists, null);
                int kostraOid;
                using (var session = SupervisorCore.GetSession())
                {
                    // The host's seed (DotykovyTerminal.Host/Program.cs).
                    new Mena(session) { Kod = "Kč", Nazev = "Koruna česká" }.Save();
                    var dil = new Stredisko(session) { Kod = "DIL", Nazev = "Dílna", KodRadyPR = "PR" };
                    dil.Save();
                    new Sklad(session) { Kod = "800", Nazev = "Dílna", Stredisko = dil }.Save();
                    int rok = DateTime.Today.Year;
                    var ucetniRok = new UcetniRok(session) { Rok = rok.ToString(), DatumOd = new DateTime(rok, 1, 1), DatumDo = new DateTime(rok, 12, 31) };
                    ucetniRok.Save();
                    var dataInfo = session.GetObjectByKey<DataInfo>(SupervisorKlasikCore.UpdateDataInfo(typeof(Prijemka)));
                    var prijem = new DruhPohybuMaterialu(session) { Kod = "10", Nazev = "Příjem", Strana = DruhPrijemVydejEnum.Příjem, JeNakup = true };
                    prijem.Save();
                    var sablona = new SablonaDokladu(session) { DPVarianta = VariantaDoplneniZSablonyEnum.Zadaná_hodnota, DPHodnota = prijem };
                    sablona.Save();
                    new RadaDokladu(session) { Rada = "PR", CisloOd = 1, CisloDo = 99999, UcetniRok = ucetniRok, TypDokladu = dataInfo, SablonaDefault = sablona }.Save();
                    var kostry = new Typ2Produktu(session) { Kod = "30", Nazev = "Kostry" };
                    kostry.Save();
                    var kostra = new Produkt(session) { Kod = "K315", Nazev = "Kostra 315/80 R22,5", Typ2 = kostry };
                    kostra.Save();
                    kostraOid = kostra.Oid;
                    new PosledniEAN(session) { Prefix = "29", DelkaInternalEAN = 13, Aktualni = true }.Save();
                    var role = new Role(session) { Nazev = "Dílna", Stredisko = dil, VychoziPravoKRadam = RightEnum.Zobrazit | RightEnum.Zalozit | RightEnum.Opravit };
                    role.Save();
                    new Uzivatel(session) { Name = "dilna", Password = "1234", Role = role }.Save();
                }
                // The terminal's login callback connects and logs the user in.
                var connect = (Func<TorravioStartupArguments, Task<bool>>)Delegate.CreateDelegate(typeof(Func<TorravioStartupArguments, Task<bool>>),
                    typeof(Alvilia.ZalriVel.DotykovyTerminal.Program).GetMethod("ConnectAsync", BindingFlags.NonPublic | BindingFlags.Static));
                Assert.True(connect(new TorravioStartupArguments { Server = "localhost", Database = "PrijemKostry", ApplicationUserName = "dilna", ApplicationPassword = "1234" }).GetAwaiter().GetResult());

                Assert.True(DataHelperPrijemKostry.VyvorPrijemKostry());
                var helper = DotykackaWinSupervisor.PrijemKostry;
                helper.Produkt = helper.DatovyProstor.Session.GetObjectByKey<Produkt>(kostraOid);
                helper.PocetKusuCyklusI = 1;
                // There is no printer here: the label print's error comes up in the terminal's error dialog, which the
                // user closes.
                string chyba = null;
                using var timer = new Timer { Interval = 50 };
                timer.Tick += (s, e) =>
                {
                    var dialog = Application.OpenForms.OfType<Torravio.Win.Forms.ExceptionForm>().FirstOrDefault();
                    if (dialog == null) return;
                    chyba = dialog.Controls.OfType<Label>().Single().Text;
                    dialog.Close();
                };
                timer.Start();
                Assert.True(helper.Ulozit());
                timer.Stop();

                Assert.Equal("No printers are installed.", chyba);
                Assert.Null(DotykackaWinSupervisor.PrijemKostry);
                using (var session = SupervisorCore.GetSession())
                {
                    var prijemka = Assert.Single(session.Query<Prijemka>().ToList());
                    Assert.Equal("PR", prijemka.Rada.Rada);
                    Assert.Equal(1, prijemka.Cislo);
                    var pohyb = Assert.Single(prijemka.PohybyProduktu);
                    Assert.Equal("K315", pohyb.Produkt.Kod);
                    Assert.Equal(1, pohyb.Mnozstvi);
                    Assert.Equal(DruhPrijemVydejEnum.Příjem, pohyb.Strana);
                    Assert.Equal("Příjem", pohyb.DP.Nazev);
                    Assert.Equal(1, pohyb.Serie.RezervaInt);
                    Assert.Equal("2900000000018", pohyb.Serie.Cislo);
                }
            }
            finally
            {
                SupervisorKlasikCore.ResetProcessUserEnvironment();
                systemova.SetValue(null, systemSession);
                stredisko.SetValue(null, null);
                DotykackaWinSupervisor.PrijemKostry = null;
                SupervisorCore.IsPoolingEnabled = pooling;
                SupervisorCore.IsPoolingPrecreationEnabled = precreation;
                SupervisorCore.PlatformSuperVisor?.ConnectToDatabase(SupervisorCore.AXDatabaseTypeEnum.MSSQL, server, database, null, null, DevExpress.Xpo.DB.AutoCreateOption.SchemaAlreadyExists, null);
                SupervisorCore.ApplicationSupervisor = application;
                SupervisorCore.PlatformSuperVisor = platform;
                AplikaceHelperCore.Implementace = implementace;
                proxy.SetValue(null, puvodniProxy);
            }
        }
    }
}
