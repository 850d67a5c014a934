/*
 * Defines a task named DokladVydejka with the caption "Výdejka", whose GetFormInternal builds a
 * new FormDokladVydejka bound to the task on every call.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    public class DokladVydejka : Uloha
    {
        public DokladVydejka()
        {
            Name = "DokladVydejka";
            Caption = "Výdejka";
        }
        protected override object GetFormInternal()
        {
            return new FormDokladVydejka(this);
        }
    }
}
