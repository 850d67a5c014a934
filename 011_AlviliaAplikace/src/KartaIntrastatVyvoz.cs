
/*
 * A Uloha named KartaIntrastatVyvoz whose GetFormInternal returns a new FormKartaIntrastatVyvoz
 * card on each call.
 */
namespace Alvilia.Aplikace
{
    public class KartaIntrastatVyvoz : Uloha
    {
        public KartaIntrastatVyvoz()
        {
            Name = "KartaIntrastatVyvoz";
            Caption = "Hlášení Intrastat vývoz";
        }

        protected override object GetFormInternal()
        {
            return new FormKartaIntrastatVyvoz();
        }
    }
}
