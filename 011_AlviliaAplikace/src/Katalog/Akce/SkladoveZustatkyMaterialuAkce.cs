using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using Torravio.Framework;

namespace Alvilia.Aplikace.Katalog.Akce
{
    public class SkladoveZustatkyMaterialuAkce: PojmenovanaAkceVazby<SkladovaKarta>
    {
        /// <summary>
        /// Vrací filtr vazby podle klíčů vybraných dat volajícího prvku.
        /// </summary>
        public override CriteriaOperator DejFiltrVazby()
        {
            // Stock cards of the selected items, matched through Polozka.Oid.
            return new InOperator("Polozka.Oid", DejKliceVybranychDatVolajicihoPrvku());
        }
    }
}
