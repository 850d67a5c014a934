/*
 * Task captioned "Saldokonto operativní x účetní" that supplies a
 * FormSestavaSaldoOperativnixUcetni built with a null argument.
 */
using Alvilia.Aplikace;
using Alvilia.Aplikace.Katalog;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace.Katalog.Ulohy;

public class SestavaSaldoOperativnixUcetni : Uloha
{
	public SestavaSaldoOperativnixUcetni()
	{
		base.Caption = "Saldokonto operativní x účetní";
	}

	/// <summary>
	/// Each call creates a separate form.
	/// </summary>
	protected override object GetFormInternal()
	{
		return new FormSestavaSaldoOperativnixUcetni(null);
	}
}
