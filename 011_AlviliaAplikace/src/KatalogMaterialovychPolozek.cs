/*
 * Task named "KatalogMaterialovychPolozek" that opens a FormCiselnik list of Produkt records, the
 * same entity type KartaMaterialovePolozky edits as a card.
 */
using Alvilia.Aplikace.Forms;
using Torravio.Framework.Application;

namespace Alvilia.Aplikace
{
    public class KatalogMaterialovychPolozek : Uloha
    {
        public KatalogMaterialovychPolozek()
        {
            Name = "KatalogMaterialovychPolozek";
            Caption = "Materiálové položky";
        }   
        
        protected override object GetFormInternal()
        {
            return new FormCiselnik<Produkt>();
        }
    }
}
