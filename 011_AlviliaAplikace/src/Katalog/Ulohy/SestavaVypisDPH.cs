/*
 * Task captioned "Výpis z evidence DPH" that returns a new FormSestavaSestavaVypisDPH built with a
 * null argument.
 */
using Alvilia.Aplikace.Forms;
using Alvilia.Aplikace;
using Alvilia.Aplikace.Katalog;

namespace Alvilia.Aplikace.Katalog.Ulohy;

public class SestavaVypisDPH : Uloha
{
	public SestavaVypisDPH()
	{
		base.Caption = "Výpis z evidence DPH";
	}

	protected override object GetFormInternal()
	{
		return new FormSestavaSestavaVypisDPH(null);
	}
}
