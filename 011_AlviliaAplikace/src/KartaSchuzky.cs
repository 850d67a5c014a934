/*
 * Task that opens the calendar-synchronizing activity detail form for meetings, passing itself as
 * the form's task, so each save also goes to the Outlook helper.
 */
using DevExpress.Xpo;

using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Framework.Core;
using System.Windows.Forms;

namespace Alvilia.Aplikace
{
    public class KartaSchuzky : Uloha
    {
        public KartaSchuzky()
        {
            Name = "KartaSchuzky";
            Caption = "Schůzka";
        }

        protected override object GetFormInternal()
        {
            return new KartaSynchronizovatelneAktivityvKalendariForm<Schuzka>(this);
        }
    }
}
