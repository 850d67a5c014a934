/*
 * Holds one record tied to a PredPohybProduktu through the PredPohybProduktu-Vyhledani
 * association. The record gives who entered it, when, how much and which packaging, and whether it
 * was confirmed or checked. Naskenovano, Kod and Popis are computed from these fields and from the
 * linked product. CelkemInfo carries text that is not stored.
 */
using System;
using AX = Torravio.Framework;

namespace Alvilia.Aplikace
{
    [DataInfo("Vyhledání před pohybu produktu")]
    public class VyhledaniPredPohybuProduktu : DatovyObjekt
    {
        public override bool GenerujeGUID => false;

        /////////////////////////////////////////////////////////////////////// 
        //  PERZISTENTNÍ PROPERTIES
        /////////////////////////////////////////////////////////////////////// 

        [AX.AXBindable("Uzivatel")]
        public Uzivatel Uzivatel
        {
            get => GetMemberValue(nameof(Uzivatel), ref _Uzivatel);
            set => SetMemberValue(nameof(Uzivatel), value, ref _Uzivatel);
        }
        private Uzivatel _Uzivatel;

        [AX.AXBindable("Potvrzeno")]
        public bool Potvrzeno
        {
            get => GetMemberValue(nameof(Potvrzeno), ref _Potvrzeno);
            set => SetMemberValue(nameof(Potvrzeno), value, ref _Potvrzeno);
        }
        private bool _Potvrzeno;

        /// <summary>
        /// Counts Mnozstvi as scanned only once a Uzivatel is set. Mnozstvi 5 with no Uzivatel
        /// reads 0, and it reads 5 after a Uzivatel is assigned.
        /// </summary>
        public double Naskenovano
        {
            get
            {
                if (Uzivatel == null) return 0;
                return Mnozstvi;
            }
        }

        /// <summary>
        /// Zkontroloval and DatumKontroly record the check. DatumKontroly and Datum are nullable,
        /// so null means the moment is not recorded.
        /// </summary>
        [AX.AXBindable("Zkontroloval")]
        public Uzivatel Zkontroloval
        {
            get => GetMemberValue(nameof(Zkontroloval), ref _Zkontroloval);
            set => SetMemberValue(nameof(Zkontroloval), value, ref _Zkontroloval);
        }
        private Uzivatel _Zkontroloval;

        [AX.AXBindable("DatumKontroly")]
        public DateTime? DatumKontroly
        {
            get => GetMemberValue(nameof(DatumKontroly), ref _DatumKontroly);
            set => SetMemberValue(nameof(DatumKontroly), value, ref _DatumKontroly);
        }
        private DateTime? _DatumKontroly;

        [AX.AXBindable("Datum")]
        public DateTime? Datum
        {
            get => GetMemberValue(nameof(Datum), ref _Datum);
            set => SetMemberValue(nameof(Datum), value, ref _Datum);
        }
        private DateTime? _Datum;

        [AX.AXBindable("Mnozstvi")]
        public double Mnozstvi
        {
            get => GetMemberValue(nameof(Mnozstvi), ref _Mnozstvi);
            set => SetMemberValue(nameof(Mnozstvi), value, ref _Mnozstvi);
        }
        private double _Mnozstvi;

        /// <summary>
        /// The association name pairs this reference with the collection on PredPohybProduktu, and
        /// Kod and Popis read the product through it.
        /// </summary>
        [AX.AXBindable("PredPohyb")]
        [DevExpress.Xpo.Association("PredPohybProduktu-Vyhledani")]
        public PredPohybProduktu PredPohyb
        {
            get => GetMemberValue(nameof(PredPohyb), ref _PredPohyb);
            set => SetMemberValue(nameof(PredPohyb), value, ref _PredPohyb);
        }
        private PredPohybProduktu _PredPohyb;

        [AX.AXBindable("Baleni")]
        public BaleniProduktu Baleni
        {
            get => GetMemberValue(nameof(Baleni), ref _Baleni);
            set => SetMemberValue(nameof(Baleni), value, ref _Baleni);
        }
        private BaleniProduktu _Baleni;

        /////////////////////////////////////////////////////////////////////// 
        //  PERZISTENTNÍ ALIASY
        /////////////////////////////////////////////////////////////////////// 

        [DevExpress.Xpo.PersistentAlias("IsNull(Baleni.CarovyKod, IsNull(PredPohyb.Produkt.EAN,  IsNull(PredPohyb.Produkt.KodDodavatele, PredPohyb.Produkt.Kod)))")]
        public string Kod
        {
            // Picks the first of Baleni.CarovyKod, PredPohyb.Produkt.EAN and
            // PredPohyb.Produkt.KodDodavatele that is not null, empty or whitespace. If none
            // qualifies, it returns PredPohyb.Produkt.Kod as it is. A CarovyKod of "  " with EAN
            // "123" gives "123". The alias expression above falls through on null only.
            get
            {
                if(!string.IsNullOrWhiteSpace(Baleni?.CarovyKod))
                {
                    return Baleni?.CarovyKod;
                }
                else if (!string.IsNullOrWhiteSpace(PredPohyb?.Produkt?.EAN))
                {
                    return PredPohyb.Produkt.EAN;
                }
                else if (!string.IsNullOrWhiteSpace(PredPohyb?.Produkt?.KodDodavatele))
                {
                    return PredPohyb.Produkt.KodDodavatele;
                }
                else
                {
                    return PredPohyb?.Produkt?.Kod;
                }
            }
        }


        [DevExpress.Xpo.PersistentAlias("IsNull(Baleni.Popis, IsNull(PredPohyb.Produkt.Text1, PredPohyb.Produkt.Nazev))")]
        public string Popis
        {
            // Unlike Kod, this getter falls back only on null, so an empty Baleni.Popis is
            // returned instead of the product's Text1 or Nazev.
            get
            {
                return Baleni?.Popis ?? this.PredPohyb?.Produkt?.Text1 ?? this.PredPohyb?.Produkt?.Nazev;
            }
        }

        public VyhledaniPredPohybuProduktu(DevExpress.Xpo.Session session) : base(session)
        {

        }


        /// <summary>
        /// CelkemInfo is marked NonPersistent, so any value assigned to it stays only on the
        /// in-memory object and is not saved.
        /// </summary>
        [DevExpress.Xpo.NonPersistent()]
        public string CelkemInfo { get; set; }
    }
}
