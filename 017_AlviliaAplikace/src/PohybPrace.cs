/*
 * Stores one record of work done as a persistent XPO object: hours, cost and revenue prices and
 * amounts, travel kilometres and rates, and links to the owning document, employee, machine,
 * order, requests and invoice lines. Most stored properties go through the base class's
 * GetMemberValue/SetMemberValue with a private backing field. A few use the overload keyed only by
 * a string name and have no field here. Derived values are written as PersistentAlias expressions
 * so queries can evaluate them in the database. Several of those also have a C# getter that
 * repeats the same formula, so both forms must be changed together.
 */
using System;
using System.Linq;
using DevExpress.Xpo;
using Torravio.Model;
using Torravio.Framework;
using DevExpress.Data.Filtering;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Every stored property passes its own name to the base accessors via nameof, and the alias
    /// expressions and AXCalculated lists refer to members by those same names, so renaming a
    /// property means updating every string that mentions it.
    /// </summary>
    [DataInfo("Záznam práce")]
    public class PohybPrace : DatovyObjekt
    {

        /// <summary>
        /// The object lives in the given XPO Session, and CenaDlePlanuFakturace runs its lookup
        /// query through this same session.
        /// </summary>
        public PohybPrace(Session session) : base(session) { }

        private int _CisloRadku;
        private Doklad _Doklad;
        private Zamestnanec _Zamestnanec;
        private PracovniSmena _Smena;
        /// <summary>
        /// Backs the Prace property; the field name differs from the property name.
        /// </summary>
        private PolozkaPrace _PolozkaPrace;
        private string _Text;
        private double _Hodin;
        private decimal _CenaNaklad;
        private decimal _CastkaNaklad;
        private decimal _CenaHodNakladStroj;
        private decimal _CastkaNakladStroj;
        private decimal _CenaVynos;
        private float _Sleva;
        private decimal _CastkaVynos;
        private SkupinaDPH _SkupinaDPH;
        private double _Mnozstvi;
        private Jednotka _Jednotka;
        private TypPrace _TypPrace;
        /// <summary>
        /// Backs Datum, while _Do backs DatumDo; the field names do not match the property names.
        /// </summary>
        private DateTime _Od;
        private DateTime _Do;
        private string _Poznamka;
        private bool _ZobrazitPoznamkuNaVyuctovani;
        private Stredisko _Stredisko;
        /// <summary>
        /// Backs CestovneKm, the travel distance used by the travel totals further down.
        /// </summary>
        private double _Cestovne;
        private RadekFakturyVystavene _RadekFaktury;
        private RadekFakturyVystavene _RadekFakturyCestovne;
        private decimal _CestovneCenaVynos;
        private decimal _CestovneCenaNaklad;
        private Stroj _Stroj;
        private Zakazka _Zakazka;
        private PozadavekNaPraci _Pozadavek;
        private Aktivita _Aktivita;
        private TimeSpan _Doba;
        private double _Dny;
        private Subjekt _Subjekt;
        private Subdodavatel _Subdodavatel;
        private bool _Fakturovat;
        private SkupinaFakturyVystavene _SkupinaFaktury;
        private bool _AnoNe1;
        private bool _AnoNe2;
        private StatistikaPohybuPrace _Statistika;
        private string _FakturacniText;
        private double? _FakturacniHodiny;
        private PozadavekNaProdukt _PozadavekRadek;
        private bool? _Schvaleno;

        [AXBindable("Doklad")]
        [Association("Doklad-PohybyPrace")]
        public Doklad Doklad
        {
            get { return GetMemberValue<Doklad>(nameof(Doklad), ref _Doklad); }
            set { SetMemberValue(nameof(Doklad), value, ref _Doklad); }
        }

        /// <summary>
        /// The alias returns Doklad only when its exact runtime type is VykazPrace; a subclass of
        /// VykazPrace or any other document type yields null.
        /// </summary>
        [AXBindable("Výkaz práce")]
        [PersistentAlias("iif(IsExactType(Doklad, 'Alvilia.Aplikace.VykazPrace'),Doklad,null)")]
        public VykazPrace VykazPrace => AXEvaluateAlias<VykazPrace>(nameof(VykazPrace));

        [AXBindable("Číslo řádku", ShortDisplayName = "ř.")]
        public int CisloRadku
        {
            get { return GetMemberValue<int>(nameof(CisloRadku), ref _CisloRadku); }
            set { SetMemberValue(nameof(CisloRadku), value, ref _CisloRadku); }
        }

        [AXBindable("Zaměstnanec")]
        [Association("Zamestnanec-PohybyPrace")]
        public Zamestnanec Zamestnanec
        {
            get { return GetMemberValue<Zamestnanec>(nameof(Zamestnanec), ref _Zamestnanec); }
            set { SetMemberValue(nameof(Zamestnanec), value, ref _Zamestnanec); }
        }

        [AXBindable("Směna")]
        [NeKopirovat]
        [Association("PracovniSmena-PohybPrace")]
        public PracovniSmena Smena
        {
            get { return GetMemberValue<PracovniSmena>(nameof(Smena), ref _Smena); }
            set { SetMemberValue(nameof(Smena), value, ref _Smena); }
        }

        [AXBindable("Položka práce")]
        public PolozkaPrace Prace
        {
            get { return GetMemberValue<PolozkaPrace>(nameof(Prace), ref _PolozkaPrace); }
            set { SetMemberValue(nameof(Prace), value, ref _PolozkaPrace); }
        }

        [AXBindable("Text")]
        public string Text
        {
            get { return GetMemberValue<string>(nameof(Text), ref _Text); }
            set { SetMemberValue(nameof(Text), value, ref _Text); }
        }

        [AXBindable("Hodin")]
        public double Hodin
        {
            get { return GetMemberValue<double>(nameof(Hodin), ref _Hodin); }
            set { SetMemberValue(nameof(Hodin), value, ref _Hodin); }
        }

        /// <summary>
        /// Shown with three decimals ("n3"), unlike the amount columns.
        /// </summary>
        [AXBindable("Nákladová cena", "n3")]
        public decimal CenaNaklad
        {
            get { return GetMemberValue<decimal>(nameof(CenaNaklad), ref _CenaNaklad); }
            set { SetMemberValue(nameof(CenaNaklad), value, ref _CenaNaklad); }
        }

        [AXBindable("Náklad práce")]
        public decimal CastkaNaklad
        {
            get { return GetMemberValue<decimal>(nameof(CastkaNaklad), ref _CastkaNaklad); }
            set { SetMemberValue(nameof(CastkaNaklad), value, ref _CastkaNaklad); }
        }

        [AXBindable("Hod.náklad stroje")]
        public decimal CenaHodNakladStroj
        {
            get { return GetMemberValue<decimal>(nameof(CenaHodNakladStroj), ref _CenaHodNakladStroj); }
            set { SetMemberValue(nameof(CenaHodNakladStroj), value, ref _CenaHodNakladStroj); }
        }

        /// <summary>
        /// Machine cost amount; it is added only into CastkaNakladPlusCestovne, not into
        /// CastkaNaklad.
        /// </summary>
        [AXBindable("Náklad stroj")]

        public decimal CastkaNakladStroj
        {
            get { return GetMemberValue<decimal>(nameof(CastkaNakladStroj), ref _CastkaNakladStroj); }
            set { SetMemberValue(nameof(CastkaNakladStroj), value, ref _CastkaNakladStroj); }
        }

        [AXBindable("Výnosová cena", "n3")]
        public decimal CenaVynos
        {
            get { return GetMemberValue<decimal>(nameof(CenaVynos), ref _CenaVynos); }
            set { SetMemberValue(nameof(CenaVynos), value, ref _CenaVynos); }
        }

        /// <summary>
        /// The float is mapped to a decimal(5,2) column, so the database keeps two decimals and at
        /// most three integer digits (up to 999.99 in magnitude).
        /// </summary>
        [AXBindable("Sleva", Mask = "#0.0")]
        [DbType("decimal(5,2)")]
        public float Sleva
        {
            get { return GetMemberValue<float>(nameof(Sleva), ref _Sleva); }
            set { SetMemberValue(nameof(Sleva), value, ref _Sleva); }
        }

        [AXBindable("Částka výnos")]
        public decimal CastkaVynos
        {
            get { return GetMemberValue<decimal>(nameof(CastkaVynos), ref _CastkaVynos); }
            set { SetMemberValue(nameof(CastkaVynos), value, ref _CastkaVynos); }
        }
 
        [AXBindable("Skupina DPH", ShortDisplayName = "DPH")]
        public SkupinaDPH SkupinaDPH
        {
            get { return GetMemberValue<SkupinaDPH>(nameof(SkupinaDPH), ref _SkupinaDPH); }
            set { SetMemberValue(nameof(SkupinaDPH), value, ref _SkupinaDPH); }
        }

        /// <summary>
        /// When the document says prices include VAT, the gross CastkaVynos is divided by (100 +
        /// rate)/100 and rounded to 2 places; e.g. 121 at rate 21 gives 121 / 1.21 = 100.00. A
        /// missing VAT group or document, or net prices, returns CastkaVynos unchanged.
        /// </summary>
        [PersistentAlias("Iif(SkupinaDPH is null or Doklad is null or not Doklad.JsouCenySDPH,CastkaVynos,Round(CastkaVynos/ToDecimal((100+SkupinaDPH.Sazba)/100),2))")]
        [AXBindable("Částka bez DPH", "n2")]
        [AXCalculated(nameof(CastkaVynos))]
        public decimal CastkaVynosBezDph => AXEvaluateAlias<decimal>(nameof(CastkaVynosBezDph));

        /// <summary>
        /// The mirror of the net amount: when the document's prices exclude VAT, CastkaVynos is
        /// multiplied by (100 + rate)/100, e.g. 100 at rate 21 gives 121.00. With gross prices, or
        /// no VAT group or document, CastkaVynos is returned as is.
        /// </summary>
        [PersistentAlias("Iif(SkupinaDPH is null or Doklad is null or Doklad.JsouCenySDPH,CastkaVynos,Round(CastkaVynos*ToDecimal((100+SkupinaDPH.Sazba)/100),2))")]
        [AXBindable("Castka s DPH", "n2")]
        [AXCalculated(nameof(CastkaVynos), nameof(SkupinaDPH))]
        public decimal CastkaVynosSDph => AXEvaluateAlias<decimal>(nameof(CastkaVynosSDph));

        [AXBindable("Množství")]
        public double Mnozstvi
        {
            get { return GetMemberValue<double>(nameof(Mnozstvi), ref _Mnozstvi); }
            set { SetMemberValue(nameof(Mnozstvi), value, ref _Mnozstvi); }
        }

        [AXBindable("MJ")]
        public Jednotka Jednotka
        {
            get { return GetMemberValue<Jednotka>(nameof(Jednotka), ref _Jednotka); }
            set { SetMemberValue(nameof(Jednotka), value, ref _Jednotka); }
        }

        /// <summary>
        /// Has no backing field; the value is held by the base class under the key "Ukol", and the
        /// same applies to UkolSplnenoProcent, FakturovatHodin and StavFakturace.
        /// </summary>
        [AXBindable("Úkol")]
        public Ukol Ukol
        {
            get { return GetMemberValue<Ukol>("Ukol"); }
            set { SetMemberValue(value,"Ukol"); }
        }

        [AXBindable("Splněno úkol")]
        public int? UkolSplnenoProcent
        {
            get { return GetMemberValue<int?>("UkolSplnenoProcent"); }
            set { SetMemberValue(value, "UkolSplnenoProcent"); }
        }

        /// <summary>
        /// The collection side of the "Prace-Vykony" association, so PohybProduktu must carry a
        /// reference tagged with the same association name for XPO to pair them.
        /// </summary>
        [AXBindable("Výkony")]
        [Association("Prace-Vykony")]
        public XPCollection<PohybProduktu> Vykony => GetCollection<PohybProduktu>(nameof(Vykony));

        [AXBindable("Datum")]
        [NeKopirovat]
        public DateTime Datum
        {
            get { return GetMemberValue<DateTime>(nameof(Datum), ref _Od); }
            set { SetMemberValue(nameof(Datum), value, ref _Od); }
        }

        [AXBindable("Datum do")]
        [NeKopirovat]
        public DateTime DatumDo
        {
            get { return GetMemberValue<DateTime>(nameof(DatumDo), ref _Do); }
            set { SetMemberValue(nameof(DatumDo), value, ref _Do); }
        }

        /// <summary>
        /// Year and month are derived from Datum inside the alias, so they can be filtered or
        /// grouped in a database query without loading objects.
        /// </summary>
        [AXBindable("Rok")]
        [PersistentAlias("GetYear(Datum)")]
        public int KalendarniRok => AXEvaluateAlias<int>(nameof(KalendarniRok));

        [AXBindable("Měsíc")]
        [PersistentAlias("GetMonth(Datum)")]
        public int KalendarniMesic => AXEvaluateAlias<int>(nameof(KalendarniMesic));

        [AXBindable("Typ práce")]
        public TypPrace TypPrace
        {
            get { return GetMemberValue<TypPrace>(nameof(TypPrace), ref _TypPrace); }
            set { SetMemberValue(nameof(TypPrace), value, ref _TypPrace); }
        }

        [AXBindable("Poznámka")]
        [Size(SizeAttribute.Unlimited)]
        public string Poznamka
        {
            get { return GetMemberValue<string>(nameof(Poznamka), ref _Poznamka); }
            set { SetMemberValue(nameof(Poznamka), value, ref _Poznamka); }
        }

        [AXBindable("Zobrazit poznámku na vyúčtování")]
        public bool ZobrazitPoznamkuNaVyuctovani
        {
            get { return GetMemberValue<bool>(nameof(ZobrazitPoznamkuNaVyuctovani), ref _ZobrazitPoznamkuNaVyuctovani); }
            set { SetMemberValue(nameof(ZobrazitPoznamkuNaVyuctovani), value, ref _ZobrazitPoznamkuNaVyuctovani); }
        }

        [AXBindable("Středisko")]
        public Stredisko Stredisko
        {
            get { return GetMemberValue<Stredisko>(nameof(Stredisko), ref _Stredisko); }
            set { SetMemberValue(nameof(Stredisko), value, ref _Stredisko); }
        }

        [AXBindable("Cestovné km")]
        public double CestovneKm
        {
            get { return GetMemberValue<double>(nameof(CestovneKm), ref _Cestovne); }
            set { SetMemberValue(nameof(CestovneKm), value, ref _Cestovne); }
        }

        [AXBindable("Fakturace")]
        public RadekFakturyVystavene RadekFaktury
        {
            get { return GetMemberValue<RadekFakturyVystavene>(nameof(RadekFaktury), ref _RadekFaktury); }
            set { SetMemberValue(nameof(RadekFaktury), value, ref _RadekFaktury); }
        }

        [AXBindable("Fakturace cestovné")]
        public RadekFakturyVystavene RadekFakturyCestovne
        {
            get { return GetMemberValue<RadekFakturyVystavene>(nameof(RadekFakturyCestovne), ref _RadekFakturyCestovne); }
            set { SetMemberValue(nameof(RadekFakturyCestovne), value, ref _RadekFakturyCestovne); }
        }

        [AXBindable("CestovneCenaVynos")]
        public decimal CestovneCenaVynos
        {
            get { return GetMemberValue<decimal>(nameof(CestovneCenaVynos), ref _CestovneCenaVynos); }
            set { SetMemberValue(nameof(CestovneCenaVynos), value, ref _CestovneCenaVynos); }
        }

        [AXBindable("CestovneCenaNaklad")]
        public decimal CestovneCenaNaklad
        {
            get { return GetMemberValue<decimal>(nameof(CestovneCenaNaklad), ref _CestovneCenaNaklad); }
            set { SetMemberValue(nameof(CestovneCenaNaklad), value, ref _CestovneCenaNaklad); }
        }

        /// <summary>
        /// Uses this record's own travel rate when it is positive, otherwise the rate of the work
        /// item Prace, and 0 when Prace is null; e.g. own rate 0 and Prace rate 8 gives 8, own rate
        /// 5 gives 5.
        /// </summary>
        [AXBindable("Cestovné cena")]
        [PersistentAlias("iif(CestovneCenaVynos>0,CestovneCenaVynos,Prace.CestovneCenaVynos)")]
        public decimal CestovneCenaKc => CestovneCenaVynos > 0 ? CestovneCenaVynos : Prace?.CestovneCenaVynos ?? 0;

        /// <summary>
        /// Rate times kilometres, with the rate taken from CestovneCenaKc including its fallback;
        /// e.g. 120 km at 8 gives 960.
        /// </summary>
        [AXBindable("Cestovné částka")]
        [PersistentAlias("CestovneCenaKc*CestovneKm")]
        public decimal CestovneCastkaKc => CestovneCenaKc * System.Convert.ToDecimal(CestovneKm);

        /// <summary>
        /// Uses only this record's own CestovneCenaVynos, not the fallback rate from Prace; e.g.
        /// 100 km, own rate 0 and CastkaVynos 500 gives 500 even when CestovneCastkaKc is non-zero.
        /// </summary>
        [AXBindable("Výnos celkem")]
        [PersistentAlias("CestovneKm * CestovneCenaVynos + CastkaVynos")]
        [AXCalculated(nameof(CestovneKm), nameof(CestovneCenaVynos), nameof(CastkaVynos))]
        public decimal CastkaVynosPlusCestovne => System.Convert.ToDecimal(CestovneKm) * CestovneCenaVynos + CastkaVynos;

        /// <summary>
        /// Sums travel cost, labour cost and machine cost; e.g. 50 km at 2, labour 300 and machine
        /// 200 gives 100 + 300 + 200 = 600.
        /// </summary>
        [AXBindable("Náklad celkem")]
        [PersistentAlias("CestovneKm * CestovneCenaNaklad + CastkaNaklad + CastkaNakladStroj")]
        [AXCalculated(nameof(CestovneKm),nameof(CestovneCenaNaklad) ,nameof(CastkaNaklad), nameof(CastkaNakladStroj))]
        public decimal CastkaNakladPlusCestovne => System.Convert.ToDecimal(CestovneKm) * CestovneCenaNaklad + CastkaNaklad + CastkaNakladStroj;


        [AXBindable("Stroj")]
        [Association("Stroj-PohybyPrace")]
        public Stroj Stroj
        {
            get { return GetMemberValue<Stroj>(nameof(Stroj), ref _Stroj); }
            set { SetMemberValue(nameof(Stroj), value, ref _Stroj); }
        }

        [AXBindable("Zakázka")]
        [Association("Zakazka-PohybPrace")]
        public Zakazka Zakazka
        {
            get { return GetMemberValue<Zakazka>(nameof(Zakazka), ref _Zakazka); }
            set { SetMemberValue(nameof(Zakazka), value, ref _Zakazka); }
        }

        [AXBindable("Požadavek")]
        [NeKopirovat]
        [Association("PozadavekNaPraci-Skutecnost")]
        public PozadavekNaPraci Pozadavek
        {
            get { return GetMemberValue<PozadavekNaPraci>(nameof(Pozadavek), ref _Pozadavek); }
            set { SetMemberValue(nameof(Pozadavek), value, ref _Pozadavek); }
        }

        [AXBindable("Aktivita")]
        [Association("Aktivita-PohybyPrace")]
        [NeKopirovat]
        public Aktivita Aktivita
        {
            get { return GetMemberValue<Aktivita>(nameof(Aktivita), ref _Aktivita); }
            set { SetMemberValue(nameof(Aktivita), value, ref _Aktivita); }
        }

        [AXBindable("Doba")]
        public TimeSpan Doba
        {
            get { return GetMemberValue<TimeSpan>(nameof(Doba), ref _Doba); }
            set { SetMemberValue(nameof(Doba), value, ref _Doba); }
        }

        [AXBindable("Dny")]
        public double Dny
        {
            get { return GetMemberValue<double>(nameof(Dny), ref _Dny); }
            set { SetMemberValue(nameof(Dny), value, ref _Dny); }
        }

        /// <summary>
        /// Not stored; it is recomputed on every read from the linked request and this record's
        /// Hodin.
        /// </summary>
        [AXBindable("Překročeny hodiny")]
        [AXCalculated(nameof(Hodin))]
        [NonPersistent]
        public bool PrekrocenPozadavek
        {

            get
            {
                // A request with 0 or negative Hodin counts as having no limit and gives false.
                // Otherwise the result is true when hours already reported plus this record's
                // hours exceed it; e.g. limit 40, reported 35, Hodin 6 gives 41 > 40, so true.
                if (Pozadavek != null && 
                    Pozadavek.Hodin > 0 &&
                    Pozadavek.Hodin < Pozadavek.OdvedenoHodin + Hodin) 
                    return true;
                return false;
            }
        }

        [AXBindable("Subjekt")]
        public Subjekt Subjekt
        {
            get { return GetMemberValue<Subjekt>(nameof(Subjekt), ref _Subjekt); }
            set { SetMemberValue(nameof(Subjekt), value, ref _Subjekt); }
        }

        [AXBindable("Subdodavatel")]
        [Association("Subdodavatel-PohybyPrace")]
        public Subdodavatel Subdodavatel
        {
            get { return GetMemberValue<Subdodavatel>(nameof(Subdodavatel), ref _Subdodavatel); }
            set { SetMemberValue(nameof(Subdodavatel), value, ref _Subdodavatel); }
        }

        /// <summary>
        /// XPO stores enum values by their integer value (0, 1, 2 here), so reordering or inserting
        /// members changes the meaning of values already saved in StavFakturace.
        /// </summary>
        public enum StavFakturaceEnum { Nevyrizeno, AutomatickyVyfakturovano, CekaNaRucniFakturaci }

        [AXBindable("Fakturovat?")]
        public bool Fakturovat
        {
            get { return GetMemberValue<bool>(nameof(Fakturovat), ref _Fakturovat); }
            set { SetMemberValue(nameof(Fakturovat), value, ref _Fakturovat); }
        }

        [AXBindable("Fakturovat hodin")]
        public double FakturovatHodin
        {
            get { return GetMemberValue<double>(nameof(FakturovatHodin)); }
            set { SetMemberValue(value, nameof(FakturovatHodin)); }
        }

        [AXBindable("SkupinaFaktury")]
        [NeKopirovat]
        public SkupinaFakturyVystavene SkupinaFaktury
        {
            get { return GetMemberValue<SkupinaFakturyVystavene>(nameof(SkupinaFaktury), ref _SkupinaFaktury); }
            set { SetMemberValue(nameof(SkupinaFaktury), value, ref _SkupinaFaktury); }
        }

        /// <summary>
        /// Follows SkupinaFaktury to its invoice, so the result is null while no invoice group is
        /// set.
        /// </summary>
        [AXBindable("Faktura")]
        [PersistentAlias("SkupinaFaktury.Faktura")]
        public FakturaVystavena Faktura => AXEvaluateAlias<FakturaVystavena>(nameof(Faktura));

        /// <summary>
        /// Computed in memory only; it is false when no work item is set.
        /// </summary>
        [NonPersistent]
        public bool JeAbsence => Prace != null && Prace.Absence;

        [AXBindable("AnoNe1")]
        [NeKopirovat]
        public bool AnoNe1
        {
            get { return GetMemberValue<bool>(nameof(AnoNe1), ref _AnoNe1); }
            set { SetMemberValue(nameof(AnoNe1), value, ref _AnoNe1); }
        }

        [AXBindable("AnoNe2")]
        [NeKopirovat]
        public bool AnoNe2
        {
            get { return GetMemberValue<bool>(nameof(AnoNe2), ref _AnoNe2); }
            set { SetMemberValue(nameof(AnoNe2), value, ref _AnoNe2); }
        }

        [AXBindable("Statistika")]
        [PevnaVazba]
        public StatistikaPohybuPrace Statistika
        {
            get { return GetMemberValue<StatistikaPohybuPrace>(nameof(Statistika), ref _Statistika); }
            set { SetMemberValue(nameof(Statistika), value, ref _Statistika); }
        }


        /// <summary>
        /// The subquery selects VykazPrace objects whose Oid equals this record's Doklad Oid (^
        /// refers to the outer object) and takes the highest employee Oid. Because Oid is the key,
        /// at most one report matches, so this is that report's employee Oid.
        /// </summary>
        [AXBindable("Předák Oid")]
        [PersistentAlias("[<VykazPrace>][Oid = ^.Doklad.Oid].max(Zamestnanec.Oid)")]
        public int PredakOid => AXEvaluateAlias<int>(nameof(PredakOid));

        [AXBindable("Fakturační text")]
        [NeKopirovat]
        public string FakturacniText
        {
            get { return GetMemberValue<string>(nameof(FakturacniText), ref _FakturacniText); }
            set { SetMemberValue(nameof(FakturacniText), value, ref _FakturacniText); }
        }

        /// <summary>
        /// Nullable hours used by CastkaFakturace; this is a separate stored value from
        /// FakturovatHodin.
        /// </summary>
        [AXBindable("Fakturační hodiny")]
        [NeKopirovat]
        public double? FakturacniHodiny
        {
            get { return GetMemberValue<double?>(nameof(FakturacniHodiny), ref _FakturacniHodiny); }
            set { SetMemberValue(nameof(FakturacniHodiny), value, ref _FakturacniHodiny); }
        }


        [AXBindable("Požadavek na Produkt")]
        [NeKopirovat]
        [Indexed]
        public PozadavekNaProdukt PozadavekRadek
        {
            get { return GetMemberValue<PozadavekNaProdukt>(nameof(PozadavekRadek), ref _PozadavekRadek); }
            set { SetMemberValue(nameof(PozadavekRadek), value, ref _PozadavekRadek); }
        }

        /// <summary>
        /// The null check on PozadavekRadek runs in C# before the alias is evaluated, so a record
        /// with no product request returns null without evaluating the path.
        /// </summary>
        [AXBindable("Požadavek dokladem")]
        [PersistentAlias("PozadavekRadek.Doklad")]
        public Doklad PozadavekDoklad => PozadavekRadek != null ? AXEvaluateAlias<Doklad>(nameof(PozadavekDoklad)) : (Doklad)null;

        [AXBindable("Schváleno?")]
        [NeKopirovat]
        public bool? Schvaleno
        {
            get { return GetMemberValue<bool?>(nameof(Schvaleno), ref _Schvaleno); }
            set { SetMemberValue(nameof(Schvaleno), value, ref _Schvaleno); }
        }

        /// <summary>
        /// Multiplies CenaVynos by FakturacniHodiny only when Fakturovat is set, otherwise 0. A
        /// null FakturacniHodiny is boxed to a null object, which Convert.ToDecimal turns into 0;
        /// e.g. 2.5 h at 400 gives 1000, and null hours give 0.
        /// </summary>
        [AXBindable("Fakturace celkem")]
        [PersistentAlias("Iif(Fakturovat, CenaVynos * FakturacniHodiny, 0)")]
        [AXCalculated(nameof(CenaVynos), nameof(FakturacniHodiny))]
        public decimal CastkaFakturace => Fakturovat ? CenaVynos * System.Convert.ToDecimal(FakturacniHodiny) : System.Convert.ToDecimal(0);

        public StavFakturaceEnum StavFakturace
        {
            get { return GetMemberValue<StavFakturaceEnum>(nameof(StavFakturace)); }
            set { SetMemberValue(value, nameof(StavFakturace)); }
        }

        /// <summary>
        /// Not stored and may return null; AXCalculated lists the three inputs whose changes affect
        /// the looked-up price.
        /// </summary>
        [NonPersistent]
        [AXCalculated(nameof(TypPrace), nameof(Zakazka), nameof(Datum))]
        [AXBindable("Cena dle plánu fakturace", "n2")]
        public decimal? CenaDlePlanuFakturace
        {
            get
            {                

                // Without a product on the work type there is nothing to match template rows
                // against, so the result is null.
                var produkt = TypPrace?.Produkt;
                if (produkt == null) return null;

                // Only orders of type ObchodniZakazka carry a billing plan template, and any other
                // order type or a missing order gives null.
                var zak = Zakazka as Alvilia.Aplikace.ObchodniZakazka;
                if (zak == null) return null;

                var sablona = zak.SablonaPlanFakturace;

                if (sablona != null)
                {
                    // Matches rows of the order's template for this product whose validity range
                    // contains Datum, treating a null start or end as open, and skips rows with
                    // price 0 or less. No ordering is applied, so when several rows qualify the
                    // database decides which one is first.
                    var cena = Session.Query<SablonaPlanFakturaceRadek>().Where(r =>
                        r.PlanFakturace == sablona &&
                        r.Produkt == produkt &&
                        (r.PlatnostOd == null || r.PlatnostOd <= Datum) &&
                        (r.PlatnostDo == null || r.PlatnostDo >= Datum) &&
                        r.Cena > 0)
                        .Select(r => (decimal?)r.Cena)
                        .FirstOrDefault();

                    // No matching row, or no template at all, falls through to null rather than 0.
                    if (cena.HasValue) return cena.Value;
                }
                return null;
            }
        }

        /// <summary>
        /// Joins the work item name, order name and the document's legal subject with commas. Each
        /// missing part becomes an empty string, so the text can look like "Name, , ".
        /// </summary>
        public override string DejKratkyPopis()
        {
            return string.Format("{0}, {1}, {2}",
                Prace == null ? "" : Prace.Nazev, Zakazka == null ? "" : Zakazka.Nazev,
                Doklad != null && Doklad.PravniSubjekt != null ? Doklad.PravniSubjekt.ToString() : "");
        }
    }
}
