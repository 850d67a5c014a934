/*
 * Defines a task with the caption "Změna majetku" that sets no Name and leaves it to the base
 * class. GetFormInternal builds a new FormZmenaMajetku on every call.
 */
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    public class dokladZmenaMajetku : Uloha
    {
        public dokladZmenaMajetku()
        {
            Caption = "Změna majetku";
        }
        protected override object GetFormInternal()
        {
            return new FormZmenaMajetku(this);
        }
    }
}
