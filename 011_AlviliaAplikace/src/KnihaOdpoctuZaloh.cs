using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Slouží k zobrazení dokladů odpočtu zálohy.
    /// </summary>
    public class KnihaOdpoctuZaloh : Uloha
    {
        /// <summary>
        /// No Name is set here, so the task keeps whatever name the base class gives it.
        /// </summary>
        public KnihaOdpoctuZaloh()
        {
            this.Caption = "Odpočty záloh na dokladech";
        }

        protected override object GetFormInternal()
        {
            return new FormKniha<OdpocetZalohy>();
        }
    }

}
