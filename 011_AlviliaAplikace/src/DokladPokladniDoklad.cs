/*
 * Defines a task named DokladPokladniDoklad with the caption "Pokladní doklad", whose
 * GetFormInternal builds a new FormDokladPokladniDoklad bound to the task on every call.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    public class DokladPokladniDoklad : Uloha
    {
        public DokladPokladniDoklad()
        {
            Name = "DokladPokladniDoklad";
            Caption = "Pokladní doklad";
        }
       
        protected override object GetFormInternal()
        {
            return new FormDokladPokladniDoklad(this);
        }
    }
}
