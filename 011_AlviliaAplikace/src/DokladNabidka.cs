/*
 * Defines a task named DokladNabidka with the caption "Nabídka", whose GetFormInternal builds a
 * new FormDokladNabidka bound to the task on every call.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    public class DokladNabidka : Uloha
    {
        public DokladNabidka()
        {
            Name = "DokladNabidka";
            Caption = "Nabídka";
        }

        protected override object GetFormInternal()
        {
            return new FormDokladNabidka(this);
        }
    }
}
