
/*
 * Task entry captioned "Výkaz DPP" that supplies a VykazDPPForm as its form.
 */
namespace Alvilia.Aplikace
{
	public class VykazDPP : Uloha
	{
		public VykazDPP()
		{
			base.Caption = "Výkaz DPP";
		}
		/// <summary>
		/// Each call builds a new form bound to this task instance.
		/// </summary>
		protected override object GetFormInternal() => new VykazDPPForm(this);
	}
}
