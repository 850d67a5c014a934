/*
 * Task captioned "Uznání dluhu" whose form class depends on the VariantaUznaniZavazku application
 * setting.
 */
using Torravio.Framework;
using Alvilia.Aplikace;
using Alvilia.Aplikace.Katalog;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace.Katalog.Ulohy;

public class SestavaUznaniZavazku : Uloha
{
	public SestavaUznaniZavazku()
	{
		base.Caption = "Uznání dluhu";
	}

	protected override object GetFormInternal()
	{
		// Only the Operativní value selects FormSestavaUznaniZavazku; any other value falls back
		// to FormSestavaUznaniZavazkuU.
		if (SupervisorKlasikCore.Nastaveni.VariantaUznaniZavazku == VariantaUznaniZavazkuEnum.Operativní)
		{
			return new FormSestavaUznaniZavazku(null);
		}
		return new FormSestavaUznaniZavazkuU(null);
	}
}
