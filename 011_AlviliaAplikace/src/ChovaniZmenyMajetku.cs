/*
 * Narrows the asset lookup on a property change. For the MajetekZ member, any criteria from the
 * base are replaced: only assets without DatumVyrazeni are offered, and only those whose JeDrobny
 * flag equals the change's own flag.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(ZmenaMajetku))]
    public class ChovaniZmenyMajetku: ChovaniDokladu
    {
        public override void NastavHledacek(HledacekInfo info, IAXInteractive zPrvku, string jakoClen, IAXDataDescription data)
        {
            base.NastavHledacek(info, zPrvku, jakoClen, data);
            var zm = data as ZmenaMajetku;
            if (zm != null && jakoClen == "MajetekZ")
            {
                info.Criteria = new NullOperator("DatumVyrazeni");
                if (zm.JeDrobny)
                info.Criteria &= new BinaryOperator("JeDrobny", true);
                else
                    info.Criteria &= !new BinaryOperator("JeDrobny", true);
            }
        }
        
    }
}
