/*
 * Task captioned "Účetní obraty" that returns a new FormSestavaObratyUctu built with a null
 * argument.
 */
using Alvilia.Aplikace;
using Alvilia.Aplikace.Katalog;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace.Katalog.Ulohy;

public class SestavaObratyUctu : Uloha
{
	public SestavaObratyUctu()
	{
		base.Caption = "Účetní obraty";
	}

	protected override object GetFormInternal()
	{
		return new FormSestavaObratyUctu(null);
	}
}
