/*
 * Registers the service-order card as a task whose name is built by AutomatickaUloha for a card of
 * ServisniZakazka and whose form is a new KartaServisniZakazkaForm.
 */
using Torravio.Framework;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class KartaServisniZakazka : Uloha
    {
        public KartaServisniZakazka()
        {
            Name = AutomatickaUloha.DejJmenoAutomatickeUlohy(TypUlohyEnum.Karta, typeof(ServisniZakazka));
            Caption = "Servisní zakázka";
        }

        protected override object GetFormInternal()
        {
            return new KartaServisniZakazkaForm(this);
        }
    }
}
