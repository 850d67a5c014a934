/*
 * Task named KartaPoznamkyDokladu whose form is a new FormKarta of PoznamkaVDokladu on each call.
 */
using Torravio.Framework;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
	public class KartaPoznamkyDokladu : Uloha
	{
		public KartaPoznamkyDokladu()
		{
			base.Name = "KartaPoznamkyDokladu";
			base.Caption = "Poznámka v dokladu";
		}

		protected override object GetFormInternal()
		{
			return new FormKarta<PoznamkaVDokladu>();
		}
	}
}
