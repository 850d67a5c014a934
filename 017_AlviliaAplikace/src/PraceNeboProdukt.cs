/*
 * Plain settable properties with no logic; it holds a Produkt, text fields, two decimal amounts
 * and a Jednotka.
 */
using DevExpress.Xpo;
using Torravio.Model;
using Torravio.Framework;
using DevExpress.Data.Filtering;

namespace Alvilia.Aplikace
{
    public class PraceNeboProdukt
    {
        public Produkt Produkt { get; set; }
        public string Text { get; set; }
        /// <summary>
        /// Mnozstvi is double while Castka and Cena are decimal, so arithmetic mixing them needs an
        /// explicit conversion.
        /// </summary>
        public double Mnozstvi { get; set; }
        public decimal Castka { get; set; }
        public decimal Cena { get; set; }
        public string Poznamka { get; set; }
        public Jednotka MJ { get; set; }
    }
}
