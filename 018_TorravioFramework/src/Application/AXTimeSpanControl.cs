/*
 * Control declared with a display name and a constructor only, with no members of its own.
 */
using System.ComponentModel;

namespace Torravio.Framework.Application
{
    [DisplayName("Doba")]
    public class AXTimeSpanControl : AXControl
	{
        public AXTimeSpanControl(AXForm form, string name = null)
			: base(form, name)
		{
        }
	}
}
