/*
 * Assigns the Caption after the base constructor runs, and GetFormInternal returns a fresh
 * FormSestavaObjednavkyVystavene per call, so no form is shared.
 */
namespace Alvilia.Aplikace.Katalog.Ulohy
{
    public class SestavaObjednavkyVystavene : Uloha
    {
        public SestavaObjednavkyVystavene()
            : base()
        {
            this.Caption = "Přehled objednávek vystavených";
        }

        protected override object GetFormInternal()
        {
            return new FormSestavaObjednavkyVystavene();
        }
    }
}
