using System;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Člen, na kterém jiný člen závisí.
    /// </summary>
    public class OvlivnujeVypocetAttribute : Attribute
    {
        internal string[] cleny;

        /// <param name="clenu">Členy, jejichž výpočet člen ovlivňuje.</param>
        public OvlivnujeVypocetAttribute(params string[] clenu)
        {
            if (clenu == null)
            {
                // Passing an explicit null leads here. With no arguments, params already gives an
                // empty array.
                cleny = new string[0];
                return;
            }
            // The caller's array is stored without copying, so later changes to it show through.
            cleny = clenu;
        }
    }
}
