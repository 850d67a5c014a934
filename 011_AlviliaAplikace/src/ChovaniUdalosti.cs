/*
 * Event activities offer only the Udalost type for creation, as a fresh one-item list.
 */
using Torravio.Framework;
namespace Alvilia.Aplikace
{
    [AXProxy(typeof(Udalost))]
    public class ChovaniUdalosti: ChovaniAktivitVAplikaci
    {
        public override System.Collections.Generic.IList<System.Type> DejTypyDatZalozitelnych(IAXInteractive zPrvku)
        {
            return new List<System.Type>() { typeof(Udalost) };
        }
    }
}
