/*
 * Holds one attendance entry shown on the board: time, reason, type, note, and whether it is a
 * departure or an end.
 */
using System;
using Alvilia.Aplikace;

namespace Alvilia.Win
{
    /// <summary>
    ///  obsluha docházky na nástěnce
    /// </summary>
    public class DochazkaSmenyNast
    {
      
        public int Oid { get; set; }

        public DateTime Cas { get; set; }

        public string Duvod { get; set; }

        public bool JeOdchod { get; set; }

        public bool JeKonec { get; set; }

        public ZaznamDochazky.TypDochazkyEnum Typ { get; internal set; }

        public string Poznamka { get; internal set; }

        /// <summary>
        /// Gives 1 for arrivals and -1 for departures, based only on JeOdchod.
        /// </summary>
        public int Semafor
        {
            get { return !JeOdchod ? 1 : -1; }
        }
    }
}
