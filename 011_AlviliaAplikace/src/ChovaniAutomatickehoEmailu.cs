/*
 * Adds a menu action to column views of automatic emails that generates the automatic activities.
 * The click handler shows a wait window, awaits the generation and confirms with a message. Any
 * exception is shown instead, and the finally block hides the wait form in every case.
 */
using Torravio.Framework.Application;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(AutomatickyEmail))]
    public class ChovaniAutomatickehoEmailu : ChovaniDatVAplikaci<AutomatickyEmail>
    {
        public override List<AXMenuItem> DejMenuAkci(IAXInteractive proPrvek)
        {
            var menuItems = base.DejMenuAkci(proPrvek);
            // Only column views get the extra item; other elements receive the base menu
            // unchanged.
            if (proPrvek is AXColumnsView)
            {
                AXMenuItem cmi = new AXMenuItem(proPrvek.Form)
                {
                    Caption = "Automatické rozeslání emailu",
                    Enabled = true,
                    ShowMode = AXMenuItem.MenuShowModeEnum.Default
                };
                cmi.Clicked += Cmi_Clicked;
                menuItems.Add(cmi);
            }
            return menuItems;
        }

        private async void Cmi_Clicked(object sender, EventArgs e)
        {
            try
            {
                SupervisorCore.ShowWaitWindow("vytvářím emaily...");
                await AutomatickyEmail.VytvorAutomatickeAktivity();
                SupervisorCore.ShowDialogMessage("emaily vygenerovány");
            }
            catch (Exception ex)
            {
                SupervisorCore.ShowException(ex);
            }
            finally
            {
                SupervisorCore.HideWaitForm();
            }
        }
    }
}
