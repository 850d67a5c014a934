/*
 * Defines a task named DokladObecnyDoklad with the caption "Obecný účetní doklad", whose
 * GetFormInternal builds a new FormObecnyDoklad bound to the task on every call.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    public class DokladObecnyDoklad : Uloha
    {
        public DokladObecnyDoklad()
        {
            Name = "DokladObecnyDoklad";
            Caption = "Obecný účetní doklad";
        }

        protected override object GetFormInternal()
        {
            return new FormObecnyDoklad(this);
        }
    }
}
