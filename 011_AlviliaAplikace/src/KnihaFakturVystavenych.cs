/*
 * Task named KnihaFakturVystavenych with a fixed caption; each form request builds a
 * FormKnihaFakturVystavenych without passing this task.
 */
using Alvilia.Aplikace.Forms;


namespace Alvilia.Aplikace
{
    public class KnihaFakturVystavenych : Uloha
    {
        public KnihaFakturVystavenych()
        {
            this.Name = "KnihaFakturVystavenych";
            this.Caption = "Faktury vystavené";
        }

        protected override object GetFormInternal()
        {
            return new FormKnihaFakturVystavenych();
        }
    }
}
