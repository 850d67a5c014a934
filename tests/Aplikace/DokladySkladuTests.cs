using System.Linq;
using Alvilia.Aplikace;
using DevExpress.Xpo;
using Torravio.Framework;
using Xunit;

namespace Torravio.Tests.Aplikace
{
    /// <summary>
    /// Stock documents in a session of the in-memory store: the cost of a disassembly split over its
    /// receipts and the received-order lines still to dispatch.
    /// </summary>
    [Collection("SupervisorCore")]
    public class DokladySkladuTests
    {
        private static PohybProduktu Prijem(Session session, Prevodka prevodka, PohybProduktu vydej, Produkt produkt, double mnozstvi)
        {
            var prijem = new PohybProduktu(session) { Produkt = produkt, Mnozstvi = mnozstvi };
            prevodka.Prijmy.Add(prijem);
            vydej.VazbyVydejeNaPrijmy.Add(new VazbaRadkuPrevodky(session) { Vydej = vydej, Prijem = prijem });
            return prijem;
        }

        [Fact]
        public void DisassemblySplitsTheIssuedCostOverItsReceipts()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            using (var session = SupervisorCore.GetSession())
            {
                // Without a bill of materials of positive value the received quantities weigh:
                // 1 and 2 of the 90.00 give 30.00 and 60.00.
                var sada = new Produkt(session) { Kod = "SADA", Nazev = "Sada" };
                var a = new Produkt(session) { Kod = "A", Nazev = "A" };
                var b = new Produkt(session) { Kod = "B", Nazev = "B" };
                var prevodka = new Prevodka(session) { DruhPrevodky = DruhPrevodkyEnum.Výroba_rozborka };
                var vydej = new PohybProduktu(session) { Produkt = sada, Mnozstvi = 1, CastkaNaklad = 90m };
                prevodka.Vydaje.Add(vydej);
                var prijemA = Prijem(session, prevodka, vydej, a, 1);
                var prijemB = Prijem(session, prevodka, vydej, b, 2);

                prevodka.PrepoctiDoklad();

                Assert.Equal(30m, prijemA.CastkaNaklad);
                Assert.Equal(60m, prijemB.CastkaNaklad);
                Assert.Equal(30m, prijemB.CenaNaklad);
            }
        }

        [Fact]
        public void DisassemblyWithAnEmptyReceiptIsRefused()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            using (var session = SupervisorCore.GetSession())
            {
                var sada = new Produkt(session) { Kod = "SADA0", Nazev = "Sada" };
                var prevodka = new Prevodka(session) { DruhPrevodky = DruhPrevodkyEnum.Výroba_rozborka };
                var vydej = new PohybProduktu(session) { Produkt = sada, Mnozstvi = 1, CastkaNaklad = 90m };
                prevodka.Vydaje.Add(vydej);
                var prijem = Prijem(session, prevodka, vydej, new Produkt(session) { Kod = "C", Nazev = "C" }, 0);

                Assert.NotEqual("", prevodka.PrepoctiRozborku());
                Assert.Equal(0m, prijem.CastkaNaklad);
            }
        }

        [Fact]
        public void AnOrderHasALineToDispatchUntilItsIssueLineIsClosed()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            using (var session = SupervisorCore.GetSession())
            {
                var produkt = new Produkt(session) { Kod = "SROUB", Nazev = "Šroub" };
                var objednavka = new ObjednavkaDosla(session);
                var radek = new PozadavekNaProdukt(session) { Produkt = produkt, Strana = DruhPrijemVydejEnum.Výdej, Mnozstvi = 2 };
                objednavka.PozadavkyNaProdukt.Add(radek);
                session.Save(new object[] { produkt, objednavka, radek });

                Assert.True(ObjednavkaDosla.ExistujeRadekKVybaveni(new[] { objednavka }, session));

                radek.Uzavreno = true;
                radek.Save();
                Assert.False(ObjednavkaDosla.ExistujeRadekKVybaveni(new[] { objednavka }, session));
            }
        }

        [Fact]
        public void ALineWithoutADocumentShowsItsOwnAmountInCrowns()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            using (var session = SupervisorCore.GetSession())
            {
                var pohyb = new PohybProduktu(session) { Mnozstvi = 2, CastkaVynos = 250m };

                Assert.Equal(250m, pohyb.CastkaSDphKc);
                Assert.Equal(250m, pohyb.VynosKc);
            }
        }

        [Fact]
        public void AReceiptImportedByATemplateMatchingByNameTakesTheNamedProduct()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            var soubor = System.IO.Path.GetTempFileName();
            System.IO.File.WriteAllText(soubor, "<Products><Product><Nazev>Kladivo</Nazev><Mnozstvi>3</Mnozstvi></Product></Products>");
            using (var session = SupervisorCore.GetSession())
            {
                session.Save(new Produkt(session) { Kod = "K1", Nazev = "Kladivo" });
                session.Save(new SablonaImportuPrijmuDat(session) { TypDokladu = SupervisorKlasikCore.DejDataInfo(typeof(Prijemka), session), TypSouboru = TypSouboruImportuEnum.Xml,
                    TypParovani = TypParovaniProduktuEnum.Nazev, ParovaciPole = "Nazev", PoleMnozstvi = "Mnozstvi" });
            }
            // The user picks the file in the open dialog: its name typed in "File name:", then Open.
            var casovac = new System.Windows.Forms.Timer { Interval = 500 };
            casovac.Tick += (s, e) =>
            {
                var dialog = System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().LastOrDefault(x => x.Text == "Open");
                if (dialog == null) return;
                casovac.Stop();
                dialog.Controls.OfType<System.Windows.Forms.ComboBox>().First(x => x.GetType() == typeof(System.Windows.Forms.ComboBox) && x.DropDownStyle == System.Windows.Forms.ComboBoxStyle.DropDown).Text = soubor;
                dialog.Controls.OfType<System.Windows.Forms.Button>().First(x => x.Text == "Open").PerformClick();
            };
            casovac.Start();
            using (var prostor = new DatovyProstor<Prijemka>())
            {
                var prijemka = new Prijemka(prostor.Session);

                Assert.True(ChovaniDokladu.ImportDokladu(prijemka));

                var radek = Assert.Single(prijemka.PohybyProduktu);
                Assert.Equal("Kladivo", radek.Produkt?.Nazev);
                Assert.Equal(3, radek.Mnozstvi);
            }
        }
    }
}
