/*
 * Persistent XPO row for one aggregated line of an import Intrastat summary under an
 * IntrastatDovoz header. It is keyed by KN code, the countries, and the transaction, transport and
 * delivery codes, and carries totals of weight, amount and quantity. Unlike the detail row, it
 * holds no source document, product or error text, only what a grouped line needs.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [DataInfo("Intrastat dovoz sumář")]
    public class IntrastatDovozSumar : DatovyObjekt
    {
        public IntrastatDovozSumar(Session session)
            : base(session)
        {
        }

        /// <summary>
        /// Constant false for every summary row, the same as on the detail row.
        /// </summary>
        public override bool GenerujeGUID
        {
            get { return false; }
        }

        private IntrastatDovoz _Hlavicka;
        /// <summary>
        /// The "IntrastatDovoz-Sumar" association is separate from the detail one, so the header
        /// keeps detail and summary rows in two distinct collections.
        /// </summary>
        [Association("IntrastatDovoz-Sumar"), AXBindable("Hlavička")]
        public IntrastatDovoz Hlavicka
        {
            get { return GetMemberValue<IntrastatDovoz>("Hlavicka", ref _Hlavicka); }
            set { SetMemberValue<IntrastatDovoz>("Hlavicka", value, ref _Hlavicka); }
        }

        private KombinovanaNomenklatura _KombinovanaNomenklatura;
        [AXBindable("Kód zboží KN")]
        public KombinovanaNomenklatura KombinovanaNomenklatura
        {
            get { return GetMemberValue<KombinovanaNomenklatura>("KombinovanaNomenklatura", ref _KombinovanaNomenklatura); }
            set { SetMemberValue<KombinovanaNomenklatura>("KombinovanaNomenklatura", value, ref _KombinovanaNomenklatura); }
        }

        private decimal _Vaha;
        [AXBindable("Váha", "f3")]
        public decimal Vaha
        {
            get { return GetMemberValue<decimal>("Vaha", ref _Vaha); }
            set { SetMemberValue<decimal>("Vaha", value, ref _Vaha); }
        }

        private decimal _Castka;
        /// <summary>
        /// The "n0" pattern shows the amount as a whole number, where the detail row uses two
        /// decimals.
        /// </summary>
        [AXBindable("Částka", "n0")]
        public decimal Castka
        {
            get { return GetMemberValue<decimal>("Castka", ref _Castka); }
            set { SetMemberValue<decimal>("Castka", value, ref _Castka); }
        }

        private double _Mnozstvi;
        /// <summary>
        /// Quantity stays a double shown with three decimals, so fractional totals below one remain
        /// visible.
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
    }

}
