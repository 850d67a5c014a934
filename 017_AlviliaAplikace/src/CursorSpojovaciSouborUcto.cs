using System;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// cursor pro export spojovacího souboru do účetnictví
    /// </summary>
    public class CursorSpojovaciSouborUcto
    {
        
        /// <summary>
        /// Only a data holder; the export fills these values and nothing here checks them.
        /// </summary>
        public int DokladCislo { get; set; }
        public DateTime Datum { get; set; }
        /// <summary>
        /// pořadí zápisu v rámci exportu pro dané provázání zdroj zápisu
        /// </summary>
        public int zapis { get; set; }
        /// <summary>
        /// pořadí zápisu v rámci jednoho zápisu
        /// </summary>
        public int radek { get; set; }
        /// <summary>
        /// účetní účet
        /// </summary>
        public string UcetKod { get; set; }
        /// <summary>
        /// strana obratu účtu
        /// </summary>
        public StranaObratuUctuEnum Strana { get; set; }
        /// <summary>
        /// Celkem is stored as given; nothing here checks it against Umoreni plus Urok plus
        /// Pojisteni.
        /// </summary>
        public string Poznamka { get; set; }
        /// <summary>
        /// Amount in the currency named by MenaKod; CastkaKc holds the same entry in crowns, and
        /// the two are never reconciled here.
        /// </summary>
        public decimal CastkaCM { get; set; }
        public string MenaKod { get; set; }
        public decimal CastkaKc { get; set; }
        public string PolozkaSaldaKod { get; set; }
        public string StrediskoKod { get; set; }
        public string CinnostKod { get; set; }
        public string ZakazkaKod { get; set; }
        public string StrojKod { get; set; }
        /// <summary>
        /// kód subjektu
        /// </summary>
        public string Subjekt { get; set; }
    }
}
