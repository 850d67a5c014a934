/*
 * Defines a task named DokladObjednavkaDosla with the caption "Objednávka došlá", whose
 * GetFormInternal builds a new FormDokladObjednavkyDosle bound to the task on every call.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    public class DokladObjednavkaDosla : Uloha
    {
        public DokladObjednavkaDosla()
        {
            Name = "DokladObjednavkaDosla";
            Caption = "Objednávka došlá";
        }
        protected override object GetFormInternal()
        {
            return new FormDokladObjednavkyDosle(this);
        }
    }
}
