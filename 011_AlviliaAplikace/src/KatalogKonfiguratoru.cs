/*
 * Task named "KatalogKonfiguratoru" that opens a FormKniha list of Konfigurator records; its
 * caption string is used exactly as written.
 */
using Torravio.Framework.Application;
using DevExpress.Data.Filtering;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace;

public class KatalogKonfiguratoru : Uloha
{
    public KatalogKonfiguratoru()
    {
        Name = "KatalogKonfiguratoru";
        Caption = "KOnfigur8torz";
    }

    protected override object GetFormInternal()
    {
        return new FormKniha<Konfigurator>();
    }
}
