/*
 * Task that opens a book form over VerzeProgramu records, passing a null argument typed as
 * AXFormTask.
 */
using Torravio.Framework;
using Alvilia.Aplikace.Forms;
using Alvilia.Komunikace.Core;

namespace Alvilia.Aplikace;

public class KnihaVerzi : Uloha
{
	protected override object GetFormInternal()
	{
		return new FormKniha<VerzeProgramu>((AXFormTask)null);
	}
}
