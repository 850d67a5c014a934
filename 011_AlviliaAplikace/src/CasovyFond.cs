/*
 * Defines an Uloha with a set caption whose form is a new CasovyFondForm bound to this task.
 */
using Torravio.Framework;
using Torravio.Framework.Application;

namespace Alvilia.Aplikace
{
    public class CasovyFond : Uloha
    {
        public CasovyFond()
        {
            this.Caption = "Časový fond";
        }

        protected override object GetFormInternal()
        {
            return new CasovyFondForm(this);
        }
    }
}
