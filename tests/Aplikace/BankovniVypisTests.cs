using System;
using System.IO;
using System.Linq;
using Alvilia.Aplikace;
using Torravio.Framework;
using Xunit;

namespace Torravio.Tests.Aplikace
{
    /// <summary>A bank statement imported into a bank document: its lines are created and paired with the open items they pay.</summary>
    [Collection("SupervisorCore")]
    public class BankovniVypisTests
    {
        [Fact]
        public void UnicreditStatementCreatesItsLinesAndPairsTheVariableSymbolWithTheOpenReceivable()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            AplikaceHelperCore.Implementace ??= new ImplementaceHelper();
            SupervisorCore.Proxy.AddType(typeof(RadekBankovnihoDokladuValidace));
            string soubor = Path.Combine(Path.GetTempPath(), "vypis-" + Guid.NewGuid().ToString("N") + ".sta");
            File.WriteAllLines(soubor, new[]
            {
                ":20:STMT1",
                ":25:CZ6527000000001234567890",
                ":28C:00012/001",
                ":60F:C261201CZK1000,00",
                ":61:261202C250,00NTRF2026001//REF123",
                ":86:166?00Platba faktury?222026001?32Jan Novak",
                ":61:261202D40,00NMSCNONREF//REF124",
                ":86:166?00Poplatek",
                ":62F:C261202CZK1210,00",
                "-",
            });
            try
            {
                int oidUctu, oidPohledavky;
                using (var s = SupervisorCore.GetSession())
                {
                    var czk = new Mena(s) { Kod = "CZK", ISOKod = "CZK" };
                    var ucet = new BankovniUcet(s) { Cislo = "1234567890/2700", Mena = czk };
                    var pohledavka = new PolozkaSaldokonta(s) { Druh = DruhPolozkySaldaEnum.Pohledávka_z_fakturace, VariabilniSymbol = "2026001", CastkaPredpis = 250m, Mena = czk };
                    s.Save(new object[] { czk, ucet, pohledavka });
                    oidUctu = ucet.Oid;
                    oidPohledavky = pohledavka.Oid;
                }
                using (var prostor = new DatovyProstor<BankovniDoklad>((string)null))
                {
                    var s = prostor.Session;
                    var ucet = s.GetObjectByKey<BankovniUcet>(oidUctu);
                    var pohledavka = s.GetObjectByKey<PolozkaSaldokonta>(oidPohledavky);
                    var czk = ucet.Mena;
                    var doklad = new BankovniDoklad(s) { BankovniUcet = ucet, Mena = czk };
                    string protokol = null;

                    Assert.True(BLBanka.NactiVypisUnicredit(doklad, soubor, ref protokol), protokol);

                    Assert.Equal(12, doklad.VypisCislo);
                    Assert.Equal(1000m, doklad.PocatecniZustatek);
                    Assert.Equal(1210m, doklad.Konecnyzustatek);
                    var radky = doklad.Radky.OrderBy(x => x.Castka).ToList();
                    Assert.Equal(2, radky.Count);
                    Assert.Equal(StranaBankovniTransakceEnum.Výdej, radky[0].Strana);
                    Assert.Null(radky[0].PolozkaSalda);
                    var platba = radky[1];
                    Assert.Equal(StranaBankovniTransakceEnum.Příjem, platba.Strana);
                    Assert.Equal("2026001", platba.VariabilniSymbol);
                    Assert.Equal("Platba faktury", platba.Text);
                    Assert.Same(pohledavka, platba.PolozkaSalda);
                    Assert.Equal(250m, platba.PohybSaldokonta.Castka);
                    Assert.Equal(soubor, doklad.SouborSNactenymVypisem);
                }
            }
            finally
            {
                File.Delete(soubor);
            }
        }

        [Fact]
        public void SearchByKeywordsAndAmountPairsTheIncomingLineWithTheOnlyReceivableWhoseWordsItNames()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            AplikaceHelperCore.Implementace ??= new ImplementaceHelper();
            SupervisorCore.Proxy.AddType(typeof(RadekBankovnihoDokladuValidace));
            int oidMeny, oidNovaka;
            using (var s = SupervisorCore.GetSession())
            {
                var czk = new Mena(s) { Kod = "CZK", ISOKod = "CZK" };
                var novak = new PolozkaSaldokonta(s) { Druh = DruhPolozkySaldaEnum.Pohledávka_z_fakturace, CastkaPredpis = 480m, Mena = czk, KlicovaSlova = "FV2026007 Jan Novák" };
                var dvorak = new PolozkaSaldokonta(s) { Druh = DruhPolozkySaldaEnum.Pohledávka_z_fakturace, CastkaPredpis = 480m, Mena = czk, KlicovaSlova = "FV2026008 Petr Dvořák" };
                s.Save(new object[] { czk, novak, dvorak });
                oidMeny = czk.Oid;
                oidNovaka = novak.Oid;
            }
            using (var prostor = new DatovyProstor<BankovniDoklad>((string)null))
            {
                var s = prostor.Session;
                var doklad = new BankovniDoklad(s) { Mena = s.GetObjectByKey<Mena>(oidMeny) };
                var radek = new RadekBankovnihoDokladu(s);
                doklad.Radky.Add(radek);
                radek.Strana = StranaBankovniTransakceEnum.Příjem;
                radek.Castka = 480m;
                radek.Text = "Platba NOVAK";

                doklad.DoplnPolozkySaldaDleTextu();

                Assert.Equal(oidNovaka, radek.PolozkaSalda?.Oid);
                Assert.True(radek.JeUhradaSalda);
            }
        }
    }
}
