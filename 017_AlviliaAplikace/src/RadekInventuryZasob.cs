/*
 * Persisted inventory-count line for one product in one warehouse. It holds the recorded quantity
 * and its correction, the counted quantity and its correction, and the warehouse price. The values
 * and the difference are persistent aliases evaluated from those five fields, not stored columns,
 * so they can be used in queries as well as read on the object. Each line belongs to one
 * InventuraZasob through the InventuraZasob-Radky association, and Mobil exposes that inventory's
 * user lines for the same product.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torravio.Framework;
using DevExpress.Xpo;
using Alvilia.Aplikace;
using Alvilia.Aplikace.Core;


namespace Alvilia.Aplikace
{
    [DataInfo("Řádek invetury zasob")]
    public class RadekInventuryZasob : DatovyObjekt
    {
        InventuraZasob _Inventura;
        /// <summary>
        /// Owning inventory; Mobil dereferences it directly, so reading Mobil requires a line that
        /// has one.
        /// </summary>
        [Association("InventuraZasob-Radky"), AXBindable("Inventura")]
        public InventuraZasob Inventura
        {
            get { return GetMemberValue<InventuraZasob>("Inventura", ref _Inventura); }
            set { SetMemberValue("Inventura", value, ref _Inventura); }
        }

        Sklad _Sklad;
        [AXBindable("Sklad")]
        public Sklad Sklad
        {
            get { return GetMemberValue<Sklad>("Sklad", ref _Sklad); }
            set { SetMemberValue<Sklad>("Sklad", value, ref _Sklad); }
        }

        Produkt _Produkt;
        [Association("Produkt-Inventury"), AXBindable("Produkt")]
        public Produkt Produkt
        {
            get { return GetMemberValue<Produkt>("Produkt", ref _Produkt); }
            set { SetMemberValue<Produkt>("Produkt", value, ref _Produkt); }
        }

        Serie _Serie;
        [AXBindable("Série")]
        public Serie Serie
        {
            get { return GetMemberValue<Serie>("Serie", ref _Serie); }
            set { SetMemberValue<Serie>("Serie", value, ref _Serie); }
        }

        UlozneMisto _Lokace;
        [AXBindable("Lokace")]
        public UlozneMisto Lokace
        {
            get { return GetMemberValue<UlozneMisto>("Lokace", ref _Lokace); }
            set { SetMemberValue<UlozneMisto>("Lokace", value, ref _Lokace); }
        }

        string _CarovyKod;
        [AXBindable("Čárový kód")]
        public string CarovyKod
        {
            get { return GetMemberValue<string>("CarovyKod", ref _CarovyKod); }
            set { SetMemberValue<string>("CarovyKod", value, ref _CarovyKod); }
        }

        double _MnozstviEvidencni;
        [AXBindable("V evidenci")]
        public double MnozstviEvidencni
        {
            get { return GetMemberValue<double>("MnozstviEvidencni", ref _MnozstviEvidencni); }
            set { SetMemberValue<double>("MnozstviEvidencni", value, ref _MnozstviEvidencni); }
        }

        /// <summary>
        /// Correction to the recorded quantity; every alias adds it to MnozstviEvidencni wherever
        /// the recorded side is used.
        /// </summary>
        double _MnozstviEvidenciKorekce;
        [AXBindable("Korekce evidence")]
        public double MnozstviEvidenciKorekce
        {
            get { return GetMemberValue<double>("MnozstviEvidenciKorekce", ref _MnozstviEvidenciKorekce); }
            set { SetMemberValue<double>("MnozstviEvidenciKorekce", value, ref _MnozstviEvidenciKorekce); }
        }

        decimal _CenaSklad;
        [AXBindable("Skladová cena")]
        public decimal CenaSklad
        {
            get { return GetMemberValue<decimal>("CenaSklad", ref _CenaSklad); }
            set { SetMemberValue<decimal>("CenaSklad", value, ref _CenaSklad); }
        }

        /// <summary>
        /// The quantity sum is converted to decimal before multiplying. Example: recorded 10,
        /// correction -2, price 12.50 gives 8 × 12.50 = 100.00.
        /// </summary>
        [PersistentAlias("Round(ToDecimal(MnozstviEvidencni+MnozstviEvidenciKorekce)*CenaSklad,2)"), AXCalculated(nameof(MnozstviEvidencni), nameof(MnozstviEvidenciKorekce), nameof(CenaSklad)), AXBindable("Evidence částka", "n2")]
        public decimal EvidenceCastka => AXEvaluateAlias<decimal>();

        double _MnozstviSkutecne;
        [AXBindable("Zjíštěno")]
        public double MnozstviSkutecne
        {
            get { return GetMemberValue<double>("MnozstviSkutecne", ref _MnozstviSkutecne); }
            set { SetMemberValue<double>("MnozstviSkutecne", value, ref _MnozstviSkutecne); }
        }

        DateTime? _DatumCasZjisteni;
        [AXBindable("Cas zjištění")]
        public DateTime? DatumCasZjisteni
        {
            get { return GetMemberValue<DateTime?>("DatumCasZjisteni", ref _DatumCasZjisteni); }
            set { SetMemberValue<DateTime?>("DatumCasZjisteni", value, ref _DatumCasZjisteni); }
        }

        double _MnozstviSkutecneKorekce;
        [AXBindable("Dohledáno")]
        public double MnozstviSkutecneKorekce
        {
            get { return GetMemberValue<double>("MnozstviSkutecneKorekce", ref _MnozstviSkutecneKorekce); }
            set { SetMemberValue<double>("MnozstviSkutecneKorekce", value, ref _MnozstviSkutecneKorekce); }
        }

        /// <summary>
        /// Counted side minus recorded side, so a positive value means more was found than
        /// recorded. Example: counted 7 plus 1 found, recorded 10 with correction -2, gives 7 + 1 -
        /// 10 + 2 = 0.
        /// </summary>
        [PersistentAlias("MnozstviSkutecne + MnozstviSkutecneKorekce - MnozstviEvidencni - MnozstviEvidenciKorekce"), AXCalculated(nameof(MnozstviSkutecne), nameof(MnozstviEvidencni), nameof(MnozstviSkutecneKorekce), nameof(MnozstviEvidenciKorekce), nameof(CenaSklad)), AXBindable("Rozdíl", "n3")]
        public double Rozdil => AXEvaluateAlias<double>();

        /// <summary>
        /// Built on the Rozdil alias: a difference of -3 at price 12.50 gives -37.50.
        /// </summary>
        [PersistentAlias("Round(ToDecimal(Rozdil)*CenaSklad,2)"), AXCalculated(nameof(MnozstviSkutecne), nameof(MnozstviEvidencni), nameof(MnozstviSkutecneKorekce), nameof(MnozstviEvidenciKorekce), nameof(CenaSklad)), AXBindable("Rozdíl částka", "n2")]
        public decimal RozdilCastka => AXEvaluateAlias<decimal>();

        string _Poznamka;
        [AXBindable("Poznámka"), Size(SizeAttribute.Unlimited)]
        public string Poznamka
        {
            get { return GetMemberValue<string>("Poznamka", ref _Poznamka); }
            set { SetMemberValue<string>("Poznamka", value, ref _Poznamka); }
        }

        public RadekInventuryZasob(Session session)
            : base(session)
        {
        }

        public override bool GenerujeGUID => false;

        /// <summary>
        /// Produces the inventory's text, a slash, then warehouse and product codes joined by a
        /// dash, e.g. "X/S1-P42"; a missing warehouse or product leaves that segment empty.
        /// </summary>
        public override string DejKratkyPopis()
        {
            return $"{Inventura}/{Sklad?.Kod}-{Produkt?.Kod}";
        }



        /// <summary>
        /// Re-filtered on every read from the owning inventory's RadkyUzivatele by product only,
        /// ignoring Sklad, Serie and Lokace. With this line's product null, every user line without
        /// a product matches.
        /// </summary>
        [MemberDesignTimeVisibility(true), AXBindable("Mobil")]
        public IEnumerable<RadekInventuryZasobUzivatele> Mobil => Inventura.RadkyUzivatele.Where(x => x.Produkt?.Oid == Produkt?.Oid);
    }
}
