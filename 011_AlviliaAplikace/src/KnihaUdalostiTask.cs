/*
 * Task that opens the activity list form for events with the Appointment item type, passing itself
 * as the form's task.
 */
using DevExpress.Xpo;
using System.Windows.Forms;

namespace Alvilia.Aplikace
{
    public class KnihaUdalostiTask: Uloha
    {
        public KnihaUdalostiTask()
        {
            Name = "KnihaUdalostiTask";
            Caption = "Události";
        }

        protected override object GetFormInternal()
        {
            return new KnihaAktivityForm<Udalost>(this,OutlookSchemaSynchronizace.TypOutlookPolozkyEnum.Appointment);
        }
    }
}
