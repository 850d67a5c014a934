/*
 * Sets up lookups for PolozkaSaldokonta. With no member context, the filter is named Neuhrazené
 * and keeps items whose CastkaZbyvaUhradit is non-zero. When picking BankovniUcet for an item that
 * has a Subjekt, only records whose Subjekt.Oid equals that subject's Oid are listed. The base
 * NastavHledacek is never called.
 */
using Torravio.Framework.Core;
using Torravio.Framework;


namespace Alvilia.Aplikace
{
    [AXProxyAttribute(typeof(PolozkaSaldokonta))]
    public class ChovaniPolozkySalda : ChovaniDatVAplikaci
    {
        public override void NastavHledacek(HledacekInfo info, IAXInteractive zPrvku, string jakoClen, IAXDataDescription data)
        {
            if(jakoClen == null) {
                info.NazevFiltruHledacku = "Neuhrazené";
                info.Criteria = new DevExpress.Data.Filtering.BinaryOperator("CastkaZbyvaUhradit", 0, DevExpress.Data.Filtering.BinaryOperatorType.NotEqual);
            }
            if(jakoClen == "BankovniUcet") {
                var data2 = data as PolozkaSaldokonta;
                if(data2!= null && data2.Subjekt != null) {
                    info.Criteria = new DevExpress.Data.Filtering.BinaryOperator("Subjekt.Oid", data2.Subjekt.Oid);
                }
            }
        }
    }
}
