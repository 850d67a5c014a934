/*
 * Builds a filter of series on which the caller's selected products have a positive total
 * quantity.
 */
using System;
using System.Linq;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using Torravio.Framework;
using Torravio.Framework.Application;

namespace Alvilia.Aplikace.Katalog.Akce
{
    [AXProxy]
    public class AkceDosptupnostProduktuNaSerii : PojmenovanaAkceVazby<Serie>
    {
        /// <summary>
        /// Vrací filtr sérií s kladným množstvím vybraných produktů.
        /// </summary>
        public override CriteriaOperator DejFiltrVazby()
        {
            using (var uowRetezec = SupervisorCore.GetSession())
            {
                var isSelectedList =DejKliceVybranychDatVolajicihoPrvku(); 
                // Takes configuration items whose product is among the selected keys and groups
                // them by series Oid. It keeps a series when its summed Mnozstvi is above 0, so a
                // series whose movements sum to zero or less is excluded.
                var isProduct = uowRetezec.Query<PolozkaKonfigurace>().Where(x => isSelectedList.Contains(x.Konfigurace.PohybProduktu.Produkt.Oid)).GroupBy(x=>x.Konfigurace.PohybProduktu.Serie.Oid).Where(g=>g.Sum(y=>y.Mnozstvi)>0).Select(g=>g.Key);
                return  new InOperator("Oid", isProduct);
            }
        }
    }
}
