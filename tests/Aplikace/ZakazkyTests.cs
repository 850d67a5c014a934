/*
 * Each test points SupervisorCore at the in-memory store and takes a session or data space from
 * it. It builds the objects it needs, runs one validation, business or form method on them, and
 * asserts what that method set. SupervisorCore is static and shared, so the class sits in the
 * "SupervisorCore" xUnit collection, and tests in one collection run one after another. The
 * return-protocol test also replaces SupervisorCore.PlatformSuperVisor and puts the saved one back
 * in a finally block.
 */
using System;
using System.Linq;
using Alvilia.Aplikace;
using DevExpress.Xpo;
using Torravio.Framework;
using Torravio.Framework.Application;
using Xunit;

namespace Torravio.Tests.Aplikace
{
    /// <summary>
    /// Jobs and rentals in a session of the in-memory store: the state of a production job follows its
    /// dates, a rental's state follows the return dates of its lines, and the daily ride plan is filled
    /// with the machines that log rides.
    /// </summary>
    [Collection("SupervisorCore")]
    public class ZakazkyTests
    {
        [Fact]
        public void AProductionJobsStateFollowsItsDates()
        {
            // The flag is static, so every test sets it again before GetSession rather than
            // relying on an earlier test.
            SupervisorCore.UseInMemoryDataStore = true;
            using (var session = SupervisorCore.GetSession())
            {
                // One saved state record per system state. The asserts use Assert.Same, so the job
                // must get these exact records.
                var prijato = new StavZakazky(session) { SystemovyStavVyroby = SystemovyStavVyrobniZakazkyEnum.Přijato };
                var veVyrobe = new StavZakazky(session) { SystemovyStavVyroby = SystemovyStavVyrobniZakazkyEnum.Ve_výrobě };
                var vyrobeno = new StavZakazky(session) { SystemovyStavVyroby = SystemovyStavVyrobniZakazkyEnum.Vyrobeno };
                session.Save(new object[] { prijato, veVyrobe, vyrobeno });
                var zakazka = new VyrobniZakazka(session);
                // The validation gets no data space, and only its state method is called.
                var validace = new VyrobniZakazkaValidace(null);

                // With neither date set, the job takes the record for Přijato.
                validace.NastavStavVyrobniZakazky(zakazka);
                Assert.Same(prijato, zakazka.Stav);

                // A start date alone moves the job to production. This step checks the system
                // state rather than the record.
                zakazka.DatumZahajeni = new DateTime(2026, 3, 2);
                validace.NastavStavVyrobniZakazky(zakazka);
                Assert.Equal(SystemovyStavVyrobniZakazkyEnum.Ve_výrobě, zakazka.SystemovyStavVZ);

                // A finish date wins over the start; with nothing invoiced the job is made, not closed.
                zakazka.DatumUkonceni = new DateTime(2026, 3, 9);
                validace.NastavStavVyrobniZakazky(zakazka);
                Assert.Same(vyrobeno, zakazka.Stav);
            }
        }

        [Fact]
        public void ARentalIsLentUntilEveryLineIsReturned()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            using (var session = SupervisorCore.GetSession())
            {
                // Two lines: one already has a return date and one has none.
                var zapujcka = new Zapujcka(session) { DatumZahajeni = new DateTime(2026, 5, 4) };
                var vraceny = new RadekZapujcky(session) { DatumVratky = new DateTime(2026, 5, 6) };
                var zapujceny = new RadekZapujcky(session);
                zapujcka.Radky.Add(vraceny);
                zapujcka.Radky.Add(zapujceny);
                var validace = new ZapujckaValidace(null);

                // A single line without a return date keeps the whole rental in the lent state.
                validace.NastavStavZapujcky(zapujcka);
                Assert.Equal(Alvilia.Aplikace.StavZapujckyEnum.Zapůjčeno, zapujcka.StavZapujcky);

                // Once the second line also has a return date, every line is returned and the
                // rental becomes Vráceno.
                zapujceny.DatumVratky = new DateTime(2026, 5, 8);
                validace.NastavStavZapujcky(zapujcka);
                Assert.Equal(Alvilia.Aplikace.StavZapujckyEnum.Vráceno, zapujcka.StavZapujcky);

                // A reservation stays a reservation whatever its lines.
                zapujcka.StavRezervace = Zapujcka.StavRezervaceEnum.Rezervace;
                validace.NastavStavZapujcky(zapujcka);
                Assert.Equal(Alvilia.Aplikace.StavZapujckyEnum.Rezervace, zapujcka.StavZapujcky);
            }
        }

        [Fact]
        public void TheRidePlanTakesTheMachinesThatLogRidesWithTheirLastDriver()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            using (var session = SupervisorCore.GetSession())
            {
                var ridic = new Zamestnanec(session);
                // Of the three machines, only N1 both logs rides and is not retired. N2 logs rides
                // but is retired, and B1 does not log rides.
                var nakladak = new Stroj(session) { Kod = "N1", VykazujeJizdy = true };
                var vyrazeny = new Stroj(session) { Kod = "N2", VykazujeJizdy = true, JeVyrazen = true };
                var bagr = new Stroj(session) { Kod = "B1" };
                // The logbook entry pairs N1 with the driver and is dated the day before the plan.
                var kniha = new VykazJizd(session) { Stroj = nakladak, Zamestnanec = ridic, Datum = new DateTime(2026, 6, 1) };
                session.Save(new object[] { ridic, nakladak, vyrazeny, bagr, kniha });
                // The plan's date is later than the logbook entry, so the driver must come from an
                // earlier entry.
                var plan = new PlanJizd(session) { Datum = new DateTime(2026, 6, 2) };

                plan.NactiStrojePodleKnihyJizd();

                // Assert.Single fails on zero or on more than one ride, so N2 and B1 must both be
                // left out.
                var jizda = Assert.Single(plan.Jizdy);
                Assert.Same(nakladak, jizda.Stroj);
                Assert.Same(ridic, jizda.Ridic);
            }
        }

        [Fact]
        public void ARentalWithoutACustomerBilledPerLegalEntityIsBilledOnItsOwn()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            using (var session = SupervisorCore.GetSession())
            {
                // The rental is already returned and billed per legal entity, yet it has no
                // customer set.
                var zapujcka = new Zapujcka(session)
                {
                    DatumZahajeni = new DateTime(2026, 7, 1),
                    StavZapujcky = Alvilia.Aplikace.StavZapujckyEnum.Vráceno,
                    VariantaHromadneFakturace = Alvilia.Aplikace.VariantaHromadneFakturace.Za_právní_subjekt,
                };
                session.Save(zapujcka);
                var protokol = new StringBuilderWithTranslation();

                // FakturujZapujcky is asynchronous. The synchronous test blocks on it with
                // GetAwaiter().GetResult(), which rethrows the original exception instead of
                // wrapping it. A single final-bill selection up to 31 July is passed.
                BLZakazky.FakturujZapujcky(new DateTime(2026, 7, 31), protokol, new[] { new BLZakazky.VyberZapujckyPrubeznaFakturace { Zapujcka = zapujcka, DruhDL = BLZakazky.DruhFakturaceZapujckyEnum.Konečná, KeDni = new DateTime(2026, 7, 31) } }, false, null, null).GetAwaiter().GetResult();

                // Billed by sales receipt, the rental reaches the run under its own key and gets its protocol line.
                Assert.Contains("vyúčtování prodejkou", protokol.ToString());
            }
        }

        [Fact]
        public void AJobsActualRevenueCountsItsSubcontractingOnce()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            using (var session = SupervisorCore.GetSession())
            {
                var zakazka = new Zakazka(session) { Nazev = "Subdodávka jednou" };
                // One subcontracting request on the receipt side, with revenue 800.
                var subdodavka = new PozadavekNaProdukt(session) { Zakazka = zakazka, Strana = DruhPrijemVydejEnum.Příjem, CastkaVynos = 800m };
                session.Save(new object[] { zakazka, subdodavka });

                // The total must be 800, not 1600, so the subcontracting is counted once.
                Assert.Equal(800m, zakazka.CastkaVynosSkutecnostCelkem);
            }
        }

        [Fact]
        public void ARentalWithoutADivisionGivesNoReceiptSlipAndNoCashDocument()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            using (var session = SupervisorCore.GetSession())
            {
                // No division is set on the rental; both lookups below must return null rather
                // than throw.
                var zapujcka = new Zapujcka(session) { DatumZahajeni = new DateTime(2026, 9, 14) };

                Assert.Null(zapujcka.dejPrijemkuProDatum(new DateTime(2026, 9, 15)));
                Assert.Null(zapujcka.dejPokladniDoklad(new DateTime(2026, 9, 15)));
            }
        }

        [Fact]
        public void AServiceOrdersContactLookupOpensForABranchWithoutItsCompany()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            using (var session = SupervisorCore.GetSession())
            {
                // The branch is given a name but no company.
                var pobocka = new Pobocka(session) { Nazev = "Pobočka bez firmy" };
                var zakazka = new ServisniZakazka(session) { Odberatel = pobocka };
                var info = new HledacekInfo(null);

                // The lookup is set up for the representative field of a service order whose
                // customer is that branch.
                new ChovaniServisniZakazky().NastavHledacek(info, null, nameof(ServisniZakazka.ZastupceOdberatele), zakazka);

                // Non-null criteria show the lookup was set up despite the missing company.
                Assert.NotNull(info.Criteria);
            }
        }

        /// <summary>A lookup bound to a member opens under the behaviour of a plain row type, one that has no metadata.</summary>
        [Fact]
        public void ALookupBoundToAMemberOpensForAPlainRowType()
        {
            // The lookup is bound to the Odberatel field and typed as Subjekt.
            var hledacek = new AXLookUpControl(new AXForm()) { FieldName = nameof(ServisniZakazka.Odberatel) };
            hledacek.SetDataType(typeof(Subjekt));

            // The behaviour's data type is a plain row type, and its lookup info is asked for that
            // bound lookup.
            var info = new ChovaniDatVAplikaci { DataType = typeof(Alvilia.Aplikace.Katalog.Ulohy.RadekPlanuVyroby) }.DejHledacekInfo(hledacek, null);

            // Assert.IsType needs exactly HledacekInfo, not a subtype.
            Assert.IsType<HledacekInfo>(info);
        }

        /// <summary>The first labour line of a task, with no line carrying a progress yet, keeps the task's progress.</summary>
        [Fact]
        public void ATasksFirstLineWithoutProgressKeepsTheTasksProgress()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            // The cast to string picks the string overload of the DatovyProstor constructor when
            // passing null.
            using (var prostor = new DatovyProstor<PohybPrace>((string)null))
            {
                var ukol = new Ukol(prostor.Session) { Prubeh = 20 };
                // The labour line carries no completion percentage of its own.
                var pohyb = new PohybPrace(prostor.Session) { Ukol = ukol, UkolSplnenoProcent = null };

                // PostInitialization is raised the way a freshly loaded object would raise it.
                new PohybPraceValidace(prostor).OnChanged(pohyb, new IAXObjectChangedEventArgs(pohyb, IAXObjectChangedReasonEnum.PostInitialization));

                // With no line carrying a progress, the task keeps its 20.
                Assert.Equal(20, ukol.Prubeh);
            }
        }

        /// <summary>
        /// A company chosen as a rental's customer brings its linked person in as the representative.
        /// </summary>
        [Fact]
        public void ACompanyCustomerBringsItsLinkedPersonInAsTheRepresentative()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            using (var session = SupervisorCore.GetSession())
            {
                var firma = new Firma(session) { Nazev = "Stavby Zápůjčka s.r.o." };
                var jednatel = new Osoba(session);
                // The link makes the company the upper subject and the person the lower one.
                session.Save(new object[] { firma, jednatel, new VazbaOsoby(session) { Nadsubjekt = firma, Podsubjekt = jednatel } });
                var zapujcka = new Zapujcka(session) { Odberatel = firma };

                // OnChanged is raised as a PropertyChanged of Odberatel with the company as the
                // new value, just as picking the customer would raise it.
                new ZapujckaValidace(null).OnChanged(zapujcka,
                    new IAXObjectChangedEventArgs(zapujcka, IAXObjectChangedReasonEnum.PropertyChanged, nameof(Zapujcka.Odberatel), firma));

                Assert.Same(jednatel, zapujcka.ZastupceOdberatele);
            }
        }

        /// <summary>Hands a task its own form, as the desktop's supervisor does.</summary>
        private sealed class Platforma : Supervisor
        {
            /// <summary>
            /// The `as` casts give null for any task that is not an Uloha, or whose form is not an
            /// AXForm.
            /// </summary>
            protected override AXForm GetFormInternal(AXFormTask task) => (task as Uloha)?.DejForm() as AXForm;
        }

        /// <summary>
        /// A new return protocol with only a customer, filled twice before it is saved, takes each
        /// unreturned loan row once.
        /// </summary>
        [Fact]
        public async System.Threading.Tasks.Task FillingACustomersReturnProtocolTwiceBeforeSavingAddsEachLoanRowOnce()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            // Only the keys leave the first session, so the form's own session can load the
            // objects again.
            int firmaOid, radekOid;
            using (var session = SupervisorCore.GetSession())
            {
                var firma = new Firma(session) { Nazev = "Půjčovna Vrácení s.r.o." };
                var zapujcka = new Zapujcka(session) { Odberatel = firma };
                var radek = new RadekZapujcky(session);
                zapujcka.Radky.Add(radek);
                session.Save(new object[] { firma, zapujcka, radek });
                firmaOid = firma.Oid;
                radekOid = radek.Oid;
            }

            var platforma = SupervisorCore.PlatformSuperVisor;
            // The global supervisor is replaced so that RunEx gets the task's form; the finally
            // block restores it for the other tests in the collection.
            SupervisorCore.PlatformSuperVisor = new Platforma();
            try
            {
                using var form = (kartaProtokolVraceniZapujckyForm)await new kartaProtokolVraceniZapujcky().RunEx();
                // Poridit creates the new, unsaved protocol that the form edits.
                var protokol = (ProtokolVraceniZapujcky)form.Poridit();
                // The company is reloaded in the form's own session, because XPO objects belong to
                // the session that loaded them.
                protokol.Odberatel = form.DataSpace.Session.GetObjectByKey<Firma>(firmaOid);
                // The click handler is private, so it is reached by reflection. If the name does
                // not match, GetMethod returns null and Invoke throws.
                var doplnit = typeof(kartaProtokolVraceniZapujckyForm).GetMethod("buttonDoplnitVsechny_clicked", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                // The handler is invoked twice before any save, with a null sender and
                // EventArgs.Empty.
                doplnit.Invoke(form, new object[] { null, EventArgs.Empty });
                doplnit.Invoke(form, new object[] { null, EventArgs.Empty });

                // Exactly one protocol row may refer to the loan row after both fills.
                Assert.Single(protokol.Radky.Where(r => r.RadekZapujcky?.Oid == radekOid));
            }
            finally
            {
                SupervisorCore.PlatformSuperVisor = platforma;
            }
        }
    }
}
