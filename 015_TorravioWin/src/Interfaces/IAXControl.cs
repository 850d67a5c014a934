using Torravio.Framework.Application;
using Torravio.Win.Controls;

namespace Torravio.Win.Interfaces
{
    /// <summary>
    /// A WinForms control that shows one framework component (a data field, button, viewer...): the
    /// layout item creates it through SupervisorWin.GetControl, hands it its item, and tells it when it is
    /// shown; the pane suspends its data updates while it rebuilds. Written from its implementors and callers.
    /// </summary>
    public interface IAXControl
    {
        AXDataComponent AXComponent { get; set; }

        AXLayoutItemControl LayoutItem { get; set; }

        void AfterShown();

        void BeginDataUpdate();

        void EndDataUpdate();
    }
}
