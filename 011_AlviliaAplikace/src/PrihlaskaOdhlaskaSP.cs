/*
 * Task with a caption, returning a new PrihlaskaOdhlaskaSPForm bound to itself.
 */
namespace Alvilia.Aplikace;

public class PrihlaskaOdhlaskaSP:Uloha
{
	public PrihlaskaOdhlaskaSP()
	{
		Caption="Oznámení o nástupu (ukončení) zaměstnání";
	}

	protected override Object? GetFormInternal() {return new PrihlaskaOdhlaskaSPForm(this);}
}
