using System;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Řídící třída starající se o vzhled
    /// </summary>
    public class BarvaAttribute : Attribute
    {
        /// <summary>
        /// Null when the colour is given as a text path instead.
        /// </summary>
        public int? Barva;

        /// <summary>
        /// Také je možné používat text '~System.Windows.Media.Brushes.Transparent~'
        /// </summary>
        public string CestaKBarve;
        /// <param name="barva">barva pomocí OLE.. CSS</param>
        public BarvaAttribute(int barva)
        {
            Barva = barva;
        }
        public BarvaAttribute(string cestaKBarve)
        {
            CestaKBarve = cestaKBarve;
        }
    }
}
