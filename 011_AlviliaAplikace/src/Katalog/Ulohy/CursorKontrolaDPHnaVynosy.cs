/*
 * Plain data row: a document's id, date, code and two optional amounts; no logic.
 */
using System;

namespace Alvilia.Aplikace.Katalog.Ulohy
{
    public class CursorKontrolaDPHnaVynosy
    {
        public int dokladOid { get; set; } 
        public DateTime datum { get; set; }
        public string dokladKod { get; set; }
        /// <summary>
        /// Nullable, so a missing amount stays distinct from zero.
        /// </summary>
        public decimal? castkaDPH { get; set; }
        public decimal? castkaUcto { get; set; }
    }
}
