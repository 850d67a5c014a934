/*
 * Task named CiselnikMeny whose form is a new FormCiselnik of Mena on each GetFormInternal call.
 */
using Torravio.Framework;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
	public class CiselnikMeny : Uloha
	{
		public CiselnikMeny()
		{
			base.Name = "CiselnikMeny";
			base.Caption = "Číselník měn";
		}

		protected override object GetFormInternal()
		{
			return new FormCiselnik<Mena>();
		}
	}
}
