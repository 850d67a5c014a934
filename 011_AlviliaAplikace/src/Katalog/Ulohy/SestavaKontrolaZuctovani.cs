/*
 * Task captioned "Kontrola zúčtování salda" that supplies a FormSestavaKontrolaZuctovani
 * constructed with a null argument.
 */
using Torravio.Graphics;
using Alvilia.Aplikace;
using Alvilia.Aplikace.Katalog;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace.Katalog.Ulohy;

public class SestavaKontrolaZuctovani : Uloha
{
	public SestavaKontrolaZuctovani()
	{
		base.Caption = "Kontrola zúčtování salda";
	}

	/// <summary>
	/// A new form is created on every call.
	/// </summary>
	protected override object GetFormInternal()
	{
		return new FormSestavaKontrolaZuctovani(null);
	}
}
