/*
 * Registers filter conditions for product, amount and document date. In the "Za položku" variant
 * it totals movements whose Strana converts to -1 per product. It then keeps only the products
 * whose net sale sum exceeds the amount condition, and returns code, name, unit, MS name, cost,
 * sale amount and quantity for each.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Alvilia.Aplikace.Katalog.Ulohy
{
    public class FormSestavaProdejMaterialuDlePolozky : Forms.FormSestavaTyp2<PohybProduktu>
    {
        protected override void Init()
        {
            base.Init();
            this.Podminky.PridejPodminku<Produkt>("Produkt", "Produkt");

            Forms.PodminkaSestavy<decimal> cena = this.Podminky.PridejPodminku<decimal>("Částka", 
                "CastkaBezDph");
            // The amount condition takes a single value rather than a list, because DejData
            // compares each product's sum against one threshold.
            if (cena != null)
                cena.PovolitSeznam = false;
            this.Podminky.PridejPodminku<DateTime?>("Datum", "Doklad.Datum");
        }

        public override IList DejData()
        {
            object vysledek = null;
            // The result list is built only when the chosen variant is exactly "Za položku".
            if (this.ZvolenaVarianta == "Za položku")
            {
                var zaMesic = DejQuery().Where(
                        p => (int)p.Strana == -1)
                    .GroupBy(p => p.Produkt.Oid);

                // The comparison is strict. With a condition of 1000, a product selling 1500 in
                // total is kept and one selling exactly 1000 is dropped.
                var mm = zaMesic.Where(
                    g => g.Sum(x => x.CastkaBezDph) > Podminky.DejHotnotuPodminy<decimal>("Částka"));

                vysledek = mm.Select(g => new
                {
                    PolozkaKod = g.Max(x => x.Produkt.Kod),
                    PolozkaNazev = g.Max(x => x.Produkt.Nazev),
                    Jednotka = g.Max(x => x.Produkt.Jednotka.Kod),
                    MS = g.Max(x => x.Produkt.MS.Nazev),
                    CastkaSklad = g.Sum(x => x.CenaNaklad),
                    CastkaProdej = g.Sum(x => x.CastkaBezDph),
                    Mnozstvi = g.Sum(x => x.Mnozstvi)
                }).ToList();
            }

            return (IList)vysledek;
        }

        public override List<string> DejVarianty()
        {
            // These strings must match the variant name that DejData compares against, character
            // for character.
            return new List<string>() { "Za položku", "jina" };
        }
    }
}
