/*
 * One line of an issued invoice template that holds a product, quantity and price. It links to its
 * SablonaFakturaVystavena parent through an XPO association, and every property goes through
 * GetMemberValue or SetMemberValue under its own name.
 */
using Torravio.Framework;
using Torravio.Model;
using DevExpress.Xpo;
using Alvilia.Aplikace.Core;

namespace Alvilia.Aplikace
{
    [DataInfo("Šablona řádek faktury")]
    public class SablonaRadekFaktury : DatovyObjekt
    {
        public SablonaRadekFaktury(Session session) : base(session) { }


        /// <summary>
        /// The reference is typed to SablonaFakturaVystavena, so only that template owns these
        /// lines. The association string must match its collection end.
        /// </summary>
        SablonaFakturaVystavena _Sablona;
        [Association("SablonaFV-RadkySablonyFV")]
        [AXBindable("Šablona")]
        public SablonaFakturaVystavena Sablona
        {
            get => GetMemberValue(nameof(Sablona), ref _Sablona);
            set => SetMemberValue(nameof(Sablona), value, ref _Sablona);
        }


        Produkt _Produkt;
        [AXBindable("Produkt")]
        public Produkt Produkt
        {
            get => GetMemberValue(nameof(Produkt), ref _Produkt);
            set => SetMemberValue(nameof(Produkt), value, ref _Produkt);
        }

        /// <summary>
        /// Mnozstvi is a float and Cena is a decimal, so multiplying them needs an explicit cast.
        /// </summary>
        float _Mnozstvi;
        [AXBindable("Množství")]
        public float Mnozstvi
        {
            get => GetMemberValue(nameof(Mnozstvi), ref _Mnozstvi);
            set => SetMemberValue(nameof(Mnozstvi), value, ref _Mnozstvi);
        }

        decimal _Cena;
        [AXBindable("Cena")]
        public decimal Cena
        {
            get => GetMemberValue(nameof(Cena), ref _Cena);
            set => SetMemberValue(nameof(Cena), value, ref _Cena);
        }
    }
}
