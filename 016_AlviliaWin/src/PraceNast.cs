namespace Alvilia.Win
{
    /// <summary>
    /// seznam prací, které se zobrazují v gridu v požadavcích
    /// </summary>
    public class PraceNast
    {
        /// <summary>
        /// Data row only; Kod and Nazev stay null unless set.
        /// </summary>
        public int Oid { get; set; }

        public string Kod { get; set; }

        public string Nazev { get; set; }
    }
}
