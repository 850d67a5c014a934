using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using Torravio.Framework;
using Torravio.Framework.Application;

namespace Alvilia.Aplikace.Katalog.Akce
{
    [AXProxy]
    public class AkceProduktVSadach : PojmenovanaAkceVazby<PolozkaSady>
    {
        /// <summary>
        /// Vrací filtr vazby podle klíčů vybraných dat volajícího prvku.
        /// </summary>
        public override CriteriaOperator DejFiltrVazby()
        {
          // Sets that contain the selected items as members.
          return new InOperator("Polozka.Oid", DejKliceVybranychDatVolajicihoPrvku());
        }
    }
}
