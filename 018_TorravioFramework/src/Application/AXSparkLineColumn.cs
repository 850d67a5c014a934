/*
 * Column kind that adds nothing to AXColumnBase beyond its own type.
 */
namespace Torravio.Framework.Application
{
	public class AXSparkLineColumn : AXColumnBase
	{
        public AXSparkLineColumn(AXForm form, string name = null)
			: base(form, name)
		{
        }
	}
}
