using System;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Pomocné funkce pro platnost zápisu požadavků na práci do Klasiku.
    /// </summary>
    public static class PlatnostPozadavkuNaPraci
    {
        /// <summary>
        /// Zjistí, jestli je zápis požadavků platný pro celé období nebo jeho část.
        /// </summary>
        /// <param name="aktivni">Stav aktivní.</param>
        /// <param name="datumOd">Začátek platnosti.</param>
        /// <param name="datumDo">Konec platnosti. Prázdný konec platnosti se bere jako otevřený interval.</param>
        /// <param name="obdobiOd">Začátek vyhodnocovaného období.</param>
        /// <param name="obdobiDo">Konec vyhodnocovaného období.</param>
        /// <returns><c>true</c>, pokud je zápis aktivní a časově platný pro zadané období.</returns>
        public static bool JePlatnyProObdobi(bool aktivni, DateTime datumOd, DateTime datumDo, DateTime obdobiOd, DateTime obdobiDo)
        {
            // An inactive entry, or a period whose start lies after its end, is never valid.
            if (!aktivni || obdobiOd > obdobiDo)
            {
                return false;
            }

            // Overlap test on closed intervals: valid when the entry starts no later than the
            // period ends and ends no earlier than it starts. DateTime.MinValue in datumDo means
            // an open end.
            return datumOd <= obdobiDo && (datumDo == DateTime.MinValue || datumDo >= obdobiOd);
        }
    }
}
