using System;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Označuje předefinovanou třídu. Bude při definování třídy ignorována.
    /// </summary>
   public class SablonaAttribute: Attribute
   {
   }
}
