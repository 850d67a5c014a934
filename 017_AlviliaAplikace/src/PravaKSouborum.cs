/*
 * Limits which Soubor records are returned to non-private files and private files whose Uzivatele
 * contain an entry for the signed-in user's Oid. Unlike the folder criterion, no role match is
 * considered.
 */
namespace Alvilia.Aplikace
{
    [Torravio.Framework.AXProxyAttribute(new System.Type[] {
        typeof(Soubor)})]
    public class PravaKSouborum : PravaKDatum
    {
        public PravaKSouborum(Torravio.Framework.AXSpace dataSpace) :
                base(dataSpace)
        {
        }

        public override DevExpress.Data.Filtering.CriteriaOperator GetTypeCriteria()
        {
            return !new DevExpress.Data.Filtering.BinaryOperator(nameof(Soubor.Soukromy), true)
                                | new DevExpress.Data.Filtering.ContainsOperator(nameof(Soubor.Uzivatele),
                                        new DevExpress.Data.Filtering.BinaryOperator(nameof(UzivatelSlozky.Uzivatel) + "." + nameof(Uzivatel.Oid), Uzivatel.OidPrihlasenehoUzivatele));
        }
    }
}
