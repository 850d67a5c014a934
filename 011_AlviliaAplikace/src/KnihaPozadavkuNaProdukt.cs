/*
 * Task named "KnihaPozadavkuNaProdukt" that opens a FormKniha list of PozadavekNaProdukt records,
 * created without passing this task to the form it returns.
 */
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class KnihaPozadavkuNaProdukt : Uloha
    {
        public KnihaPozadavkuNaProdukt()
        {
            Name = "KnihaPozadavkuNaProdukt";
            Caption = "Požadavky na produkty";
        }

        protected override object GetFormInternal()
        {
            return new FormKniha<PozadavekNaProdukt>();
        }
    }
}
