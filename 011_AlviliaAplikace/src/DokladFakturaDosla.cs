/*
 * Defines a task named DokladFakturaDosla with the caption "Faktura došlá", whose GetFormInternal
 * builds a new FormDokladFakturaDosla bound to the task on every call.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    public class DokladFakturaDosla : Uloha
    {
        public DokladFakturaDosla()
        {
            Name = "DokladFakturaDosla";
            Caption = "Faktura došlá";
        }
        protected override object GetFormInternal()
        {
            return new FormDokladFakturaDosla(this);
        }
    }
}
