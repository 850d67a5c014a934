/*
 * A card task whose form is the generic card form for PREZECHlaseni.
 */
using Torravio.Framework;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace;

public class KartaPREZECHlaseni:Uloha
{
	public KartaPREZECHlaseni()
	{
		// Name comes from the card task kind plus the record type.
		Name=AutomatickaUloha.DejJmenoAutomatickeUlohy(TypUlohyEnum.Karta,typeof(PREZECHlaseni));
		Caption="PREZEC hlášení";
	}

	protected override Object? GetFormInternal() {return new KartaPREZECHlaseniForm(this);}
}

public class KartaPREZECHlaseniForm:FormKarta<PREZECHlaseni>
{
	public KartaPREZECHlaseniForm(AXFormTask? task=null):base(task)
	{}
}
