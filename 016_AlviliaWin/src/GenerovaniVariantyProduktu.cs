/*
 * Wraps a PripustnaHodnotaParametruProduktu, exposes its Hodnota and its parameter's Nazev
 * read-only, and adds a settable Zatrzeno flag and Cena amount.
 */
using Alvilia.Aplikace;

namespace Alvilia.Win
{
    public class GenerovaniVariantyProduktu
    {
        public PripustnaHodnotaParametruProduktu HodnotaParametr { get; set; }
        /// <summary>
        /// Reads through HodnotaParametr on every access, so it throws NullReferenceException until
        /// HodnotaParametr is set.
        /// </summary>
        public string Hodnota 
        { get { return HodnotaParametr.Hodnota; } }

        /// <summary>
        /// Also dereferences HodnotaParametr.Parametr, which must be non-null too.
        /// </summary>
        public string Parametr 
        { get { return HodnotaParametr.Parametr.Nazev; } }

        public bool Zatrzeno { get; set; }
        public decimal Cena { get; set; }

    }
}
