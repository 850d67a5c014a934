/*
 * Supplies lookup definitions for Role members: a checklist lookup of Uzivatel for Uzivatele,
 * checked-enum lookups for VychoziPravoKUloham and VychoziPravoKRadam, and the base class
 * behaviour for any other member name.
 */
using Torravio.Framework;

namespace Alvilia.Aplikace.Spravce.Data
{
    [AXProxy(typeof(Role))]
    public class ChovaniRoli : ChovaniDatVAplikaci
    {
        public override AXLookupInfoBase DefinujInfoHledacku(IAXInteractive proPrvek, string jakoClen, IAXDataDescription data)
        {
            if (jakoClen == "Uzivatele")
                return new ZaskrtavaciHledacekInfo<Uzivatel,Role>(proPrvek,null);
            if (jakoClen == "VychoziPravoKUloham")
                return new AXCheckedEnumLookupInfo(proPrvek);
            if (jakoClen == "VychoziPravoKRadam")
                return new AXCheckedEnumLookupInfo(proPrvek);
            
            return base.DefinujInfoHledacku(proPrvek, jakoClen, data);
        }
    }
}
