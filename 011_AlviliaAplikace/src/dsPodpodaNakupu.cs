/*
 * Lists the open purchase requests for stock products for the purchasing grid, each with its
 * document, supplier, warehouse, signed quantity and expected delivery date. The amount is shown
 * only when the user's data rights allow it.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Framework.Core;
using DevExpress.Xpo;
using System;
using System.Linq;

namespace Alvilia.Aplikace
{
    public class DSPodpodaNakupu : AXQuerableDataSource<PozadavekNaProdukt>
    {
        public DSPodpodaNakupu(AXForm form, string name = null) : base(form, name)
        {


        }

        protected override IQueryable GetQuerySelectPart(IQueryable<PozadavekNaProdukt> query)
        {
            var rights = DataSpace.GetIAXObjectRights(typeof(PozadavekNaProdukt));
            // Both rights are read before the query is built; Castka is returned only when
            // the amount is visible to the user.
            bool castkaVisible = (bool)rights.HasDataRight(RightEnum.Visible, "CastkaSklad", null);
            bool marzeVisible = (bool)rights.HasDataRight(RightEnum.Visible, "MarzeCastka", null);
            // Only requests that are not closed and whose product is a stock item are listed.
            // Quantity is negated unless Strana is 1, so 5 becomes -5. Delivery is today plus the
            // product's availability, so 3 days gives today plus three.
            return query.Where(x => x.Uzavreno == false && x.Produkt.JeSkladovaPolozka).Select(x => new
            {
                Oid = x.Oid,
                Doklad = x.Doklad.ThisString,
                DokladOid = x.Doklad.Oid,
                Dodavatel = x.Produkt.Dodavatel.ThisString,
                Produkt = x.Produkt.Nazev,
                Sklad = x.Sklad.Nazev,
                Castka = castkaVisible ? x.CastkaSDph : 0,
                Mnozstvi = (int)x.Strana == 1 ? x.Mnozstvi : -x.Mnozstvi,
                Datum = x.Doklad.DatumDo,
                DatumDodaniProduktu = DateTime.Today.AddDays(x.Produkt.Dostupnost.DostupnostVDnech)
            });
        }
    }
}
