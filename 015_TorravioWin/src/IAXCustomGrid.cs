using System.Windows.Forms;
using DevExpress.XtraBars;
using Torravio.Framework.Application;

namespace Torravio.Win
{
    /// <summary>
    /// A program's own control shown by a viewer in place of its grid (SupervisorWin.GetCustomGrid by the
    /// viewer's CustomGridTypeName): it gets the viewer's menu manager and focused view. Written from its
    /// implementors and callers.
    /// </summary>
    public interface IAXCustomGrid
    {
        BarManager MenuManager { get; set; }

        Control Control { get; }

        AXColumnsView View { get; set; }
    }
}
