/*
 * Holds one stock figure set per product and warehouse as an XPO persistent object.
 * PrepoctiZustatek fills the stored quantities from PohybProduktu and PozadavekNaProdukt rows.
 * Many read-only properties carry PersistentAlias expressions, so the same formula can run in a
 * database criteria query or be evaluated on a loaded instance. The static batch methods open
 * their own session, build a year of daily quantities per product and warehouse, and write them
 * back with raw SQL updates. DejRadkyDostupnosti and NaKdyObjednatZbozi project open requests
 * forward in time to give a day-by-day availability table and a date by which to reorder.
 */
using Torravio.Framework;
using Torravio.Framework.Core;
using DevExpress.Data;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Optimistic locking makes XPO reject a save when another session changed the same row after
    /// this instance was loaded. Together with the unique index on Polozka and Sklad, there is at
    /// most one card per product and warehouse.
    /// </summary>
    [OptimisticLocking(true)]
    [DataInfo("Skladová karta")]
    public class SkladovaKarta : DatovyObjekt
    {
        private double _ObjednaneMnozstvi;
        private double _AvizoMnozstvi = 0;
        private SkladovaKartaSkupiny _KartaSkupiny;
        private double _MaximalniMnozstvi = 0;
        private double _MinimalniMnozstvi = 0;
        private Produkt _Polozka;
        private double _RezervaceMnozstvi = 0;
        private Sklad _Sklad;
        private double _ZustatekMnozstvi = 0;
        /// <summary>
        /// Pole na uložení posledního data kdy se zkladová karta měnila.
        /// </summary>
        private DateTime _PosledniZmenaNapoctu;
        /// <summary>
        /// Robot limits feed PodMIN and NadMAX directly. The robot minimum also stands in for
        /// MinimalniMnozstvi in MinimalniMnozstviVypocteny whenever the manual minimum is not
        /// positive.
        /// </summary>
        private double _RobotMinimalniMnozstvi = 0;
        private double _RobotMaximalniMnozstvi = 0;
        private double _ObjednaneMnozstviMedian;
        private double _ProdaneMnozstvi;
        /// <summary>
        /// This field and the next hold 365 daily values in the form produced by ToGraphString,
        /// oldest day first. The static Napln methods write them straight to the table with SQL.
        /// </summary>
        private string _ProdaneMnozstviPrubeh;
        private string _ObjednaneMnozstviPrubeh;
        private double _NaCeste;

        public override bool GenerujeGUID
        {
            get
            {
                return false;
            }
        }

        [NonPersistent]
        internal BLRezervace Rezervace { get; set; }

        protected override void OnChanged(string propertyName, object oldValue, object newValue)
        {
            base.OnChanged(propertyName, oldValue, newValue);
        }

        public SkladovaKarta(Session session) : base(session) { }

        protected override void OnLoaded()
        {
            base.OnLoaded();
        }

        /// <summary>
        /// string.Format prints a null Polozka or Sklad as an empty string, so the result is
        /// "product/warehouse" with either side possibly blank.
        /// </summary>
        public override string DejKratkyPopis()
        {
            return string.Format("{0}/{1}", Polozka, Sklad);
        }

        public override void  AfterConstruction()
        {
 	        base.AfterConstruction();
        }

        [AXBindable("Posledni změna", Mask = "dd.MM.yyyy HH:mm")]
        public DateTime PosledniZmenaNapoctu
        {
            get { return GetMemberValue<DateTime>("PosledniZmenaNapoctu", ref this._PosledniZmenaNapoctu); }
            set { SetMemberValue<DateTime>("PosledniZmenaNapoctu", value, ref this._PosledniZmenaNapoctu); }
        }

        /// <summary>
        /// Pole pro nastaveni potlaceni zapsani PosledniZmenaNapoctu
        /// </summary>
        [NonPersistent]
        public bool PotlacitZapsaniPosledniZmenaNapoctu { get; set; }

        /// <summary>
        /// The stamp is set before base.OnSaving so that it is part of the same save. The suppress
        /// flag is not persisted and lives only on this in-memory instance, so it must be set
        /// before each commit that should keep the old timestamp.
        /// </summary>
        protected override void OnSaving()
        {
            if (!this.PotlacitZapsaniPosledniZmenaNapoctu)
            {
                this.PosledniZmenaNapoctu = DateTime.Now;
            }
            base.OnSaving();
        }

        /// <summary>
        /// Sets five stored quantities but does not commit, so the caller must save the session.
        /// Polozka is dereferenced at once, so it must not be null. Every sum is rounded to 3
        /// decimals to match the decimal(18,3) columns.
        /// </summary>
        public void PrepoctiZustatek()
        {
            if (this.Polozka.JeSkladovaPolozka)
            {
                // The signed Strana multiplies each quantity; issue rows carry -1, as the aliases
                // below show, so they subtract from the balance. Movements flagged NeskladovyPohyb
                // are left out.
                this.ZustatekMnozstvi = DevExpress.Xpo.XPQueryExtensions.Query<PohybProduktu>(this.Session).Where(p => p.Produkt == Polozka && p.Sklad == this.Sklad && p.NeskladovyPohyb == false).Sum(r => (double)r.Strana * r.Mnozstvi).Round(3);
                // In transit covers issue movements of transfer documents whose target NaSklad is
                // this warehouse and whose VazbaNaPrimovyDokladString is still null. Quantities
                // are summed unsigned.
                this.NaCeste = DevExpress.Xpo.XPQueryExtensions.Query<PohybProduktu>(this.Session).Where(p => p.Produkt == Polozka && p.NaSklad == this.Sklad && p.DP != null && p.DP.JePrevod && p.Strana == DruhPrijemVydejEnum.Výdej && p.VazbaNaPrimovyDokladString == null && p.NeskladovyPohyb == false).Sum(r => r.Mnozstvi).Round(3);

                // Expected stock is the confirmed quantity of open, undelivered receipt requests
                // for this product and warehouse.
                this.AvizoMnozstvi = DevExpress.Xpo.XPQueryExtensions.Query<PozadavekNaProdukt>(this.Session).Where(p => p.Produkt == Polozka && p.Sklad == this.Sklad && p.Strana == DruhPrijemVydejEnum.Příjem && p.Uzavreno == false && p.DodanoDoklad == null).Sum(r => r.PotvrzeneMnozstvi).Round(3);
                // GroupBy on a constant makes one row with both sums in a single query. With no
                // open issue requests FirstOrDefault returns null and both sums count as 0.
                var q = DevExpress.Xpo.XPQueryExtensions.Query<PozadavekNaProdukt>(this.Session).Where(p => p.Produkt == Polozka && p.Sklad == this.Sklad && p.Strana == DruhPrijemVydejEnum.Výdej && p.Uzavreno == false && p.DodanoDoklad == null).GroupBy(x => true).Select(x => new { potv = x.Sum(y => y.PotvrzeneMnozstvi), rez = x.Sum(y => y.RezervaceMnozstvi) }).FirstOrDefault();
                this.ObjednaneMnozstvi = (q?.potv ?? 0).Round(3);
                this.RezervaceMnozstvi = (q?.rez ?? 0).Round(3);
            }
            else
            {
                // For a non-stock product, every figure is zeroed so that values from an earlier
                // calculation do not remain.
                this.ZustatekMnozstvi = 0;
                this.ObjednaneMnozstvi = 0;
                this.RezervaceMnozstvi = 0;
                this.AvizoMnozstvi = 0;
                this.NaCeste = 0;
            }
        }

        [AXBindable("Očekáváno", "n3")]
        [DbType("decimal(18,3)")]
        public double AvizoMnozstvi
        {
            get { return GetMemberValue<double>("AvizoMnozstvi", ref this._AvizoMnozstvi); }
            set { SetMemberValue<double>("AvizoMnozstvi", value, ref this._AvizoMnozstvi); }
        }
        /// <summary>
        /// Several aliases below (RezervaceObjednaneMnozstvi and the two Napocteny ones) match rows
        /// through KartaSkupiny.Polozka rather than through Polozka.
        /// </summary>
        [Association("KartaSkupiny-SkladoveKarty")]
        [AXBindable("KartaSkupiny")]
        [ExplicitLoading(1)]
        public SkladovaKartaSkupiny KartaSkupiny
        {
            get { return GetMemberValue<SkladovaKartaSkupiny>("KartaSkupiny", ref this._KartaSkupiny); }
            set { SetMemberValue<SkladovaKartaSkupiny>("KartaSkupiny", value, ref this._KartaSkupiny); }
        }
        [AXBindable("Maximum", "n3")]
        [DbType("decimal(18,3)")]
        public double MaximalniMnozstvi
        {
            get { return GetMemberValue<double>("MaximalniMnozstvi", ref this._MaximalniMnozstvi); }
            set { SetMemberValue<double>("MaximalniMnozstvi", value, ref this._MaximalniMnozstvi); }
        }
        [AXBindable("Minimum", "n3")]
        [DbType("decimal(18,3)")]
        public double MinimalniMnozstvi
        {
            get { return GetMemberValue<double>("MinimalniMnozstvi", ref this._MinimalniMnozstvi); }
            set { SetMemberValue<double>("MinimalniMnozstvi", value, ref this._MinimalniMnozstvi); }
        }
        /// <summary>
        /// The manual minimum wins when it is positive. Example: Minimalni 0 and Robot 5 give 5;
        /// Minimalni 2 gives 2. The getter repeats the alias, so both must change together.
        /// </summary>
        [AXBindable("Minimum2", "n3")]
        [PersistentAlias("iif(MinimalniMnozstvi > 0,MinimalniMnozstvi,RobotMinimalniMnozstvi)")]
        public double MinimalniMnozstviVypocteny
        {
            get { return MinimalniMnozstvi > 0 ? MinimalniMnozstvi : RobotMinimalniMnozstvi; }
        }
        [AXBindable("Robot MIN", "n3")]
        [DbType("decimal(18,3)")]
        public double RobotMinimalniMnozstvi
        {
            get { return GetMemberValue<double>("RobotMinimalniMnozstvi", ref this._RobotMinimalniMnozstvi); }
            set { SetMemberValue<double>("RobotMinimalniMnozstvi", value, ref this._RobotMinimalniMnozstvi); }
        }
        [AXBindable("Robot MAX", "n3")]
        [DbType("decimal(18,3)")]
        public double RobotMaximalniMnozstvi
        {
            get { return GetMemberValue<double>("RobotMaximalniMnozstvi", ref this._RobotMaximalniMnozstvi); }
            set { SetMemberValue<double>("RobotMaximalniMnozstvi", value, ref this._RobotMaximalniMnozstvi); }
        }
        /// <summary>
        /// The index covers Polozka together with Sklad and is unique. A second card for the same
        /// pair fails at the database.
        /// </summary>
        [Association("Polozka-SkladovaPolozka")]
        [AXBindable("Položka")]
        [Indexed("Sklad", Unique = true)]
        public Produkt Polozka
        {
            get { return GetMemberValue<Produkt>("Polozka", ref this._Polozka); }
            set { SetMemberValue<Produkt>("Polozka", value, ref this._Polozka); }
        }
        [AXBindable("Sklad")]
        public Sklad Sklad
        {
            get { return GetMemberValue<Sklad>("Sklad", ref this._Sklad); }
            set { SetMemberValue<Sklad>("Sklad", value, ref this._Sklad); }
        }
        [AXBindable("Zůstatek množství", "n3")]
        public double ZustatekMnozstvi
        {
            get { return GetMemberValue<double>("ZustatekMnozstvi", ref this._ZustatekMnozstvi); }
            set { SetMemberValue<double>("ZustatekMnozstvi", value, ref this._ZustatekMnozstvi); }
        }
        /// <summary>
        /// Projected stock is balance + expected - ordered + in transit; reservations are not part
        /// of it. It is compared with the robot minimum, not the manual one. Example: 10 + 5 - 8 +
        /// 2 = 9, and a robot minimum of 10 gives true.
        /// </summary>
        [AXBindable("PodMIN")]
        [PersistentAlias("ZustatekMnozstvi + AvizoMnozstvi - ObjednaneMnozstvi + NaCeste < RobotMinimalniMnozstvi")]
        public bool PodMIN
        {
            get 
            {
                return ZustatekMnozstvi + AvizoMnozstvi - ObjednaneMnozstvi + NaCeste < RobotMinimalniMnozstvi; 
            }
        }
        /// <summary>
        /// The comparison is strict. A projection equal to the robot maximum sets neither this flag
        /// nor PodMIN.
        /// </summary>
        [AXBindable("NadMAX")]
        [PersistentAlias("ZustatekMnozstvi + AvizoMnozstvi - ObjednaneMnozstvi + NaCeste  > RobotMaximalniMnozstvi")]
        public bool NadMAX
        {
            get
            {
                return ZustatekMnozstvi + AvizoMnozstvi - ObjednaneMnozstvi + NaCeste > RobotMaximalniMnozstvi;
            }
        }
        [AXBindable("Objednáno")]
        [DbType("decimal(18,3)")]
        public double ObjednaneMnozstvi
        {
            get { return GetMemberValue<double>("ObjednaneMnozstvi", ref this._ObjednaneMnozstvi); }
            set { SetMemberValue<double>("ObjednaneMnozstvi", value, ref this._ObjednaneMnozstvi); }
        }
        [AXBindable("Rezervace", "n3")]
        [DbType("decimal(18,3)")]
        public double RezervaceMnozstvi
        {
            get { return GetMemberValue<double>("RezervaceMnozstvi", ref this._RezervaceMnozstvi); }
            set { SetMemberValue<double>("RezervaceMnozstvi", value, ref this._RezervaceMnozstvi); }
        }
        /// <summary>
        /// The value is the alias evaluated on this instance, for example a balance of 20 with 5
        /// ordered gives 15.
        /// </summary>
        [PersistentAlias("ZustatekMnozstvi-ObjednaneMnozstvi")]
        [AXBindable("K dispozici", "n3"), AXCalculated("ZustatekMnozstvi","ObjednaneMnozstvi")]
        public double MnozstviKDispozici
        {
            get { return AXEvaluateAlias<double>("MnozstviKDispozici", true); }
        }

        /// <summary>
        /// Unlike the stored RezervaceMnozstvi, this runs a live subquery over open issue requests
        /// (Strana -1) with no DodanoRadek. IsNull turns "no rows" into 0. Example: balance 20,
        /// reservations 6 and in transit 3 give 17.
        /// </summary>
        [PersistentAlias("ZustatekMnozstvi-Round(IsNull([<PozadavekNaProdukt>][Produkt.Oid = ^.Polozka.Oid and Sklad.Oid = ^.Sklad.Oid and DodanoRadek is null and not Uzavreno and Strana = -1].Sum(RezervaceMnozstvi),0),3) + NaCeste")]
        [AXBindable("K dispozici minimální", "n3")]
        public double MnozstviKDispoziciMinimalni
        {
            get { return AXEvaluateAlias<double>("MnozstviKDispoziciMinimalni", true); }
        }
        [PersistentAlias("ZustatekMnozstvi-RezervaceMnozstvi")]
        [AXBindable("K dispozici rez.", "n3"), AXCalculated("ZustatekMnozstvi","RezervaceMnozstvi")]
        public double MnozstviKDispozici2
        {
            get { return AXEvaluateAlias<double>("MnozstviKDispozici2", true); }
        }

        /// <summary>
        /// Sums confirmed quantities of open, undelivered issue requests matched through
        /// KartaSkupiny.Polozka. It yields 0 when there are none.
        /// </summary>
        [PersistentAlias("IsNull(Round([<PozadavekNaProdukt>][Produkt.Oid = ^.KartaSkupiny.Polozka.Oid and Sklad.Oid = ^.Sklad.Oid and Strana = -1 and not Uzavreno and isnull(DodanoDoklad)].Sum(PotvrzeneMnozstvi), 3), 0)")]
        public double RezervaceObjednaneMnozstvi
        {
            get { return AXEvaluateAlias<double>("RezervaceObjednaneMnozstvi", true); }
        }

        /// <summary>
        /// Sales are taken from movements dated within the past year and before today. They are
        /// grouped in memory per product and warehouse, then bucketed by document date. A pair with
        /// no sales in that window gets no update and keeps its previous string. The raw SQL update
        /// bypasses OnSaving, so PosledniZmenaNapoctu does not change.
        /// </summary>
        [GodFunction]
        public static void NaplnProdaneZboziVCase()
        {
            using (Session s = SupervisorCore.GetSession())
            {
                DateTime datumod = DateTime.Today.AddYears(-1);
                var q = s.Query<PohybProduktu>().Where(x => x.Datum > datumod && x.Datum < DateTime.Today && x.DP.JeProdej)
                    .Select(x => new { produkt = x.Produkt.Oid, sklad = x.Sklad.Oid, mnozstvi = x.Mnozstvi, datum = x.Doklad.Datum });

                foreach (var item in q.ToLookup(x => (x.produkt, x.sklad)))
                {
                    List<double> vp = new List<double>();
                    SortedList<DateTime, double> helpdic = new SortedList<DateTime, double>();
                    // Grouping by date first makes every key unique, so helpdic.Add cannot throw
                    // on a duplicate day.
                    foreach (var item2 in item.GroupBy(x => x.datum.Date).Select(x => new { datum = x.Key, mnozstvi = x.Sum(y => y.mnozstvi) }))
                    {
                        helpdic.Add(item2.datum, item2.mnozstvi);
                    }
                    // The loop builds the list oldest first. i = 365 gives today minus 365 days
                    // and i = 1 gives yesterday. A day without an entry adds 0, so the list always
                    // has 365 values. A document date outside this range is dropped even if its
                    // movement passed the filter.
                    for (int i = 365; i > 0; i--)
                    {
                        double hodnota;
                        vp.Add(helpdic.TryGetValue(DateTime.Today.AddDays(-i), out hodnota) ? hodnota : 0);
                    }

                    // nameof supplies the column name, while the values go in as parameters.
                    // ExecuteScalar only runs the update, and its result is ignored.
                    s.ExecuteScalar($"update skladovakarta set {nameof(SkladovaKarta.ProdaneMnozstviPrubeh)} = @p0 where polozka = @p1 and sklad = @p2",
                        new QueryParameterCollection(new OperandValue(vp.ToGraphString()), new OperandValue(item.Key.produkt), new OperandValue(item.Key.sklad)));
                }
            }
        }


        /// <summary>
        /// Same procedure as NaplnProdaneZboziVCase, but over confirmed quantities of open requests
        /// on ObjednavkaDosla documents. The result goes into ObjednaneMnozstviPrubeh.
        /// </summary>
        [GodFunction]
        public static void NaplnObjednaneZboziVCase()
        {
            using (Session s = SupervisorCore.GetSession())
            {
                DateTime datumod = DateTime.Today.AddYears(-1);
                var q = s.Query<PozadavekNaProdukt>().Where(x => x.Datum > datumod && x.Datum < DateTime.Today && x.Doklad is ObjednavkaDosla && !x.Uzavreno)
                    .Select(x => new { produkt = x.Produkt.Oid, sklad = x.Sklad.Oid, mnozstvi = x.PotvrzeneMnozstvi, datum = x.Doklad.Datum });

                foreach (var item in q.ToLookup(x => (x.produkt, x.sklad)))
                {
                    List<double> vp = new List<double>();
                    SortedList<DateTime, double> helpdic = new SortedList<DateTime, double>();
                    foreach (var item2 in item.GroupBy(x => x.datum.Date).Select(x => new { datum = x.Key, mnozstvi = x.Sum(y => y.mnozstvi) }))
                    {
                        helpdic.Add(item2.datum, item2.mnozstvi);
                    }
                    for (int i = 365; i > 0; i--)
                    {
                        double hodnota;
                        vp.Add(helpdic.TryGetValue(DateTime.Today.AddDays(-i), out hodnota) ? hodnota : 0);
                    }

                    s.ExecuteScalar($"update skladovakarta set {nameof(SkladovaKarta.ObjednaneMnozstviPrubeh)} = @p0 where polozka = @p1 and sklad = @p2",
                        new QueryParameterCollection(new OperandValue(vp.ToGraphString()), new OperandValue(item.Key.produkt), new OperandValue(item.Key.sklad)));
                }
            }
        }



        /// <summary>
        /// The getter falls back from the product's value to the warehouse default, and to 0 when
        /// both are missing.
        /// </summary>
        [PersistentAlias("IsNull(Polozka.Dostupnost.DostupnostVDnech,Sklad.VychoziDostupnostProduktuVeDnech)")]
        [AXBindable("Dostupnost ve dnech")]
        public double DostupnostVeDnech => Polozka?.Dostupnost?.DostupnostVDnech ?? (this.Sklad?.VychoziDostupnostProduktuVeDnech ?? 0);

        /// <summary>
        /// This and the next property read Polozka without a null check, so they require it to be
        /// set.
        /// </summary>
        [PersistentAlias("Polozka.PocetDnuZasobyMinVypocteny")]
        [AXBindable("Dny pro MIN")]
        public int? PocetDnuZasobyMin => Polozka.PocetDnuZasobyMinVypocteny;

        [PersistentAlias("Polozka.PocetDnuZasobyMaxVypocteny")]
        [AXBindable("Dny pro MAX")]
        public int? PocetDnuZasobyMax => Polozka.PocetDnuZasobyMaxVypocteny;

        [AXBindable("ProdaneMnozstvi")]
        public double ProdaneMnozstvi
        {
            get
            {
                return this.GetMemberValue<double>("ProdaneMnozstvi", ref this._ProdaneMnozstvi);
            }
            set
            {
                this.SetMemberValue<double>("ProdaneMnozstvi", value, ref this._ProdaneMnozstvi);
            }
        }

        [AXBindable("ObjednaneMnozstvi")]
        public double ObjednaneMnozstviMedian
        {
            get
            {
                return this.GetMemberValue<double>("ObjednaneMnozstviMedian", ref this._ObjednaneMnozstviMedian);
            }
            set
            {
                this.SetMemberValue<double>("ObjednaneMnozstviMedian", value, ref this._ObjednaneMnozstviMedian);
            }
        }

        [AXBindable("ProdaneMnozstviPrubeh")]
        [Size(SizeAttribute.Unlimited)]
        public string ProdaneMnozstviPrubeh
        {
            get
            {
                return this.GetMemberValue<string>("ProdaneMnozstviPrubeh", ref this._ProdaneMnozstviPrubeh);
            }
            set
            {
                this.SetMemberValue<string>("ProdaneMnozstviPrubeh", value, ref this._ProdaneMnozstviPrubeh);
            }
        }
        [AXBindable("ObjednaneMnozstviPrubeh")]
        [Size(SizeAttribute.Unlimited)]
        public string ObjednaneMnozstviPrubeh
        {
            get
            {
                return this.GetMemberValue<string>("ObjednaneMnozstviPrubeh", ref this._ObjednaneMnozstviPrubeh);
            }
            set
            {
                this.SetMemberValue<string>("ObjednaneMnozstviPrubeh", value, ref this._ObjednaneMnozstviPrubeh);
            }
        }

        /// <summary>
        /// Unlike the 30-day, half-year and yearly sums, this one does not filter on Sklad, so it
        /// adds sale movements from every warehouse. DateDiffDay &lt; 14 counts documents from 13
        /// days ago through today.
        /// </summary>
        [PersistentAlias("[<PohybProduktu>][Produkt.Oid=^.Polozka.Oid and DP.JeProdej = True and DateDiffDay(Doklad.Datum,LocalDateTimeNow()) < 14].Sum(Mnozstvi)")]
        [AXBindable("Prodej za posl. 14 dnů", "n3")]
        public double ProdaneMnozstviZa14dnu => this.AXEvaluateAliasCached<double>(nameof(ProdaneMnozstviZa14dnu), false); 

        /// <summary>
        /// This and the next two sums are restricted to this product and warehouse. They differ
        /// only in the day limit (30, 180, 365).
        /// </summary>
        [PersistentAlias("[<PohybProduktu>][Produkt.Oid=^.Polozka.Oid and Sklad.Oid=^.Sklad.Oid and DP.JeProdej = True and DateDiffDay(Doklad.Datum,LocalDateTimeNow()) < 30].Sum(Mnozstvi)")]
        [AXBindable("Prodej za posl. 30 dnů", "n3")]
        public double ProdaneMnozstviZa30dnu => this.AXEvaluateAliasCached<double>(nameof(ProdaneMnozstviZa30dnu), false);  

        [PersistentAlias("[<PohybProduktu>][Produkt.Oid=^.Polozka.Oid and Sklad.Oid=^.Sklad.Oid and DP.JeProdej = True and DateDiffDay(Doklad.Datum,LocalDateTimeNow()) < 180].Sum(Mnozstvi)")]
        [AXBindable("Prodej za půl roku", "n3")]
        public double ProdaneMnozstviZaPulRoku => this.AXEvaluateAliasCached<double>(nameof(ProdaneMnozstviZaPulRoku), false); 

        [PersistentAlias("[<PohybProduktu>][Produkt.Oid=^.Polozka.Oid and Sklad.Oid=^.Sklad.Oid and DP.JeProdej = True and DateDiffDay(Doklad.Datum,LocalDateTimeNow()) < 365].Sum(Mnozstvi)")]
        [AXBindable("Prodej za posl. rok", "n3")]
        public double ProdaneMnozstviZaRok => this.AXEvaluateAliasCached<double>(nameof(ProdaneMnozstviZaRok), false);

        /// <summary>
        /// Not persisted, so the value is lost when the object is reloaded. CastkaKObjednani
        /// multiplies it by the product's last purchase price.
        /// </summary>
        [NonPersistent]
        [AXBindable("Objednat")]
        public double MnozstviKObjednani { get; set; }

        [NonPersistent]
        [AXBindable("Dodavatel")]
        public string Dodavatel { get; set; }

        /// <summary>
        /// Example: 4 units at a last purchase price of 25.5 give 102.
        /// </summary>
        [PersistentAlias("MnozstviKObjednani*Polozka.PosledniNakupCena")]
        [AXBindable("Částka k objednání", "n2")]
        public double CastkaKObjednani => this.AXEvaluateAlias<double>(nameof(CastkaKObjednani), true);


        /// <summary>
        /// Delegates to NaKdyObjednatZbozi, which queries the database, through GetCachedValue
        /// keyed by the property name.
        /// </summary>
        [AXBindable("Na kdy objednat")]
        [NonPersistent]
        public DateTime NaKdyObjednat
        {
            get
            {
                return GetCachedValue<DateTime>(nameof(NaKdyObjednat), () => NaKdyObjednatZbozi());
            }
        }

        [AXBindable("Kdy objednat")]
        [NonPersistent]
        public DateTime KdyObjednat => DateTime.MinValue;

        [AXBindable("Za kolik dnů objednat")]
        [NonPersistent]
        public int ZaKolikDnuObjednat => 0;

        /// <summary>
        /// This is a database-side recalculation of the balance in the same way PrepoctiZustatek
        /// does it, but matched through KartaSkupiny.Polozka. It does not change the stored
        /// ZustatekMnozstvi.
        /// </summary>
        [PersistentAlias("Round([<PohybProduktu>][Produkt.Oid = ^.KartaSkupiny.Polozka.Oid and Sklad.Oid = ^.Sklad.Oid and not NeskladovyPohyb].Sum(Strana * Mnozstvi), 3)")]
        public double ZustatekMnozstviNapocteny => this.AXEvaluateAlias<double>(nameof(ZustatekMnozstviNapocteny), true);

        [PersistentAlias("Round([<PozadavekNaProdukt>][Produkt.Oid = ^.KartaSkupiny.Polozka.Oid and Sklad.Oid = ^.Sklad.Oid and Strana = -1 and not Uzavreno and isnull(DodanoDoklad)].Sum(RezervaceMnozstvi), 3)")]
        public double RezervaceMnozstviNapocteny => this.AXEvaluateAlias<double>(nameof(RezervaceMnozstviNapocteny), true);

        [AXBindable("Na cestě z převodu")]
        public double NaCeste { get { return this.GetMemberValue<double>("NaCeste", ref this._NaCeste); } set { this.SetMemberValue<double>("NaCeste", value, ref this._NaCeste); } }

        /// <summary>
        /// Takes the latest inventory date over inventory rows for this product and warehouse. It
        /// is null when there are none.
        /// </summary>
        [PersistentAlias("[<RadekInventuryZasob>][Produkt.Oid=^.Polozka.Oid and Sklad.Oid=^.Sklad.Oid].Max(Inventura.Datum)")]
        [AXBindable("Datum poslední inventury")]
        public DateTime? DatumPosledniInventury => this.AXEvaluateAliasCached<DateTime?>(nameof(DatumPosledniInventury), false);


        /// <summary>
        /// Examples: 0.5 gives 1 when cilenazasoba is true and 0 otherwise. 0.8 gives 1. 2.25
        /// rounds down to 2 because the fraction is not above 0.25. 2.3 rounds up to 3. Negative
        /// input falls into the first branch.
        /// </summary>
        public static double ZaokrouhliMnozstviKObjednani(double mnozstvi, bool cilenazasoba)
        {
            if (mnozstvi < 0.7)
            {
                return cilenazasoba ? 1 : 0; // když je potřeba méně než 70%, tak chceme být nahoře               
            }
            if (mnozstvi <= 1)
                {
                mnozstvi = 1;
            }
            else
            {
                if (mnozstvi - Math.Floor(mnozstvi) > 0.25) 
                    mnozstvi = Math.Ceiling(mnozstvi);
                else             
                    mnozstvi = Math.Floor(mnozstvi);
            }

            return mnozstvi;
        }

        /// <summary>
        /// Uses its own session and returns rows sorted by date. The current balance comes from the
        /// card and is 0 when there is no card. The requests used are open and undelivered, dated
        /// from 28 days ago up to today plus dnyDodani, or 14 when that is null.
        /// </summary>
        public static List<RadekDostupnostZbozi>  DejRadkyDostupnosti(int produktOid, int skladOid, int? dnyDodani)
        {
            List<RadekDostupnostZbozi> o = new List<RadekDostupnostZbozi>();

            DateTime? datumMoznehoDodani = null;

            DateTime dnes = DateTime.Today;
            DateTime datum = dnes;

            using (Session s = SupervisorCore.GetSession())
            {

                double aktualnizustatek = s.Query<SkladovaKarta>().Where(x => x.Polozka.Oid == produktOid && x.Sklad.Oid == skladOid).Select(x => x.ZustatekMnozstvi).FirstOrDefault();

                var q = s.Query<PozadavekNaProdukt>().Where(x => x.Produkt.Oid == produktOid && x.Sklad.Oid == skladOid && x.Datum >= dnes.AddDays(-28) && !x.Uzavreno && x.DodanoDoklad == null);
                datumMoznehoDodani = DateTime.Today.AddDays(dnyDodani ?? 14);
                var q2 = q.Where(x => x.Datum <= datumMoznehoDodani);
                var q3 = q2.Select(x => new { datum = x.Datum, mnozstvi = x.PotvrzeneMnozstvi, strana = x.Strana }).OrderBy(x => x.datum);

                // The first row is today's. Its Skladem and KDispozici both start at the current
                // balance. prvniradek keeps a reference to it for covering any shortfall.
                RadekDostupnostZbozi radekdne = new RadekDostupnostZbozi() { Datum = datum, Skladem = aktualnizustatek, KDispozici = aktualnizustatek };
                RadekDostupnostZbozi prvniradek = radekdne;
                o.Add(radekdne);
                foreach (var item in q3)
                {
                    // The date only moves forward for requests dated after today. Older requests,
                    // back to 28 days, are folded into today's row. A new row starts whenever the
                    // date changes; because q3 is ordered by date, rows are added in date order.
                    if (item.datum > dnes) datum = item.datum.Date;
                    if (radekdne.Datum != datum)
                    {
                        radekdne = new RadekDostupnostZbozi() { Datum = datum };
                        o.Add(radekdne);
                    }
                    // Receipts raise that day's availability. Issues are only recorded in Vydej
                    // and are taken from availability in the next loop.
                    if (item.strana == DruhPrijemVydejEnum.Příjem)
                    {
                        radekdne.Prijem = radekdne.Prijem + item.mnozstvi;
                        radekdne.KDispozici = radekdne.KDispozici + item.mnozstvi;
                    }
                    else
                    {
                        radekdne.Vydej = radekdne.Vydej + item.mnozstvi;
                    }
                }

                // Each day's issues, in date order, consume availability from rows dated on or
                // before that day, earliest first. Anything left uncovered is subtracted from
                // today's row, which can go negative. Example: today 5, receipt of 3 in two days,
                // issue of 7 in four days: today drops to 0 and the receipt day to 1. An issue of
                // 10 would instead leave today at -5.
                foreach (var radekobjednavky in o.OrderBy(x => x.Datum).Where(x => (x.Vydej != 0)).ToList())
                {
                    double vydej = radekobjednavky.Vydej;
                    foreach (var item in o.Where(x => x.KDispozici > 0 && x.Datum <= radekobjednavky.Datum))
                    {
                        if (item.KDispozici > vydej)
                        {
                            item.KDispozici -= vydej;
                            vydej = 0;
                            break;
                        }
                        vydej -= item.KDispozici;
                        item.KDispozici = 0;
                    }
                    if (vydej > 0) prvniradek.KDispozici -= vydej;
                }

                //grafy od dneska dal

                double dostupno = 0;

                // The range defaults to 14 days and uses dnyDodani only when it is positive. The
                // request window above uses dnyDodani even when it is 0 or negative.
                int dnyrange = 14;
                if (dnyDodani != null)
                {
                    if (dnyDodani.Value > 0) dnyrange = dnyDodani.Value;
                }
                // Turns the first dnyrange days into a running total and adds empty rows for
                // missing days, so the dates are continuous. Example: today 5, tomorrow missing,
                // receipt of 3 on day two gives 5, 5, 8. Rows past the range keep their own,
                // non-cumulative values.
                for (int i = 0; i < dnyrange; i++)
                {
                    var kedni = dnes.AddDays(i);
                    var radekzu = o.Where(x => x.Datum == kedni).FirstOrDefault();
                    if (radekzu == null)
                    {
                        radekzu = new RadekDostupnostZbozi() { Datum = kedni };
                        o.Add(radekzu);
                    }
                    radekzu.KDispozici = radekzu.KDispozici + dostupno;
                    dostupno = radekzu.KDispozici;
                }

                // Sorting is needed because days filled in by the previous loop were appended at
                // the end.
                return o.OrderBy(x => x.Datum).ToList();
            }
        }


        /// <summary>
        /// Headroom is expected stock minus the manual minimum, plus the balance only when the
        /// balance is positive. It then walks open, undelivered issue requests by document date.
        /// Example: minimum 5, expected 2 and balance 10 give 7. Requests of 4 and then 5 leave 3,
        /// then exceed it, so the second request's date is returned. If the headroom never runs
        /// out, DateTime.MinValue is returned. Polozka and Sklad must be set.
        /// </summary>
        public DateTime NaKdyObjednatZbozi()
        {
            DateTime datumoj = DateTime.Today;
            DateTime datumkobj = DateTime.MinValue;
            double dispozicezanasyp = -this.MinimalniMnozstvi + this.AvizoMnozstvi;
            if (this.ZustatekMnozstvi > 0)
            {
                dispozicezanasyp = dispozicezanasyp + this.ZustatekMnozstvi;
            }
            if (dispozicezanasyp < 0)
            {
                //je sila toho rezervovano ze uz chybi zbozi aby se splnil MIN
                datumkobj = datumoj;
            }
            else
            {
                var q = DevExpress.Xpo.XPQueryExtensions.Query<PozadavekNaProdukt>(this.Session).Where(x => x.Produkt.Oid == this.Polozka.Oid && x.Sklad.Oid == this.Sklad.Oid && !x.Uzavreno && x.DodanoDoklad == null && x.Strana == DruhPrijemVydejEnum.Výdej)
                    .Select(x => new { datum = x.Doklad.Datum, mnozstvi = x.PotvrzeneMnozstvi, strana=x.Strana })
                    .OrderBy(x => x.datum);

                foreach (var item in q)
                {
                    // The comparison is strict. A request exactly equal to the remaining headroom
                    // leaves 0 and does not set a date.
                    if (item.mnozstvi > dispozicezanasyp)
                    {
                        datumkobj = item.datum.Date;
                        break;
                    }
                    else
                    {
                        dispozicezanasyp = dispozicezanasyp - item.mnozstvi;
                    }
                }
            }

            return datumkobj;
        }
    }
}
