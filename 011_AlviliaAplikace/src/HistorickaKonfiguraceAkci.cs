using System;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Older saved menu configurations that open a data member as an automatic action, where a named action replaced it.
    /// </summary>
    internal static class HistorickaKonfiguraceAkci
    {
        /// <summary>
        /// The employee's shifts (Zamestnanec.Smeny), now opened by the named action of the subject's shifts.
        /// </summary>
        public static bool JeSmenyZamestnance(Type typDat, string clenDat)
        {
            return typDat != null && typeof(Zamestnanec).IsAssignableFrom(typDat) && clenDat == "Smeny";
        }
    }
}
