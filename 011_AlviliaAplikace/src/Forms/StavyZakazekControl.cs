/*
 * Passes the form and optional name to AXControl and adds nothing of its own.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Core;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace.Forms
{
    public class StavyZakazekControl : AXControl
    {
        public StavyZakazekControl(AXForm form, string name = null)
            : base(form, name)
        {
        }
    }
}
