/*
 * Rebuilds the rows of a stock-inventory document from stock movements dated up to the document
 * date. It sums signed movement quantities and cost amounts per product, warehouse, series and
 * location, optionally limited to one warehouse. It derives a unit price per product from the sums
 * over the whole warehouse group, then orders the results. It then updates matching document rows
 * or creates missing ones. Row change events are suspended during the update and resumed at the
 * end or on failure, and a wait window stays visible throughout.
 */
using Alvilia.Komunikace.Core;
using Torravio.Framework;
using Torravio.Framework.Core;
using DevExpress.LookAndFeel;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Alvilia.Aplikace.Core;
using Alvilia.Aplikace.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Alvilia.Aplikace;

public partial class FormDokladInventuraZasob : FormDoklad<InventuraZasob>
{
    /// <summary>
    /// The flags choose whether zero-balance combinations are kept, whether the actual quantity is
    /// overwritten with the recorded one, whether missing rows are created, and how the results are
    /// ordered.
    /// </summary>
    private void znovunactipolozky2(InventuraZasob doklad, bool doplnitEvidencniMnozstvi, bool doplnitSkutecneMnozstvi, bool vcetnulovych, RazeniInventuryEnum razeni = RazeniInventuryEnum.Kod, bool doplnitChybejiciPolozky = true)
    {
        // Records that row change events are suspended, so the outer finally resumes them only
        // when the normal path did not.
        bool udalostiPozastaveny = false;
        try
        {

            // The document's criteria filter products twice: in the movement query and again when
            // the product entities are loaded.
            CriteriaOperator? pokudFiltrujemeSeznamInventury = doklad.Criteria;
            SupervisorCore.ShowWaitWindow("Sestavení inventury", "Opakované načtení soupisu zásob");
            DateTime keDni = doklad.Datum;
            Sklad? pouzeSklad = doklad.SkladInventury;


            // This base query is not limited to the inventory warehouse or the product filter. The
            // per-group sums below therefore cover every warehouse in a group and give the average
            // price basis.
            var db = base.DataSpace.Query<PohybProduktu>().Where(x => x.Doklad.Datum <= keDni && !x.NeskladovyPohyb);
            //--načtení pohybů z libovolného skladu a umístění libovolné kvality z daného skladu - tedy lokace NEřetězíme na kvality
            var qzaklad = from p in db
                          group p by new { ProduktOid = p.Produkt.Oid, SkupinaOid = p.Sklad.Skupina.Oid } into g
                          select new
                          {
                              // Side value 1 counts as positive and any other side as negative.
                              // For example, a receipt of 10 and an issue of 3 give 7.
                              ProduktOid = g.Key.ProduktOid,
                              SkupinaOid = g.Key.SkupinaOid,
                              Castka = g.Sum(x => ((int)x.Strana == 1) ? x.CastkaNaklad : -x.CastkaNaklad), //Castka je vždy kladná, logicky se jedná o zůstatkovou cenu zboží. Jde tedy jen o fakt, že cena se pro naskladněné i vyskladněné pohyby uložila do záznamu vždy kladně. Pro účel inventury tedy v kontextu úbytků musí jít o zápornou hodnotu.
                              Mnozstvi = g.Sum(x => ((int)x.Strana == 1) ? x.Mnozstvi : -x.Mnozstvi)
                          };
            // Null criteria are passed on unchanged to AddWherePart.
            var produkty = base.DataSpace.Query<Produkt>().AddWherePart(pokudFiltrujemeSeznamInventury)
                .Select(x => x);

            var dbPohyby = base.DataSpace.Query<PohybProduktu>();
            // Only stock items that pass the document filter and have stock movements up to the
            // date are counted here.
            var qpohyby = from p in dbPohyby
                          join k in produkty on p.Produkt.Oid equals k.Oid
                          where k.JeSkladovaPolozka && !p.NeskladovyPohyb && p.Doklad.Datum <= keDni
                          select p;

            // With no warehouse set on the document, movements from every warehouse take part.
            if (pouzeSklad != null)
            {
                qpohyby = qpohyby.Where(x => x.Sklad.Oid == pouzeSklad.Oid);
            }
            // Each group is one future row. A missing series or location becomes a null key part,
            // so movements without one form their own group.
            var qpohybyPodleKvalit = from p in qpohyby
                                     group p by new
                                     {
                                         ProduktOid = p.Produkt.Oid,
                                         SkladOid = p.Sklad.Oid,
                                         SerieOid = p.Serie == null ? (int?)null : (int?)p.Serie.Oid,
                                         LokaceOid = p.Lokace == null ? (int?)null : (int?)p.Lokace.Oid,
                                     } into g
                                     select g;

            // Groups whose movements net to zero are dropped in the query itself, before any
            // projection.
            if (!vcetnulovych)
            {
                qpohybyPodleKvalit = qpohybyPodleKvalit.Where(g => g.Sum(x => ((int)x.Strana == 1) ? x.Mnozstvi : -x.Mnozstvi) != 0);
            }

            // Max only picks one descriptive value per group. Warehouse, product, series and
            // location are fixed by the key, so their columns carry a single value.
            var qskus = from g in qpohybyPodleKvalit
                        select new //neslučujeme záporné / kladné sklady od sebe - inventuru lze náhodou provádět v době, kdy sklad nesedí na nulu
                        {
                            ProduktOid = g.Key.ProduktOid,
                            SkladOid = g.Key.SkladOid,
                            SerieOid = g.Key.SerieOid,
                            LokaceOid = g.Key.LokaceOid,
                            SkupinaSkladuOid = g.Max(x => x.Sklad.Skupina.Oid),
                            SkladKod = g.Max(x => x.Sklad.Kod),
                            SkladNazev = g.Max(x => x.Sklad.Nazev),
                            ProduktKod = g.Max(x => x.Produkt.Kod),
                            ProduktNazev = g.Max(x => x.Produkt.Nazev),
                            SerieCislo = g.Max(x => x.Serie.Cislo),
                            LokaceKod = g.Max(x => x.Lokace.Kod),
                            JednotkaKod = g.Max(x => x.Produkt.Jednotka.Kod),
                            MSKod = g.Max(x => x.Produkt.MS.Kod),
                            MSNazev = g.Max(x => x.Produkt.MS.Nazev),
                            TypKod = g.Max(x => x.Produkt.Typ.Kod),
                            TypNazev = g.Max(x => x.Produkt.Typ.Nazev),
                            DodavatelNazev = g.Max(x => x.Produkt.Dodavatel.ThisString),
                            Mnozstvi = g.Sum(x => ((int)x.Strana == 1) ? x.Mnozstvi : -x.Mnozstvi),
                            Castka = g.Sum(x => ((int)x.Strana == 1) ? x.CastkaNaklad : -x.CastkaNaklad) //Castka je vždy kladná, logicky se jedná o zůstatkovou cenu zboží. Jde tedy jen o fakt, že cena se pro naskladněné i vyskladněné pohyby uložila do záznamu vždy kladně. Pro účel inventury tedy v kontextu úbytků musí jít o zápornou hodnotu.
                        };

            // Both queries are materialised and joined in memory on product and warehouse group.
            // The price is group amount divided by group quantity, for example 500 / 20 = 25. If
            // the group quantity is zero, the row's own amount / quantity is used, and 0 when that
            // is also zero.
            var prep = qskus.ToList().Join(qzaklad.ToList(), x => new { x.ProduktOid, x.SkupinaSkladuOid }, y => new { ProduktOid = y.ProduktOid, SkupinaSkladuOid = y.SkupinaOid },
                        (x, y) => new
                        {
                            x.SkladOid,
                            PolozkaOid = x.ProduktOid,
                            PolozkaKod = x.ProduktKod,
                            PolozkaNazev = x.ProduktNazev,
                            x.SerieOid,
                            x.SerieCislo,
                            x.LokaceOid,
                            x.LokaceKod,
                            x.Mnozstvi,
                            x.Castka,
                            ZbkMnozstvi = y.Mnozstvi,
                            ZbkCastka = y.Castka,
                            Cena = (y.Mnozstvi == 0) ? ((x.Mnozstvi == 0) ? 0 : Convert.ToDecimal((double)x.Castka / x.Mnozstvi)) : Convert.ToDecimal((double)y.Castka / y.Mnozstvi),
                            ZbkCastkaAntiJS = (y.Mnozstvi == 0 && x.Mnozstvi == 0) ? 0 : ((y.Mnozstvi == 0) ? x.Castka : Convert.ToDecimal((double)y.Castka / y.Mnozstvi * x.Mnozstvi)),
                        }).ToList();
            // Any other ordering value keeps the order produced by the join.
            switch (razeni)
            {
                case RazeniInventuryEnum.Kod: prep = prep.OrderBy(x => x.PolozkaKod).ToList(); break;
                case RazeniInventuryEnum.Nazev: prep = prep.OrderBy(x => x.PolozkaNazev).ToList(); break;
            }
            SupervisorCore.ShowWaitWindow("Aktualizace soupisu položek", "Úprava dokladu");
            // For an empty document, the lookup of existing rows is skipped and every result needs
            // a new row.
            bool jePrazdnyDoklad = !doklad.Radky.Any();

            // Outside the physical-count state, recorded quantities stay as they are and the
            // change goes into the correction instead. During the count, the recorded quantity is
            // replaced.
            bool zaklad0 = false;
            if (doklad.SystemovyStav != SystemovyStavInventuryZasobEnum.Probíha_fyzická_inventura)
            {
                zaklad0 = true;
            }
            // This must come before any row is touched, so that the mass edits do not raise
            // per-row change notifications.
            doklad.Radky.SuspendChangedEvents();
            udalostiPozastaveny = true;
            // Resets every row first. Rows absent from the new results then end up with a net
            // recorded quantity of zero: either a correction of minus the recorded amount or both
            // values set to 0.
            foreach (RadekInventuryZasob rad in doklad.Radky)
            {
                rad.CanBeValidated = false;
                if (zaklad0)
                {
                    rad.MnozstviEvidenciKorekce = -rad.MnozstviEvidencni;
                }
                else
                {
                    rad.MnozstviEvidencni = 0;
                    rad.MnozstviEvidenciKorekce = 0;
                }

                rad.CanBeValidated = true;
            }

            //z neznamého důvodu není možné použít IN klauzuli na prep.PolozkaOid do dotazu níže přímo - chybový stav ace-gsv..., bylo by bezpečnější obejít toto komplikovaným řešením, než riskovat TypeMappingError - problém může nastavat v případě připojení na dataservice verzi 25.2.9 a nižší

            var possPol = new List<Produkt>();
            // Product entities are loaded in batches of 2000 identifiers, each batch filtered
            // again by the document criteria.
            foreach (var batch in prep.Select(x => x.PolozkaOid).EnumerateInBatches(2000))
            {
                var poss = base.DatovyProstor.Query<Produkt>().Where(x => batch.Contains(x.Oid)).AddWherePart(pokudFiltrujemeSeznamInventury);
                possPol.AddRange(poss);
            }
            // Lets new rows get their product by identifier without a further query.
            var poslkaPodleOidu = possPol.ToDictionary(x => x.Oid);

            // Rows are keyed by the same four identifiers used for grouping, with null where a
            // reference is missing.
            var existujiciRadkyMap = doklad.Radky
                .GroupBy(x => (x.Sklad?.Oid, x.Produkt?.Oid, x.Serie?.Oid, x.Lokace?.Oid))
                .ToList();
            var chybnaKombinace = existujiciRadkyMap.FirstOrDefault(x => x.Count() > 1);
            if (chybnaKombinace != null)
            {
                // Stops the rebuild when two rows share a key, because the update could not tell
                // which row to change.
                throw new AXValidationException($"Inventura obsahuje více řádků pro stejnou kombinaci skladu, produktu, série a lokace: {chybnaKombinace.Key}. Sloučte duplicitní řádky a načtení zopakujte.");
            }

            // Single cannot fail here, because any group with more than one row has already
            // thrown.
            var existujiciRadky = existujiciRadkyMap
                .ToDictionary(x => x.Key, x => x.Single());
            foreach (var pol in prep)
            {
                RadekInventuryZasob? rad = null;
                try
                {
                    // A series or location identifier of 0 is looked up as null so it matches rows
                    // without that reference.
                    if (!jePrazdnyDoklad && existujiciRadky.TryGetValue((pol.SkladOid, pol.PolozkaOid, pol.SerieOid == 0 ? null : pol.SerieOid, pol.LokaceOid == 0 ? null : pol.LokaceOid), out var existujiciRadek))
                    {
                        rad = existujiciRadek;
                    }

                    // Validation stays off while the new row's references are still incomplete.
                    if (rad == null && doplnitChybejiciPolozky)
                    {
                        rad = new RadekInventuryZasob(base.DatovyProstor.Session);
                        rad.CanBeValidated = false;
                        rad.Inventura = doklad;
                        rad.Sklad = base.DatovyProstor.Session.GetObjectByKey<Sklad>(pol.SkladOid);
                        // The indexer throws if the product was not loaded by the batched query.
                        rad.Produkt = poslkaPodleOidu[pol.PolozkaOid];
                        if (pol.SerieOid != null)
                        {
                            rad.Serie = base.DatovyProstor.Session.GetObjectByKey<Serie>(pol.SerieOid);
                        }
                        if (pol.LokaceOid != null)
                        {
                            rad.Lokace = base.DatovyProstor.Session.GetObjectByKey<UlozneMisto>(pol.LokaceOid);
                        }
                    }
                    else if (rad != null)
                    {
                        // Validation is switched off on the found row too, while its quantities
                        // change.
                        rad.CanBeValidated = false;
                    }

                    if (rad != null) //tzn. rad nalezen vyse v dokladu jako v existujiciRadkyMap, nebo byl nechybějící řádek doplněn
                    {
                        // For example, a recorded 10 and a new balance of 7 give a correction of
                        // -3, so recorded plus correction equals the new balance.
                        if (zaklad0)
                        {
                            rad.MnozstviEvidenciKorekce = pol.Mnozstvi - rad.MnozstviEvidencni;
                        }
                        else
                        {
                            rad.MnozstviEvidencni = pol.Mnozstvi;
                            rad.MnozstviEvidenciKorekce = 0;
                        }

                        // Overwrites any counted quantity already entered.
                        if (doplnitSkutecneMnozstvi)
                        {
                            rad.MnozstviSkutecne = pol.Mnozstvi;
                        }
                        // The price from the join is set in both modes.
                        rad.CenaSklad = pol.Cena;
                    }
                }
                finally
                {
                    // Validation is switched back on even if an assignment above throws, so no row
                    // is left with it off.
                    if (rad != null)
                    {
                        rad.CanBeValidated = true;
                    }
                }
            }

            // The totals are raised by hand because the row events were suspended while the rows
            // changed.
            doklad.TriggerPropertyChanged(nameof(doklad.CelkemChybi));
            doklad.TriggerPropertyChanged(nameof(doklad.CelkemNadbyva));
            doklad.TriggerPropertyChanged(nameof(doklad.Rozdil));
            doklad.Radky.ResumeChangedEvents();
            // Cleared before validation, so a failure in validation does not resume the events a
            // second time.
            udalostiPozastaveny = false;
            doklad.ForceObjectValidation();
        }
        finally
        {
            // Resumes the events only on an exception path. The wait window is hidden in every
            // case.
            if (udalostiPozastaveny)
            {
                doklad.Radky.ResumeChangedEvents();
            }
            SupervisorCore.HideWaitForm();
        }
    }
}
