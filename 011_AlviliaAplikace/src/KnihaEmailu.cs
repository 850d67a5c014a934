/*
 * Task that opens the e-mail list form with the Mail item type; it sets no Name and passes no
 * task.
 */
using DevExpress.Xpo;
using System.Windows.Forms;

namespace Alvilia.Aplikace
{
    public class KnihaEmailu : Uloha
    {
        public KnihaEmailu()
        {
            Caption = "E-maily";
        }

        protected override object GetFormInternal()
        {
            return new KnihaAktivityForm<EmailovaZprava>(null, OutlookSchemaSynchronizace.TypOutlookPolozkyEnum.Mail);
        }
    }
}
