/*
 * Defines a task named DokladPrikazKUhrade with the caption "Příkaz k úhradě", whose
 * GetFormInternal builds a new FormDokladPrikazKUhrade bound to the task on every call.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    public class DokladPrikazKUhrade : Uloha
    {
        public DokladPrikazKUhrade()
        {
            Name = "DokladPrikazKUhrade";
            Caption = "Příkaz k úhradě";
        }
        protected override object GetFormInternal()
        {
            return new FormDokladPrikazKUhrade(this);
        }
    }
}
