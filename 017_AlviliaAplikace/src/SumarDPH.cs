/*
 * Plain in-memory row of a VAT summary. It is not derived from DatovyObjekt and has no Session. It
 * groups by a numbered group and keeps base and tax amounts twice, once as given and once in the
 * Kc columns. The rate is stored as text.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    public class SumarDPH
    {
        public int SkupinaCislo { get; set; }
        public string SkupinaText { get; set; }
        public string SkupinaMena { get; set; }
        public string RadekText { get; set; }
        public int ZalohaCislo { get; set; }
        public string DPHNazev { get; set; }
        public string DPHSazba { get; set; }
        public int DPHSkupinaOid { get; set; }
        public decimal Zaklad { get; set; }
        public decimal Dan { get; set; }
        public decimal ZakladKc { get; set; }
        public decimal DanKc { get; set; }
    }
}
