/*
 * A task that sets its caption and builds its form around itself.
 */
namespace Alvilia.Aplikace
{
    public class PotvrzeniOPrijmu : Uloha
    {
        public PotvrzeniOPrijmu()
        {
            Caption = "Potvrzení o příjmu";
        }

        protected override object GetFormInternal()
        {
            // Each call creates a new form.
            return new PotvrzeniOPrijmuForm(this);
        }

    }
}
