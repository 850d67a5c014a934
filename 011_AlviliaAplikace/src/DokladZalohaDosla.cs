/*
 * Defines a task named DokladZalohaDosla with the caption "Záloha došlá", whose GetFormInternal
 * builds a new FormDokladZalohaDosla bound to the task on every call.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    public class DokladZalohaDosla : Uloha
    {
        public DokladZalohaDosla()
        {
            Name = "DokladZalohaDosla";
            Caption = "Záloha došlá";
        }

        protected override object GetFormInternal()
        {
            return new FormDokladZalohaDosla(this);
        }
    }
}
