/*
 * Builds the rows of a stock-taking document from stock movements up to the document's date. One
 * query sums every stock-affecting movement per product and warehouse group to get an average
 * price. A second query sums the movements of products that pass the document's filter, per
 * warehouse, series and location, to get each row's quantity. The two are joined in memory on
 * product and warehouse group and optionally sorted, and each result becomes a new
 * RadekInventuryZasob attached to the document. Change events and tracking are paused while the
 * rows are created, and a wait window stays shown throughout.
 */
using Torravio.Framework;
using DevExpress.Data.Filtering;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using Alvilia.Aplikace.Forms;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace Alvilia.Aplikace
{
    public partial class FormDokladInventuraZasob : Alvilia.Aplikace.Forms.FormDoklad<InventuraZasob>
    {
        /// <summary>
        /// Načte pohyby produktů ke danému datu, spojí je s informacemi o produktech,
        /// vypočítá zůstatky a vytvoří <see cref="RadekInventuryZasob"/> pro tyto produkty.
        /// </summary>
        /// <param name="doklad">Pro datum a vytvořené položky</param>
        /// <param name="doplnitEvidencniMnozstvi">Zda doplnit jako evidenční množství</param>
        /// <param name="doplnitSkutecneMnozstvi">Zda doplnit jako skutečný stav</param>
        private void nactipolozky(InventuraZasob doklad, bool doplnitEvidencniMnozstvi, bool doplnitSkutecneMnozstvi, bool vcetnulovych, RazeniInventuryEnum razeni = RazeniInventuryEnum.Kod)
        {
            // Filter criteria stored on the document; only products matching them get rows.
            CriteriaOperator hc = doklad.Criteria;
            SupervisorCore.ShowWaitWindow("Sestavení inventury", "Načtení soupisu zásob");
            // Movements dated up to and including this value are counted.
            DateTime dnesek = doklad.Datum;
            // When set, rows are limited to this one warehouse; the price totals built below are
            // not limited this way.
            Sklad pouze = doklad.SkladInventury; // může být null nebo jiný
            // Neither the product filter nor the warehouse limit applies here, so the totals cover
            // the whole warehouse group.
            var zmenymnadoklady = DataSpace.Query<PohybProduktu>().Where(x => x.Doklad.Datum <= dnesek && !x.NeskladovyPohyb);
            // Side 1 adds and any other side subtracts. Example: receipts of 10 units for 1000 and
            // an issue of 4 units for 400 give Mnozstvi 6 and Castka 600, which later yields a
            // price of 100 per unit. ToList materializes the result, so the join below runs in
            // memory.
            var vypocitanemnozstvi = zmenymnadoklady.GroupBy(x => new { ProduktOid = x.Produkt.Oid, SkupinaOid = x.Sklad.Skupina.Oid }).Select(x => new
            {
                ProduktOid = x.Key.ProduktOid,
                SkupinaOid = x.Key.SkupinaOid,
                Castka = (decimal)x.Sum(x => (int)x.Strana == 1 ? x.CastkaNaklad : -x.CastkaNaklad),
                Mnozstvi = (double)x.Sum(x => (int)x.Strana == 1 ? x.Mnozstvi : -x.Mnozstvi)
            }).ToList();

            // teď se načtou z databáze kompletní informace o produktech
            IQueryable<Produkt> produkty = DataSpace.Query<Produkt>().AddWherePart(hc).Select(x => x);
            // načtou se nám všechny skladové položky s kompletními nebo hodně kompletními informacemi o produktech
            var pohyby = DataSpace.Query<PohybProduktu>().Join(produkty, p => p.Produkt.Oid, k => k.Oid, (p, k) => new { p, k })
                   .Where(h => h.k.JeSkladovaPolozka && !h.p.NeskladovyPohyb && h.p.Doklad.Datum <= dnesek).Select(h => h.p);
            if (pouze != null)
            {
                // The join further down still matches on this warehouse's group, so the price
                // reflects the whole group.
                pohyby = pohyby.Where(x => x.Sklad.Oid == pouze.Oid);
            }
            // One group per product, warehouse, series and location; a missing series or location
            // becomes a null key, so such movements form their own group.
            var nenulove = pohyby.GroupBy(x => new { Produkt = x.Produkt, SkladOid = x.Sklad.Oid, SerieOid = x.Serie != null ? (int?)x.Serie.Oid : null, LokaceOid = x.Lokace != null ? (int?)x.Lokace.Oid : null })
                    .Select(g => g);
            if (!vcetnulovych)
            {
                // Drops groups whose signed quantity nets to zero, such as 5 received and 5
                // issued; with vcetnulovych set, those groups stay and get rows with zero
                // quantity.
                nenulove = nenulove.Where(g => g.Sum(x => (int)x.Strana == 1 ? x.Mnozstvi : -x.Mnozstvi) != 0);
            }
            // Product and warehouse are fixed by the group key, so Max just picks their
            // descriptive columns; LokaceKod comes from the product's Vyrobce.VychoziLokace, not
            // from the grouped location. The join that follows is an inner join, so a group with
            // no matching total gets no row.
            var oddecko = nenulove.Select(g => new
            {
                Produkt = g.Key.Produkt,
                SkladOid = g.Key.SkladOid,
                SerieOid = g.Key.SerieOid,
                LokaceOid = g.Key.LokaceOid,
                SkupinaSkladuOid = g.Max(x => x.Sklad.Skupina.Oid),
                SkladKod = g.Max(x => x.Sklad.Kod),
                SkladNazev = g.Max(x => x.Sklad.Nazev),
                ProduktKod = g.Max(x => x.Produkt.Kod),
                ProduktNazev = g.Max(x => x.Produkt.Nazev),
                SerieCislo = g.Max(x => x.Serie.Cislo),
                LokaceKod = g.Max(x => x.Produkt.Vyrobce.VychoziLokace.Kod),
                JednotkaKod = g.Max(x => x.Produkt.Jednotka.Kod),
                MSKod = g.Max(x => x.Produkt.MS.Kod),
                MSNazev = g.Max(x => x.Produkt.MS.Nazev),
                TypKod = g.Max(x => x.Produkt.Typ.Kod),
                TypNazev = g.Max(x => x.Produkt.Typ.Nazev),
                DodavatelNazev = g.Max(x => x.Produkt.Dodavatel.ThisString),
                Mnozstvi = g.Sum(x => (int)x.Strana == 1 ? x.Mnozstvi : -x.Mnozstvi),
                Castka = g.Sum(x => (int)x.Strana == 1 ? x.CastkaNaklad : -x.CastkaNaklad)
            }).ToList();
            // join s čísly z dřívějška
            var vysl = oddecko.Join(vypocitanemnozstvi, x => new { ProduktOid = (int)x.Produkt.Oid, SkupinaOid = x.SkupinaSkladuOid },
                y => new { ProduktOid = y.ProduktOid, SkupinaOid = y.SkupinaOid },
                (x, y) => new
                {
                    SkladOid = x.SkladOid,
                    SkladNazev = x.SkladNazev,
                    Produkt = x.Produkt,
                    PolozkaKod = x.ProduktKod,
                    PolozkaNazev = x.ProduktNazev,
                    SerieOid = x.SerieOid,
                    SerieCislo = x.SerieCislo,
                    LokaceOid = x.LokaceOid,
                    LokaceKod = x.LokaceKod,
                    JednotkaKod = x.JednotkaKod,
                    MSKod = x.MSKod,
                    MSNazev = x.MSNazev,
                    TypKod = x.TypKod,
                    TypNazev = x.TypNazev,
                    DodavatelNazev = x.DodavatelNazev,
                    Mnozstvi = x.Mnozstvi, // tady je vypočtené množství z pohybů
                    Castka = x.Castka, // tady je vypočtená částka z pohybů
                    PredpocitaneMnozstvi = y.Mnozstvi,
                    PredpocitanaCastka = y.Castka,
                    Cena = (y.Mnozstvi == 0.0) ? (x.Mnozstvi == 0.0 ? 0 : System.Convert.ToDecimal((double)x.Castka / x.Mnozstvi)) : System.Convert.ToDecimal((double)y.Castka / y.Mnozstvi),
                    PredpocitanaCastkaSKorekciVMnozstvi = (y.Mnozstvi == 0.0) ? (x.Mnozstvi == 0.0 ? 0 : x.Castka) : System.Convert.ToDecimal((double)y.Castka / y.Mnozstvi * x.Mnozstvi)
                });
            // Cena is the group's total amount divided by its total quantity. When the group
            // quantity is 0, it falls back to the row's own amount divided by its own quantity,
            // and to 0 when both quantities are 0. Any other sort value keeps the join order.
            switch (razeni)
            {
                case RazeniInventuryEnum.Kod:
                    vysl = vysl.OrderBy(x => x.PolozkaKod);
                    break;

                case RazeniInventuryEnum.Nazev:
                    vysl = vysl.OrderBy(x => x.PolozkaNazev);
                    break;
            }
            SupervisorCore.ShowWaitWindow("Sestavení inventury", "Vytvoření dokladu");
            // Events and change tracking stay paused until the loop ends, and are resumed in the
            // same order at the bottom.
            doklad.Radky.SuspendChangedEvents();
            DatovyProstor.SuspendTrackingChanges();
            // Outside the physical counting state, rows keep their evidence quantity and receive
            // only a correction, as handled in the loop.
            bool jsouNactenePoCitariIAleBezInital = false;
            if (doklad.SystemovyStav != SystemovyStavInventuryZasobEnum.Probíha_fyzická_inventura)
            {
                jsouNactenePoCitariIAleBezInital = true;
            }
            bool jePochozi = false;
            DateTime nejstarsi = DateTime.MinValue;
            Dictionary<Tuple<int, int>, DateTime> dicOdeDne = null;
            // A value whose year is 1900 is treated the same as no value.
            if (doklad.OdeDneInventury != null && doklad.OdeDneInventury.Value.Year != 1900)
            {
                jePochozi = true;
                nejstarsi = doklad.OdeDneInventury.Value.Date;
                // Gives the latest stock-taking date per warehouse and product across all stored
                // inventory rows, ignoring rows without a warehouse or product. The grouping makes
                // the keys unique, so ToDictionary below gets no duplicates.
                var dnesniinventurnidoklady = DatovyProstor.Query<RadekInventuryZasob>().Where(x => x.Sklad != null && x.Produkt != null).GroupBy(ria => new { skladOid = ria.Sklad.Oid, produktOid = ria.Produkt.Oid }).Select(g => new { SkladOid = g.Key.skladOid, ProduktOid = g.Key.produktOid, Datum = g.Max(x => x.Inventura.Datum) });
                if (pouze != null)
                {
                    dnesniinventurnidoklady = dnesniinventurnidoklady.Where(x => x.SkladOid == pouze.Oid);
                }
                dicOdeDne = dnesniinventurnidoklady.ToDictionary(x => new Tuple<int, int>(x.SkladOid, x.ProduktOid), x => x.Datum);
            }
            foreach (var x in vysl)
            {
                // pokud jsme vědomí informace m minimálním datu a tato už zde byla zaznamenána (tj. data poslední
                // inventury pro produkt a pro sklad bylo pozdější, než zde reflektovaný min. den)
                // tak se neudělá racioklad tohoto produktu
                if (jePochozi)
                {
                    // The key is warehouse Oid then product Oid, the same order used when the
                    // dictionary was built.
                    Tuple<int, int> klicSkladProdukt = new Tuple<int, int>(x.SkladOid, (int)x.Produkt.Oid);
                    DateTime? datumPosledniInventurySkupinySkladu = dicOdeDne.Find(klicSkladProdukt);
                    // If this pair was last inventoried on or after the starting day, no row is
                    // created; a pair inventoried earlier, or never, gets a row.
                    if (datumPosledniInventurySkupinySkladu != null && datumPosledniInventurySkupinySkladu >= nejstarsi)
                    {
                        continue;
                    }
                }
                // The new row is created in the same session and belongs to the document through
                // Inventura.
                RadekInventuryZasob ri = new RadekInventuryZasob((DevExpress.Xpo.Session)DatovyProstor);
                // naplnění jednotkami z pohybů
                ri.Inventura = doklad;
                // The query returned only Oids, so the warehouse, series and location are loaded
                // by key.
                ri.Sklad = DatovyProstor.Session.GetObjectByKey<Sklad>(x.SkladOid);
                ri.Produkt = x.Produkt;

                if (x.SerieOid != null)
                {
                    ri.Serie = DatovyProstor.Session.GetObjectByKey<Serie>(x.SerieOid);
                }
                if (x.LokaceOid != null)
                {
                    ri.Lokace = DatovyProstor.Session.GetObjectByKey<UlozneMisto>(x.LokaceOid);
                }
                if (doplnitEvidencniMnozstvi)
                {
                    if (jsouNactenePoCitariIAleBezInital)
                    {
                        // The correction is the computed quantity minus whatever MnozstviEvidencni
                        // the new row holds.
                        ri.MnozstviEvidenciKorekce = x.Mnozstvi - ri.MnozstviEvidencni;
                    }
                    else
                    {
                        // During physical counting, the computed quantity becomes the evidence
                        // value and the correction is reset.
                        ri.MnozstviEvidencni = x.Mnozstvi;
                        ri.MnozstviEvidenciKorekce = 0;
                    }
                }
                if (doplnitSkutecneMnozstvi)
                {
                    // Pre-fills the counted quantity with the computed book quantity.
                    ri.MnozstviSkutecne = x.Mnozstvi;
                }
                // The unit price is stored rounded to 4 decimal places.
                ri.CenaSklad = AXMath.Round(x.Cena, 4);
            }

            doklad.Radky.ResumeChangedEvents();
            DatovyProstor.ResumeTrackingChanges(false);
            // Closes the wait window opened at the start.
            SupervisorCore.HideWaitForm();
        }

    }
}
