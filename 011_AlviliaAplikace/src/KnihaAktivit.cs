/*
 * Task that opens the activity list form over all activities, passing itself as the form's task.
 */
using DevExpress.Xpo;
using System.Windows.Forms;


namespace Alvilia.Aplikace
{
    public class KnihaAktivit : Uloha
    {
        public KnihaAktivit()
        {
            Name = "KnihaAktivit";
            Caption = "Aktivity";
        }


        protected override object GetFormInternal()
        {
            return new KnihaAktivitBaseForm<Aktivita>((this));
        }
    }
}
