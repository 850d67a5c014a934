/*
 * A plain row of a date, double quantities for stock, receipt, issue and available amounts, and a
 * description.
 */
using System;

namespace Alvilia.Aplikace
{
    public class RadekDostupnostZbozi
    {
        public DateTime Datum { get; set; }
        public double Skladem { get; set; }
        public double Prijem { get; set; }
        public double Vydej { get; set; }
        public double KDispozici { get; set; }
        public string Popis { get; set; }
    }
}
