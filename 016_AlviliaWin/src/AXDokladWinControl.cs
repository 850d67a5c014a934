using Torravio.Win;

namespace Alvilia.Win
{
    /// <summary>
    /// The data-field control SupervisorKlasikWin.GetControl builds for the series choice of a document form (AXVyberRadyControl, which no form creates yet): the control host only.
    /// </summary>
    public class AXDokladWinControl : AXControlControl
    {
    }
}
