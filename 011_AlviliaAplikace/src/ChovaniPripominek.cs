/*
 * Makes reminders open in their own card action for editing.
 */
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Chování pro objekt připomínky.
    /// </summary>
    [AXProxy(typeof(Pripominka))]
    public class ChovaniPripominek : ChovaniDatVAplikaci
    {
        public override Akce DejAkciOpravyDat(IAXInteractive zPrvku)
        {
            // Opens in the Oprava state for Pripominka data.
            return new AkceKartyPripominky() { TypDat = typeof(Pripominka), VeStavu = TypPraceSDatyEnum.Oprava };
        }
    }
}
