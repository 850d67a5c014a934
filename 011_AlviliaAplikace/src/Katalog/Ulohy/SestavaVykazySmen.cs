/*
 * Catalog task captioned as a monthly work-shift report, supplying a new report form each time one
 * is requested.
 */
using System.Security.Cryptography;

namespace Alvilia.Aplikace.Katalog.Ulohy
{
    public class SestavaVykazySmen : Uloha
    {
        public SestavaVykazySmen()
        {
            Caption = "Měsíční výkaz pracovních směn";
        }


        /// <summary>
        /// Returns a fresh form instance on every call; no form is cached or reused.
        /// </summary>
        protected override object GetFormInternal()
        {
            return new FormSestavaVykazySmen();
        }

    }
}
