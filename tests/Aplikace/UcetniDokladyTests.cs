/*
 * Tests accounting, payroll and VAT rules over the in-memory store of SupervisorCore. Most tests
 * build objects in a session from GetSession, call one domain method and compare its numbers with
 * values worked out by hand. Tests that run a form install the nested Platforma supervisor, a new
 * ChovaniAplikace and a signed-in role, then put the previous values back in finally, because
 * these are static and shared by the SupervisorCore collection. The opening-balance test instead
 * reconnects to a separate database, clears the private _SystemovaSession by reflection, and
 * reconnects to the saved server and database at the end.
 */
using System;
using System.Linq;
using Alvilia.Aplikace;
using DevExpress.Xpo;
using Torravio.Framework;
using Xunit;

namespace Torravio.Tests.Aplikace
{
    /// <summary>
    /// Accounting documents in a session of the in-memory store: the totals of a received invoice
    /// from its VAT lines, the header check of an issued invoice, and the working days a leave takes.
    /// </summary>
    [Collection("SupervisorCore")]
    public class UcetniDokladyTests
    {
        [Fact]
        public void ReceivedInvoiceTotalsItsVatLinesWithoutTheReverseChargeTax()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            using (var session = SupervisorCore.GetSession())
            {
                var zakladni = new SkupinaDPH(session) { Sazba = 21, DruhSazby = DruhSazbyDPHEnum.Základní_sazba };
                // Same rate and kind as the group above; only the reverse-charge flag tells them
                // apart.
                var prenesena = new SkupinaDPH(session) { Sazba = 21, DruhSazby = DruhSazbyDPHEnum.Základní_sazba, JePrenesenaDanovaPovinnost = true };
                var faktura = new FakturaDosla(session) { ZpusobPorizeni = ZpusobPorizeniFDEnum.Zápis_DPH };
                faktura.RadkyDPH.Add(new RadekDPH(session) { SkupinaDPH = zakladni, ZakladCM = 1000m, DanOdpocetCM = 210m });
                faktura.RadkyDPH.Add(new RadekDPH(session) { SkupinaDPH = prenesena, ZakladCM = 500m, DanOdpocetCM = 105m });

                // Called on unsaved objects, so the totals can only come from the two VAT lines
                // added above.
                faktura.PrepoctiSouctyDPH();

                // The reverse-charge tax is not paid to the supplier, so only 210.00 counts; the
                // invoice entered by its VAT lines gets a line that carries the whole base.
                Assert.Equal(1500m, faktura.CastkaBezDPH);
                // 210 + 105 would be 315, and the expected 210 leaves out the reverse-charge tax.
                Assert.Equal(210m, faktura.CastkaDPH);
                // The invoice lines sum to 1000 + 500 = 1500, with the reverse-charge base
                // included.
                Assert.Equal(1500m, faktura.Radky.Sum(x => x.Castka));
            }
        }

        [Fact]
        public void IssuedInvoiceWithoutPaymentMethodIsRefused()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            using (var session = SupervisorCore.GetSession())
            {
                // With an exchange rate of 1 the rate check passes, while the payment method is
                // left empty.
                var faktura = new FakturaVystavena(session) { KurzMeny = 1 };

                // The result is a list of message strings, so the assertions match whole messages.
                var chyby = FakturaVystavenaValidace.ChybyPovinnychUdajuHlavicky(faktura).ToList();

                Assert.Contains("Nazadán způsob úhrady", chyby);
                Assert.DoesNotContain("Nazadán kurz měny", chyby);
            }
        }

        [Fact]
        public void AnnualTaxSettlementTakesIncomeInsuranceAdvancesAndBonusesFromTheWageItems()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            using (var session = SupervisorCore.GetSession())
            {
                var zamestnanec = new Zamestnanec(session);
                // Only wage type 101 is a tax base, so it alone makes up the income.
                var mzda = new DruhMzdy(session) { Kod = "101", ZakladDane = true };
                var sp = new DruhMzdy(session) { Kod = "511" };
                var zp = new DruhMzdy(session) { Kod = "512" };
                var zaloha = new DruhMzdy(session) { Kod = "501" };
                var sleva = new DruhMzdy(session) { Kod = "503" };
                var zvyhodneni = new DruhMzdy(session) { Kod = "504" };
                var objekty = new System.Collections.Generic.List<object> { zamestnanec, mzda, sp, zp, zaloha, sleva, zvyhodneni };

                // Creates a payroll document for the month with one group for the employee and one
                // wage item per pair. Every object goes into objekty, so a single Save stores them
                // all.
                void Mesic(int mesic, params (DruhMzdy druh, decimal castka)[] polozky)
                {
                    var doklad = new MzdovyDoklad(session) { Rok = 2026, Mesic = mesic };
                    var skupina = new SkupinaMzdovehoDokladu(session) { Zamestnanec = zamestnanec };
                    doklad.Skupiny.Add(skupina);
                    objekty.Add(doklad);
                    objekty.Add(skupina);
                    foreach (var (druh, castka) in polozky)
                    {
                        var slozka = new MzdovaSlozka(session) { DruhMzdy = druh, Castka = castka };
                        skupina.Radky.Add(slozka);
                        objekty.Add(slozka);
                    }
                }

                // January: an advance of 4 500 less the taxpayer credit of 2 570 is withheld;
                // February: the child credit exceeds the tax, so 1 267 is paid as a bonus.
                Mesic(1, (mzda, 30000m), (sp, 2130m), (zp, 1350m), (zaloha, 4500m), (sleva, -2570m));
                // In February the credit of 2570 leaves 3000 − 2570 = 430 of advance, and the
                // child credit of 1697 exceeds that by 1697 − 430 = 1267.
                Mesic(2, (mzda, 20000m), (sp, 1420m), (zp, 900m), (zaloha, 3000m), (sleva, -2570m), (zvyhodneni, -1697m));
                var rok = new ZamestnanecRok(session) { Zamestnanec = zamestnanec, Rok = 2026 };
                objekty.Add(rok);
                session.Save(objekty);

                // Fills the RZD_ fields of the year record from the employee's wage items of that
                // year.
                BLMzdyZalnovio.NapoctPodkladyProRocniZuctovaniDaneZamestnance(rok);

                // The income is 30000 + 20000 of type 101 alone.
                Assert.Equal(50000m, rok.RZD_prijmy);
                // The insurance is 2130 + 1350 + 1420 + 900 = 5800.
                Assert.Equal(5800m, rok.RZD_pojistne);
                // January withholds 4500 − 2570 = 1930. February's 430 is used up by the child
                // credit, so the total stays 1930.
                Assert.Equal(1930m, rok.RZD_zalohy);
                // Only February's excess of the child credit counts as a paid bonus.
                Assert.Equal(1267m, rok.RZD_vyplacenebonusy);
            }
        }

        [Fact]
        public void APercentOfTheHoursPerDayLinePaysThatPercentOfTheRate()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            using (var session = SupervisorCore.GetSession())
            {
                // An 8-hour shift; 4 hours at a day rate of 1 000 and 50 % give 250.
                var smena = new PracovniSmena(session) { ZakladniDobaOd = new DateTime(2026, 3, 2, 6, 0, 0), ZakladniDobaDo = new DateTime(2026, 3, 2, 14, 0, 0) };
                // The group's shift supplies the eight hours that the form line divides by.
                var skupina = new SkupinaMzdovehoDokladu(session) { Smena = smena };
                var radekFormulare = new MzdovyFormularRadek(session) { VypocistCastku = VariantaVypocetCastkyEnum.Proc_Hod_lom_uvazek_x_sazba };
                // Mnozstvi carries the percentage, here 50.
                var slozka = new MzdovaSlozka(session) { RadekFormulare = radekFormulare, Hodiny = 4m, Sazba = 1000m, Mnozstvi = 50m };
                skupina.Radky.Add(slozka);

                // Recomputes every item of the group by its form line: 50 % × 4 / 8 × 1000 = 250.
                MzdovaSlozkaValidace.PrepoctiSkupinuDleFormulare(skupina);

                Assert.Equal(250m, slozka.Castka);
            }
        }

        /// <summary>A form line rounding up to two decimal places rounds to hundredths.</summary>
        [Fact]
        public void AFormLineRoundingUpToTwoPlacesRoundsToHundredths()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            using (var session = SupervisorCore.GetSession())
            {
                // 50 % of 100.01 is 50.005, up to two places 50.01.
                var skupina = new SkupinaMzdovehoDokladu(session);
                // Rounds up, to two decimal places.
                var radekFormulare = new MzdovyFormularRadek(session) { VypocistCastku = VariantaVypocetCastkyEnum.Proc_Sazba, ZpusobZaokrouhleni = VariantaZaokrouhlenitCastkyEnum.Nahoru, DesMistZaokr = 2 };
                var slozka = new MzdovaSlozka(session) { RadekFormulare = radekFormulare, Sazba = 100.01m, Mnozstvi = 50m };
                skupina.Radky.Add(slozka);

                MzdovaSlozkaValidace.PrepoctiSkupinuDleFormulare(skupina);

                // Rounding to the nearest even value would give 50.00, so this result shows that
                // the rounding direction is applied.
                Assert.Equal(50.01m, slozka.Castka);
            }
        }

        /// <summary>Hands a task its own form, as the desktop's supervisor does for an application task.</summary>
        private sealed class Platforma : Supervisor
        {
            /// <summary>
            /// Every message box returns this answer. It is Cancel unless a test sets another
            /// value, as the re-export test sets Yes.
            /// </summary>
            public SupervisorCore.AXDialogResultEnum Odpoved = SupervisorCore.AXDialogResultEnum.Cancel;
            /// <summary>
            /// Gives RunEx the form that the task builds through DejForm. A task that is not an
            /// Uloha gets null.
            /// </summary>
            protected override AXForm GetFormInternal(AXFormTask task) => (task as Uloha)?.DejForm() as AXForm;
            /// <summary>
            /// Answers message boxes without showing any window.
            /// </summary>
            protected override SupervisorCore.AXDialogResultEnum ShowDialogMessageInternal(string message, string caption = "",
                SupervisorCore.AXDialogButtons buttons = SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons? icon = null) => Odpoved;
        }

        [Fact]
        public void StatutoryInsuranceOfAQuarterIsTakenFromThatQuartersWages()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            int roleOid, uzivatelOid;
            using (var session = SupervisorCore.GetSession())
            {
                // The role carries payroll rights and is signed in below, before the form method
                // runs.
                var role = new Role(session) { Nazev = "Mzdová účetní", PravoMzdy = true };
                var uzivatel = new Uzivatel(session) { Role = role };
                var osoba = new Osoba(session);
                var stredisko = new Stredisko(session) { Kod = "ZP" };
                var cinnost = new DruhVydelecneCinnosti(session) { Kod = "HPP" };
                var zamestnanec = new Zamestnanec(session) { Osoba = osoba, Stredisko = stredisko, VydelecnaCinnost = cinnost };
                var mzda = new DruhMzdy(session) { Kod = "701" };
                // The payroll closing of March 2019, which asks for the premium of its quarter.
                var uzaverka = new UzaverkaMezd(session) { Rok = 2019, Mesic = 3 };
                // The payroll closing is for month 3, so the premium it asks for is that of
                // quarter 1.
                var objekty = new System.Collections.Generic.List<object> { role, uzivatel, osoba, stredisko, cinnost, zamestnanec, mzda, uzaverka };
                // Wages of February (quarter 1) and of May (quarter 2) 2019.
                foreach (var (mesic, castka) in new[] { (2, 200000m), (5, 50000m) })
                {
                    var doklad = new MzdovyDoklad(session) { Rok = 2019, Mesic = mesic };
                    var skupina = new SkupinaMzdovehoDokladu(session) { Zamestnanec = zamestnanec };
                    var slozka = new MzdovaSlozka(session) { DruhMzdy = mzda, Castka = castka };
                    doklad.Skupiny.Add(skupina);
                    skupina.Radky.Add(slozka);
                    objekty.AddRange(new object[] { doklad, skupina, slozka });
                }
                // All objects of the test are saved in one call.
                session.Save(objekty);
                roleOid = role.Oid;
                uzivatelOid = uzivatel.Oid;
            }
            // Drops the cached closing setting and the current closing of the user environment, so
            // the closing saved above is the one read.
            NastaveniInstalaceCache.Zneplatni("UzaverkaMezd");
            SupervisorKlasikCore.ProstrediUzivatele.AktualniUzaverkaMezdReset();
            // The permille comes from the settings, and 1 is used when the setting is not
            // positive. The expected value below uses the same number.
            var promile = SupervisorKlasikCore.Nastaveni.PromileZakonnePojisteni > 0 ? SupervisorKlasikCore.Nastaveni.PromileZakonnePojisteni : 1m;
            // The three static values are kept together so that finally can restore all of them in
            // one assignment.
            var (platforma, aplikace, chovani) = (SupervisorCore.PlatformSuperVisor, SupervisorCore.ApplicationSupervisor, ChovaniAplikace.Chovani);
            SupervisorCore.PlatformSuperVisor = new Platforma();
            SupervisorCore.ApplicationSupervisor = new SupervisorKlasikCore();
            // The program's start sets the application's behaviour (AplikaceHelper.Start).
            ChovaniAplikace.Chovani = new ChovaniAplikace();
            SupervisorKlasikCore.ProstrediUzivatele.OidPrihlaseneRole = roleOid;
            SupervisorKlasikCore.ProstrediUzivatele.OidPrihlasenehoUzivatele = uzivatelOid;
            try
            {
                // Only February's 200000 falls in quarter 1; May's 50000 belongs to quarter 2.
                Assert.True(Alvilia.Aplikace.Katalog.Ulohy.FormSestavaZakonnePojisteni.DejVysiPojistneho(1, 2019, out var pojistne, out _));
                // The wages are multiplied by the permille, divided by 1000 and rounded up. With 1
                // ‰ the premium is ceil(200000 × 1 / 1000) = 200.
                Assert.Equal(Math.Ceiling(200000m * promile / 1000m), pojistne);
            }
            finally
            {
                SupervisorKlasikCore.ProstrediUzivatele.OidPrihlasenehoUzivatele = -1;
                SupervisorKlasikCore.ProstrediUzivatele.OidPrihlaseneRole = -1;
                (SupervisorCore.PlatformSuperVisor, SupervisorCore.ApplicationSupervisor, ChovaniAplikace.Chovani) = (platforma, aplikace, chovani);
            }
        }

        [Fact]
        public async System.Threading.Tasks.Task TheLeaveBalanceListsOnlyTheEmployeesOfTheChosenCentre()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            int roleOid;
            // A random surname marks this test's employees, so employees left in the shared store
            // by other tests are filtered out in the assertion.
            string prijmeni = Guid.NewGuid().ToString("N").Substring(0, 8);
            using (var session = SupervisorCore.GetSession())
            {
                var role = new Role(session) { Nazev = "Mzdová účetní", PravoMzdy = true };
                var prp = new DruhVydelecneCinnosti(session) { Kod = "PRP" };
                // A closing for the current month, which the payroll form reads through the caches
                // reset below.
                var objekty = new System.Collections.Generic.List<object> { role, prp, new UzaverkaMezd(session) { Rok = DateTime.Today.Year, Mesic = DateTime.Today.Month } };
                // Creates two employees, each in its own centre, with the person's first name
                // equal to the centre code.
                foreach (var kod in new[] { "DV-A", "DV-B" })
                {
                    var osoba = new Osoba(session) { Jmeno = kod, Prijmeni = prijmeni };
                    var stredisko = new Stredisko(session) { Kod = kod };
                    objekty.AddRange(new object[] { osoba, stredisko, new Zamestnanec(session) { Osoba = osoba, Stredisko = stredisko, VydelecnaCinnost = prp } });
                }
                session.Save(objekty);
                roleOid = role.Oid;
            }
            NastaveniInstalaceCache.Zneplatni("UzaverkaMezd");
            SupervisorKlasikCore.ProstrediUzivatele.AktualniUzaverkaMezdReset();
            var (platforma, chovani) = (SupervisorCore.PlatformSuperVisor, ChovaniAplikace.Chovani);
            SupervisorCore.PlatformSuperVisor = new Platforma();
            ChovaniAplikace.Chovani = new ChovaniAplikace();
            SupervisorKlasikCore.ProstrediUzivatele.OidPrihlaseneRole = roleOid;
            try
            {
                // RunEx returns the form that the task builds, through Platforma.
                using var form = (Alvilia.Aplikace.Katalog.Ulohy.FormSestavaCerpaniDovolene)await new Alvilia.Aplikace.Katalog.Ulohy.SestavaCerpaniDovolene().RunEx();
                form.ZvolenaVarianta = "Zůstatek dovolené";
                // The user ticks the "Středisko" condition and picks centre DV-A.
                var podminka = form.Components.OfType<Alvilia.Aplikace.Forms.PodminkaSestavy<Stredisko>>().Single();
                podminka.Vybrana = true;
                // Sets the condition's first value to centre DV-A.
                podminka[0] = form.DataSpace.Query<Stredisko>().Single(x => x.Kod == "DV-A");
                form.VybratData();

                // Among this test's employees only the one from DV-A may remain.
                Assert.Equal(new[] { "DV-A" }, form.Data.Cast<BLMzdy.DovolenaZamestnance>().Where(x => x.Prijmeni == prijmeni).Select(x => x.Jmeno));
            }
            finally
            {
                SupervisorKlasikCore.ProstrediUzivatele.OidPrihlaseneRole = -1;
                (SupervisorCore.PlatformSuperVisor, ChovaniAplikace.Chovani) = (platforma, chovani);
            }
        }

        [Fact]
        public void ControlStatementPutsDocumentsUpTo10000WithVatIntoA5()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            using (var session = SupervisorCore.GetSession())
            {
                var mesic = new MesicDPH(session) { Rok = 2026, Mesic = 11 };
                var skupina = new SkupinaDPH(session) { Sazba = 21, DruhSazby = DruhSazbyDPHEnum.Základní_sazba, RadekPovinost = 1 };
                var objekty = new System.Collections.Generic.List<object> { mesic, skupina };

                // Creates an issued invoice with one VAT line at the basic rate of 21 %, whose tax
                // is the base × 0.21. The invoice and the line are collected for the shared Save.
                FakturaVystavena Faktura(string evidencniCislo, decimal zaklad)
                {
                    var faktura = new FakturaVystavena(session);
                    var radek = new RadekDPH(session)
                    {
                        MesicDPH = mesic, SkupinaDPH = skupina, DIC = "CZ12345678", EvidencniCisloDD = evidencniCislo,
                        Datum = new DateTime(2026, 11, 10), ZakladKC = zaklad, DanPovinnostKC = zaklad * 0.21m,
                    };
                    faktura.RadkyDPH.Add(radek);
                    objekty.Add(faktura);
                    objekty.Add(radek);
                    return faktura;
                }

                // A base of 10000 with tax of 2100.
                var velka = Faktura("FV1", 10000m);
                // A base of 8000 with tax of 1680.
                var mala = Faktura("FV2", 8000m);
                var hlaseni = new KontrolniHlaseniDPH(session) { Rok = 2026, MesicOd = 11, MesicDo = 11 };
                objekty.Add(hlaseni);
                session.Save(objekty);

                // Builds VetyA4 from the VAT lines of the month range 11 to 11.
                hlaseni.sestavitVykaz();

                // 12 100 with VAT stays a numbered A4 row; 9 680 goes to A5 without a number.
                var a4 = hlaseni.VetyA4.Single(x => x.Doklad == velka);
                var a5 = hlaseni.VetyA4.Single(x => x.Doklad == mala);
                Assert.False(a4.JeA5);
                // Numbered rows start at 1, and A5 rows keep 0.
                Assert.Equal(1, a4.CisloRadku);
                Assert.True(a5.JeA5);
                Assert.Equal(0, a5.CisloRadku);
            }
        }

        [Fact]
        public void ControlStatementTakesAVatLineWithoutADocument()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            using (var session = SupervisorCore.GetSession())
            {
                var mesic = new MesicDPH(session) { Rok = 2032, Mesic = 3 };
                var skupina = new SkupinaDPH(session) { Sazba = 21, DruhSazby = DruhSazbyDPHEnum.Základní_sazba, RadekPovinost = 1 };
                // A VAT line entered on its own, with the customer's tax ID but no document.
                var radek = new RadekDPH(session)
                {
                    MesicDPH = mesic, SkupinaDPH = skupina, DIC = "CZ87654321", EvidencniCisloDD = "ZD1",
                    Datum = new DateTime(2032, 3, 10), ZakladKC = 5000m, DanPovinnostKC = 1050m,
                };
                var hlaseni = new KontrolniHlaseniDPH(session) { Rok = 2032, MesicOd = 3, MesicDo = 3 };
                // The line is saved without any invoice.
                session.Save(new object[] { mesic, skupina, radek, hlaseni });

                // The report has to pick up the line even though it has no document.
                hlaseni.sestavitVykaz();

                var veta = hlaseni.VetyA4.Single(x => x.EvidencniCisloDD == "ZD1");
                // 5000 + 1050 = 6050 does not exceed 10000, so the line goes to A5 with its base
                // in Zaklad1.
                Assert.True(veta.JeA5);
                Assert.Equal(5000m, veta.Zaklad1);
            }
        }

        [Fact]
        public void LeaveTakesWeekdaysWithoutHolidaysOrOnlyThePlannedShifts()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            using (var session = SupervisorCore.GetSession())
            {
                var bezSmen = new Osoba(session);
                var seSmenami = new Osoba(session);
                var stedryDen = new StatniSvatek(session) { Datum = new DateTime(2026, 12, 24), Nazev = "Štědrý den" };
                var svatek = new StatniSvatek(session) { Datum = new DateTime(2026, 12, 25), Nazev = "1. svátek vánoční" };
                // The second person's shifts are a working day with a fund of 8 and the next day
                // with a fund of 0.
                var smena = new PracovniSmena(session) { Subjekt = seSmenami, ZakladniDobaOd = new DateTime(2027, 1, 4, 6, 0, 0), DenniFond = 8 };
                var volno = new PracovniSmena(session) { Subjekt = seSmenami, ZakladniDobaOd = new DateTime(2027, 1, 5, 6, 0, 0), DenniFond = 0 };
                session.Save(new object[] { bezSmen, seSmenami, stedryDen, svatek, smena, volno });

                // Loads holidays and shifts for both persons over a range that covers every period
                // queried below. SumaDnu then counts each person's days separately.
                var dny = new PracovniDnyDovolene(session, new[] { bezSmen.Oid, seSmenami.Oid }, new DateTime(2026, 12, 1), new DateTime(2027, 1, 31));

                // 21.–27. 12.: five weekdays, two of them holidays.
                Assert.Equal(3m, dny.SumaDnu(bezSmen.Oid, new DateTime(2026, 12, 21), new DateTime(2026, 12, 27), false));
                // 4.–8. 1.: the month has shifts, so only the 4th with its working-time fund counts.
                Assert.Equal(1m, dny.SumaDnu(seSmenami.Oid, new DateTime(2027, 1, 4), new DateTime(2027, 1, 8), false));
            }
        }

        [Fact]
        public void ASupplementaryVatReturnTakesTheDifferenceToTheEarlierVersionAndKeepsALowerTax()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            using (var session = SupervisorCore.GetSession())
            {
                var puvodni = new PriznaniKDPH(session) { Rok = 2031, Obdobi = 3, Verze = 1, r1d = 5000m, r40dp = 1000m, r45dp = 300m };
                session.Save(puvodni);
                // The supplementary version points at version 1 through KVerzi.
                var dodatecne = new PriznaniKDPH(session) { Rok = 2031, Obdobi = 3, Verze = 2, KVerzi = 1, TypPriznani = TypPriznaniDPHEnum.Dodatečné, r1d = 4200m, r40dp = 1000m, r45dp = 500m };

                // Turns the values into differences from version 1: 4200 − 5000 = −800, 1000 −
                // 1000 = 0 and 500 − 300 = 200.
                dodatecne.RozdilVerzi();
                // Recomputes the totals from these differences.
                dodatecne.PrepocistVykaz();

                // Output tax 800 lower, deduction on line 45 200 higher: the return owes 1 000 less.
                Assert.Equal((-800m, 200m), (dodatecne.r1d, dodatecne.r45dp));
                // −800 of output tax minus 200 more of deduction gives r66 = −1000.
                Assert.Equal(-1000m, dodatecne.r66);
            }
        }

        [Fact]
        public void ASeriesForTheNewYearCarriesAYearPrefixEndingInNine()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            using (var session = SupervisorCore.GetSession())
            {
                // The series runs from 190001 to 199999, and its leading 19 matches the series
                // name.
                var rada = new RadaDokladu(session) { Rada = "R19", CisloOd = 190001, CisloDo = 199999 };

                // The leading 19 becomes 20 in both bounds: 190001 to 200001 and 199999 to 209999.
                Assert.Equal(Tuple.Create(200001L, 209999L), RadaDokladu.dejCislaProNovyRok(rada));
            }
        }

        [Fact]
        public void AReceiptOfAnotherReceivedInvoiceIsRefusedAndStaysWithThatInvoice()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            int oidPrvni, oidDruhe, oidDruha;
            using (var session = SupervisorCore.GetSession())
            {
                var rada = new RadaDokladu(session) { Rada = "PRFD" };
                var dodavatel = new Firma(session) { Nazev = "Dodavatel příjemek" };
                var prvni = new FakturaDosla(session) { Cislo = 3101 };
                // This receipt is already linked to the first invoice.
                var druha = new Prijemka(session) { Rada = rada, Cislo = 1, Subjekt = dodavatel, FakturaDosla = prvni, CastkaBezDPH = 100m };
                // This receipt has no invoice and 200 before VAT.
                var volna = new Prijemka(session) { Rada = rada, Cislo = 2, Subjekt = dodavatel, CastkaBezDPH = 200m };
                session.Save(new object[] { rada, dodavatel, prvni, druha, volna });
                oidPrvni = prvni.Oid;
                oidDruhe = druha.Oid;
                oidDruha = volna.Oid;
            }

            // A new data space whose session loads the two receipts by their keys.
            using (var prostor = new DatovyProstor<FakturaDosla>((string)null))
            {
                var faktura = new FakturaDosla(prostor.Session);
                var prijemky = new[] { prostor.Session.GetObjectByKey<Prijemka>(oidDruhe), prostor.Session.GetObjectByKey<Prijemka>(oidDruha) };
                string chyba = null;

                // The receipt invoiced before is refused and keeps its invoice; the free one is loaded and linked.
                Assert.False(new FakturaDoslaValidace(prostor).NactiPohybyZPrijemek(faktura, prijemky, ref chyba));
                Assert.Contains("již přiřazena", chyba);
                // The refused receipt keeps its earlier invoice.
                Assert.Equal(oidPrvni, prijemky[0].FakturaDosla.Oid);
                Assert.Same(faktura, prijemky[1].FakturaDosla);
                // There is a single invoice line with the free receipt's 200, and the refused
                // receipt added nothing.
                Assert.Equal(200m, faktura.Radky.Single().Castka);
            }
        }

        [Fact]
        public void OmegaExportMarksAnIssuedInvoiceWithoutVatLinesAsExported()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            int oid;
            using (var session = SupervisorCore.GetSession())
            {
                var polozka = new PolozkaSaldokonta(session) { DatumSplatnosti = new DateTime(2043, 3, 3) };
                // A posted domestic invoice in CZK at rate 1, with a base of 1000 and no VAT
                // lines. Its ledger movement points to an item that carries the due date.
                var faktura = new FakturaVystavena(session)
                {
                    Rada = new RadaDokladu(session) { Rada = "FVO" }, Cislo = 7, Mena = new Mena(session) { Kod = "CZK" }, KurzMeny = 1,
                    Datum = new DateTime(2043, 2, 17), JeZuctovan = true, CastkaBezDPH = 1000m, MistoPlneni = MistoPlneniDPHEnum.Tuzemsko,
                    PohybSaldokonta = new PohybSaldokonta(session) { PolozkaSalda = polozka },
                };
                session.Save(new object[] { polozka, faktura.Rada, faktura.Mena, faktura.PohybSaldokonta, faktura });
                oid = faktura.Oid;
            }

            string protokol = "";
            // Exports only the listed oid from the book selection, over a date range that admits
            // any date.
            var export = new FormExportUcetniKancelariOmega { dleVyberuzKnihy = true, listOid = new System.Collections.Generic.List<int> { oid } }
                .ExportFV(DateTime.MinValue, DateTime.MaxValue, ref protokol);

            // Its R01 line is sent, so it is stamped and not sent again by the next export.
            Assert.Contains("R01\t100\tOF\tFVO\t7", export);
            // A new session reads the export stamp back from the store.
            using (var session = SupervisorCore.GetSession())
                Assert.NotNull(session.GetObjectByKey<FakturaVystavena>(oid).DatumExportu);
        }

        [Fact]
        public void OmegaExportWritesAReceivedInvoiceWithTwoRatesAndNoDeductionOnce()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            int oid;
            using (var session = SupervisorCore.GetSession())
            {
                var polozka = new PolozkaSaldokonta(session) { DatumSplatnosti = new DateTime(2043, 3, 3) };
                var faktura = new FakturaDosla(session)
                {
                    Rada = new RadaDokladu(session) { Rada = "FDO" }, Cislo = 8, Mena = new Mena(session) { Kod = "CZK" }, KurzMeny = 1,
                    Datum = new DateTime(2043, 2, 17), JeZuctovan = true, MistoPlneni = MistoPlneniDPHEnum.Tuzemsko,
                    PohybSaldokonta = new PohybSaldokonta(session) { PolozkaSalda = polozka },
                };
                var zakladni = new SkupinaDPH(session) { Sazba = 21, DruhSazby = DruhSazbyDPHEnum.Základní_sazba };
                var snizena = new SkupinaDPH(session) { Sazba = 12, DruhSazby = DruhSazbyDPHEnum.Snížená_sazba };
                // Two VAT lines at different rates, and neither has a deducted tax.
                faktura.RadkyDPH.Add(new RadekDPH(session) { SkupinaDPH = zakladni, ZakladCM = 1000m, ZakladKC = 1000m });
                faktura.RadkyDPH.Add(new RadekDPH(session) { SkupinaDPH = snizena, ZakladCM = 500m, ZakladKC = 500m });
                session.Save(new object[] { polozka, faktura.Rada, faktura.Mena, faktura.PohybSaldokonta, zakladni, snizena, faktura });
                // The VAT lines are saved in a second call, after the invoice they belong to.
                session.Save(faktura.RadkyDPH.ToList());
                oid = faktura.Oid;
            }

            string protokol = "";
            var export = new FormExportUcetniKancelariOmega { dleVyberuzKnihy = true, listOid = new System.Collections.Generic.List<int> { oid } }
                .ExportFD(DateTime.MinValue, DateTime.MaxValue, ref protokol);

            // With no deducting VAT line the reduced-rate base takes its own sign: 500 typed bA, then its -500.
            Assert.Single(export.Split('\n'), x => x.StartsWith("R02\t0\t\t\t\t\t500\t500\t") && x.Contains("\tbA\t"));
            // There is one R01 header for the invoice even though it has two VAT lines.
            Assert.Single(export.Split('\n'), x => x.StartsWith("R01\t"));
            using (var session = SupervisorCore.GetSession())
                Assert.NotNull(session.GetObjectByKey<FakturaDosla>(oid).DatumExportu);
        }

        [Fact]
        public void OmegaExportSendsAReceivedInvoiceExportedBeforeAgainWhenTheUserAnswersYes()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            int oid;
            using (var session = SupervisorCore.GetSession())
            {
                var polozka = new PolozkaSaldokonta(session) { DatumSplatnosti = new DateTime(2043, 3, 3) };
                // The invoice already has DatumExportu set, so it counts as exported before.
                var faktura = new FakturaDosla(session)
                {
                    Rada = new RadaDokladu(session) { Rada = "FDZ" }, Cislo = 9, Mena = new Mena(session) { Kod = "CZK" }, KurzMeny = 1,
                    Datum = new DateTime(2043, 2, 17), JeZuctovan = true, MistoPlneni = MistoPlneniDPHEnum.Tuzemsko,
                    PohybSaldokonta = new PohybSaldokonta(session) { PolozkaSalda = polozka }, DatumExportu = new DateTime(2043, 2, 20),
                };
                var zakladni = new SkupinaDPH(session) { Sazba = 21, DruhSazby = DruhSazbyDPHEnum.Základní_sazba };
                faktura.RadkyDPH.Add(new RadekDPH(session) { SkupinaDPH = zakladni, ZakladCM = 1000m, ZakladKC = 1000m });
                session.Save(new object[] { polozka, faktura.Rada, faktura.Mena, faktura.PohybSaldokonta, zakladni, faktura });
                session.Save(faktura.RadkyDPH.ToList());
                oid = faktura.Oid;
            }

            var platforma = SupervisorCore.PlatformSuperVisor;
            // The dialog that asks whether to send exported documents again gets the answer Yes.
            SupervisorCore.PlatformSuperVisor = new Platforma { Odpoved = SupervisorCore.AXDialogResultEnum.Yes };
            try
            {
                string protokol = "";
                var export = new FormExportUcetniKancelariOmega { dleVyberuzKnihy = true, listOid = new System.Collections.Generic.List<int> { oid } }
                    .ExportFD(DateTime.MinValue, DateTime.MaxValue, ref protokol);

                // "Odeslat je znovu?" answered Yes sends the invoice exported before once more.
                Assert.Single(export.Split('\n'), x => x.StartsWith("R01\t"));
            }
            finally
            {
                SupervisorCore.PlatformSuperVisor = platforma;
            }
        }

        [Fact]
        public async System.Threading.Tasks.Task BankExportOfMarkedReceivablesOpenedWithoutMarkedRowsWritesAFileWithNoDebt()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            // A temporary target file named by a GUID, deleted in finally.
            var soubor = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid() + ".ckm");
            int roleOid;
            using (var session = SupervisorCore.GetSession())
            {
                var role = new Role(session) { Nazev = "Účetní" };
                role.Save();
                roleOid = role.Oid;
            }
            var (platforma, chovani) = (SupervisorCore.PlatformSuperVisor, ChovaniAplikace.Chovani);
            SupervisorCore.PlatformSuperVisor = new Platforma();
            ChovaniAplikace.Chovani = new ChovaniAplikace();
            SupervisorKlasikCore.ProstrediUzivatele.OidPrihlaseneRole = roleOid;
            try
            {
                // The task is opened on its own, so no rows of the ledger book are passed; the user ticks "only marked".
                using var form = (ExportPohledavekKB)await new ExportPohledavekKBTask().RunEx();
                // Sets the target file name through the form's text field, as a user would type
                // it.
                form.Components.OfType<Torravio.Framework.Application.AXTextDataField>().Single(c => c.Name == "TxtBoxJmenoSouboru").Data = soubor;
                form.Components.OfType<Torravio.Framework.Application.AXCheckBoxControl>().Single(c => c.Name == "checkboxJenOznacene").Data = true;
                // Writes the export to the chosen file.
                form.Exportovat();

                // The file's second line must start with TO; the first line is not checked.
                Assert.StartsWith("TO", System.IO.File.ReadAllLines(soubor)[1]);
            }
            finally
            {
                SupervisorKlasikCore.ProstrediUzivatele.OidPrihlaseneRole = -1;
                (SupervisorCore.PlatformSuperVisor, ChovaniAplikace.Chovani) = (platforma, chovani);
                System.IO.File.Delete(soubor);
            }
        }

        [Fact]
        public void OpeningBalanceImportSumsThePrescriptionOfAnItemOverItsRows()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            // The import reads every ledger item of its database, so it gets a database of its own.
            var server = SupervisorCore.ServerName;
            var database = SupervisorCore.DatabaseName;
            // The private static system session is read by reflection, kept here, and put back in
            // finally.
            var systemova = typeof(SupervisorKlasikCore).GetField("_SystemovaSession", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            var systemSession = systemova.GetValue(null);
            var soubor = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid() + ".xlsx");
            try
            {
                // Connects to a separate database on localhost and expects its schema to exist
                // already.
                new SupervisorKlasikCore().ConnectToDatabase(SupervisorCore.AXDatabaseTypeEnum.MSSQL, "localhost", "PocatecniStavyUcto", null, null,
                    DevExpress.Xpo.DB.AutoCreateOption.SchemaAlreadyExists, null);
                // Cleared while the test works on the other database; the saved value is restored
                // in finally.
                systemova.SetValue(null, null);
                // The ??= operator sets the helper implementation only when none is set yet.
                AplikaceHelperCore.Implementace ??= new ImplementaceHelper();
                int oidRady;
                using (var s = SupervisorCore.GetSession())
                {
                    // A DataInfo naming ObecnyUcetniDoklad becomes the series' document type.
                    var typDokladu = new DataInfo(s) { XPObjectType = new XPObjectType(s, typeof(ObecnyUcetniDoklad).Assembly.GetName().Name, typeof(ObecnyUcetniDoklad).FullName) };
                    var rok = new UcetniRok(s) { Rok = "2031", DatumOd = new DateTime(2031, 1, 1), DatumDo = new DateTime(2031, 12, 31) };
                    var rada = new RadaDokladu(s) { Rada = "PSU", CisloOd = 1, CisloDo = 999, TypDokladu = typDokladu, UcetniRok = rok };
                    var role = new Role(s) { Nazev = "Účtárna", JeAdministrator = true };
                    // An administrator user for the Login below, so the import runs under a
                    // signed-in user.
                    var uzivatel = new Uzivatel(s) { Name = "ucetni", Password = "heslo", Role = role };
                    var mena = new Mena(s) { Kod = "CZK" };
                    s.Save(new object[] { typDokladu.XPObjectType, typDokladu, rok, rada, role, uzivatel, mena });
                    oidRady = rada.Oid;
                }
                Assert.True(new SupervisorKlasikCore().Login("ucetni", "heslo"));

                // Two rows of one receivable (1000 and 210) and two of one payable (500 and 105) are each
                // item's prescription together.
                using (var sesit = new DevExpress.Spreadsheet.Workbook())
                {
                    var list = sesit.Worksheets[0];
                    // A header row followed by four data rows. SALDO holds P or Z and POLOZKA
                    // names the ledger item.
                    var radky = new[]
                    {
                        new DevExpress.Spreadsheet.CellValue[] { "UCET", "NAZEV", "MENA", "MD", "DAL", "SALDO", "POLOZKA" },
                        new DevExpress.Spreadsheet.CellValue[] { "311000", "Odběratelé", "CZK", 1000, 0, "P", "FV31" },
                        new DevExpress.Spreadsheet.CellValue[] { "311000", "Odběratelé", "CZK", 210, 0, "P", "FV31" },
                        new DevExpress.Spreadsheet.CellValue[] { "321000", "Dodavatelé", "CZK", 0, 500, "Z", "FD31" },
                        new DevExpress.Spreadsheet.CellValue[] { "321000", "Dodavatelé", "CZK", 0, 105, "Z", "FD31" },
                    };
                    // Writes the rows cell by cell; row 0 is the header.
                    for (int r = 0; r < radky.Length; r++)
                        for (int c = 0; c < radky[r].Length; c++)
                            list.Cells[r, c].Value = radky[r][c];
                    sesit.SaveDocument(soubor);
                }

                string protokol = "";
                using (var prostor = new DatovyProstor())
                {
                    // The series is loaded by its key in the data space's own session.
                    BLImporty.NactiPocatecniStavyUctoXLS(prostor, soubor, prostor.Session.GetObjectByKey<RadaDokladu>(oidRady), ref protokol);
                }
                // The import log has to end with OK.
                Assert.EndsWith("OK", protokol);

                using (var s = SupervisorCore.GetSession())
                {
                    // The item key is SALDO + POLOZKA, P + FV31 = PFV31, and its prescription is
                    // 1000 + 210 = 1210.
                    Assert.Equal(1210m, s.Query<PolozkaSaldokonta>().Single(x => x.Polozka == "PFV31").CastkaPredpis);
                    // The key is Z + FD31 = ZFD31, and its prescription is 500 + 105 = 605.
                    Assert.Equal(605m, s.Query<PolozkaSaldokonta>().Single(x => x.Polozka == "ZFD31").CastkaPredpis);
                }
            }
            finally
            {
                System.IO.File.Delete(soubor);
                // The system session is put back first, then the test disconnects and reconnects
                // to the saved server and database.
                systemova.SetValue(null, systemSession);
                SupervisorCore.DisconnectFromDatabase();
                new SupervisorKlasikCore().ConnectToDatabase(SupervisorCore.AXDatabaseTypeEnum.MSSQL, server, database, null, null,
                    DevExpress.Xpo.DB.AutoCreateOption.SchemaAlreadyExists, null);
            }
        }

        [Fact]
        public void LabourPostingNumbersTheLinesOfEachEntryWithoutRepeats()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            using (var session = SupervisorCore.GetSession())
            {
                var datum = new DateTime(2043, 4, 7);
                // An accounting month that covers the date of the labour lines.
                var mesic = new UcetniMesic(session) { Typ = TypUcetnihoMesiceEnum.MěsíčníObrat, DatumOd = new DateTime(2043, 4, 1), DatumDo = new DateTime(2043, 4, 30) };
                session.Save(mesic);
                // Each account is created only when the store does not have it yet, because the
                // store is shared with other tests.
                foreach (var kod in new[] { "699100", "599100" })
                    if (!session.Query<Ucet>().Any(x => x.Kod == kod))
                        session.Save(new Ucet(session) { Kod = kod, Nazev = kod });
                var dilna = new Stredisko(session);
                var sklad = new Stredisko(session);
                var vykaz = new VykazPrace(session) { Datum = datum };
                // The order is workshop, workshop, store, workshop, so the store's line falls
                // between the workshop's second and third lines.
                foreach (var stredisko in new[] { dilna, dilna, sklad, dilna })
                    vykaz.PohybyPrace.Add(new PohybPrace(session) { Datum = datum, Zamestnanec = new Zamestnanec(session) { Stredisko = stredisko }, CastkaNaklad = 100m });
                string chyby = "";

                // When posting fails, the text in chyby becomes the failure message.
                Assert.True(vykaz.ZuctujPraci(ref chyby), chyby);

                // The workshop's entry numbers its lines 1, 2 and 3, although the store's entry came between.
                var zapis = vykaz.UcetniZapisy.Single(x => x.Radek == 0 && x.Stredisko == dilna).Zapis;
                Assert.Equal(new[] { 0, 1, 2, 3 }, vykaz.UcetniZapisy.Where(x => x.Zapis == zapis).Select(x => x.Radek).OrderBy(x => x));
            }
        }

        /// <summary>Makes group 32 a liability group of the store.</summary>
        private static void SkupinaZavazku()
        {
            using (var s = SupervisorCore.GetSession())
            {
                // Reuses group 32 when the store already has it and creates it otherwise. Either
                // way it is made passive and saved.
                var skupina = s.Query<UctovaSkupina>().FirstOrDefault(x => x.Kod == "32") ?? new UctovaSkupina(s) { Kod = "32", Nazev = "Závazky krátkodobé" };
                skupina.TypUctu = TypUctuEnum.Pasivní;
                s.Save(skupina);
            }
        }

        /// <summary>A new account of a liability group takes the group's type.</summary>
        [Fact]
        public void ANewAccountOfALiabilityGroupIsPassive()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            // Adds UcetValidace to the proxy's types before the account is created.
            SupervisorCore.Proxy.AddType(typeof(UcetValidace));
            SkupinaZavazku();
            using (var prostor = new DatovyProstor<Ucet>((string)null))
            {
                // Only the code is set. The expected group 32 matches the code's first two digits,
                // and the type then comes from the group.
                var ucet = new Ucet(prostor.Session) { Kod = "321100" };

                Assert.Equal("32", ucet.Skupina?.Kod);
                Assert.Equal(TypUctuEnum.Pasivní, ucet.Typ);
            }
        }

        /// <summary>An account group is found by its code alone, without a session.</summary>
        [Fact]
        public void AnAccountGroupIsFoundByItsCodeAlone()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            SkupinaZavazku();

            // Called with the code alone and no session passed.
            Assert.Equal("32", UctovaSkupina.DejSkupinuPodleKodu("32")?.Kod);
        }

        /// <summary>A new accounting year overlapping another is refused and gets no months.</summary>
        [Fact]
        public void AnAccountingYearOverlappingAnotherIsRefusedWithoutMonths()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            // The year's validator type is added to the proxy in the same way as for accounts.
            SupervisorCore.Proxy.AddType(typeof(UcetniRokValiadce));
            using (var s = SupervisorCore.GetSession())
            {
                var role = new Role(s) { Nazev = "Účetní roky", JeAdministrator = true };
                var uzivatel = new Uzivatel(s) { Name = "roky", Password = "heslo", Role = role };
                // The stored year covers one whole calendar year.
                s.Save(new object[] { new UcetniRok(s) { Rok = "61", Nazev = "2061", DatumOd = new DateTime(2061, 1, 1), DatumDo = new DateTime(2061, 12, 31) }, role, uzivatel });
            }
            Assert.True(new SupervisorKlasikCore().Login("roky", "heslo"));
            using (var prostor = new DatovyProstor<UcetniRok>((string)null))
            {
                // The new year overlaps the second half of the stored year.
                var rok = new UcetniRok(prostor.Session) { Rok = "61-62", Nazev = "2061/62", DatumOd = new DateTime(2061, 7, 1), DatumDo = new DateTime(2062, 6, 30) };

                // Save returns false and leaves the error in prostor.Exception.
                Assert.False(prostor.Save());
                Assert.Contains("Konflikt období", prostor.Exception?.Message);
                // A refused year gets no months generated.
                Assert.Empty(rok.UcetniMesice);
            }
        }

        /// <summary>
        /// The maintenance arrears are the wage type 340 amount of the deduction's latest month.
        /// </summary>
        [Fact]
        public void TheMaintenanceArrearsAreTheAmountOfTheDeductionsLatestMonth()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            int oidSrazky;
            using (var session = SupervisorCore.GetSession())
            {
                var zamestnanec = new Zamestnanec(session);
                var nedoplatek = new DruhMzdy(session) { Kod = "340" };
                var srazka = new ZamestnanecSrazka(session) { Zamestnanec = zamestnanec };
                var objekty = new System.Collections.Generic.List<object> { zamestnanec, nedoplatek, srazka };
                // The months are saved in the order 1, 3, 2, so the latest month is not the last
                // item saved.
                foreach (var (mesic, castka) in new[] { (1, 500m), (3, 1200m), (2, 800m) })
                {
                    var doklad = new MzdovyDoklad(session) { Rok = 2026, Mesic = mesic };
                    var skupina = new SkupinaMzdovehoDokladu(session) { Zamestnanec = zamestnanec };
                    doklad.Skupiny.Add(skupina);
                    var slozka = new MzdovaSlozka(session) { DruhMzdy = nedoplatek, Castka = castka, Srazka = srazka };
                    skupina.Radky.Add(slozka);
                    objekty.AddRange(new object[] { doklad, skupina, slozka });
                }
                session.Save(objekty);
                oidSrazky = srazka.Oid;
            }
            using (var prostor = new DatovyProstor<ZamestnanecSrazka>((string)null))
            {
                // The result is month 3's 1200, not the sum of 2500 and not the 800 saved last.
                Assert.Equal(1200m, prostor.Session.GetObjectByKey<ZamestnanecSrazka>(oidSrazky).NedoplatekVyzivne);
            }
        }
    }
}
