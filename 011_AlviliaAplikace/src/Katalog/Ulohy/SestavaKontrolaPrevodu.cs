/*
 * Task that sets its caption and returns a new FormSestavaKontrolaPrevodu each time its form is
 * requested.
 */
namespace Alvilia.Aplikace.Katalog.Ulohy
{
     public class SestavaKontrolaPrevodu : Uloha
    {
       public SestavaKontrolaPrevodu()
        {
            this.Caption = "Kontrola skladových a položkových převodů";

        }

        protected override object GetFormInternal()
        {
         return new FormSestavaKontrolaPrevodu();
        }

    }

}
