
/*
 * A task with a fixed caption whose form receives the task instance itself.
 */
namespace Alvilia.Aplikace
{
	public class HromadneUlozeniSestav : Uloha
	{
		public HromadneUlozeniSestav()
		{
			this.Caption = "Hromadné uložení sestav";
		}

		protected override object GetFormInternal()
		{
			return new HromadneUlozeniSestavForm(this);
		}
	}
}
