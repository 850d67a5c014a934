using System.Drawing;
using System.Windows.Forms;

namespace Torravio.Win
{
    /// <summary>
    /// A window (or a container standing for one) that shows a framework form: its WinForms form, its
    /// client area, captions and colour of the document shown, and its update brackets. Written from its
    /// implementors (the main ribbon window, the forms container) and callers.
    /// </summary>
    public interface IAXWinForm
    {
        Form ThisForm { get; }

        Rectangle ClientRectangle { get; }

        bool IsShown { get; }

        IAXFormContainer FormContainer { get; set; }

        string FormCaption { get; set; }

        string DocumentCaption { get; set; }

        Color? DocumentColor { get; set; }

        Image DocumentImage { get; set; }

        void SetClientRectangle(Rectangle rectangle, bool isCentered);

        void BeginUpdate(bool showWaitWindow, string caption = null, string description = null, bool animate = false);

        void EndUpdate(bool forceEndUpdate = false);
    }

    /// <summary>The program's main window (SupervisorWin.MainForm), which keeps the forms opened in it as documents.</summary>
    public interface IAXWinMainForm : IAXWinForm
    {
        IAXDocumentManager DocumentManager { get; }
    }
}
