using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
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
    /// The terminal's jobs, run as after its start and login: its own database seeded as the host seeds it, the business
    /// layer's rules of the receipt and the order, and the user logged in by the terminal's login callback.
    /// </summary>
    [Collection("SupervisorCore")]
    public class PraceTerminaluTests
    {
        /// <summary>Starts and logs in the terminal on its own database; on dispose the other tests get their state back.</summary>
        private sealed class PrihlasenyTerminal : IDisposable
        {
            private readonly SupervisorCore application = SupervisorCore.ApplicationSupervisor, platform = SupervisorCore.PlatformSuperVisor;
            private readonly string server = SupervisorCore.ServerName, database = SupervisorCore.DatabaseName;
            private readonly bool pooling = SupervisorCore.IsPoolingEnabled, precreation = SupervisorCore.IsPoolingPrecreationEnabled;
            private readonly IAplikaceHelper implementace = AplikaceHelperCore.Implementace;
            // The test's rules go into a proxy of its own; the other tests get theirs back.
            private readonly FieldInfo proxy = typeof(SupervisorCore).GetField("proxy", BindingFlags.NonPublic | BindingFlags.Static);
            private readonly object puvodniProxy;
            // The process's system session stays on the database it was first opened on.
            private readonly FieldInfo systemova = typeof(SupervisorKlasikCore).GetField("_SystemovaSession", BindingFlags.NonPublic | BindingFlags.Static);
            private readonly object systemSession;
            // The terminal caches the logged-in user's centre on first read.
            private readonly FieldInfo stredisko = typeof(DotykackaWinSupervisor).GetField("stredisko", BindingFlags.NonPublic | BindingFlags.Static);
            // The document series are cached for the process on first use.
            private readonly FieldInfo rady = typeof(RadaDokladu).GetField("rady", BindingFlags.NonPublic | BindingFlags.Static);
            private readonly Timer timer = new Timer { Interval = 50 };

            /// <summary>The text of the terminal's last error dialog; the test closes it as the user would.</summary>
            public string Chyba { get; private set; }

            public PrihlasenyTerminal(string databaze)
            {
                puvodniProxy = proxy.GetValue(null);
                systemSession = systemova.GetValue(null);
                systemova.SetValue(null, null);
                stredisko.SetValue(null, null);
                rady.SetValue(null, null);
                proxy.SetValue(null, null);
                // What the terminal's start gives the business layer (AplikaceHelper.Start, and the rules of the receipt,
                // its movements and their series, of the order, its delivery note and its invoice, that SupervisorCore.Start
                // reads into the proxy).
                DotykovyTerminal.Host.Program.Seed(databaze, "dilna", "1234");
                AplikaceHelperCore.Implementace = new AplikaceHelperCoreImplementace();
                foreach (var typ in new[] { typeof(Alvilia.ZalriVel.Data.ValidacePrijemkaSolrozo), typeof(PohybyProduktuValidace), typeof(ValidaceSerie), typeof(ServisniZakazkaSolrozoValidace),
                    typeof(DodaciListValidace), typeof(Alvilia.ZalriVel.Data.ValidaceFakturSolrozo), typeof(RadekFakturyVystaveneValidace) })
                    SupervisorCore.Proxy.AddType(typ);
                SupervisorCore.ApplicationSupervisor = new SolrozoSupervisor();
                SupervisorCore.PlatformSuperVisor = new DotykackaWinSupervisor();
                var connect = (Func<TorravioStartupArguments, Task<bool>>)Delegate.CreateDelegate(typeof(Func<TorravioStartupArguments, Task<bool>>),
                    typeof(Alvilia.ZalriVel.DotykovyTerminal.Program).GetMethod("ConnectAsync", BindingFlags.NonPublic | BindingFlags.Static));
                Assert.True(connect(new TorravioStartupArguments { Server = "localhost", Database = databaze, ApplicationUserName = "dilna", ApplicationPassword = "1234" }).GetAwaiter().GetResult());
                timer.Tick += (s, e) =>
                {
                    var dialog = Application.OpenForms.OfType<Torravio.Win.Forms.ExceptionForm>().FirstOrDefault();
                    if (dialog == null) return;
                    Chyba = dialog.Controls.OfType<Label>().Single().Text;
                    dialog.Close();
                };
                timer.Start();
            }

            public void Dispose()
            {
                timer.Dispose();
                SupervisorKlasikCore.ResetProcessUserEnvironment();
                systemova.SetValue(null, systemSession);
                stredisko.SetValue(null, null);
                rady.SetValue(null, null);
                DotykackaWinSupervisor.PrijemKostry = null;
                DotykackaWinSupervisor.UI = null;
                SupervisorCore.IsPoolingEnabled = pooling;
                SupervisorCore.IsPoolingPrecreationEnabled = precreation;
                SupervisorCore.PlatformSuperVisor?.ConnectToDatabase(SupervisorCore.AXDatabaseTypeEnum.MSSQL, server, database, null, null, DevExpress.Xpo.DB.AutoCreateOption.SchemaAlreadyExists, null);
                // The data-model keys are cached for the process; they are read again from the restored database.
                SupervisorKlasikCore.NactiDataInfos(true);
                SupervisorCore.ApplicationSupervisor = application;
                SupervisorCore.PlatformSuperVisor = platform;
                AplikaceHelperCore.Implementace = implementace;
                proxy.SetValue(null, puvodniProxy);
            }
        }

        /// <summary>"Přijmout kostru": one piece of the casing for cycle I, saved by the terminal's own helper.</summary>
        [Fact]
        public void ACasingReceivedForCycleOneIsSavedAsAReceiptOfSeriesPR()
        {
            using var terminal = new PrihlasenyTerminal("PrijemKostry");
            Assert.True(DataHelperPrijemKostry.VyvorPrijemKostry());
            var helper = DotykackaWinSupervisor.PrijemKostry;
            helper.Produkt = helper.DatovyProstor.Query<Produkt>().Single(x => x.Kod == "K315");
            helper.PocetKusuCyklusI = 1;
            Assert.True(helper.Ulozit());

            // There is no printer here: the label print's error comes up in the terminal's error dialog.
            Assert.Equal("No printers are installed.", terminal.Chyba);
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

        /// <summary>"Přijmout kostru" with a piece but no casing chosen: the terminal says so and saves no receipt.</summary>
        [Fact]
        public void ACasingReceiptWithNoCasingChosenIsNotSaved()
        {
            using var terminal = new PrihlasenyTerminal("PrijemBezKostry");
            Assert.True(DataHelperPrijemKostry.VyvorPrijemKostry());
            var helper = DotykackaWinSupervisor.PrijemKostry;
            helper.PocetKusuCyklusI = 1;
            Assert.False(helper.Ulozit());

            Assert.Equal("Není vybrána kostra.", terminal.Chyba);
            using (var session = SupervisorCore.GetSession())
                Assert.Empty(session.Query<Prijemka>().ToList());
        }

        /// <summary>The casing receipt opened from another page with a supplier: the receipt takes that supplier.</summary>
        [Fact]
        public void ACasingReceiptOpenedFromAnotherPageWithASupplierTakesIt()
        {
            using var terminal = new PrihlasenyTerminal("PrijemDodavatel");
            int firma;
            using (var session = SupervisorCore.GetSession())
                firma = session.Query<Firma>().Single(x => x.Ico == "00000000").Oid;
            using var form = new Form1();
            form.NavigujNaPrijemKostry();
            form.Adresar(null);
            form.NavigujNaPrijemKostry(firma);

            Assert.Equal(firma, DotykackaWinSupervisor.PrijemKostry.Prijemka.Subjekt?.Oid);
        }

        /// <summary>
        /// "Nová zakázka" → "Osobní": a new order from the sheet template; its work row priced from the sheet's price
        /// list A; "bez platby" finishes it: the order and its service delivery note are saved.
        /// </summary>
        [Fact]
        public async Task ANewOrderFinishedWithoutPaymentIsSavedWithItsServiceDeliveryNote()
        {
            var settings = Alvilia.ZalriVel.DotykovyTerminal.Properties.Settings.Default;
            int kopie = settings.PocetVytiskuDodakuPriPrevodem;
            using var terminal = new PrihlasenyTerminal("Zakazka");
            using var form = new Form1();
            try
            {
                // No delivery-note copies are printed (there is no printer here).
                settings.PocetVytiskuDodakuPriPrevodem = 0;
                Assert.True(form.NactiZakazku(0, "Osobní"));
                Assert.True(form.NactiDodak());
                var prace = Assert.Single(form.Prace);
                prace.NastavCenik(0);
                Assert.Equal(600m, prace.Castka);
                await form.DokoncitZL();
            }
            finally
            {
                settings.PocetVytiskuDodakuPriPrevodem = kopie;
            }

            Assert.Null(terminal.Chyba);
            Assert.Null(form.Zakazka);
            using (var session = SupervisorCore.GetSession())
            {
                var zakazka = Assert.Single(session.Query<ServisniZakazka>().ToList());
                Assert.Equal("ZA", zakazka.Rada.Rada);
                Assert.Equal("Osobní", zakazka.ZakazkovyList.Nazev);
                // The order's rule gives a new order the user's centre, whose open orders the terminal lists.
                Assert.Equal("DIL", zakazka.Stredisko.Kod);
                Assert.NotNull(zakazka.DatumUkonceni);
                var dodaciList = Assert.Single(session.Query<DodaciList>().ToList());
                Assert.Equal("DL", dodaciList.Rada.Rada);
                Assert.Equal("Servis", dodaciList.DopravniDispozice);
                Assert.Equal(zakazka.Oid, dodaciList.Zakazka.Oid);
                var pohyb = Assert.Single(dodaciList.PohybyProduktu);
                Assert.Equal("P01", pohyb.Produkt.Kod);
                Assert.Equal(4, pohyb.Mnozstvi);
                Assert.Equal(150m, pohyb.CenaVynos);
                Assert.Equal("A", pohyb.Text2);
            }
        }

        /// <summary>The walk-in customer's fixed discount on work stays on the order when its delivery note is loaded.</summary>
        [Fact]
        public void ACustomersFixedWorkDiscountStaysWhenTheDeliveryNoteIsLoaded()
        {
            using var terminal = new PrihlasenyTerminal("ZakazkaPevnaSleva");
            using (var session = SupervisorCore.GetSession())
            {
                var skupina = new SkupinaSlevy(session) { Kod = Pneumatiky.KodSkupinyPrace, Nazev = "Práce" };
                skupina.Save();
                new SlevaProSubjekt(session) { Subjekt = session.Query<Firma>().Single(x => x.Ico == "00000000"), SkupinaSlevy = skupina, Sleva = 10 }.Save();
            }
            using var form = new Form1();
            Assert.True(form.NactiZakazku(0, "Osobní"));
            Assert.True(form.NactiDodak());
            Assert.True(form.PevnaSlevaNaPraci);
            Assert.Equal(10f, form.SlevaNaPraci);
        }

        /// <summary>
        /// The finished order's work row at a 100 % discount: the order is still invoiced, with the row's discount.
        /// </summary>
        [Fact]
        public async Task AnOrderWithItsWorkAtAFullDiscountIsStillInvoiced()
        {
            var settings = Alvilia.ZalriVel.DotykovyTerminal.Properties.Settings.Default;
            int kopie = settings.PocetVytiskuDodakuPriPrevodem;
            using var terminal = new PrihlasenyTerminal("ZakazkaSleva");
            using var form = new Form1();
            try
            {
                settings.PocetVytiskuDodakuPriPrevodem = 0;
                Assert.True(form.NactiZakazku(0, "Osobní"));
                Assert.True(form.NactiDodak());
                Assert.Single(form.Prace).NastavCenik(0);
                await form.DokoncitZL();
            }
            finally
            {
                settings.PocetVytiskuDodakuPriPrevodem = kopie;
            }
            using (var session = SupervisorCore.GetSession())
            {
                var pohyb = Assert.Single(session.Query<DodaciList>().Single().PohybyProduktu);
                pohyb.Sleva = 100;
                pohyb.Save();
            }

            using (var session = SupervisorCore.GetSession())
                Assert.NotNull(ServisniZakazkaSolrozoValidace.Fakturovat(session.Query<ServisniZakazka>().Single(), null, "KAR"));
            using (var session = SupervisorCore.GetSession())
            {
                var radek = Assert.Single(Assert.Single(session.Query<FakturaVystavena>().ToList()).Radky);
                Assert.Equal(100, radek.Sleva);
            }
        }

        /// <summary>
        /// "Dokončit a zaplatit KARTOU": the finished order is invoiced, paid by card, and the invoice goes to this
        /// workstation's payment terminal (the GPE stand-in). Declined: the terminal says so and the order stays for
        /// another try; approved on that try: the payment is recorded on the invoice and the order is done.
        /// </summary>
        [Fact]
        public void AnOrderFinishedByCardIsInvoicedAndPaidOnThePaymentTerminal()
        {
            var settings = Alvilia.ZalriVel.DotykovyTerminal.Properties.Settings.Default;
            int kopie = settings.PocetVytiskuDodakuPriVyberuPenez, kopieFaktury = settings.PocetVytiskuFakturPriKartou;
            using var terminal = new PrihlasenyTerminal("ZakazkaKartou");
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            using (var session = SupervisorCore.GetSession())
            {
                var platebniTerminal = session.Query<WorkStation>().Single(x => x.MachineName == Environment.MachineName).Terminal;
                platebniTerminal.Port = port;
                platebniTerminal.Save();
            }
            using var form = new Form1();
            // The terminal's dialog is paid with its ZAPLATIT and left with ZPĚT once the terminal has answered;
            // the question whether to skip an unfinished payment is answered No.
            string prubeh = null, dotaz = null;
            bool zaplaceno = false;
            using var obsluha = new Timer { Interval = 50 };
            obsluha.Tick += (s, e) =>
            {
                var dialog = Application.OpenForms.OfType<Form>().LastOrDefault();
                var tlacitka = Prvky<Button>(dialog).ToList();
                if (dialog is DialogPlatebniTerminal)
                {
                    var zavrit = tlacitka.Single(x => x.Text == "ZPĚT");
                    if (!zaplaceno)
                    {
                        zaplaceno = true;
                        tlacitka.Single(x => x.Text == "ZAPLATIT").PerformClick();
                    }
                    else if (zavrit.Enabled)
                    {
                        prubeh = Prvky<DevExpress.XtraEditors.MemoEdit>(dialog).Single().Text;
                        zavrit.PerformClick();
                    }
                }
                else if (tlacitka.FirstOrDefault(x => x.Text == "No") is Button ne)
                {
                    dotaz = dialog.Text;
                    ne.PerformClick();
                }
            };
            obsluha.Start();
            try
            {
                // No delivery notes or invoices are printed (there is no printer here).
                settings.PocetVytiskuDodakuPriVyberuPenez = settings.PocetVytiskuFakturPriKartou = 0;
                Assert.True(form.NactiZakazku(0, "Osobní"));
                Assert.True(form.NactiDodak());
                Assert.Single(form.Prace).NastavCenik(0);

                SGpeTerminalem(port, "--decline", () => Dokoncit(form));
                Assert.Contains("Odmítnuto", prubeh);
                Assert.Equal($"Platba nebyla dokončena. Zbývá uhradit {600m:N2}. Chcete přeskočit platbu na terminálu?", dotaz);
                Assert.NotNull(form.Zakazka);

                zaplaceno = false;
                dotaz = null;
                SGpeTerminalem(port, "", () => Dokoncit(form));
                Assert.Contains($"Platba {600m:F2} OK, autorizační kód 100001", prubeh);
                Assert.Null(dotaz);
            }
            finally
            {
                settings.PocetVytiskuDodakuPriVyberuPenez = kopie;
                settings.PocetVytiskuFakturPriKartou = kopieFaktury;
            }

            Assert.Null(terminal.Chyba);
            Assert.Null(form.Zakazka);
            using (var session = SupervisorCore.GetSession())
            {
                var zakazka = Assert.Single(session.Query<ServisniZakazka>().ToList());
                Assert.NotNull(zakazka.DatumUkonceni);
                var faktura = Assert.Single(session.Query<FakturaVystavena>().ToList());
                Assert.Equal("FV", faktura.Rada.Rada);
                Assert.Equal("KAR", faktura.ZpusobUhrady.Kod);
                Assert.Equal(600m, faktura.CastkaPoOdpoctuZalohy);
                var platba = Assert.Single(faktura.PlatebniTransakce);
                Assert.Equal("************0019", platba.CisloKarty);
                Assert.Equal("100001", platba.AutorizacniKod);
            }
        }

        /// <summary>Runs the terminal's finish step with a card payment, pumping the form's messages until it ends.</summary>
        private static void Dokoncit(Form1 form)
        {
            var dokonceni = form.DokoncitZL("KAR");
            while (!dokonceni.IsCompleted)
                Application.DoEvents();
            dokonceni.GetAwaiter().GetResult();
        }

        private static System.Collections.Generic.IEnumerable<T> Prvky<T>(Control control) =>
            control == null ? Enumerable.Empty<T>() : control.Controls.OfType<Control>().SelectMany(Prvky<T>).Concat(control.Controls.OfType<T>());

        /// <summary>Runs the step with the GPE payment terminal stand-in listening on this machine.</summary>
        private static void SGpeTerminalem(int port, string volba, Action krok)
        {
            using var device = Process.Start(new ProcessStartInfo("mono", $"\"{Path.Combine(Path.GetDirectoryName(typeof(PraceTerminaluTests).Assembly.Location), "GpeTerminalDevice.exe")}\" --port {port} {volba}")
                { UseShellExecute = false, RedirectStandardOutput = true });
            try
            {
                device.StandardOutput.ReadLine();
                krok();
            }
            finally
            {
                device.Kill();
            }
        }
    }
}
