/*
 * Time control declared with a display name and no members of its own.
 */
using System.ComponentModel;

namespace Torravio.Framework.Application
{
    [DisplayName("Čas")]
    public class AXTimeControl : AXControl
	{
        public AXTimeControl(AXForm form, string name = null)
			: base(form, name)
		{
        }
	}

}
