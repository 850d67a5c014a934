/*
 * Records one product scan against a Doklad: the Uzivatel, the date, the quantity, a Kontrola flag
 * and the Produkt or BaleniProduktu it matched. Kod and Popis are read-only values taken from the
 * packaging first and the product second. All stored members except CarovyKod go through
 * GetMemberValue and SetMemberValue.
 */
using System;
using AX = Torravio.Framework;

namespace Alvilia.Aplikace
{
    [DataInfo("Scan produktu")]
    public class ScanProduktu : DatovyObjekt
    {
        /// <summary>
        /// Returns false for GenerujeGUID, overriding the DatovyObjekt base for this type.
        /// </summary>
        public override bool GenerujeGUID => false;

        /////////////////////////////////////////////////////////////////////// 
        //  PERZISTENTNÍ PROPERTIES
        /////////////////////////////////////////////////////////////////////// 

        [AX.AXBindable("Doklad")]
        public Doklad Doklad
        {
            get => GetMemberValue(nameof(Doklad), ref _Doklad);
            set => SetMemberValue(nameof(Doklad), value, ref _Doklad);
        }
        private Doklad _Doklad;

        [AX.AXBindable("Uzivatel")]
        public Uzivatel Uzivatel
        {
            get => GetMemberValue(nameof(Uzivatel), ref _Uzivatel);
            set => SetMemberValue(nameof(Uzivatel), value, ref _Uzivatel);
        }
        private Uzivatel _Uzivatel;

        [AX.AXBindable("Kontrola")]
        public bool Kontrola
        {
            get => GetMemberValue(nameof(Kontrola), ref _Kontrola);
            set => SetMemberValue(nameof(Kontrola), value, ref _Kontrola);
        }
        private bool _Kontrola;


        /// <summary>
        /// Unlike its neighbours, CarovyKod is a plain auto-property, so assigning it does not pass
        /// through SetMemberValue.
        /// </summary>
        [AX.AXBindable("Čárový kód")]
        public string CarovyKod { get; set; }

        [AX.AXBindable("Datum")]
        public DateTime Datum
        {
            get => GetMemberValue(nameof(Datum), ref _Datum);
            set => SetMemberValue(nameof(Datum), value, ref _Datum);
        }
        private DateTime _Datum;

        /// <summary>
        /// Mnozstvi is a double, so fractional quantities can be stored.
        /// </summary>
        [AX.AXBindable("Mnozstvi")]
        public double Mnozstvi
        {
            get => GetMemberValue(nameof(Mnozstvi), ref _Mnozstvi);
            set => SetMemberValue(nameof(Mnozstvi), value, ref _Mnozstvi);
        }
        private double _Mnozstvi;

        [AX.AXBindable("Baleni")]
        public BaleniProduktu Baleni
        {
            get => GetMemberValue(nameof(Baleni), ref _Baleni);
            set => SetMemberValue(nameof(Baleni), value, ref _Baleni);
        }
        private BaleniProduktu _Baleni;



        [AX.AXBindable("Produkt")]
        public Produkt Produkt
        {
            get => GetMemberValue(nameof(Produkt), ref _Produkt);
            set => SetMemberValue(nameof(Produkt), value, ref _Produkt);
        }
        private Produkt _Produkt;

        /////////////////////////////////////////////////////////////////////// 
        //  PERZISTENTNÍ ALIASY
        /////////////////////////////////////////////////////////////////////// 
        [DevExpress.Xpo.PersistentAlias("IsNull(Baleni.CarovyKod, IsNull(PredPohyb.Produkt.EAN,  IsNull(PredPohyb.Produkt.KodDodavatele, PredPohyb.Produkt.Kod)))")]
        public string Kod
        {
            // Falls back only on null, in this order: Baleni.CarovyKod, then Produkt.EAN, then
            // Produkt.KodDodavatele, then Produkt.Kod. With no Baleni, a null EAN and
            // KodDodavatele "A12", the result is "A12". An empty EAN string would be returned as
            // it is and would end the chain.
            get
            {
                return Baleni?.CarovyKod ?? this?.Produkt?.EAN ?? this.Produkt?.KodDodavatele ?? this.Produkt?.Kod;
            }
        }

        [DevExpress.Xpo.PersistentAlias("IsNull(Baleni.Popis, IsNull(PredPohyb.Produkt.Text1, PredPohyb.Produkt.Nazev))")]
        public string Popis
        {
            // Uses the same null-only fallback: Baleni.Popis, then Produkt.Text1, then
            // Produkt.Nazev. With neither Baleni nor Produkt set, it returns null.
            get
            {
                return Baleni?.Popis ?? this.Produkt?.Text1 ?? this.Produkt?.Nazev;
            }
        }

        public ScanProduktu(DevExpress.Xpo.Session session) : base(session)
        {

        }
    }
}
