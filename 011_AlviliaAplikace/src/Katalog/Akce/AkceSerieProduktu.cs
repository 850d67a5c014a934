using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using Torravio.Framework;
using Torravio.Framework.Application;

namespace Alvilia.Aplikace.Katalog.Akce
{
    [AXProxy]
    public class AkceSerieProduktu : PojmenovanaAkceVazby<Serie>
    {
        /// <summary>
        /// Vrací filtr vazby podle klíčů vybraných dat volajícího prvku.
        /// </summary>
        public override CriteriaOperator DejFiltrVazby()
        {
          // Series of the selected products.
          return new InOperator("Produkt.Oid", DejKliceVybranychDatVolajicihoPrvku());
        }
    }
}
