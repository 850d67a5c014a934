/*
 * Decides whether a menu item's form may react to a click; the bar items call it before
 * RequestValidation and Click.
 */
using Torravio.Framework.Application;
using Alvilia.Win;
using System.Linq;
using System.Windows.Forms;

namespace Alvilia.Win
{
    internal static class AXBarItemHelper
    {
        internal static bool JeFormularMenuItemuAktivni(AXMenuItem menuItem)
        {
            if (menuItem?.Form == null)
                return false;

            if (Torravio.Framework.Supervisor.ActiveForm is null)
                return true;

            if (menuItem.Form.Active || Torravio.Framework.Supervisor.ActiveForm == menuItem.Form)
                return true;

            // Otherwise the form must be the ActivatedForm of the active AXFormHlavniRibbon or,
            // when none is active, of an open one that contains focus.
            var hlavniOkno = Form.ActiveForm as AXFormHlavniRibbon;
            if (hlavniOkno != null)
            {
                return hlavniOkno.ActivatedForm == menuItem.Form;
            }
            else
                return Application.OpenForms
                                            .OfType<AXFormHlavniRibbon>()
                                            .Any(x => x.ContainsFocus && x.ActivatedForm == menuItem.Form);
        }
    }
}
