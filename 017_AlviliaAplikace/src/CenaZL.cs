/*
 * Persistent price record that ties a decimal price to a subject, a product and a price list. It
 * belongs to a ZakazkovyList through the "ZakazkovyList-Ceny" association, and its properties
 * store values through the base class's GetMemberValue/SetMemberValue pair.
 */
using DevExpress.Xpo;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [DataInfo("Cena ZL")]
    public class CenaZL : DatovyObjekt
    {
        public CenaZL(Session session) : base(session) { }

        /// <summary>
        /// The base GUID generation flag is switched off for this type, as it also is in SlevaZL
        /// and DokladZapujcky.
        /// </summary>
        public override bool GenerujeGUID => false;


        Subjekt _Subjekt;
        [AXBindable("Subjekt")]
        public Subjekt Subjekt
        {
            get { return GetMemberValue<Subjekt>(nameof(Subjekt), ref _Subjekt); }
            set { SetMemberValue(nameof(Subjekt), value, ref _Subjekt); }
        }


        /// <summary>
        /// The backing field is _ZL and the bound label is "ZL", but the member name passed to both
        /// accessors is ZakazkovyList, not the field's name.
        /// </summary>
        ZakazkovyList _ZL;
        [AXBindable("ZL")]
        [Association("ZakazkovyList-Ceny")]
        public ZakazkovyList ZakazkovyList
        {
            get { return GetMemberValue<ZakazkovyList>(nameof(ZakazkovyList), ref _ZL); }
            set { SetMemberValue(nameof(ZakazkovyList), value, ref _ZL); }
        }


        Produkt _Produkt;
        [AXBindable("Produkt")]
        public Produkt Produkt
        {
            get { return GetMemberValue<Produkt>(nameof(Produkt), ref _Produkt); }
            set { SetMemberValue(nameof(Produkt), value, ref _Produkt); }
        }


        CenikZL _Cenik;
        [AXBindable("Cenik")]
        public CenikZL Cenik
        {
            get { return GetMemberValue<CenikZL>(nameof(Cenik), ref _Cenik); }
            set { SetMemberValue(nameof(Cenik), value, ref _Cenik); }
        }


        /// <summary>
        /// The price is a decimal, while the discount in SlevaZL is a float.
        /// </summary>
        decimal _Cena;
        [AXBindable("Cena")]
        public decimal Cena
        {
            get { return GetMemberValue<decimal>(nameof(Cena), ref _Cena); }
            set { SetMemberValue(nameof(Cena), value, ref _Cena); }
        }
    }
}
