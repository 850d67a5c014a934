/*
 * Task captioned as employee pre-registration; it creates a PREZECForm and passes itself to it.
 */
using Torravio.Framework;

namespace Alvilia.Aplikace.Mzdy.Ulohy.PREZEC
{
    public class PREZEC : Uloha
    {
        public PREZEC() : base()
        {
            this.Caption = "PREZEC - předregistrace zaměstnance";
        }

        protected override object GetFormInternal()
        {
            return new PREZECForm(this);
        }
    }
}
