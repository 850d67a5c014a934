/*
 * Task that opens the activity list form for letters with the Mail item type, passing itself as
 * the form's task.
 */
using DevExpress.Xpo;
using System.Windows.Forms;

namespace Alvilia.Aplikace
{
    public class KnihaPostovnichZprav : Uloha
    {
        public KnihaPostovnichZprav()
        {
            Name = "KnihaPostovnichZprav";
            Caption = "Dopisy";
        }

        protected override object GetFormInternal()
        {
            return new KnihaAktivityForm<PostovniZprava>(this, OutlookSchemaSynchronizace.TypOutlookPolozkyEnum.Mail);
        }
    }
}
