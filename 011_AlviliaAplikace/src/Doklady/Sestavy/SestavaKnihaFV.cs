/*
 * Defines a Uloha captioned "Kniha faktur vystavených" that returns a new FormSestavaKnihaFV on
 * every form request.
 */
namespace Alvilia.Aplikace.Doklady.Sestavy
{
    public class SestavaKnihaFV : Uloha
    {
        public SestavaKnihaFV() 
        {
            this.Caption = "Kniha faktur vystavených";
        }

        protected override object GetFormInternal()
        {
            return new FormSestavaKnihaFV();
        }
    }
}
