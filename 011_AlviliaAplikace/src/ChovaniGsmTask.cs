/*
 * Narrows the lookup for a GsmTask's Ridic member to records with CiziOid set, on top of the
 * criteria the base behaviour already built.
 */
using static Alvilia.Aplikace.SupervisorKlasikCore;
using DevExpress.Data.Filtering;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(GsmTask))]
    public class ChovaniGsmTask : ChovaniDatVAplikaci
    {
        public override void NastavHledacek(HledacekInfo info, IAXInteractive zPrvku, string jakoClen, IAXDataDescription data)
        {
            base.NastavHledacek(info, zPrvku, jakoClen, data);

            if (jakoClen == "Ridic" && data is GsmTask gt)
            {
                // ANDs the extra condition onto the existing criteria instead of replacing them.
                info.Criteria = info.Criteria & CriteriaOperator.Parse("CiziOid Is Not Null");
            }
        }
    }
}
