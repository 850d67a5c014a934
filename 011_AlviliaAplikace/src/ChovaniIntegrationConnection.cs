/*
 * Adds to the action menu of the IntegrationConnection proxy a grouped button that runs the task
 * named integrationWizard, passing it the global key of the focused record.
 */
using Torravio.Framework;
using Torravio.Framework.Application;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(IntegrationConnection))]
    public class ChovaniIntegrationConnection : ChovaniDatVAplikaci
    {
        public override System.Collections.Generic.List<AXMenuItem> DejMenuAkci(IAXInteractive proPrvek)
        {
            // The inherited items come first, so the new button is appended after them; BeginGroup
            // separates it from them.
            var menu = base.DejMenuAkci(proPrvek);

            AXMenuButton serviceConnectButton = new AXMenuButton(proPrvek.Form, null)
            {
                Caption = "Napojit službu",
                ImageName = "AddLink",
                Enabled = true,
                BeginGroup = true

            };
            serviceConnectButton.Clicked += (_, __) =>
            {
                // Null when the element offers no focused record or none is focused; the wizard
                // task then receives null.
                var parentID = (proPrvek as IAXFocusedDataProvider)?.FocusedDataObject?.GlobalKey;
                var task = SupervisorCore.GetTaskByName("integrationWizard");
                // Nothing happens if no task of that name is registered.
                task?.RunEx(parentID);
            };
            menu.Add(serviceConnectButton);

            return menu;
        }
    }
}
