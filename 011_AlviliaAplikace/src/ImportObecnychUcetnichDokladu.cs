/*
 * Registers the task for importing general accounting documents under a fixed name and caption,
 * creating its form on request.
 */
using System.ComponentModel.Design;

namespace Alvilia.Aplikace
{
    public class ImportObecnychUcetnichDokladu : Uloha
    {
        public ImportObecnychUcetnichDokladu() 
        {
            base.Name = "ImportObecnychUcetnichDokladu";
            base.Caption = "Import účetních dokladů";
        }

        override protected object GetFormInternal()
        {
            return new ImportObecnychUcetnichDokladuForm(this);
        }

    }
}
