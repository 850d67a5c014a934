using Alvilia.Aplikace;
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
                var polozka = new PolozkaSaldokonta(session) { Druh = DruhPolozkySaldaEnum.Pohledávka_z_fakturace, Polozka = "IMP-1", CastkaPredpis = 1210m, KurzMeny = 1 };
                var md = new UcetniZapis(session) { PolozkaSalda = polozka, Strana = StranaObratuUctuEnum.MD, CastkaKC = 1210m, Castka = 1210m };
                var dal = new UcetniZapis(session) { PolozkaSalda = polozka, Strana = StranaObratuUctuEnum.Dal, CastkaKC = 1210m, Castka = 1210m };
                session.Save(new object[] { polozka, md, dal });
                oid = polozka.Oid;
            }
            using (var session = SupervisorCore.GetSession())
            {
                var polozka = session.GetObjectByKey<PolozkaSaldokonta>(oid);
                Assert.True(polozka.Vyrovnana);
                Assert.False(polozka.JeUhrazena);
            }

            Assert.Equal("", BLOpravyDat.OpravaSaldaPoImportu());

            using (var session = SupervisorCore.GetSession())
            {
                var polozka = session.GetObjectByKey<PolozkaSaldokonta>(oid);
                Assert.Equal(1210m, polozka.CastkaUhrazeno);
                Assert.Equal(0m, polozka.CastkaZbyvaUhradit);
                Assert.True(polozka.JeDodana);
            }
        }
    }
}
