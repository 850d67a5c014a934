
/*
 * A task captioned for ČSSZ whose form receives the task itself.
 */
namespace Alvilia.Aplikace
{

    public class PrehledSP : Uloha
    {
        public PrehledSP()
        {
            Caption = "Přehled pro ČSSZ";
        }

        protected override object GetFormInternal()
        {
            // Each call builds a new form instance.
            return new PrehledSPForm(this);
        }
    }
}
