/*
 * Covers attendance, shift and work report logic. RadkyZaDruhPrace saves two work records and runs
 * a report task through a local Supervisor that hands the task its own form. It then sets the date
 * fields and variant, selects the data and returns the rows of its work type, and three report
 * types share it. Other tests cover the month's absence overview, writing out a shift pattern, an
 * employee's current month and year records, and an attendance record switched to an arrival.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Alvilia.Aplikace;
using Alvilia.Aplikace.Forms;
using Alvilia.Aplikace.Katalog.Ulohy;
using Torravio.Framework;
using Torravio.Framework.Application;
using Xunit;

namespace Torravio.Tests.Aplikace
{
    /// <summary>
    /// The attendance board's absence overview: a person's whole-day activities of the month, by
    /// activity code and day.
    /// </summary>
    [Collection("SupervisorCore")]
    public class DochazkaTests
    {
        /// <summary>Hands a task its own form, as the desktop's supervisor does for an application task.</summary>
        private sealed class Platforma : Supervisor
        {
            /// <summary>
            /// Returns null for a task that is not an Uloha, or whose form is not an AXForm.
            /// </summary>
            protected override AXForm GetFormInternal(AXFormTask task) => (task as Uloha)?.DejForm() as AXForm;
        }

        /// <summary>Two work records of one work type on one day; the work report task, both of its dates set to that
        /// day, in the "Za druh práce" variant after "Vybrat": its rows of that work type.</summary>
        private static async Task<object[]> RadkyZaDruhPrace(Uloha uloha)
        {
            SupervisorCore.UseInMemoryDataStore = true;
            var den = new DateTime(2093, 2, 3);
            // A random code keeps these records apart from others already in the store. The
            // returned rows are filtered by it.
            var kod = "MON-" + Guid.NewGuid().ToString("N").Substring(0, 6);
            int roleOid;
            using (var session = SupervisorCore.GetSession())
            {
                var role = new Role(session) { Nazev = "Mistr" };
                var montaz = new PolozkaPrace(session) { Kod = kod, Nazev = "Montáž" };
                // Two records of 2 and 3 hours on the same day, which the reports are expected to
                // sum into one row of 5.
                session.Save(new object[] { role, montaz,
                    new PohybPrace(session) { Prace = montaz, Datum = den, Hodin = 2 },
                    new PohybPrace(session) { Prace = montaz, Datum = den, Hodin = 3 } });
                roleOid = role.Oid;
            }

            // The platform supervisor, the application behaviour and the logged-in role are
            // static. The previous values are kept and restored in finally.
            var platforma = SupervisorCore.PlatformSuperVisor;
            var chovani = ChovaniAplikace.Chovani;
            SupervisorCore.PlatformSuperVisor = new Platforma();
            ChovaniAplikace.Chovani = new ChovaniAplikace();
            // The new role is logged in for the report run and reset to -1 afterwards.
            SupervisorKlasikCore.ProstrediUzivatele.OidPrihlaseneRole = roleOid;
            try
            {
                // RunEx obtains the form through Platforma.GetFormInternal. The form is disposed
                // when the method returns.
                using var form = (FormSestava)await uloha.RunEx();
                // Every date field gets the same day, so the period covers only that day.
                foreach (var datum in form.Components.OfType<AXDateTimeDataField>())
                    datum.Data = den;
                form.ZvolenaVarianta = "Za druh práce";
                form.VybratData();

                // The row type is not known here, so PraceKod is read by reflection.
                return form.Data.Cast<object>().Where(r => (string)r.GetType().GetProperty("PraceKod").GetValue(r) == kod).ToArray();
            }
            finally
            {
                SupervisorKlasikCore.ProstrediUzivatele.OidPrihlaseneRole = -1;
                ChovaniAplikace.Chovani = chovani;
                SupervisorCore.PlatformSuperVisor = platforma;
            }
        }

        [Fact]
        public async Task TheWorkReportByWorkTypeSumsTheHoursOfEachWorkType()
        {
            var radek = Assert.Single(await RadkyZaDruhPrace(new SestavaVykazyPrace()));
            // Hodiny is boxed as a double, so the expected value must be 5d for Equal to pass.
            Assert.Equal(5d, radek.GetType().GetProperty("Hodiny").GetValue(radek));
        }

        [Fact]
        public async Task TheShiftReportByWorkTypeSumsTheHoursOfEachWorkType()
        {
            var radek = Assert.Single(await RadkyZaDruhPrace(new SestavaVykazySmen()));
            Assert.Equal(5d, radek.GetType().GetProperty("Hodiny").GetValue(radek));
        }

        [Fact]
        public async Task TheSecondWorkReportByWorkTypeSumsTheHoursOfEachWorkType()
        {
            var radek = Assert.Single(await RadkyZaDruhPrace(new SestavaVykazyPrace2()));
            Assert.Equal(5d, radek.GetType().GetProperty("Hodiny").GetValue(radek));
        }

        [Fact]
        public void TheMonthsOverviewListsTheWholeDayActivitiesByCodeAndDay()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            using (var session = SupervisorCore.GetSession())
            {
                var dovolena = new PolozkaPrace(session) { Kod = "DOV", Nazev = "Dovolená" };
                var pracovnik = new Osoba(session);
                var kolega = new Osoba(session);
                var ulozit = new System.Collections.Generic.List<object> { dovolena, pracovnik, kolega };
                // Creates a shift starting at 07:00 on the day, plus an 8-hour activity when one
                // is given, and queues both for saving.
                PracovniSmena Smena(Osoba kdo, DateTime den, PolozkaPrace cinnost)
                {
                    var smena = new PracovniSmena(session) { Subjekt = kdo, ZakladniDobaOd = den.AddHours(7) };
                    ulozit.Add(smena);
                    if (cinnost != null)
                        ulozit.Add(new PohybPrace(session) { Smena = smena, Prace = cinnost, Doba = TimeSpan.FromHours(8) });
                    return smena;
                }
                Smena(pracovnik, new DateTime(2026, 3, 4), dovolena);
                Smena(pracovnik, new DateTime(2026, 3, 3), dovolena);
                // A shift with no activity adds nothing to the overview.
                Smena(pracovnik, new DateTime(2026, 3, 5), null);
                // Another month's leave stays out of March.
                Smena(pracovnik, new DateTime(2026, 4, 1), dovolena);
                session.Save(ulozit);

                // Any day of the month selects that whole month. The colleague without shifts gets
                // an empty string.
                var prehled = BLDochazka.NactiPrehledAbsenceZamestnancu2(session, new Subjekt[] { pracovnik, kolega }, new DateTime(2026, 3, 17));

                // The code appears once, followed by its days in ascending order, each with a
                // trailing dot, although the shifts were created out of order.
                Assert.Equal("DOV 3., 4.", prehled[pracovnik.Oid]);
                Assert.Equal("", prehled[kolega.Oid]);
            }
        }

        [Fact]
        public void AShiftPatternWithANightShiftAndADayOffIsWrittenOut()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            using (var session = SupervisorCore.GetSession())
            {
                // The second interval runs from 22:00 to 06:00, crossing midnight.
                var nocni = new DruhSmeny(session) { Kod = "NOC-RZP", Zacatek2 = TimeSpan.FromHours(22), Konec2 = TimeSpan.FromHours(6) };
                // A two-day pattern with only its first day set.
                var sablona = new SablonaRozvrhuSmen(session) { Kod = "RZP", PocetDnu = 2, DatumZacatku = new DateTime(2026, 5, 4), Den1 = nocni };
                var zam = new Zamestnanec(session) { Osoba = new Osoba(session) };
                // Counters passed by ref and increased for each shift created or corrected.
                int novych = 0, opravenych = 0;

                // Day 2 of the pattern is a day off.
                BLMzdyZalnovio.RozepisSmeny(zam, new DateTime(2026, 5, 4), new DateTime(2026, 5, 5), sablona, null, ref novych, ref opravenych);

                // One shift only, because the pattern's second day adds none.
                var smena = Assert.Single(zam.Osoba.Smeny);
                Assert.Equal(1, novych);
                Assert.Equal(new DateTime(2026, 5, 4, 22, 0, 0), smena.ZakladniDobaOd);
                // 22:00 plus 8 hours ends at 06:00 on the next morning, and the same 8 hours make
                // the DenniFond.
                Assert.Equal(new DateTime(2026, 5, 5, 6, 0, 0), smena.ZakladniDobaDo);
                Assert.Equal(8f, smena.DenniFond);
            }
        }

        [Fact]
        public void AnEmployeesCurrentCardFollowsTheChosenMonthAndYear()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            using (var session = SupervisorCore.GetSession())
            {
                var zam = new Zamestnanec(session) { Osoba = new Osoba(session) };
                var brezen = new ZamestnanecMesic(session) { Zamestnanec = zam, Rok = 2031, Mesic = 3, DenniUvazek = 8 };
                var duben = new ZamestnanecMesic(session) { Zamestnanec = zam, Rok = 2031, Mesic = 4, DenniUvazek = 6 };
                var rok = new ZamestnanecRok(session) { Zamestnanec = zam, Rok = 2031 };
                session.Save(new object[] { zam, zam.Osoba, brezen, duben, rok });

                // AktualniMesicniUdaje and AktualniRocniUdaje follow the employee's current Rok
                // and Mesic.
                zam.Rok = 2031;
                zam.Mesic = 3;
                Assert.Same(brezen, zam.AktualniMesicniUdaje);
                Assert.Same(rok, zam.AktualniRocniUdaje);

                zam.Mesic = 4;
                // Month 4 picks the second card, with its daily load of 6.
                Assert.Equal(6m, zam.AktualniMesicniUdaje.DenniUvazek);
                zam.Rok = 2032;
                // There are no cards for that year, so both lookups give null.
                Assert.Null(zam.AktualniMesicniUdaje);
                Assert.Null(zam.AktualniRocniUdaje);
            }
        }

        /// <summary>
        /// A departure changed to an arrival takes the shift's attendance type.
        /// </summary>
        [Fact]
        public void ADepartureChangedToAnArrivalTakesTheShiftsAttendanceType()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            using (var session = SupervisorCore.GetSession())
            {
                // Reuses the shift attendance type if one exists, otherwise creates one with the
                // expected code, so the test works whether or not another test created it.
                var typSmeny = BLDochazka.DejTypSmeny(session) ?? new TypPrichodOdchod(session) { Kod = BLDochazka.KodTypDochazky };
                session.Save(typSmeny);
                var zaznam = new ZaznamDochazky(session) { JeOdchod = true };

                // OnChanged is called directly on a validation constructed with null. The event
                // says the Typ property was updated to Příchod.
                new ZaznamDochazkyValidace(null).OnChanged(zaznam,
                    new IAXObjectChangedEventArgs(zaznam, IAXObjectChangedReasonEnum.UpdateOfData, "Typ", ZaznamDochazky.TypDochazkyEnum.Příchod));

                Assert.True(zaznam.JePrichod);
                // The record takes the existing type object rather than a new one.
                Assert.Same(typSmeny, zaznam.TypDochazky);
            }
        }
    }
}
