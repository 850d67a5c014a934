using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace Torravio.Win.Forms
{
    /// <summary>
    /// The dialog the desktop shows for an error it did not expect: the message on top, the details (exception with
    /// its inner exceptions and stack, then the data the error occurred on) below, and a button to close.
    /// </summary>
    public class ExceptionForm : XtraForm
    {
        private readonly Label zprava = new Label { Dock = DockStyle.Top, AutoSize = false, Height = 48, Padding = new Padding(8) };
        private readonly TextBox podrobnosti = new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false };
        private readonly Button zavrit = new Button { Text = "Zavřít", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };

        public ExceptionForm()
        {
            Text = "Chyba";
            StartPosition = FormStartPosition.CenterScreen;
            Size = new Size(640, 420);
            Controls.Add(podrobnosti);
            Controls.Add(zprava);
            Controls.Add(zavrit);
            AcceptButton = zavrit;
        }

        /// <summary>Shows <paramref name="ex"/> (and <paramref name="data"/>, when given) modally.</summary>
        public DialogResult ShowDialog(Exception ex, object data)
        {
            zprava.Text = ex?.Message;
            podrobnosti.Text = ex?.ToString().Replace("\n", Environment.NewLine).Replace("\r\r", "\r")
                + (data == null ? "" : Environment.NewLine + Environment.NewLine + data);
            return ShowDialog();
        }
    }
}
