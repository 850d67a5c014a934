/*
 * Defines an Uloha with a set caption that, when its form is requested, creates an
 * AktualizaceMLForm bound to this task.
 */
using Torravio.Framework;
using Torravio.Framework.Application;

namespace Alvilia.Aplikace
{
    public class AktualizaceMLTask : Uloha
    {
        public AktualizaceMLTask()
        {
            this.Caption = "Aktualizace mzdových listů";
        }

        protected override object GetFormInternal()
        {
            return new AktualizaceMLForm(this);
        }
    }
}
