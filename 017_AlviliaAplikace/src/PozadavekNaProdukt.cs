/*
 * A product request line held as a DevExpress XPO persistent object, linked by reference to its
 * document, product, series, task, job, warehouse and other records. It stores quantities, prices,
 * discounts and state flags as persistent fields read and written through GetMemberValue and
 * SetMemberValue. Derived values come in two forms. Stock, delivered and VAT-adjusted figures are
 * PersistentAlias criteria read through AXEvaluateAlias. Delivery, tracking and production state
 * are C# expressions that follow references. Kit structure is encoded through the self-referencing
 * RadekSady link, and DoplnMozneDodani is the one method here that writes a field, deriving
 * KdispoziciNapoctene from Skladem and PotvrzeneMnozstvi.
 */
using System;
using System.Linq;
using DevExpress.Xpo;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Požadavek na produkt: řádek objednávky, nabídky, výrobního příkazu nebo rozpočtu zakázky. Nese požadované,
    /// potvrzené, rezervované a vyskladňované množství, ceny a slevy; dodání se páruje přes pohyby produktu
    /// (<see cref="PohybProduktu.Pozadavek"/>).
    /// </summary>
    [DataInfo("Požadavek na produkt")]
    public class PozadavekNaProdukt : DatovyObjekt
    {
        /// <summary>
        /// XPO objects live in a Session, so the session passed through to the base class is the
        /// unit in which this line is loaded, tracked and saved.
        /// </summary>
        public PozadavekNaProdukt(Session session) : base(session)
        {
        }

        public override bool GenerujeGUID => false;

        /// <summary>
        /// The Association name has to match the one on the document's collection so XPO keeps both
        /// ends of the link in step. DejNadrizenyObjekt, DejKratkyPopis and every VAT alias below
        /// read this reference.
        /// </summary>
        private Doklad _Doklad;
        [AXBindable("Doklad"), Association("Doklad-PozadavkyNaProdukt")]
        public Doklad Doklad
        {
            get => GetMemberValue(nameof(Doklad), ref _Doklad);
            set => SetMemberValue(nameof(Doklad), value, ref _Doklad);
        }

        /// <summary>
        /// Every stock-card alias below filters its cards with Polozka.Oid = ^.Produkt.Oid. The ^
        /// refers to this line, so changing the product changes all of those sums.
        /// </summary>
        private Produkt _Produkt;
        [AXBindable("Produkt"), Association("Produkt-Pozadavky")]
        public Produkt Produkt
        {
            get => GetMemberValue(nameof(Produkt), ref _Produkt);
            set => SetMemberValue(nameof(Produkt), value, ref _Produkt);
        }

        private Serie _Serie;
        [AXBindable("Série"), Association("Serie-Pozadavky")]
        public Serie Serie
        {
            get => GetMemberValue(nameof(Serie), ref _Serie);
            set => SetMemberValue(nameof(Serie), value, ref _Serie);
        }

        private Ukol _Ukol;
        [AXBindable("Úkol"), Association("Ukol-Pozadavky")]
        public Ukol Ukol
        {
            get => GetMemberValue(nameof(Ukol), ref _Ukol);
            set => SetMemberValue(nameof(Ukol), value, ref _Ukol);
        }

        /// <summary>
        /// Linked through the "Zakazka-RozpocetProdukty" association, a second parent alongside
        /// Doklad. DejNadrizenyObjekt ignores it.
        /// </summary>
        private Zakazka _Zakazka;
        [AXBindable("Zakázka"), Association("Zakazka-RozpocetProdukty")]
        public Zakazka Zakazka
        {
            get => GetMemberValue(nameof(Zakazka), ref _Zakazka);
            set => SetMemberValue(nameof(Zakazka), value, ref _Zakazka);
        }

        /// <summary>
        /// Printed after the slash in DejKratkyPopis. Nothing in this class keeps it unique within
        /// a document.
        /// </summary>
        private int _CisloRadku;
        [AXBindable("Číslo řádku")]
        public int CisloRadku
        {
            get => GetMemberValue(nameof(CisloRadku), ref _CisloRadku);
            set => SetMemberValue(nameof(CisloRadku), value, ref _CisloRadku);
        }

        private int _CisloRadkuVP;
        [AXBindable("Číslo řádku VP")]
        public int CisloRadkuVP
        {
            get => GetMemberValue(nameof(CisloRadkuVP), ref _CisloRadkuVP);
            set => SetMemberValue(nameof(CisloRadkuVP), value, ref _CisloRadkuVP);
        }

        private DruhPrijemVydejEnum _Strana;
        [AXBindable("Strana")]
        public DruhPrijemVydejEnum Strana
        {
            get => GetMemberValue(nameof(Strana), ref _Strana);
            set => SetMemberValue(nameof(Strana), value, ref _Strana);
        }

        /// <summary>
        /// The per-warehouse aliases (KDispozici, KDispozici2, Skladem) match stock cards on this
        /// warehouse. KDispoziciFirma2 and KRezervaciCelkem ignore it and sum over all warehouses.
        /// </summary>
        private Sklad _Sklad;
        [AXBindable("Sklad")]
        public Sklad Sklad
        {
            get => GetMemberValue(nameof(Sklad), ref _Sklad);
            set => SetMemberValue(nameof(Sklad), value, ref _Sklad);
        }

        private Stredisko _Stredisko;
        [AXBindable("Středisko")]
        public Stredisko Stredisko
        {
            get => GetMemberValue(nameof(Stredisko), ref _Stredisko);
            set => SetMemberValue(nameof(Stredisko), value, ref _Stredisko);
        }

        private Cinnost _Cinnost;
        [AXBindable("Činnost")]
        public Cinnost Cinnost
        {
            get => GetMemberValue(nameof(Cinnost), ref _Cinnost);
            set => SetMemberValue(nameof(Cinnost), value, ref _Cinnost);
        }

        private Stroj _Stroj;
        [AXBindable("Stroj")]
        public Stroj Stroj
        {
            get => GetMemberValue(nameof(Stroj), ref _Stroj);
            set => SetMemberValue(nameof(Stroj), value, ref _Stroj);
        }

        private Jednotka _Jednotka;
        [AXBindable("Jednotka")]
        public Jednotka Jednotka
        {
            get => GetMemberValue(nameof(Jednotka), ref _Jednotka);
            set => SetMemberValue(nameof(Jednotka), value, ref _Jednotka);
        }

        private Jednotka _Jednotka2;
        [AXBindable("Jednotka 2")]
        public Jednotka Jednotka2
        {
            get => GetMemberValue(nameof(Jednotka2), ref _Jednotka2);
            set => SetMemberValue(nameof(Jednotka2), value, ref _Jednotka2);
        }

        private string _Text1;
        [AXBindable("Text 1")]
        public string Text1
        {
            get => GetMemberValue(nameof(Text1), ref _Text1);
            set => SetMemberValue(nameof(Text1), value, ref _Text1);
        }

        private string _Text2;
        [AXBindable("Text 2")]
        public string Text2
        {
            get => GetMemberValue(nameof(Text2), ref _Text2);
            set => SetMemberValue(nameof(Text2), value, ref _Text2);
        }

        private string _Poznamka;
        [AXBindable("Poznámka"), Size(SizeAttribute.Unlimited)]
        public string Poznamka
        {
            get => GetMemberValue(nameof(Poznamka), ref _Poznamka);
            set => SetMemberValue(nameof(Poznamka), value, ref _Poznamka);
        }

        private string _CarovyKod;
        [AXBindable("Čárový kód")]
        public string CarovyKod
        {
            get => GetMemberValue(nameof(CarovyKod), ref _CarovyKod);
            set => SetMemberValue(nameof(CarovyKod), value, ref _CarovyKod);
        }

        private double _Pozadovano;
        [AXBindable("Požadováno")]
        public double Pozadovano
        {
            get => GetMemberValue(nameof(Pozadovano), ref _Pozadovano);
            set => SetMemberValue(nameof(Pozadovano), value, ref _Pozadovano);
        }

        /// <summary>
        /// This is the quantity that the amount calculations in this class multiply by, both
        /// CastkaPredSlevou and the kit total. Pozadovano is not read by any of them.
        /// </summary>
        private double _Mnozstvi;
        [AXBindable("Množství")]
        public double Mnozstvi
        {
            get => GetMemberValue(nameof(Mnozstvi), ref _Mnozstvi);
            set => SetMemberValue(nameof(Mnozstvi), value, ref _Mnozstvi);
        }

        private double _NabaleneMnozstvi;
        /// <summary>Množství nabalené (napočítané) při vychystávání v mobilní aplikaci.</summary>
        [AXBindable("Nabalené množství")]
        [NonPersistent]
        public double NabaleneMnozstvi
        {
            get => GetMemberValue(nameof(NabaleneMnozstvi), ref _NabaleneMnozstvi);
            set => SetMemberValue(nameof(NabaleneMnozstvi), value, ref _NabaleneMnozstvi);
        }

        /// <summary>
        /// DoplnMozneDodani uses this as the upper bound of KdispoziciNapoctene, so the computed
        /// value never exceeds the confirmed quantity.
        /// </summary>
        private double _PotvrzeneMnozstvi;
        [AXBindable("Potvrzené množství")]
        public double PotvrzeneMnozstvi
        {
            get => GetMemberValue(nameof(PotvrzeneMnozstvi), ref _PotvrzeneMnozstvi);
            set => SetMemberValue(nameof(PotvrzeneMnozstvi), value, ref _PotvrzeneMnozstvi);
        }

        private double _RezervaceMnozstvi;
        [AXBindable("Rezervováno")]
        public double RezervaceMnozstvi
        {
            get => GetMemberValue(nameof(RezervaceMnozstvi), ref _RezervaceMnozstvi);
            set => SetMemberValue(nameof(RezervaceMnozstvi), value, ref _RezervaceMnozstvi);
        }

        /// <summary>
        /// Nullable, so "not set" (null) stays distinct from an explicit quantity of zero.
        /// </summary>
        private double? _VyskladnitMnozstvi;
        [AXBindable("Vyskladnit")]
        public double? VyskladnitMnozstvi
        {
            get => GetMemberValue(nameof(VyskladnitMnozstvi), ref _VyskladnitMnozstvi);
            set => SetMemberValue(nameof(VyskladnitMnozstvi), value, ref _VyskladnitMnozstvi);
        }

        private double _ZpracovanoMnozstvi;
        [AXBindable("Zpracováno")]
        public double ZpracovanoMnozstvi
        {
            get => GetMemberValue(nameof(ZpracovanoMnozstvi), ref _ZpracovanoMnozstvi);
            set => SetMemberValue(nameof(ZpracovanoMnozstvi), value, ref _ZpracovanoMnozstvi);
        }

        /// <summary>
        /// This is a stored snapshot written by DoplnMozneDodani. It keeps the figure from the
        /// moment that method ran even if Skladem changes afterwards, whereas the aliases below are
        /// evaluated when read.
        /// </summary>
        private double? _KdispoziciNapoctene;
        [AXBindable("K dispozici (napočtené)")]
        public double? KdispoziciNapoctene
        {
            get => GetMemberValue(nameof(KdispoziciNapoctene), ref _KdispoziciNapoctene);
            set => SetMemberValue(nameof(KdispoziciNapoctene), value, ref _KdispoziciNapoctene);
        }

        private double _Hodin;
        [AXBindable("Hodin")]
        public double Hodin
        {
            get => GetMemberValue(nameof(Hodin), ref _Hodin);
            set => SetMemberValue(nameof(Hodin), value, ref _Hodin);
        }

        /// <summary>
        /// Marked NonPersistent, so XPO keeps this value only in memory and it is lost when the
        /// object is reloaded.
        /// </summary>
        private decimal _Cena;
        [AXBindable("Cena"), NonPersistent]
        public decimal Cena
        {
            get => GetMemberValue(nameof(Cena), ref _Cena);
            set => SetMemberValue(nameof(Cena), value, ref _Cena);
        }

        /// <summary>
        /// This is the unit price that CastkaPredSlevou, the kit total and the CenaSDph/CenaBezDph
        /// aliases start from.
        /// </summary>
        private decimal _CenaVynos;
        [AXBindable("Cena výnos")]
        public decimal CenaVynos
        {
            get => GetMemberValue(nameof(CenaVynos), ref _CenaVynos);
            set => SetMemberValue(nameof(CenaVynos), value, ref _CenaVynos);
        }

        private decimal _CenaNaklad;
        [AXBindable("Cena náklad")]
        public decimal CenaNaklad
        {
            get => GetMemberValue(nameof(CenaNaklad), ref _CenaNaklad);
            set => SetMemberValue(nameof(CenaNaklad), value, ref _CenaNaklad);
        }

        /// <summary>
        /// This is the stored line amount. It is used unchanged for lines outside a kit and as the
        /// base of CastkaSDph and CastkaBezDph; nothing in this class recomputes it.
        /// </summary>
        private decimal _CastkaVynos;
        [AXBindable("Částka výnos")]
        public decimal CastkaVynos
        {
            get => GetMemberValue(nameof(CastkaVynos), ref _CastkaVynos);
            set => SetMemberValue(nameof(CastkaVynos), value, ref _CastkaVynos);
        }

        private decimal _CastkaNaklad;
        [AXBindable("Částka náklad")]
        public decimal CastkaNaklad
        {
            get => GetMemberValue(nameof(CastkaNaklad), ref _CastkaNaklad);
            set => SetMemberValue(nameof(CastkaNaklad), value, ref _CastkaNaklad);
        }

        /// <summary>
        /// Percentage discount stored as float. In the kit total it is applied first, and Sleva2 is
        /// then applied to what remains.
        /// </summary>
        private float _Sleva;
        [AXBindable("Sleva %")]
        public float Sleva
        {
            get => GetMemberValue(nameof(Sleva), ref _Sleva);
            set => SetMemberValue(nameof(Sleva), value, ref _Sleva);
        }

        private float _Sleva2;
        [AXBindable("Sleva 2 %")]
        public float Sleva2
        {
            get => GetMemberValue(nameof(Sleva2), ref _Sleva2);
            set => SetMemberValue(nameof(Sleva2), value, ref _Sleva2);
        }

        private bool _PevnaSleva;
        [AXBindable("Pevná sleva")]
        public bool PevnaSleva
        {
            get => GetMemberValue(nameof(PevnaSleva), ref _PevnaSleva);
            set => SetMemberValue(nameof(PevnaSleva), value, ref _PevnaSleva);
        }

        private double _MarzeProcenta;
        [AXBindable("Marže %")]
        public double MarzeProcenta
        {
            get => GetMemberValue(nameof(MarzeProcenta), ref _MarzeProcenta);
            set => SetMemberValue(nameof(MarzeProcenta), value, ref _MarzeProcenta);
        }

        private SkupinaDPH _SkupinaDPH;
        [AXBindable("Skupina DPH")]
        public SkupinaDPH SkupinaDPH
        {
            get => GetMemberValue(nameof(SkupinaDPH), ref _SkupinaDPH);
            set => SetMemberValue(nameof(SkupinaDPH), value, ref _SkupinaDPH);
        }

        private PredmetPlneniDPH _PredmetPlneniDPH;
        [AXBindable("Předmět plnění DPH")]
        public PredmetPlneniDPH PredmetPlneniDPH
        {
            get => GetMemberValue(nameof(PredmetPlneniDPH), ref _PredmetPlneniDPH);
            set => SetMemberValue(nameof(PredmetPlneniDPH), value, ref _PredmetPlneniDPH);
        }

        private Konfigurace _Konfigurace;
        [AXBindable("Konfigurace")]
        public Konfigurace Konfigurace
        {
            get => GetMemberValue(nameof(Konfigurace), ref _Konfigurace);
            set => SetMemberValue(nameof(Konfigurace), value, ref _Konfigurace);
        }

        private RadekNabidky _RadekNabidky;
        [AXBindable("Řádek nabídky")]
        public RadekNabidky RadekNabidky
        {
            get => GetMemberValue(nameof(RadekNabidky), ref _RadekNabidky);
            set => SetMemberValue(nameof(RadekNabidky), value, ref _RadekNabidky);
        }

        private RadekNabidky _NabidkaZbyva;
        [AXBindable("Zbývá z nabídky")]
        public RadekNabidky NabidkaZbyva
        {
            get => GetMemberValue(nameof(NabidkaZbyva), ref _NabidkaZbyva);
            set => SetMemberValue(nameof(NabidkaZbyva), value, ref _NabidkaZbyva);
        }

        private bool _VybavitNabidku;
        [AXBindable("Vybavit nabídku")]
        public bool VybavitNabidku
        {
            get => GetMemberValue(nameof(VybavitNabidku), ref _VybavitNabidku);
            set => SetMemberValue(nameof(VybavitNabidku), value, ref _VybavitNabidku);
        }

        /// <summary>
        /// Encodes kit structure. A kit header points to itself, a kit component points to its
        /// header, and null means the line is not part of a kit. JeSada, JeRozpisSady and
        /// CastkaZohlednujiciSady all branch on this three-way rule.
        /// </summary>
        private PozadavekNaProdukt _RadekSady;
        [AXBindable("Řádek sady"), NeKopirovat]
        public PozadavekNaProdukt RadekSady
        {
            get => GetMemberValue(nameof(RadekSady), ref _RadekSady);
            set => SetMemberValue(nameof(RadekSady), value, ref _RadekSady);
        }

        private PohybPrace _Prace;
        [AXBindable("Práce")]
        public PohybPrace Prace
        {
            get => GetMemberValue(nameof(Prace), ref _Prace);
            set => SetMemberValue(nameof(Prace), value, ref _Prace);
        }

        private bool _Uzavreno;
        [AXBindable("Uzavřeno")]
        public bool Uzavreno
        {
            get => GetMemberValue(nameof(Uzavreno), ref _Uzavreno);
            set => SetMemberValue(nameof(Uzavreno), value, ref _Uzavreno);
        }

        private bool _Stornovano;
        [AXBindable("Stornováno")]
        public bool Stornovano
        {
            get => GetMemberValue(nameof(Stornovano), ref _Stornovano);
            set => SetMemberValue(nameof(Stornovano), value, ref _Stornovano);
        }

        private bool _MobilniSkladnik;
        [AXBindable("Mobilní skladník")]
        public bool MobilniSkladnik
        {
            get => GetMemberValue(nameof(MobilniSkladnik), ref _MobilniSkladnik);
            set => SetMemberValue(nameof(MobilniSkladnik), value, ref _MobilniSkladnik);
        }

        private bool _Vybaveno;
        [AXBindable("Vybaveno")]
        public bool Vybaveno
        {
            get => GetMemberValue(nameof(Vybaveno), ref _Vybaveno);
            set => SetMemberValue(nameof(Vybaveno), value, ref _Vybaveno);
        }

        /// <summary>
        /// Link to another request line. This class only stores it and never reads it.
        /// </summary>
        private PozadavekNaProdukt _ObjednanoRadek;
        [AXBindable("Objednáno řádkem")]
        public PozadavekNaProdukt ObjednanoRadek
        {
            get => GetMemberValue(nameof(ObjednanoRadek), ref _ObjednanoRadek);
            set => SetMemberValue(nameof(ObjednanoRadek), value, ref _ObjednanoRadek);
        }

        /// <summary>
        /// Link to the line that produces this one. StavVyroby reads the state from that line's
        /// document, and only when that document is a VyrobniPrikaz; otherwise the cast yields
        /// null.
        /// </summary>
        private PozadavekNaProdukt _VyrobaRadek;
        [AXBindable("Výroba řádkem")]
        public PozadavekNaProdukt VyrobaRadek
        {
            get => GetMemberValue(nameof(VyrobaRadek), ref _VyrobaRadek);
            set => SetMemberValue(nameof(VyrobaRadek), value, ref _VyrobaRadek);
        }

        /// <summary>State of the production order whose line makes this one (null without one).</summary>
        [AXBindable("Stav výroby"), NonPersistent]
        public StavVyrobnihoPrikazu StavVyroby => (VyrobaRadek?.Doklad as VyrobniPrikaz)?.Stav;

        private decimal _KoeficientPolozkySady;
        [AXBindable("Koeficient položky sady")]
        public decimal KoeficientPolozkySady
        {
            get => GetMemberValue(nameof(KoeficientPolozkySady), ref _KoeficientPolozkySady);
            set => SetMemberValue(nameof(KoeficientPolozkySady), value, ref _KoeficientPolozkySady);
        }

        private DateTime _Datum;
        [AXBindable("Datum")]
        public DateTime Datum
        {
            get => GetMemberValue(nameof(Datum), ref _Datum);
            set => SetMemberValue(nameof(Datum), value, ref _Datum);
        }

        private DateTime? _DatumDo;
        [AXBindable("Datum do")]
        public DateTime? DatumDo
        {
            get => GetMemberValue(nameof(DatumDo), ref _DatumDo);
            set => SetMemberValue(nameof(DatumDo), value, ref _DatumDo);
        }

        /// <summary>
        /// True only for kit components, meaning the link is set and points to another line. The
        /// alias compares Oids so the same test can run inside queries.
        /// </summary>
        [AXBindable("Rozpis sady?"), PersistentAlias("RadekSady is not null and not RadekSady.Oid=Oid")]
        public bool JeRozpisSady => RadekSady != null && RadekSady != this;

        /// <summary>
        /// The PersistentAlias lets XPO criteria and grid totals use this value. The getter below
        /// computes it in memory from the same fields.
        /// </summary>
        [AXBindable("Částka Kč sady", "n2"), PersistentAlias("Iif(RadekSady is null,CastkaVynos,Iif(RadekSady.Oid=Oid,Round(CenaVynos*ToDecimal(Mnozstvi*(100-Sleva)/100),2),0))")]
        public decimal CastkaZohlednujiciSady
        {
            // As on stock movements: a kit header carries the kit total, component rows 0, a line
            // outside a kit its own amount.
            get
            {
                // Outside a kit, the stored amount is returned unchanged.
                if (RadekSady == null) return CastkaVynos;
                // For a kit header the total is recomputed from price, quantity and both discounts
                // in double, then passed to AXMath.Round with 2 places. For example, Mnozstvi 3,
                // CenaVynos 100, Sleva 10 and Sleva2 5 give 300 → 270 → 256.5, so 256.50.
                if (RadekSady == this) return Torravio.Framework.AXMath.Round((decimal)(Mnozstvi * (double)CenaVynos * (100 - Sleva) / 100 * (100 - Sleva2) / 100), 2);
                // Components return 0 so that summing this column over a document counts the kit
                // only once, through its header.
                return 0;
            }
        }

        /// <summary>
        /// Null when no delivering movement is linked, since the ?. chain stops at DodanoRadek.
        /// </summary>
        [AXBindable("Dodáno dokladem"), NonPersistent]
        public Doklad DodanoDoklad => DodanoRadek?.Doklad;

        /// <summary>Tracking link of the first package of the document that delivered the line.</summary>
        [AXBindable("Sledování zásilky"), NonPersistent]
        public string PrepravaTrackingURL => DodanoRadek?.Doklad?.Balikobot.FirstOrDefault()?.TrackingURL;

        /// <summary>Carrier's number of the first package of the document that delivered the line.</summary>
        [AXBindable("Číslo zásilky"), NonPersistent]
        public string PrepravaIDBaliku => DodanoRadek?.Doklad?.Balikobot.FirstOrDefault()?.CarrierID;

        /// <summary>
        /// Sums remaining minus reserved quantity over stock cards of the line's warehouse and
        /// product. For example, one card with ZustatekMnozstvi 10 and RezervaceMnozstvi 4 gives 6.
        /// Several matching cards are all added together.
        /// </summary>
        [AXBindable("K dispozici", "n3"), PersistentAlias("[<SkladovaKarta>][Sklad.Oid = ^.Sklad.Oid and Polozka.Oid = ^.Produkt.Oid].Sum(ZustatekMnozstvi-RezervaceMnozstvi)")]
        public double KDispozici => AXEvaluateAlias<double>();

        /// <summary>Množství produktu k dispozici na všech skladech firmy.</summary>
        [AXBindable("K dispozici ve firmě", "n3"), PersistentAlias("[<SkladovaKarta>][Polozka.Oid = ^.Produkt.Oid].Sum(ZustatekMnozstvi-RezervaceMnozstvi)")]
        public double KDispoziciFirma2 => AXEvaluateAlias<double>();

        /// <summary>Množství produktu k dispozici na skladu řádku po odečtení rezervací.</summary>
        [AXBindable("K dispozici rez.", "n3"), PersistentAlias("[<SkladovaKarta>][Sklad.Oid = ^.Sklad.Oid and Polozka.Oid = ^.Produkt.Oid].Sum(MnozstviKDispozici2)")]
        public double KDispozici2 => AXEvaluateAlias<double>();

        /// <summary>Potvrzené a dosud nerezervované množství produktu na všech skladech firmy.</summary>
        [AXBindable("K rezervaci celkem", "n3"), PersistentAlias("[<SkladovaKarta>][Polozka.Oid = ^.Produkt.Oid].Sum(ObjednaneMnozstvi-RezervaceMnozstvi)")]
        public double KRezervaciCelkem => AXEvaluateAlias<double>();

        /// <summary>
        /// Quantity times unit price with no discount applied. ToDecimal converts the double
        /// quantity, so 3 × 100 gives 300.00.
        /// </summary>
        [AXBindable("Částka před slevou", "n2"), PersistentAlias("Round(CenaVynos*ToDecimal(Mnozstvi),2)")]
        public decimal CastkaPredSlevou => AXEvaluateAlias<decimal>();

        /// <summary>
        /// Returns CastkaVynos unchanged when there is no VAT group, no document, or the document's
        /// prices already include VAT. Otherwise it adds the rate, so 1000 at Sazba 21 gives
        /// 1210.00.
        /// </summary>
        [AXBindable("Částka s DPH", "n2"), PersistentAlias("Iif(SkupinaDPH is null or Doklad is null or Doklad.JsouCenySDPH,CastkaVynos,Round(CastkaVynos*(100+ToDecimal(SkupinaDPH.Sazba))/100,2))")]
        public decimal CastkaSDph => AXEvaluateAlias<decimal>();

        /// <summary>
        /// The inverse case: only when the document's prices include VAT is the amount divided by
        /// (100 + rate)/100. For example, 1210 at rate 21 gives 1000.00; in every other case
        /// CastkaVynos is returned.
        /// </summary>
        [AXBindable("Částka bez DPH", "n2"), PersistentAlias("Iif(SkupinaDPH is null or Doklad is null or not Doklad.JsouCenySDPH,CastkaVynos,Round(CastkaVynos/ToDecimal((100+SkupinaDPH.Sazba)/100),2))")]
        public decimal CastkaBezDph => AXEvaluateAlias<decimal>();

        /// <summary>
        /// Same rule as CastkaSDph, applied to the unit price CenaVynos instead of the line amount.
        /// </summary>
        [AXBindable("Cena s DPH", "n2"), PersistentAlias("Iif(SkupinaDPH is null or Doklad is null or Doklad.JsouCenySDPH,CenaVynos,Round(CenaVynos*(100+ToDecimal(SkupinaDPH.Sazba))/100,2))")]
        public decimal CenaSDph => AXEvaluateAlias<decimal>();

        /// <summary>
        /// Same rule as CastkaBezDph, applied to the unit price CenaVynos.
        /// </summary>
        [AXBindable("Cena bez DPH", "n2"), PersistentAlias("Iif(SkupinaDPH is null or Doklad is null or not Doklad.JsouCenySDPH,CenaVynos,Round(CenaVynos/ToDecimal((100+SkupinaDPH.Sazba)/100),2))")]
        public decimal CenaBezDph => AXEvaluateAlias<decimal>();

        /// <summary>
        /// True only for a kit header, whose RadekSady points to the line itself. The alias
        /// expresses this by comparing Oids.
        /// </summary>
        [AXBindable("Sada?"), PersistentAlias("RadekSady is not null and RadekSady.Oid=Oid")]
        public bool JeSada => RadekSady != null && RadekSady == this;

        /// <summary>
        /// A single movement reference used by DodanoDoklad and the shipment properties. The
        /// quantity actually delivered is summed separately by DodanoMnozstvi over every movement
        /// pointing back here.
        /// </summary>
        private PohybProduktu _DodanoRadek;
        /// <summary>
        /// Pohyb produktu, kterým byl požadavek dodán.
        /// </summary>
        [AXBindable("Dodáno řádkem")]
        public PohybProduktu DodanoRadek
        {
            get => GetMemberValue(nameof(DodanoRadek), ref _DodanoRadek);
            set => SetMemberValue(nameof(DodanoRadek), value, ref _DodanoRadek);
        }

        /// <summary>
        /// Adds Mnozstvi of every PohybProduktu whose Pozadavek is this line, so partial deliveries
        /// accumulate. For example, movements of 2 and 3 give 5.
        /// </summary>
        [AXBindable("Dodáno", "n3"), PersistentAlias("[<PohybProduktu>][Pozadavek.Oid = ^.Oid].Sum(Mnozstvi)")]
        public double DodanoMnozstvi => AXEvaluateAlias<double>();

        [AXBindable("Objednáno dokladem"), NonPersistent]
        public Doklad ObjednanoDoklad => DodanoRadek?.Doklad;

        /// <summary>
        /// Remaining quantity on the line's warehouse without subtracting reservations, unlike
        /// KDispozici. DoplnMozneDodani reads this value.
        /// </summary>
        [AXBindable("Skladem", "n3"), PersistentAlias("[<SkladovaKarta>][Sklad.Oid=^.Sklad.Oid and Polozka.Oid = ^.Produkt.Oid].Sum(ZustatekMnozstvi)")]
        public double Skladem => AXEvaluateAlias<double>();

        /// <summary>
        /// Aggregated means XPO treats these records as owned by the line and deletes them together
        /// with it.
        /// </summary>
        [Association("PozadavekNaProdukt-NabelenoNaLokace"), Aggregated]
        [AXBindable("Naloženo na lokace")]
        public XPCollection<NabaleniPozadavkuNaProdukt> NalozenoNaLokace => GetCollection<NabaleniPozadavkuNaProdukt>(nameof(NalozenoNaLokace));

        /// <summary>
        /// VazbaRadkuVP points to request lines twice, so each direction needs its own association
        /// name to keep the two collections apart.
        /// </summary>
        [Association("Pozadavek-VazbyPrijmuNaVydeje")]
        [AXBindable("Vazby na výdeje")]
        public XPCollection<VazbaRadkuVP> VazbyPrijmuNaVydeje => GetCollection<VazbaRadkuVP>(nameof(VazbyPrijmuNaVydeje));

        [Association("Pozadavek-VazbyVydejeNaPrijmy")]
        [AXBindable("Vazby na příjmy")]
        public XPCollection<VazbaRadkuVP> VazbyVydejeNaPrijmy => GetCollection<VazbaRadkuVP>(nameof(VazbyVydejeNaPrijmy));

        /// <summary>
        /// Doplní k dispozici napočtené množství: nejvýše potvrzené množství, které je skladem.
        /// </summary>
        public void DoplnMozneDodani()
        {
            // Clamps the figure to the range from 0 to the confirmed quantity. For example,
            // Skladem 5 and PotvrzeneMnozstvi 8 give 5, while Skladem −2 gives 0 instead of a
            // negative number.
            KdispoziciNapoctene = Math.Max(0, Math.Min(Skladem, PotvrzeneMnozstvi));
        }

        public override string DejKratkyPopis()
        {
            // Formats the description as "document/line product". A missing document or product
            // becomes an empty string, so a line without a document reads like "/3 X".
            return $"{Doklad?.ThisString}/{CisloRadku} {Produkt?.ThisString}";
        }

        public override DatovyObjekt DejNadrizenyObjekt()
        {
            // Only the document is treated as the parent, so a line linked only through Zakazka or
            // Ukol returns null here.
            return Doklad;
        }
    }
}
