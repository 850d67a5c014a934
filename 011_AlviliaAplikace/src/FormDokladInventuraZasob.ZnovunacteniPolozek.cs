/*
 * Rebuilds the rows of a stock inventory document from stock movements dated up to the document
 * date, limited to the products matched by the document's filter and, when set, to its warehouse.
 * Balances are summed per product, warehouse, series and location, then joined in memory with
 * totals per product and warehouse group, which give the unit price. Existing rows are matched on
 * those four keys and updated, and missing ones are created. While a physical count is not in
 * progress, recorded quantities stay fixed and differences go into a correction field; otherwise
 * the recorded quantity is overwritten.
 */
using Torravio.Framework;
using DevExpress.Data.Filtering;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using Alvilia.Aplikace;
using Alvilia.Aplikace.Forms;
using System;
using System.Linq;

namespace Alvilia.Aplikace
{
    public partial class FormDokladInventuraZasob : FormDoklad<InventuraZasob>
    {
        /// <summary>
        /// Metoda provede znovunačtení zásob zadaných do dokladu na základě filtru dokladu.
        /// </summary>
        /// <param name="doklad">Doklad, pro který se má provést znovunačtení.</param>
        /// <param name="doplnitEvidencniMnozstvi">Parametr určuje, zda doplnit položky evidenčním množstvím.</param>
        /// <param name="doplnitSkutecneMnozstvi">Parametr určuje, zda doplnit položky skutečným množstvím.</param>
        /// <param name="vcetnulovych">Parametr určuje, zda v načtení mají být zahrnuty i položky s nulovými hodnotami, které nebyly do dokladu.</param>
        private void znovunactipolozky(InventuraZasob doklad, bool doplnitEvidencniMnozstvi, bool doplnitSkutecneMnozstvi, bool vcetnulovych, RazeniInventuryEnum razeni = RazeniInventuryEnum.Kod)
        {
            // The document's filter criteria restrict which products are read, both for balances
            // and for the product dictionary used when creating rows.
            var xx = doklad.Criteria;
            SupervisorCore.ShowWaitWindow("Sestavení inventury", "Opakované načtení soupisu zásob");
            var xd = doklad.Datum;
            Sklad xsklad = doklad.SkladInventury;
            // Movements flagged as non-stock are excluded everywhere, so they never affect
            // quantities or prices.
            var xPohyby = DataSpace.Query<PohybProduktu>().Where(x => x.Doklad.Datum <= xd && x.NeskladovyPohyb == false);
            // Totals per product and warehouse group, across all the group's warehouses, are used
            // only to derive the unit price. A movement with Strana equal to 1 adds its quantity
            // and cost and any other side subtracts them, for example +10 in and −4 out gives 6.
            var vstupy = xPohyby.GroupBy(x => new { ProduktOid = x.Produkt.Oid, SkupinaOid = x.Sklad.Skupina.Oid })
                .Select(g => new { ProduktOid = g.Key.ProduktOid, SkupinaOid = g.Key.SkupinaOid, Castka = g.Sum(x => (int)x.Strana == 1 ? x.CastkaNaklad : -x.CastkaNaklad), Mnozstvi = g.Sum(x => (int)x.Strana == 1 ? x.Mnozstvi : -x.Mnozstvi) }).ToList();

            var jp = DataSpace.Query<Produkt>().AddWherePart(xx).Select(x => x);
            // Only movements of filtered products marked as stock items are kept.
            var xzustatky = DataSpace.Query<PohybProduktu>().Join(jp, p => p.Produkt.Oid, k => k.Oid, (p, k) => new { p, k }).Where(h => h.k.JeSkladovaPolozka && h.p.NeskladovyPohyb == false && h.p.Doklad.Datum <= xd).Select(h => h.p);

            // Without an inventory warehouse, balances cover every warehouse.
            if (xsklad != null)
                xzustatky = xzustatky.Where(x => x.Sklad.Oid == xsklad.Oid);

            // A movement without series or location gets a null key part, so such movements form
            // their own group apart from those with a series or location.
            var xgzustatky = xzustatky.GroupBy(p => new { ProduktOid = p.Produkt.Oid, SkladOid = p.Sklad.Oid, SerieOid = p.Serie == null ? (int?)null : p.Serie.Oid, LokaceOid = p.Lokace == null ? (int?)null : p.Lokace.Oid }).Select(g => g);
            if (!vcetnulovych)
            {
                // Groups whose signed quantity nets to zero are dropped unless zero rows were
                // requested.
                xgzustatky = xgzustatky.Where(g => g.Sum(x => (int)x.Strana == 1 ? x.Mnozstvi : -x.Mnozstvi) != 0);
            }
            var test = xgzustatky.ToList();
            
            // Max serves only to pull one descriptive value out of each group, such as codes or
            // names, while quantity and cost are signed sums.
            var gzustatky = xgzustatky.Select(g => new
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
                Mnozstvi = g.Sum(x => (int)x.Strana == 1 ? x.Mnozstvi : -x.Mnozstvi),
                Castka = g.Sum(x => (int)x.Strana == 1 ? x.CastkaNaklad : -x.CastkaNaklad),
            });

            var xqq = gzustatky.ToList();

            // Products are keyed by Oid so new rows can take their product without another query.
            // Every balance row comes from a filtered product, so its key is present.
            var polozky = DatovyProstor.Query<Produkt>().AddWherePart(xx).ToDictionary(x => x.Oid, x => x);
            
            // Each balance gets the average price of its warehouse group, for example a group cost
            // of 250 over 10 units gives 25, and 4 units on hand give CastkaNaklad 100. If the
            // group quantity is zero, the balance's own cost over its quantity is used, or 0 when
            // that quantity is also zero.
            var pv = xqq.Join(vstupy, x => new { x.ProduktOid, x.SkupinaSkladuOid }, y => new { ProduktOid = y.ProduktOid, SkupinaSkladuOid = y.SkupinaOid }, (zustatek, vstup) => new
            {
                SkladOid = zustatek.SkladOid,
                SkladNazev = zustatek.SkladNazev,
                PolozkaOid = zustatek.ProduktOid,
                PolozkaKod = zustatek.ProduktKod,
                PolozkaNazev = zustatek.ProduktNazev,
                SerieOid = zustatek.SerieOid,
                SerieCislo = zustatek.SerieCislo,
                LokaceOid = zustatek.LokaceOid,
                LokaceKod = zustatek.LokaceKod,
                JednotkaKod = zustatek.JednotkaKod,
                MSKod = zustatek.MSKod,
                MSNazev = zustatek.MSNazev,
                TypKod = zustatek.TypKod,
                TypNazev = zustatek.TypNazev,
                DodavatelNazev = zustatek.DodavatelNazev,
                Mnozstvi = zustatek.Mnozstvi,
                Castka = zustatek.Castka,
                MnozstviVstupu = vstup.Mnozstvi,
                CastkaVstupu = vstup.Castka,
                Cena = vstup.Mnozstvi == 0 ? (zustatek.Mnozstvi == 0 ? (decimal)0 : Convert.ToDecimal((double)zustatek.Castka / zustatek.Mnozstvi)) : Convert.ToDecimal((double)vstup.Castka / vstup.Mnozstvi),
                CastkaNaklad = vstup.Mnozstvi == 0 ? (zustatek.Mnozstvi == 0 ? (decimal)0 : zustatek.Castka) : Convert.ToDecimal((double)vstup.Castka / vstup.Mnozstvi * zustatek.Mnozstvi)
            });

            // Any other sorting value leaves the join order.
            switch (razeni)
            {
                case RazeniInventuryEnum.Kod:
                    pv = pv.OrderBy(x => x.PolozkaKod);
                    break;
                case RazeniInventuryEnum.Nazev:
                    pv = pv.OrderBy(x => x.PolozkaNazev);
                    break;
            }
            SupervisorCore.ShowWaitWindow("Aktualizace soupisu položek", "Úprava dokladu");
            
            // A document with no rows skips the search for existing rows.
            bool vNovemDokladu = doklad.Radky.Any() ? false : true;
            // Change events stay suspended for the bulk update and are resumed after the loop.
            doklad.Radky.SuspendChangedEvents();

            var xx1 = false;
            // When no physical count is in progress, recorded quantities are frozen and only
            // corrections change.
            if (doklad.SystemovyStav != SystemovyStavInventuryZasobEnum.Probíha_fyzická_inventura)
                xx1 = true;
            foreach (RadekInventuryZasob item in doklad.Radky)
            {
                if (xx1)
                {
                    // Presetting the correction to minus the recorded quantity makes a row with no
                    // current balance end at zero stock. Matched rows overwrite it below.
                    item.MnozstviEvidenciKorekce = -item.MnozstviEvidencni;
                }
                else
                {
                    // Rows with no current balance are reset to zero before the balances are
                    // applied.
                    item.MnozstviEvidencni = 0;
                    item.MnozstviEvidenciKorekce = 0;
                }
            }
            foreach (var zustatek in pv)
            {
                // An Oid of 0 is treated like a missing series or location.
                int? oidSerie = zustatek.SerieOid == 0 ? null : zustatek.SerieOid;
                int? oidLokace = zustatek.LokaceOid == 0 ? null : zustatek.LokaceOid;
                RadekInventuryZasob polozka = null;
                if (!vNovemDokladu)
                {
                    // A row matches on product and warehouse, and on series and location with null
                    // matching null.
                    polozka = doklad.Radky.Where(x => x.Produkt.Oid == zustatek.PolozkaOid && x.Sklad.Oid == zustatek.SkladOid && ((x.Serie == null && oidSerie == null) || (x.Serie != null && x.Serie.Oid == oidSerie)) && ((x.Lokace == null && oidLokace == null) || (x.Lokace != null && x.Lokace.Oid == zustatek.LokaceOid))).FirstOrDefault();
                }

                if (polozka == null)
                {
                    // A new row joins the document through Inventura. Series and location are
                    // loaded only when the balance has them.
                    polozka = new RadekInventuryZasob(DatovyProstor);
                    polozka.Inventura = doklad;
                    polozka.Sklad = DatovyProstor.Session.GetObjectByKey<Sklad>(zustatek.SkladOid);
                    polozka.Produkt = polozky[zustatek.PolozkaOid];
                    if (zustatek.SerieOid != null)
                        polozka.Serie = DatovyProstor.Session.GetObjectByKey<Serie>(zustatek.SerieOid);
                    if (zustatek.LokaceOid != null)
                        polozka.Lokace = DatovyProstor.Session.GetObjectByKey<UlozneMisto>(zustatek.LokaceOid);
                }

                if (xx1)
                {
                    // For example, a recorded 8 against a current balance of 5 gives a correction
                    // of −3.
                    polozka.MnozstviEvidenciKorekce = zustatek.Mnozstvi - polozka.MnozstviEvidencni;
                }
                else
                {
                    polozka.MnozstviEvidencni = zustatek.Mnozstvi;
                    polozka.MnozstviEvidenciKorekce = 0;
                }
                if (doplnitSkutecneMnozstvi)
                {
                    // The counted quantity is overwritten with the balance only on request,
                    // otherwise the user's count is kept.
                    polozka.MnozstviSkutecne = zustatek.Mnozstvi;
                }

                // The price is stored rounded to four decimal places.
                polozka.CenaSklad = AXMath.Round(zustatek.Cena, 4);

                polozka.ForceObjectSaving();
            }

            // After events resume, the validation is set up and the total missing, surplus and
            // difference are raised as changed so bound views refresh before the document is
            // validated and saved.
            doklad.Radky.ResumeChangedEvents();
            doklad.DejValidace<InventuraZasobValidace>();
            doklad.TriggerPropertyChanged(nameof(doklad.CelkemChybi));
            doklad.TriggerPropertyChanged(nameof(doklad.CelkemNadbyva));
            doklad.TriggerPropertyChanged(nameof(doklad.Rozdil));
            doklad.ForceObjectValidation();
            doklad.ForceObjectSaving();
            SupervisorCore.HideWaitForm();
        }

    }
}
