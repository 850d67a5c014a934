/*
 * A column type that adds nothing to AXColumnBase beyond its constructor.
 */
namespace Torravio.Framework.Application {
	public class AXProgressViewColumn:AXColumnBase {
		public AXProgressViewColumn(AXForm form,string name=null):base(form,name) {
		}
	}
}
