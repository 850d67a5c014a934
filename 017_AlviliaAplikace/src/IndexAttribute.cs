using System;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Pořadí členu mezi klíčovými členy číselníku.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
    public class IndexAttribute : Attribute
    {
        public IndexAttribute(int poradi)
        {
            Poradi = poradi;
        }

        public int Poradi { get; }
    }
}
