/*
 * Builds a fixed-size dialog with a centred two-line label above a bottom-docked OK button. The
 * label shows the product name and the translated word for version, followed by the running
 * version.
 */
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Torravio.Framework;

namespace Alvilia.Win.Forms
{
    /// <summary>
    /// The "about" dialog of the main window: the program's name and the version the program runs.
    /// </summary>
    public class OAplikaciForm : XtraForm
    {
        public OAplikaciForm()
        {
            Text = "O aplikaci";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(360, 140);

            var popis = new Label
            {
                Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.MiddleCenter,
                Text = Application.ProductName + "\r\n" + SupervisorCore.Translate("Verze") + " " + SupervisorCore.ApplicationVersion
            };
            var ok = new SimpleButton { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            Controls.Add(popis);
            Controls.Add(ok);
            AcceptButton = ok;
            // OK is also the cancel button, so Esc closes the dialog with the OK result too.
            CancelButton = ok;
        }
    }
}
