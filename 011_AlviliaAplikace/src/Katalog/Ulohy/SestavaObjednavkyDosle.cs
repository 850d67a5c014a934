/*
 * Sets the Caption once at construction, and GetFormInternal returns a newly constructed
 * FormSestavaObjednavkyDosle each time, never reusing an earlier one.
 */
namespace Alvilia.Aplikace.Katalog.Ulohy
{
    public class SestavaObjednavkyDosle : Uloha
    {
        public SestavaObjednavkyDosle()
            : base()
        {
            this.Caption = "Přehled objednávek došlých";
        }

        protected override object GetFormInternal()
        {
            return new FormSestavaObjednavkyDosle();
        }
    }
}
