using System;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using Alvilia.Komunikace;

namespace Alvilia.Win
{
    public partial class AXFormHlavniRibbon
    {
        /// <summary>
        /// The status bar's text of the shown task: the variant (serialization) of its form.
        /// </summary>
        private void UpdateStatusText()
        {
            barStaticItem6.Caption = ActivatedForm?.Serialization?.Name ?? "";
        }

        /// <summary>
        /// Data changes announced by the server (API.DataZmeneny) show as alerts of the main window.
        /// </summary>
        private void UpdateAlerts()
        {
            API.DataZmeneny += (sender, zmeny) =>
            {
                if (IsHandleCreated && !IsDisposed)
                    BeginInvoke((MethodInvoker)(() => FormHlavni_ZmenyDat(sender, zmeny)));
            };
        }

        /// <summary>
        /// "Více informací na obrazovce" of the user settings: the compact UI mode of the editors and bars.
        /// </summary>
        private void NastavCompactUIMode(bool compact)
        {
            nastavujeSeCompactUIMode = true;
            try
            {
                WindowsFormsSettings.CompactUIMode = compact ? DefaultBoolean.True : DefaultBoolean.False;
            }
            finally
            {
                nastavujeSeCompactUIMode = false;
            }
        }

        /// <summary>
        /// "Exit" of the tray icon's menu: the window closes instead of hiding into the tray.
        /// </summary>
        private void exitclicked(object sender, EventArgs e)
        {
            notifyIcon1.Visible = false;
            Close();
        }
    }
}
