/*
 * Column kind that adds nothing to AXColumnBase beyond its own type.
 */
namespace Torravio.Framework.Application
{
    public class AXTimeColumn : AXColumnBase
	{
        public AXTimeColumn(AXForm form, string name = null)
			: base(form, name)
		{
        }
	}
}
