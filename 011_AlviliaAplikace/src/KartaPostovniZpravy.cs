/*
 * Task that opens the calendar-synchronizing activity detail form for letters, so saving a letter
 * also sends it to the Outlook helper.
 */
using DevExpress.Xpo;
using System.Windows.Forms;

namespace Alvilia.Aplikace
{
    public class KartaPostovniZpravy: Uloha
    {
        public KartaPostovniZpravy()
        {
            Name = "KartaPostovniZpravy";
            Caption = "Dopis";
        }

        protected override object GetFormInternal() 
        {
            return new KartaSynchronizovatelneAktivityvKalendariForm<PostovniZprava>(this);
        }
    }

}
