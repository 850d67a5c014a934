/*
 * Column kind that adds nothing to AXColumnBase beyond its own type.
 */
namespace Torravio.Framework.Application
{
    public class AXTaskColumn : AXColumnBase
	{
        public AXTaskColumn(AXForm form, string name = null)
			: base(form, name)
		{
        }
	}
}
