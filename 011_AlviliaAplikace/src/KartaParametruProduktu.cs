/*
 * Task named "KartaParametruProduktu" that opens a generic FormKarta card for ParametrProduktu
 * records, created without passing this task to it.
 */
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class KartaParametruProduktu : Uloha
    {
        public KartaParametruProduktu()
        {
            Name = "KartaParametruProduktu";
            Caption = "Parametr produktu";
        }

        protected override object GetFormInternal()
        {
            return new FormKarta<ParametrProduktu>();
        }
    }    
}
