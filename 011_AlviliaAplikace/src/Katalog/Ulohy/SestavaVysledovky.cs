/*
 * Task captioned "Výsledovky" that returns a new FormSestavaVysledovky, the form that owns the row
 * helpers above.
 */
using Alvilia.Aplikace;
using Alvilia.Aplikace.Katalog;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace.Katalog.Ulohy;

public class SestavaVysledovky : Uloha
{
	public SestavaVysledovky()
	{
		base.Caption = "Výsledovky";
	}

	protected override object GetFormInternal()
	{
		return new FormSestavaVysledovky(null);
	}
}
