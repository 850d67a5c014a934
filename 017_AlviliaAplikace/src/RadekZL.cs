/*
 * Defines one line of a ZakazkovyList as a persisted data object: its position, product, name,
 * side and quantity, plus five non-persisted prices. For each price slot N, a default price is
 * looked up among the sheet's Ceny entries for the same product and the sheet's CenikN, restricted
 * to entries with no Subjekt. The difference between the line's price and that default is then
 * exposed as CenaNSubjektVsVychozi. NactiCenu hands the line to the ValidaceRadkuZL validator.
 */
using System.Linq;

namespace Alvilia.Aplikace
{
    [DataInfo("Řádek ZL")]
    public class RadekZL : DatovyObjekt
    {
        #region constructor
        public RadekZL(DevExpress.Xpo.Session session) : base(session) { }
        #endregion

        #region members
        private int _Poradi;
        [Torravio.Framework.AXBindable("Pořadí")]
        [Poradi("ZakazkovyList")]
        public int Poradi
        {
            get { return GetMemberValue(nameof(Poradi), ref _Poradi); }
            set { SetMemberValue(nameof(Poradi), value, ref _Poradi); }
        }

        private ZakazkovyList _ZakazkovyList;
        [Torravio.Framework.AXBindable("Zakázkový list")]
        [DevExpress.Xpo.Association("ZakazkovyList-Radky")]
        public ZakazkovyList ZakazkovyList
        {
            get { return GetMemberValue(nameof(ZakazkovyList), ref _ZakazkovyList); }
            set { SetMemberValue(nameof(ZakazkovyList), value, ref _ZakazkovyList); }
        }

        private Produkt _Produkt;
        [Torravio.Framework.AXBindable("Produkt")]
        public Produkt Produkt
        {
            get { return GetMemberValue(nameof(Produkt), ref _Produkt); }
            set { SetMemberValue(nameof(Produkt), value, ref _Produkt); }
        }

        private string _Nazev;
        [Torravio.Framework.AXBindable("Název")]
        public string Nazev
        {
            get { return GetMemberValue(nameof(Nazev), ref _Nazev); }
            set { SetMemberValue(nameof(Nazev), value, ref _Nazev); }
        }

        private PraceNaZakazceStranaEnum _Strana;
        [Torravio.Framework.AXBindable("Strana")]
        public PraceNaZakazceStranaEnum Strana
        {
            get { return GetMemberValue(nameof(Strana), ref _Strana); }
            set { SetMemberValue(nameof(Strana), value, ref _Strana); }
        }

        private double _Mnozstvi;
        [Torravio.Framework.AXBindable("Množství")]
        public double Mnozstvi
        {
            get { return GetMemberValue(nameof(Mnozstvi), ref _Mnozstvi); }
            set { SetMemberValue(nameof(Mnozstvi), value, ref _Mnozstvi); }
        }


        /// <summary>
        /// Like the other four price slots, this value is not persisted and is held only while the
        /// object is loaded. The default and difference properties below are computed on each read
        /// and never cached.
        /// </summary>
        private decimal _Cena1;
        [Torravio.Framework.AXBindable("Cena1")]
        [DevExpress.Xpo.NonPersistent]
        public decimal Cena1
        {
            get { return GetMemberValue(nameof(Cena1), ref _Cena1); }
            set { SetMemberValue(nameof(Cena1), value, ref _Cena1); }
        }
        [DevExpress.Xpo.NonPersistent]
        public decimal Cena1Vychozi
        {
            get
            {
                // Without a sheet there is nothing to look up, so the line's own price is returned
                // and Cena1SubjektVsVychozi becomes 0. Otherwise the price comes from the first
                // Ceny entry that matches the product, this sheet and Cenik1, and has no Subjekt;
                // if none matches, the default is 0. All matching compares Oid values, not object
                // references.
                return (ZakazkovyList == null) ? Cena1 : ZakazkovyList.Ceny.Where(x => x.Produkt.Oid == Produkt.Oid && x.ZakazkovyList.Oid == ZakazkovyList.Oid && x.Cenik.Oid == ZakazkovyList.Cenik1.Oid && x.Subjekt == null).FirstOrDefault()?.Cena ?? 0;
            }
        }
        [DevExpress.Xpo.NonPersistent]
        public decimal Cena1SubjektVsVychozi
        {
            get 
            {
                // Positive when the line's price is above the default: a Cena1 of 120 against a
                // default of 100 gives 20. When no default entry matches, the default is 0, so the
                // result is Cena1 itself.
                return Cena1 - Cena1Vychozi;
            }
        }


        private decimal _Cena2;
        [Torravio.Framework.AXBindable("Cena2")]
        [DevExpress.Xpo.NonPersistent]
        public decimal Cena2
        {
            get { return GetMemberValue(nameof(Cena2), ref _Cena2); }
            set { SetMemberValue(nameof(Cena2), value, ref _Cena2); }
        }
        [DevExpress.Xpo.NonPersistent]
        public decimal Cena2Vychozi
        {
            get
            {
                // Same lookup as Cena1Vychozi, against the sheet's Cenik2.
                return (ZakazkovyList == null) ? Cena2 : ZakazkovyList.Ceny.Where(x => x.Produkt.Oid == Produkt.Oid && x.ZakazkovyList.Oid == ZakazkovyList.Oid && x.Cenik.Oid == ZakazkovyList.Cenik2.Oid && x.Subjekt == null).FirstOrDefault()?.Cena ?? 0;
            }
        }
        [DevExpress.Xpo.NonPersistent]
        public decimal Cena2SubjektVsVychozi
        {
            get
            {
                // Same difference as Cena1SubjektVsVychozi, for slot 2.
                return Cena2 - Cena2Vychozi;
            }
        }


        private decimal _Cena3;
        [Torravio.Framework.AXBindable("Cena3")]
        [DevExpress.Xpo.NonPersistent]
        public decimal Cena3
        {
            get { return GetMemberValue(nameof(Cena3), ref _Cena3); }
            set { SetMemberValue(nameof(Cena3), value, ref _Cena3); }
        }
        [DevExpress.Xpo.NonPersistent]
        public decimal Cena3Vychozi
        {
            get
            {
                // Same lookup as Cena1Vychozi, against the sheet's Cenik3.
                return (ZakazkovyList == null) ? Cena3 : ZakazkovyList.Ceny.Where(x => x.Produkt.Oid == Produkt.Oid && x.ZakazkovyList.Oid == ZakazkovyList.Oid && x.Cenik.Oid == ZakazkovyList.Cenik3.Oid && x.Subjekt == null).FirstOrDefault()?.Cena ?? 0;
            }
        }
        [DevExpress.Xpo.NonPersistent]
        public decimal Cena3SubjektVsVychozi
        {
            get
            {
                // Same difference as Cena1SubjektVsVychozi, for slot 3.
                return Cena3 - Cena3Vychozi;
            }
        }


        private decimal _Cena4;
        [Torravio.Framework.AXBindable("Cena4")]
        [DevExpress.Xpo.NonPersistent]
        public decimal Cena4
        {
            get { return GetMemberValue(nameof(Cena4), ref _Cena4); }
            set { SetMemberValue(nameof(Cena4), value, ref _Cena4); }
        }
        [DevExpress.Xpo.NonPersistent]
        public decimal Cena4Vychozi
        {
            get
            {
                // Same lookup as Cena1Vychozi, against the sheet's Cenik4.
                return (ZakazkovyList == null) ? Cena4 : ZakazkovyList.Ceny.Where(x => x.Produkt.Oid == Produkt.Oid && x.ZakazkovyList.Oid == ZakazkovyList.Oid && x.Cenik.Oid == ZakazkovyList.Cenik4.Oid && x.Subjekt == null).FirstOrDefault()?.Cena ?? 0;
            }
        }
        [DevExpress.Xpo.NonPersistent]
        public decimal Cena4SubjektVsVychozi
        {
            get
            {
                // Same difference as Cena1SubjektVsVychozi, for slot 4.
                return Cena4 - Cena4Vychozi;
            }
        }


        private decimal _Cena5;
        [Torravio.Framework.AXBindable("Cena5")]
        [DevExpress.Xpo.NonPersistent]
        public decimal Cena5
        {
            get { return GetMemberValue(nameof(Cena5), ref _Cena5); }
            set { SetMemberValue(nameof(Cena5), value, ref _Cena5); }
        }
        [DevExpress.Xpo.NonPersistent]
        public decimal Cena5Vychozi
        {
            get
            {
                // Same lookup as Cena1Vychozi, against the sheet's Cenik5.
                return (ZakazkovyList == null) ? Cena5 : ZakazkovyList.Ceny.Where(x => x.Produkt.Oid == Produkt.Oid && x.ZakazkovyList.Oid == ZakazkovyList.Oid && x.Cenik.Oid == ZakazkovyList.Cenik5.Oid && x.Subjekt == null).FirstOrDefault()?.Cena ?? 0;
            }
        }
        [DevExpress.Xpo.NonPersistent]
        public decimal Cena5SubjektVsVychozi
        {
            get
            {
                // Same difference as Cena1SubjektVsVychozi, for slot 5.
                return Cena5 - Cena5Vychozi;
            }
        }

        /// <summary>
        /// Holds no logic of its own. It passes this line to the nacticeny method of the
        /// ValidaceRadkuZL instance returned by DejValidace.
        /// </summary>
        public void NactiCenu()
        {
            DejValidace<ValidaceRadkuZL>().nacticeny(this);
        }

        #endregion

    }
}
