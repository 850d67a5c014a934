/*
 * Stores the quantity balance of one product in one warehouse, storage location and series, and a
 * unique index over all four keeps one record per combination. PrepoctiZustatek recomputes the
 * quantity from product movements. OnSaving stamps the time of the recount unless
 * PotlacitZapsaniPosledniZmenaNapoctu is set. Rezervace is held only in memory.
 */
using DevExpress.Xpo;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Skladová karta obsahuje informace o položce, která je ve skladu.
    /// </summary>
    [DataInfo("Skladová karta série lokace")]
    public class SkladovaKartaSerieLokace : DatovyObjekt
    {
        private DateTime _PosledniZmenaNapoctu;
        private double _ZustatekMnozstvi;
        private Produkt _Produkt;
        private Sklad _Sklad;
        private UlozneMisto _Lokace;
        private Serie _Serie;

        /// <summary>
        /// Skladova_Karta
        /// </summary>
        public SkladovaKartaSerieLokace(Session session) : base(session)
        { }

        /// <summary>
        /// GenerujeGUID
        /// </summary>
        public override bool GenerujeGUID => false;

        /// <summary>
        /// PotlacitZapsaniPosledniZmenaNapoctu
        /// </summary>
        [NonPersistent]
        public bool PotlacitZapsaniPosledniZmenaNapoctu { get; set; }

        /// <summary>
        /// OnSaving
        /// </summary>
        protected override void OnSaving()
        {
            // The timestamp is set before base.OnSaving so it is written in the same save; setting
            // the flag keeps the stored time unchanged.
            if (!PotlacitZapsaniPosledniZmenaNapoctu)
                PosledniZmenaNapoctu = DateTime.Now;
            base.OnSaving();
        }

        /// <summary>
        /// Rezervace
        /// </summary>
        [NonPersistent]
        internal BLRezervace Rezervace { get; set; }

        /// <summary>
        /// Polozka
        /// </summary>
        [AXBindable("Produkt")]
        [Indexed(nameof(Sklad), nameof(Lokace), nameof(Serie), Unique = true)]
        [Association("Produkt-SkladovaKartaSerieLokace")]
        public Produkt Produkt
        {
            get { return GetMemberValue(ref _Produkt); }
            set { SetMemberValue(ref _Produkt, value); }
        }

        /// <summary>
        /// Sklad
        /// </summary>
        [AXBindable("Sklad")]
        public Sklad Sklad
        {
            get { return GetMemberValue(ref _Sklad); }
            set { SetMemberValue(ref _Sklad, value); }
        }

        [AXBindable("Lokace")]
        public UlozneMisto Lokace
        {
            get { return GetMemberValue(ref _Lokace); }
            set { SetMemberValue(ref _Lokace, value); }
        }

        [AXBindable("Serie")]
        [Association("Serie-SkladovaKartaSerieLokace")]
        public Serie Serie
        {
            get { return GetMemberValue(ref _Serie); }
            set { SetMemberValue(ref _Serie, value); }
        }

        /// <summary>
        /// Stav
        /// </summary>
        [AXBindable("Zůstatek množství", "n3")]
        public double ZustatekMnozstvi
        {
            get { return GetMemberValue(ref _ZustatekMnozstvi); }
            set { SetMemberValue(ref _ZustatekMnozstvi, value); }
        }

        /// <summary>
        /// DejKratkyPopis
        /// </summary>
        public override string DejKratkyPopis()
        {
            // Product and series are joined with no separator, followed by " - " and
            // warehouse/location.
            var result = string.Format("{0}{1} - {2}/{3}", this.Produkt, this.Serie, this.Sklad, Lokace);
            // The description is cut to at most 128 characters.
            return result.Length > 128 ? result.Substring(0, 128) : result;
        }



        /// <summary>
        /// Poslední změna
        /// </summary>
        [AXBindable("Posledni změna", Mask = "dd.MM.yyyy HH:mm")]
        public DateTime PosledniZmenaNapoctu
        {
            get => GetMemberValue(ref _PosledniZmenaNapoctu);
            set => SetMemberValue(ref _PosledniZmenaNapoctu, value);
        }

        /// <summary>
        /// PrepoctiZustatek
        /// </summary>
        public void PrepoctiZustatek()
        {
            // Without a product or a warehouse the stored balance is left as it is.
            if (Produkt != null && Sklad != null)
            {
                // Each quantity is multiplied by the integer value of Strana, so that value gives
                // the sign. For example, if Strana converts to 1 for a movement of 10 and to -1
                // for one of 3, the balance is 7. Movements marked NeskladovyPohyb are excluded,
                // and the result is rounded to 3 decimals.
                ZustatekMnozstvi = (AXMath.Round(Session.Query<PohybProduktu>().
                    Where(p => p.Produkt == Produkt && p.Sklad == Sklad && p.Lokace == Lokace && p.Serie == Serie && !p.NeskladovyPohyb)
                        .Sum(r => (int)r.Strana * r.Mnozstvi), 3));
            }
        }
    }
}
