using System.Drawing;
using System.Windows.Forms;
using Torravio.Framework.Application;

namespace Torravio.Win.Controls
{
    /// <summary>
    /// The control that shows one pane of a framework form (its layout or viewer) inside the form
    /// container: loads it, updates its controls and read-only state, and brackets rebuilds. Written from
    /// its implementors and callers.
    /// </summary>
    public interface IAXPaneContainer
    {
        AXPane Pane { get; set; }

        Control ThisControl { get; }

        IAXFormContainer FormContainer { get; set; }

        bool IsShown { get; set; }

        Size MinSize { get; }

        void AXLoad();

        void AfterShown();

        void AfterShown2();

        void BeginUpdate();

        void EndUpdate();

        void UpdateControl(bool onlyinit = false);

        void UpdateReadOnly();

        void ShowCustomizationForm();

        void InsertRow();

        Control GetModelControl(AXControl control);

        bool Focus();
    }
}
