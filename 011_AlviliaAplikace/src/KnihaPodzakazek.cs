/*
 * Task captioned as links between orders; each form request returns a new generic book form over
 * PodzakazkaZakazky records, bound to this task.
 */
using Torravio.Framework;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class KnihaPodzakazek : Uloha
    {
        public KnihaPodzakazek()
        {
            Name = "KnihaPodzakazek";
            Caption = "Vazby mezi zakázkami";
        }

        protected override object GetFormInternal()
        {
            return new FormKniha<PodzakazkaZakazky>(this);
        }

    }
}
