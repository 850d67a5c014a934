using System;
using System.IO;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Požadavek fronty dokumentů: soubor ke stažení, nahrání nebo výmazu, podle <see cref="TypPozadavku"/>.
    /// </summary>
    public class SouborKeZpracovani
    {
        public enum TypPozadavkuEnum
        {
            Nahraj,
            Stahni,
            Vymaz
        }

        public TypPozadavkuEnum TypPozadavku { get; set; }

        /// <summary>
        /// Globální identita souboru.
        /// </summary>
        public Guid Guid { get; set; }

        /// <summary>
        /// Místní soubor: cíl stažení nebo zdroj nahrání.
        /// </summary>
        public string Cesta { get; set; }

        /// <summary>
        /// Data k nahrání, pokud se nenahrává ze souboru.
        /// </summary>
        public Stream Data { get; set; }

        /// <summary>
        /// Adresa souboru v úložišti.
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// Zda se po stažení nabídne otevření souboru.
        /// </summary>
        public DotazatSeNaOtevreniPoStahnutiEnum Dotaz { get; set; }

        /// <summary>
        /// Počet pokusů o zpracování; fronta bere nejdříve požadavky s nejmenším počtem.
        /// </summary>
        public int Aktivni { get; set; }

        /// <summary>
        /// Čas posledního pokusu o nahrání.
        /// </summary>
        public DateTime Cas { get; set; }
    }
}
