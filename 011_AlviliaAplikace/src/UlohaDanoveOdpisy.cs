/*
 * Defines the tax depreciation task by its name and caption and returns a new FormDanoveOdpisy
 * bound to it.
 */
using static Torravio.Framework.SupervisorCore;

namespace Alvilia.Aplikace
{
    public class UlohaDanoveOdpisy : Uloha
    {
        public UlohaDanoveOdpisy()
        {
            Name = "UlohaDanoveOdpisy";
            Caption = "Daňové odpisy";
        }

        protected override object GetFormInternal()
        {
            return new FormDanoveOdpisy(this);
        }
    }
}
