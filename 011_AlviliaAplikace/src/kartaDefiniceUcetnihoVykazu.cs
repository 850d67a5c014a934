/*
 * Task that shows the accounting report definition form, creating a new form on each request.
 */
namespace Alvilia.Aplikace
{
    public class kartaDefiniceUcetnihoVykazu : Uloha
    {
        public kartaDefiniceUcetnihoVykazu()
        {
            Caption = "Definice účetního výkazu";
        }

        override protected object GetFormInternal()
        {
            return new kartaDefiniceUcetnihoVykazuForm();
        }
    }
}
