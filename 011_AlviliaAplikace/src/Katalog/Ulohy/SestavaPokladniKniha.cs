/*
 * A task captioned as the cash book report; each GetFormInternal call returns a new
 * FormSestavaPokladniKniha.
 */
namespace Alvilia.Aplikace.Katalog.Ulohy
{
    public class SestavaPokladniKniha : Uloha
    {
        public SestavaPokladniKniha()
        {
            this.Caption = "Sestava pokladní knihy";
        }

        protected override object GetFormInternal()
        {
            return new FormSestavaPokladniKniha();
        }
    }
}
