/*
 * Makes every lookup for contact categories use a checked lookup, whatever the member or data.
 */
using Torravio.Framework;

#nullable enable
namespace Alvilia.Aplikace
{
    [AXProxyAttribute(typeof(KategorieKontaktu))]
    public class ChovaniKategoriiKontaktu : ChovaniDatVAplikaci
    {
        public override AXLookupInfoBase DefinujInfoHledacku(IAXInteractive proPrvek, string jakoClen, IAXDataDescription data)
        {
            return new AXCheckedLookupInfo(proPrvek);
        }
    }
}
