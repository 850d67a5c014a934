/*
 * Control declared with a display name and a constructor only, with no members of its own.
 */
using System.ComponentModel;

namespace Torravio.Framework.Application
{
    [DisplayName("Doba výběr")]
    public class AXTimeSpanComboControl : AXControl
	{
        public AXTimeSpanComboControl(AXForm form, string name = null)
			: base(form, name)
		{
        }
	}
}
