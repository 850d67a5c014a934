/*
 * Tests two WinForms platform services: a wait window whose button cancels a token, and Czech grid
 * texts set up at start. Each test puts back the static state it changes in a finally block, so a
 * failed assertion does not affect later tests in the shared collection.
 */
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraGrid.Localization;
using Torravio.Framework;
using Torravio.Win;
using Xunit;

namespace Torravio.Tests.Win
{
    /// <summary>The WinForms platform supervisor: the DevExpress texts in Czech from the start, the wait window with a cancel button.</summary>
    [Collection("SupervisorCore")]
    public class SupervisorWinTests
    {
        [Fact]
        public void TheCancelButtonOfTheWaitWindowCancelsTheWorkAndHidingClosesIt()
        {
            SupervisorCore.PlatformSuperVisor = new SupervisorWin();
            try
            {
                // The returned source is the token the cancel button acts on. The window is found
                // by caption among the open forms, and Single fails unless exactly one matches.
                var cts = SupervisorCore.ShowWaitWindowWithCancel("Načítání", "Načítají se doklady", "Přerušit");
                var window = Application.OpenForms.Cast<Form>().Single(f => f.Text == "Načítání");
                var cancel = window.Controls.OfType<Button>().Single(b => b.Text == "Přerušit");

                Assert.False(cts.IsCancellationRequested);
                // PerformClick raises the button's Click event as a user click would.
                cancel.PerformClick();
                Assert.True(cts.IsCancellationRequested);

                // Hiding must dispose the window, not only hide it.
                SupervisorCore.HideWaitWindowWithCancel();
                Assert.True(window.IsDisposed);
            }
            finally
            {
                // Runs even when an assertion fails, so the next test does not inherit the
                // platform supervisor.
                SupervisorCore.PlatformSuperVisor = null;
            }
        }

        [Fact]
        public void AtTheStartTheGridShowsItsTextsInCzechUnderACzechUiCulture()
        {
            var culture = Thread.CurrentThread.CurrentUICulture;
            try
            {
                // OnStarting runs before the culture changes, so the checks below show that the
                // grid texts follow the UI culture current at each lookup.
                new SupervisorWin().OnStarting();

                Thread.CurrentThread.CurrentUICulture = new CultureInfo("cs-CZ");
                Assert.Equal("(Vše)", GridLocalizer.Active.GetLocalizedString(GridStringId.PopupFilterAll));

                Thread.CurrentThread.CurrentUICulture = CultureInfo.InvariantCulture;
                // Under the invariant culture, the active localizer must give the same text as a
                // plain GridLocalizer.
                Assert.Equal(new GridLocalizer().GetLocalizedString(GridStringId.PopupFilterAll), GridLocalizer.Active.GetLocalizedString(GridStringId.PopupFilterAll));
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = culture;
            }
        }
    }
}
