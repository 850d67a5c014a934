/*
 * Task that opens the activity list base form for meetings without passing itself as the task.
 */
using DevExpress.Xpo;
using System.Windows.Forms;

namespace Alvilia.Aplikace
{
    public class KnihaSchuzekTask : Uloha
    {
        public KnihaSchuzekTask()
        {
            Name = "KnihaSchuzekTask";
            Caption = "Schůzky";
        }

        protected override object GetFormInternal()
        {
            return new KnihaAktivitBaseForm<Schuzka>(null);
        }
    }
}
