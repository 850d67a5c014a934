/*
 * A Uloha subclass that sets its caption when built and creates its form on request.
 */
using Alvilia.Aplikace.Core;

namespace Alvilia.Aplikace
{
    public class ELDPxxx:Uloha
    {
        public ELDPxxx()
        {
            this.Caption = "Evidenční list důchodového pojištění";
        }
        protected override object GetFormInternal()
        {
            // Each call builds a new form and hands it this task instance.
            return new ELDPFormxxx(this);
        }
    }
}
