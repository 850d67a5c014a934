/*
 * Task for the commercial-order card that sets only a caption and returns a new KartaZakazkyForm
 * bound to itself.
 */
using Torravio.Framework;
using Alvilia.Aplikace.Forms;
namespace Alvilia.Aplikace
{
    public class kartaObchodniZakazka : Uloha
    {
        public kartaObchodniZakazka()
        {
           Caption = "Obchodní zakázka";
        }

        protected override object GetFormInternal()
        {
            return new KartaZakazkyForm(this);
        }
    }
}
