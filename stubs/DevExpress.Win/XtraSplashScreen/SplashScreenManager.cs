// Stand-in for DevExpress.XtraSplashScreen (DevExpress isn't served): ShowForm opens the splash or wait
// form as a small top-most form on the calling thread; commands, captions and descriptions reach it;
// the overlay form shows nothing and gives a handle that closes nothing.
using System;
using System.Windows.Forms;
using DevExpress.XtraWaitForm;

namespace DevExpress.XtraSplashScreen
{
    public class SplashScreen : DevExpress.XtraEditors.XtraForm
    {
        public SplashScreen()
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
        }

        public virtual void ProcessCommand(Enum cmd, object arg) { }
    }

    public interface IOverlaySplashScreenHandle
    {
        void Close();
    }

    public class OverlayWindowOptions
    {
        public bool FadeIn { get; set; } = true;
        public bool FadeOut { get; set; } = true;
        public double Opacity { get; set; } = 0.5;
    }

    public enum SplashFormStartPosition { Default, Manual }

    public class SplashScreenManager
    {
        private readonly Form form;

        private SplashScreenManager(Form form) => this.form = form;

        /// <summary>The manager of the form now shown, or null.</summary>
        public static SplashScreenManager Default { get; private set; }

        public static bool ActivateParentOnSplashFormClosing { get; set; } = true;

        public static bool ActivateParentOnWaitFormClosing { get; set; } = true;

        public bool IsSplashFormVisible => form != null && !form.IsDisposed && form.Visible;

        public static void ShowForm(Type formType) => ShowForm(null, formType);

        public static void ShowForm(Form parentForm, Type formType) => ShowForm(parentForm, formType, true, true, false);

        /// <summary>
        /// Both fade flags and throwExceptionIfAlreadyOpened are ignored, and the form runs on the
        /// calling thread, unlike DevExpress, which shows splash forms on a thread of their own,
        /// can fade them and can throw when one is already open; here any open form is closed
        /// first.
        /// </summary>
        public static void ShowForm(Form parentForm, Type formType, bool useFadeIn, bool useFadeOut, bool throwExceptionIfAlreadyOpened)
        {
            CloseForm();
            var form = (Form)Activator.CreateInstance(formType);
            form.TopMost = true;
            form.StartPosition = parentForm != null ? FormStartPosition.CenterParent : FormStartPosition.CenterScreen;
            Default = new SplashScreenManager(form);
            form.Show(parentForm);
            form.Refresh();
        }

        public static void ShowDefaultWaitForm() => ShowDefaultWaitForm("", "");

        public static void ShowDefaultWaitForm(string caption, string description)
        {
            ShowForm(typeof(DefaultWaitForm));
            Default.SetWaitFormCaption(caption);
            Default.SetWaitFormDescription(description);
        }

        public static void CloseForm() => CloseForm(false);

        public static void CloseForm(bool throwExceptionIfAlreadyClosed)
        {
            SplashScreenManager manager = Default;
            Default = null;
            if (manager?.form != null && !manager.form.IsDisposed)
                manager.form.Close();
        }

        public static void CloseDefaultWaitForm() => CloseForm();

        public void SendCommand(Enum cmd, object arg)
        {
            if (form is SplashScreen splash) splash.ProcessCommand(cmd, arg);
            else if (form is WaitForm wait) wait.ProcessCommand(cmd, arg);
            form?.Refresh();
        }

        public void SetWaitFormCaption(string caption)
        {
            (form as WaitForm)?.SetCaption(caption);
            form?.Refresh();
        }

        public void SetWaitFormDescription(string description)
        {
            (form as WaitForm)?.SetDescription(description);
            form?.Refresh();
        }

        /// <summary>
        /// No overlay is shown and the handle's Close does nothing, unlike DevExpress, which covers
        /// the owner control with an overlay until the handle is closed.
        /// </summary>
        public static IOverlaySplashScreenHandle ShowOverlayForm(Control owner) => new OverlayHandle();

        public static IOverlaySplashScreenHandle ShowOverlayForm(Control owner, OverlayWindowOptions options) => new OverlayHandle();

        public static IOverlaySplashScreenHandle ShowOverlayForm(Control owner, bool? fadeIn, bool? fadeOut, System.Drawing.Color? backColor, System.Drawing.Color? foreColor, int? opacity, System.Drawing.Image image, IOverlayWindowPainter customPainter) => new OverlayHandle();

        public static void CloseOverlayForm(IOverlaySplashScreenHandle handle) => handle?.Close();

        private sealed class OverlayHandle : IOverlaySplashScreenHandle
        {
            public void Close() { }
        }

        /// <summary>The plain wait form: a progress panel with the caption and description.</summary>
        private sealed class DefaultWaitForm : WaitForm
        {
            private readonly ProgressPanel panel = new ProgressPanel { Dock = DockStyle.Fill };

            public DefaultWaitForm()
            {
                ClientSize = new System.Drawing.Size(240, 64);
                Controls.Add(panel);
            }

            public override void SetCaption(string caption) => panel.Caption = caption;

            public override void SetDescription(string description) => panel.Description = description;
        }
    }
}
