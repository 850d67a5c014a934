/*
 * A task that sets its display caption and supplies its own form when asked.
 */
namespace Alvilia.Aplikace
{
    public class PrehledZP : Uloha
    {
        public PrehledZP()
        {
            Caption = "Přehled pro zdravotní pojišťovny";
        }

        protected override object GetFormInternal()
        {
            // Each call builds a new form bound to this task instance.
            return new PrehledZPForm(this);
        }
    }
}
