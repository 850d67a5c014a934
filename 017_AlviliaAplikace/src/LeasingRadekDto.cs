using System;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Obsahuje peněžní výraz
    /// </summary>
    public class LeasingRadekDto
    {
        /// <summary>
        /// datum úhrady
        /// </summary>
        public DateTime Datum { get; set; }
        /// <summary>
        /// částka umoření
        /// </summary>
        public decimal Umoreni { get; set; }
        /// <summary>
        /// úrok
        /// </summary>
        public decimal Urok { get; set; }
        /// <summary>
        /// pojištění
        /// </summary>
        public decimal Pojisteni { get; set; }
        /// <summary>
        /// celková částka
        /// </summary>
        public decimal Celkem { get; set; }
        /// <summary>
        /// číslo smlouvy
        /// </summary>
        public string CisloSmlouvy { get; set; }
        /// <summary>
        /// Parameterless constructor left explicit so the row can be created and filled by property
        /// setters alone.
        /// </summary>
        public LeasingRadekDto()
        { }
    }
}
