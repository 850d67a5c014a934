/*
 * Defines a Uloha captioned "Kniha faktur došlých" that returns a new FormSestavaKnihaFD on every
 * call.
 */
namespace Alvilia.Aplikace.Doklady.Sestavy
{
    public class SestavaKnihaFD : Uloha
    {
        public SestavaKnihaFD() 
        {
            this.Caption = "Kniha faktur došlých";
        }

        protected override object GetFormInternal()
        {
            return new FormSestavaKnihaFD();
        }
    }
}
