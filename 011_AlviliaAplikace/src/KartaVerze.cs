/*
 * Task that opens a card form over VerzeProgramu records, built with a null argument.
 */
using Alvilia.Aplikace.Forms;
using Alvilia.Komunikace.Core;

namespace Alvilia.Aplikace;

public class KartaVerze : Uloha
{
	protected override object GetFormInternal()
	{
		return new FormKarta<VerzeProgramu>(null);
	}
}
