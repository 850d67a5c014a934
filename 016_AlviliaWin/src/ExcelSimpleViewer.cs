using Torravio.Win;

namespace Alvilia.Win
{
    /// <summary>
    /// The data-field control SupervisorKlasikWin.GetControl builds for the custom control "excel" of a form (a spreadsheet view; no form asks for it yet): the control host only.
    /// </summary>
    public class ExcelSimpleViewer : AXControlControl
    {
    }
}
