/*
 * Task that opens the activity list form for tasks with the Mail item type, passing itself as the
 * task.
 */
using DevExpress.Xpo;
using System.Windows.Forms;


namespace Alvilia.Aplikace
{
    public class KnihaUkoluTask : Uloha
    {
        public KnihaUkoluTask()
        {
            Name = "KnihaUkoluTask";
            Caption = "Úkoly";
        }
        protected override object GetFormInternal()
        {
            return new KnihaAktivityForm<Ukol>(this, OutlookSchemaSynchronizace.TypOutlookPolozkyEnum.Mail);
        }
    }
}
