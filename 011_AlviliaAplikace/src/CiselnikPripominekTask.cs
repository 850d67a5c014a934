/*
 * Defines the Připomínky task, whose form is a code-list form of Pripominka objects bound to this
 * task.
 */
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class CiselnikPripominekTask : Uloha
    {
        public CiselnikPripominekTask()
        {
            this.Name = "KnihaPripominekTask";
            this.Caption = "Připomínky";
        }

        protected override object GetFormInternal()
        {
            return new FormCiselnik<Pripominka>(this);
        }
    }
}
