using System;
using System.Linq;
using Alvilia.Aplikace;
using Alvilia.Aplikace.Katalog.Ulohy;
using Torravio.Framework;
using Xunit;

namespace Torravio.Tests.Aplikace
{
    /// <summary>
    /// The production plan task's rows, read from production orders in the in-memory store.
    /// </summary>
    [Collection("SupervisorCore")]
    public class PlanVyrobyTests
    {
        [Fact]
        public void PlanListsTheProductLinesOfOrdersInProductionWithTheColourOfTheirSeries()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            // The plan reads the orders through the logged-in role's data filter; a role without
            // restricting records sees every order.
            int roleOid;
            using (var session = SupervisorCore.GetSession())
            {
                var role = new Role(session) { Nazev = "Výroba" };
                session.Save(role);
                roleOid = role.Oid;
            }
            var zahajeni = new DateTime(2025, 3, 10, 14, 30, 0);
            using (var session = SupervisorCore.GetSession())
            {
                var veVyrobe = new StavVyrobnihoPrikazu(session) { Nazev = "Ve výrobě", SystemovyStav = SystemovyStavVPEnum.Ve_výrobě };
                var zapis = new StavVyrobnihoPrikazu(session) { Nazev = "Zápis", SystemovyStav = SystemovyStavVPEnum.Zápis };
                var stul = new Produkt(session) { Kod = "PV-STUL", Nazev = "Stůl" };
                var barva = new ParametrProduktu(session) { Nazev = "Barva RAL" };
                var serie = new Serie(session) { Produkt = stul, VyrobniCislo = "V-7" };
                var hodnota = new HodnotaParametruProduktu(session) { Serie = serie, Parametr = barva, HodnotaText = "RAL 9010" };

                var prikaz = new VyrobniPrikaz(session) { Datum = zahajeni, Stav = veVyrobe, Cislo = 4712 };
                var vyrobek = new PozadavekNaProdukt(session) { Produkt = stul, Serie = serie, Mnozstvi = 3, Poznamka = "matný lak" };
                prikaz.Vyrobky.Add(vyrobek);
                var rozpracovany = new VyrobniPrikaz(session) { Datum = zahajeni, Stav = zapis, Cislo = 4713 };
                var jinyVyrobek = new PozadavekNaProdukt(session) { Produkt = stul, Mnozstvi = 1 };
                rozpracovany.Vyrobky.Add(jinyVyrobek);
                session.Save(new object[] { veVyrobe, zapis, stul, barva, serie, hodnota, prikaz, vyrobek, rozpracovany, jinyVyrobek });
            }

            SupervisorKlasikCore.ProstrediUzivatele.OidPrihlaseneRole = roleOid;
            try
            {
                using (var prostor = new DatovyProstor<VyrobniPrikaz>((string)null))
                {
                    var barvaOid = prostor.Query<ParametrProduktu>().Single(p => p.Nazev == "Barva RAL").Oid;
                    var produkty = prostor.Query<Produkt>().Where(p => p.Kod == "PV-STUL");

                    var radky = PlanVyrobyData.Nacti(prostor, produkty, zahajeni.Date, zahajeni.Date, VyberStavuPlanuVyroby.VeVyrobe, barvaOid);

                    // Only the order in production counts; the one still being written is left out.
                    var radek = Assert.Single(radky);
                    Assert.Equal(4712, radek.CisloVyrobnihoPrikazu);
                    Assert.Equal("PV-STUL", radek.KodProduktu);
                    Assert.Equal("V-7", radek.CisloSerie);
                    Assert.Equal("RAL 9010", radek.Barva);
                    Assert.Equal(3, radek.Mnozstvi);
                    Assert.Equal("Ve výrobě", radek.Stav);
                    Assert.Equal(zahajeni, radek.TerminVyroby);
                }
            }
            finally
            {
                SupervisorKlasikCore.ProstrediUzivatele.OidPrihlaseneRole = -1;
            }
        }
    }
}
