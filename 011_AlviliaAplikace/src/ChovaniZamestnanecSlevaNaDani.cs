/*
 * Narrows the lookup used to pick the discount type on an employee tax discount. Choices are
 * limited to the same Rok as the discount's employee year, the Nazev column is displayed, and
 * results are sorted by Kod.
 */
using Alvilia.Aplikace.Forms;
using DevExpress.Data.Filtering;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(ZamestnanecSlevaNaDani))]
    public class ChovaniZamestnanecSlevaNaDani : ChovaniDatVAplikaci
    {
        public override void NastavHledacek(HledacekInfo info, IAXInteractive zPrvku, string jakoClen, IAXDataDescription data)
        {
            base.NastavHledacek(info, zPrvku, jakoClen, data);
            if (jakoClen == "DruhSlevy")
            {
                if (data is ZamestnanecSlevaNaDani sleva)
                {
                    ZamestnanecRok? zamestnanec = sleva.ZamestnanecRok;
                    // Without an employee year, the base lookup settings stay as they are.
                    if (zamestnanec != null)
                    {
                        info.Criteria = new BinaryOperator("Rok", zamestnanec.Rok);
                        info.NazevZobrazovanehoSloupce = "Nazev";
                        info.KdeRadit = "Kod";
                    }
                }
            }
        }
    }
}
