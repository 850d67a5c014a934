/*
 * Lists ZalohaVystavena rows whose Objednavka has a Doklad whose Oid is one of the selected keys.
 */
using Torravio.Framework;
using DevExpress.Data.Filtering;

namespace Alvilia.Aplikace.Doklady.Akce
{
    [AXProxy]
    public class AkceZalohyObjednavkyDosle : PojmenovanaAkceVazby<ZalohaVystavena>
    {
        public override CriteriaOperator DejFiltrVazby()
        {
            return new InOperator("Objednavka.Doklad.Oid", DejKliceVybranychDatVolajicihoPrvku());
        }
    }
}
