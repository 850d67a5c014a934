/*
 * Task named "KartaCeniku" that opens a FormKarta card for Cenik records, created without passing
 * this task.
 */
using Torravio.Framework.Application;
using DevExpress.Data.Filtering;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace;

public class KartaCeniku : Uloha
{
    public KartaCeniku()
    {
        Name = "KartaCeniku";
        Caption = "Cenová úroveň";
    }

    protected override object GetFormInternal()
    {
        return new FormKarta<Cenik>();
    }
}
