/*
 * Defines a task deriving from Uloha that sets its Name and Caption and overrides GetFormInternal
 * to return a new FormCiselnik of TypProduktu, the product types.
 */
namespace Alvilia.Aplikace
{
    using Alvilia.Aplikace.Forms;

    public class CiselnikTypyProduktu : Uloha
    {
        public CiselnikTypyProduktu()
            : base()
        { 
            this.Name = "CiselnikTypyProduktu";
            this.Caption = "Typy produktů";
        }

        protected override object GetFormInternal()
        {
            return new FormCiselnik<TypProduktu>();
        }
    }
}
