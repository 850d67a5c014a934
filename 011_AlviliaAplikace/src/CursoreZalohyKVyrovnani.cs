/*
 * Holds one row of values with no logic: a settle flag, the item key and texts, currency and rate,
 * decimal amounts and two status flags. Every property is a plain auto-property, so any relation
 * between the amounts is kept by whoever fills the row.
 */
namespace Alvilia.Aplikace
{
    public class CursoreZalohyKVyrovnani
    {
        public bool Vyrovnat { get; set; }
        public int PolozkaOid { get; set; }
        public string Jmeno { get; set; }
        public string Polozka { get; set; }
        public string Mena { get; set; }
        public decimal Kurz { get; set; }
        public decimal Predpis { get; set; }
        public decimal Dodano { get; set; }
        public decimal ZbyvaDodat { get; set; }
        public decimal MdCM { get; set; }
        public decimal DalCM { get; set; }
        public decimal Md { get; set; }
        public decimal Dal { get; set; }
        public decimal DouctovatMD { get; set; }
        public decimal DouctovatDal { get; set; }
        public bool ExistNezuctovane { get; set; }
        public bool Nelze { get; set; }
    }
}
