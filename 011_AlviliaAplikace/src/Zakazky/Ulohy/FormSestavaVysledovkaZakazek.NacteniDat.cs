/*
 * Builds the rows for a profit-and-loss report broken down by order and account, reading entries
 * on result accounts from DejQueryVysledovka and filtering them by the year and month picked in
 * two lookups. The selected variant chooses one of three queries: the chosen year alone, the
 * chosen year plus all earlier years kept in separate columns, or a running total over all years
 * with one account code left out. Each query groups entries by order and account and sums debit
 * (MD) and credit (DAL) turnover for the chosen month and for a wider period. A second projection
 * then turns those sums into cost, revenue and profit columns for the month, the period and the
 * opening part before the month. The two multi-year variants first list the orders active in the
 * chosen year and then keep only rows for those orders.
 */
using Torravio.Framework.Application;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using Alvilia.Aplikace.Forms;
using System;
using System.Collections;
using System.Data;
using System.Linq;
using System.Linq.Expressions;

namespace Alvilia.Aplikace.Zakazky.Ulohy
{
    public partial class FormSestavaVysledovkaZakazek : FormSestavaTyp2<UcetniZapis>
    {
        /// <summary>
        /// Returns null when ZvolenaVarianta matches none of the three case labels, because Data is
        /// only assigned inside the switch. The rows are anonymous types, so their property names
        /// are their only schema. The three variants share most names but not all: only the
        /// "Zakázky letos" variant carries the Drive columns.
        /// </summary>
        public override IList DejData()
        {
            // The year falls back from the lookup's selected year to UcetniRok.AktualniRok and
            // finally to 0. Because of the as-cast, a lookup holding something other than a
            // UcetniRok also takes the fallback. With 0 the year filters below compare entry years
            // against Oid 0.
            var rokOid = (((AXDataComponent)lookUpUcetniRok).Data as UcetniRok)?.Oid ?? UcetniRok.AktualniRok?.Oid ?? 0;
            // Start date of the same chosen year, with the same fallback chain ending in today's
            // date; the multi-year variants treat every year whose DatumOd is earlier than this as
            // an earlier year. When the lookup is empty, both this value and rokOid come from
            // AktualniRok, so the two stay consistent.
            var kalendarniRokOd = (((AXDataComponent)lookUpUcetniRok).Data as UcetniRok)?.DatumOd ?? UcetniRok.AktualniRok?.DatumOd ?? DateTime.Today;
            // Last month included, taken from the month lookup's Cislo or else the current
            // calendar month. Months 1 through mesicDo form the cumulative period, and mesicDo
            // alone feeds the month columns: with month 3 picked, months 1–3 feed the period sums
            // and only month 3 the month sums.
            var mesicDo = (((AXDataComponent)lookUpUcetniMesic).Data as UcetniMesic)?.Cislo ?? DateTime.Now.Month;

            // Stays null unless one of the cases below assigns it, and is returned as is.
            IList Data = null;

            // The case labels are exact, accented strings compared ordinally, so a variant name
            // differing in any character, letter case or diacritic falls through and yields null.
            switch (ZvolenaVarianta)
            {
                // Single-year variant: only entries of the chosen year are read, so every period
                // column covers months 1..mesicDo of that year and nothing earlier.
                case "Zakázky":

                    // Keeps entries on result accounts in the chosen year with month number from 1
                    // up to mesicDo, so months numbered below 1 are left out. Grouping by order
                    // Oid and account Oid gives one row per order-account pair that has at least
                    // one such entry.
                    var query = from zapis in DejQueryVysledovka()
                                where
                                zapis.UcetniMesic.UcetniRok.Oid == rokOid
                                &&
                                zapis.UcetniMesic.Cislo >= 1
                                &&
                                zapis.UcetniMesic.Cislo <= mesicDo
                                &&
                                zapis.Ucet.JeVysledkovy
                                group zapis by new { ZakazkaOid = zapis.Zakazka.Oid, UcetOid = zapis.Ucet.Oid } into g
                                select new
                                {
                                    // Inside a group every entry shares the same order and
                                    // account, so the Max calls only carry that shared code, name,
                                    // group and type into the row. Month sums add an entry's
                                    // amount only when its month equals mesicDo and 0 otherwise,
                                    // while period sums add every entry passing the filter.
                                    ZakazkaOid = g.Key.ZakazkaOid,
                                    ZakazkaKod = g.Max(x => x.Zakazka.Kod),
                                    ZakazkaNazev = g.Max(x => x.Zakazka.Nazev),
                                    UcetOid = g.Key.UcetOid,
                                    UcetKod = g.Max(x => x.Ucet.Kod),
                                    UcetNazev = g.Max(x => x.Ucet.Nazev),
                                    SUKod = g.Max(x => x.Ucet.KodSU),
                                    SkupinaKod = g.Max(x => x.Ucet.Skupina.Kod),
                                    SkupinaNazev = g.Max(x => x.Ucet.Skupina.Nazev),
                                    UcetTyp = g.Max(x => x.Ucet.Typ),
                                    UcetTypVysledku = g.Max(x => x.Ucet.typVysledkovehoUctu),
                                    ObratMDMesic = g.Sum(x => x.UcetniMesic.Cislo == mesicDo ? x.CastkaMD : 0),
                                    ObratDalMesic = g.Sum(x => x.UcetniMesic.Cislo == mesicDo ? x.CastkaDAL : 0),
                                    DalMinuMDMesic = g.Sum(x => x.UcetniMesic.Cislo == mesicDo ? x.CastkaDAL - x.CastkaMD : 0),
                                    ObratMDObdobi = g.Sum(x => x.CastkaMD),
                                    ObratDalObdobi = g.Sum(x => x.CastkaDAL),
                                    DalMinusMDObdobi = g.Sum(x => x.CastkaDAL - x.CastkaMD),

                                };
                    // Derives the report columns from the sums. Cost columns (external or internal
                    // cost accounts) are MD minus DAL, revenue columns are DAL minus MD, and other
                    // account types get 0 in both, while profit is DAL minus MD for every account.
                    // Pocatek columns are period minus month, i.e. months 1..mesicDo-1. Example:
                    // MD of 100, 50 and 20 in months 1–3 on a cost account with no DAL and mesicDo
                    // 3 gives NakladMesic 20, NakladObdobi 170, NakladPocatek 150 and ZiskPocatek
                    // -150. This projection is applied to the query before ToList, unlike the
                    // other variants.
                    Data = query.Select(radek => new
                    {
                        ZakazkaOid = radek.ZakazkaOid,
                        ZakazkaKod = radek.ZakazkaKod,
                        ZakazkaNazev = radek.ZakazkaNazev,
                        UcetOid = radek.UcetOid,
                        UcetKod = radek.UcetKod,
                        UcetNazev = radek.UcetNazev,
                        SUKod = radek.SUKod,
                        SkupinaKod = radek.SkupinaKod,
                        SkupinaNazev = radek.SkupinaNazev,
                        UcetTyp = radek.UcetTyp,
                        UcetTypVysledku = radek.UcetTypVysledku,
                        ObratMDMesic = radek.ObratMDMesic,
                        ObratDalMesic = radek.ObratDalMesic,
                        NakladMesic = (radek.UcetTypVysledku == TypVysledkovehoUctuEnum.Externí_náklad || radek.UcetTypVysledku == TypVysledkovehoUctuEnum.Vnitropodnikový_náklad) ? radek.ObratMDMesic - radek.ObratDalMesic : 0m,
                        VynosMesic = (radek.UcetTypVysledku == TypVysledkovehoUctuEnum.Externí_výnos || radek.UcetTypVysledku == TypVysledkovehoUctuEnum.Vnitropodnikový_výnos) ? radek.ObratDalMesic - radek.ObratMDMesic : 0m,
                        ZiskMesic = radek.ObratDalMesic - radek.ObratMDMesic,
                        ObratMDObdobi = radek.ObratMDObdobi,
                        ObratDalObdobi = radek.ObratDalObdobi,
                        NakladObdobi = (radek.UcetTypVysledku == TypVysledkovehoUctuEnum.Externí_náklad || radek.UcetTypVysledku == TypVysledkovehoUctuEnum.Vnitropodnikový_náklad) ? radek.ObratMDObdobi - radek.ObratDalObdobi : 0m,
                        VynosObdobi = (radek.UcetTypVysledku == TypVysledkovehoUctuEnum.Externí_výnos || radek.UcetTypVysledku == TypVysledkovehoUctuEnum.Vnitropodnikový_výnos) ? radek.ObratDalObdobi - radek.ObratMDObdobi : 0m,
                        ZiskObdobi = radek.ObratDalObdobi - radek.ObratMDObdobi,
                        ObratMDPocatek = radek.ObratMDObdobi - radek.ObratMDMesic,
                        ObratDalPocatek = radek.ObratDalObdobi - radek.ObratDalMesic,
                        NakladPocatek = (radek.UcetTypVysledku == TypVysledkovehoUctuEnum.Externí_náklad || radek.UcetTypVysledku == TypVysledkovehoUctuEnum.Vnitropodnikový_náklad) ? (radek.ObratMDObdobi - radek.ObratMDMesic) - (radek.ObratDalObdobi - radek.ObratDalMesic) : 0m,
                        VynosPocateki = (radek.UcetTypVysledku == TypVysledkovehoUctuEnum.Externí_výnos || radek.UcetTypVysledku == TypVysledkovehoUctuEnum.Vnitropodnikový_výnos) ? - (radek.ObratMDObdobi - radek.ObratMDMesic) + (radek.ObratDalObdobi - radek.ObratDalMesic) : 0m,
                        ZiskPocatek = (radek.ObratDalObdobi - radek.ObratDalMesic) - (radek.ObratMDObdobi - radek.ObratMDMesic)
                    }).ToList();
                    break;
                // Runs two queries against DejQueryVysledovka: one for the set of orders active in
                // the chosen year, and one for the grouped sums that also reach into earlier
                // years. The two are joined in memory afterwards.
                case "Zakázky letos":
                        // Distinct order Oids with result entries in the chosen year and months
                        // 1..mesicDo, using the same filter as the single-year variant. It is
                        // materialized with ToList so the in-memory filter after query1 can scan
                        // it.
                        var zakazky1 = (from zapis in DejQueryVysledovka()
                                 where
                                 zapis.UcetniMesic.UcetniRok.Oid == rokOid &&
                                 zapis.UcetniMesic.Cislo >= 1 &&
                                 zapis.UcetniMesic.Cislo <= mesicDo &&
                                 zapis.Ucet.JeVysledkovy
                                 group zapis by new { zapis.Zakazka.Oid} into g1
                                 select new { zakazkaOid = g1.Key.Oid}
                                 ).ToList();

                        // Entries are taken if they belong to a year starting before
                        // kalendarniRokOd and are tied to an order, or if they fall in the chosen
                        // year within months 1..mesicDo; both branches require a result account.
                        // Earlier years are taken whole, every month, with no mesicDo limit.
                        // Entries of years starting after the chosen one fail both branches and
                        // are excluded.
                        var query1 = from zapis in DejQueryVysledovka()
                                    where
                                     (
                                     (zapis.UcetniMesic.UcetniRok.DatumOd < kalendarniRokOd && zapis.Zakazka != null)
                                     ||
                                     (
                                       zapis.UcetniMesic.UcetniRok.Oid == rokOid &&
                                       zapis.UcetniMesic.Cislo >= 1 &&
                                       zapis.UcetniMesic.Cislo <= mesicDo
                                    )
                                     )
                                     &&
                                     zapis.Ucet.JeVysledkovy
                                     group zapis by new { ZakazkaOid = zapis.Zakazka.Oid, UcetOid = zapis.Ucet.Oid } into g
                                     select new
                                     {
                                         // This year and the earlier years are summed separately.
                                         // Obdobi here is restricted to rokOid, so it matches the
                                         // single-year variant, and the Drive columns carry the
                                         // earlier years. ObratMDMesic and the other month sums
                                         // are also restricted to rokOid, so they hold only the
                                         // chosen month of this year.
                                         ZakazkaOid = g.Key.ZakazkaOid,
                                         ZakazkaKod = g.Max(x => x.Zakazka.Kod),
                                         ZakazkaNazev = g.Max(x => x.Zakazka.Nazev),
                                         UcetOid = g.Key.UcetOid,
                                         UcetKod = g.Max(x => x.Ucet.Kod),
                                         UcetNazev = g.Max(x => x.Ucet.Nazev),
                                         SUKod = g.Max(x => x.Ucet.KodSU),
                                         SkupinaKod = g.Max(x => x.Ucet.Skupina.Kod),
                                         SkupinaNazev = g.Max(x => x.Ucet.Skupina.Nazev),
                                         UcetTyp = g.Max(x => x.Ucet.Typ),
                                         UcetTypVysledku = g.Max(x => x.Ucet.typVysledkovehoUctu),
                                         ObratMDMesic = g.Sum(x => x.UcetniMesic.UcetniRok.Oid == rokOid && x.UcetniMesic.Cislo == mesicDo ? x.CastkaMD : 0),
                                         ObratDalMesic = g.Sum(x => x.UcetniMesic.UcetniRok.Oid == rokOid && x.UcetniMesic.Cislo == mesicDo ? x.CastkaDAL : 0),
                                         DalMinuMDMesic = g.Sum(x => x.UcetniMesic.UcetniRok.Oid == rokOid && x.UcetniMesic.Cislo == mesicDo ? x.CastkaDAL - x.CastkaMD : 0),
                                         ObratMDDrive = g.Sum(x => x.UcetniMesic.UcetniRok.DatumOd < kalendarniRokOd ? (x.CastkaMD) : 0),
                                         ObratDalDrive = g.Sum(x => x.UcetniMesic.UcetniRok.DatumOd < kalendarniRokOd ? (x.CastkaDAL) : 0),
                                         DalMinuMDDrive = g.Sum(x => x.UcetniMesic.UcetniRok.DatumOd < kalendarniRokOd ? (x.CastkaDAL - x.CastkaMD) : 0),
                                         ObratMDObdobi = g.Sum(x => x.UcetniMesic.UcetniRok.Oid == rokOid ? (x.CastkaMD) : 0),
                                         ObratDalObdobi = g.Sum(x => x.UcetniMesic.UcetniRok.Oid == rokOid ? (x.CastkaDAL) : 0),
                                         DalMinusMDObdobi = g.Sum(x => x.UcetniMesic.UcetniRok.Oid == rokOid ? (x.CastkaDAL - x.CastkaMD) : 0),
                                     };
                      // query1 is materialized first and then filtered in memory: a row survives
                      // only if its ZakazkaOid appears in zakazky1, with Any scanning that list
                      // for each row. The projection repeats the single-year derivations over the
                      // chosen-year sums and passes the three Drive sums through unchanged,
                      // without a cost, revenue or profit split. Example: an order with 40 DAL in
                      // a previous year and no entry this year is absent from zakazky1 and yields
                      // no row.
                      Data = query1.ToList().Where(radek => zakazky1.Any(zakazka => zakazka.zakazkaOid == radek.ZakazkaOid)).Select(radek => new
                            {
                                ZakazkaOid = radek.ZakazkaOid,
                                ZakazkaKod = radek.ZakazkaKod,
                                ZakazkaNazev = radek.ZakazkaNazev,
                                UcetOid = radek.UcetOid,
                                UcetKod = radek.UcetKod,
                                UcetNazev = radek.UcetNazev,
                                SUKod = radek.SUKod,
                                SkupinaKod = radek.SkupinaKod,
                                SkupinaNazev = radek.SkupinaNazev,
                                UcetTyp = radek.UcetTyp,
                                UcetTypVysledku = radek.UcetTypVysledku,
                                ObratMDMesic = radek.ObratMDMesic,
                                ObratDalMesic = radek.ObratDalMesic,
                                ObratMDDrive = radek.ObratMDDrive,
                                ObratDalDrive = radek.ObratDalDrive,
                                DalMinuMDDrive = radek.DalMinuMDDrive,
                                NakladMesic = (radek.UcetTypVysledku == TypVysledkovehoUctuEnum.Externí_náklad || radek.UcetTypVysledku == TypVysledkovehoUctuEnum.Vnitropodnikový_náklad) ? radek.ObratMDMesic - radek.ObratDalMesic : 0m,
                                VynosMesic = (radek.UcetTypVysledku == TypVysledkovehoUctuEnum.Externí_výnos || radek.UcetTypVysledku == TypVysledkovehoUctuEnum.Vnitropodnikový_výnos) ? radek.ObratDalMesic - radek.ObratMDMesic : 0m,
                                ZiskMesic = radek.ObratDalMesic - radek.ObratMDMesic,
                                ObratMDObdobi = radek.ObratMDObdobi,
                                ObratDalObdobi = radek.ObratDalObdobi,
                                NakladObdobi = (radek.UcetTypVysledku == TypVysledkovehoUctuEnum.Externí_náklad || radek.UcetTypVysledku == TypVysledkovehoUctuEnum.Vnitropodnikový_náklad) ? radek.ObratMDObdobi - radek.ObratDalObdobi : 0m,
                                VynosObdobi = (radek.UcetTypVysledku == TypVysledkovehoUctuEnum.Externí_výnos || radek.UcetTypVysledku == TypVysledkovehoUctuEnum.Vnitropodnikový_výnos) ? radek.ObratDalObdobi - radek.ObratMDObdobi : 0m,
                                ZiskObdobi = radek.ObratDalObdobi - radek.ObratMDObdobi,
                                ObratMDPocatek = radek.ObratMDObdobi - radek.ObratMDMesic,
                                ObratDalPocatek = radek.ObratDalObdobi - radek.ObratDalMesic,
                                NakladPocatek = (radek.UcetTypVysledku == TypVysledkovehoUctuEnum.Externí_náklad || radek.UcetTypVysledku == TypVysledkovehoUctuEnum.Vnitropodnikový_náklad) ? (radek.ObratMDObdobi - radek.ObratMDMesic) - (radek.ObratDalObdobi - radek.ObratDalMesic) : 0m,
                                VynosPocateki = (radek.UcetTypVysledku == TypVysledkovehoUctuEnum.Externí_výnos || radek.UcetTypVysledku == TypVysledkovehoUctuEnum.Vnitropodnikový_výnos) ? -(radek.ObratMDObdobi - radek.ObratMDMesic) + (radek.ObratDalObdobi - radek.ObratDalMesic) : 0m,
                                ZiskPocatek = (radek.ObratDalObdobi - radek.ObratDalMesic) - (radek.ObratMDObdobi - radek.ObratMDMesic)
                            }).ToList();
                    break;
                // "Zakázky celkem" variant: same entry selection and order list as the previous
                // variant, but the period sums span every selected year and account code 581000 is
                // left out of the rows.
                case "Zakázky celkem":

                        // Repeats the zakazky1 filter and does not exclude account 581000. An
                        // order whose chosen-year entries are all on that account still counts as
                        // active here, but query2 supplies no rows for it.
                        var zakazky2 = (from zapis in DejQueryVysledovka()
                                 where
                                 zapis.UcetniMesic.UcetniRok.Oid == rokOid &&
                                 zapis.UcetniMesic.Cislo >= 1 &&
                                 zapis.UcetniMesic.Cislo <= mesicDo &&
                                 zapis.Ucet.JeVysledkovy
                                 group zapis by new { zapis.Zakazka.Oid } into g1
                                 select new { zakazkaOid = g1.Key.Oid }
                                 ).ToList();

                        // Selection matches query1 with one more condition: entries on the account
                        // with Kod "581000" are dropped before grouping, so that account never
                        // appears in this variant's sums or rows.
                        var query2 = from zapis in DejQueryVysledovka()  // UcetniZapis typovy objekt, IQueryable
                                     where                              // vytvoří seznam objektů tohoto typu s filtrem níže
                                     (
                                     (zapis.UcetniMesic.UcetniRok.DatumOd < kalendarniRokOd && zapis.Zakazka != null)
                                     ||
                                     (
                                       zapis.UcetniMesic.UcetniRok.Oid == rokOid &&
                                       zapis.UcetniMesic.Cislo >= 1 &&
                                       zapis.UcetniMesic.Cislo <= mesicDo
                                     )
                                     )
                                     &&
                                     zapis.Ucet.JeVysledkovy
                                     &&
                                     zapis.Ucet.Kod != "581000"
                                     group zapis by new { ZakazkaOid = zapis.Zakazka.Oid, UcetOid = zapis.Ucet.Oid } into g
                                     select new // anonymní typ (veškeré v Select = anonymní typ)
                                     {
                                         // ObratMDObdobi and ObratDalObdobi are not limited to
                                         // rokOid, so they are totals over all included years.
                                         // ObratMDPocatek and the related columns below are
                                         // therefore everything before the chosen month across all
                                         // years. The month sums are restricted to rokOid, so
                                         // they hold only the chosen month of this year.
                                         ZakazkaOid = g.Key.ZakazkaOid,
                                         ZakazkaKod = g.Max(x => x.Zakazka.Kod),
                                         ZakazkaNazev = g.Max(x => x.Zakazka.Nazev),
                                         UcetOid = g.Key.UcetOid,
                                         UcetKod = g.Max(x => x.Ucet.Kod),
                                         UcetNazev = g.Max(x => x.Ucet.Nazev),
                                         SUKod = g.Max(x => x.Ucet.KodSU),
                                         SkupinaKod = g.Max(x => x.Ucet.Skupina.Kod),
                                         SkupinaNazev = g.Max(x => x.Ucet.Skupina.Nazev),
                                         UcetTyp = g.Max(x => x.Ucet.Typ),
                                         UcetTypVysledku = g.Max(x => x.Ucet.typVysledkovehoUctu),
                                         ObratMDMesic = g.Sum(x => x.UcetniMesic.UcetniRok.Oid == rokOid && x.UcetniMesic.Cislo == mesicDo ? x.CastkaMD : 0),
                                         ObratDalMesic = g.Sum(x => x.UcetniMesic.UcetniRok.Oid == rokOid && x.UcetniMesic.Cislo == mesicDo ? x.CastkaDAL : 0),
                                         DalMinuMDMesic = g.Sum(x => x.UcetniMesic.UcetniRok.Oid == rokOid && x.UcetniMesic.Cislo == mesicDo ? x.CastkaDAL - x.CastkaMD : 0),
                                         ObratMDObdobi = g.Sum(x => x.CastkaMD),
                                         ObratDalObdobi = g.Sum(x => x.CastkaDAL),
                                         DalMinusMDObdobi = g.Sum(x => x.CastkaDAL - x.CastkaMD),
                                     };
                    // Rows are kept only for orders found in zakazky2, as in the previous variant,
                    // and no Drive columns are produced. Because the Obdobi sums include earlier
                    // years, NakladObdobi, VynosObdobi and ZiskObdobi are totals over all included
                    // years through mesicDo. Example: a revenue account with DAL 300 in earlier
                    // years and 50 in month mesicDo of the chosen year gives VynosMesic 50,
                    // VynosObdobi 350 and VynosPocateki 300.
                    Data = query2.ToList().Where(radek => zakazky2.Any(zakazka => zakazka.zakazkaOid == radek.ZakazkaOid)).Select(radek => new
                    {
                        ZakazkaOid = radek.ZakazkaOid,
                        ZakazkaKod = radek.ZakazkaKod,
                        ZakazkaNazev = radek.ZakazkaNazev,
                        UcetOid = radek.UcetOid,
                        UcetKod = radek.UcetKod,
                        UcetNazev = radek.UcetNazev,
                        SUKod = radek.SUKod,
                        SkupinaKod = radek.SkupinaKod,
                        SkupinaNazev = radek.SkupinaNazev,
                        UcetTyp = radek.UcetTyp,
                        UcetTypVysledku = radek.UcetTypVysledku,
                        ObratMDMesic = radek.ObratMDMesic,
                        ObratDalMesic = radek.ObratDalMesic,
                        NakladMesic = (radek.UcetTypVysledku == TypVysledkovehoUctuEnum.Externí_náklad || radek.UcetTypVysledku == TypVysledkovehoUctuEnum.Vnitropodnikový_náklad) ? radek.ObratMDMesic - radek.ObratDalMesic : 0m,
                        VynosMesic = (radek.UcetTypVysledku == TypVysledkovehoUctuEnum.Externí_výnos || radek.UcetTypVysledku == TypVysledkovehoUctuEnum.Vnitropodnikový_výnos) ? radek.ObratDalMesic - radek.ObratMDMesic : 0m,
                        ZiskMesic = radek.ObratDalMesic - radek.ObratMDMesic,
                        ObratMDObdobi = radek.ObratMDObdobi,
                        ObratDalObdobi = radek.ObratDalObdobi,
                        NakladObdobi = (radek.UcetTypVysledku == TypVysledkovehoUctuEnum.Externí_náklad || radek.UcetTypVysledku == TypVysledkovehoUctuEnum.Vnitropodnikový_náklad) ? radek.ObratMDObdobi - radek.ObratDalObdobi : 0m,
                        VynosObdobi = (radek.UcetTypVysledku == TypVysledkovehoUctuEnum.Externí_výnos || radek.UcetTypVysledku == TypVysledkovehoUctuEnum.Vnitropodnikový_výnos) ? radek.ObratDalObdobi - radek.ObratMDObdobi : 0m,
                        ZiskObdobi = radek.ObratDalObdobi - radek.ObratMDObdobi,
                        ObratMDPocatek = radek.ObratMDObdobi - radek.ObratMDMesic,
                        ObratDalPocatek = radek.ObratDalObdobi - radek.ObratDalMesic,
                        NakladPocatek = (radek.UcetTypVysledku == TypVysledkovehoUctuEnum.Externí_náklad || radek.UcetTypVysledku == TypVysledkovehoUctuEnum.Vnitropodnikový_náklad) ? (radek.ObratMDObdobi - radek.ObratMDMesic) - (radek.ObratDalObdobi - radek.ObratDalMesic) : 0m,
                        VynosPocateki = (radek.UcetTypVysledku == TypVysledkovehoUctuEnum.Externí_výnos || radek.UcetTypVysledku == TypVysledkovehoUctuEnum.Vnitropodnikový_výnos) ? -(radek.ObratMDObdobi - radek.ObratMDMesic) + (radek.ObratDalObdobi - radek.ObratDalMesic) : 0m,
                        ZiskPocatek = (radek.ObratDalObdobi - radek.ObratDalMesic) - (radek.ObratMDObdobi - radek.ObratMDMesic)
                    }).ToList();
                    break;
            }

            // Holds the materialized list of anonymous rows from whichever case ran, or null if
            // none did.
            return Data;
        }
    }
}
