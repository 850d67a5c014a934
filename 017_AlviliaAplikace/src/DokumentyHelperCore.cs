using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using System;
using System.IO;
using System.Net.Http;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// One queued upload, download or delete of a file, with its stream, progress and time.
    /// </summary>
    public class SouborKeZpracovani
    {
        public TypPozadavkuEnum TypPozadavku { get; set; }
        public Guid Guid { get; set; }
        public string Url { get; set; }
        public int Aktivni { get; set; }
        public string Cesta { get; set; }
        public Stream Data { get; set; }
        public int Prubeh { get; set; }
        public DateTime Cas { get; set; }
        public DotazatSeNaOtevreniPoStahnutiEnum Dotaz { get; set; }

        public enum TypPozadavkuEnum
        { 
            Nahrat,
            Stahnout,
            Vymazat
        }
    }

    public static class DokumentyHelperCore
	{
        /// <summary>
        /// Set from outside before use; it stays null until then.
        /// </summary>
        public static IAXDokumentyImplementace Implementace { get; set; }
	}
}
