/*
 * Email message activities offer no creatable data types: the returned creation list is always
 * empty.
 */
using Torravio.Framework;
namespace Alvilia.Aplikace
{
    [AXProxy(typeof(EmailovaZprava))]
    public class ChovaniEmailu: ChovaniAktivitVAplikaci
    {
        public override IList<Type> DejTypyDatZalozitelnych(IAXInteractive zPrvku)
        {
            return new List<Type>();
        }
    }
}
