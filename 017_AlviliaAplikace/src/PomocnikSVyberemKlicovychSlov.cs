using System;
using System.Collections.Generic;

namespace Alvilia.Aplikace
{
    /// <summary>Pomocná třída pro vrácení klíčových slov ve funkcích jako DejKlicovaSlova.</summary>
    public class PomocnikSVyberemKlicovychSlov
    {
        /// <summary>
        /// Returned by reference from DejKlicovaSlova, so callers can change it.
        /// </summary>
        private List<Object> ks = new List<Object>();

        public PomocnikSVyberemKlicovychSlov(bool detailni)
        {
            Detailni = detailni;
        }

        /// <summary>Zda jsou slova detailní.</summary>
        private bool Detailni { get; set; }

        /// <summary>Přidá základní členy mezi klíčové slova.</summary>
        public void PridejZakladniKlicovaSlova(params Object[] args)
        {
            // Set even when args is empty.
            Nastaven = true;
            ks.AddRange(args);
        }

        /// <summary>Přidá detailní členy mezi klíčové slova (pokud je detailní).</summary>
        public void PridejDetailniKlicovaSlova(params Object[] args)
        {
            // When Detailni is false the call is ignored and Nastaven stays unchanged.
            if (Detailni)
            {
                Nastaven = true;
                ks.AddRange(args);
            }
        }

        /// <summary>Zjišťuje zda již byl nastaven obsah.</summary>
        public bool Nastaven { get; private set; }

        /// <summary>Vrátí klíčová slova.</summary>
        public List<Object> DejKlicovaSlova()
        {
            return ks;
        }
    }
}
