/*
 * Task captioned "Účetní deníky" that returns a new FormSestavaUcetniDeniky built with a null
 * argument.
 */
using Alvilia.Aplikace;
using Alvilia.Aplikace.Katalog;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace.Katalog.Ulohy;

public class SestavaUcetniDeniky : Uloha
{
	public SestavaUcetniDeniky()
	{
		base.Caption = "Účetní deníky";
	}

	protected override object GetFormInternal()
	{
		return new FormSestavaUcetniDeniky(null);
	}
}
