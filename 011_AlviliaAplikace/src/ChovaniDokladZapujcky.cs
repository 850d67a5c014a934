/*
 * Acts as the behaviour proxy for DokladZapujcky. A jump from the FakturakDL member opens the
 * issued invoice stored in FakturakDLOid. Any other member, or an oid of zero or less, falls
 * through to the base handling.
 */
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(DokladZapujcky))]
    public class ChovaniDokladZapujcky : ChovaniDatVAplikaci
    {
        public override void OdskocZDat(object data, string jakodClen, IAXDataDescription dat, IAXInteractive zPrvku)
        {
            if (jakodClen == "FakturakDL")
            {
                int oid = dat.GetValue<int>("FakturakDLOid");
                if (oid > 0)
                {
                    ChovaniAplikace.ZobrazData(typeof(FakturaVystavena), oid);
                    return;
                }
            }
            base.OdskocZDat(data, jakodClen, dat, zPrvku);
        }
    }
}
