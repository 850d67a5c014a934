using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using Torravio.Framework;

namespace Alvilia.Aplikace.Katalog.Akce
{
    public class CenyMaterialuAkce : PojmenovanaAkceVazby<CenaProduktu>
    {
        /// <summary>
        /// Vrací filtr vazby podle klíčů vybraných dat volajícího prvku.
        /// </summary>
        public override CriteriaOperator DejFiltrVazby()
        {
          var isSelectedList = DejKliceVybranychDatVolajicihoPrvku();
          // Prices of the selected products, matched through Produkt.Oid.
          return new InOperator("Produkt.Oid", isSelectedList);       
        }
    }
}
