/*
 * For UcetniMesic lookups, sets the sort member to Cislo first, so the base NastavHledacek
 * receives info already carrying it.
 */
using Torravio.Framework;
using System;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(UcetniMesic))]
    public class ChovaniMesicu : ChovaniDatVAplikaci<UcetniMesic>
    {
        public override void NastavHledacek(HledacekInfo info, IAXInteractive zPrvku, String jakoClen, IAXDataDescription data)
        {
            info.KdeRadit = "Cislo";
            base.NastavHledacek(info, zPrvku, jakoClen, data);
        }
    }
}
