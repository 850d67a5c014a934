/*
 * Persistent XPO row for one reported item of an import Intrastat report. It links to its
 * IntrastatDovoz header and to the source Prijemka and Produkt, and holds the KN code, weight,
 * amount, quantity, countries, codes and error text. Each property reads and writes through
 * GetMemberValue/SetMemberValue, keyed by a string equal to the property name.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [DataInfo("Intrastat dovoz detail")]
    public class IntrastatDovozDetail : DatovyObjekt
    {
        /// <summary>
        /// XPO calls this session constructor when it creates or loads rows, so the row belongs to
        /// the session passed in.
        /// </summary>
        public IntrastatDovozDetail(Session session)
            : base(session)
        {
        }

        /// <summary>
        /// Overrides the DatovyObjekt flag with a constant false for every row of this type.
        /// </summary>
        public override bool GenerujeGUID
        {
            get { return false; }
        }

        private IntrastatDovoz _Hlavicka;
        /// <summary>
        /// XPO pairs this reference with the collection on IntrastatDovoz that carries the same
        /// association name, so setting Hlavicka also puts the row into that header's detail list;
        /// the key string in the accessors must keep matching the property name.
        /// </summary>
        [Association("IntrastatDovoz-Detail"), AXBindable("Hlavicka")]
        public IntrastatDovoz Hlavicka
        {
            get { return GetMemberValue<IntrastatDovoz>("Hlavicka", ref _Hlavicka); }
            set { SetMemberValue<IntrastatDovoz>("Hlavicka", value, ref _Hlavicka); }
        }

        private Prijemka _Prijemka;
        [AXBindable("Příjemka")]
        public Prijemka Prijemka
        {
            get { return GetMemberValue<Prijemka>("Prijemka", ref _Prijemka); }
            set { SetMemberValue<Prijemka>("Prijemka", value, ref _Prijemka); }
        }

        private Produkt _Produkt;
        [AXBindable("Produkt")]
        public Produkt Produkt
        {
            get { return GetMemberValue<Produkt>("Produkt", ref _Produkt); }
            set { SetMemberValue<Produkt>("Produkt", value, ref _Produkt); }
        }

        private KombinovanaNomenklatura _KombinovanaNomenklatura;
        [AXBindable("KombinovanaNomenklatura")]
        public KombinovanaNomenklatura KombinovanaNomenklatura
        {
            get { return GetMemberValue<KombinovanaNomenklatura>("KombinovanaNomenklatura", ref _KombinovanaNomenklatura); }
            set { SetMemberValue<KombinovanaNomenklatura>("KombinovanaNomenklatura", value, ref _KombinovanaNomenklatura); }
        }

        private decimal _Vaha;
        /// <summary>
        /// Weight is a decimal and uses the "f3" pattern, three decimal places, while Mnozstvi
        /// below is a double.
        /// </summary>
        [AXBindable("Vaha", "f3")]
        public decimal Vaha
        {
            get { return GetMemberValue<decimal>("Vaha", ref _Vaha); }
            set { SetMemberValue<decimal>("Vaha", value, ref _Vaha); }
        }

        private decimal _Castka;
        /// <summary>
        /// The "n2" pattern shows the amount with two decimals and group separators, finer than the
        /// whole-number display of the summary row.
        /// </summary>
        [AXBindable("Částka", "n2")]
        public decimal Castka
        {
            get { return GetMemberValue<decimal>("Castka", ref _Castka); }
            set { SetMemberValue<decimal>("Castka", value, ref _Castka); }
        }

        private double _Mnozstvi;
        /// <summary>
        /// Quantity is kept as a double rather than a decimal, unlike Vaha and Castka.
        /// </summary>
        [AXBindable("Množství", "f3")]
        public double Mnozstvi
        {
            get { return GetMemberValue<double>("Mnozstvi", ref _Mnozstvi); }
            set { SetMemberValue<double>("Mnozstvi", value, ref _Mnozstvi); }
        }

        private Zeme _ZemeOdeslani;
        [AXBindable("Země odeslání")]
        public Zeme ZemeOdeslani
        {
            get { return GetMemberValue<Zeme>("ZemeOdeslani", ref _ZemeOdeslani); }
            set { SetMemberValue<Zeme>("ZemeOdeslani", value, ref _ZemeOdeslani); }
        }

        private Zeme _ZemePuvodu;
        [AXBindable("Země původu")]
        public Zeme ZemePuvodu
        {
            get { return GetMemberValue<Zeme>("ZemePuvodu", ref _ZemePuvodu); }
            set { SetMemberValue<Zeme>("ZemePuvodu", value, ref _ZemePuvodu); }
        }

        private TransakceIntrastat _Transakce;
        [AXBindable("Transakce")]
        public TransakceIntrastat Transakce
        {
            get { return GetMemberValue<TransakceIntrastat>("Transakce", ref _Transakce); }
            set { SetMemberValue<TransakceIntrastat>("Transakce", value, ref _Transakce); }
        }

        private DruhDopravyIntrastat _DruhDopravy;
        [AXBindable("Druh dopravy")]
        public DruhDopravyIntrastat DruhDopravy
        {
            get { return GetMemberValue<DruhDopravyIntrastat>("DruhDopravy", ref _DruhDopravy); }
            set { SetMemberValue<DruhDopravyIntrastat>("DruhDopravy", value, ref _DruhDopravy); }
        }

        private DodaciPodminkyIntrastat _DodaciPodminky;
        [AXBindable("Dodací podmínky")]
        public DodaciPodminkyIntrastat DodaciPodminky
        {
            get { return GetMemberValue<DodaciPodminkyIntrastat>("DodaciPodminky", ref _DodaciPodminky); }
            set { SetMemberValue<DodaciPodminkyIntrastat>("DodaciPodminky", value, ref _DodaciPodminky); }
        }

        /// <summary>
        /// Free text listing the problems found for this row.
        /// </summary>
        private string _Chyby;
        [AXBindable("Chyby")]
        public string Chyby
        {
            get { return GetMemberValue<string>("Chyby", ref _Chyby); }
            set { SetMemberValue<string>("Chyby", value, ref _Chyby); }
        }
    }

}
