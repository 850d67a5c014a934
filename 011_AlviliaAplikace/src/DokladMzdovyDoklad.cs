/*
 * Defines a task named DokladMzdovyDoklad with the caption "Mzdový doklad", whose GetFormInternal
 * builds a new FormMzdovyDoklad bound to the task on every call.
 */
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    public class DokladMzdovyDoklad : Uloha
    {
        public DokladMzdovyDoklad()
        {
            Name = "DokladMzdovyDoklad";
            Caption = "Mzdový doklad";
        }
        protected override object GetFormInternal()
        {
            return new FormMzdovyDoklad(this);
        }
    }
}
