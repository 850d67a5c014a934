/*
 * Task named KnihaNabidek with the caption Nabídky; each form request builds a FormKnihaNabidek
 * without passing this task.
 */
using Alvilia.Aplikace.Forms;


namespace Alvilia.Aplikace
{
    public class KnihaNabidek : Uloha
    {
        public KnihaNabidek()
        {
            this.Name = "KnihaNabidek";
            this.Caption = "Nabídky";
        }

        protected override object GetFormInternal()
        {
            return new FormKnihaNabidek();
        }
    }
}
