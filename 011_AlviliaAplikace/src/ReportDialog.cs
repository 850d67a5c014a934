/*
 * Resizable read-only report viewer. It shows text in a monospace, non-wrapping box with both
 * scrollbars, plus Copy and Close buttons. ShowReport shows it modally over an owner and disposes
 * it afterwards.
 */
using System.Drawing;
using System.Windows.Forms;

public sealed class ReportDialog : Form
{
    private readonly TextBox _textBox;
    private readonly Button _btnClose;
    private readonly Button _btnCopy;

    public ReportDialog(string text, string title = "Dodací termín podle kusovníku")
    {
        Text = title;
        StartPosition = FormStartPosition.CenterScreen;
        Width = 800;
        Height = 750;
        MinimumSize = new Size(700, 400);

        // --- Multi-line TextBox---
        _textBox = new TextBox
        {
            Multiline = true,
            ReadOnly = true,
            WordWrap = false,
            ScrollBars = ScrollBars.Both,
            Dock = DockStyle.Fill,
            Font = new Font("Consolas", 10f, FontStyle.Regular),
            Text = text,
            HideSelection = true
        };

        // --- Create buttons BEFORE using them ---
        _btnCopy = new Button { Text = "Kopírovat", AutoSize = true };
        // Empty text is skipped because Clipboard.SetText throws on a null or empty string.
        _btnCopy.Click += (_, __) =>
        {
            if (!string.IsNullOrEmpty(_textBox.Text))
            {
                Clipboard.SetText(_textBox.Text);
            }
        };

        _btnClose = new Button
        {
            Text = "Zavřít",
            AutoSize = true,
            DialogResult = DialogResult.OK
        };

        // --- Use a FlowLayoutPanel for a professional bottom area ---
        var bottomPanel = new FlowLayoutPanel
        {
            Dock = DockStyle.Bottom,
            FlowDirection = FlowDirection.RightToLeft,
            AutoSize = true,
            Padding = new Padding(8)
        };
        // The right-to-left flow puts Close, added first, at the far right, with Copy to its left.
        bottomPanel.Controls.Add(_btnClose);
        bottomPanel.Controls.Add(_btnCopy);

        // Docking runs from the last-added control, so the bottom panel takes its strip first and
        // the textbox fills the rest.
        Controls.Add(_textBox);
        Controls.Add(bottomPanel);

        // Enter and Esc both close the dialog with OK.
        AcceptButton = _btnClose;
        CancelButton = _btnClose;

        // After the dialog shows, the selection is cleared so the text is not highlighted, and
        // focus moves to Close.
        Shown += (_, __) =>
        {
            _textBox.SelectionStart = 0;
            _textBox.SelectionLength = 0;
            _btnClose.Focus();
        };
    }

    public static void ShowReport(IWin32Window owner, string text, string title = "Dodací termín podle kusovníku")
    {
        using var dlg = new ReportDialog(text, title);
        dlg.ShowDialog(owner);
    }
}
