/*
 * Runs a mostly read-only self-check of the desktop process against the live database and returns
 * a text report. Spust opens one DatovyProstor and passes its session to the section methods in a
 * fixed order. Each section writes ok, CHYBA or skip lines into a shared Vysledek, which also
 * counts errors and skips. Most checks run inside Vysledek.Zkus, so an exception becomes one CHYBA
 * line and later checks still run. The role switch runs only on request and restores the original
 * role Oid in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torravio;
using Torravio.Framework;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Ad hoc kontrola desktopu nad živou databází. Všechno se jen čte,
    /// kromě přepnutí role, které mění procesní stav a na konci se vrací.
    /// Spouští se přes [GodFunction].
    /// </summary>
    public static class KontrolaZmenProDesktop
    {
        /// <summary>
        /// Runs the full check including the role switch. The report string is not used, any
        /// exception leaving Spust is swallowed, and the returned task is already completed.
        /// </summary>
        [GodFunction]
        public static System.Threading.Tasks.Task KontrolaZmenProDesktopRun()
        {
            try
            {
                Spust(true);
            }
            catch (Exception)
            {
            }

            return System.Threading.Tasks.Task.CompletedTask;
        }

        /// <summary>
        /// Builds the report from a header, each section's lines in call order, a separator and a
        /// summary. When overitPrepnutiRole is false, the role switch is recorded as one skip and
        /// does not run.
        /// </summary>
        public static string Spust(bool overitPrepnutiRole = false)
        {
            var v = new Vysledek();
            var zacatek = DateTime.Now;
            v.Radky.Add($"Kontrola změn — {zacatek:dd.MM.yyyy HH:mm:ss}, databáze {SupervisorCore.DatabaseName}");

            // using var disposes the data space when Spust returns, so every section must be
            // finished with the session before then.
            using var prostor = new DatovyProstor();
            // Všechno přes session datového prostoru.
            var session = prostor.Session;

            // Statements outside Zkus in these methods are not caught and leave Spust instead of
            // becoming a CHYBA line. This covers the opening reads and asserts of each section,
            // all of SdilenyStav, and the query and try/finally of PrepnutiRole.
            KontextUzivatele(v, session);
            PrepsaneAliasy(v, session);
            Prava(v, session);
            CeloinstalacniUdaje(v, session);
            NastaveniASerializace(v);
            SdilenyStav(v);

            if (overitPrepnutiRole)
            {
                PrepnutiRole(v, session);
            }
            else
            {
                v.Preskoc("přepnutí role invaliduje cache", "nevyžádáno (mění procesní stav)");
            }

            v.Radky.Add("");
            v.Radky.Add(new string('─', 70));
            // Only Chyb decides the verdict; skips are counted and shown but never make it an
            // error. Example: 0 errors and 1 skip gives the all-fine line with 'Přeskočeno 1'.
            v.Radky.Add(v.Chyb == 0
                ? $"Vše v pořádku. Přeskočeno {v.Preskoceno}. Trvalo {(DateTime.Now - zacatek).TotalSeconds:n1} s."
                : $"CHYB: {v.Chyb}. Přeskočeno {v.Preskoceno}. Trvalo {(DateTime.Now - zacatek).TotalSeconds:n1} s.");

            return string.Join(Environment.NewLine, v.Radky);
        }

        public static void SpustAZobraz(bool overitPrepnutiRole = false)
        {
            SupervisorCore.ShowDialogMessage(Spust(overitPrepnutiRole), "Kontrola změn");
        }

        /// <summary>
        /// Checks that the desktop reads the process-wide user environment rather than a per-user
        /// scope. It also checks that the logged-in user, the role and the role's rights all
        /// resolve consistently from their stored Oids.
        /// </summary>
        private static void KontextUzivatele(Vysledek v, Session session)
        {
            var prostredi = SupervisorKlasikCore.ProstrediUzivatele;

            v.Sekce("Kontext uživatele");
            v.Tvrdi(!SupervisorKlasikCore.JeVeScopeUzivatele,
                "desktop neběží ve scope uživatele",
                SupervisorKlasikCore.JeVeScopeUzivatele ? "scope je otevřený — čte se cizí kontext" : "");
            // Reference equality: the current environment must be the very process instance, not
            // an object with equal values.
            v.Tvrdi(ReferenceEquals(SupervisorKlasikCore.ProstrediUzivatele, SupervisorKlasikCore.ProstrediUzivateleProcesu),
                "prostředí uživatele je procesní instance",
                "");
            v.Tvrdi(prostredi.OidPrihlasenehoUzivatele > 0, "přihlášený uživatel má Oid", $"{prostredi.OidPrihlasenehoUzivatele}");
            v.Tvrdi(prostredi.OidPrihlaseneRole > 0, "přihlášená role má Oid", $"{prostredi.OidPrihlaseneRole}");

            v.Zkus("uživatel se dohledá a Oid sedí", () =>
            {
                var uzivatel = prostredi.PrihlasenehyUzivatel;
                v.Tvrdi(uzivatel != null && uzivatel.Oid == prostredi.OidPrihlasenehoUzivatele,
                    "uživatel se dohledá a Oid sedí",
                    uzivatel == null ? "nedohledán" : $"{uzivatel.Name} ({uzivatel.Oid})");
            });

            v.Zkus("role se dohledá a Oid sedí", () =>
            {
                var role = prostredi.PrihlasenaRole;
                v.Tvrdi(role != null && role.Oid == prostredi.OidPrihlaseneRole,
                    "role se dohledá a Oid sedí",
                    role == null ? "nedohledána" : $"{role.Nazev} ({role.Oid}), středisko {role.Stredisko?.Oid}");
            });

            v.Zkus("práva prostředí patří přihlášené roli", () =>
            {
                // A null rights collection maps to -1. If both the environment and the role have
                // none, -1 equals -1 and the check passes; if only one is null, it fails.
                int prostredi2 = prostredi.PravaPrihlaseneRoleKDatum?.Count ?? -1;
                int role = prostredi.PrihlasenaRole?.PravaKDatum?.Count ?? -1;
                v.Tvrdi(prostredi2 == role,
                    "práva prostředí patří přihlášené roli",
                    $"prostředí {prostredi2}, role {role}");
            });
        }

        /// <summary>
        /// Aliasy, které místo zapečeného Oidu používají kontext přihlášeného uživatele.
        /// Ověřuje se, že SQL i paměť dávají totéž.
        /// </summary>
        private static void PrepsaneAliasy(Vysledek v, Session session)
        {
            v.Sekce("Přepsané aliasy (kontextové funkce místo zapečeného Oidu)");

            var oidUzivatele = SupervisorKlasikCore.ProstrediUzivatele.OidPrihlasenehoUzivatele;
            // With no role or no centre this is 0, which the warehouse check below treats as
            // having no centre.
            var oidStrediska = SupervisorKlasikCore.ProstrediUzivatele.PrihlasenaRole?.Stredisko?.Oid ?? 0;

            v.Zkus("Uzivatel.JePrihlasenyUzivatel v SQL", () =>
            {
                // Runs the alias as a query filter. It must mark exactly one user, that user must
                // have the logged-in Oid, and the detail lists at most five marked Oids.
                var prihlaseni = session.Query<Uzivatel>().Where(x => x.JePrihlasenyUzivatel).Select(x => x.Oid).ToList();

                v.Tvrdi(prihlaseni.Count == 1 && prihlaseni[0] == oidUzivatele,
                    "Uzivatel.JePrihlasenyUzivatel v SQL označí právě přihlášeného",
                    $"označeno {prihlaseni.Count}: {string.Join(",", prihlaseni.Take(5))}, čekáno {oidUzivatele}");
            });

            v.Zkus("Uzivatel.JePrihlasenyUzivatel v paměti", () =>
            {
                var prihlaseny = session.GetObjectByKey<Uzivatel>(oidUzivatele);
                // Takes any other user. If none exists, jiny is null and counts as not logged in,
                // so the check passes on the logged-in user alone.
                var jiny = session.Query<Uzivatel>().FirstOrDefault(x => x.Oid != oidUzivatele);
                bool prvniJePrihlasen = prihlaseny?.JePrihlasenyUzivatel ?? false;
                bool druhyJePrihlasen = jiny?.JePrihlasenyUzivatel ?? false;

                v.Tvrdi(prvniJePrihlasen && !druhyJePrihlasen,
                    "Uzivatel.JePrihlasenyUzivatel v paměti rozliší uživatele",
                    $"přihlášený={prvniJePrihlasen}, jiný={druhyJePrihlasen}");
            });

            v.Zkus("Sklad.JeSkladStrediska", () =>
            {
                // Expected set computed in memory after loading all warehouses. With a centre, it
                // keeps warehouses of that centre plus rental warehouses with no centre; with
                // centre 0, it keeps only rental warehouses. Example: centre 7 keeps a rental
                // warehouse without a centre and drops a rental warehouse of centre 3.
                var vPameti = session.Query<Sklad>()
                    .ToList().Where(s => oidStrediska != 0
                        ? (s.Stredisko == null && s.JeSkladPujcovny) || s.Stredisko?.Oid == oidStrediska
                        : s.JeSkladPujcovny)
                    .Select(s => s.Oid)
                    .OrderBy(x => x).ToList();

                // Both lists are sorted by Oid, so SequenceEqual compares their contents
                // regardless of the order each query returns.
                var vSql = session.Query<Sklad>()
                    .Where(s => s.JeSkladStrediska)
                    .Select(s => s.Oid)
                    .OrderBy(x => x).ToList();

                v.Tvrdi(vPameti.SequenceEqual(vSql),
                    "Sklad.JeSkladStrediska odpovídá nezávislému výpočtu",
                    $"SQL {vSql.Count}, čekáno {vPameti.Count} (středisko role {oidStrediska})");
            });

            // Aliasy vyhodnocené v databázi se srovnávají proti výpočtu v paměti.
            PorovnejSqlAPamet<Produkt, double?>(v, session, nameof(Produkt.KDispoziciNaStredisku), x => x.KDispoziciNaStredisku);
            PorovnejSqlAPamet<Produkt, double?>(v, session, nameof(Produkt.KDispoziciPujcovna), x => x.KDispoziciPujcovna);
            // Vzorek se omezuje na zakázky přihlášeného uživatele.
            PorovnejSqlAPamet<Zakazka, int?>(v, session, nameof(Zakazka.Poradi), x => x.Poradi,
                filtrVzorku: x => x.Uzivatele.Any(u => u.Uzivatel.Oid == oidUzivatele),
                popisVzorku: "přihlášený uživatel není na žádné zakázce");
            // bool is not nullable, so sql == null is never true here and every mismatch counts as
            // a difference.
            PorovnejSqlAPamet<Serie, bool>(v, session, nameof(Serie.JeNaSkladeStrediska), x => x.JeNaSkladeStrediska);
        }

        /// <summary>
        /// Porovná hodnotu aliasu vyhodnocenou v SQL s výpočtem v paměti na nejvýše pěti vzorcích.
        /// filtrVzorku omezuje, pro které objekty se čte. Prázdná agregace (SQL NULL proti výchozí
        /// hodnotě v paměti) se za rozdíl nepočítá.
        /// </summary>
        private static void PorovnejSqlAPamet<TEntita, THodnota>(
            Vysledek v, Session session, string clen, Func<TEntita, THodnota> vPameti,
            System.Linq.Expressions.Expression<Func<TEntita, bool>> filtrVzorku = null,
            string popisVzorku = null)
            where TEntita : DatovyObjekt
        {
            // One text labels the Zkus error, the skip and the final assertion, so every outcome
            // for an alias appears under the same label.
            var popis = typeof(TEntita).Name + "." + clen + " — SQL i paměť dávají totéž";

            v.Zkus(popis, () =>
            {
                IQueryable<TEntita> query = session.Query<TEntita>();
                if (filtrVzorku != null)
                {
                    query = query.Where(filtrVzorku);
                }

                // Takes at most five Oids, in whatever order the query yields them; the objects
                // are then loaded one by one below.
                var oidy = query.Select(x => x.Oid).Take(5).ToList();

                // An empty sample is a skip, not an error; popisVzorku, when given, states why the
                // sample is empty.
                if (oidy.Count == 0)
                {
                    v.Preskoc(popis, popisVzorku ?? "žádné záznamy");
                    return;
                }

                var rozdily = new List<string>();
                int prazdnych = 0;

                foreach (var oid in oidy)
                {
                    var objekt = session.GetObjectByKey<TEntita>(oid);
                    // An Oid that no longer loads is skipped silently and counts as neither a
                    // match nor a difference.
                    if (objekt == null)
                    {
                        continue;
                    }

                    var sql = objekt.AXEvaluateAlias<THodnota>(clen, true, false);
                    var pamet = vPameti(objekt);

                    if (!Equals(sql, pamet))
                    {
                        // For a nullable type such as double?, the underlying double is created,
                        // giving 0.0. So SQL null against memory 0.0 counts as empty, while SQL
                        // null against 2.5 stays a difference. For a non-nullable value type, sql
                        // == null is false and this branch is not taken.
                        if (sql == null && Equals(pamet, Nullable.GetUnderlyingType(typeof(THodnota)) is Type zaklad ? Activator.CreateInstance(zaklad) : default(THodnota)))
                        {
                            prazdnych++;
                            continue;
                        }

                        rozdily.Add($"{oid}: SQL={sql}, paměť={pamet}");
                    }
                }

                // Fails if any difference exists and lists the first three. On success it reports
                // the sample size and how many matches were empty aggregations.
                v.Tvrdi(rozdily.Count == 0, popis,
                    rozdily.Count > 0 ? string.Join("; ", rozdily.Take(3))
                        : $"{oidy.Count} vzorků shodných" + (prazdnych > 0 ? $", z toho {prazdnych}× prázdná agregace (SQL NULL vs paměť 0)" : ""));
            });
        }

        /// <summary>
        /// Compares the role's ACL cache count with a direct database count. It then checks that
        /// each listed type's data filter gives the same text on two consecutive calls.
        /// </summary>
        private static void Prava(Vysledek v, Session session)
        {
            v.Sekce("Práva a ACL cache");

            int oidRole = SupervisorKlasikCore.ProstrediUzivatele.OidPrihlaseneRole;

            v.Zkus("ACL cache odpovídá databázi", () =>
            {
                var cache = AclRoleCache.Dej(oidRole, session);
                // A null cache gives -1, which no database count can equal, so a missing cache is
                // reported as an error.
                int poctyCache = cache?.Count ?? -1;

                int poctyDb = session.Query<UzivatelskePravoKDatum>()
                    .Count(x => x.Role.Oid == oidRole);

                v.Tvrdi(poctyCache == poctyDb,
                    "ACL cache má stejný počet záznamů jako databáze",
                    $"cache {poctyCache}, databáze {poctyDb}");
            });

            // Filtr dat přihlášené role musí dávat při opakovaném volání totéž.
            foreach (var typ in new[] { typeof(Zakazka), typeof(Produkt), typeof(Sklad) })
            {
                var popis = "filtr dat pro " + typ.Name + " je stabilní";
                v.Zkus(popis, () =>
                {
                    var info = SupervisorKlasikCore.DejDataInfo(typ, session);
                    if (info == null)
                    {
                        v.Preskoc(popis, "DataInfo nenalezeno");
                        return;
                    }

                    // The filter is built twice and compared as text; having no filter gives '(bez
                    // filtru)' on both sides and passes. The detail shows the text cut to 60
                    // characters plus an ellipsis.
                    string text = info.DejFiltrDatPrihlaseneRole()?.ToString() ?? "(bez filtru)";
                    string opakovane = info.DejFiltrDatPrihlaseneRole()?.ToString() ?? "(bez filtru)";

                    v.Tvrdi(text == opakovane, popis,
                        text.Length > 60 ? text.Substring(0, 60) + "…" : text);
                });
            }
        }

        /// <summary>
        /// Celoinstalační údaje čtené přes cache s dobou platnosti.
        /// </summary>
        private static void CeloinstalacniUdaje(Vysledek v, Session session)
        {
            v.Sekce("Celoinstalační údaje (nově přes cache s platností)");

            var prostredi = SupervisorKlasikCore.ProstrediUzivatele;

            // Každý člen zvlášť. Jeden shoz jinak schová všechny ostatní a z výpisu by nebylo nic.
            v.Zkus("účetní rok", () => { var r = prostredi.AktualniRok; v.Tvrdi(r != null, "účetní rok se načte", r?.ToString() ?? "null"); });
            v.Zkus("licence", () => { var r = prostredi.Licence; v.Tvrdi(r != null, "licence se načte", r?.Oid.ToString() ?? "null"); });
            v.Zkus("firma majitele licence", () =>
            {
                var r = prostredi.FirmaMajiteleLicence;
                v.Tvrdi(r != null, "firma majitele licence se načte", r == null ? $"null (IČO '{prostredi.IcoMajiteleLicence}')" : $"{r}");
            });
            // Having no closure is acceptable, so these two use Ok directly; only an exception
            // turns them into CHYBA.
            v.Zkus("uzávěrka zásob", () => { var r = prostredi.AktualniUzaverkaZasob; v.Ok("uzávěrka zásob se načte", r == null ? "žádná" : $"{r.Oid}"); });
            v.Zkus("uzávěrka mezd", () => { var r = prostredi.AktualniUzaverkaMezd; v.Ok("uzávěrka mezd se načte", r == null ? "žádná" : $"{r.Oid}"); });
            v.Zkus("sestavení", () =>
            {
                var s = prostredi.PrihlaseneSestaveni;
                var nazev = prostredi.NazevSestaveni;
                // A blank build name is accepted as long as an object resolves; the detail then
                // adds a note about it.
                v.Tvrdi(s != null, "sestavení se vyřeší",
                    $"Oid {s?.Oid}, název sestavení '{nazev}'" + (string.IsNullOrWhiteSpace(nazev) ? " (prázdný, vyřešeno přes roli)" : ""));
            });
            v.Zkus("opakované čtení vrací tentýž objekt", () =>
            {
                // Both reads must yield the same instance, so the second read must not produce a
                // new object.
                var a = prostredi.AktualniRok;
                var b = prostredi.AktualniRok;
                v.Tvrdi(ReferenceEquals(a, b), "opakované čtení účetního roku vrací tentýž objekt", "");
            });
        }

        private static void NastaveniASerializace(Vysledek v)
        {
            v.Sekce("Nastavení a serializace");

            v.Zkus("nastavení aplikace je načtené", () =>
            {
                var nastaveni = SupervisorKlasikCore.Nastaveni;
                v.Tvrdi(nastaveni != null, "nastavení aplikace není null", "");

                if (nastaveni != null)
                {
                    // Spočítají se neprázdné textové hodnoty nastavení.
                    int vyplneno = typeof(NastaveniAplikace).GetProperties()
                        .Where(p => p.CanRead && p.PropertyType == typeof(string))
                        .Select(p => { try { return p.GetValue(nastaveni) as string; } catch { return null; } })
                        .Count(x => !string.IsNullOrWhiteSpace(x));

                    v.Tvrdi(vyplneno > 0, "nastavení aplikace je vyplněné, ne jen výchozí", $"{vyplneno} neprázdných textových hodnot");
                }
            });

            v.Zkus("IČO majitele licence", () => { var ico = SupervisorKlasikCore.ProstrediUzivatele.IcoMajiteleLicence; v.Tvrdi(!string.IsNullOrWhiteSpace(ico), "IČO majitele licence je vyplněné", ico ?? "prázdné"); });
            // Passes whenever the cache object exists, even if it is empty; only a null cache
            // gives -1 and fails.
            v.Zkus("statická cache serializací je dostupná", () => { int n = Serializace.CacheSerializaci?.Count ?? -1; v.Tvrdi(n >= 0, "statická cache serializací je dostupná", $"{n} položek"); });
            v.Zkus("překlad slovníkem", () => { string t = SupervisorCore.Translate("Uživatel"); v.Tvrdi(!string.IsNullOrWhiteSpace(t), "překlad slovníkem vrací text", t); });
        }

        private static void SdilenyStav(Vysledek v)
        {
            v.Sekce("Sdílený stav");
            v.Tvrdi(!SupervisorCore.ZakazatSdileneSpojeni, "sdílené spojení není zakázané (to je nastavení serveru)", "");
            v.Tvrdi(!AXEnvironment.CacheDisabled, "cache datové vrstvy je zapnutá",
                AXEnvironment.CacheDisabled ? "vypnutá — desktop přijde o cache číselníků" : "");
        }

        /// <summary>
        /// Jediná nevratná část: mění procesní stav přihlášeného uživatele.
        /// Proto jen na vyžádání a vždy se vrací původní role.
        /// </summary>
        private static void PrepnutiRole(Vysledek v, Session session)
        {
            v.Sekce("Přepnutí role (mění procesní stav, na konci se vrací)");

            var prostredi = SupervisorKlasikCore.ProstrediUzivatele;
            var puvodni = prostredi.OidPrihlaseneRole;

            // 0 means there is no other role, because FirstOrDefault returns 0 when no other Oid
            // exists; the section is then skipped.
            var jina = session.Query<Role>().Where(x => x.Oid != puvodni).Select(x => x.Oid).FirstOrDefault();
            if (jina == 0)
            {
                v.Preskoc("přepnutí role invaliduje cache", "v databázi je jen jedna role");
                return;
            }

            try
            {
                // Setting the Oid is what changes process state; everything from here until the
                // finally runs under the other role.
                prostredi.OidPrihlaseneRole = jina;

                v.Tvrdi(prostredi.PrihlasenaRole?.Oid == jina, "změna Oidu role se projeví v PrihlasenaRole",
                    $"{prostredi.PrihlasenaRole?.Oid} (čekáno {jina})");

                // Queried for the new role right after the switch, the cache count must equal that
                // role's database count. A null cache gives -1 and fails.
                var cache = AclRoleCache.Dej(jina, session);
                int poctyCache = cache?.Count ?? -1;
                int poctyDb = session.Query<UzivatelskePravoKDatum>().Count(x => x.Role.Oid == jina);

                v.Tvrdi(poctyCache == poctyDb, "ACL nové role se načte z databáze, ne ze staré cache",
                    $"cache {poctyCache}, databáze {poctyDb}");
            }
            finally
            {
                // Restores the original Oid even when an assertion or query throws; such an
                // exception then still propagates out of Spust.
                prostredi.OidPrihlaseneRole = puvodni;
            }

            // Runs only after the try block completed without an exception, because it follows the
            // finally.
            v.Tvrdi(prostredi.PrihlasenaRole?.Oid == puvodni, "původní role se vrátila",
                $"{prostredi.PrihlasenaRole?.Oid} (čekáno {puvodni})");
        }

        /// <summary>
        /// Záznam typu CHYBA znamená, že kontrola neprošla. Přeskočené se do chyb nepočítají.
        /// Zkus zachytí výjimku a zapíše ji jako chybu.
        /// </summary>
        private sealed class Vysledek
        {
            /// <summary>
            /// Lines accumulate in call order and become the report; Chyb and Preskoceno feed the
            /// summary line.
            /// </summary>
            public readonly List<string> Radky = new List<string>();
            public int Chyb;
            public int Preskoceno;

            public void Ok(string popis, string detail = "")
            {
                // Each prefix is nine characters wide, which keeps descriptions aligned. '  ::
                // detail' is appended only for a non-empty detail.
                Radky.Add("  ok     " + popis + (detail.Length > 0 ? "  :: " + detail : ""));
            }

            public void Chyba(string popis, string detail = "")
            {
                Chyb++;
                Radky.Add("  CHYBA  " + popis + (detail.Length > 0 ? "  :: " + detail : ""));
            }

            public void Preskoc(string popis, string duvod)
            {
                Preskoceno++;
                Radky.Add("  -      " + popis + "  :: " + duvod);
            }

            public void Tvrdi(bool podminka, string popis, string detail = "")
            {
                if (podminka)
                {
                    Ok(popis, detail);
                }
                else
                {
                    Chyba(popis, detail);
                }
            }

            public void Sekce(string nazev)
            {
                Radky.Add("");
                Radky.Add("── " + nazev);
            }

            public void Zkus(string popis, Action akce)
            {
                try
                {
                    // Lines the action already added stay in the report, so an exception after a
                    // passing Tvrdi gives an ok line followed by a CHYBA line.
                    akce();
                }
                catch (Exception ex)
                {
                    Chyba(popis, ex.GetType().Name + ": " + PrvniRadek(ex.Message));
                }
            }

            private static string PrvniRadek(string zprava)
            {
                // Returns the first non-empty line of the message, or an empty string for a null
                // or blank message. Example: 'Timeout\r\n at X' gives 'Timeout'.
                return (zprava ?? "").Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).FirstOrDefault() ?? "";
            }
        }
    }
}
