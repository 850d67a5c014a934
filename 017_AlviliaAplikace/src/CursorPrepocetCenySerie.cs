namespace Alvilia.Aplikace
{
    /// <summary>
    /// Cursor pro výpočet částky serie a pořízovací ceny na serii.
    /// </summary>
    public class CursorPrepocetCenySerie
    {
        public int SerieOid { get; set; }
        /// <summary>
        /// Quantity is double but amounts are decimal, so mixing them needs an explicit cast.
        /// </summary>
        public double Mnozstvi { get; set; }
        public decimal Castka { get; set; }
        public decimal PosledniCena { get; set; }
    }
}
