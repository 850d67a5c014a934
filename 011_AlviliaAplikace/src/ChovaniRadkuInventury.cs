/*
 * Filters lookups on stock-inventory rows: the product lookup uses the criteria text stored on the
 * row's inventory, and the series lookup is limited to the row's product.
 */
using Torravio.Framework;
using DevExpress.Data.Filtering;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(RadekInventuryZasob))]
    public class ChovaniRadkuInventury : ChovaniDatVAplikaci
    {
        public override void NastavHledacek(HledacekInfo info, IAXInteractive zPrvku, string jakoClen, IAXDataDescription data)
        {
            if (data is RadekInventuryZasob)
            {
                var radek = data as RadekInventuryZasob;

                if (jakoClen == "Produkt")
                {
                    // The text is parsed in the inventory's Space; if there is no inventory, no
                    // text or no parsed result, info.Criteria keeps its current value.
                    var criteria = radek.Inventura?.CriteriaText?.ToCriteria(radek.Inventura.Space);
                    if (criteria != null)
                    {
                        info.Criteria = criteria;
                    } 
                    
                }

                if (jakoClen == "Serie" && radek.Produkt != null)
                {
                    // ANDs the product's Oid onto any criteria already present.
                    info.Criteria = info.Criteria & new BinaryOperator("Produkt.Oid", radek.Produkt?.Oid);
                }
            }

            base.NastavHledacek(info, zPrvku, jakoClen, data);
        }
    }
}
