/*
 * Defines a task named DokladPrijemka with the caption "Příjemka", whose GetFormInternal builds a
 * new FormDokladPrijemka bound to the task on every call.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    public class DokladPrijemka : Uloha
    {
        public DokladPrijemka()
        {
            Name = "DokladPrijemka";
            Caption = "Příjemka";
        }
        protected override object GetFormInternal()
        {
            return new FormDokladPrijemka(this);
        }
    }
}
