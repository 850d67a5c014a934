/*
 * Defines a task named DokladUzaverkovyDoklad with the caption "Uzávěrkový účetní doklad", whose
 * GetFormInternal builds a new FormUzaverkovyDoklad bound to the task on every call.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    public class DokladUzaverkovyDoklad : Uloha
    {
        public DokladUzaverkovyDoklad()
        {
            Name = "DokladUzaverkovyDoklad";
            Caption = "Uzávěrkový účetní doklad";
        }
        protected override object GetFormInternal()
        {
            return new FormUzaverkovyDoklad(this);
        }
    }
}
