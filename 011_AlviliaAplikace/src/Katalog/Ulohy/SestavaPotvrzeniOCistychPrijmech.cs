/*
 * Task whose form factory builds a new FormPotvrzeniOCistychPrijmech on every call.
 */
namespace Alvilia.Aplikace.Katalog.Ulohy;

public class SestavaPotvrzeniOCistychPrijmech : Uloha
{
	protected override object GetFormInternal()
	{
		return new FormPotvrzeniOCistychPrijmech();
	}
}
