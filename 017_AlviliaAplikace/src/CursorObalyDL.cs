/*
 * Plain holder pairing a packaging product with two quantities.
 */
using System;

namespace Alvilia.Aplikace
{
    public class CursorObalyDL
    {
        public Produkt Obal { get; set; }
        public Double Mnozstvi { get; set; }
        public double MnozstviVObalu { get; set; }
    }
}
