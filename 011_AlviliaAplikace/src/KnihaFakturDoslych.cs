using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Slouží k zobrazení dokladú faktury doslé.
    /// </summary>
    public class KnihaFakturDoslych : Uloha
    {
        /// <summary>
        /// No Name is set here, unlike most tasks, so the task keeps whatever name the base class
        /// gives it.
        /// </summary>
        public KnihaFakturDoslych()
        {
            this.Caption = "Faktury došlé";
        }

        protected override object GetFormInternal()
        {
            return new FormKnihaFakturDoslych();
        }
    }

}
