/*
 * A task captioned with the processing-purposes title that returns a new FormCiselnik form for
 * UcelZpracovaniUdaju, passing itself to the form.
 */
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class UcelZpracovaniCiselnikTask : Uloha
    {
        public UcelZpracovaniCiselnikTask()
        {
            Name = "UcelZpracovaniCiselnikTask";
            Caption = "Účely zpracování údajů";
        }

        protected override object GetFormInternal()
        {
            return new FormCiselnik<UcelZpracovaniUdaju>(this);
        }
    }
}
