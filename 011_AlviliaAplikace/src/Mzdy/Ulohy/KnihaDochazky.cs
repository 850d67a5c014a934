/*
 * Task "Docházka" that opens the generic book form listing ZaznamDochazky attendance records,
 * without passing the task to the form.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace.Mzdy.Ulohy
{
    public class KnihaDochazky : Uloha
    {
        public KnihaDochazky()
            : base()
        {
            this.Name = "KnihaDochazky";
            this.Caption = "Docházka";
        }
        protected override object GetFormInternal()
        {
            return new FormKniha<ZaznamDochazky>();
        }
    }
}
