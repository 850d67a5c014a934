/*
 * Defines a task named ImportPocatetnichStavu, captioned "Import počátečních stavů", whose form is
 * an ImportPocatetnichStavuForm bound to it.
 */
using Torravio.Framework;

namespace Alvilia.Aplikace;

public class ImportPocatetnichStavu : Uloha
{
    public ImportPocatetnichStavu()
    {
        Name = "ImportPocatetnichStavu";
        Caption = "Import počátečních stavů";
    }

    protected override object GetFormInternal()
    {
        return new ImportPocatetnichStavuForm(this);
    }
}
