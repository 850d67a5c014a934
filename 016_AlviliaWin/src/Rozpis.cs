/*
 * Plain settable data with no logic. Its coordinate pair stays zero and its nullable route totals,
 * a TimeSpan and a double, stay null until a caller assigns them.
 */
using System;

namespace Alvilia.Win
{
   public  class Rozpis
    {
        public int Oid { get; set; }
        public DateTime Datum { get; set; }
        public string Auto { get; set; }
        public double Nosnost { get; set; }
        public Double Latitude { get; set; }
        public Double Longitude { get; set; }
        public string Text { get; set; }
        public TimeSpan? CasTrasyCelkem { get; set; }
        public double? DelkaTrasyCelkem { get; set; }
    }
}
