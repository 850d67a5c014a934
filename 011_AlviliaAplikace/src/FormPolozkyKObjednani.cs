/*
 * Shows stock cards whose product is short against open demand, and fills each card's
 * MnozstviKObjednani with the quantity still to order. When the form runs, a custom criteria
 * handler limits the loaded cards to such products. Every data change then reruns a pass that
 * resets the suggestions, builds demands from open requests and minimum quantities, pools the
 * available stock per product, and spends that pool on the demands in order. The action button
 * hands the selected cards with a positive suggestion to a new issued-order form.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Alvilia.Aplikace
{
    public class FormPolozkyKObjednani : Alvilia.Aplikace.Forms.FormCiselnik<SkladovaKarta>
    {
        Torravio.Framework.Application.AXMenuButton TlacitkoVytvorOV;

        public FormPolozkyKObjednani(Torravio.Framework.AXFormTask task = null) : base(task)
        {

        }

        public override void GenerujMenu()
        {
            base.GenerujMenu();

            TlacitkoVytvorOV = PridejTlacitkoAkce("Objednat u dodavatele", TlacitkoVytvorOV_Clicked);
            TlacitkoVytvorOV.ImageName = "Forward";
            TlacitkoVytvorOV.Enabled = true;
        }

        public override void PriAktualizaciMenu()
        {
            base.PriAktualizaciMenu();
        }

        public override void OnRunning(params object[] args)
        {
            base.OnRunning(args);

            // Both handlers are attached after base.OnRunning. CustomCriteria decides which cards
            // load, and DataChanged recomputes the suggestions on each data change.
            Collection.CustomCriteria += Collection_CustomCriteria;
            Collection.DataChanged += Collection_DataLoaded;
        }

        /// <summary>
        /// Works only when Collection.Data is an XPBaseCollection. Changed events are suspended
        /// while the card values below are written, so the many assignments do not raise
        /// notifications one by one.
        /// </summary>
        private void Collection_DataLoaded(object sender, EventArgs e)
        {
            Torravio.Framework.SupervisorCore.ShowWaitWindow("vybírám produkty k objednání ...");

            var sz = Collection.Data as DevExpress.Xpo.XPBaseCollection;

            if (sz != null)
            {
                sz.SuspendChangedEvents();

                var c = sz.Cast<SkladovaKarta>();

                // ------ 1. Krok odstraníme doporučení u všech zaznamů

                foreach (var o in c)
                {
                    // Zeroing first makes each pass start fresh, because the += in step 5 would
                    // otherwise add to the value left by the previous pass.
                    o.MnozstviKObjednani = 0;
                }

                // ------ 2. Krok

                var produkty = DataSpace.Query<Produkt>().Where(x => x.JeSkladovaPolozka
                && x.SkladoveZustatky.Where(y => y.Sklad.VadyNedodelky == false) .Sum(y => y.ZustatekMnozstvi + y.NaCeste - y.MinimalniMnozstvi)
                < (x.Pozadavky.Any(y => y.Uzavreno != true && y.DodanoRadek == null) ? x.Pozadavky.Where(y => y.Uzavreno != true && y.DodanoRadek == null).Sum(y => (int)y.Strana * -1 * y.PotvrzeneMnozstvi) : 0));

                // ------ 3. Krok

                var pozadavky = produkty.SelectMany(x => x.Pozadavky).Where(y => !(y.Uzavreno) && y.DodanoRadek == null).OrderBy(x => x.Doklad.Datum).ThenBy(x => x.Doklad.Oid)
                    .Select(x => new { Produkt = x.Produkt.Oid, Sklad = (x.Sklad.SkladAvizo == null ? x.Sklad.Oid : x.Sklad.SkladAvizo.Oid), x.PotvrzeneMnozstvi, x.Strana, Dodavatel = x.Produkt.Dodavatel.ThisString }).ToList();

                // Each positive minimum quantity becomes an extra Výdej demand with the same shape
                // as the request rows. Its warehouse is mapped to SkladAvizo when one is set, so a
                // minimum is treated like an outstanding issue that the pool must cover.
                var sk = produkty.SelectMany(x => x.SkladoveZustatky).Where(x => x.MinimalniMnozstvi > 0).OrderBy(x => x.Sklad.Oid)
                    .Select(x => new { Produkt = x.Polozka.Oid, Sklad = (x.Sklad.SkladAvizo == null ? x.Sklad.Oid : x.Sklad.SkladAvizo.Oid), PotvrzeneMnozstvi = x.MinimalniMnozstvi, Strana = DruhPrijemVydejEnum.Výdej, Dodavatel = x.Polozka.Dodavatel.ThisString }).ToArray();

                // The minimum rows come after the date-ordered requests. Because the sort in step
                // 5 is stable, that order is kept within each product and Strana, so requests draw
                // from the pool before minimums do.
                pozadavky.AddRange(sk);

                var naCeste = new Dictionary<int, double>();
                var naCestePodleSkladu = new Dictionary<(int, int), double>();
                // These are receipt movements flagged NeskladovyPohyb. Below they are summed per
                // product and warehouse and count as extra incoming quantity for the card with
                // that pair.
                var neskladoveDodavky = DataSpace.Query<PohybProduktu>().Where(x => x.Strana == DruhPrijemVydejEnum.Příjem && x.NeskladovyPohyb);

                if (neskladoveDodavky.Any())
                {
                    naCestePodleSkladu = neskladoveDodavky.GroupBy(x => new { poid = x.Produkt.Oid, soid = x.Sklad.Oid }).ToDictionary(x => (x.Key.poid, x.Key.soid), x => x.Sum(y => y.Mnozstvi));
                }

                // ------ 4. Krok

                foreach (var o in c)
                {
                    // This raises only the pool of this load, not the card's own NaCeste.
                    var naCesteKarty = o.NaCeste;
                    // The lookup uses the card's own warehouse Oid, not the SkladAvizo mapping
                    // that the demands use.
                    if (naCestePodleSkladu.TryGetValue((o.Polozka.Oid, o.Sklad.Oid), out var vyskladneno))
                    {
                        naCesteKarty += vyskladneno;
                    }

                    // The pool per product is the sum over all its loaded cards of
                    // ZustatekMnozstvi + NaCeste + non-stock receipts. For example, cards with 5+1
                    // and 3+0 give a pool of 9.
                    if (!naCeste.ContainsKey(o.Polozka.Oid))
                    {
                        naCeste.Add(o.Polozka.Oid, o.ZustatekMnozstvi + naCesteKarty);
                    }
                    else
                    {
                        naCeste[o.Polozka.Oid] += (o.ZustatekMnozstvi + naCesteKarty);
                    }
                }

                // ------ 5. Krok 

                foreach (var pp in pozadavky.OrderBy(x => x.Produkt).ThenByDescending(x => x.Strana))
                {
                    // Every loaded card of the product takes the supplier text of each demand in
                    // turn, so the last demand processed sets it.
                    foreach (var o in c.Where(x => x.Polozka.Oid == pp.Produkt)) o.Dodavatel = pp.Dodavatel;

                    if (naCeste.ContainsKey(pp.Produkt))
                    {

                        // Výdej demands draw from the pool, while any other Strana adds its
                        // quantity to the pool below.
                        if (pp.Strana == DruhPrijemVydejEnum.Výdej)
                        {
                            // dalsso mnozstvo objednej
                            var oberac = Math.Min(pp.PotvrzeneMnozstvi, Math.Max(0, naCeste[pp.Produkt]));
                            // Guards against a pool already driven to zero or below by earlier
                            // demands; with a negative pool nothing is taken and the full
                            // demand is ordered.
                            if (oberac > 0)
                            {
                                naCeste[pp.Produkt] -= oberac;
                            }

                            // For example, with a pool of 10, a demand of 4 takes 4 and leaves 6
                            // with nothing ordered. A following demand of 8 takes 6, leaves 0 and
                            // orders 2.
                            var potrebaObjednat = pp.PotvrzeneMnozstvi - oberac;

                            if(potrebaObjednat > 0)
                            {
                                // The shortfall goes to the card that matches the demand's product
                                // and its possibly SkladAvizo-mapped warehouse. If no loaded card
                                // has that warehouse, the shortfall is recorded nowhere.
                                var novoVznik = c.FirstOrDefault(x => x.Polozka.Oid == pp.Produkt && x.Sklad.Oid == pp.Sklad);
                                if (novoVznik != null)
                                {
                                    novoVznik.MnozstviKObjednani += potrebaObjednat;
                                }
                            }

                            continue;
                        }

                        naCeste[pp.Produkt] += pp.PotvrzeneMnozstvi;
                        continue;
                    }
                }

                sz.ResumeChangedEvents();

                Torravio.Framework.SupervisorCore.HideWaitForm();
            }
        }

        /// <summary>
        /// Loads only cards of stock items that have a supplier and sit in non-defect warehouses.
        /// The product's stock plus in-transit minus minimum, summed over non-defect warehouses,
        /// must be below its open demand: requests that are not closed and have no DodanoRadek,
        /// each signed by (int)Strana * -1. A product with no open request is compared against 0.
        /// </summary>
        private void Collection_CustomCriteria(object sender, Torravio.Framework.CustomCriteriaEventArgs e)
        {
            var criteria = DevExpress.Xpo.XPQuery<SkladovaKarta>.TransformExpression((DevExpress.Xpo.Session)DataSpace, x => x.Polozka.Dodavatel != null 
                && x.Sklad.VadyNedodelky == false 
                && x.Polozka.JeSkladovaPolozka 
                && x.Polozka.SkladoveZustatky.Where(y => y.Sklad.VadyNedodelky == false).Sum(y => y.ZustatekMnozstvi + y.NaCeste - y.MinimalniMnozstvi)
                    < (x.Polozka.Pozadavky.Any(y => y.Uzavreno != true && y.DodanoRadek == null) ? x.Polozka.Pozadavky.Where(y => y.Uzavreno != true && y.DodanoRadek == null).Sum(y => (int)y.Strana * -1 * y.PotvrzeneMnozstvi) : 0));

            e.Criteria = (DevExpress.Data.Filtering.CriteriaOperator)criteria;
        }

        /// <summary>
        /// Creates a new ObjednavkaVystavena through ChovaniAplikace.ZalozData. When the returned
        /// form is a FormDokladObjednavkyVystavene, it receives the selected cards as a map from
        /// key to suggested quantity. Each key is taken once, and cards whose MnozstviKObjednani is
        /// zero or negative are left out.
        /// </summary>
        private void TlacitkoVytvorOV_Clicked(object sender, EventArgs e)
        {
            if (sender is Torravio.Framework.Application.AXMenuItem menuItem)
            {
                Forms.FormData fce = (Forms.FormData)menuItem.Form;
                var item = ChovaniAplikace.ZalozData(fce, typeof(ObjednavkaVystavena));

                if (item is FormDokladObjednavkyVystavene form)
                {
                    var predat = new Dictionary<int, double>();

                    foreach (var id in fce.SelectedDataObjects)
                    {
                        if (!predat.ContainsKey((int)id.Key))
                        {
                            var mnozstviKobjednani = id.GetValue<double>("MnozstviKObjednani");

                            if (mnozstviKobjednani > 0)
                            {
                                predat.Add((int)id.Key, mnozstviKobjednani);
                            }
                        }
                    }

                    form.KliceSkladovýchKaretKNacteni = predat;
                }
            }
        }
    }
}
