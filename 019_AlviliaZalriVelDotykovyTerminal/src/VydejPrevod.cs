/*
 * A Pohyby list of Prevodka documents; taps open nothing, since only receipts open.
 */
namespace Alvilia.ZalriVel.DotykovyTerminal
{
    /// <summary>The transfers between stores.</summary>
    public class VydejPrevod : Pohyby
    {
        public VydejPrevod()
        {
            this.sethelper<Alvilia.Aplikace.Prevodka>(null);
        }
    }
}
