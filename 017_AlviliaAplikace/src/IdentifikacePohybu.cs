using System;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// What a price lookup for a stock movement is about: movement type, warehouse, supplier (legal
    /// subject), date and quantities, and whether the receipt keeps a fixed exchange rate.
    /// </summary>
    public class IdentifikacePohybu
    {
        public DruhPohybuMaterialu DruhPohybuMaterialu { get; set; }
        public Sklad Sklad { get; set; }
        public Subjekt PravniSubjekt { get; set; }
        public DateTime Datum { get; set; }
        public double KniznaMnozstvi { get; set; }
        public double MnozstviVPotvrzeneJednotce { get; set; }
        public bool PrijemkaZPevnymKurzem { get; set; }
    }
}
