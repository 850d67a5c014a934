
/*
 * A Uloha named TaskIntrastatDovozSK whose GetFormInternal returns a new FormKartaIntrastatDovozSK
 * card, the variant with XML export only.
 */
namespace Alvilia.Aplikace
{
    public class TaskIntrastatDovozSK : Uloha
    {
        public TaskIntrastatDovozSK()
        {
            Name = "TaskIntrastatDovozSK";
            Caption = "Hlášení Intrastat dovoz SK";
        }

        protected override object GetFormInternal()
        {
            return new FormKartaIntrastatDovozSK();
        }
    }
}
