/*
 * Represents one persisted XPO line of a Doklad: a product moving into or out of a warehouse, with
 * its quantity, direction (Strana), series, location, prices, discounts and VAT group. Stored
 * values are read and written through GetMemberValue and SetMemberValue. Derived amounts are
 * declared as PersistentAlias expressions, so database queries can use them; in memory they are
 * evaluated through AXEvaluateAlias or by C# getters that repeat the same arithmetic. Stock
 * figures are read from warehouse cards handed out by Doklad.Rezervace. On receipts,
 * CenaKAktualizaci, NovaProdejniCena and NovaProdejniMarze tie the cost price to a new selling
 * price in a price list, and a re-entry flag keeps them from updating each other in a loop.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Pohyb produktu
    /// </summary>
    [Keywords(NazevPoleSFulltextem = "Doklad.GUID.KlicovaSlova")]
    public class PohybProduktu : DatovyObjekt
    {
        /// <summary>
        /// The line is bound to the XPO Session passed to the base class, and all of its references
        /// are loaded through that session.
        /// </summary>
        public PohybProduktu(Session session): base(session)
        { }

        public override string DejKratkyPopis()
        {
            return String.Format("{0}/{1} {2}", Doklad, CisloRadku, Produkt == null ? "" : Produkt.Kod);
        }

        /// <summary>
        /// Names the members, as plain strings, that this override hands to the copying logic of
        /// DatovyObjekt, in this order. The compiler does not check these strings, so a renamed
        /// property must also be renamed here.
        /// </summary>
        public override string[] DejPoradiKopirovanychClenu()
        {
            return new string[]{ "DP", "Sklad", "Produkt", "SkupinaDPH", "Mnozstvi", "CenaVynos", "Sleva", "Sleva2", "CastkaVynos" };
        }

        /// <summary>
        /// Backing fields for GetMemberValue/SetMemberValue. Some are shared under other property
        /// names: _Od backs Datum, _Do backs DatumDo, _CiziID backs IDWinklasik and
        /// _PovolenoVyskladnit backs MobilniSkladnik.
        /// </summary>
        private Konfigurace _Konfigurace;
        private string _SerioveCislo;
        private Serie _Serie;
        private Produkt _NaProdukt;
        private Sklad _NaSklad;
        private string _CarovyKod;
        private decimal _CastkaNaklad;
        private decimal _CastkaVynos;
        private decimal _CenaNaklad;
        private decimal _CenaVynos;
        private Cinnost _Cinnost;
        private int _CisloRadku;
        private int _CiziID;
        private DateTime _Do;
        private Doklad _Doklad;
        private DruhPohybuMaterialu _DP;
        private Jednotka _Jednotka;
        private double _Mnozstvi;
        private double _NaMnozstvi;
        private double _Pozadovano;
        private DateTime? _Od;
        private bool _PevnaSleva;
        private PozadavekNaProdukt _Pozadavek;
        private string _Poznamka;
        private PredmetPlneniDPH _PredmetPlneniDPH;
        private Produkt _Produkt;
        private Sklad _Sklad;
        private SkupinaDPH _SkupinaDPH;
        private float _Sleva;
        private float _Sleva2;
        private DruhPrijemVydejEnum _Strana;
        private Stredisko _Stredisko;
        private string _Text1;
        private string _Text2;
        private Zakazka _Zakazka;
        private PohybProduktu _RadekSady;
        private UlozneMisto _NaLokaci;
        private Serie _NaSerii;
        private RadekFakturyDosle _VyfakturovanoRadek;
        private bool _PevnaCenaNaklad;
        private bool _AnoNe1;
        private bool _PovolenoVyskladnit;
        private bool _AnoNe2;
        private decimal _KoeficientPolozkySady;
        private Mena _Mena;
        private float _KurzMeny;
        private int _CisloRadkuVP;
        private Jednotka _Jednotka2;
        private double? _Zkontrolovano;
        private Cenik _Cenik;
        private bool _Vybavit;
        private PozadavekNaProdukt _PozadavekZbyva;
        private FakturaDosla _FakturaDosla;
        private RadekFakturyDosle _VyfakturovatZbyva;
        private string _ParovaciKlic;
        private bool _NeskladovyPohyb;
        private decimal? _CenaProduktuProSubjekt;
        private UlozneMisto _Lokace;
        private SkladovaKartaSerieLokace _SklKartaSerie;
        private decimal _SpotrebniDan;
        private Stroj _Stroj;
        private Subjekt _Subjekt;
        private ZarukaProduktu _Zaruka;
        private CenaProduktu _CenaKAktualizaci;
        private decimal _NovaProdejniCena;
        /// <summary>
        /// Set for the duration of NastavNovouCenuPodleMarze. While it is true, the
        /// NovaProdejniCena setter does not raise a change for NovaProdejniMarze, and a nested call
        /// to NastavNovouCenuPodleMarze does nothing.
        /// </summary>
        private bool nastavujiNovouMarzi = false;
        private double _MnozstviDodanoJineSarze;
        private int _PoradiPrepocetCen;

        

        [AXBindable("EAN")]
        public string CarovyKod
        {
            get { return GetMemberValue<string>("CarovyKod", ref _CarovyKod); }
            set { SetMemberValue<string>("CarovyKod", value, ref _CarovyKod); }
        }

        /// <summary>
        /// Queries use Serie.Cislo through the alias. The stored field matters in memory only while
        /// no Serie is attached.
        /// </summary>
        [Torravio.Framework.AXBindable("Sériové číslo"), NeKopirovat, PersistentAlias("Serie.Cislo")]
        public string SerioveCislo
        {
            get 
            {
                // A linked Serie always wins. A value written through the setter goes to the field
                // and is hidden for as long as Serie is set.
                if (Serie != null) return Serie.Cislo;
                return GetMemberValue<string>("SerioveCislo", ref _SerioveCislo); 
            }
            set { SetMemberValue<string>("SerioveCislo", value, ref _SerioveCislo); }
        }

        /// <summary>
        /// Not stored on the line; it reads and writes the expiry held on the attached Serie.
        /// </summary>
        [Torravio.Framework.AXBindable("Expirace"), NonPersistent]
        public DateTime? DatumSpotreby
        {
            get 
            {
                if (Serie != null) return Serie.Trvanlivost;
                return null;
            }
            set
            {
                // Writing null or writing with no Serie attached changes nothing, so this property
                // cannot clear an expiry.
                if (value != null && (Serie != null)) Serie.Trvanlivost = value;
            }
        }

        /// <summary>
        /// Total cost of the line. MarzeCastka subtracts it, and both percentage properties divide
        /// by it.
        /// </summary>
        [AXBindable("Částka sklad", "n2")]
        public decimal CastkaNaklad
        {
            get { return GetMemberValue<decimal>("CastkaNaklad", ref _CastkaNaklad); }
            set { SetMemberValue<decimal>("CastkaNaklad", value, ref _CastkaNaklad); }
        }

        [AXBindable("PevnaCenaNaklad")]
        public bool PevnaCenaNaklad
        {
            get { return GetMemberValue<bool>("PevnaCenaNaklad", ref _PevnaCenaNaklad); }
            set { SetMemberValue<bool>("PevnaCenaNaklad", value, ref _PevnaCenaNaklad); }
        }

        /// <summary>
        /// Last purchase price × quantity, rounded to 2 places. For example, 12.50 × 3 = 37.50.
        /// Without a Produkt the result is 0. The same expression serves both database queries and
        /// in-memory evaluation.
        /// </summary>
        [AXBindable("Částka v nák.ceně", "n2"), PersistentAlias("Round(Iif(Produkt is null, 0, Produkt.PosledniNakupCena)*ToDecimal(Mnozstvi),2)")]
        public decimal CastkaVNakupniCene
        {
            get
            {
                return this.AXEvaluateAlias<decimal>();
            }
        }

        [AXBindable("Částka tisk"), NonPersistent]
        public decimal CastkaVynosKTisku
        {
            get
            {
                // A kit line prints its own price × quantity after both discounts, applied one
                // after the other: 10 × 50 less 10% and then 5% gives 427.50. A line without
                // Produkt or its MS prints CastkaVynos.
                if (Produkt?.MS?.SystemovyDruhProduktu == DruhProduktuEnum.Sada)
                {
                    return Torravio.Framework.AXMath.Round((decimal)(Mnozstvi * (double)CenaVynos * (100 - Sleva) / 100 * (100 - Sleva2)/100), 2);
                }

                else return CastkaVynos;
            }
        }

        /// <summary>
        /// Unit price after both discounts applied in sequence, rounded to 2 places. For example,
        /// 200 less 10% and then 5% gives 200 × 0.9 × 0.95 = 171.00. AXCalculated names the three
        /// members it is derived from.
        /// </summary>
        [AXBindable("Cena po slevě"), PersistentAlias("Round(CenaVynos*ToDecimal((100-Sleva)/100)*ToDecimal((100-Sleva2)/100),2)")]
        [AXCalculated("CenaVynos", "Sleva", "Sleva2")]
        public decimal CenaVynosPoSleve
        {
            get
            {
                return this.AXEvaluateAlias<decimal>();
            }
        }

        [AXBindable("AnoNe1"), NeKopirovat]
        public bool AnoNe1
        {
            get { return GetMemberValue<bool>("AnoNe1", ref _AnoNe1); }
            set { SetMemberValue<bool>("AnoNe1", value, ref _AnoNe1); }
        }

        /// <summary>
        /// Stored and bound under the name MobilniSkladnik, but it shares the field
        /// _PovolenoVyskladnit and shows the caption "Povoleno vyskladnit".
        /// </summary>
        [AXBindable("Povoleno vyskladnit")]
        public bool MobilniSkladnik
        {
            get { return GetMemberValue<bool>("MobilniSkladnik", ref _PovolenoVyskladnit); }
            set { SetMemberValue<bool>("MobilniSkladnik", value, ref _PovolenoVyskladnit); }
        }

        [AXBindable("AnoNe2"), NeKopirovat]
        public bool AnoNe2
        {
            get { return GetMemberValue<bool>("AnoNe2", ref _AnoNe2); }
            set { SetMemberValue<bool>("AnoNe2", value, ref _AnoNe2); }
        }

        /// <summary>
        /// Stored line amount in document currency. Nothing in this class recomputes it from price
        /// and quantity. CastkaSDph, CastkaBezDph and every Kč amount below start from this value.
        /// </summary>
        [AXBindable("Částka", "n2")]
        public decimal CastkaVynos
        {
            get { return GetMemberValue<decimal>("CastkaVynos", ref _CastkaVynos); }
            set { SetMemberValue<decimal>("CastkaVynos", value, ref _CastkaVynos); }
        }

        /// <summary>
        /// Unit price × quantity, rounded to 2 places, before any discount. For example, 19.99 × 3
        /// = 59.97.
        /// </summary>
        [PersistentAlias("Round(CenaVynos*ToDecimal(Mnozstvi),2)")]
        [AXCalculated("CenaVynos", "Mnozstvi")]
        [AXBindable("Částka před slevou", "n2")]
        public decimal CastkaPredSlevou
        {
            get { return AXEvaluateAlias<decimal>(); }
        }


        /// <summary>
        /// Gross amount. It adds VAT only when the document's prices are net and a VAT group is
        /// set. The C# getter below repeats this expression, so the two must be changed together.
        /// </summary>
        [AXBindable("Částka s DPH", "n2"), PersistentAlias("Iif(SkupinaDPH is null or Doklad is null or Doklad.JsouCenySDPH,CastkaVynos,Round(CastkaVynos*(100+ToDecimal(SkupinaDPH.Sazba))/100,2))")]
        [AXCalculated("CastkaVynos", "SkupinaDPH")]
        public decimal CastkaSDph
        {
            get
            {
                // The getter starts from CastkaVynos and returns it unchanged when there is no
                // Doklad, when the Doklad prices include VAT, or when SkupinaDPH is null.
                decimal result = CastkaVynos;
                if (Doklad != null && !Doklad.JsouCenySDPH)
                {
                    if (SkupinaDPH != null)
                    {
                        // Net prices at a 21 rate: 1000 × (100 + 21) / 100 = 1210.00.
                        result = Torravio.Framework.AXMath.Round(result * (100 + Convert.ToDecimal(SkupinaDPH.Sazba)) / 100, 2);
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// The mirror of CastkaSDph. VAT is removed only when the document's prices include VAT.
        /// For example, 1210 / 1.21 = 1000.00. In every other case the result is CastkaVynos.
        /// </summary>
        [AXBindable("Částka bez DPH", "n2"), PersistentAlias("Iif(SkupinaDPH is null or Doklad is null or not Doklad.JsouCenySDPH,CastkaVynos,Round(CastkaVynos/ToDecimal((100+SkupinaDPH.Sazba)/100),2))")]
        [AXCalculated("CastkaVynos", "SkupinaDPH")]
        public decimal CastkaBezDph
        {
            get { return AXEvaluateAlias<decimal>(); }
        }

        /// <summary>
        /// Gross amount converted with the document's exchange rate only; the line's KurzMeny is
        /// not used here. For example, 100 at a rate of 25.5 gives 2550.00. With no Doklad or a
        /// rate of 0, CastkaSDph is returned unchanged.
        /// </summary>
        [AXBindable("Částka Kč s DPH", "n2"), PersistentAlias("Iif(Doklad is null or Doklad.KurzMeny=0,CastkaSDph,Round(CastkaSDph*ToDecimal(Doklad.KurzMeny),2))")]
        [AXCalculated("CastkaVynos", "SkupinaDPH")]
        public decimal CastkaSDphKc
        {
            get { return AXEvaluateAlias<decimal>(); }
        }

        [AXBindable("Částka Kč bez DPH", "n2"), PersistentAlias("Iif(Doklad is null or Doklad.KurzMeny=0,0,Round(CastkaBezDph*ToDecimal(Iif(KurzMeny=0,Doklad.KurzMeny,KurzMeny)),2))")]
        [AXCalculated("CastkaVynos")]
        public decimal CastkaBezDphKc
        {
            // Net amount in local currency, computed in C#. The rate is the line's own KurzMeny
            // when it is non-zero, otherwise the document's rate. When there is no Doklad or the
            // document's rate is 0, the rate is 1.
            get
            {
                decimal result = 0;
                float kurz;
                if (Doklad == null || Doklad.KurzMeny == 0)
                {
                    kurz = 1;
                }
                else
                {
                    kurz = KurzMeny == 0 ? Doklad.KurzMeny : KurzMeny;
                }
                // The NeprimaKotace setting switches between dividing and multiplying by the rate.
                // For 100 at a rate of 25, indirect quotation gives 4.00 and direct quotation
                // gives 2500.00. Rounding to 2 places happens once, after this step.
                if (SupervisorKlasikCore.Nastaveni.NeprimaKotace)
                {
                    result = CastkaBezDph / Convert.ToDecimal(kurz);
                }
                else
                {
                    result = CastkaBezDph * Convert.ToDecimal(kurz);
                }
               
                return Torravio.Framework.AXMath.Round(result, 2);
            }
        }


        /// <summary>
        /// Net unit price in local currency, derived from the total: 2500.00 over 4 units gives
        /// 625.00. A zero quantity yields 0 rather than a division by zero.
        /// </summary>
        [AXBindable("Cena bez DPH po slevě", "c2"), PersistentAlias("ToDecimal(Iif(Mnozstvi = 0,0,Round(CastkaBezDphKc/Mnozstvi,2)))")]
        [AXCalculated("CenaVynos", "SkupinaDPH", "Mnozstvi", "Sleva")]
        public decimal CenaBezDphPoSleveKc
        {
            get { return AXEvaluateAlias<decimal>(); }
        }

        /// <summary>
        /// Net revenue in local currency less excise duty, using the document's rate only. For
        /// example, 1000 × 25 − 300 = 24700.00. Without a rate, the duty is subtracted from
        /// CastkaBezDph.
        /// </summary>
        [AXBindable("Částka Kč bez DPH a SD", "n2"), PersistentAlias("Iif(Doklad is null or Doklad.KurzMeny=0,Round(CastkaBezDph-SpotrebniDan,2),Round(CastkaBezDph*ToDecimal(Doklad.KurzMeny)-SpotrebniDan,2))")]
        [AXCalculated("CastkaVynos", "SkupinaDPH")]
        public decimal VynosKc
        {
            get { return AXEvaluateAlias<decimal>(); }
        }

        /// <summary>
        /// Amount suited to summing a document that contains kits. An ordinary line gives
        /// CastkaVynos. A kit header, whose RadekSady points to itself, gives its discounted price
        /// × quantity. A component line, pointing at another line, gives 0, so a kit is counted
        /// once.
        /// </summary>
        [AXBindable("Částka Kč sady", "n2"), PersistentAlias("Iif(RadekSady is null,CastkaVynos,Iif(RadekSady.Oid=Oid,Round(CenaVynos*ToDecimal(Mnozstvi*(100-Sleva)/100),2),0))")]
        [AXCalculated("CastkaVynos", "Mnozstvi")]
        public decimal CastkaZohlednujiciSady
        {
            get
            {
                if (RadekSady == null) return CastkaVynos;
                // A header with 2 × 100 less 10% and 0% gives 180.00. Unlike the alias, this
                // getter also applies Sleva2.
                if (RadekSady == this) return Torravio.Framework.AXMath.Round((decimal)(Mnozstvi * (double)CenaVynos * (100 - Sleva) / 100 * (100 - Sleva2) / 100), 2);
                return 0;
            }
        }

        /// <summary>
        /// Unit cost price. NeKopirovat keeps it out of copied lines. NastavNovouCenuPodleMarze,
        /// StaraProdejniMarze, NovaProdejniMarze and CenaNakladSDPH all divide by it or scale it.
        /// </summary>
        [NeKopirovat, AXBindable("Skladová cena", "n3")]
        public decimal CenaNaklad
        {
            get { return GetMemberValue<decimal>("CenaNaklad", ref _CenaNaklad); }
            set { SetMemberValue<decimal>("CenaNaklad", value, ref _CenaNaklad); }
        }

        /// <summary>
        /// Markup over cost: MarzeCastka / CastkaNaklad × 100. A cost of 800 and a margin of 200
        /// give 25.00. The result is 0 when the cost is 0 or Strana equals 1.
        /// </summary>
        [AXBindable("Přirážka %", Mask = "n2"), PersistentAlias("iif(CastkaNaklad=0 or Strana = 1, 0, Round(MarzeCastka/CastkaNaklad*100,2))")]
        [AXCalculated("CastkaVynos", "SkupinaDPH", "CastkaNaklad")]
        public double PrirazkaProcenta
        {
            get { return AXEvaluateAlias<double>(); }
        }


        /// <summary>
        /// Margin as a share of the selling amount: 200 / (200 + 800) × 100 = 20.00. It is 0 when
        /// that denominator is 0 or Strana equals 1.
        /// </summary>
        [AXBindable("Marže %", Mask = "n2", ShortDisplayName = "Marže"), PersistentAlias("iif(MarzeCastka + CastkaNaklad = 0 or Strana = 1, 0, Round(MarzeCastka/(MarzeCastka + CastkaNaklad)*100,2))")]
        [AXCalculated("CastkaVynos", "SkupinaDPH", "CastkaNaklad")]
        public double MarzeProcenta
        {
            get { return AXEvaluateAlias<double>(); }
        }

        /// <summary>
        /// Net local-currency amount less excise duty and cost. For example, 1000 − 0 − 800 = 200.
        /// Both percentage properties above are built on this value.
        /// </summary>
        [AXBindable("Marže částka", Mask = "n2"), PersistentAlias("CastkaBezDphKc - SpotrebniDan - CastkaNaklad")]
        [AXCalculated("CastkaVynos", "SkupinaDPH", "CastkaNaklad")]
        public decimal MarzeCastka
        {
            get { return AXEvaluateAlias<decimal>(); }
        }

        /// <summary>
        /// Sums the quantities of receipt lines linked through VazbaRadkuPrevodky records whose
        /// Vydej is this line.
        /// </summary>
        [AXBindable("Přijato"), PersistentAlias("[<VazbaRadkuPrevodky>][Vydej.Oid = ^.Oid].Sum(Prijem.Mnozstvi)")]
        public double MnozstviPrijem
        {
            get { return AXEvaluateAlias<double>(); }
        }

        /// <summary>
        /// Vazby - kolik bylo na něj navázáno příjmů, parovani na tento prevod
        /// </summary>
        [AXBindable("Vazby na příjmy"), Association("PohybProduktu-VazbyVydejeNaPrijmy")]
        public XPCollection<VazbaRadkuPrevodky> VazbyVydejeNaPrijmy
        {
            // Link records reached through the named XPO association. The aliases below query the
            // same link type directly, through its Vydej and Prijem references.
            get { return GetCollection<VazbaRadkuPrevodky>("VazbyVydejeNaPrijmy"); }
        }

        /// <summary>
        /// Vazby - na jaký výdej se tato položka váže
        /// </summary>
        [AXBindable("Vazby na výdeje"), Association("PohybProduktu-VazbyPrijmuNaVydeje"), PevnaVazba]
        public XPCollection<VazbaRadkuPrevodky> VazbyPrijmuNaVydeje
        {
            get { return GetCollection<VazbaRadkuPrevodky>("VazbyPrijmuNaVydeje"); }
        }


        /// <summary>
        /// Max over ThisString, so when several links exist, this is the text that sorts highest,
        /// not necessarily the newest link.
        /// </summary>
        [AXBindable("Výdajový pohyb převodu"), PersistentAlias("[<VazbaRadkuPrevodky>][Prijem.Oid = ^.Oid].Max(Vydej.ThisString)")]
        public string VazbaNaVydajovyDokladString
        {
            get { return this.AXEvaluateAliasCached<string>(); }
        }

        [AXBindable("Příjmový pohyb převodu"), PersistentAlias("[<VazbaRadkuPrevodky>][Vydej.Oid = ^.Oid].Max(Prijem.ThisString)")]
        public string VazbaNaPrimovyDokladString
        {
            get { return this.AXEvaluateAliasCached<string>(); }
        }

        /// <summary>
        /// The alias takes the link with the highest Oid whose Prijem is this line.
        /// </summary>
        [AXBindable("Vazba na výdajový doklad"), PersistentAlias("[VazbaRadkuPrevodky][Oid=[<VazbaRadkuPrevodky>][Prijem.Oid = ^.^.Oid].Max(Oid)].Single()")]
        public VazbaRadkuPrevodky VazbaNaVydajovyDoklad
        {
            // The getter runs a query for the first link whose Prijem is this line, and
            // GetCachedValue keeps the result. It is null when no link exists.
            get { return GetCachedValue<VazbaRadkuPrevodky>(() => this.Query<VazbaRadkuPrevodky>().Where(x => x.Prijem != null && x.Prijem.Oid == this.Oid).FirstOrDefault()); }
        }

        [AXBindable("Vazba na příjmový doklad"), PersistentAlias("[VazbaRadkuPrevodky][Oid=[<VazbaRadkuPrevodky>][Vydej.Oid = ^.^.Oid].Max(Oid)].Single()")]
        public VazbaRadkuPrevodky VazbaNaPrijmovyDoklad
        {
            // The same lookup from the issue side: the first link whose Vydej is this line,
            // cached, and null when none is found.
            get { return GetCachedValue<VazbaRadkuPrevodky>(() => this.Query<VazbaRadkuPrevodky>().Where(x => x.Vydej != null && x.Vydej.Oid == this.Oid).FirstOrDefault()); }
        }

        [AXBindable("KoeficientPolozkySady")]
        public decimal KoeficientPolozkySady
        {
            get { return GetMemberValue<decimal>("KoeficientPolozkySady", ref _KoeficientPolozkySady); }
            set { SetMemberValue<decimal>("KoeficientPolozkySady", value, ref _KoeficientPolozkySady); }
        }

        /// <summary>
        /// Unit price in document currency. Whether it includes VAT is decided by
        /// Doklad.JsouCenySDPH, which every VAT alias reads.
        /// </summary>
        [AXBindable("Cena", "n3")]
        public decimal CenaVynos
        {
            get { return GetMemberValue<decimal>("CenaVynos", ref _CenaVynos); }
            set { SetMemberValue<decimal>("CenaVynos", value, ref _CenaVynos); }
        }

        [AXBindable("Měna")]
        public Mena Mena
        {
            get { return GetMemberValue<Mena>("Mena", ref _Mena); }
            set { SetMemberValue<Mena>("Mena", value, ref _Mena); }
        }

        /// <summary>
        /// The line's own rate. A value of 0 makes CastkaBezDphKc fall back to the document's rate.
        /// </summary>
        [AXBindable("Kurz", "n6")]
        public float KurzMeny
        {
            get { return GetMemberValue<float>("KurzMeny", ref _KurzMeny); }
            set { SetMemberValue<float>("KurzMeny", value, ref _KurzMeny); }
        }

        /// <summary>
        /// Net unit price: with VAT-inclusive prices at 21, 121 / 1.21 = 100.00. Otherwise
        /// CenaVynos is used as is.
        /// </summary>
        [AXBindable("Cena bez DPH", "n3"), PersistentAlias("Iif(SkupinaDPH is null or Doklad is null or not Doklad.JsouCenySDPH,CenaVynos,Round(CenaVynos/ToDecimal((100+SkupinaDPH.Sazba)/100),2))")]
        [AXCalculated("CenaVynos", "SkupinaDPH")]
        public decimal CenaBezDph
        {
            get { return System.Convert.ToDecimal(EvaluateAlias("CenaBezDph")); }
        }

        /// <summary>
        /// Gross unit price. Unlike CastkaSDph it is not rounded, so 99.99 at 21 gives 120.9879.
        /// </summary>
        [AXBindable("Cena s DPH", "n3"), PersistentAlias("Iif(SkupinaDPH is null or Doklad is null or Doklad.JsouCenySDPH,CenaVynos,CenaVynos*(100+ToDecimal(SkupinaDPH.Sazba))/100)")]
        [AXCalculated("CenaVynos", "SkupinaDPH")]
        public decimal CenaSDph
        {
            get { return System.Convert.ToDecimal(EvaluateAlias("CenaSDph")); }
        }

        /// <summary>
        /// Picks the net local-currency amount when the Doklad's DataInfo.Kod equals the literal in
        /// the expression, and CastkaNaklad otherwise.
        /// </summary>
        [AXBindable("Částka nákup/prodej", "c0"), PersistentAlias("Iif(Doklad.DataInfo.Kod = 'DL', CastkaBezDphKc, CastkaNaklad)")]
        public decimal CastkaNakupProdej
        {
            get { return this.AXEvaluateAlias<decimal>(); }
        }

        [Torravio.Framework.AXBindable("Činnost")]
        public Cinnost Cinnost
        {
            get { return GetMemberValue<Cinnost>("Cinnost", ref _Cinnost); }
            set { SetMemberValue<Cinnost>("Cinnost", value, ref _Cinnost); }
        }

        /// <summary>
        /// Line number within the document. DejKratkyPopis prints it after the Doklad.
        /// </summary>
        [AXBindable("Číslo řádku", ShortDisplayName = "ř."), Poradi("Doklad")]
        public int CisloRadku
        {
            get { return GetMemberValue<int>("CisloRadku", ref _CisloRadku); }
            set { SetMemberValue<int>("CisloRadku", value, ref _CisloRadku); }
        }

        [AXBindable("řádek VP")]
        public int CisloRadkuVP
        {
            get { return GetMemberValue<int>("CisloRadkuVP", ref _CisloRadkuVP); }
            set { SetMemberValue<int>("CisloRadkuVP", value, ref _CisloRadkuVP); }
        }

        /// <summary>
        /// Held in the field _Od. The alias makes database criteria on Datum read Doklad.Datum.
        /// </summary>
        [AXBindable("Datum", Mask = "d"), PersistentAlias("Doklad.Datum")]
        public DateTime? Datum
        {
            get { return GetMemberValue<DateTime?>("Datum", ref _Od); }
            set { SetMemberValue<DateTime?>("Datum", value, ref _Od); }
        }

        [AXBindable("Datum poslední změny dokladu", ShortDisplayName = "Posl. změna dokladu"), PersistentAlias("Doklad.GUID.DatumPoslZmeny")]
        public DateTime DatumPosledniZmenyDokladu
        {
            get { return this.AXEvaluateAlias<DateTime>(); }
        }

        [AXBindable("Datum do", Mask = "d")]
        public DateTime DatumDo
        {
            get { return GetMemberValue<DateTime>("DatumDo", ref _Do); }
            set { SetMemberValue<DateTime>("DatumDo", value, ref _Do); }
        }

        /// <summary>
        /// Owning document, through the XPO association "Doklad-PohybyProduktu". DejNadrizenyObjekt
        /// returns it as the parent.
        /// </summary>
        [Torravio.Framework.AXBindable("Doklad"), Association("Doklad-PohybyProduktu")]
        public Doklad Doklad
        {
            get { return GetMemberValue<Doklad>("Doklad", ref _Doklad); }
            set { SetMemberValue<Doklad>("Doklad", value, ref _Doklad); }
        }

        [AXBindable("DP")]
        public DruhPohybuMaterialu DP
        {
            get { return GetMemberValue<DruhPohybuMaterialu>("DP", ref _DP); }
            set { SetMemberValue<DruhPohybuMaterialu>("DP", value, ref _DP); }
        }

        /// <summary>
        /// Lines get no GUID of their own. The class's Keywords attribute takes its full-text words
        /// from Doklad.GUID instead.
        /// </summary>
        public override bool GenerujeGUID
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Null while the line is not yet attached to a Doklad.
        /// </summary>
        public override DatovyObjekt DejNadrizenyObjekt()
        {
            return Doklad;
        }


        [NeKopirovat, AXBindable("ID Winklasik")]
        public int IDWinklasik
        {
            get { return GetMemberValue<int>("IDWinklasik", ref _CiziID); }
            set { SetMemberValue<int>("IDWinklasik", value, ref _CiziID); }
        }

        [AXBindable("MJ")]
        public Jednotka Jednotka
        {
            get { return GetMemberValue<Jednotka>("Jednotka", ref _Jednotka); }
            set { SetMemberValue<Jednotka>("Jednotka", value, ref _Jednotka); }
        }

        [AXBindable("Jednotka 2", ShortDisplayName ="MJ2")]
        public Jednotka Jednotka2
        {
            get { return GetMemberValue<Jednotka>("Jednotka2", ref _Jednotka2); }
            set { SetMemberValue<Jednotka>("Jednotka2", value, ref _Jednotka2); }
        }

        /// <summary>
        /// In the alias, a card exists only for stock items and is matched by warehouse and
        /// product.
        /// </summary>
        [Torravio.Framework.AXBindable("Skladová karta"), PersistentAlias("iif(Produkt.JeSkladovaPolozka,[<SkladovaKarta>][Sklad.Oid = ^.Sklad.Oid and Polozka.Oid = ^.Produkt.Oid].single(),null)")]
        public SkladovaKarta SklKarta
        {
            // The getter does not check JeSkladovaPolozka. It calls DejSkladovouKartu without the
            // vytvorPokudNeni argument that the stock getters below pass as false.
            get
            {
                if (Doklad?.Rezervace != null && Produkt != null && Sklad != null)
                    return Doklad.Rezervace.DejSkladovouKartu(Produkt, Sklad);
                return null;
            }
        }

        /// <summary>
        /// Available quantity on the line's warehouse card, minus this line's signed quantity.
        /// </summary>
        [AXBindable("K dispozici", "n3"), PersistentAlias("[<SkladovaKarta>][Sklad.Oid = ^.Sklad.Oid and Polozka.Oid = ^.Produkt.Oid].sum(ZustatekMnozstvi-RezervaceMnozstvi)-Strana*Mnozstvi")]
        public double KDispozici
        {
            get
            {
                // Remains 0 unless the product's material group marks it as a stock item and Sklad
                // and Doklad are set. The card is looked up without being created.
                double vysledek = 0;
                if (Produkt != null && Produkt.MS != null && Produkt.MS.SystemovyDruhProduktu == DruhProduktuEnum.SkladováPoložka && Sklad != null && Doklad != null)
                {
                    SkladovaKarta skladovaKarta = Doklad.Rezervace.DejSkladovouKartu(Produkt, Sklad, vytvorPokudNeni: false);
                    if (skladovaKarta != null)
                    {
                        if (IsNew)
                        {
                            // (int)Strana is used as a factor. With a card showing 0 available, a
                            // factor of 1 and a quantity of 5, the result is −5.
                            vysledek = (skladovaKarta.MnozstviKDispozici2 - ((int)Strana * Mnozstvi));
                        }
                        else
                        {
                            vysledek = (skladovaKarta.MnozstviKDispozici2 - ((int)Strana * Mnozstvi));
                        }
                    }
                    // When nothing is left but the card balance plus this quantity is positive, a
                    // reservation on the linked Pozadavek can cover the line. Continuing the
                    // example, a balance of 3 gives 3 + 5 = 8, a reservation of 6 gives Min(8, 6)
                    // = 6.
                    if (vysledek <= 0 && skladovaKarta != null && skladovaKarta.ZustatekMnozstvi + Mnozstvi > 0)
                    {
                        PozadavekNaProdukt pozadavek = Pozadavek;
                        if (pozadavek != null && pozadavek.RezervaceMnozstvi > 0)
                        {
                            vysledek = Math.Min(skladovaKarta.ZustatekMnozstvi + Mnozstvi, pozadavek.RezervaceMnozstvi);
                        }
                    }
                    
                }
                // Rounds to 10 places to strip floating-point noise left by the double
                // subtraction.
                return Math.Round(vysledek, 10);
            }
        }

        [AXBindable("Objednáno", "n3"), PersistentAlias("[<SkladovaKarta>][Polozka.Oid = ^.Produkt.Oid].sum(ObjednaneMnozstvi)")]
        public double? ObjednaneMnozstvi
        {
            get
            {
                // Null without a Produkt. Otherwise it sums ordered quantities over all of the
                // product's cards, in every warehouse, as the alias does by filtering on product
                // only.
                if (Produkt == null) return null;
                return Produkt.SkladoveZustatky.Sum(x => x.ObjednaneMnozstvi);
            }
        }

        [AXBindable("K dispozici na firmě", "n3"), PersistentAlias("Produkt.ZustatekNaSkladech")]
        public double KDispoziciFirma
        {
            // Company-wide balance of the product across warehouses, or 0 without a Produkt.
            get { return Produkt?.ZustatekNaSkladech ?? 0; }
        }

        [AXBindable("Skladem", "n3"), PersistentAlias("[<SkladovaKarta>][Sklad.Oid=^.Sklad.Oid and Polozka.Oid = ^.Produkt.Oid].Sum(ZustatekMnozstvi)")]
        public double? SklademMnozstvi
        {
            // Null when SklKarta is null, so "no card" stays distinct from a balance of 0.
            get { return SklKarta?.ZustatekMnozstvi; }
        }

        [AXBindable("Zůstatek skladu", "n3"), NonPersistent]
        [AXCalculated("Produkt", "Sklad")]
        public double ZustatekSkladu
        {
            get
            {
                // Card balance adjusted by this line. For an issue, the quantity is added back: a
                // balance of 10 and 4 issued give 14. For any other Strana it is subtracted: 10 −
                // 4 = 6.
                double vysledek = 0;
                if (Produkt != null && Produkt.JeSkladovaPolozka && Sklad != null && Doklad != null)
                {
                    SkladovaKarta skladovaKarta = Doklad.Rezervace.DejSkladovouKartu(Produkt, Sklad, vytvorPokudNeni: false);
                    if (skladovaKarta != null)
                    {
                        if (Strana == DruhPrijemVydejEnum.Výdej)
                            vysledek = skladovaKarta.ZustatekMnozstvi + Mnozstvi;
                        else
                            vysledek = skladovaKarta.ZustatekMnozstvi - Mnozstvi;
                    }
                }
                return vysledek;
            }
        }

        [AXBindable("Skladem serie", "n3"), NonPersistent]
        [AXCalculated("Produkt", "Serie", "Sklad")]
        public double ZustatekSkladuSerie
        {
            get
            {
                double vysledek = 0;
                // Same arithmetic on the series-and-location card. It needs a stock product
                // tracked with DalsiCleneni other than Žádné, plus Serie, Sklad and Doklad. Lokace
                // may be null and is passed on as is.
                if (Produkt != null && Produkt.JeSkladovaPolozka && Produkt.DalsiCleneni != DalsiCleneniProduktu.Žádné && Serie != null && Sklad != null && Doklad != null)
                {
                    SkladovaKartaSerieLokace skladovaKarta = Doklad.Rezervace.DejSkladovouKartuSerieLokace(Produkt, Serie, Sklad, Lokace, vytvorPokudNeni: false);
                    if (skladovaKarta != null)
                    {
                        if (Strana == DruhPrijemVydejEnum.Výdej)
                            vysledek = skladovaKarta.ZustatekMnozstvi + Mnozstvi;
                        else
                            vysledek = skladovaKarta.ZustatekMnozstvi - Mnozstvi;
                    }
                }
                return vysledek;
            }
        }

        [AXBindable("K vystavení", "n3"), NonPersistent]
        public double KVystaveni
        {
            get
            {
                // Card balance less the quantity already ordered, for example 10 − 4 = 6. It is 0
                // for non-stock products and when no card exists.
                double vysledek = 0;
                if (Produkt != null && Produkt.JeSkladovaPolozka && Sklad != null && Doklad != null)
                {
                    SkladovaKarta skladovaKarta = Doklad.Rezervace.DejSkladovouKartu(Produkt, Sklad, vytvorPokudNeni: false);
                    if (skladovaKarta != null)
                    {
                        vysledek = skladovaKarta.ZustatekMnozstvi - skladovaKarta.ObjednaneMnozstvi;
                    }
                }
                return vysledek;
            }
        }

        /// <summary>
        /// Held as a double but stored as decimal(18,3), so only three decimal places survive a
        /// save and reload.
        /// </summary>
        [AXBindable("Množství", "n3"), DbType("decimal(18,3)")]     
        public double Mnozstvi
        {
            get { return GetMemberValue<double>("Mnozstvi", ref _Mnozstvi); }
            set { SetMemberValue<double>("Mnozstvi", value, ref _Mnozstvi); }
        }

        private double _NabaleneMnozstvi;
        /// <summary>Množství nabalené (napočítané) při vychystávání v mobilní aplikaci.</summary>
        [AXBindable("Nabalené množství", "n3"), NonPersistent]
        public double NabaleneMnozstvi
        {
            get { return GetMemberValue<double>("NabaleneMnozstvi", ref _NabaleneMnozstvi); }
            set { SetMemberValue<double>("NabaleneMnozstvi", value, ref _NabaleneMnozstvi); }
        }

        /// <summary>
        /// Also stored as decimal(18,3), with the same three-place limit as Mnozstvi.
        /// </summary>
        [AXBindable("Požadováno", "n3"), DbType("decimal(18,3)")]
        public double Pozadovano
        {
            get { return GetMemberValue<double>("Pozadovano", ref _Pozadovano); }
            set { SetMemberValue<double>("Pozadovano", value, ref _Pozadovano); }
        }

        /// <summary>
        /// Nullable, so "not checked" (null) stays distinct from a checked quantity of 0.
        /// </summary>
        [AXBindable("Zkontrolovano")]
        public double? Zkontrolovano
        {
            get { return GetMemberValue<double?>("Zkontrolovano", ref _Zkontrolovano); }
            set { SetMemberValue<double?>("Zkontrolovano", value, ref _Zkontrolovano); }
        }

        /// <summary>
        /// Signed stock turnover, (int)Strana × Mnozstvi, forced to 0 for a NeskladovyPohyb line.
        /// ObratMnozstviPlusMinus below ignores that flag.
        /// </summary>
        [AXBindable("Obrat množství skladové"), PersistentAlias("iif(NeskladovyPohyb,0,Strana*Mnozstvi)")]
        public double ObratMnozstvi
        {
            get { return AXEvaluateAlias<double>(); }
        }

        [AXBindable("Obrat množství"), PersistentAlias("Strana*Mnozstvi")]
        public double ObratMnozstviPlusMinus
        {
            get { return AXEvaluateAlias<double>(); }
        }


        [AXBindable("Ceník")]
        public Cenik Cenik
        {
            get { return GetMemberValue<Cenik>("Cenik", ref _Cenik); }
            set { SetMemberValue<Cenik>("Cenik", value, ref _Cenik); }
        }

        [AXBindable("Pevná sleva")]
        public bool PevnaSleva
        {
            get { return GetMemberValue<bool>("PevnaSleva", ref _PevnaSleva); }
            set { SetMemberValue<bool>("PevnaSleva", value, ref _PevnaSleva); }
        }

        [Torravio.Framework.AXBindable("Objednávka"), NeKopirovat]
        public PozadavekNaProdukt Pozadavek
        {
            get { return GetMemberValue<PozadavekNaProdukt>("Pozadavek", ref _Pozadavek); }
            set { SetMemberValue<PozadavekNaProdukt>("Pozadavek", value, ref _Pozadavek); }
        }

        [AXBindable("Vykrývá doklad"), PersistentAlias("Pozadavek.Doklad")]
        public Doklad PozadavekDoklad
        {
            get
            {
                // Returns null without a Pozadavek before evaluating the alias path
                // Pozadavek.Doklad.
                if (Pozadavek == null)
                    return null;
                return AXEvaluateAlias<Doklad>();
            }
        }

        /// <summary>
        /// True when any SkupinaFakturyVystavene uses this line's Doklad as its Podklad. The value
        /// is per document, so every line of one Doklad gives the same answer.
        /// </summary>
        [AXBindable("Je vyfakturován"), PersistentAlias("[<SkupinaFakturyVystavene>][^.Doklad.Oid = Podklad.Oid].Exists()")]
        public bool JeVyfakturovan
        {
            get { return this.AXEvaluateAlias<bool>(); }
        }

        /// <summary>
        /// Požadavek, u kterého bylo užito tlačítko Vybavit
        /// </summary>
        [AXBindable("Vybavit"), NonPersistent]
        public bool Vybavit
        {
            get { return GetMemberValue<bool>("Vybavit", ref _Vybavit); }
            set { SetMemberValue<bool>("Vybavit", value, ref _Vybavit); }
        }


        /// <summary>
        /// Nový požadavek obsahující zbylou část po Vybavení tohoto požadavku
        /// </summary>
        [AXBindable("Požadavek zbývá"), NonPersistent]
        public PozadavekNaProdukt PozadavekZbyva
        {
            get { return GetMemberValue<PozadavekNaProdukt>("PozadavekZbyva", ref _PozadavekZbyva); }
            set { SetMemberValue<PozadavekNaProdukt>("PozadavekZbyva", value, ref _PozadavekZbyva); }
        }

        [AXBindable("Faktura došlá"), NeKopirovat]
        public FakturaDosla FakturaDosla
        {
            get { return GetMemberValue<FakturaDosla>("FakturaDosla", ref _FakturaDosla); }
            set { SetMemberValue<FakturaDosla>("FakturaDosla", value, ref _FakturaDosla); }
        }

        /// <summary>
        /// Ukazuje, že jde o vyfakturovaný řádek faktury došlé
        /// </summary>
        [AXBindable("FD řádek"), NeKopirovat]
        public RadekFakturyDosle VyfakturovanoRadek
        {
            get { return GetMemberValue<RadekFakturyDosle>("VyfakturovanoRadek", ref _VyfakturovanoRadek); }
            set { SetMemberValue<RadekFakturyDosle>("VyfakturovanoRadek", value, ref _VyfakturovanoRadek); }
        }

        /// <summary>
        /// 0 when no RadekFakturyDosle is linked. Otherwise it is that row's quantity, not this
        /// line's.
        /// </summary>
        [AXBindable("Vyfakturovano množství", "n3"), PersistentAlias("Iif(VyfakturovanoRadek is null, 0, VyfakturovanoRadek.Mnozstvi)")]
        public double VyfakturovanoMnozstvi
        {
            get { return this.AXEvaluateAlias<double>(); }
        }

        /// <summary>
        /// Nový requirement obsahující zbylou část po fakturaci tohoto požadavku
        /// </summary>
        [AXBindable("Vyfakturovat zbývá"), NonPersistent]
        public RadekFakturyDosle VyfakturovatZbyva
        {
            get { return GetMemberValue<RadekFakturyDosle>("VyfakturovatZbyva", ref _VyfakturovatZbyva); }
            set { SetMemberValue<RadekFakturyDosle>("VyfakturovatZbyva", value, ref _VyfakturovatZbyva); }
        }

        [AXBindable("Párovací klíč"), NeKopirovat]
        public string ParovaciKlic
        {
            get { return GetMemberValue<string>("ParovaciKlic", ref _ParovaciKlic); }
            set { SetMemberValue<string>("ParovaciKlic", value, ref _ParovaciKlic); }
        }

        [AXBindable("Poznámka"), DevExpress.Xpo.Size(-1)]
        public string Poznamka
        {
            get { return GetMemberValue<string>("Poznamka", ref _Poznamka); }
            set { SetMemberValue<string>("Poznamka", value, ref _Poznamka); }
        }

        [AXBindable("Předmět plněni DPH")]
        public PredmetPlneniDPH PredmetPlneniDPH
        {
            get { return GetMemberValue<PredmetPlneniDPH>("PredmetPlneniDPH", ref _PredmetPlneniDPH); }
            set { SetMemberValue<PredmetPlneniDPH>("PredmetPlneniDPH", value, ref _PredmetPlneniDPH); }
        }

        [AXBindable("Je skladová položka?"), PersistentAlias("Produkt.JeSkladovaPolozka")]
        public bool JeSkladovaPolozka
        {
            get { return this.AXEvaluateAlias<bool>(); }
        }

        /// <summary>
        /// Excludes the line from ObratMnozstvi. ObratMnozstviPlusMinus still counts it.
        /// </summary>
        [AXBindable("Neskladový pohyb")]
        public bool NeskladovyPohyb
        {
            get { return GetMemberValue<bool>("NeskladovyPohyb", ref _NeskladovyPohyb); }
            set { SetMemberValue<bool>("NeskladovyPohyb", value, ref _NeskladovyPohyb); }
        }

        [AXBindable("Produkt")]
        [Association("Produkt-Pohyby")]
        public Produkt Produkt
        {
            get { return GetMemberValue<Produkt>("Produkt", ref _Produkt); }
            set { SetMemberValue<Produkt>("Produkt", value, ref _Produkt); }
        }


        /// <summary>
        /// Unlike the other members, it uses the name-only GetMemberValue overload with no backing
        /// field, and the setter takes its arguments in the order (value, name).
        /// </summary>
        [AXBindable("Pohyb práce")]
        [Association("Prace-Vykony")]
        public PohybPrace Prace
        {
            get { return GetMemberValue<PohybPrace>("Prace"); }
            set { SetMemberValue<PohybPrace>(value, "Prace"); }
        }

        /// <summary>
        /// V zemi subjektu, se kterým je doklad veden vrátí lokalizovaný název produktu
        /// </summary>
        [AXBindable("Lokalizovaný název produktu"), NonPersistent]
        public string NazevProduktuProZemi
        {
            // Returns the first localisation whose country Oid matches that of
            // Doklad.ProvozovnaAdresa, or null. If both sides lack a country, null equals null, so
            // a localisation without a country matches. Doklad is read without a null check
            // whenever Produkt is set.
            get { return Produkt?.Lokalizace.FirstOrDefault(x => x.Zeme?.Oid == Doklad.ProvozovnaAdresa?.Zeme?.Oid)?.Nazev; }
        }

        /// <summary>
        /// V zemi subjektu, se kterým je doklad veden vrátí lokalizovaný název2 produktu
        /// </summary>
        [AXBindable("Lokalizovaný název2 produktu"), NonPersistent]
        public string Nazev2ProduktuProZemi
        {
            // Same match as NazevProduktuProZemi, returning Nazev1 instead of Nazev.
            get { return Produkt?.Lokalizace.FirstOrDefault(x => x.Zeme?.Oid == Doklad.ProvozovnaAdresa?.Zeme?.Oid)?.Nazev1; }
        }

        [AXBindable("Kód produktu pro subjekt"), NonPersistent]
        public string KodProduktuProSubjekt
        {
            // First product code record whose Subjekt Oid equals that of Doklad.PravniSubjekt. A
            // record without a Subjekt matches a document without a PravniSubjekt. The result is
            // null when nothing matches.
            get { return Produkt?.Kody.FirstOrDefault(x => x.Subjekt?.Oid == Doklad.PravniSubjekt?.Oid)?.Kod; }
        }

        [AXBindable("Název produktu pro subjekt"), NonPersistent]
        public string NazevProduktuProSubjekt
        {
            // Same match as KodProduktuProSubjekt, returning the record's Nazev.
            get { return Produkt?.Kody.FirstOrDefault(x => x.Subjekt?.Oid == Doklad.PravniSubjekt?.Oid)?.Nazev; }
        }

        /// <summary>
        /// Not stored; it only holds a value set by callers and is never computed here.
        /// </summary>
        [AXBindable("Cena produktu pro subjekt"), NonPersistent]
        public decimal? CenaProduktuProSubjekt
        {
            get { return GetMemberValue<decimal?>("CenaProduktuProSubjekt", ref _CenaProduktuProSubjekt); }
            set { SetMemberValue<decimal?>("CenaProduktuProSubjekt", value, ref _CenaProduktuProSubjekt); }
        }

        [AXBindable("Sklad")]
        public Sklad Sklad
        {
            get { return GetMemberValue<Sklad>("Sklad", ref _Sklad); }
            set { SetMemberValue<Sklad>("Sklad", value, ref _Sklad); }
        }

        [AXBindable("Ceny k porovnání"), NonPersistent]
        public string CenyZalozena { get => GetMemberValue<string>(); set => SetMemberValue(value); }

        /// <summary>
        /// The receipts' cost prices for a comparison column: "price (document date)" separated by "; ",
        /// in the order given; null for none.
        /// </summary>
        public static string ZformatujCenuSeznam(IEnumerable<PohybProduktu> pohyby)
        {
            // Each line gives cost "n2" followed by the document text and its short date, in the
            // current culture, for example "12.50 (X1 1.2.…)". A missing Doklad leaves empty gaps
            // inside the brackets.
            var ceny = pohyby?.Select(x => $"{x.CenaNaklad:n2} ({x.Doklad?.ThisString} {x.Doklad?.Datum:d})").ToList();
            // Both a null input and an empty sequence give null, never an empty string. Entries
            // keep the input order.
            return ceny == null || ceny.Count == 0 ? null : string.Join("; ", ceny);
        }

        [AXBindable("Lokace")]
        public UlozneMisto Lokace
        {
            get { return GetMemberValue<UlozneMisto>("Lokace", ref _Lokace); }
            set { SetMemberValue<UlozneMisto>("Lokace", value, ref _Lokace); }
        }

        [Torravio.Framework.AXBindable("Série"), NeKopirovat]
        [Association("Serie-Pohyby")]
        public Serie Serie
        {
            get { return GetMemberValue<Serie>("Serie", ref _Serie); }
            set { SetMemberValue<Serie>("Serie", value, ref _Serie); }
        }

        /// <summary>
        /// Series-and-location card for Produkt, Serie, Sklad and Lokace, stored only in memory.
        /// </summary>
        [AXBindable("Karta série"), NonPersistent]
        public SkladovaKartaSerieLokace SklKartaSerie
        {
            get
            {
                // The lookup runs only while the field is empty and Rezervace, Produkt, Sklad and
                // Serie are all present. After that the cached card stays even if those members
                // change, until the setter replaces or clears it.
                if (_SklKartaSerie == null)
                {
                    if (Doklad?.Rezervace != null && Produkt != null && Sklad != null && Serie != null)
                        _SklKartaSerie = Doklad.Rezervace.DejSkladovouKartuSerieLokace(Produkt, Serie, Sklad, Lokace);
                }
                return GetMemberValue<SkladovaKartaSerieLokace>("SklKartaSerie", ref _SklKartaSerie);
            }
            set { SetMemberValue<SkladovaKartaSerieLokace>("SklKartaSerie", value, ref _SklKartaSerie); }
        }

        [AXBindable("Konfigurace"), PevnaVazba]
        [NeKopirovat]
        public Konfigurace Konfigurace
        {
            get { return GetMemberValue<Konfigurace>("Konfigurace", ref _Konfigurace); }
            set { SetMemberValue<Konfigurace>("Konfigurace", value, ref _Konfigurace); }
        }

        [AXBindable("Konfigurovat"), AXImage("Wizard")]
        public string Konfigurovat
        {
            get
            {
                if (Konfigurace!=null)
                {
                    // Text shown by the AXImage "Wizard" column when a Konfigurace is attached;
                    // null hides it.
                    return "konfigurovat";
                }
                return null;
            }
        }

        [AXBindable("Skupina DPH", ShortDisplayName = "DPH")]
        public SkupinaDPH SkupinaDPH
        {
            get { return GetMemberValue<SkupinaDPH>("SkupinaDPH", ref _SkupinaDPH); }
            set { SetMemberValue<SkupinaDPH>("SkupinaDPH", value, ref _SkupinaDPH); }
        }

        [AXBindable("Spotřební daň", "n2")]
        public decimal SpotrebniDan
        {
            get { return GetMemberValue<decimal>("SpotrebniDan", ref _SpotrebniDan); }
            set { SetMemberValue<decimal>("SpotrebniDan", value, ref _SpotrebniDan); }
        }

        /// <summary>
        /// Highest heat value among the product's records whose period, ObdobiOd through ObdobiDo,
        /// contains the document date.
        /// </summary>
        [AXBindable("Spalné teplo produkt", "n3"), PersistentAlias("Iif(Produkt is null,0,[<SpalneTeploProduktu>][Produkt.Oid = ^.Produkt.Oid and ObdobiOd<=^.Doklad.Datum and ^.Doklad.Datum<=ObdobiDo].Max(SpalneTeplo))")]
        public double SpalneTeploProdukt
        {
            get
            {
                // 0 without a Doklad or Produkt. Otherwise the cached alias result is returned.
                if (Doklad != null && Produkt != null)
                {
                    return this.AXEvaluateAliasCached<double>();
                }
                return 0;
            }

        }

        /// <summary>
        /// Heat for the whole line: value × weight in kg / 1000 × quantity. For example, 20 × 25 /
        /// 1000 × 40 = 20.
        /// </summary>
        [AXBindable("Spalné teplo radek", "n3"), PersistentAlias("Iif(Produkt is null,0,SpalneTeploProdukt*Produkt.VahaKg/1000*Mnozstvi)")]
        public double SpalneTeploRadek
        {
            get
            {
                // Also 0 without a Doklad or Produkt, the same guard as SpalneTeploProdukt.
                if (Doklad != null && Produkt != null)
                {
                    return this.AXEvaluateAlias<double>();
                }
                return 0;
            }

        }
        /// <summary>
        /// Percentage discount held as a float and stored as decimal(5,2), so two decimals are
        /// kept. CenaVynosPoSleve applies it before Sleva2.
        /// </summary>
        [AXBindable("Sleva", Mask = "#0.0"), DbType("decimal(5,2)")]
        public float Sleva
        {
            get { return GetMemberValue<float>("Sleva", ref _Sleva); }
            set { SetMemberValue<float>("Sleva", value, ref _Sleva); }
        }

        [DbType("decimal(5,2)"), AXBindable("Sleva2", Mask = "P2")]
        public float Sleva2
        {
            get { return GetMemberValue<float>("Sleva2", ref _Sleva2); }
            set { SetMemberValue<float>("Sleva2", value, ref _Sleva2); }
        }

        /// <summary>
        /// Its underlying integer value is multiplied by Mnozstvi in ObratMnozstvi, KDispozici and
        /// ZnamenkoPrijemVydej.
        /// </summary>
        [AXBindable("Strana")]
        public DruhPrijemVydejEnum Strana
        {
            get { return GetMemberValue<DruhPrijemVydejEnum>("Strana", ref _Strana); }
            set { SetMemberValue<DruhPrijemVydejEnum>("Strana", value, ref _Strana); }
        }

        /// <summary>
        /// The direction factor times the sign of the quantity. A negative quantity flips the sign,
        /// and a zero quantity gives 0.
        /// </summary>
        [AXBindable("Směr"), PersistentAlias("Strana*Sign(Mnozstvi)")]
        public int ZnamenkoPrijemVydej
        {
            get { return AXEvaluateAlias<int>(); }
        }

        [AXBindable("Středisko")]
        public Stredisko Stredisko
        {
            get { return GetMemberValue<Stredisko>("Stredisko", ref _Stredisko); }
            set { SetMemberValue<Stredisko>("Stredisko", value, ref _Stredisko); }
        }

        [AXBindable("Stroj")]
        [Association("Stroj-PohybProduktu")]
        public Stroj Stroj
        {
            get { return GetMemberValue<Stroj>("Stroj", ref _Stroj); }
            set { SetMemberValue<Stroj>("Stroj", value, ref _Stroj); }
        }

        [AXBindable("Subjekt")]
        public Subjekt Subjekt
        {
            get { return GetMemberValue<Subjekt>("Subjekt", ref _Subjekt); }
            set { SetMemberValue<Subjekt>("Subjekt", value, ref _Subjekt); }
        }

        [AXBindable("Název"), DevExpress.Xpo.Size(1024)]
        public string Text1
        {
            get { return GetMemberValue<string>("Text1", ref _Text1); }
            set { SetMemberValue<string>("Text1", value, ref _Text1); }
        }

        [AXBindable("Název (2)"), DevExpress.Xpo.Size(1024)]
        public string Text2
        {
            get { return GetMemberValue<string>("Text2", ref _Text2); }
            set { SetMemberValue<string>("Text2", value, ref _Text2); }
        }

        [AXBindable("Zakázka")]
        [Association("Zakazka-PohybProduktu")]
        public Zakazka Zakazka
        {
            get { return GetMemberValue<Zakazka>("Zakazka", ref _Zakazka); }
            set { SetMemberValue<Zakazka>("Zakazka", value, ref _Zakazka); }
        }

        /// <summary>
        /// pro systemový produkt  v činnosti vrací servisní činnosti k účtování (pokud se činnost účtuje na zakázce
        /// </summary>
        public List<PraceNeboProdukt> ServisKFakturaci
        {
            // Returns the service billing list only when Produkt has a UcetTrzby and Zakazka is a
            // ServisniZakazka. Every other case gives null, not an empty list.
            get
            {
                if (Produkt?.UcetTrzby != null)
                {
                    ServisniZakazka sz = Zakazka as ServisniZakazka;
                    if (sz!=null)
                    {
                        return sz.dejVyuctovani(Produkt.UcetTrzby);
                    }
                }
                return null;
            }
        }

        [AXBindable("Zaruka")]
        public ZarukaProduktu Zaruka
        {
            get { return GetMemberValue<ZarukaProduktu>("Zaruka", ref _Zaruka); }
            set { SetMemberValue<ZarukaProduktu>("Zaruka", value, ref _Zaruka); }
        }

        /// <summary>
        /// This getter and the ones after it return null for a missing reference. Their aliases
        /// follow the same path inside database queries.
        /// </summary>
        [AXBindable("Zakázka název"), PersistentAlias("Zakazka.Nazev")]
        public string ZakazkaNazev
        {
            get { return Zakazka?.Nazev; }
        }

        [AXBindable("Stroj název"), PersistentAlias("Stroj.Nazev")]
        public string StrojNazev
        {
            get { return Stroj?.Nazev; }
        }

        [AXBindable("Činnost název"), PersistentAlias("Cinnost.Nazev")]
        public string CinnostNazev
        {
            get { return Cinnost?.Nazev; }
        }

        [AXBindable("Středisko název"), PersistentAlias("Stredisko.Nazev")]
        public string StrediskoNazev
        {
            get { return Stredisko?.Nazev; }
        }

        [AXBindable("Subjekt název"), PersistentAlias("Subjekt.ThisString")]
        public string SubjektNazev
        {
            get { return Subjekt?.ThisString; }
        }

        #region NonPersistent clenove pro zobrazeni v houeby editacich

        /// <summary>
        /// These "Na…" members hold target values for the line. NaSklad, NaLokaci and NaSerii carry
        /// no NonPersistent attribute, while NaProdukt and NaMnozstvi do.
        /// </summary>
        [AXBindable("Na sklad")]
        public Sklad NaSklad
        {
            get
            {
                return GetMemberValue<Sklad>("NaSklad", ref _NaSklad);
            }
            set { SetMemberValue<Sklad>("NaSklad", value, ref _NaSklad); }
        }

        [AXBindable("Na lokaci")]
        public UlozneMisto NaLokaci
        {
            get { return GetMemberValue<UlozneMisto>("NaLokaci", ref _NaLokaci); }
            set { SetMemberValue<UlozneMisto>("NaLokaci", value, ref _NaLokaci); }
        }

        [AXBindable("Na seríi")]
        public Serie NaSerii
        {
            get { return GetMemberValue<Serie>("NaSerii", ref _NaSerii); }
            set { SetMemberValue<Serie>("NaSerii", value, ref _NaSerii); }
        }


        [AXBindable("Na produkt"), NonPersistent]
        public Produkt NaProdukt
        {
            get { return GetMemberValue<Produkt>("NaProdukt", ref _NaProdukt); }
            set { SetMemberValue<Produkt>("NaProdukt", value, ref _NaProdukt); }
        }

        [AXBindable("Na množství", "n3"), NonPersistent]
        public double NaMnozstvi
        {
            get { return GetMemberValue<double>("NaMnozstvi", ref _NaMnozstvi); }
            set { SetMemberValue<double>("NaMnozstvi", value, ref _NaMnozstvi); }
        }
        #endregion

        [AXBindable("CenaKAktualizaci"), NonPersistent]
        [AXCalculated("Produkt")]
        public CenaProduktu CenaKAktualizaci
        {
            get
            {
                // Works only on a Prijemka that names CenikKAktualizaci and has a Produkt. In any
                // other case the cached price is cleared.
                if(Doklad is Prijemka&&((Prijemka)Doklad).CenikKAktualizaci!=null&&Produkt!=null)
                {
                    // A cached price is looked up again when the field is empty or belongs to a
                    // different Produkt. A value assigned through the setter survives only while
                    // it matches the current product.
                    if (_CenaKAktualizaci == null || _CenaKAktualizaci.Produkt.Oid!=this.Produkt.Oid)
                    {
                        // Objects already loaded in DatovyProstor are searched first, so an
                        // unsaved CenaProduktu created by an earlier read is found again. Only
                        // after that is the database queried.
                        _CenaKAktualizaci = DatovyProstor?.GetLoadedObjects<CenaProduktu>()?.FirstOrDefault(x => x.CenikNaObdobi == ((Prijemka)Doklad).CenikKAktualizaci && x.Produkt.Oid == Produkt.Oid);
                        if (_CenaKAktualizaci == null)
                        {
                            _CenaKAktualizaci = Doklad.Query<CenaProduktu>().FirstOrDefault(x => x.CenikNaObdobi == ((Prijemka)Doklad).CenikKAktualizaci && x.Produkt.Oid == Produkt.Oid);
                        }
                    }

                    if (_CenaKAktualizaci == null)
                    {
                        // When nothing exists yet, validation logic for CenaProduktu is registered
                        // and a new price is created in Doklad.Session for this product and price
                        // list. Reading this property can therefore add an object to the session.
                        Doklad.DatovyProstor?.PridejValidacniLogiku(typeof(CenaProduktu));
                        _CenaKAktualizaci = new CenaProduktu(Doklad.Session) { Produkt = Produkt, CenikNaObdobi = ((Prijemka)Doklad).CenikKAktualizaci};
                    }
                }
                else
                {
                    _CenaKAktualizaci = null;
                }
                return _CenaKAktualizaci;
            }

            set
            {
                SetMemberValue<CenaProduktu>("CenaKAktualizaci", value, ref _CenaKAktualizaci);
            }
        }

       
        [AXBindable("Nová prodejní cena"), NonPersistent]
        public decimal NovaProdejniCena
        {
            get { return GetMemberValue<decimal>("NovaProdejniCena", ref _NovaProdejniCena); }
            // SetMemberValue returns true only on a real change. Outside
            // NastavNovouCenuPodleMarze, that change raises OnChanged for NovaProdejniMarze so
            // bound views recompute the margin.
            set { if (SetMemberValue<decimal>("NovaProdejniCena", value, ref _NovaProdejniCena))
                {
                    if (!nastavujiNovouMarzi)
                        OnChanged(nameof(NovaProdejniMarze), NovaProdejniMarze, NovaProdejniMarze);
                } }
        }

        [AXBindable("Stará přirážka"), NonPersistent]
        [AXCalculated("Produkt", "CenaNaklad")]
        public decimal StaraProdejniMarze
        {
            get
            {
                decimal result = 0;
                // Current markup of the price-list net price over cost: 100 × 125 / 100 − 100 =
                // 25.00. The result is 0 with a zero cost or no CenaKAktualizaci. Reading this can
                // create CenaKAktualizaci.
                if (CenaNaklad != 0 && CenaKAktualizaci != null)
                    result = Torravio.Framework.AXMath.Round(100 * CenaKAktualizaci.CenaBezDph / CenaNaklad - 100, 2);
                return result;
            }
        }

        [AXBindable("Skladová cena s DPH"), NonPersistent]
        [AXCalculated("Produkt", "CenaNaklad")]
        public decimal CenaNakladSDPH
        {
            get
            {
                decimal result = 0;
                // Cost plus the product's VAT rate, for example 100 × (100 + 21) / 100 = 121.00.
                // It is 0 with a zero cost or no Produkt.
                if (CenaNaklad != 0 && Produkt != null)
                    result = Torravio.Framework.AXMath.Round(CenaNaklad * (100 + Convert.ToDecimal(Produkt.SazbaDPH)) / 100, 2);
                return result;
            }
        }

        [AXBindable("Nová přirážka"), NonPersistent]
        public decimal NovaProdejniMarze
        {
            get
            {
                decimal result = 0;
                // 0 unless a price list exists, the cost is non-zero and the new price is
                // positive. Without VAT, 100 × 100 / 80 − 100 = 25.00. With a VAT-inclusive list,
                // VAT is first removed from the new price, which is rounded to 3 places, before
                // the same formula is applied.
                if (CenaKAktualizaci?.CenikNaObdobi?.Cenik != null && CenaNaklad != 0 && NovaProdejniCena > 0)
                {
                    if (CenaKAktualizaci.CenikNaObdobi.Cenik.CenySDani)
                        result = Torravio.Framework.AXMath.Round(100 * Torravio.Framework.AXMath.Round((NovaProdejniCena / Convert.ToDecimal((100 + Produkt.SazbaDPH) / 100)), 3) / CenaNaklad - 100, 2);
                    else
                        result = Torravio.Framework.AXMath.Round(100 * NovaProdejniCena / CenaNaklad - 100, 2);
                }
                return result;
            }
            set
            {
                // The rounding precision comes from the receipt's SablonaPrijemka and defaults to
                // 0 places with any other template. Doklad must be set.
                int zaokrouhlitCenuDoDesetinnych = 0;
                SablonaPrijemka sablona = Doklad.Sablona as SablonaPrijemka;
                if(sablona != null)
                {
                    zaokrouhlitCenuDoDesetinnych = sablona.ZaokrouhlitProdejniCenikDesMist;
                }

                NastavNovouCenuPodleMarze(value, zaokrouhlitCenuDoDesetinnych);

            }
        }

        /// <summary>
        /// Turns a markup into a new selling price. A cost of 80 and a markup of 25 give 100. With
        /// a VAT-inclusive list at 21 this becomes 121. A markup of 0 or less, or a nested call,
        /// leaves the price unchanged.
        /// </summary>
        internal void NastavNovouCenuPodleMarze(decimal novaMarze, int pocetDesMist = 0)
        {
            if (novaMarze > 0 && !nastavujiNovouMarzi)
            {
                nastavujiNovouMarzi = true;
                decimal cislo = CenaNaklad * (novaMarze + 100) / 100;
                // When CenaKAktualizaci or its CenikNaObdobi.Cenik is null, no VAT is added.
                if (CenaKAktualizaci?.CenikNaObdobi?.Cenik?.CenySDani == true)
                    cislo += (Convert.ToDecimal(Produkt.SazbaDPH) / 100 * cislo);
                NovaProdejniCena = Math.Ceiling(cislo);
                // The final rounding uses pocetDesMist. For example, a cost of 33.33 with a markup
                // of 10 gives 36.663, stored as 36.66 at 2 places.
                NovaProdejniCena = Torravio.Framework.AXMath.Round(cislo, pocetDesMist);
                nastavujiNovouMarzi = false;
            }
        }


        public void PrepoctiSPotrebniDan()
        {
            // Reset first, so a line that no longer qualifies ends with zero duty instead of a
            // stale amount.
            SpotrebniDan = 0;
            if (Produkt != null && Produkt.DruhSpotrebniDane != SpotrebniDanEnum.Žádná)
            {
                if (Produkt.DruhSpotrebniDane == SpotrebniDanEnum.Daň_z_pevných_paliv)
                {
                    if (DP?.JeOdvodSpotrebniDane == true)
                    {
                        // Solid-fuel duty is charged only when DP marks it as due. Quantity × heat
                        // value at the document date × kg / 1000 is rounded to 4 places,
                        // multiplied by the configured rate and rounded to 2 places. For example,
                        // 10 × 20 × 25 / 1000 = 5.0000, and at a rate of 30 the duty is 150.00.
                        // Doklad must be set.
                        SpotrebniDan = Torravio.Framework.AXMath.Round((Torravio.Framework.AXMath.Round((Convert.ToDecimal(Mnozstvi * Produkt.DejSpalneTeplo(Doklad.Datum) * Produkt.VahaKg / 1000)), 4) * SupervisorKlasikCore.Nastaveni.SazbaDaneZPevnychPaliv), 2);
                    }
                }
                if (Produkt.DruhSpotrebniDane == SpotrebniDanEnum.Spotřební_daň_alkohol)
                {
                    // Alcohol duty also requires the warehouse to be a tax warehouse. For example,
                    // 2 × 0.4 ethanol × 300 = 240.00.
                    if (DP?.JeOdvodSpotrebniDane == true && Sklad?.JeDanovySklad == true)
                    {
                        SpotrebniDan = Torravio.Framework.AXMath.Round(Convert.ToDecimal(Mnozstvi) * Produkt.CistyEtanol * SupervisorKlasikCore.Nastaveni.SazbaSpotrebniDaneLih, 2);
                    }

                }
            }
        }


        [AXBindable("RadekSady")]
        [NeKopirovat]
        public PohybProduktu RadekSady
        {
            // Kit grouping: a header line points to itself, its component lines point to the
            // header, and ordinary lines keep null. JeSada, JeRozpisSady and
            // CastkaZohlednujiciSady all read this link.
            get { return GetMemberValue<PohybProduktu>("RadekSady", ref _RadekSady); }
            set { SetMemberValue<PohybProduktu>("RadekSady", value, ref _RadekSady); }
        }

        [AXBindable("Rozpis sady?"), PersistentAlias("RadekSady is not null and not RadekSady.Oid=Oid")]
        public bool JeRozpisSady
        {
            // In memory, references are compared; the aliases compare Oid for the same test inside
            // queries.
            get { return RadekSady != null && RadekSady != this; }
        }

        [AXBindable("Sada?"), PersistentAlias("RadekSady is not null and RadekSady.Oid=Oid")]
        public bool JeSada
        {
            get { return RadekSady != null && RadekSady == this; }
        }

        [AXBindable("MnozstviDodanoJineSarze"), NonPersistent]
        public double MnozstviDodanoJineSarze
        {
            get { return GetMemberValue<double>("MnozstviDodanoJineSarze", ref _MnozstviDodanoJineSarze); }
            set { SetMemberValue<double>("MnozstviDodanoJineSarze", value, ref _MnozstviDodanoJineSarze); }
        }

        [AXBindable("Pořadí přep.cen")]
        public int PoradiPrepocetCen
        {
            get { return GetMemberValue<int>("PoradiPrepocetCen", ref _PoradiPrepocetCen); }
            set { SetMemberValue<int>("PoradiPrepocetCen", value, ref _PoradiPrepocetCen); }
        }

        [AXBindable("DL"), PersistentAlias("[<DodaciList>][Oid=^.Doklad.Oid].Single()")]
        public DodaciList DL
        {
            // The Doklad itself when it exists as a DodaciList, found by matching Oid.
            get { return this.AXEvaluateAlias<DodaciList>(); }
        }

        [AXBindable("Vyúčtování"), Association("PohybProduktu-RadekVyuctovani"), PevnaVazba]
        public XPCollection<VyuctovaniRadkuZapujcky> RadkyVyuctovani
        {
            get
            {
                return GetCollection<VyuctovaniRadkuZapujcky>("RadkyVyuctovani");
            }
        }

        /// <summary>
        /// Picks a VAT group from the given collection for this line's product and the document's
        /// place of supply. It returns null without a Produkt or when nothing matches. Doklad must
        /// be set.
        /// </summary>
        public SkupinaDPH NabidniSkupinuDPH(XPCollection<SkupinaDPH> skupinyDPH)
        {
            SkupinaDPH skupinaDphVRadku = null;
            DateTime datumSazby = Doklad.Datum;
            // DateTime's default value has year 1, so an unset document date falls below this
            // check and today's date is used, which keeps the validity filter below meaningful.
            if (datumSazby.Year < 2000) datumSazby = DateTime.Today;
            if (Produkt != null)
            {
                if (Doklad.MistoPlneni == MistoPlneniDPHEnum.Tuzemsko || Doklad.MistoPlneni == MistoPlneniDPHEnum.Neurceno)
                {
                    DruhSazbyDPHEnum druhPoKorekci = Produkt.DruhSazbyDPH;
                    if(datumSazby.Year >= 2024 && druhPoKorekci == DruhSazbyDPHEnum.Druhá_snížená_Sazba)
                    {
                        // od 1.1.2024 je druhá snížená nepoužitelná
                        druhPoKorekci = DruhSazbyDPHEnum.Snížená_sazba; 
                    }

                    // Keeps only domestic or undetermined groups that are valid on the date,
                    // offered for sale, of the corrected rate kind and without reverse charge.
                    // Among several matches, the one with the latest PlatnaOd wins.
                    skupinaDphVRadku = skupinyDPH.Where(x => x.PlatnaOd <= datumSazby && x.PlatnaDo >= datumSazby && x.NabizetProProdej && x.DruhSazby == druhPoKorekci && x.JePrenesenaDanovaPovinnost == false && (x.MistoPlneni == MistoPlneniDPHEnum.Tuzemsko || x.MistoPlneni == MistoPlneniDPHEnum.Neurceno)).OrderByDescending(x => x.PlatnaOd).FirstOrDefault();
                }
                else if (Doklad.MistoPlneni == MistoPlneniDPHEnum.Registrace_v_EU)
                {
                    // Without a registration country no group is chosen, and the result stays
                    // null.
                    if (Doklad.RegistracekDPH?.Zeme != null)
                    {
                        DruhSazbyDPHEnum druh = Produkt.dejDruhSazbyZeme(Doklad.RegistracekDPH.Zeme);
                        // The rate kind comes from the product for that country. There is no date
                        // filter here, so the first match in collection order is taken.
                        skupinaDphVRadku = skupinyDPH.Where(x => x.NabizetProProdej &&
                        x.DruhSazby == druh &&
                        x.JePrenesenaDanovaPovinnost == false &&
                        x.MistoPlneni == MistoPlneniDPHEnum.Registrace_v_EU &&
                        x.Zeme.Oid == Doklad.RegistracekDPH.Zeme.Oid).FirstOrDefault();
                    }
                }
                else
                {
                    // For every other place of supply, an exempt group is chosen by text in its
                    // Zkratka, "zboží" by default.
                    string textVeZkratce = "zboží";
                    if (Produkt.DPHuDodaniMimoCR == DPHuDodaniMimoCR.Služba)
                    {
                        textVeZkratce = "služba";
                    }
                    else
                    {
                        // Under Dle_Materiálové_skupiny the product's material group decides, and
                        // a service group switches the text to "služba".
                        if (Produkt.DPHuDodaniMimoCR == DPHuDodaniMimoCR.Dle_Materiálové_skupiny)
                        {
                            if (Produkt.MS?.SystemovyDruhProduktu == DruhProduktuEnum.Služba) textVeZkratce = "služba";
                        }
                    }
                    // string.Contains is case-sensitive, so the group's Zkratka must contain the
                    // word exactly as written, and its MistoPlneni must equal the document's.
                    skupinaDphVRadku = skupinyDPH.Where(x => x.NabizetProProdej && x.DruhSazby == DruhSazbyDPHEnum.Osvobozeno && x.MistoPlneni == Doklad.MistoPlneni && x.Zkratka.Contains(textVeZkratce)).FirstOrDefault();
                }
            }
            return skupinaDphVRadku;
        }



    }
}
