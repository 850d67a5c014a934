/*
 * Defines a task named DokladZalohaVystavena with the caption "Záloha vystavená", whose
 * GetFormInternal builds a new FormDokladZalohaVystavena bound to the task on every call.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    public class DokladZalohaVystavena : Uloha
    {
        public DokladZalohaVystavena()
        {
            Name = "DokladZalohaVystavena";
            Caption = "Záloha vystavená";
        }

        protected override object GetFormInternal()
        {
            return new FormDokladZalohaVystavena(this);
        }
    }
}
