using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraLayout;
using DevExpress.XtraSplashScreen;
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Win.Controls;
using Torravio.Win.Containers;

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
    public class SupervisorWin : Supervisor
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

        #region Editors, layouts, containers

        /// <summary>
        /// The editor a layout item shows for a component, by the component's kind; null for a kind the
        /// framework has no editor for (the program's supervisor adds its own).
        /// </summary>
        public virtual Control GetControl(AXControl dataField, AXLayoutItemControl item)
        {
            if (dataField == null)
                return null;
            Control control;
            switch (dataField)
            {
                case AXCheckedLookUpControl _: control = new AXCheckedComboBoxEdit(); break;
                case AXLookUpControl _: control = new AXHledacekEdit(); break;
                case AXTextDataField _: control = new AXTextEdit(); break;
                case AXMemoDataField _: control = new AXMemoEdit(); break;
                case AXDateTimeDataField _: control = new AXDateTimeEdit(); break;
                case AXCheckBoxControl _: control = new AXCheckBox(); break;
                case AXCheckButtonControl _: control = new AXCheckButton(); break;
                case AXSpinControl _: control = new AXSpinEdit(); break;
                case AXRadioEdit _: control = new AXRadioBoxEdit(); break;
                case AXComboEdit _: control = new AXComboBoxEdit(); break;
                case AXMonthControl _: control = new AXMonthEdit(); break;
                case AXTimeControl _: control = new AXTimeEdit(); break;
                case AXTimeSpanComboControl _: control = new AXTimeSpanComboEdit(); break;
                case AXTimeSpanControl _: control = new AXTimeSpanEdit(); break;
                case AXColorControl _: control = new AXColorEdit(); break;
                case AXTrackBarControl _: control = new AXTrackBarControlWin(); break;
                case AXDataTypeImageDataField _: control = new AXImageEdit(); break;
                case AXLabelControl _: control = new AXLabelWinControl(); break;
                case AXButtonDataField _: control = new AXButtonControl(); break;
                case AXBrowserControl _: control = new AXBrowserControlWin(); break;
                case AXViewerControl _: control = new AXViewerControlWin(); break;
                default: return null;
            }
            // Buttons, labels, browsers and viewers show their own caption or none.
            if (item != null && (dataField is AXButtonDataField || dataField is AXLabelControl || dataField is AXBrowserControl || dataField is AXViewerControl))
                item.TextVisible = false;
            control.Name = dataField.Name;
            if (control is Interfaces.IAXControl axControl)
                axControl.AXComponent = dataField;
            else if (control is AXCheckedComboBoxEdit checkedCombo)
                checkedCombo.AXComponent = (AXCheckedLookUpControl)dataField;
            else if (control is AXTimeSpanEdit timeSpanEdit)
                timeSpanEdit.AXComponent = (AXTimeSpanControl)dataField;
            return control;
        }

        /// <summary>The container a framework form is shown in, for a task.</summary>
        public virtual IAXFormContainer GetFormContainer(AXFormTask task, AXSpace session = null, IAXSerialization serialization = null)
        {
            return new AXFormContainer(task, session, serialization);
        }

        /// <summary>The container a framework form is shown in.</summary>
        public virtual IAXFormContainer GetFormContainer(AXForm form)
        {
            return new AXFormContainer(form);
        }

        /// <summary>Generates a pane's layout: every field item the layout hides is put into it.</summary>
        public static void GenerateLayout(LayoutKlasik layout)
        {
            (PlatformSuperVisor as SupervisorWin)?.GenerateLayoutInternal(layout);
        }

        protected virtual void GenerateLayoutInternal(LayoutKlasik layout)
        {
            if (layout == null)
                return;
            layout.BeginUpdate();
            try
            {
                foreach (var item in layout.HiddenItems.OfType<AXLayoutItemControl>().ToList())
                    layout.Root.AddItem(item);
            }
            finally
            {
                layout.EndUpdate();
            }
        }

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

        /// <summary>Shows a framework form in a window of its own, in its form container.</summary>
        public override void ShowFormInternal(AXForm form, AXForm inForm = null)
        {
            if (form == null)
                return;
            var window = CreateWindow(form);
            window.Show(Form.ActiveForm ?? MainForm?.ThisForm);
        }

        /// <summary>Shows a framework form modally; OK when its window closes with OK, else Cancel.</summary>
        protected override SupervisorCore.AXDialogResultEnum ShowFormDialogInternal(AXForm form)
        {
            if (form == null)
                return SupervisorCore.AXDialogResultEnum.Cancel;
            using (var window = CreateWindow(form))
            {
                return ShowDialog(window) == DialogResult.OK ? SupervisorCore.AXDialogResultEnum.OK : SupervisorCore.AXDialogResultEnum.Cancel;
            }
        }

        private XtraForm CreateWindow(AXForm form)
        {
            var container = GetFormContainer(form);
            var window = new XtraForm { Text = form.GetCaption(), StartPosition = FormStartPosition.CenterParent };
            container.Control.Dock = DockStyle.Fill;
            window.Controls.Add(container.Control);
            return window;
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
