/*
 * Task that supplies a new ExportPohledavekKB form each time its form is requested, under a fixed
 * caption.
 */
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    public class ExportPohledavekKBTask : Uloha
    {
        public ExportPohledavekKBTask()
        {
            Caption = "Export pohledávek Komerční bance";
        }

        protected override object GetFormInternal()
        {
            return new ExportPohledavekKB();
        }
    }
}
