using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraSplashScreen;
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Win.Controls;
using Torravio.Win.Localization;

namespace Torravio.Win
{
    /// <summary>
    /// The WinForms platform supervisor: what the framework's supervisors leave to the platform, done with
    /// WinForms (message dialogs, the wait window, showing framework forms in windows, exceptions), plus the
    /// WinForms side's own hooks: the editor a layout item shows for a component, the form container, the
    /// layout generation, custom grids, the filter form and the look (SVG images, tab colours, resolution).
    /// The program's supervisor (SupervisorKlasikWin) derives from it and overrides the hooks it fills.
    /// Written from its callers and from the supervisor that derives from it.
    /// </summary>
    public partial class SupervisorWin : Supervisor
    {
        #region Look

        /// <summary>The program's main window; the main ribbon window registers itself here.</summary>
        public static IAXWinMainForm MainForm { get; set; }

        /// <summary>Buttons and menus show the SVG images named by their components instead of bitmaps.</summary>
        public static bool UseSVGImages { get; set; }

        /// <summary>Bar and button glyphs take the skin's colour.</summary>
        public static bool AllowGlyphSkinning { get; set; }

        /// <summary>Background of tab-like panels (viewer bars, scheduler, task containers).</summary>
        public static Color TabBackColor { get; set; } = SystemColors.Control;

        /// <summary>Text colour on those panels.</summary>
        public static Color TabForeColor { get; set; } = SystemColors.ControlText;

        /// <summary>
        /// A screen smaller than 1280 x 720 (working area): windows open maximized, side panes are not
        /// split off and the main window uses the hamburger menu.
        /// </summary>
        public static bool IsLowResolution
        {
            get
            {
                var area = Screen.PrimaryScreen?.WorkingArea ?? Rectangle.Empty;
                return area.Width < 1280 || area.Height < 720;
            }
        }

        #endregion

        /// <summary>The DevExpress controls' own texts are shown in Czech from the start (the localizers follow the UI culture).</summary>
        public override void OnStarting()
        {
            DevExpressCzechLocalizer.Install();
            base.OnStarting();
        }

        #region Custom grids, filters, settings

        /// <summary>The program's control a viewer shows in place of its grid, by its type name.</summary>
        public static IAXCustomGrid GetCustomGrid(string customGridTypeName)
        {
            return (PlatformSuperVisor as SupervisorWin)?.GetCustomGridInternal(customGridTypeName);
        }

        public virtual IAXCustomGrid GetCustomGridInternal(string customGridTypeName)
        {
            return null;
        }

        /// <summary>Opens the filter form for a data source, from the control that asks.</summary>
        public static void RunFilterForm(IAXDataSource datasource, Control control)
        {
            (PlatformSuperVisor as SupervisorWin)?.RunFilterFormInternal(datasource, control);
        }

        /// <summary>The framework has no filter form of its own; the program's supervisor shows one.</summary>
        public virtual void RunFilterFormInternal(IAXDataSource datasource, Control control)
        {
        }

        /// <summary>The framework has no named-filter control of its own; the program's supervisor gives one.</summary>
        public virtual Control GetFilterControlInternal(IAXDataSource datasource)
        {
            return null;
        }

        /// <summary>The framework has no settings form of its own; the program's supervisor shows one.</summary>
        public virtual void ShowSettingForm(IAXSerializable serializable)
        {
        }

        #endregion

        #region Windows and dialogs

        /// <summary>Shows a window modally over the active window, or over the main window.</summary>
        public static DialogResult ShowDialog(Form form)
        {
            var owner = Form.ActiveForm ?? MainForm?.ThisForm;
            return owner != null && owner != form ? form.ShowDialog(owner) : form.ShowDialog();
        }

        /// <summary>Lets the windows handle their pending messages.</summary>
        public static void DoEvents2()
        {
            Application.DoEvents();
        }

        protected override void DoEventsInternal()
        {
            Application.DoEvents();
        }

        protected override SupervisorCore.AXDialogResultEnum ShowDialogMessageInternal(string message, string caption = "", SupervisorCore.AXDialogButtons buttons = SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons? icon = null)
        {
            MessageBoxButtons winButtons;
            switch (buttons)
            {
                case SupervisorCore.AXDialogButtons.OKCancel: winButtons = MessageBoxButtons.OKCancel; break;
                case SupervisorCore.AXDialogButtons.YesNo: winButtons = MessageBoxButtons.YesNo; break;
                case SupervisorCore.AXDialogButtons.YesNoCancel:
                case SupervisorCore.AXDialogButtons.AllYesNoCancel: winButtons = MessageBoxButtons.YesNoCancel; break;
                default: winButtons = MessageBoxButtons.OK; break;
            }
            MessageBoxIcon winIcon;
            switch (icon)
            {
                case SupervisorCore.AXDialogIcons.Information:
                case SupervisorCore.AXDialogIcons.Success: winIcon = MessageBoxIcon.Information; break;
                case SupervisorCore.AXDialogIcons.Question: winIcon = MessageBoxIcon.Question; break;
                case SupervisorCore.AXDialogIcons.Warning:
                case SupervisorCore.AXDialogIcons.Exclamation: winIcon = MessageBoxIcon.Warning; break;
                case SupervisorCore.AXDialogIcons.Error:
                case SupervisorCore.AXDialogIcons.Stop:
                case SupervisorCore.AXDialogIcons.Critical:
                case SupervisorCore.AXDialogIcons.Cross: winIcon = MessageBoxIcon.Error; break;
                default: winIcon = MessageBoxIcon.None; break;
            }
            var owner = Form.ActiveForm ?? MainForm?.ThisForm;
            var result = owner != null
                ? MessageBox.Show(owner, message, caption, winButtons, winIcon)
                : MessageBox.Show(message, caption, winButtons, winIcon);
            switch (result)
            {
                case DialogResult.OK: return SupervisorCore.AXDialogResultEnum.OK;
                case DialogResult.Yes: return SupervisorCore.AXDialogResultEnum.Yes;
                case DialogResult.No: return SupervisorCore.AXDialogResultEnum.No;
                case DialogResult.Cancel: return SupervisorCore.AXDialogResultEnum.Cancel;
                default: return SupervisorCore.AXDialogResultEnum.None;
            }
        }

        /// <summary>The error is logged and shown to the user.</summary>
        protected override void ShowExceptionInternal(Exception ex, LogSeverityEnum severity, object data)
        {
            if (ex == null)
                return;
            SupervisorCore.LogException(ex, severity);
            HideWaitFormPlatform();
            ShowDialogMessageInternal(ex.Message, ex.GetType().Name, SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Error);
        }

        #endregion

        #region Wait windows

        public override void ShowWaitWindowPlatform(string caption, string description)
        {
            if (SplashScreenManager.Default?.IsSplashFormVisible == true)
            {
                SplashScreenManager.Default.SetWaitFormCaption(caption);
                SplashScreenManager.Default.SetWaitFormDescription(description);
            }
            else
            {
                SplashScreenManager.ShowDefaultWaitForm(caption, description);
            }
        }

        public override void HideWaitFormPlatform()
        {
            if (SplashScreenManager.Default?.IsSplashFormVisible == true)
                SplashScreenManager.CloseDefaultWaitForm();
        }

        private Form cancelWaitWindow;

        /// <summary>A small window with the caption, the description and a cancel button that cancels the token.</summary>
        public override CancellationTokenSource ShowWaitWindowWithCancelPlatform(string caption, string description, string cancelButtonText)
        {
            HideWaitWindowWithCancelPlatform();
            var cts = new CancellationTokenSource();
            var window = new XtraForm
            {
                Text = caption,
                FormBorderStyle = FormBorderStyle.FixedDialog,
                ControlBox = false,
                StartPosition = FormStartPosition.CenterScreen,
                ClientSize = new Size(320, 90),
                TopMost = true,
            };
            var label = new Label { Text = description ?? caption, Dock = DockStyle.Top, Height = 50, TextAlign = ContentAlignment.MiddleCenter };
            var button = new Button { Text = string.IsNullOrEmpty(cancelButtonText) ? "Storno" : cancelButtonText, Dock = DockStyle.Bottom };
            button.Click += (s, e) =>
            {
                cts.Cancel();
                button.Enabled = false;
            };
            window.Controls.Add(label);
            window.Controls.Add(button);
            cancelWaitWindow = window;
            window.Show();
            return cts;
        }

        public override void HideWaitWindowWithCancelPlatform()
        {
            var window = cancelWaitWindow;
            cancelWaitWindow = null;
            if (window != null && !window.IsDisposed)
            {
                window.Close();
                window.Dispose();
            }
        }

        #endregion
    }
}
