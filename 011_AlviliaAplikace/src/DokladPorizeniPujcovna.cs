/*
 * Defines a task with the caption "Pořízení půjčovny" that sets no Name and leaves it to the base
 * class. GetFormInternal builds a new FormDokladPorizeniPujcovna on every call.
 */
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    public class dokladPorizeniPujcovna : Uloha
    {
        public dokladPorizeniPujcovna()
        {
            Caption = "Pořízení půjčovny";
        }
        protected override object GetFormInternal()
        {
            return new FormDokladPorizeniPujcovna(this);
        }
    }
}
