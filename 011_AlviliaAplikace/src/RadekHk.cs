/*
 * Holds one row of account data: code, name, year as text, month as an integer, and decimal
 * amounts, with no logic or validation.
 */
namespace Alvilia.Aplikace
{
    public class RadekHk
    {
        public string UcetKod { get; set; }
        public string UcetNazev { get; set; }
        public string Rok { get; set; }
        public int Mesic { get; set; }
        /// <summary>
        /// Amounts come in MD/Dal pairs; nothing here derives totals or balances from them.
        /// </summary>
        public decimal PocatekMD { get; set; }
        public decimal PocatekDal { get; set; }
        public decimal MesicMD { get; set; }
        public decimal MesicDAL { get; set; }
        public decimal CelkemMD { get; set; }
        public decimal CelkemDAL { get; set; }
        public decimal ZustatekMD { get; set; }
        public decimal ZustatekDal { get; set; }
    }
}
