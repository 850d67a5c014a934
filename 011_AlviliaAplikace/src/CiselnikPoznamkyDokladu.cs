/*
 * Task whose Name, CiselnikPoznamky, differs from its class name; its form is a FormKniha of
 * PoznamkaVDokladu.
 */
using Torravio.Framework;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
	public class CiselnikPoznamkyDokladu : Uloha
	{
		public CiselnikPoznamkyDokladu()
		{
			base.Name = "CiselnikPoznamky";
			base.Caption = "Poznámky v dokladech";
		}

		protected override object GetFormInternal()
		{
			return new FormKniha<PoznamkaVDokladu>();
		}
	}
}
