/*
 * Defines a Uloha captioned "Přehled fakturace" that returns a new FormSestavaPrehledFakturace on
 * every form request.
 */
namespace Alvilia.Aplikace.Doklady.Sestavy
{
    public class SestavaPrehledFakturace : Uloha
    {
        public SestavaPrehledFakturace() 
        {
            this.Caption = "Přehled fakturace";
        }

        protected override object GetFormInternal()
        {
            return new FormSestavaPrehledFakturace();
        }
    }
}
