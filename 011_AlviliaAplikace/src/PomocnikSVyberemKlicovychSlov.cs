using System;
using System.Collections.Generic;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Nástroj pro tvorbu seznamu klíčových slov pro kontingenční tabulku
    /// </summary>
    public class PomocnikSVyberemKlicovychSlov
    {
        /// <summary>
        /// Keywords are kept in insertion order: basic and detailed ones interleave in the order
        /// the calls were made.
        /// </summary>
        private List<Object> ks = new List<object>();

        /// <summary>
        /// Nový nástroj
        /// </summary>
        /// <param name="detailni">Povolit tvorbu podrobnějšího seznamu klíčových slov</param>

        public PomocnikSVyberemKlicovychSlov(bool detailni)
        {
            Detailni = detailni;
        }

        private bool Detailni { get; set; }

        /// <summary>
        /// Přidání základních klíčových slov
        /// </summary>
        /// <param name="args"></param>
        public void PridejZakladniKlicovaSlova(params Object[] args)
        {
            Nastaven = true;
            ks.AddRange(args);
        }

        /// <summary>
        /// Přidání detailních klíčových slov
        /// </summary>
        /// <param name="args"></param>
        public void PridejDetailniKlicovaSlova(params Object[] args)
        {
            // Detailed keywords are ignored, and Nastaven stays unchanged, unless the helper was
            // built with detailni set to true.
            if (Detailni)
            {
                Nastaven = true;
                ks.AddRange(args);
            }
        }

        /// <summary>
        /// Byla nastavena alespoň nějaká klíčová slova
        /// </summary>
        public bool Nastaven { get; private set; }
        
        /// <summary>
        /// Vrací seznam klíčových slov
        /// </summary>
        /// <returns></returns>
        public List<Object> DejKlicovaSlova()
        {
            // Returns the internal list itself, so changes made by the caller show up in this
            // helper.
            return ks;
        }
    }
}
