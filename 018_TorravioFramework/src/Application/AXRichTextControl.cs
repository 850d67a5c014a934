/*
 * A rich text control with two bindable, serialized flags that control toolbar visibility and
 * whether the program gives the font. Reads go through GetMemberValue, which loads the component
 * first if it is needed.
 */
namespace Torravio.Framework.Application {
	[System.ComponentModel.DisplayName("Formatovaný text")]
	public class AXRichTextControl:AXControl {
		public AXRichTextControl(AXForm form, string name = null) : base(form, name) { }
		/// <summary>
		/// The field initializers give both flags a default of true, which applies until a value is
		/// set or loaded.
		/// </summary>
		bool _ToolBarVisible=true;
		[AXBindable(nameof(ToolBarVisible))]
		[AXSerializable()]
		public bool ToolBarVisible{
			get=>GetMemberValue(nameof(ToolBarVisible),ref _ToolBarVisible);
			set=>SetMemberValue(nameof(ToolBarVisible),value,ref _ToolBarVisible);
		}
		bool _FontGivenByProgram=true;
		[AXBindable(nameof(FontGivenByProgram))]
		[AXSerializable()]
		public bool FontGivenByProgram{
			get=>GetMemberValue(nameof(FontGivenByProgram),ref _FontGivenByProgram);
			set=>SetMemberValue(nameof(FontGivenByProgram),value,ref _FontGivenByProgram);
		}
	}
}
