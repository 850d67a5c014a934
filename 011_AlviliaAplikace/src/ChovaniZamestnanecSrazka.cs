/*
 * Narrows the wage-type lookup on an employee deduction. Only types in the SrážkyZeMzdy group are
 * offered, sorted by Kod; other members keep the base lookup.
 */
using Alvilia.Aplikace.Forms;
using DevExpress.Data.Filtering;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(ZamestnanecSrazka))]
    public class ChovaniZamestnanecSrazka : ChovaniDatVAplikaci
    {
        public override void NastavHledacek(HledacekInfo info, IAXInteractive zPrvku, string jakoClen, IAXDataDescription data)
        {
            base.NastavHledacek(info, zPrvku, jakoClen, data);
            if (jakoClen == "DruhMzdy" && data is ZamestnanecSrazka)
            {
                info.Criteria = new BinaryOperator("Skupina", SkupinaDruhuMezdEnum.SrážkyZeMzdy);
                info.KdeRadit = "Kod";
            }
        }
    }
}
