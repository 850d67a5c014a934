/*
 * Task with the fixed name KartaZakazkyTask and caption "Zakázka"; each form request returns a new
 * KartaZakazkyForm bound to this task.
 */
using Torravio.Framework;
using Alvilia.Aplikace.Forms;
namespace Alvilia.Aplikace
{
    public class KartaZakazkyTask : Uloha
    {
        public KartaZakazkyTask()
        {
            Name = "KartaZakazkyTask";
            Caption = "Zakázka";
        }

        protected override object GetFormInternal()
        {
            return new KartaZakazkyForm(this);
        }
    }
}
