/*
 * Defines a task that sets its caption and builds its form on request.
 */
namespace Alvilia.Aplikace;

public class UlohaPrubeznaFakturaceZapujcek_Old : Uloha
{

	public UlohaPrubeznaFakturaceZapujcek_Old() : base()
	{
		this.Caption = "Hromadné vyúčtování zápůjček - původní";
	}

	protected override object GetFormInternal()
	{
		// The form is built with a null argument.
		return new FormUlohaPrubeznaFakturaceZapujcek_Old(null);
	}

}
