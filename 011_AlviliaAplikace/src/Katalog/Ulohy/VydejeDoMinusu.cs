using System;

namespace Alvilia.Aplikace.Katalog.Ulohy
{
    /// <summary>
    /// Jeden výdejový záznam, který by vedl produkt do mínusu.
    /// </summary>
    public class VydejeDoMinusu
    {
        public string? SkupinaSkladuKod { get; set; }
        public string? SkupinaSkladuNazev { get; set; }
        public string? ProduktKod { get; set; }
        public string? ProduktNazev { get; set; }
        /// <summary>
        /// Balances are doubles, so fractional quantities fit; the gap from ZustatekPred to
        /// ZustatekPo is the issued amount, e.g. 3 before, -2 after.
        /// </summary>
        public double ZustatekPred { get; set; }
        public double ZustatekPo { get; set; }
        public DateTime datum { get; set; }
        public string? doklad { get; set; }
    }
}
