/*
 * Plain data holder with two integer ids and their matching codes, a currency string, and a date
 * and amount that may be null.
 */
using System;

namespace Alvilia.Aplikace.Katalog.Ulohy
{
    public class CursorKontrolaNakupuPR
    {

        public int prijemkaOid { get; set; }
        public int fakturaOid { get; set; }
        public DateTime? Datum { get; set; }
        public string prijemkaKod { get; set; }
        public string fakturaKod { get; set; }
        public decimal? castka { get; set; }
        public string mena { get; set; }
        /// <summary>
        /// Leaves both ids at zero and every other property null until set.
        /// </summary>
        public CursorKontrolaNakupuPR() { }
    }
}
