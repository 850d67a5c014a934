/*
 * A task captioned with the subject–category links title that returns a new FormKniha form for
 * VazbaSubjektKategorie, passing itself to the form.
 */
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class KnihaVazebSubjektKategorie : Uloha
    {
        public KnihaVazebSubjektKategorie()
        {
            Name = "KnihaVazebSubjektKategorie";
            Caption = "Vazby mezi subjekty a kategoriemi";
        }

        protected override object GetFormInternal()
        {
            return new FormKniha<VazbaSubjektKategorie>(this);
        }
    }
}
