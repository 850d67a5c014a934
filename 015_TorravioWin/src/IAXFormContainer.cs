using System.Windows.Forms;
using DevExpress.XtraBars;
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Win.Controls;

namespace Torravio.Win
{
    /// <summary>
    /// The control that hosts one framework form (its panes, docking and toolbars) inside a window: the
    /// window hands it its form, tells it when it is loaded, shown and (de)activated, and brackets layout
    /// changes; the panes ask it to show or hide them. Written from its implementors (AXFormContainer and
    /// the program's task containers) and callers.
    /// </summary>
    public interface IAXFormContainer
    {
        AXForm Form { get; set; }

        Control Control { get; }

        IAXWinForm ParentAXForm { get; set; }

        BarManager BarManager { get; }

        bool IsShown { get; set; }

        bool IsShowing { get; set; }

        bool IsDisposing { get; }

        void AfterLoad();

        void BeforeAfterShown();

        void AfterShown();

        void Activate();

        void Deactivate();

        void BeginLayout();

        void EndLayout();

        void SetPaneVisibility(IAXPaneContainer pane);

        void UpdateRelativeSize();

        void Close();

        Control GetModelControl(AXControl control);
    }
}
