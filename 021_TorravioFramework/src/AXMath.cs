/*
 * Extension methods that round half away from zero. For example, 2.5.Round() gives 3 and
 * -2.5.Round() gives -3, whereas Math.Round(2.5) gives 2.
 */
using System;

namespace Torravio.Framework
{
    public static class AXMath
    {
        public static double Round(this double value, int digits = 0)
        {
            return Math.Round(value, digits, MidpointRounding.AwayFromZero);
        }

        public static decimal Round(this decimal value, int digits = 0)
        {
            return Math.Round(value, digits, MidpointRounding.AwayFromZero);
        }
    }
}
