/*
 * Checks fixed assets in the shared in-memory store: input prices derived from their change rows,
 * and the reports and monthly closing driven through their forms. Spust saves a role and swaps in
 * a supervisor that hands tasks their own forms and records messages instead of showing them. It
 * then logs the role in, runs the given job with that supervisor, and restores the previous
 * globals afterwards. The report facts pick out their rows by a random number prefix, because
 * other facts leave assets in the same store. The closing facts use the years 2098 and 1901 so
 * that their month is the last or first month in the data.
 */
using System;
using System.Collections.Generic;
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
    /// A fixed asset in a session of the in-memory store: its input prices from its change rows, and the asset
    /// list report's tax balances.
    /// </summary>
    [Collection("SupervisorCore")]
    public class MajetekTests
    {
        /// <summary>Hands a task its own form, as the desktop's supervisor does, and keeps the messages it shows.</summary>
        private sealed class Platforma : Supervisor
        {
            /// <summary>
            /// Messages that the code under test asked to show, in order. Assertions look for them
            /// here.
            /// </summary>
            public readonly List<string> Hlaseni = new List<string>();
            protected override AXForm GetFormInternal(AXFormTask task) => (task as Uloha)?.DejForm() as AXForm;
            /// <summary>
            /// Each message is recorded and answered with OK, so no dialog waits for a user.
            /// </summary>
            protected override SupervisorCore.AXDialogResultEnum ShowDialogMessageInternal(string message, string caption = "", SupervisorCore.AXDialogButtons buttons = SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons? icon = null)
            {
                Hlaseni.Add(message);
                return SupervisorCore.AXDialogResultEnum.OK;
            }
        }

        /// <summary>Runs a job with the set-up records saved, as the program's start and the role's login leave it.</summary>
        private static async Task Spust(Func<Platforma, Task> uloha)
        {
            SupervisorCore.UseInMemoryDataStore = true;
            int roleOid;
            using (var session = SupervisorCore.GetSession())
            {
                // The role is saved in its own session; only its key is kept for the login state.
                var role = new Role(session) { Nazev = "Účetní" };
                role.Save();
                roleOid = role.Oid;
            }
            // The current supervisor and behaviour are kept so the finally block can put them back
            // even when the job throws.
            var platforma = SupervisorCore.PlatformSuperVisor;
            var chovani = ChovaniAplikace.Chovani;
            var nova = new Platforma();
            SupervisorCore.PlatformSuperVisor = nova;
            ChovaniAplikace.Chovani = new ChovaniAplikace();
            SupervisorKlasikCore.ProstrediUzivatele.OidPrihlaseneRole = roleOid;
            try
            {
                // The job receives the substitute supervisor so it can read the messages recorded
                // during the run.
                await uloha(nova);
            }
            finally
            {
                SupervisorKlasikCore.ProstrediUzivatele.OidPrihlaseneRole = -1;
                ChovaniAplikace.Chovani = chovani;
                SupervisorCore.PlatformSuperVisor = platforma;
            }
        }

        [Fact]
        public async Task PlannedDepreciationListsOnlyTheAssetsPlacedInServiceByTheChosenDay()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            var znak = "PO-" + Guid.NewGuid().ToString("N").Substring(0, 6);
            using (var session = SupervisorCore.GetSession())
            {
                // An acquisition kind that places the asset in service, counted in both the
                // accounting view and the tax view.
                var porizeni = new DruhZmenyMajetku(session) { Kod = "01", Nazev = "Pořízení", JeZarazeni = true,
                    DruhZmenyUcetni = CastkaZmenyMajetkuEnum.Pořízení, DruhZmenyDanovy = CastkaZmenyMajetkuEnum.Pořízení };
                var zaznamy = new List<object> { porizeni };
                // Two presses, each with one acquisition row of 50000: L placed in service on 10
                // January 2097 and C on 10 June 2097.
                foreach (var (cislo, zarazeni) in new[] { (znak + "-L", new DateTime(2097, 1, 10)), (znak + "-C", new DateTime(2097, 6, 10)) })
                {
                    var majetek = new Majetek(session) { Cislo = cislo, Nazev = "Lis" };
                    var radek = new RadekZmenaMajetku(session) { DruhZmeny = porizeni, Castka = 50000m, Mnozstvi = 1, DatumZmeny = zarazeni };
                    majetek.Pohyby.Add(radek);
                    zaznamy.AddRange(new object[] { majetek, radek });
                }
                session.Save(zaznamy.ToArray());
            }

            await Spust(async platforma =>
            {
                // The user sets "Ke dni" to the end of March, picks the tax variant and presses "Vybrat".
                using var form = (FormSestavaPlanovaneOdpisyMajetku)await new SestavaPlanovaneOdpisyMajetku().RunEx();
                // With 31 March 2097 as the day, only L was in service, so only its number may
                // remain after the prefix filter.
                form.Components.OfType<AXDateTimeDataField>().Single(c => c.Name == "datetimeEditControlPoDen").Data = new DateTime(2097, 3, 31);
                form.ZvolenaVarianta = "Daňové odpisy";
                form.VybratData();

                // Each row's Cislo is read by reflection on its runtime type, and rows of other
                // facts are dropped by the prefix.
                var cisla = form.Data.Cast<object>().Select(x => (string)x.GetType().GetProperty("Cislo").GetValue(x)).Where(x => x.StartsWith(znak)).ToList();
                Assert.Equal(new[] { znak + "-L" }, cisla);
            });
        }

        [Fact]
        public async Task ClosingTheLastMonthOfTheDataKeepsTheClosingOnItInsteadOfCrashing()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            using (var session = SupervisorCore.GetSession())
            {
                var rok = new UcetniRok(session) { Rok = "2098", Nazev = "2098", DatumOd = new DateTime(2098, 1, 1), DatumDo = new DateTime(2098, 12, 31) };
                var prosinec = new UcetniMesic(session) { UcetniRok = rok, Cislo = 12, Nazev = "Prosinec", Typ = TypUcetnihoMesiceEnum.MěsíčníObrat,
                    DatumOd = new DateTime(2098, 12, 1), DatumDo = new DateTime(2098, 12, 31) };
                // December's depreciation is created and nothing is left to post, so "Uzavřít" is offered.
                var uzaverka = new UzaverkaMajetku(session) { Mesic = prosinec, Stav = Alvilia.Aplikace.StavUzaverkyMajetkuEnum.Probíhá_uzávěrka, VypoctenyOdpisy = true, Zuctovano = true };
                session.Save(new object[] { rok, prosinec, uzaverka });
            }

            await Spust(async platforma =>
            {
                using var form = (MesicniZpracovaniMajetkuForm)await new MesicniZpracovaniMajetku().RunEx();
                var uzavrit = form.Components.OfType<AXButtonDataField>().Single(c => c.Name == "buttonDalsiMesic");
                Assert.True(uzavrit.Enabled);
                // December 2098 has no following month in the data.
                uzavrit.Click();

                // The form must stay on month 12, and the message about no next month is recorded
                // rather than an exception ending the run.
                Assert.Equal(12, form.Components.OfType<AXTextDataField>().Single(c => c.Name == "textBoxMesic").Data);
                Assert.Contains("Nenalezen další účetní měsíc", platforma.Hlaseni);
            });
        }

        [Fact]
        public async Task SteppingBackFromTheFirstMonthOfTheDataKeepsTheClosingOnItInsteadOfCrashing()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            using (var session = SupervisorCore.GetSession())
            {
                var rok = new UcetniRok(session) { Rok = "1901", Nazev = "1901", DatumOd = new DateTime(1901, 1, 1), DatumDo = new DateTime(1901, 12, 31) };
                var leden = new UcetniMesic(session) { UcetniRok = rok, Cislo = 1, Nazev = "Leden", Typ = TypUcetnihoMesiceEnum.MěsíčníObrat,
                    DatumOd = new DateTime(1901, 1, 1), DatumDo = new DateTime(1901, 1, 31) };
                // January's depreciation is not created yet, so "Návrat" is offered.
                var uzaverka = new UzaverkaMajetku(session) { Mesic = leden, Stav = Alvilia.Aplikace.StavUzaverkyMajetkuEnum.Otevřeno };
                session.Save(new object[] { rok, leden, uzaverka });
            }

            await Spust(async platforma =>
            {
                using var form = (MesicniZpracovaniMajetkuForm)await new MesicniZpracovaniMajetku().RunEx();
                var navrat = form.Components.OfType<AXButtonDataField>().Single(c => c.Name == "buttonPredchoziMesic");
                Assert.True(navrat.Enabled);
                // January 1901 has no earlier month in the data.
                navrat.Click();

                // The form must stay on month 1, with the message about no previous month
                // recorded.
                Assert.Equal(1, form.Components.OfType<AXTextDataField>().Single(c => c.Name == "textBoxMesic").Data);
                Assert.Contains("Nenalezen předchozí účetní měsíc", platforma.Hlaseni);
            });
        }

        [Fact]
        public void AssetInputPriceTakesTheAccountingKindsAndLeavesTheTaxCorrectionToTheTaxPrice()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            using (var session = SupervisorCore.GetSession())
            {
                // The program's kinds 01 (initial acquisition) and 02 (correction of the tax price only).
                var porizeni = new DruhZmenyMajetku(session) { Kod = "01", Nazev = "Počáteční stav pořízení", JeZarazeni = true,
                    DruhZmenyUcetni = CastkaZmenyMajetkuEnum.Pořízení, DruhZmenyDanovy = CastkaZmenyMajetkuEnum.Pořízení };
                // Kind 02 adds nothing to the accounting price but adds to the tax price.
                var korekce = new DruhZmenyMajetku(session) { Kod = "02", Nazev = "Poč.stav - korekce daňové ceny", JeZarazeni = true,
                    DruhZmenyUcetni = CastkaZmenyMajetkuEnum.Žádné, DruhZmenyDanovy = CastkaZmenyMajetkuEnum.Pořízení };
                var majetek = new Majetek(session) { Cislo = "M-" + Guid.NewGuid().ToString("N").Substring(0, 6), Nazev = "Soustruh" };
                majetek.Pohyby.Add(new RadekZmenaMajetku(session) { DruhZmeny = porizeni, Castka = 100000m, Mnozstvi = 1, DatumZmeny = new DateTime(2030, 1, 1) });
                // The correction row sets no quantity.
                majetek.Pohyby.Add(new RadekZmenaMajetku(session) { DruhZmeny = korekce, Castka = 5000m, DatumZmeny = new DateTime(2030, 1, 1) });

                // The accounting price takes only kind 01, giving 100000. The tax price takes both
                // rows: 100000 + 5000 = 105000.
                Assert.Equal(100000m, majetek.VstupniCena);
                Assert.Equal(105000m, majetek.VstupniCenaDanova);
            }
        }

        [Fact]
        public async Task TheTaxBalancesOfTheAssetListTakeATaxOnlyTechnicalAppreciationIntoTheInputPrice()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            string cislo = "M-" + Guid.NewGuid().ToString("N").Substring(0, 6);
            using (var session = SupervisorCore.GetSession())
            {
                // Acquisition in both views, and a technical appreciation that only the tax view knows.
                var porizeni = new DruhZmenyMajetku(session) { Kod = "01", Nazev = "Pořízení", JeZarazeni = true,
                    DruhZmenyUcetni = CastkaZmenyMajetkuEnum.Pořízení, DruhZmenyDanovy = CastkaZmenyMajetkuEnum.Pořízení };
                // A technical appreciation that only the tax view counts.
                var zhodnoceni = new DruhZmenyMajetku(session) { Kod = "22", Nazev = "Daňové technické zhodnocení",
                    DruhZmenyUcetni = CastkaZmenyMajetkuEnum.Žádné, DruhZmenyDanovy = CastkaZmenyMajetkuEnum.Technické_zhodnocení };
                var majetek = new Majetek(session) { Cislo = cislo, Nazev = "Soustruh" };
                majetek.Pohyby.Add(new RadekZmenaMajetku(session) { DruhZmeny = porizeni, Castka = 100000m, Mnozstvi = 1, DatumZmeny = DateTime.Today.AddDays(-10) });
                majetek.Pohyby.Add(new RadekZmenaMajetku(session) { DruhZmeny = zhodnoceni, Castka = 5000m, DatumZmeny = DateTime.Today.AddDays(-5) });
                // The kinds and the asset are saved first and its rows next, so the report finds
                // all of them in the store.
                session.Save(new object[] { porizeni, zhodnoceni, majetek });
                session.Save(majetek.Pohyby.Cast<object>().ToArray());
            }

            await Spust(async platforma =>
            {
                using var form = (FormSestavaSoupisMajetku)await new SestavaSoupisMajetku().RunEx();
                // The tax balance variant is chosen before the selection runs.
                form.ZvolenaVarianta = "Daňové zůstatky";
                form.VybratData();

                // This asset's row is found by its inventory number. Its input price must be the
                // 100000 acquisition plus the 5000 tax-only appreciation.
                var radek = Assert.Single(form.Data.Cast<object>(), r => (string)r.GetType().GetProperty("InventarniCislo").GetValue(r) == cislo);
                Assert.Equal(105000m, (decimal)radek.GetType().GetProperty("VstupniCena").GetValue(radek));
            });
        }
    }
}
