/*
 * Task named "KartaPolozkyPrace" that opens a generic FormKarta card for PolozkaPrace records,
 * created without passing this task to it.
 */
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class KartaPolozkyPrace : Uloha
    {
        public KartaPolozkyPrace()
        {
            Name = "KartaPolozkyPrace";
            Caption = "Práce - služba";
        }

        protected override object GetFormInternal()
        {
            return new FormKarta<PolozkaPrace>();
        }
    }
}
