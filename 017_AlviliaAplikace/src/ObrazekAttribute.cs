/*
 * Attribute carrying one image name string, given in the constructor and settable afterwards.
 */
using System;

namespace Alvilia.Aplikace
{
    public class ObrazekAttribute : Attribute
    {
        public string NazevObrazku { get; set; }

        public ObrazekAttribute(string nazevObrazku)
        {
            NazevObrazku = nazevObrazku;
        }
    }
}
