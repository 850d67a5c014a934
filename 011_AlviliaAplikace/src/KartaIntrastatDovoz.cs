
/*
 * A Uloha named KartaIntrastatDovoz whose GetFormInternal returns a new FormKartaIntrastatDovoz
 * card on each call.
 */
namespace Alvilia.Aplikace
{
    public class KartaIntrastatDovoz : Uloha
    {
        public KartaIntrastatDovoz()
        {
            Name = "KartaIntrastatDovoz";
            Caption = "Hlášení Intrastat dovoz";
        }

        protected override object GetFormInternal()
        {
            return new FormKartaIntrastatDovoz();
        }
    }
}
