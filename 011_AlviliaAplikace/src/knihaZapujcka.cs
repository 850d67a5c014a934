using Torravio.Framework;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class knihaZapujcka : Uloha
    {
        public knihaZapujcka()
        {
            Caption = "Zápůjčky";
        }

        /// <summary>
        /// Vrací instanci formu jako objekt typu formu.
        /// </summary>
        protected override object GetFormInternal()
        {
            // The form gets no task, unlike the other tasks here, which pass themselves.
            return new FormKnihaZapujcek(null);
        }

    }
}
