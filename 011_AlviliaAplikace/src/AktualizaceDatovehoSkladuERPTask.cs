/*
 * Registers the ERP data-warehouse update task, which opens an AktualizaceDatovehoSkladuERPForm
 * bound to this task.
 */
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class AktualizaceDatovehoSkladuERPTask : Uloha
    {
        public AktualizaceDatovehoSkladuERPTask()
        {
            Name = "AktualizaceDatovehoSkladuERPTask";
            Caption = "Aktualizace datového skladu (ERP)";
        }

        protected override object GetFormInternal()
        {
            return new AktualizaceDatovehoSkladuERPForm(this);
        }
    }
}
