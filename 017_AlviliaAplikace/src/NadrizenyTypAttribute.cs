using System;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    //atribut pro typ položky, určuje nadřízený typ objektu
    public class NadrizenyTypAttribute : Attribute
    {
        /// <summary>
        /// Settable, so the type can be replaced after construction.
        /// </summary>
        public Type NadrizenyTyp { get; set; }

        public NadrizenyTypAttribute(Type nadrizenyTyp)
        {
            NadrizenyTyp = nadrizenyTyp;
        }
    }
}
