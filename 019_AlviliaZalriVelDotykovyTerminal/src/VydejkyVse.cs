/*
 * A Pohyby list of all Vydejka documents; taps open nothing.
 */
namespace Alvilia.ZalriVel.DotykovyTerminal
{
    /// <summary>All issue slips.</summary>
    public class VydejkyVse : Pohyby
    {
        public VydejkyVse()
        {
            this.sethelper<Alvilia.Aplikace.Vydejka>(null);
        }
    }
}
