/*
 * A task that sets its caption when constructed and builds its form as a PrilohaKNemocenskeForm
 * given this task.
 */
namespace Alvilia.Aplikace
{
	public class PrilohaKNemocenske : Uloha
	{
		public PrilohaKNemocenske()
		{
			this.Caption = "Příloha k nemocenské";
		}

		protected override object GetFormInternal()
		{
			return new PrilohaKNemocenskeForm(this);
		}

	}
}
