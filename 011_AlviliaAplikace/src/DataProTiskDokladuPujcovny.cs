/*
 * Holds one row of the print table: the stock document, its type name, its warehouse name, whether
 * to print it and how many copies.
 */
using System;

namespace Alvilia.Aplikace
{
    public class DataProTiskDokladuPujcovny
    {
        public Doklad Doklad { get; set; }
        public string Nazev { get; set; }
        public string NaSkladNazev { get; set; }
        public DateTime? Datum { get; set; }
        public string Poznamka { get; set; }
        public bool Vytisknout { get; set; }
        public int PocetVytisku { get; set; }
        public string Report { get; set; }
    }
}
