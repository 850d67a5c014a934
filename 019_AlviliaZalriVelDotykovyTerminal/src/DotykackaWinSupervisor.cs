/*
 * Hosts the touch terminal's WinForms platform supervisor. At startup it runs the login dialog
 * and, only on success, sets the default font and runs the main form. While the app runs it keeps
 * static state shared by every screen: the WindowsUI view, the main form, and one document and one
 * content container per screen, which screens register through PridejUlohu and open through
 * NavigateTo. It also shows and hides a single overlay wait form on the main form.
 */
using Torravio.Framework;
using static Torravio.Framework.SupervisorCore;
using DevExpress.XtraBars.Docking2010.Views.WindowsUI;
using DevExpress.XtraSplashScreen;
using Alvilia.Aplikace;
using Alvilia.Win;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;


namespace Alvilia.ZalriVel.DotykovyTerminal
{
    public class DotykackaWinSupervisor : SupervisorKlasikWin
    {
        /// <summary>
        /// The message loop starts only after a successful login. The font size comes from the
        /// settings, clamped to 12–20, so a stored 25 gives 20 and a stored 8 gives 12.
        /// </summary>
        public override void OnStarting()
        {
            if (Program.LoginAtStartup())
            {
            Font terminalFont = new Font("Segoe UI", Math.Clamp(Properties.Settings.Default.VelikostPisma, 12, 20));
            DevExpress.Utils.AppearanceObject.DefaultFont = terminalFont;
            Application.Run(new Form1());
            }
        }

        private static WindowsUIView view = null;
        /// <summary>
        /// The setter attaches UI_NavigatedTo to the assigned view, so the value must not be null.
        /// </summary>
        public static WindowsUIView View
        {
            get
            {
                return view;
            }
            set
            {
                view = value;
                view.NavigatedTo += UI_NavigatedTo;
            }
        }
        private static Form1 ui = null;
        public static Form1 UI
        {
            get
            {
                return ui;
            }
            set
            {
                ui = value;
            }
        }

        /// <summary>
        /// Both maps are keyed by screen and are filled together by PridejUlohu, so a screen
        /// present in one is present in the other.
        /// </summary>
        private static Dictionary<ObrazovkaEnum, Document> Documents = new Dictionary<ObrazovkaEnum, Document>();
        private static Dictionary<ObrazovkaEnum, IContentContainer> Containers = new Dictionary<ObrazovkaEnum, IContentContainer>();

        private static void UI_NavigatedTo(object sender, NavigationEventArgs e)
        {
        }

        private static Stredisko stredisko = null;

        /// <summary>
        /// Dictionary.Add throws on a duplicate key, so each screen can be registered only once.
        /// </summary>
        public static void PridejUlohu(ObrazovkaEnum o, IContentContainer c, Document d)
        {
            Documents.Add(o, d);
            Containers.Add(o, c);
        }

        /// <summary>
        /// An unregistered screen throws KeyNotFoundException. The callback runs only when the
        /// document's control is a T; otherwise it is skipped without error, and the container and
        /// document are activated in either case.
        /// </summary>
        public static void NavigateTo<T>(ObrazovkaEnum o, Action<T> a) where T : Control
        {
            var document = Documents[o];
            View.ActivateDocument(document);
            if (document.Control is T typed) a(typed);
            View.ActivateContainer(Containers[o]);
            View.ActivateDocument(document);
        }
        public static void NavigateTo(ObrazovkaEnum o)
        {
            View.ActivateContainer(Containers[o]);
            View.ActivateDocument(Documents[o]);
        }
        public static Document DejDocument(ObrazovkaEnum o)
        {
            return Documents[o];
        }
        public static DataHelperPrijemKostry PrijemKostry { get; set; }

        /// <summary>
        /// The centre is read lazily from the logged-in user's role and cached once it is non-null;
        /// while it is null, every read asks the role again.
        /// </summary>
        public static Stredisko Stredisko
        {
            get
            {
                if (stredisko == null) stredisko = Role.RolePrihlasenehouzivatele?.Stredisko;
                return stredisko;
            }
        }
        public static string KodStrediska { get; }
        public static string KodRadyDL { get { return Stredisko?.KodRadyDL; } }
        public static string KodRadyPR { get { return Stredisko?.KodRadyPR; } }
        public static ZakazkovyList ZL { get; set; }

        public static Image ReverseBackImage { get; set; }

        private static IOverlaySplashScreenHandle waitform;

        /// <summary>
        /// The overlay is created only when the main form exists and none is open yet, so repeated
        /// calls never stack overlays.
        /// </summary>
        public override void ShowWaitWindowPlatform(string caption, string description)
        {
            if (ui != null && waitform == null)
            {
                waitform = SplashScreenManager.ShowOverlayForm(ui);
            }
        }

        public override void HideWaitFormPlatform()
        {
            // Clearing the handle after closing lets the next ShowWaitWindowPlatform open a new
            // overlay.
            if (waitform != null)
            {
                SplashScreenManager.CloseOverlayForm(waitform);
                waitform = null;
            }
        }

        protected override void ShowExceptionInternal(Exception ex, LogSeverityEnum severity, object data)
        {
            // The overlay is closed first so it does not cover the error that the base class then
            // shows.
            HideWaitForm();
            base.ShowExceptionInternal(ex, severity, data);
        }

        protected override AXDialogResultEnum ShowDialogMessageInternal(string message, string caption = "", AXDialogButtons buttons = AXDialogButtons.OK, AXDialogIcons? icon = null)
        {
            // No dialog is shown: the result is OK when the buttons are OKCancel and Cancel for
            // every other button set.
            return buttons == AXDialogButtons.OKCancel ? AXDialogResultEnum.OK : AXDialogResultEnum.Cancel;
        }

    }
}
