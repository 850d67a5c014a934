/*
 * Defines a Uloha task with a fixed caption whose form is a new ExportPohledavekCSOB.
 */
namespace Alvilia.Aplikace
{
    public class ExportPohledavekCSOBTask : Uloha
    {
        public ExportPohledavekCSOBTask()
        {
            Caption = "Export pohledávek ČSOB";
        }

        protected override object GetFormInternal()
        {
            // Each call creates a separate form instance, passing null to its constructor.
            return new ExportPohledavekCSOB(null);
        }
    }
}
