/*
 * Task named CiselnikCesty whose form is a FormCiselnik of CestaKSouboru, built anew on each
 * GetFormInternal call.
 */
using Torravio.Framework;

namespace Alvilia.Aplikace
{
	public class CiselnikCesty : Uloha
	{
		public CiselnikCesty()
		{
			base.Name = "CiselnikCesty";
			base.Caption = "Cesty k souborům";
		}

		protected override object GetFormInternal()
		{
			return new Alvilia.Aplikace.Forms.FormCiselnik<CestaKSouboru>();
		}
	}
}
