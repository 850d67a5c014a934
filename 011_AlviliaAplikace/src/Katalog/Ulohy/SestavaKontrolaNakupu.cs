/*
 * Task that sets its caption and returns a new FormSestavaKontrolaNakupu each time its form is
 * requested.
 */
namespace Alvilia.Aplikace.Katalog.Ulohy
{
    public class SestavaKontrolaNakupu : Uloha
    {
        public SestavaKontrolaNakupu()
        {
            this.Caption = "Kontrola nákupů";

        }

        protected override  object GetFormInternal()
        {
          return new FormSestavaKontrolaNakupu();
        }
    }


}
