using System.Collections.Generic;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Pokud Form chce nastavovat  filter dotazovane akce properform 
    /// a akce je specializovana , pak forma musi tento kontrakt splnit
    /// </summary>
    public interface IAkceForm
    {
        /// <summary>
        /// Receives the data descriptions that the form uses as the filter for a specialised
        /// action.
        /// </summary>
        void SetFiltr(IEnumerable<IAXDataDescription> filtr);
    }
}
