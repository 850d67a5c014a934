/*
 * A combo-based radio list editor that adds a serialized ColumnsNumber setting.
 */
namespace Torravio.Framework.Application {
	[System.ComponentModel.DisplayName("Seznam radio")]
	public class AXRadioEdit:AXComboBase {
		public AXRadioEdit(AXForm form,string name=null):base(form,name) {
		}
		[AXSerializable]
		public int ColumnsNumber { get; set; }
	}
}
