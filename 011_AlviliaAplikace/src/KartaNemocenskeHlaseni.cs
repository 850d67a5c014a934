/*
 * Registers a task whose name is derived from the card task type and NemocenskeHlaseni, and which
 * opens a form bound to itself.
 */
namespace Alvilia.Aplikace;

public class KartaNemocenskeHlaseni : Uloha
{
    public KartaNemocenskeHlaseni()
    {
        Name = AutomatickaUloha.DejJmenoAutomatickeUlohy(TypUlohyEnum.Karta, typeof(NemocenskeHlaseni));
        Caption = "Nemocenské hlášení";
    }
    protected override object GetFormInternal()
    {
        return new KartaNemocenskeHlaseniForm(this);
    }
}
