/*
 * A task captioned for sales by product; each GetFormInternal call returns a new
 * FormSestavaProdejMaterialuDlePolozky, which computes the per-product totals.
 */
namespace Alvilia.Aplikace.Katalog.Ulohy
{
    public class SestavaProdejMaterialuDlePolozky : Uloha
    {
        public SestavaProdejMaterialuDlePolozky()
        {
            this.Caption = "Prodeje dle produktu";
        }

        protected override object GetFormInternal()
        {
            return new FormSestavaProdejMaterialuDlePolozky();
        }
    }
}
