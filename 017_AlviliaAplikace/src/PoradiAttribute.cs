/*
 * Attribute naming a relation in VRelaci, with an internal flag that starts false.
 */
using System;

namespace Alvilia.Aplikace
{
    public class PoradiAttribute : Attribute
    {
        internal bool razenipozastaveno = false;

        public string VRelaci { get; set; }

        public PoradiAttribute(string vRelaci)
        {
            VRelaci = vRelaci;
        }
    }
}
