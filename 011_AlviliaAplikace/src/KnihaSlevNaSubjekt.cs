/*
 * A task captioned with the subject group discounts title that returns a new FormKniha for
 * SlevaProSubjekt, passing itself.
 */
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class KnihaSlevNaSubjekt : Uloha
    {
        public KnihaSlevNaSubjekt()
        {
            Name = "KnihaSlevNaSubjekt";
            Caption = "Slevy skupiny na subjektu";
        }

        protected override object GetFormInternal()
        {
            return new FormKniha<SlevaProSubjekt>(this);
        }
    }
}
