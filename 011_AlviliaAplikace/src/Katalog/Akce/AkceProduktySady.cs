using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using Torravio.Framework;

namespace Alvilia.Aplikace.Katalog.Akce
{
    public class AkceProduktySady : PojmenovanaAkceVazby<PolozkaSady>
    {
        /// <summary>
        /// Vrací filtr vazby podle klíčů vybraných dat volajícího prvku.
        /// </summary>
        public override CriteriaOperator DejFiltrVazby()
        {
          // Members of the selected sets.
          return new InOperator("Sada.Oid", DejKliceVybranychDatVolajicihoPrvku());
        }
    }
}
