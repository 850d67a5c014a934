using System;

namespace Alvilia.Aplikace
{
    // Třída atributu pro specifikaci názvu pole
    public class KeywordsAttribute : Attribute
    {
        /// <summary>
        /// NazevPoleSFulltextem is set by name in the attribute usage.
        /// </summary>
        public KeywordsAttribute()
        {
        }

        // Vlastnost pro uložení názvu pole
        public string NazevPoleSFulltextem { get; set; }
    }
}
