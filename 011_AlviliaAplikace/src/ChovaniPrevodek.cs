/*
 * Limits the Serie lookup on a Prevodka to entries whose Produkt.Oid equals the Prevodka's
 * product.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Data.Filtering;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(Prevodka))]
    public class ChovaniPrevodek : ChovaniDokladu
    {
        public override void NastavHledacek(HledacekInfo info, IAXInteractive zPrvku, string jakoClen, IAXDataDescription data)
        {
            if (jakoClen == "Serie" && data is Prevodka prevodka)
            {
                // The new criteria replace any existing ones. With no Produkt, the compared value
                // is null.
                info.Criteria = new BinaryOperator("Produkt.Oid", prevodka.Produkt?.Oid);
            }
            base.NastavHledacek(info, zPrvku, jakoClen, data);
        }
    }
}
