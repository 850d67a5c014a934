using Alvilia.Aplikace.Core;

namespace Alvilia.Aplikace.Katalog.Ulohy
{
    /// <summary>
    /// Zobrazuje sestavu zařazeného majetku.<br></br>
    /// Obsahuje parametry, které lze měnit.
    /// </summary>
    public class SestavaZarazeniMajetku : Uloha
    {
        /// <summary>
        /// Zobrazuje sestavu zařazeného majetku.<br></br>
        /// Obsahuje parametry, které lze měnit.
        /// </summary>
        public SestavaZarazeniMajetku()
        {
            // The title is fixed here and never depends on report parameters.
            Caption = "Zařazení dlouhodobého majetku";
        }

        /// <summary>
        /// Returns a new form on every call, so each opening of the task starts with the report's
        /// own parameters rather than values kept from an earlier opening.
        /// </summary>
        protected override object? GetFormInternal()
        {
            return new FormSestavaZarazeniMajetku();
        }
    }
}
