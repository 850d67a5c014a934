/*
 * Limits the Resitel lookup to users active in CRM, either flagged directly or, when their flag is
 * unset, through their role; the filter is set before the base call runs.
 */
using DevExpress.Data.Filtering;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(ResitelUkolu))]
    public class ChovaniResiteleUkolu : ChovaniDatVAplikaci
    {
        public override void NastavHledacek(HledacekInfo info, IAXInteractive zPrvku, string jakoClen, IAXDataDescription data)
        {
            if (jakoClen == nameof(ResitelUkolu.Resitel))
                info.Criteria = CriteriaOperator.Parse($"AktivniCRM==true or (AktivniCRM==null and Role.AktivniCRM)");
            base.NastavHledacek(info, zPrvku, jakoClen, data);
        }
    }
}
