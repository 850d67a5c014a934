/*
 * Attribute carrying one ModulEnum value, set through the constructor.
 */
using System;

namespace Alvilia.Aplikace
{
    public class ModulyAttribute : Attribute
    {
        public ModulEnum Moduly { get; set; }

        public ModulyAttribute(ModulEnum moduly)
        {
            Moduly = moduly;
        }
    }
}
