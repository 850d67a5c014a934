/*
 * Declares the receipt movement screen as a Pohyby subclass with designer-style component disposal
 * and DPI scaling setup.
 */
using Torravio.Framework;
using static Torravio.Framework.SupervisorCore;
using DevExpress.Data.Filtering;
using DevExpress.XtraBars.Docking2010.Views.WindowsUI;
using DevExpress.XtraEditors;
using DevExpress.XtraSplashScreen;
using Alvilia.Aplikace;
using Alvilia.Win;


using System.ComponentModel;
using System.Windows.Forms;
using System.Timers;
using static System.Windows.Forms.VisualStyles.VisualStyleElement.Button;

namespace Alvilia.ZalriVel.DotykovyTerminal
{
    public class PrijemkyPNEU : Pohyby
    {
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The component container is disposed only when it exists, and the base class then
        /// releases everything else.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            AutoScaleMode = AutoScaleMode.Dpi;
        }
    }
}
