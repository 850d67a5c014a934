/*
 * Task captioned "Saldokonto účetní" that returns a new FormSestavaSaldoUcetni built with a null
 * argument.
 */
using Alvilia.Aplikace;
using Alvilia.Aplikace.Katalog;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace.Katalog.Ulohy;

public class SestavaSaldoUcetni : Uloha
{
	public SestavaSaldoUcetni()
	{
		base.Caption = "Saldokonto účetní";
	}

	protected override object GetFormInternal()
	{
		return new FormSestavaSaldoUcetni(null);
	}
}
