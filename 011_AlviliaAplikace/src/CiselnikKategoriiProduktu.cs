/*
 * Defines a task deriving from Uloha with a Name taken from nameof and a fixed Caption, whose
 * GetFormInternal builds a FormCiselnik of KategorieProduktu.
 */
using Torravio.Framework;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace;

public class CiselnikKategoriiProduktu : Uloha
{
    public CiselnikKategoriiProduktu()
        : base()
    {
        Name = nameof(CiselnikKategoriiProduktu);
        Caption = "Kategorie produktů";
    }

    protected override object GetFormInternal()
    {
        // This form, unlike the other lists here, receives the task itself through its
        // constructor.
        return new FormCiselnik<KategorieProduktu>(this);
    }
}
