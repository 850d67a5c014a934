/*
 * A task captioned for sales by customer; each GetFormInternal call returns a new
 * FormSestavaProdejMaterialuDleOdberatele, which computes the per-subject totals.
 */
namespace Alvilia.Aplikace.Katalog.Ulohy
{
    public class SestavaProdejMaterialuDleOdberatele : Uloha
    {
        public SestavaProdejMaterialuDleOdberatele()
        {
            this.Caption = "Prodeje dle odběratele";
        }

        protected override object GetFormInternal()
        {
            return new FormSestavaProdejMaterialuDleOdberatele();
        }
    }
}
