/*
 * Narrows two lookups on a work report before handing over to the base behaviour. Employees are
 * limited to those with no end date, and subjects to those flagged as subcontractor or employee.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Data.Filtering;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(VykazPrace))]
    public class ChovaniVykazuPrace : ChovaniDokladu
    {
        public override void NastavHledacek(HledacekInfo info, IAXInteractive zPrvku, string jakoClen, IAXDataDescription data)
        {
            if (jakoClen == nameof(VykazPrace.Zamestnanec))
            {
                // The IS NULL condition on DatumUkonceni hides employees who have an end date, and
                // it is ANDed with any existing criteria.
                info.Criteria &= new NullOperator(nameof(Zamestnanec.DatumUkonceni));
            }

            if (jakoClen == nameof(VykazPrace.Subjekt))
            {
                // ve výkazu prací se zobrazí pouze zaměstnanec nebo subdodavatel
                info.Criteria &= new BinaryOperator(nameof(Subjekt.JeSubdodavatel), true) | new BinaryOperator(nameof(Subjekt.JeZamestnanec), true);
            }
            // The base runs after these filters are set, so it receives the narrowed criteria.
            base.NastavHledacek(info, zPrvku, jakoClen, data);
        }
    }
}
