/*
 * Activity detail form that, after each save, hands the focused activity to the Outlook helper for
 * synchronization. Any exception there is logged at Information severity and does not reach the
 * caller of the save.
 */
using System;
using Torravio.Framework;
using System.Xml.Serialization;

namespace Alvilia.Aplikace
{
    public class KartaSynchronizovatelneAktivityvKalendariForm<T> : KartaAktivityForm<T> where T:Aktivita
    {
        public KartaSynchronizovatelneAktivityvKalendariForm(AXFormTask? task=null) : base(task) { 
        }

        protected override void PoUlozit()
        {
            base.PoUlozit();
            var a = (Aktivita)FocusedDataObject;
            if (a != null)
                try
                {
                    // Skipped when no helper is set.
                    OutlookSchemaSynchronizace.OutlooklHelper?.SynchronizujAktivitu(a);
                }
                catch (Exception ex)
                {
                    SupervisorCore.LogException(ex, LogSeverityEnum.Information);
                }
        }
    }
}
