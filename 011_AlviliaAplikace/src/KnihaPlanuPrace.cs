/*
 * Task named KnihaPlanuPrace with a fixed caption; each form request returns a generic FormKniha
 * listing PlanPrace records.
 */
using Alvilia.Aplikace.Forms;


namespace Alvilia.Aplikace
{
    public class KnihaPlanuPrace : Uloha
    {
        public KnihaPlanuPrace()
        {
            this.Name = "KnihaPlanuPrace";
            this.Caption = "Plány prací";
        }

        protected override object GetFormInternal()
        {
            return new FormKniha<PlanPrace>();
        }
    }
}
