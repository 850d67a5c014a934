/*
 * Task captioned "Hlavní kniha" that returns a new FormSestavaHlavniKniha built with a null
 * argument.
 */
using Alvilia.Aplikace;
using Alvilia.Aplikace.Katalog;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace.Katalog.Ulohy;

public class SestavaHlavniKniha : Uloha
{
	public SestavaHlavniKniha()
	{
		base.Caption = "Hlavní kniha";
	}

	protected override object GetFormInternal()
	{
		return new FormSestavaHlavniKniha(null);
	}
}
