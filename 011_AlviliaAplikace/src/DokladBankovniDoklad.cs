/*
 * Defines a task named DokladBankovniDoklad with the caption "Bankovní doklad", whose
 * GetFormInternal builds a new FormDokladBankovniDoklad bound to the task on every call.
 */
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    public class DokladBankovniDoklad : Uloha
    {
        public DokladBankovniDoklad()
        {
            Name = "DokladBankovniDoklad";
            Caption = "Bankovní doklad";
        }
      
        protected override object GetFormInternal()
        {
            return new FormDokladBankovniDoklad(this);
        }
    }
}
