/*
 * Holds one product's stock across a whole warehouse group and is saved with optimistic locking.
 * The amount ZustatekCastka is stored and recomputed by PrepoctiZustatek from the cost amounts of
 * movements in any warehouse of the group. The quantity is not stored: it is summed from the
 * SkladovaKarta records linked through SkladoveKarty. ZustatekCena is the amount divided by the
 * quantity. Rezervace is held only in memory.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System.Linq.Expressions;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Skladová karta obsahuje informace o položce, která je ve skladu.
    /// </summary>
    [DataInfo("Skladová karta skupiny")]
    [OptimisticLocking(true)]
    public class SkladovaKartaSkupiny : DatovyObjekt
    {
        private Produkt _Polozka;
        private SkupinaSkladu _SkupinaSkladu;
        private decimal _ZustatekCastka;


        /// <summary>
        /// Skladova_Karta_Skupiny
        /// </summary>
        public SkladovaKartaSkupiny(Session session) : base(session)
        { }


        /// <summary>
        /// AfterConstruction
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        /// <summary>
        /// OnChanged
        /// </summary>
        protected override void OnChanged(string propertyName, object oldValue, object newValue)
        {
            base.OnChanged(propertyName, oldValue, newValue);
        }

        /// <summary>
        /// Rezervace
        /// </summary>
        [NonPersistent]
        internal BLRezervace Rezervace { get; set; }

        /// <summary>
        /// DejKratkyPopis
        /// </summary>
        public override string DejKratkyPopis()
        {
            return string.Format("{0}/{1}", Polozka, SkupinaSkladu);
        }

        /// <summary>
        /// PrepoctiZustatek
        /// </summary>
        public void PrepoctiZustatek()
        {
            // Movements without a warehouse are excluded before the group comparison, and
            // non-stock movements are excluded as well.
            var query = Session.Query<PohybProduktu>().Where(p => p.Produkt == Polozka && p.Sklad != null && p.Sklad.Skupina == SkupinaSkladu && !p.NeskladovyPohyb);

            // The sign again comes from the integer value of Strana, and the result is rounded to
            // 2 decimals. Because the amount is stored, it stays as last computed until this
            // method runs again.
            ZustatekCastka = AXMath.Round(query.Sum(r => (int)r.Strana * r.CastkaNaklad), 2);
        }


        /// <summary>
        /// GenerujeGUID
        /// </summary>
        public override bool GenerujeGUID => false;

        /// <summary>
        /// Polozka
        /// </summary>
        [AXBindable("Položka")]
        [Indexed(nameof(SkupinaSkladu), Unique = true)]
        public Produkt Polozka
        {
            get { return GetMemberValue(ref _Polozka); }
            set { SetMemberValue(ref _Polozka, value); }
        }

        /// <summary>
        /// SkladoveKarty
        /// </summary>
        [AXBindable("Skladové zůstatky")]
        [Association("KartaSkupiny-SkladoveKarty")]
        public XPCollection<SkladovaKarta> SkladoveKarty => GetCollection<SkladovaKarta>();

        /// <summary>
        /// Skupina
        /// </summary>
        [AXBindable("Skupina skladu")]
        public SkupinaSkladu SkupinaSkladu
        {
            get { return GetMemberValue(ref _SkupinaSkladu); }
            set { SetMemberValue(ref _SkupinaSkladu, value); }
        }

        /// <summary>
        /// ZustatekSkladu
        /// </summary>
        [AXBindable("Zůstatek částka", "n2")]
        public decimal ZustatekCastka
        {
            get { return GetMemberValue(ref _ZustatekCastka); }
            set { SetMemberValue(ref _ZustatekCastka, value); }
        }

        /// <summary>
        /// ZustatekSkladu
        /// </summary>
        [PersistentAlias("Iif(ZustatekMnozstvi==0,0,round(ToDecimal(ZustatekCastka/ZustatekMnozstvi),4))")]
        [AXCalculated(nameof(ZustatekCastka), nameof(ZustatekMnozstvi))]
        [AXBindable("Skladová cena", "n3")]
        public decimal ZustatekCena => AXEvaluateAlias<decimal>();

        /// <summary>
        /// ZustatekSkladu
        /// </summary>
        [PersistentAlias("Round([<SkladovaKarta>][KartaSkupiny.Oid=^.Oid].Sum(ZustatekMnozstvi),3)")]
        public double ZustatekMnozstvi
        {
            get
            {
                // A new object is answered with 0 without querying. Otherwise the sum over cards
                // whose KartaSkupiny is this record is cached under the property name.
                if (IsNew)
                    return 0;

                return GetCachedValue<double>(nameof(ZustatekMnozstvi), () => (double)Session.Query<SkladovaKarta>().Where(x => x.KartaSkupiny.Oid == this.Oid).Sum(x => x.ZustatekMnozstvi));
            }
        }
    }
}
