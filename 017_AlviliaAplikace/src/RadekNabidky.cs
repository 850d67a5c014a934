/*
 * Persistent XPO data object for one row of a Nabidka, holding the product, quantity Mnozstvi,
 * unit price Cena, discounts Sleva and Sleva2, the stored total Castka and the SkupinaDPH, with
 * links to Nabidka, Produkt, Konfigurace and ObjednanoRadek. Every stored property goes through
 * GetMemberValue and SetMemberValue. The derived amounts are PersistentAlias expressions that
 * their getters pass to AXEvaluateAlias by property name, so they combine the stored values with
 * the related Nabidka, SkupinaDPH and Produkt. The aliases build on each other: Castka feeds
 * CastkaBezDph and CastkaSDph, those feed the Kc variants, CastkaBezDphKc feeds MarzeCastka, and
 * MarzeCastka feeds both percentages. A change to Castka, SkupinaDPH, or the offer's JsouCenySDPH
 * or KurzMeny therefore shifts every amount further down that chain.
 */
using System;
using DevExpress.Xpo;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [DataInfo("Řádek nabídky")]
    public class RadekNabidky : DatovyObjekt
    {
        private Nabidka _Nabidka;
        private Konfigurace _Konfigurace;
        private PozadavekNaProdukt _ObjednanoRadek;
        private decimal _Castka;
        private decimal _Cena;
        private int _CisloRadku;
        /// <summary>
        /// _Do is the backing field of DatumDo.
        /// </summary>
        private DateTime? _Do;
        private Jednotka _Jednotka;
        private double _Mnozstvi;
        private bool _PevnaSleva;
        private string _Poznamka;
        private Produkt _Produkt;
        private SkupinaDPH _SkupinaDPH;
        private float _Sleva;
        private float _Sleva2;
        private string _Text1;
        private string _Text2;
        private bool _Stornovano;
        private Serie _Serie;
        private PredmetPlneniDPH _PredmetPlneniDPH;

        public RadekNabidky(Session session) : base(session)
        {
        }


        /// <summary>
        /// The short text is the row number, a dot and the Nabidka's string form, for example "3. "
        /// followed by the offer.
        /// </summary>
        public override string DejKratkyPopis()
        {
            return $"{ CisloRadku}. {Nabidka}";
        }

        /// <summary>
        /// Member names are returned in a fixed order, Produkt first and PredmetPlneniDPH last;
        /// Serie, ObjednanoRadek and Stornovano, which carry NeKopirovat, are not in the list.
        /// </summary>
        public override string[] DejPoradiKopirovanychClenu()
        {
            return new string[] { "Produkt", "SkupinaDPH", "Mnozstvi", "Cena", "Sleva", "Sleva2", "Castka", "PredmetPlneniDPH" };
        }



        /// <summary>
        /// Castka is taken as already net unless the offer states prices with DPH. When
        /// JsouCenySDPH is true and a SkupinaDPH is set, Castka is divided by (100 + Sazba)/100 and
        /// rounded to 2 places. A missing SkupinaDPH or Nabidka returns Castka unchanged.
        /// </summary>
        [AXCalculated(nameof(Castka), nameof(SkupinaDPH))]
        [PersistentAlias("Iif(SkupinaDPH is null or Nabidka is null or not Nabidka.JsouCenySDPH,Castka,Round(Castka/ToDecimal((100+SkupinaDPH.Sazba)/100),2))")]
        [AXBindable("Částka bez DPH", "n2")]
        public decimal CastkaBezDph
        {
            get { return AXEvaluateAlias<decimal>(nameof(CastkaBezDph)); }
        }

        /// <summary>
        /// Multiplies CastkaBezDph by the offer's KurzMeny and rounds to 2 places. With no Nabidka,
        /// or a KurzMeny of 0, the amount is returned unconverted: 100 at KurzMeny 25 gives
        /// 2500.00, while at KurzMeny 0 it stays 100.
        /// </summary>
        [PersistentAlias("Iif(Nabidka is null or Nabidka.KurzMeny=0,CastkaBezDph,Round(CastkaBezDph*ToDecimal(Nabidka.KurzMeny),2))")]
        [AXCalculated(nameof(Castka), nameof(SkupinaDPH))]
        [AXBindable("Částka Kč bez DPH", "n2")]
        public decimal CastkaBezDphKc
        {
            get { return AXEvaluateAlias<decimal>(nameof(CastkaBezDphKc)); }
        }

        /// <summary>
        /// This mirrors CastkaBezDph. When prices are without DPH (JsouCenySDPH false), Castka is
        /// multiplied by (100 + Sazba)/100. With DPH-inclusive prices, or with no SkupinaDPH or
        /// Nabidka, Castka is returned as is.
        /// </summary>
        [AXCalculated(nameof(Castka), nameof(SkupinaDPH))]
        [PersistentAlias("Iif(SkupinaDPH is null or Nabidka is null or Nabidka.JsouCenySDPH,Castka,Round(Castka*ToDecimal((100+SkupinaDPH.Sazba)/100),2))")]
        [AXBindable("Castka s DPH", "n2")]
        public decimal CastkaSDph
        {
            get { return AXEvaluateAlias<decimal>(nameof(CastkaSDph)); }
        }

        /// <summary>
        /// Applies the same KurzMeny conversion as CastkaBezDphKc, here to CastkaSDph.
        /// </summary>
        [PersistentAlias("Iif(Nabidka is null or Nabidka.KurzMeny=0,CastkaSDph,Round(CastkaSDph*ToDecimal(Nabidka.KurzMeny),2))")]
        [AXCalculated(nameof(Castka), nameof(SkupinaDPH))]
        [AXBindable("Částka Kč s DPH", "n2")]
        public decimal CastkaSDphKc
        {
            get { return AXEvaluateAlias<decimal>(nameof(CastkaSDphKc)); }
        }

        /// <summary>
        /// This is the stored row total, and nothing in this class derives it. RadekNabidkyValidace
        /// recomputes it when Mnozstvi, Cena, Sleva or Sleva2 change, and all the Castka* aliases
        /// and the margin figures start from it.
        /// </summary>
        [AXBindable("Částka", "n2")]
        public decimal Castka
        {
            get { return GetMemberValue(nameof(Castka), ref _Castka); }
            set { SetMemberValue(nameof(Castka), value, ref _Castka); }
        }

        /// <summary>
        /// Uses the same conversion as CastkaBezDph, but on the unit price Cena and rounded to 3
        /// places, matching the n3 mask.
        /// </summary>
        [PersistentAlias("Iif(SkupinaDPH is null or Nabidka is null or not Nabidka.JsouCenySDPH,Cena,Round(Cena/ToDecimal((100+SkupinaDPH.Sazba)/100),3))")]
        [AXCalculated(nameof(Cena), nameof(SkupinaDPH))]
        [AXBindable("Cena bez DPH", "n3")]
        public decimal CenaBezDph
        {
            get { return AXEvaluateAlias<decimal>(nameof(CenaBezDph)); }
        }

        [AXCalculated(nameof(Cena), nameof(SkupinaDPH))]
        [PersistentAlias("Iif(SkupinaDPH is null or Nabidka is null or Nabidka.JsouCenySDPH,Cena,Round(Cena*ToDecimal((100+SkupinaDPH.Sazba)/100),3))")]
        [AXBindable("Cena s DPH", "n3")]
        public decimal CenaSDph
        {
            get { return AXEvaluateAlias<decimal>(nameof(CenaSDph)); }
        }

        [AXBindable("Cena", "n3")]
        public decimal Cena
        {
            get { return GetMemberValue(nameof(Cena), ref _Cena); }
            set { SetMemberValue(nameof(Cena), value, ref _Cena); }
        }


        /// <summary>
        /// Cena × Mnozstvi rounded to 2 places, with neither Sleva nor Sleva2 applied: Cena 12.50
        /// and Mnozstvi 3 give 37.50.
        /// </summary>
        [PersistentAlias("Round(Cena*ToDecimal(Mnozstvi),2)")]
        [AXCalculated(nameof(Cena), nameof(Mnozstvi))]
        [AXBindable("Částka před slevou", "n2")]
        public decimal CastkaPredSlevou
        {
            get { return AXEvaluateAlias<decimal>(nameof(CastkaPredSlevou)); }
        }

        /// <summary>
        /// This is the product's PosledniNakupCena, or 0 when there is no Produkt. A value of 0
        /// makes PrirazkaProcenta 0 and MarzeCastka equal to CastkaBezDphKc.
        /// </summary>
        [PersistentAlias("iif(Produkt is null,0,Produkt.PosledniNakupCena)")]
        [AXCalculated(nameof(Produkt))]
        [AXBindable("Nákupní cena", "n2")]
        public decimal Produkt_PNC
        {
            get { return AXEvaluateAlias<decimal>(nameof(Produkt_PNC)); }
        }


        /// <summary>
        /// The converted net amount minus purchase cost: CastkaBezDphKc 150, Mnozstvi 2 and
        /// Produkt_PNC 50 give 150 − 100 = 50.
        /// </summary>
        [PersistentAlias("CastkaBezDphKc - ToDecimal(Mnozstvi)*Produkt_PNC")]
        [AXBindable("Marže částka", Mask = "n2")]
        [AXCalculated(nameof(Castka), nameof(SkupinaDPH), nameof(Mnozstvi), nameof(Produkt))]
        public decimal MarzeCastka
        {
            get { return AXEvaluateAlias<decimal>(nameof(MarzeCastka)); }
        }

        /// <summary>
        /// Margin measured against cost, and 0 when the cost is 0; with the numbers above, 50 / 100
        /// × 100 = 50.00.
        /// </summary>
        [PersistentAlias("iif(ToDecimal(Mnozstvi)*Produkt_PNC=0, 0, Round(MarzeCastka/(ToDecimal(Mnozstvi)*Produkt_PNC) * 100,2))")]
        [AXBindable("Přirážka %", Mask = "n2")]
        [AXCalculated(nameof(Castka), nameof(SkupinaDPH), nameof(Mnozstvi), nameof(Produkt))]
        public double PrirazkaProcenta
        {
            get { return AXEvaluateAlias<double>(nameof(PrirazkaProcenta)); }
        }

        /// <summary>
        /// Margin measured against the net amount, and 0 when CastkaBezDphKc is 0; continuing the
        /// example, 50 / 150 × 100 = 33.33.
        /// </summary>
        [PersistentAlias("iif(CastkaBezDphKc=0, 0, Round(MarzeCastka/CastkaBezDphKc * 100,2))")]
        [AXBindable("Marže procenta", ShortDisplayName = "Marže", Mask = "n2")]
        [AXCalculated(nameof(Castka), nameof(SkupinaDPH), nameof(Mnozstvi), nameof(Produkt))]
        public double MarzeProcenta
        {
            get { return AXEvaluateAlias<double>(nameof(MarzeProcenta)); }
        }

        [AXBindable("Série")]
        [NeKopirovat]
        public Serie Serie
        {
            get { return GetMemberValue(nameof(Serie), ref _Serie); }
            set { SetMemberValue(nameof(Serie), value, ref _Serie); }
        }


        /// <summary>
        /// When a new row joins a Nabidka, RadekNabidkyValidace sets this to one more than the
        /// highest number already in that offer.
        /// </summary>
        [AXBindable("Číslo řádku", ShortDisplayName = "ř.")]
        [Poradi("Nabidka")]
        public int CisloRadku
        {
            get { return GetMemberValue(nameof(CisloRadku), ref _CisloRadku); }
            set { SetMemberValue(nameof(CisloRadku), value, ref _CisloRadku); }
        }


        [AXBindable("Datum do")]
        public DateTime? DatumDo
        {
            get { return GetMemberValue(nameof(DatumDo), ref _Do); }
            set { SetMemberValue(nameof(DatumDo), value, ref _Do); }
        }

        [AXBindable("Objednávka řádek")]
        [NeKopirovat]
        public PozadavekNaProdukt ObjednanoRadek
        {
            get { return GetMemberValue(nameof(ObjednanoRadek), ref _ObjednanoRadek); }
            set { SetMemberValue(nameof(ObjednanoRadek), value, ref _ObjednanoRadek); }
        }

        [AXBindable("Objednáno dokladem")]
        [PersistentAlias("ObjednanoRadek.Doklad")]
        public Doklad ObjednanoDoklad
        {
            // The getter checks ObjednanoRadek itself and returns null, without evaluating the
            // alias, when no row is linked.
            get { return ObjednanoRadek != null ? AXEvaluateAlias<Doklad>(nameof(ObjednanoDoklad)) : null; }
        }

        /// <summary>
        /// This is 0 when no ObjednanoRadek is linked, otherwise that row's Mnozstvi.
        /// </summary>
        [AXBindable("Objednáno množství", "n3")]
        [PersistentAlias("Iif(ObjednanoRadek is null, 0, ObjednanoRadek.Mnozstvi)")]
        public double ObjednanoMnozstvi
        {
            get { return AXEvaluateAlias<double>(nameof(ObjednanoMnozstvi)); }
        }

        /// <summary>
        /// True once the row is linked to an ObjednanoRadek or marked Stornovano;
        /// RadekNabidkyRights branches on the same two conditions.
        /// </summary>
        [AXBindable("Je vybaveno?")]
        [PersistentAlias("ObjednanoRadek is not null or Stornovano")]
        public bool Vybaveno
        {
            get { return AXEvaluateAlias<bool>(nameof(Vybaveno)); }
        }

        [AXBindable("Nabídka")]
        [Association("Nabidka-NabidkyProduktu")]
        public Nabidka Nabidka
        {
            get { return GetMemberValue(nameof(Nabidka), ref _Nabidka); }
            set { SetMemberValue(nameof(Nabidka), value, ref _Nabidka); }
        }

        public override bool GenerujeGUID => false;


        [AXBindable("Jednotka")]
        public Jednotka Jednotka
        {
            get { return GetMemberValue(nameof(Jednotka), ref _Jednotka); }
            set { SetMemberValue(nameof(Jednotka), value, ref _Jednotka); }
        }


        /// <summary>
        /// The value is held as a double but stored as decimal(18,3), so only three decimal places
        /// are kept in the column.
        /// </summary>
        [AXBindable("Množství", "n3")]
        [DbType("decimal(18,3)")]
        public double Mnozstvi
        {
            get { return GetMemberValue(nameof(Mnozstvi), ref _Mnozstvi); }
            set { SetMemberValue(nameof(Mnozstvi), value, ref _Mnozstvi); }
        }

        [AXBindable("Neuplatňovat slevu")]
        public bool PevnaSleva
        {
            get { return GetMemberValue(nameof(PevnaSleva), ref _PevnaSleva); }
            set { SetMemberValue(nameof(PevnaSleva), value, ref _PevnaSleva); }
        }


        [AXBindable("Poznámka")]
        [Size(SizeAttribute.Unlimited)]
        public string Poznamka
        {
            get { return GetMemberValue(nameof(Poznamka), ref _Poznamka); }
            set { SetMemberValue(nameof(Poznamka), value, ref _Poznamka); }
        }


        [AXBindable("Produkt")]
        [Association("Produkt-Nabidky")]
        [AXCalendar(AXCalendarAttribute.CalendarMappingEnum.Frekvence)]
        public Produkt Produkt
        {
            get { return GetMemberValue(nameof(Produkt), ref _Produkt); }
            set { SetMemberValue(nameof(Produkt), value, ref _Produkt); }
        }


        [AXBindable("Konfigurace")]
        [PevnaVazba]
        public Konfigurace Konfigurace
        {
            get { return GetMemberValue(nameof(Konfigurace), ref _Konfigurace); }
            set { SetMemberValue(nameof(Konfigurace), value, ref _Konfigurace); }
        }


        [AXBindable("Skupina DPH", ShortDisplayName = "DPH")]
        public SkupinaDPH SkupinaDPH
        {
            get { return GetMemberValue(nameof(SkupinaDPH), ref _SkupinaDPH); }
            set { SetMemberValue(nameof(SkupinaDPH), value, ref _SkupinaDPH); }
        }

        /// <summary>
        /// A percentage stored as decimal(4,1), so the column holds one decimal place and values up
        /// to 999.9. Sleva2 below has the same storage, and the validation applies it after Sleva.
        /// </summary>
        [DbType("decimal(4,1)")]
        [AXBindable("Sleva", Mask = "#0.0")]
        public float Sleva
        {
            get { return GetMemberValue(nameof(Sleva), ref _Sleva); }
            set { SetMemberValue(nameof(Sleva), value, ref _Sleva); }
        }

        [DbType("decimal(4,1)")]
        [AXBindable("Sleva2", "n1")]
        public float Sleva2
        {
            get { return GetMemberValue(nameof(Sleva2), ref _Sleva2); }
            set { SetMemberValue(nameof(Sleva2), value, ref _Sleva2); }
        }


        [AXBindable("Název")]
        [Size(1024)]
        public string Text1
        {
            get { return GetMemberValue(nameof(Text1), ref _Text1); }
            set { SetMemberValue(nameof(Text1), value, ref _Text1); }
        }

        [AXBindable("Název 2")]
        [Size(1024)]
        public string Text2
        {
            get { return GetMemberValue(nameof(Text2), ref _Text2); }
            set { SetMemberValue(nameof(Text2), value, ref _Text2); }
        }

        [AXBindable("Stornováno")]
        [NeKopirovat]
        public bool Stornovano
        {
            get { return GetMemberValue(nameof(Stornovano), ref _Stornovano); }
            set { SetMemberValue(nameof(Stornovano), value, ref _Stornovano); }
        }

        [AXBindable("Předmět plněni DPH")]
        public PredmetPlneniDPH PredmetPlneniDPH
        {
            get { return GetMemberValue(nameof(PredmetPlneniDPH), ref _PredmetPlneniDPH); }
            set { SetMemberValue(nameof(PredmetPlneniDPH), value, ref _PredmetPlneniDPH); }
        }

    }
}
