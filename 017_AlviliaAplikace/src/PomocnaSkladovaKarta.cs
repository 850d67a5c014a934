/*
 * Holds one record of stock figures for a product in a warehouse. It keeps quantities available in
 * stock, on locations for packing, from pre-receipt and for transfer, plus location flags,
 * supplier, manufacturer and ordering values. The class has only auto-properties and no logic, and
 * it carries no persistence attributes.
 */
using DevExpress.Xpo;
using Torravio.Framework;
using DevExpress.Data.Filtering;

namespace Alvilia.Aplikace
{
    public class PomocnaSkladovaKarta
    {
        public int klicSklad { get; set; }
        public bool naLokace { get; set; }
        public int klicProdukt { get; set; }
        public double kDispoziciSklad { get; set; }        
        public double kDispoziciNaLokacichKNabaleni { get; set; }
        public double kDispoziciPredprijem { get; set; }
        public double proPrevoz { get; set; }
        public double proPrevozNaSklad { get; set; }        
        public bool maLokace { get; set; }
        public string vyrobce { get; set; }
        public int poradilokacevyrobce { get; set; }

        public string dodavatel { get; set; }
        public string produkt { get; set; }
        public int Poradi { get; set; }
        public int? stredisko { get; set; }
    }
}
