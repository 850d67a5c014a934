
/*
 * A Uloha subclass that sets its caption once in the constructor and supplies its report form.
 */
namespace Alvilia.Aplikace.Katalog.Ulohy
{
    public class SestavaVypisCeniku : Uloha
    {
        public SestavaVypisCeniku()
        {

            this.Caption = "Výpis ceníků";
        }

        protected override object GetFormInternal()
        {
            // Returns a new form instance on every call.
            return new FormSestavaVypisCeniku();
        }
    }
}
