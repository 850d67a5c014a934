using Torravio.Win;

namespace Alvilia.Win
{
    /// <summary>
    /// The data-field control SupervisorKlasikWin.GetControl builds for the custom control "document" (or "DocumentViewer")
    /// of a form, and the base of PDFSimpleViewer: the control host only (no form asks for it yet).
    /// </summary>
    public class DocumentViewer : AXControlControl
    {
    }
}
