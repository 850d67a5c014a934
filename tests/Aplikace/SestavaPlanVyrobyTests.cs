using System;
using System.Linq;
using System.Threading.Tasks;
using Alvilia.Aplikace;
using Alvilia.Aplikace.Katalog.Ulohy;
using Torravio.Framework;
using Torravio.Framework.Application;
using Xunit;

namespace Torravio.Tests.Aplikace
{
    /// <summary>
    /// The production plan task run as the production orders' book menu runs it: the task opens its
    /// report form, and the form's selection lists the plan's rows from the orders in the store.
    /// </summary>
    [Collection("SupervisorCore")]
    public class SestavaPlanVyrobyTests
    {
        /// <summary>Hands a task its own form, as the desktop's supervisor does for an application task.</summary>
        private sealed class Platforma : Supervisor
        {
            protected override AXForm GetFormInternal(AXFormTask task) => (task as Uloha)?.DejForm() as AXForm;
        }

        [Fact]
        public async Task ThePlanTaskSelectsTheProductLinesOfOrdersInProductionOfTheChosenDays()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            int roleOid;
            var zahajeni = new DateTime(2025, 5, 19, 6, 0, 0);
            using (var session = SupervisorCore.GetSession())
            {
                var role = new Role(session) { Nazev = "Mistr" };
                var veVyrobe = new StavVyrobnihoPrikazu(session) { Nazev = "Ve výrobě", SystemovyStav = SystemovyStavVPEnum.Ve_výrobě };
                var vyrobeno = new StavVyrobnihoPrikazu(session) { Nazev = "Vyrobeno", SystemovyStav = SystemovyStavVPEnum.Vyrobeno };
                var skrin = new Produkt(session) { Kod = "SPV-SKRIN", Nazev = "Skříň" };
                var barva = new ParametrProduktu(session) { Nazev = "Barva korpusu" };
                var serie = new Serie(session) { Produkt = skrin, VyrobniCislo = "S-12" };
                var hodnota = new HodnotaParametruProduktu(session) { Serie = serie, Parametr = barva, HodnotaText = "dub sonoma" };
                var prikaz = new VyrobniPrikaz(session) { Datum = zahajeni, Stav = veVyrobe, Cislo = 5120 };
                var vyrobek = new PozadavekNaProdukt(session) { Produkt = skrin, Serie = serie, Mnozstvi = 2, Poznamka = "bez úchytek" };
                prikaz.Vyrobky.Add(vyrobek);
                // A finished order and one started the day after stay out of a plan of orders in production that day.
                var hotovy = new VyrobniPrikaz(session) { Datum = zahajeni, Stav = vyrobeno, Cislo = 5121 };
                var hotovyVyrobek = new PozadavekNaProdukt(session) { Produkt = skrin, Mnozstvi = 1 };
                hotovy.Vyrobky.Add(hotovyVyrobek);
                var pozdejsi = new VyrobniPrikaz(session) { Datum = zahajeni.AddDays(1), Stav = veVyrobe, Cislo = 5122 };
                var pozdejsiVyrobek = new PozadavekNaProdukt(session) { Produkt = skrin, Mnozstvi = 4 };
                pozdejsi.Vyrobky.Add(pozdejsiVyrobek);
                session.Save(new object[] { role, veVyrobe, vyrobeno, skrin, barva, serie, hodnota, prikaz, vyrobek, hotovy, hotovyVyrobek, pozdejsi, pozdejsiVyrobek });
                roleOid = role.Oid;
            }

            var platforma = SupervisorCore.PlatformSuperVisor;
            var chovani = ChovaniAplikace.Chovani;
            SupervisorCore.PlatformSuperVisor = new Platforma();
            // The program's start sets the application's behaviour (AplikaceHelper.Start).
            ChovaniAplikace.Chovani = new ChovaniAplikace();
            SupervisorKlasikCore.ProstrediUzivatele.OidPrihlaseneRole = roleOid;
            try
            {
                // The book of production orders offers the plan through its menu: a new task, run.
                using var form = (FormSestavaPlanVyroby)await new SestavaPlanVyroby().RunEx();

                // The user chooses the day and the colour parameter, then presses "Vybrat".
                foreach (var datum in form.Components.OfType<AXDateTimeDataField>().Where(c => c.Name == "DatumOd" || c.Name == "DatumDo"))
                    datum.Data = zahajeni.Date;
                form.Components.OfType<AXLookUpControl>().Single(c => c.Name == "ParametrBarvy").Data =
                    form.DataSpace.Query<ParametrProduktu>().Single(p => p.Nazev == "Barva korpusu");
                form.VybratData();

                var radek = Assert.IsType<RadekPlanuVyroby>(Assert.Single(form.Data));
                Assert.Equal(5120, radek.CisloVyrobnihoPrikazu);
                Assert.Equal("SPV-SKRIN", radek.KodProduktu);
                Assert.Equal("S-12", radek.CisloSerie);
                Assert.Equal("dub sonoma", radek.Barva);
                Assert.Equal(2, radek.Mnozstvi);
                Assert.Equal("bez úchytek", radek.ZvlastniPozadavky);
                Assert.Equal("Ve výrobě", radek.Stav);
                Assert.Equal(zahajeni, radek.TerminVyroby);
                // With no layout stored, the task prints with its own A4 plan.
                Assert.Equal("Plán výroby – A4 na výšku", Assert.IsType<Serializace>(form.SestavyCombo.Data).Nazev);
            }
            finally
            {
                SupervisorKlasikCore.ProstrediUzivatele.OidPrihlaseneRole = -1;
                ChovaniAplikace.Chovani = chovani;
                SupervisorCore.PlatformSuperVisor = platforma;
            }
        }
    }
}
