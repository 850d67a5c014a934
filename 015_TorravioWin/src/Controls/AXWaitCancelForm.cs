using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace Torravio.Win.Controls
{
    /// <summary>
    /// A wait window with a button that gives up: the button (or closing the window) cancels the token source the
    /// waiting work watches.
    /// </summary>
    public class AXWaitCancelForm : XtraForm
    {
        private readonly CancellationTokenSource cts;

        public AXWaitCancelForm(string caption, string description, string cancelButtonText, CancellationTokenSource cts)
        {
            this.cts = cts;
            Text = caption;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ControlBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Size = new Size(360, 140);
            var popis = new Label { Text = description, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter };
            var vzdat = new Button { Text = string.IsNullOrEmpty(cancelButtonText) ? "Zrušit" : cancelButtonText, Dock = DockStyle.Bottom };
            vzdat.Click += (s, e) => { cts?.Cancel(); Close(); };
            Controls.Add(popis);
            Controls.Add(vzdat);
        }
    }
}
