/*
 * Narrows the Pokladna lookup of UzaverkaPokladny to registers whose Stredisko matches the
 * Stredisko of the logged-in user's role. The base runs first, so this criteria replaces any it
 * set; with no user, role or Stredisko the base lookup stays as it was.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Data.Filtering;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(Alvilia.Aplikace.UzaverkaPokladny))]
    public class ChovaniUzaverkaPokladny : ChovaniDatVAplikaci
    {
        public override void NastavHledacek(HledacekInfo info, IAXInteractive zPrvku, string jakoClen, IAXDataDescription data)
        {
            base.NastavHledacek(info, zPrvku, jakoClen, data);
            
            if(jakoClen == nameof(UzaverkaPokladny.Pokladna))
            {
                var stredisko = Uzivatel.PrihlasenehyUzivatel?.Role?.Stredisko;
                if(stredisko != null)
                    info.Criteria = new BinaryOperator(nameof(Pokladna.Stredisko) + "." + nameof(Stredisko.Oid), stredisko.Oid);
            }
        }
    }
}
