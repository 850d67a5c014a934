using System.Linq;
using Alvilia.Aplikace;
using Alvilia.Aplikace.Core.Katalog;
using Torravio.Framework;
using Torravio.Tests.Komunikace;
using Xunit;

namespace Torravio.Tests.Aplikace
{
    /// <summary>
    /// A supplier's stock availability read from its API into the supplier's records of the products (KodProduktuProSubjekt).
    /// </summary>
    [Collection("SupervisorCore")]
    public class DostupnostDodavateleTests
    {
        /// <summary>ELTAP's API answers with an error: the run stops and the supplier keeps the records it had.</summary>
        [Fact]
        public void WhenTheSuppliersApiFailsTheSupplierKeepsItsProductRecords()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            using var server = new LocalHttpServer(r => (503, "Service Unavailable"));
            int oidDodavatele;
            using (var s = SupervisorCore.GetSession())
            {
                var dodavatel = new Firma(s) { Nazev = "ELTAP", Dic = "PL6192050823" };
                var produkt = new Produkt(s) { Kod = "ELT-PNEU", Nazev = "Pneu", EAN = "5900000000017" };
                var kod = new KodProduktuProSubjekt(s) { Produkt = produkt, Subjekt = dodavatel, Skladem = true, Mnozstvi = 4 };
                s.Save(new object[] { dodavatel, produkt, kod, new CestaKSouboru(s) { Kod = "EltapApi", Cesta = server.BaseUrl + "/api/" } });
                oidDodavatele = dodavatel.Oid;
            }

            KomunikaceEltap.AktualizujDostupnostDleEltapAsync().GetAwaiter().GetResult();

            using (var s = SupervisorCore.GetSession())
                Assert.Equal(4, s.Query<KodProduktuProSubjekt>().Single(x => x.Subjekt.Oid == oidDodavatele).Mnozstvi);
        }
    }
}
