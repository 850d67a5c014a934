/*
 * Task captioned "Kontrola zúčtování DPH" that supplies a FormSestavaKontrolaZuctovaniDPH
 * constructed with a null argument.
 */
using Torravio.Graphics;
using Alvilia.Aplikace;
using Alvilia.Aplikace.Katalog;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace.Katalog.Ulohy;

public class SestavaKontrolaZuctovaniDPH : Uloha
{
	public SestavaKontrolaZuctovaniDPH()
	{
		base.Caption = "Kontrola zúčtování DPH";
	}

	/// <summary>
	/// A new form is created on every call.
	/// </summary>
	protected override object GetFormInternal()
	{
		return new FormSestavaKontrolaZuctovaniDPH(null);
	}
}
