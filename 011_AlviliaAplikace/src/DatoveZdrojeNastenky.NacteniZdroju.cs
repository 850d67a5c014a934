/*
 * Builds named data sets on demand and keeps them in the shared Zdroje cache, so a name is queried
 * once and later calls reuse the stored value. DejZdrojNastenky checks the cache, creates the
 * shared DataSpace if needed, runs the block or blocks whose name equals the request, stores the
 * result under that name, then reads the cache again to return it. Most blocks filter by the
 * logged-in user, by a date window relative to today, or both, and project rows into anonymous
 * types. Exceptions are logged, not rethrown, and the caller gets whatever the cache holds for the
 * name.
 */
using Torravio.Framework;
using Torravio.Graphics;
using Torravio.Model;
using DevExpress.Xpo;
using Alvilia.Aplikace;
using Alvilia.Aplikace.Properties;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Alvilia.Aplikace
{
    public static partial class DatoveZdrojeNastenky
    {
        /// <summary>
        /// Returns the data set stored under jmena, building it first if absent. An unknown name
        /// matches no block and yields null. A name is compared by exact string equality, so the
        /// Czech names with diacritics must be passed exactly as written here.
        /// </summary>
        public static object DejZdrojNastenky(string jmena)
        {
            object zdroj;
            // A cache hit returns at once without touching DataSpace. Values computed from today's
            // date are therefore frozen at the first load for as long as the entry stays in
            // Zdroje.
            if (Zdroje.TryGetValue(jmena, out zdroj)) return zdroj;

            try
            {
                // DataSpace is created once and shared by every later call and every block below.
                // Object load tracking is switched off for it.
                if (DataSpace == null) { DataSpace = new DatovyProstor("nastenka", false) { TrackObjectLoading = false }; }

                // The sales windows are aligned to whole months. If today is the 15th of March,
                // prvnihotentomesic is the 1st of March this year, predrokem the 1st of March one
                // year back and preddvemiroky the 1st of March two years back.
                var prvnihotentomesic = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
                var predrokem = prvnihotentomesic.AddYears(-1);
                var preddvemiroky = predrokem.AddYears(-1);
                var dnes = DateTime.Today;
                var zamesic = DateTime.Today.AddMonths(1);
                // dnes is today with no time part, zamesic is one month ahead and zatydenrok seven
                // days ahead. These bound the event and birthday windows further down.
                var zatydenrok = dnes.AddDays(7);

                #region Duležite datove zdroje
                if (jmena == "Prodeje2")
                {
                    // Daily sales totals over the two full years before the current month,
                    // counting only rows whose DruhPohybu.Kod is 50 or 51. The current month is
                    // excluded by the strict upper bound.
                    var Prodeje = DataSpace.Query<DS_PohybProduktu>()
                                    .Where(x => (x.DruhPohybu.Kod == "50" || x.DruhPohybu.Kod == "51") && x.Datum.Datum >= preddvemiroky && x.Datum.Datum < prvnihotentomesic)
                                    .GroupBy(x => new { datum = x.Datum.Datum })
                                    .Select(g => new { Datum = g.Key.datum, Castka = g.Sum(y => y.Castka), Marze = g.Sum(y => y.MarzeCastka), CastkaSkladova = g.Sum(y => y.CastkaSklad) }).ToList();

                    Zdroje.Add("Prodeje2", Prodeje);
                }

                if (jmena == "Prodeje")
                {
                    // The same two-year sales window as Prodeje2, but each row is one combination
                    // of item type, day and customer company. Latitude and Longitude use Max over
                    // the group, which only picks one value per company because every row in a
                    // group shares the company.
                    var Prodeje = DataSpace.Query<DS_PohybProduktu>()
                                    .Where(x => (x.DruhPohybu.Kod == "50" || x.DruhPohybu.Kod == "51") && x.Datum.Datum >= preddvemiroky && x.Datum.Datum < prvnihotentomesic)
                                    .GroupBy(x => new { typ = x.Polozka.Typ1.Nazev, datum = x.Datum.Datum, odberatel = x.Pobocka.Firma.Nazev })
                                    .Select(g => new { Typ = g.Key.typ, Datum = g.Key.datum, Firma = g.Key.odberatel, Latitude = g.Max(y => y.Pobocka.Firma.Latitude), Longitude = g.Max(y => y.Pobocka.Firma.Longitude), Castka = g.Sum(y => y.Castka), Mnozstvi = g.Sum(y => y.Mnozstvi), Marze = g.Sum(y => y.MarzeCastka), CastkaSkladova = g.Sum(y => y.CastkaSklad) }).ToList();

                    Zdroje.Add("Prodeje", Prodeje);
                }


                if (jmena == "MePlanyPraci")
                {
                    // Work plans of the logged-in user that have a task and belong to a contract
                    // whose state is active. Skutecnost gives the logged hours once the task is
                    // done. If progress is zero it falls back to the planned hours, otherwise it
                    // extrapolates the hours at 100 percent: 6 hours logged at 40 percent progress
                    // gives 100 * 6 / 40 = 15.
                    var Plany = DataSpace.Query<PozadavekNaPraci>()
                        .Where(x => x.Subjekt.Uzivatel.Oid == Uzivatel.OidPrihlasenehoUzivatele && x.Ukol != null && x.Zakazka.Stav.JeAktivni)
                        .Select(x => new
                        {
                            Zamestnanec = x.Subjekt.ThisString,
                            Termin = x.DatumDo,
                            Plan = x.Hodin,
                            Skutecnost = x.Ukol.Splneno == true ? x.OdvedenoHodin : (x.Ukol.Prubeh == 0 ? x.Hodin : (float)(100 * x.OdvedenoHodin / x.Ukol.Prubeh)),
                            Splneno = x.Splneno,
                            Stav = x.Ukol.Stav,
                            Zakazka = x.Zakazka.ThisString,
                            Typ = x.Zakazka.Typ.ThisString
                        }).ToList();

                    Zdroje.Add("MePlanyPraci", Plany);
                }

                if (jmena == "MePlanyPraciPredpoklad")
                {
                    // Mirrors MePlanyPraci with the same Skutecnost formula but keeps only
                    // contracts whose state is not active. Typ is the contract type object itself,
                    // not its text, and there is no Stav column.
                    var Plany = DataSpace.Query<PozadavekNaPraci>()
                        .Where(x => x.Subjekt.Uzivatel.Oid == Uzivatel.OidPrihlasenehoUzivatele && x.Ukol != null && x.Zakazka.Stav.JeAktivni == false)
                        .Select(x => new
                        {
                            Zamestnanec = x.Subjekt.ThisString,
                            Termin = x.DatumDo,
                            Plan = x.Hodin,
                            Skutecnost = x.Ukol.Splneno == true ? x.OdvedenoHodin : (x.Ukol.Prubeh == 0 ? x.Hodin : (float)(100 * x.OdvedenoHodin / x.Ukol.Prubeh)),
                            Splneno = x.Splneno,
                            Zakazka = x.Zakazka.ThisString,
                            Typ = x.Zakazka.Typ
                        }).ToList();

                    Zdroje.Add("MePlanyPraciPredpoklad", Plany);
                }


                if (jmena == "MeVykazyPraci")
                {
                    // Every work record logged by the logged-in user, with no date limit.
                    var Plany = DataSpace.Query<PohybPrace>()
                         .Where(x => x.Zamestnanec.Uzivatel.Oid == Uzivatel.OidPrihlasenehoUzivatele)
                         .Select(x => new
                         {
                             Zamestnanec = x.Zamestnanec.ThisString,
                             Datum = x.Datum,
                             Hodin = x.Hodin,
                             Zakazka = x.Zakazka.ThisString,
                             Typ = x.Zakazka.Typ
                         }).ToList();

                    Zdroje.Add("MeVykazyPraci", Plany);
                }


                if (jmena == "ProdejeTop10Firem")
                {
                    // The window here is one year back from today, not month-aligned, and
                    // companies without an Ico are dropped. Rows are grouped by company Oid and
                    // ordered by total Castka before the top ten are taken.
                    var ids = DataSpace.Query<DS_PohybProduktu>()
                                   .Where(x => (x.DruhPohybu.Kod == "50" || x.DruhPohybu.Kod == "51") && !string.IsNullOrEmpty(x.Pobocka.Firma.Ico) && x.Datum.Datum >= DateTime.Today.AddYears(-1))
                                   .GroupBy(x => x.Pobocka.Firma.Oid)
                                   .OrderByDescending(g => g.Sum(y => y.Castka));

                    // CastkaSkladova here holds the sum of Castka, the same figure used for
                    // ordering, not the CastkaSklad column.
                    var Prodeje = ids.Select(g => new { Ico = g.Max(y => y.Pobocka.Firma.Ico), Firma = g.Max(y => y.Pobocka.Firma.Nazev), CastkaSkladova = g.Sum(y => y.Castka) }).Take(10).ToList();

                    Zdroje.Add("ProdejeTop10Firem", Prodeje);
                }
                if (jmena == "ProdejeZaOZ")
                {
                    // Sales over the last year from today, grouped by sales representative Oid and
                    // ordered by the CastkaSklad total.
                    var ids = DataSpace.Query<DS_PohybProduktu>()
                                   .Where(x => (x.DruhPohybu.Kod == "50" || x.DruhPohybu.Kod == "51") && x.Datum.Datum >= DateTime.Today.AddYears(-1))
                                   .GroupBy(x => x.ObchodniZastupce.Oid)
                                   .OrderByDescending(g => g.Sum(y => y.CastkaSklad));

                    // Ten representatives with the highest CastkaSklad totals. The name comes from
                    // Max over the group, which is the one name shared by the group's rows.
                    var Prodeje = ids.Select(g => new { OZ = g.Max(y => y.ObchodniZastupce.Nazev), CastkaSkladova = g.Sum(y => y.CastkaSklad) }).Take(10).ToList();

                    Zdroje.Add("ProdejeZaOZ", Prodeje);
                }

                if (jmena == "ProdejeTop10Produktu")
                {
                    // Products ranked by total Castka over the last year from today. The Firma
                    // column of the result holds the product name.
                    var ids = DataSpace.Query<DS_PohybProduktu>()
                                   .Where(x => (x.DruhPohybu.Kod == "50" || x.DruhPohybu.Kod == "51") && x.Datum.Datum >= DateTime.Today.AddYears(-1))
                                   .GroupBy(x => x.Polozka.Oid)
                                   .OrderByDescending(g => g.Sum(y => y.Castka));
                    var Prodeje = ids.Select(g => new { Firma = g.Max(y => y.Polozka.Nazev), CastkaSkladova = g.Sum(y => y.Castka) }).Take(10).ToList();
                    Zdroje.Add("ProdejeTop10Produktu", Prodeje);
                }
                if (jmena == "Prodeje")
                {
                    var Prodeje = DataSpace.Query<DS_PohybProduktu>()
                        .Where(x => (x.DruhPohybu.Kod == "50" || x.DruhPohybu.Kod == "51") && x.Datum.Datum >= preddvemiroky && x.Datum.Datum < prvnihotentomesic)
                        .GroupBy(x => new { typ = x.Polozka.Typ1.Nazev, datum = x.Datum.Datum, odberatel = x.Pobocka.Firma.Nazev })
                        .Select(g => new { Typ = g.Key.typ, Datum = g.Key.datum, Firma = g.Key.odberatel, Castka = g.Sum(y => y.Castka), Mnozstvi = g.Sum(y => y.Mnozstvi), Marze = g.Sum(y => y.MarzeCastka), CastkaSkladova = g.Sum(y => y.CastkaSklad) }).ToList();

                    Zdroje.Add("Prodeje", Prodeje);
                }
                // Sales over the two-year window are split in two. Rows dated on or after
                // predrokem count as this year, and earlier rows count as the previous year.
                if (jmena == "Prodeje porovnání 2 roků")
                {
                    // Grouping by the boolean gives at most two groups. Aggregate starts from
                    // zeros and copies each group's sums into the this-year or previous-year pair,
                    // so a year with no sales stays at zero rather than failing. The this-year
                    // half spans twelve months ending before the current month.
                    var Prodeje = DataSpace.Query<DS_PohybProduktu>()
                                  .Where(x => (x.DruhPohybu.Kod == "50" || x.DruhPohybu.Kod == "51") && x.Datum.Datum >= preddvemiroky && x.Datum.Datum < prvnihotentomesic)
                                  .GroupBy(x => new { tentorok = predrokem <= x.Datum.Datum ? true : false })
                                  .Select(g => new { tentorok = g.Key.tentorok, castka = g.Sum(y => y.Castka), marze = g.Sum(y => y.MarzeCastka) })
                                  .ToList().Aggregate(new { CastkaTentoRok = 0m, MarzeTentoRok = 0m, CastkaMinRok = 0m, MarzeMinRok = 0m }, (x, y) =>
                                                                                                                                           new
                                                                                                                                           {
                                                                                                                                               CastkaTentoRok = y.tentorok ? y.castka : x.CastkaTentoRok,
                                                                                                                                               MarzeTentoRok = y.tentorok ? y.marze : x.MarzeTentoRok,
                                                                                                                                               CastkaMinRok = y.tentorok ? x.CastkaMinRok : y.castka,
                                                                                                                                               MarzeMinRok = y.tentorok ? x.MarzeMinRok : y.marze,
                                                                                                                                           });

                    // The single aggregated record is wrapped in a one-element array so the stored
                    // value is a sequence like the other data sets.
                    Zdroje.Add("Prodeje porovnání 2 roků", new[] { Prodeje });
                }
                if (jmena == "Saldo")
                {
                    // Open ledger items with an unpaid remainder. Kinds ordered below
                    // Závazek_z_fakturace in the enum are treated as receivables with Koeficient
                    // 1, and the rest as payables with Koeficient -1, so sign-weighted sums net
                    // them out. TypSplaceni compares the due date with today.
                    var Saldo = DataSpace.Query<PolozkaSaldokonta>()
                                .Where(x => x.CastkaZbyvaUhradit > 0)
                                .Select(x => new
                                {
                                    PohledavkaZavazek = x.Druh < DruhPolozkySaldaEnum.Závazek_z_fakturace ? "Pohledávka" : "Závazek",
                                    Druh = x.Druh,
                                    Koeficient = x.Druh < DruhPolozkySaldaEnum.Závazek_z_fakturace ? 1 : -1,
                                    Polozka = x.Polozka,
                                    Mena = x.Mena.Kod,
                                    Kurz = x.KurzMeny,
                                    Datum = x.DatumSplatnosti,
                                    Odberatel = x.Subjekt.ThisString,
                                    Castka = x.CastkaZbyvaUhradit,
                                    DnySplatnosti = x.DnySplatnosti,
                                    DnyDoUhrady = x.DnyDoUhrady,
                                    DatumSplatnosti = x.DatumSplatnosti,
                                    TypSplaceni = x.DatumSplatnosti < dnes ? "Po splatnosti" : "Před splatnosti"
                                }).ToList();

                    Zdroje.Add("Saldo", Saldo);
                }
                if (jmena == "Cashflow")
                {
                    // Up to the 20th of the month, minule is the previous month, and after it
                    // minule is the current month. On the 10th the VAT month is last month, with
                    // splatnost on the 20th of this month. On the 25th the VAT month is this
                    // month, with splatnost on the 20th of next month.
                    var minule = DateTime.Today.Day <= 20 ? DateTime.Today.AddMonths(-1) : DateTime.Today;
                    var splatnost = new DateTime(minule.AddMonths(1).Year, minule.AddMonths(1).Month, 20);
                    // Unpaid items whose refined due date lies between six months back and two
                    // months ahead. Amounts owed by us are negated so Castka is a signed net flow.
                    // A due date already past is moved to today so overdue items land on the
                    // current day.
                    var saldo = DataSpace.Query<PolozkaSaldokonta>()
                              .Where(x => !x.JeUhrazena && x.DatumSplatnostiZpresneny > DateTime.Today.AddMonths(-6) && x.DatumSplatnostiZpresneny < DateTime.Today.AddMonths(2))
                              .Select(x => new
                              {
                                  Oid = x.Oid,
                                  DataInfoOid = x.DataInfo.Oid,
                                  PohledavkaZavazek = x.JePohledavka ? "Pohledávka" : "Závazek",
                                  Druh = x.Druh,
                                  Polozka = x.Polozka,
                                  Datum = x.DatumSplatnosti,
                                  Odberatel = x.Subjekt.ThisString,
                                  MyDluzime = x.MyDluzimeNarMena * -1,
                                  OniDluzi = x.OniDluziNarMena,
                                  Castka = (x.MyDluzimeNarMena * -1) + x.OniDluziNarMena,
                                  DnySplatnosti = x.DnySplatnosti,
                                  DnyDoUhrady = x.DnyDoUhrady,
                                  DatumSplatnosti = x.DatumSplatnosti > DateTime.Today ? x.DatumSplatnosti : DateTime.Today,
                                  TypSplaceni = x.DatumSplatnosti < dnes ? "Po splatnosti" : "Před splatnosti"
                              }).ToList();

                    // VAT lines for the month chosen above, turned into one payable per line due
                    // on splatnost, with Castka as the deduction minus the liability. The cast to
                    // int? and the constant values make this projection the same anonymous type as
                    // saldo, which Union requires.
                    var mzdy = DataSpace.Query<RadekDPH>()
                               .Where(x => x.MesicDPH.Mesic == minule.Month && x.MesicDPH.Rok == minule.Year)
                               .Select(x => new
                               {
                                   Oid = x.Oid,
                                   DataInfoOid = x.DataInfo.Oid,
                                   PohledavkaZavazek = "Závazek",
                                   Druh = DruhPolozkySaldaEnum.Jiný_závazek,
                                   Polozka = "DPH",
                                   Datum = DateTime.Today,
                                   Odberatel = "ČR",
                                   MyDluzime = x.DanPovinnostKC,
                                   OniDluzi = x.DanOdpocetKC,
                                   Castka = x.DanOdpocetKC - x.DanPovinnostKC,
                                   DnySplatnosti = 30,
                                   DnyDoUhrady = (int?)30,
                                   DatumSplatnosti = splatnost,
                                   TypSplaceni = "Před splatnosti"
                               }).ToList();

                    // Payroll liabilities due in the previous calendar month are carried forward
                    // one month. If that date is already past they are carried forward two months,
                    // so they show as upcoming payments with a negated amount.
                    var soc = DataSpace.Query<PolozkaSaldokonta>()
                              .Where(x => x.DatumSplatnosti >= prvnihotentomesic.AddMonths(-1) && x.DatumSplatnosti < prvnihotentomesic && x.Druh == DruhPolozkySaldaEnum.Závazek_z_mezd)
                              .Select(x => new
                              {
                                  Oid = x.Oid,
                                  DataInfoOid = x.DataInfo.Oid,
                                  PohledavkaZavazek = "Závazek",
                                  Druh = x.Druh,
                                  Polozka = x.Polozka,
                                  Datum = x.DatumSplatnosti.AddMonths(1) < DateTime.Today ? x.DatumSplatnosti.AddMonths(2) : x.DatumSplatnosti.AddMonths(1),
                                  Odberatel = x.Subjekt.ThisString,
                                  MyDluzime = x.CastkaKUhradeNarMena * -1,
                                  OniDluzi = x.OniDluziNarMena,
                                  Castka = x.CastkaKUhradeNarMena * -1,
                                  DnySplatnosti = x.DnySplatnosti,
                                  DnyDoUhrady = x.DnyDoUhrady,
                                  DatumSplatnosti = x.DatumSplatnosti.AddMonths(1) < DateTime.Today ? x.DatumSplatnosti.AddMonths(2) : x.DatumSplatnosti.AddMonths(1),
                                  TypSplaceni = "Před splatnosti"
                              }).ToList();

                    // All three projections share one anonymous type. Union also drops rows equal
                    // in every property, and the combined sequence is deferred until the cache
                    // entry is enumerated.
                    var vTo = saldo.Union(mzdy).Union(soc);
                    Zdroje.Add("Cashflow", vTo);
                }
                if (jmena == "Top10Dluzniku")
                {
                    // Ledger items with a nonzero MajiZaplatit, grouped by subject, kind and
                    // whether the due date is past. No limit of ten is applied here, so every
                    // group is returned.
                    var DluzniciCineni = DataSpace.Query<PolozkaSaldokonta>()
                                             .Where(x => x.MajiZaplatit != 0).GroupBy(x => new { subjekt = x.Subjekt.Oid, druh = x.Druh, jePoSplatnosti = x.DatumSplatnosti < DateTime.Today })
                                             .Select(g => new { Druh = g.Key.druh, Odberatel = g.Max(x => x.Subjekt.ThisString), Castka = g.Sum(x => x.MajiZaplatitNarMena), JePoSplatnosti = g.Key.jePoSplatnosti }).ToArray();


                    Zdroje.Add("Top10Dluzniku", DluzniciCineni.ToList());
                }
                if (jmena == "Firmy")
                {
                    // Companies with sales in either of the two stored yearly totals. The constant
                    // Vse column gives every row the same value, for use as a single overall
                    // group.
                    var qFirmy = DataSpace.Query<Firma>().Where(x => x.ProdejeZaPosledniRok > 0 || x.ProdejeZaPredposledniRok > 0);
                    var Firmy = qFirmy.Select(x => new { Vse = "Prodeje", Firma = x.Nazev, x.Ico, Prodeje = x.ProdejeZaPosledniRok, ProdejePred = x.ProdejeZaPredposledniRok }).ToList();
                    Zdroje.Add("Firmy", Firmy);
                }
                if (jmena == "Úkoly")
                {
                    // Unfinished tasks in which the logged-in user appears among Uzivatele, due
                    // later than one month ago, ordered by due date.
                    var Ukoly = DataSpace.Query<Ukol>().Where(x => x.Uzivatele.Any(y => y.Uzivatel.Oid == Uzivatel.OidPrihlasenehoUzivatele) && x.Splneno == null && x.DatumDo > DateTime.Today.AddMonths(-1)).OrderBy(x => x.DatumDo).Select(x => new { DataInfoOid = x.DataInfo.Oid, x.Oid, x.Nazev, Termin = x.DatumDo, ProcentoPlneni = x.Prubeh }).ToList();
                    Zdroje.Add("Úkoly", Ukoly);

                }
                if (jmena == "Všechny úkoly")
                {
                    // One row per task solver, so a task with several solvers appears once for
                    // each. Private tasks are excluded. A task is kept if it is due today or
                    // later, or if it is not finished.
                    var  list = DataSpace.Query<ResitelUkolu>()
                        .Where(x => x.Ukol.Bezpecnost != Aktivita.PravaKAktiviteEnum.Soukromá && (x.Ukol.DatumDo >= DateTime.Today || x.Ukol.Splneno == null))
                    .Select(x => new {
                        DataInfoOid = x.Ukol.DataInfo.Oid,
                        x.Ukol.Oid,
                        x.Ukol.Nazev,
                        Termin = x.Ukol.DatumDo,
                        ProcentoPlneni = x.Ukol.Prubeh,
                        Zadavatel = x.Ukol.Uzivatel.ThisString,
                        Resitel = x.Resitel.ThisString,
                        Kategorie = x.Ukol.Kategorie.Nazev,
                        Barva = x.Ukol.Kategorie.Barva,
                        x.Ukol.Priorita,
                    }).ToList();
                    Zdroje.Add("Všechny úkoly", list);

                }
                if (jmena == "Mi zadané úkoly")
                {
                    // Unfinished tasks where the logged-in user is one of the solvers. No ToList
                    // is called, so the stored value is a query that runs each time it is
                    // enumerated.
                    var Ukoly = DataSpace.Query<Ukol>().Where(x => x.Resitele.Count(y => y.Resitel.Oid == Uzivatel.OidPrihlasenehoUzivatele) > 0 && x.Splneno == null).Select(x => new { x.Nazev, Zadavatel = x.Uzivatel.Name, Termin = x.DatumDo, ProcentoPlneni = x.Prubeh });
                    Zdroje.Add("Mi zadané úkoly", Ukoly);
                }

                if (jmena == "Udalosti")
                {
                    // Meetings and events of the logged-in user starting from today up to a month
                    // ahead. They are matched by comparing the stored type name with the class
                    // names of Schuzka and Udalost.
                    Zdroje.Add("Udalosti", DataSpace.Query<Aktivita>().Where(x => (x.GUID.DataInfo.XPObjectType.TypeName == typeof(Schuzka).Name || x.GUID.DataInfo.XPObjectType.TypeName == typeof(Udalost).Name) && x.Uzivatel.Oid == Uzivatel.OidPrihlasenehoUzivatele && x.DatumOd >= dnes && x.DatumOd < zamesic).ToList());
                }
                if (jmena == "Emaily")
                {
                    // Unread email messages of the logged-in user, loaded as full objects.
                    Zdroje.Add("Emaily", DataSpace.Query<EmailovaZprava>().Where(x => x.Uzivatel.Oid == Uzivatel.OidPrihlasenehoUzivatele && !x.Precteno).ToList());
                }
                if (jmena == "Narozeniny")
                {
                    var dnesden = dnes.DayOfYear;
                    var zatydenden = zatydenrok.DayOfYear;
                    // If today plus seven days falls in the next year, its day of year is smaller
                    // than today's. For example, day 360 and day 2 give prelomRoku true, and the
                    // filter becomes day 360 or later, or day 2 or earlier, instead of a single
                    // range.
                    var prelomRoku = zatydenden < dnesden;

                    Zdroje.Add("Narozeniny", DataSpace.Query<Osoba>().Where(x => x.DatumNarozeni != null && ((x.DatumNarozeni.Value.DayOfYear >= dnesden && x.DatumNarozeni.Value.DayOfYear <= zatydenden) || (prelomRoku && (x.DatumNarozeni.Value.DayOfYear >= dnesden || x.DatumNarozeni.Value.DayOfYear <= zatydenden)))).Select(x => new { Datum = x.DatumNarozeni, Osoba = x.ThisString, Firma = x.Firma.ThisString }));
                }
                if (jmena == "Firmy2")
                {
                    // Same filter as Firmy but stores the full Firma objects instead of a
                    // projection.
                    var qFirmy = DataSpace.Query<Firma>().Where(x => x.ProdejeZaPosledniRok > 0 || x.ProdejeZaPredposledniRok > 0);
                    var Firmy = qFirmy.ToList();
                    Zdroje.Add("Firmy2", Firmy);
                }
                if (jmena == "Aktivity")
                {
                    // Users of non-private activities, left as a query. It is enumerated only when
                    // the in-memory join below runs.
                    var Uzivatele = DataSpace.Query<UzivatelAktivity>().Where(x => x.Aktivita.Bezpecnost != Aktivita.PravaKAktiviteEnum.Soukromá).Select(x => new { Aktivita = x.Aktivita.Oid, Uzivatel = x.Uzivatel.ThisString });
                    var Vazby = DataSpace.Query<VazbaAktivityNaGUID>().Select(x => new { Aktivita = x.Aktivita.Oid, Objekt = x.Objekt.KratkyPopis, Typ = x.Objekt.DataInfo.Name }).ToList();

                    // The activities are loaded into memory, then left-joined to users and to
                    // linked objects. The result has one row per activity, user and link
                    // combination, with null where an activity has no user or no link. The result
                    // stays deferred.
                    var slouceno = DataSpace.Query<Aktivita>().Where(x => x.Bezpecnost != Aktivita.PravaKAktiviteEnum.Soukromá).Select(x => new { Aktivita = x.Oid, Zacatel = x.DatumOd, Konec = x.DatumDo, x.Nazev, Kategorie = x.Kategorie.Nazev, Typ = x.GUID.DataInfo.Name }).ToList()
                                         .GroupJoin(Uzivatele, a => a.Aktivita, u => u.Aktivita, (a, au) => new { a, au })
                                         .SelectMany(x => x.au.DefaultIfEmpty(), (a, u) => new { Aktivita = a.a, Uzivatel = u == null ? null : u.Uzivatel })
                                         .GroupJoin(Vazby, a => a.Aktivita.Aktivita, v => v.Aktivita, (a, av) => new { a, av })
                                         .SelectMany(x => x.av.DefaultIfEmpty(), (a, x) => new { a.a.Aktivita, a.a.Uzivatel, Objekt = new { Objekt = x == null ? null : x.Objekt, Typ = x == null ? null : x.Typ } });

                    Zdroje.Add("Aktivity", slouceno);
                }
                if (jmena == "Bližící se události")
                {
                    var datumDo = DateTime.Today.AddMonths(1);
                    // Data-info keys of the three activity types shown in this list; only
                    // activities whose DataInfo.Oid is one of them pass the filter below.
                    var kliceaktivitkZobrazeni = new List<int>(new[] { SupervisorKlasikCore.DejKlicDataInfa(typeof(Udalost)), SupervisorKlasikCore.DejKlicDataInfa(typeof(Schuzka)), SupervisorKlasikCore.DejKlicDataInfa(typeof(TelefonniHovor)) });
                    // The ten earliest upcoming events, meetings and calls of the logged-in user
                    // within a month from today.
                    var Udalosti = DataSpace.Query<UzivatelAktivity>()
                                   .Where(x => x.Aktivita != null && x.Aktivita.DatumOd >= DateTime.Today && x.Aktivita.DatumOd < datumDo && kliceaktivitkZobrazeni.Contains(x.Aktivita.DataInfo.Oid) && x.Uzivatel.Oid == Uzivatel.OidPrihlasenehoUzivatele)
                                   .Select(x => new { DataInfoOid = x.Aktivita.DataInfo.Oid, x.Aktivita.Oid, Uzivatel = x.Uzivatel.ThisString, Datum = x.Aktivita.DatumOd, Nazev = x.Aktivita.Nazev, Kategorie = x.Aktivita.Kategorie.Nazev, Priorita = x.Aktivita.Priorita })
                                   .OrderBy(x => x.Datum).Take(10).ToList();

                    var dnesDen = DateTime.Today.DayOfYear;
                    var doDen = datumDo.DayOfYear;
                    // The window crosses the year end when a month ahead lands in the next year.
                    // In that case birthdays match on either side of it, as in the Narozeniny
                    // block, with an exclusive upper day.
                    var prelomRokuDo = datumDo.Year != DateTime.Today.Year;
                    // The empty Uzivatel and Kategorie values and the fixed Priorita give this
                    // projection the same shape as Udalosti, so the two lists can be combined.
                    var narozeninyOsoba = DataSpace.Query<Osoba>().Where(x => x.DatumNarozeni != null && ((x.DatumNarozeni.Value.DayOfYear >= dnesDen && x.DatumNarozeni.Value.DayOfYear < doDen) || (prelomRokuDo && (x.DatumNarozeni.Value.DayOfYear >= dnesDen || x.DatumNarozeni.Value.DayOfYear < doDen))))
                                                                  .Select(x => new { DataInfoOid = x.DataInfo.Oid, x.Oid, Uzivatel = "", Datum = x.DatumNarozeni.Value, Nazev = x.ThisString, Kategorie = "", Priorita = Aktivita.PrioritaEnum.Normální }).OrderBy(x => x.Datum.DayOfYear).Take(10).ToList();
                    // Each birthday is moved to the current year, with the day clamped to the
                    // month length so that 29 February becomes 28 February in a non-leap year. The
                    // age is total days since birth divided by 365, and Convert.ToInt16 rounds it
                    // to the nearest whole number.
                    narozeninyOsoba = narozeninyOsoba.Select(x => new { x.DataInfoOid, x.Oid, x.Uzivatel, Datum = new DateTime(DateTime.Today.Year, x.Datum.Month, Math.Min(x.Datum.Day, DateTime.DaysInMonth(DateTime.Today.Year, x.Datum.Month))), Nazev = $"Narozeniny {x.Nazev} - {Convert.ToInt16((DateTime.Today - x.Datum).TotalDays / 365)} let", Kategorie = "", Priorita = Aktivita.PrioritaEnum.Normální }).ToList();

                    var dohromady = Udalosti.Union(narozeninyOsoba);


                    // Maps a data-info key to an icon. The four calls fill it for the three
                    // activity types and for Osoba, which covers every kind of row in dohromady.
                    var omg = new Dictionary<int, Image>();

                    DejObrazek(typeof(Udalost), omg);
                    DejObrazek(typeof(Schuzka), omg);
                    DejObrazek(typeof(TelefonniHovor), omg);

                    DejObrazek(typeof(Osoba), omg);


                    // Each row carries the icon looked up by its DataInfoOid, so a row whose key
                    // was not registered above would make the dictionary lookup throw.
                    var nactenyUdalosti = dohromady.Select(x => new { x.Oid, x.DataInfoOid, Data = x, Image = omg[x.DataInfoOid] }).ToList();


                    Zdroje.Add("Bližící se události", nactenyUdalosti);
                }
                if (jmena == "Prace")
                {
                    // Every work record with its contract, company, worker, prices and the planned
                    // hours of the linked request, read through a cast to PozadavekNaPraci. The
                    // query is deferred and has no filter.
                    var prace = DataSpace.Query<PohybPrace>()
                        .Select(x => new
                        {
                            Zakazka = x.Zakazka.Nazev,
                            Firma = x.Zakazka.Odberatel.ThisString,
                            Prace = x.Prace.ThisString,
                            Pracovnik = x.Zamestnanec.ThisString,
                            Datum = x.Datum,
                            CenaVynos = x.CenaVynos,
                            CenaNaklad = x.CenaNaklad,
                            Doba = x.Hodin,
                            Plan = ((PozadavekNaPraci)x.Pozadavek).Hodin,
                            TypZakazky = x.Zakazka.Typ.ThisString,
                            Poznamka = x.Poznamka
                        });
                    Zdroje.Add("Prace", prace);
                }
                #endregion
            }
            catch (Exception ex)
            {
                // The exception is logged at Vysoká severity and swallowed. DataSpace stays as it
                // is, and a block that stored its result before the failure keeps it in the cache.
                SupervisorCore.LogException(ex, LogSeverityEnum.Vysoká);
            }

            // The second lookup returns what the block just stored. It returns null when no block
            // matched the name, or when the query threw before its Add.
            if (Zdroje.TryGetValue(jmena, out zdroj))
            {
                return zdroj;
            }
            else
            {
                return null;
            }
        }
    }
}
