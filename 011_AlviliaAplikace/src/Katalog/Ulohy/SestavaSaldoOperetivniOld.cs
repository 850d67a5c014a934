/*
 * Task captioned "Saldokonto operativní" that returns a FormSestavaSaldoOperetivniOld built with a
 * null argument.
 */
using Alvilia.Aplikace;
using Alvilia.Aplikace.Katalog;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace.Katalog.Ulohy;

public class SestavaSaldoOperetivniOld : Uloha
{
	public SestavaSaldoOperetivniOld()
	{
		base.Caption = "Saldokonto operativní";
	}

	/// <summary>
	/// Creates a new form on each call.
	/// </summary>
	protected override object GetFormInternal()
	{
		return new FormSestavaSaldoOperetivniOld(null);
	}
}
