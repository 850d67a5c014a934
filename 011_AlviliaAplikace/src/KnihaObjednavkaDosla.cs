using Alvilia.Aplikace.Forms;


namespace Alvilia.Aplikace
{
    /// <summary>
    /// Slouží k zobrazení dokladů objednávky došlé, viz <see cref="FormKnihaObjednavekDoslych"/>
    /// </summary>
    public class KnihaObjednavkaDosla : Uloha
    {
        /// <summary>
        /// Menu task for the book of received orders, which uses its own dedicated book form.
        /// </summary>
        public KnihaObjednavkaDosla()
        {
            this.Name = "KnihaObjednavkaDosla";
            this.Caption = "Objednávky došlé";
        }

        protected override object GetFormInternal()
        {
            return new FormKnihaObjednavekDoslych();
        }
    }

}
