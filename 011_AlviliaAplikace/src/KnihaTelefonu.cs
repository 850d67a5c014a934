/*
 * Task that opens the activity list form for phone calls with the Appointment item type, passing
 * itself as the task, so the list also gets the send-and-receive action.
 */
using DevExpress.Xpo;

using Torravio.Framework;
using Torravio.Framework.Application;
using static Torravio.Framework.Supervisor;
using Torravio.Framework.Core;
using System.Windows.Forms;
using DevExpress.Xpo.DB;
using System.Linq.Expressions;

namespace Alvilia.Aplikace
{
    public class KnihaTelefonu : Uloha
    {
        public KnihaTelefonu()
        {
            Name = "KnihaTelefonu";
            Caption = "Telefonní hovory";
        }

        protected override object GetFormInternal()
        {
            return new KnihaAktivityForm<TelefonniHovor>(this, OutlookSchemaSynchronizace.TypOutlookPolozkyEnum.Appointment);
        }
    }
}
