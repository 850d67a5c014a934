/*
 * Sets a fixed Caption after the base constructor runs, and GetFormInternal builds a new
 * FormSestavaNakupyProduktuu on every call.
 */
namespace Alvilia.Aplikace.Katalog.Ulohy
{
    public class SestavaNakupyProduktu : Uloha
    {
        public SestavaNakupyProduktu()
            : base()
        {
            this.Caption = "Nákupy produktů";
        }

        protected override object GetFormInternal()
        {
            return new FormSestavaNakupyProduktuu();
        }
    }
}
