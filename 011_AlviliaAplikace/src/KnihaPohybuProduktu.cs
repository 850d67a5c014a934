/*
 * Task named "KnihaPohybuProduktu" that opens a FormKniha list of PohybProduktu records, created
 * without passing this task to it.
 */
using Alvilia.Aplikace.Forms;
using Torravio.Framework.Application;

namespace Alvilia.Aplikace;

public class KnihaPohybuProduktu : Uloha
{
    public KnihaPohybuProduktu()
    {
        Name = "KnihaPohybuProduktu";
        Caption = "Pohyby produktů";
    }   
    
    protected override object GetFormInternal()
    {
        return new FormKniha<PohybProduktu>();
    }
}
