/*
 * Uloha subclass with a fixed caption that builds its form from GetFormInternal.
 */
namespace Alvilia.Aplikace
{
    public class VypocetDovolene : Uloha
    {
        public VypocetDovolene()
        {
            this.Caption = "Výpočet nároku na dovolenou";
        }

        protected override object GetFormInternal()
        {
            // Each call creates a new form, passing this instance.
            return new VypocetDovoleneForm(this);
        }
    }
}
