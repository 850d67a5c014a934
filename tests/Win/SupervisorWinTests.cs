using System.Linq;
using System.Windows.Forms;
using Torravio.Framework;
using Torravio.Win;
using Xunit;

namespace Torravio.Tests.Win
{
    /// <summary>The WinForms platform supervisor shows the framework's wait window with a cancel button.</summary>
    [Collection("SupervisorCore")]
    public class SupervisorWinTests
    {
        [Fact]
        public void TheCancelButtonOfTheWaitWindowCancelsTheWorkAndHidingClosesIt()
        {
            SupervisorCore.PlatformSuperVisor = new SupervisorWin();
            try
            {
                var cts = SupervisorCore.ShowWaitWindowWithCancel("Načítání", "Načítají se doklady", "Přerušit");
                var window = Application.OpenForms.Cast<Form>().Single(f => f.Text == "Načítání");
                var cancel = window.Controls.OfType<Button>().Single(b => b.Text == "Přerušit");

                Assert.False(cts.IsCancellationRequested);
                cancel.PerformClick();
                Assert.True(cts.IsCancellationRequested);

                SupervisorCore.HideWaitWindowWithCancel();
                Assert.True(window.IsDisposed);
            }
            finally
            {
                SupervisorCore.PlatformSuperVisor = null;
            }
        }
    }
}
