/*
 * Task that opens a FormKniha list of CenaProduktu records; it sets only Caption, leaving Name
 * unset, and does not pass itself.
 */
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class KnihaCenProduktu : Uloha
    {
        public KnihaCenProduktu()
        {
            Caption = "Ceny produktů";
        }

        protected override object GetFormInternal()
        {
            return new FormKniha<CenaProduktu>();
        }
    }
}
