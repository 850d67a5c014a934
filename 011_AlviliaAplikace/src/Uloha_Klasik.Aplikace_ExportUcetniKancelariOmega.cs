/*
 * Task captioned "Export OMEGA" in its constructor whose form is a FormExportUcetniKancelariOmega.
 */
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    public class UlohaExportUcetniKancelariOmega : Uloha
    {
        #region Konstruktor

        /// <summary>
        /// Konstruktor.
        /// </summary>
        public UlohaExportUcetniKancelariOmega()
        {
            Caption = "Export OMEGA";
        }

        #endregion Konstruktor

        #region Protected Methods

        /// <summary>
        /// Each call builds a new form instance, passing null as its constructor argument.
        /// </summary>
        protected override object GetFormInternal() => new FormExportUcetniKancelariOmega(null);

        #endregion Protected Methods
    }
}
