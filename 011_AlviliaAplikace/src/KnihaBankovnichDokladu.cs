/*
 * Task named KnihaBankovnichDokladu with a fixed caption; each form request builds a new
 * FormKnihaBankovnichDokladu without passing this task to it.
 */
using Alvilia.Aplikace.Forms;


namespace Alvilia.Aplikace
{
    public class KnihaBankovnichDokladu : Uloha
    {
        public KnihaBankovnichDokladu()
        {
            this.Name = "KnihaBankovnichDokladu";
            this.Caption = "Kniha bankovních dokladů";
        }

        protected override object GetFormInternal()
        {
            return new FormKnihaBankovnichDokladu();
        }
    }
}
