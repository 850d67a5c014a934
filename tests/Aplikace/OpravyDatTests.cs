/*
 * Tests data repairs of BLOpravyDat on the in-memory store. Each test saves ledger items,
 * accounting entries or movements in one session, runs one static repair method that takes no
 * arguments, and reads the effect back in a new session. The first test also checks the state
 * before the repair, so the change shows it comes from the repair.
 */
using Alvilia.Aplikace;
using System.Linq;
using DevExpress.Xpo;
using Torravio.Framework;
using Xunit;

namespace Torravio.Tests.Aplikace
{
    /// <summary>
    /// The data repair after an import: a receivable that the ledger has settled but that has no
    /// operative movements gets them, so it shows as paid and delivered as well.
    /// </summary>
    [Collection("SupervisorCore")]
    public class OpravyDatTests
    {
        [Fact]
        public void ASettledImportedReceivableBecomesPaidAndDelivered()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            int oid;
            using (var session = SupervisorCore.GetSession())
            {
                // A receivable from invoicing for 1210 at rate 1.
                var polozka = new PolozkaSaldokonta(session) { Druh = DruhPolozkySaldaEnum.Pohledávka_z_fakturace, Polozka = "IMP-1", CastkaPredpis = 1210m, KurzMeny = 1 };
                var md = new UcetniZapis(session) { PolozkaSalda = polozka, Strana = StranaObratuUctuEnum.MD, CastkaKC = 1210m, Castka = 1210m };
                // The MD and Dal entries of 1210 settle the item in the ledger.
                var dal = new UcetniZapis(session) { PolozkaSalda = polozka, Strana = StranaObratuUctuEnum.Dal, CastkaKC = 1210m, Castka = 1210m };
                session.Save(new object[] { polozka, md, dal });
                oid = polozka.Oid;
            }
            using (var session = SupervisorCore.GetSession())
            {
                var polozka = session.GetObjectByKey<PolozkaSaldokonta>(oid);
                // Before the repair the ledger counts the item as settled, yet it is not paid.
                Assert.True(polozka.Vyrovnana);
                Assert.False(polozka.JeUhrazena);
            }

            Assert.Equal("", BLOpravyDat.OpravaSaldaPoImportu());

            using (var session = SupervisorCore.GetSession())
            {
                var polozka = session.GetObjectByKey<PolozkaSaldokonta>(oid);
                // After the repair all 1210 counts as paid and 0 is left to pay.
                Assert.Equal(1210m, polozka.CastkaUhrazeno);
                Assert.Equal(0m, polozka.CastkaZbyvaUhradit);
                // The item shows as delivered as well.
                Assert.True(polozka.JeDodana);
            }
        }

        [Fact]
        public void MergingDuplicateSalesReceivablesKeepsTheDocumentsOtherItems()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            int dokladOid;
            using (var session = SupervisorCore.GetSession())
            {
                var faktura = new FakturaVystavena(session) { KurzMeny = 1 };
                var prodejka = new PolozkaSaldokonta(session) { Druh = DruhPolozkySaldaEnum.Pohledávka_z_prodejek, Doklad = faktura, Polozka = "BC-1", CastkaPredpis = 100m, KurzMeny = 1 };
                var faktury = new PolozkaSaldokonta(session) { Druh = DruhPolozkySaldaEnum.Pohledávka_z_fakturace, Doklad = faktura, Polozka = "FV-1", CastkaPredpis = 1210m, KurzMeny = 1 };
                // BC-2 repeats BC-1: same kind, same document, same 100.
                var duplicita = new PolozkaSaldokonta(session) { Druh = DruhPolozkySaldaEnum.Pohledávka_z_prodejek, Doklad = faktura, Polozka = "BC-2", CastkaPredpis = 100m, KurzMeny = 1 };
                session.Save(new object[] { faktura, prodejka, faktury, duplicita });
                dokladOid = faktura.Oid;
            }

            // Merges duplicate sales receivables.
            BLOpravyDat.OpravaDuplicitSaldoKartyBC();

            using (var session = SupervisorCore.GetSession())
            {
                var polozky = new XPQuery<PolozkaSaldokonta>(session).Where(x => x.Doklad.Oid == dokladOid).ToList();
                // The sorted codes show BC-2 gone, while BC-1 and the invoicing item FV-1 remain.
                Assert.Equal(new[] { "BC-1", "FV-1" }, polozky.Select(x => x.Polozka).OrderBy(x => x));
            }
        }

        [Fact]
        public void TheFirstStageGivesThePlaceholderSerialToTheProductsTheLaterStagesTake()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            int produktOid;
            using (var session = SupervisorCore.GetSession())
            {
                var ms = new MaterialovaSkupina(session) { Kod = "31", SystemovyDruhProduktu = DruhProduktuEnum.SkladováPoložka };
                var produkt = new Produkt(session) { Kod = "VC31", Nazev = "Stroj", MS = ms };
                // A receipt of 2 pieces with no serial, for a product in material group 31.
                var pohyb = new PohybProduktu(session) { Produkt = produkt, Strana = DruhPrijemVydejEnum.Příjem, Mnozstvi = 2 };
                session.Save(new object[] { ms, produkt, pohyb });
                produktOid = produkt.Oid;
            }

            BLOpravyDat.VytvorPocatecniStavyVC1();

            // Single requires exactly one movement for the product; ?. turns a missing serial into
            // null, so the assertion fails instead of throwing.
            using (var session = SupervisorCore.GetSession())
                Assert.Equal("PS000", new XPQuery<PohybProduktu>(session).Single(x => x.Produkt.Oid == produktOid).Serie?.Cislo);
        }
    }
}
