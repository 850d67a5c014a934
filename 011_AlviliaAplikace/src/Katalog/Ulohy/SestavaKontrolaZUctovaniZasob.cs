/*
 * Task that sets its caption and returns a new FormSestavaKontrolaZUctovaniZasob each time its
 * form is requested.
 */
namespace Alvilia.Aplikace.Katalog.Ulohy
{
    public class SestavaKontrolaZUctovaniZasob : Uloha
    {
        public SestavaKontrolaZUctovaniZasob()
        {
            this.Caption = "Kontrola účtování zásob";

        }

        protected override object GetFormInternal()
        {
          return new FormSestavaKontrolaZUctovaniZasob();
        }
    }


}
