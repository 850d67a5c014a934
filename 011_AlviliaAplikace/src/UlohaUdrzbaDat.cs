/*
 * Task with a fixed caption that opens FormUdrzbaDat, built with a null argument.
 */
namespace Alvilia.Aplikace;

public class UlohaUdrzbaDat : Uloha
{
	public UlohaUdrzbaDat()
	{
		Caption = "Výmaz starých dat";
	}

	protected override object GetFormInternal()
	{
		return new FormUdrzbaDat(null);
	}
}
