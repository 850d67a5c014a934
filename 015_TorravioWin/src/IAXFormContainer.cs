using System.Windows.Forms;
using Torravio.Framework;
using Torravio.Framework.Application;

namespace Torravio.Win
{
    /// <summary>
    /// The control that hosts one framework form (its panes, docking and toolbars) inside a window.
    /// Written from its implementors (AXFormContainer and the program's task containers) and callers.
    /// </summary>
    public interface IAXFormContainer
    {
        AXForm Form { get; }

        Control Control { get; }

        bool IsShown { get; set; }

        bool IsDisposing { get; }

        void Close();

        Control GetModelControl(AXControl control);
    }
}
