/*
 * Task "Směny" that opens the generic book form over PracovniSmena work shifts, without passing
 * the task to the form.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace.Mzdy.Ulohy
{
    public class KnihaSmen : Uloha
    {
        public KnihaSmen()
            : base()
        {
            this.Name = "KnihaSmen";
            this.Caption = "Směny";
        }
        protected override object GetFormInternal()
        {
            return new FormKniha<PracovniSmena>();
        }
    }
}
