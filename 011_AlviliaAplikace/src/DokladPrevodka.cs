/*
 * Defines a task named DokladPrevodka with the caption "Převodka", whose GetFormInternal builds a
 * new FormDokladPrevodka bound to the task on every call.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    public class DokladPrevodka : Uloha
    {
        public DokladPrevodka()
        {
            Name = "DokladPrevodka";
            Caption = "Převodka";
        }
       
        protected override object GetFormInternal()
        {
            return new FormDokladPrevodka(this);
        }
    }
}
