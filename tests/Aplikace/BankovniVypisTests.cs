/*
 * Imports bank statements into BankovniDoklad documents. The cases are an MT940 file read by
 * BLBanka, a keyword search pairing a line with a receivable, a downloaded card statement imported
 * twice, an MT940 file with debit balances, and a Fio JSON download from a local HTTP server.
 * Code-list objects are saved in one session and reloaded by Oid in the DatovyProstor session
 * where the document is built, so assertions compare objects of that session. Most cases also
 * register RadekBankovnihoDokladuValidace and make sure AplikaceHelperCore.Implementace is set
 * before importing.
 */
using System;
using System.IO;
using System.Linq;
using Alvilia.Aplikace;
using DevExpress.Xpo;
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
            // ??= keeps an implementation that another test has already set.
            AplikaceHelperCore.Implementace ??= new ImplementaceHelper();
            // Registers the bank line validation type with SupervisorCore's proxy before any line
            // is created.
            SupervisorCore.Proxy.AddType(typeof(RadekBankovnihoDokladuValidace));
            // A unique temp name keeps repeated or parallel runs from sharing a file. The finally
            // block deletes it.
            string soubor = Path.Combine(Path.GetTempPath(), "vypis-" + Guid.NewGuid().ToString("N") + ".sta");
            // In MT940, :28C: carries statement number 12 in '00012/001', and :60F:/:62F: carry
            // the opening and closing balances with C for credit. Each :61: line is followed by
            // its :86: details. Here there is a 250,00 credit whose details hold 2026001 and
            // 'Platba faktury', and a 40,00 debit.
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
                // The document is built in the data space's own session, so the account and
                // receivable are reloaded there by Oid.
                using (var prostor = new DatovyProstor<BankovniDoklad>((string)null))
                {
                    var s = prostor.Session;
                    var ucet = s.GetObjectByKey<BankovniUcet>(oidUctu);
                    var pohledavka = s.GetObjectByKey<PolozkaSaldokonta>(oidPohledavky);
                    var czk = ucet.Mena;
                    var doklad = new BankovniDoklad(s) { BankovniUcet = ucet, Mena = czk };
                    string protokol = null;

                    // protokol is passed by ref and filled with the reader's messages, which the
                    // assertion shows on failure.
                    Assert.True(BLBanka.NactiVypisUnicredit(doklad, soubor, ref protokol), protokol);

                    Assert.Equal(12, doklad.VypisCislo);
                    Assert.Equal(1000m, doklad.PocatecniZustatek);
                    Assert.Equal(1210m, doklad.Konecnyzustatek);
                    // Sorted by amount, so the 40 debit comes before the 250 credit whatever order
                    // the lines were added in.
                    var radky = doklad.Radky.OrderBy(x => x.Castka).ToList();
                    Assert.Equal(2, radky.Count);
                    Assert.Equal(StranaBankovniTransakceEnum.Výdej, radky[0].Strana);
                    Assert.Null(radky[0].PolozkaSalda);
                    var platba = radky[1];
                    Assert.Equal(StranaBankovniTransakceEnum.Příjem, platba.Strana);
                    Assert.Equal("2026001", platba.VariabilniSymbol);
                    Assert.Equal("Platba faktury", platba.Text);
                    // The same object is expected because the receivable was loaded in this
                    // session. Its variable symbol 2026001 and prescribed 250 match the credit
                    // line.
                    Assert.Same(pohledavka, platba.PolozkaSalda);
                    // The pairing also records a ledger movement for the line's full 250.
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
                // Both receivables have the same 480 amount and currency and differ only in their
                // keywords, so the amount alone cannot choose between them.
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
                // Names one receivable's surname in upper case and without its diacritic.
                radek.Text = "Platba NOVAK";

                // The expected pairing shows a word of the line text matched to a keyword despite
                // differing case and diacritics.
                doklad.DoplnPolozkySaldaDleTextu();

                Assert.Equal(oidNovaka, radek.PolozkaSalda?.Oid);
                Assert.True(radek.JeUhradaSalda);
            }
        }

        [Fact]
        public void DownloadedCardStatementGoesIntoANewDocumentOfTheAccountSeriesWithFeesOnTheirOwnLineAndOnlyOnce()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            AplikaceHelperCore.Implementace ??= new ImplementaceHelper();
            SupervisorCore.Proxy.AddType(typeof(RadekBankovnihoDokladuValidace));
            int oidUctu;
            using (var s = SupervisorCore.GetSession())
            {
                // A DataInfo for BankovniDoklad, an accounting year and a BGP series within it
                // give the account's KodRadyBankovnichDokladu a series to resolve to.
                var typ = new DataInfo(s) { XPObjectType = new XPObjectType(s, typeof(BankovniDoklad).Assembly.GetName().Name, typeof(BankovniDoklad).FullName) };
                var rok = new UcetniRok(s) { Rok = "2033", DatumOd = new DateTime(2033, 1, 1), DatumDo = new DateTime(2033, 12, 31) };
                var rada = new RadaDokladu(s) { Rada = "BGP", CisloOd = 1, CisloDo = 999, TypDokladu = typ, UcetniRok = rok };
                var czk = new Mena(s) { Kod = "CZK", ISOKod = "CZK" };
                var ucet = new BankovniUcet(s) { Cislo = "55/0100", Mena = czk, KodRadyBankovnichDokladu = "BGP", TypABO = TypABOEnum.GLOBAL_PAYMENT_API };
                // An administrator role and user are saved so the Login below succeeds with the
                // same name and password.
                var role = new Role(s) { Nazev = "Banka", JeAdministrator = true };
                var uzivatel = new Uzivatel(s) { Name = "bankovni", Password = "heslo", Role = role };
                s.Save(new object[] { typ.XPObjectType, typ, rok, rada, czk, ucet, role, uzivatel });
                oidUctu = ucet.Oid;
            }
            Assert.True(new SupervisorKlasikCore().Login("bankovni", "heslo"));
            // Statement 41 with a closing balance of 1190. T1 is 1000 carrying 12 of fees, and T2
            // is 202.
            var vypis = new AXImportBanky.BLBankovniVypis { CisloVypisu = 41, DatumOd = new DateTime(2033, 2, 10), DatumDo = new DateTime(2033, 2, 10), KonecnyZustatek = 1190m };
            vypis.Transakce.Add(new AXImportBanky.BLBankovniTransakce { IDTransakce = "T1", Datum = new DateTime(2033, 2, 10), Castka = 1000m, Poplatky = 12m, VS = "2033010" });
            vypis.Transakce.Add(new AXImportBanky.BLBankovniTransakce { IDTransakce = "T2", Datum = new DateTime(2033, 2, 10), Castka = 202m });

            using (var prostor = new DatovyProstor<BankovniDoklad>("test"))
            {
                var ucet = prostor.Session.GetObjectByKey<BankovniUcet>(oidUctu);
                var import = new AXImportGlobalPayment();

                // The result carries IsSuccess, a Protocol text and the document in Value.
                var prvni = import.ImportujBankovniTransakce(prostor, ucet, vypis, 0, "", "", true);

                Assert.True(prvni.IsSuccess, prvni.Protocol);
                var doklad = prvni.Value;
                Assert.Equal("BGP", doklad.Rada.Rada);
                Assert.Equal(41, doklad.VypisCislo);
                Assert.Equal(1190m, doklad.Konecnyzustatek);
                // Two transactions give three lines, because T1's fees become a separate 12 debit
                // while 1000 and 202 stay credits. 1000 + 202 − 12 = 1190, the closing balance.
                Assert.Equal(new[] { 12m, 202m, 1000m }, doklad.Radky.Select(x => x.Castka).OrderBy(x => x));
                Assert.Equal(StranaBankovniTransakceEnum.Výdej, doklad.Radky.Single(x => x.Castka == 12m).Strana);

                // Importing the same statement again returns the same document and still three
                // lines, so nothing is duplicated.
                var znovu = import.ImportujBankovniTransakce(prostor, ucet, vypis, 0, "", "", true);

                Assert.Same(doklad, znovu.Value);
                Assert.Equal(3, doklad.Radky.Count);
            }
        }

        [Fact]
        public void MonetaMt940StatementStoresDebitOpeningAndClosingBalancesAsNegative()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            AplikaceHelperCore.Implementace ??= new ImplementaceHelper();
            string soubor = Path.Combine(Path.GetTempPath(), "mt940-" + Guid.NewGuid().ToString("N") + ".sta");
            // The amounts have no decimals, and D marks debit on both balance lines.
            File.WriteAllLines(soubor, new[] { ":60F:D261201CZK1500", ":62F:D261202CZK1200", "-" });
            try
            {
                using (var prostor = new DatovyProstor<BankovniDoklad>((string)null))
                {
                    var s = prostor.Session;
                    var doklad = new BankovniDoklad(s) { Mena = new Mena(s) { Kod = "CZK", ISOKod = "CZK" } };
                    string protokol = null;

                    // This reader handles the Moneta MT940 file here.
                    Assert.True(BLBanka.NactiVypisPKO(doklad, soubor, ref protokol), protokol);

                    Assert.Equal(-1500m, doklad.PocatecniZustatek);
                    Assert.Equal(-1200m, doklad.Konecnyzustatek);
                }
            }
            finally
            {
                File.Delete(soubor);
            }
        }

        /// <summary>A Fio statement downloaded as JSON, whose whole-crown amount comes as an integer: each payment keeps its amount.</summary>
        [Fact]
        public void FioStatementWithAWholeCrownAmountIsReadWithEveryAmount()
        {
            // The amount 500 is a JSON integer while 250.5 has a fraction, and both must come out
            // as decimals.
            const string json = "{\"accountStatement\":{\"info\":{\"accountId\":\"2000000001\",\"bankId\":\"2010\",\"currency\":\"CZK\"," +
                "\"openingBalance\":1000.00,\"closingBalance\":1750.50,\"dateStart\":\"2026-12-01\",\"dateEnd\":\"2026-12-01\",\"idList\":7,\"yearList\":2026}," +
                "\"transactionList\":{\"transaction\":[" +
                "{\"column22\":{\"value\":101,\"name\":\"ID pohybu\",\"id\":22},\"column0\":{\"value\":\"2026-12-01\",\"name\":\"Datum\",\"id\":0},\"column1\":{\"value\":500,\"name\":\"Objem\",\"id\":1}}," +
                "{\"column22\":{\"value\":102,\"name\":\"ID pohybu\",\"id\":22},\"column0\":{\"value\":\"2026-12-01\",\"name\":\"Datum\",\"id\":0},\"column1\":{\"value\":250.5,\"name\":\"Objem\",\"id\":1}}]}}}";
            // The server returns this JSON for any path, so the URL below only needs the server's
            // base.
            using var server = new Torravio.Tests.Komunikace.LocalHttpServer(r => (200, json));

            // Blocks on the async download because the test method is synchronous.
            var vysledek = new AXImportBankyFio().DownloadVypisFio(server.BaseUrl + "/v1/rest/periods/token/2026-12-01/2026-12-01/transactions.json").GetAwaiter().GetResult();

            Assert.True(vysledek.IsSuccess, vysledek.Protocol);
            Assert.Equal(new[] { 500m, 250.5m }, vysledek.Value.Transakce.Select(x => x.Castka));
        }
    }
}
