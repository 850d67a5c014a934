using System;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Atribut informující, že se logování má potlačit.
    /// </summary>
    public class NelogovatAttribute : Attribute
    {
    }
}
