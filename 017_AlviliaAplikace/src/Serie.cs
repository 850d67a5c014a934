/*
 * Models one serial-numbered unit of a product as an XPO persistent object tied to a Session.
 * Plain stored fields go through GetMemberValue and SetMemberValue. Most stock, loan, order and
 * sales facts are PersistentAlias criteria over PohybProduktu movements, PozadavekNaProdukt
 * requests and SkladovaKartaSerieLokace balance cards. In these, Strana 1 marks a receipt and -1
 * an issue, so the signed sum Strana*Mnozstvi gives net stock. Some aliases are built on others
 * (StavPujcovna, SkladPujcovny, SkladNazev), so changing one changes those above it. The
 * non-persisted Pohyb, Sklad and Lokace2 trio keeps a working warehouse and location in step with
 * an attached movement.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text.Json.Serialization;
using Torravio.Framework;
using Torravio.Model;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;

namespace Alvilia.Aplikace
{
    [DataInfo("Série")]
    public class Serie : DatovyObjekt
    {
        public Serie(Session session) : base(session) { }

        /// <summary>
        /// Backing field for KlicovaSlova; the member name passed to GetMemberValue and
        /// SetMemberValue is "KlicovaSlova", not the field's spelling.
        /// </summary>
        private string _KlicoveSlova;

        [AXBindable("Klíčová slova")]
        [Size(4000)]
        [NeKopirovat]
        [Keywords]
        [Nelogovat]
        public string KlicovaSlova
        {
            get { return GetMemberValue<string>("KlicovaSlova", ref _KlicoveSlova); }
            set { SetMemberValue<string>("KlicovaSlova", value, ref _KlicoveSlova); }
        }

        private Produkt _Produkt;

        [Association("Produkt-Serie")]
        [AXBindable("Produkt")]
        public Produkt Produkt
        {
            get { return GetMemberValue<Produkt>("Produkt", ref _Produkt); }
            set { SetMemberValue<Produkt>("Produkt", value, ref _Produkt); }
        }

        private StavSerie _Stav;

        [AXBindable("Stav")]
        public StavSerie Stav
        {
            get { return GetMemberValue<StavSerie>("Stav", ref _Stav); }
            set { SetMemberValue<StavSerie>("Stav", value, ref _Stav); }
        }

        /// <summary>
        /// Cache for AktualniKonfigurace; it is filled on first read and cleared only in OnLoaded.
        /// </summary>
        private Konfigurator _AktualniKonfigurace;

        [AXBindable("AktualniKonfigurace")]
        [NonPersistent]
        public Konfigurator AktualniKonfigurace
        {
            // The lifted comparison in the condition is false when Produkt, its Konfigurator or
            // the Oid is null, so an unlinked series returns null. Otherwise the configurator is
            // re-read from this Session by Oid, and its current quantities are loaded for this
            // series' Oid before the result is cached.
            get
            {
                if (_AktualniKonfigurace == null)
                {
                    if (Produkt?.Konfigurator?.Oid > 0)

                    {
                        _AktualniKonfigurace = Session.Query<Konfigurator>().FirstOrDefault(x => x.Oid == Produkt.Konfigurator.Oid);
                        _AktualniKonfigurace.NactiAktualniMnozstvi(Oid);
                    }
                }
                return _AktualniKonfigurace;
            }
        }


        private string _Cislo;

        [AXBindable("Sériové číslo")]
        
        [MainDisplay]
        public string Cislo
        {
            get { return GetMemberValue<string>("Cislo", ref _Cislo); }
            set { SetMemberValue<string>("Cislo", value, ref _Cislo); }
        }

        private string _VyrobniCislo;

        [AXBindable("Výrobní číslo")]
        public string VyrobniCislo
        {
            get { return GetMemberValue<string>("VyrobniCislo", ref _VyrobniCislo); }
            set { SetMemberValue<string>("VyrobniCislo", value, ref _VyrobniCislo); }
        }

        private string _InterniCarovyKod;

        [AXBindable("Interní čárový kód")]
        public string InterniCarovyKod
        {
            get { return GetMemberValue<string>("InterniCarovyKod", ref _InterniCarovyKod); }
            set { SetMemberValue<string>("InterniCarovyKod", value, ref _InterniCarovyKod); }
        }

        [AXBindable("Čárové kódy")]
        [Association("Serie-CaroveKody")]
        [PevnaVazba]
        public XPCollection<CarovyKodObjektu> CaroveKody { get { return GetCollection<CarovyKodObjektu>("CaroveKody"); } }

        private DateTime? _DatumVyroby;

        [AXBindable("Datum výroby")]
        public DateTime? DatumVyroby
        {
            get { return GetMemberValue<DateTime?>("DatumVyroby", ref _DatumVyroby); }
            set { SetMemberValue<DateTime?>("DatumVyroby", value, ref _DatumVyroby); }
        }

        private DateTime? _Trvanlivost;

        [AXBindable("Trvanlivost")]
        public DateTime? Trvanlivost
        {
            get { return GetMemberValue<DateTime?>("Trvanlivost", ref _Trvanlivost); }
            set { SetMemberValue<DateTime?>("Trvanlivost", value, ref _Trvanlivost); }
        }

        private DateTime? _DatumKontroly;

        [AXBindable("Datum kontroly")]
        public DateTime? DatumKontroly
        {
            get { return GetMemberValue<DateTime?>("DatumKontroly", ref _DatumKontroly); }
            set { SetMemberValue<DateTime?>("DatumKontroly", value, ref _DatumKontroly); }
        }

        private int _RezervaInt;

        [AXBindable("Rezerva číslo")]
        public int RezervaInt
        {
            get { return GetMemberValue<int>("RezervaInt", ref _RezervaInt); }
            set { SetMemberValue<int>("RezervaInt", value, ref _RezervaInt); }
        }

        private Stroj _Stroj;

        [AXBindable("Stroj")]
        public Stroj Stroj
        {
            get { return GetMemberValue<Stroj>("Stroj", ref _Stroj); }
            set { SetMemberValue<Stroj>("Stroj", value, ref _Stroj); }
        }

        /// <summary>
        /// Derived flag: reading it only checks whether Stroj is set, so it never touches the
        /// database.
        /// </summary>
        [NonPersistent]
        [AXBindable("Existuje vazba na stroj")]
        public bool ExistujeVazbaNaStroj
        {
            get { return Stroj != null; }
            // Setting true on a series without a machine creates a new Stroj in the same Session,
            // seeded with the product name and VyrobniCislo and pointing back to this series.
            // Setting false only clears the Stroj reference. Setting the value it already has does
            // nothing.
            set
            {
                if (Stroj == null && value)
                    Stroj = new Stroj(Session) { Nazev = Produkt?.Nazev, VyrobniCislo = VyrobniCislo, Serie = this };
                if (Stroj != null && !value)
                    Stroj = null;
            }
        }

        private Zakazka _Zakazka;

        [AXBindable("Zakázka")]
        [Association("Zakazka-Serie")]
        public Zakazka Zakazka
        {
            get { return GetMemberValue<Zakazka>("Zakazka", ref _Zakazka); }
            set { SetMemberValue<Zakazka>("Zakazka", value, ref _Zakazka); }
        }

        private Subjekt _Dodavatel;

        [AXBindable("Dodavatel")]
        public Subjekt Dodavatel
        {
            get { return GetMemberValue<Subjekt>("Dodavatel", ref _Dodavatel); }
            set { SetMemberValue<Subjekt>("Dodavatel", value, ref _Dodavatel); }
        }

        private FakturaDosla _FakturaDosla;

        [AXBindable("Faktura došlá")]
        public FakturaDosla FakturaDosla
        {
            get { return GetMemberValue<FakturaDosla>("FakturaDosla", ref _FakturaDosla); }
            set { SetMemberValue<FakturaDosla>("FakturaDosla", value, ref _FakturaDosla); }
        }

        private string _DodavatelskeCisloFD;

        [AXBindable("Dod. číslo FD")]
        public string DodavatelskeCisloFD
        {
            get { return GetMemberValue<String>("DodavatelskeCisloFD", ref _DodavatelskeCisloFD); }
            set { SetMemberValue<String>("DodavatelskeCisloFD", value, ref _DodavatelskeCisloFD); }
        }

        private bool _Vyrazeno;

        [AXBindable("Vyřazeno?")]
        public bool Vyrazeno
        {
            get { return GetMemberValue<bool>("Vyrazeno", ref _Vyrazeno); }
            set { SetMemberValue<bool>("Vyrazeno", value, ref _Vyrazeno); }
        }

        private bool _ZapsanoNaChip;

        [AXBindable("Zapsáno na chip")]
        public bool ZapsanoNaChip
        {
            get { return GetMemberValue<bool>("ZapsanoNaChip", ref _ZapsanoNaChip); }
            set { SetMemberValue<bool>("ZapsanoNaChip", value, ref _ZapsanoNaChip); }
        }

        private bool _AnoNe1;

        [AXBindable("AnoNe1")]
        [NeKopirovat]
        public bool AnoNe1
        {
            get { return GetMemberValue<bool>("AnoNe1", ref _AnoNe1); }
            set { SetMemberValue<bool>("AnoNe1", value, ref _AnoNe1); }
        }

        /// <summary>
        /// Latest document (by ThisString) of an inbound movement of this series that is neither a
        /// transfer nor a non-stock movement; null when there is none.
        /// </summary>
        [AXBindable("Doklad zařazení")]
        [PersistentAlias("[<PohybProduktu>][Serie.Oid = ^.Oid & Strana=1 and not DP.JePrevod and not NeskladovyPohyb].Max(Doklad.ThisString)")]
        public string DokladZarazeni
        {
            get { return AXEvaluateAlias<string>("DokladZarazeni"); }
        }

        /// <summary>
        /// Latest document of an outbound movement whose document type counts as a write-off, again
        /// ignoring non-stock movements.
        /// </summary>
        [AXBindable("Doklad vyřazení")]
        [PersistentAlias("[<PohybProduktu>][Serie.Oid = ^.Oid & Strana=-1 and DP.JeVyrazeni and not NeskladovyPohyb].Max(Doklad.ThisString)")]
        public string DokladVyrazeni
        {
            get { return AXEvaluateAliasCached<string>("DokladVyrazeni", false); }
        }

        /// <summary>
        /// True when movements on documents of exact type DodaciList sum to a positive quantity;
        /// derived types are not matched because IsExactType is used.
        /// </summary>
        [AXBindable("Prodáno")]
        [PersistentAlias("Pohyby[IsExactType(Doklad,'Alvilia.Aplikace.DodaciList')].Sum(Mnozstvi) > 0")]
        public bool Prodano
        {
            get { return AXEvaluateAlias<bool>("Prodano"); }
        }

        /// <summary>
        /// True when open (not Uzavreno) requests on ObjednavkaDosla documents have a positive
        /// confirmed quantity.
        /// </summary>
        [AXBindable("Objednáno")]
        [PersistentAlias("Pozadavky[IsExactType(Doklad,'Alvilia.Aplikace.ObjednavkaDosla') and not Uzavreno].Sum(PotvrzeneMnozstvi) > 0")]
        public bool Objednano
        {
            get { return AXEvaluateAlias<bool>("Objednano"); }
        }

        /// <summary>
        /// True when the unit is not in stock yet has confirmed quantity on ObjednavkaVystavena
        /// requests. Skladem is itself an alias, so this value depends on the balance cards.
        /// </summary>
        [AXBindable("Na cestě ext.")]
        [PersistentAlias("Skladem <> true and Pozadavky[IsExactType(Doklad,'Alvilia.Aplikace.ObjednavkaVystavena')].Sum(PotvrzeneMnozstvi) > 0")]
        public bool NaCeste
        {
            get { return AXEvaluateAlias<bool>("NaCeste"); }
        }

        /// <summary>
        /// In stock means at least one balance card with a positive quantity. The net movement sum
        /// is not checked here.
        /// </summary>
        [AXBindable("Skladem")]
        [PersistentAlias("SkladoveZustatky[ZustatekMnozstvi>0].Exists()")]
        public bool Skladem
        {
            get { return AXEvaluateAlias<bool>("Skladem"); }
        }

        private string _Poznamka;

        [AXBindable("Poznámka")]
        [Size(SizeAttribute.Unlimited)]
        public string Poznamka
        {
            get { return GetMemberValue<string>("Poznamka", ref _Poznamka); }
            set { SetMemberValue<string>("Poznamka", value, ref _Poznamka); }
        }

        [AXBindable("Převádí se")]
        [PersistentAlias("[<PohybProduktu>][Serie.Oid=^.Oid and DP.JePrevod and Strana=-1 and NaSklad is not null and Zakazka is null and not VazbyVydejeNaPrijmy.Exists()].Count()>0")]
        public string VCJeNaCesteNaSklad
        {
            get { return AXEvaluateAlias<string>("VCNaCesteNaSkladKod"); }
        }

        private string _TechnickyPrukaz;

        [AXBindable("TechnickyPrukaz")]
        public string TechnickyPrukaz
        {
            get { return GetMemberValue<string>("TechnickyPrukaz", ref _TechnickyPrukaz); }
            set { SetMemberValue<string>("TechnickyPrukaz", value, ref _TechnickyPrukaz); }
        }

        /// <summary>
        /// Parameter values attached to this series; HodnotaPrvnihoParametru below aggregates over
        /// them.
        /// </summary>
        [AXBindable("Parametry")]
        [Association("Serie-HodnotaParametru")]
        [PevnaVazba]
        public XPCollection<HodnotaParametruProduktu> HodnotyParametru { get { return GetCollection<HodnotaParametruProduktu>("HodnotyParametru"); } }

        /// <summary>
        /// Max over all selected parameter values, so with values "A" and "B" it yields "B",
        /// whatever order the parameters have.
        /// </summary>
        [AXBindable("První parametr")]
        [PersistentAlias("HodnotyParametru.Max(HodnotaVybrana.Hodnota)")]
        public string HodnotaPrvnihoParametru
        {
            get { return AXEvaluateAlias<string>("HodnotaPrvnihoParametru"); }
        }

        /// <summary>
        /// Largest legal-subject name among delivery-note movements; with several buyers only one
        /// name (the greatest) is shown.
        /// </summary>
        [AXBindable("Kupec")]
        [PersistentAlias("Pohyby[IsExactType(Doklad, 'Alvilia.Aplikace.DodaciList')].Max(Doklad.PravniSubjektJmeno)")]
        public string Kupec
        {
            get { return AXEvaluateAlias<string>("Kupec"); }
        }

        private bool _BezCisla;

        [AXBindable("Nepoužívat - BezCisla")]
        public bool BezCisla
        {
            get { return GetMemberValue<bool>("BezCisla", ref _BezCisla); }
            set { SetMemberValue<bool>("BezCisla", value, ref _BezCisla); }
        }

        private bool _SkupinaVC;

        [AXBindable("Skupina v.č.?")]
        public bool SkupinaVC
        {
            get { return GetMemberValue<bool>("SkupinaVC", ref _SkupinaVC); }
            set { SetMemberValue<bool>("SkupinaVC", value, ref _SkupinaVC); }
        }

        [AXBindable("Pohyby")]
        [Association("Serie-Pohyby")]
        public XPCollection<PohybProduktu> Pohyby { get { return GetCollection<PohybProduktu>("Pohyby"); } }

        [Association("Serie-Pozadavky")]
        [AXBindable("Požadavky")]
        public XPCollection<PozadavekNaProdukt> Pozadavky { get { return GetCollection<PozadavekNaProdukt>("Pozadavky"); } }

        /// <summary>
        /// Net quantity from movements of this series and its current product, excluding non-stock
        /// movements. Receipts of 5 and 2 with an issue of 4 give 5 + 2 - 4 = 3. IsNull turns "no
        /// movements" into 0.
        /// </summary>
        [AXBindable("Zůstatek - pomalý z pohybů", "n3", ShortDisplayName = "Zůst.")]
        [PersistentAlias("IsNull([<PohybProduktu>][Produkt.Oid= ^.Produkt.Oid and Serie.Oid = ^.Oid and not NeskladovyPohyb].sum(ToDouble(Strana)*Mnozstvi),0)")]
        public double ZustatekMnozstvi
        {
            get { return AXEvaluateAlias<double>("ZustatekMnozstvi"); }
        }

        /// <summary>
        /// Same quantity taken from the stored balance cards, which is cheaper than summing all
        /// movements. It can differ from ZustatekMnozstvi only if the cards and movements disagree.
        /// </summary>
        [PersistentAlias("SkladoveZustatky.Sum(ZustatekMnozstvi)")]
        [AXBindable("Skladem množ.", "n3", ShortDisplayName = "Skladem")]
        public double SkladovyZustatekMnozstvi
        {
            get { return AXEvaluateAlias<double>("SkladovyZustatekMnozstvi"); }
        }

        [AXBindable("Skladové zůstatky")]
        [Association("Serie-SkladovaKartaSerieLokace")]
        [NeKopirovat]
        [PevnaVazba]
        public XPCollection<SkladovaKartaSerieLokace> SkladoveZustatky { get { return GetCollection<SkladovaKartaSerieLokace>("SkladoveZustatky"); } }

        /// <summary>
        /// Only cards whose warehouse is a rental warehouse and not a service warehouse count
        /// toward the quantity available to lend.
        /// </summary>
        [AXBindable("K zapůjčení množ.", "n3", ShortDisplayName = "K zapůjčení")]
        [PersistentAlias("SkladoveZustatky[Sklad.JeSkladPujcovny and not Sklad.JeSkladServis].Sum(ZustatekMnozstvi)")]
        public double SkladovyZustatekPujcovny
        {
            get { return AXEvaluateAlias<double>("SkladovyZustatekPujcovny"); }
        }

        [AXBindable("Nepoužívat - Skladem množ.", "n3")]
        [PersistentAlias("SkladoveZustatky.Sum(ZustatekMnozstvi)")]
        public double ZustatekNaSkladech
        {
            get { return AXEvaluateAlias<double>("ZustatekNaSkladech"); }
        }

        /// <summary>
        /// Counts warehouses holding a positive balance card for this series. If that count is not
        /// exactly 1 the result is null; otherwise it returns the code of the warehouse whose
        /// summed balance is positive. So a unit split over two warehouses has no single warehouse
        /// here. The ^.^ reaches past the Sklad scope to this series.
        /// </summary>
        [AXBindable("Sklad zůstatku")]
        [PersistentAlias("Iif([<Sklad>][[<SkladovaKartaSerieLokace>][Serie.Oid =  ^.^.Oid and Sklad.Oid=^.Oid and ZustatekMnozstvi>0].Exists()].Count()!=1,null,[<Sklad>][[<SkladovaKartaSerieLokace>][Serie.Oid =  ^.^.Oid and Sklad.Oid=^.Oid].Sum(ZustatekMnozstvi)>0].Max(Kod))")]
        public string SkladZustatku
        {
            get { return AXEvaluateAlias<string>("SkladZustatku"); }
        }

        /// <summary>
        /// Same rule as SkladZustatku, returning the warehouse name instead of its code.
        /// </summary>
        [AXBindable("Sklad zůstatku název")]
        [PersistentAlias("Iif([<Sklad>][[<SkladovaKartaSerieLokace>][Serie.Oid =  ^.^.Oid and Sklad.Oid=^.Oid and ZustatekMnozstvi>0].Exists()].Count()!=1,null,[<Sklad>][[<SkladovaKartaSerieLokace>][Serie.Oid =  ^.^.Oid and Sklad.Oid=^.Oid].Sum(ZustatekMnozstvi)>0].Max(Nazev))")]
        public string SkladZustatkuNazev
        {
            get { return AXEvaluateAlias<string>("SkladZustatkuNazev"); }
        }

        /// <summary>
        /// Exposes the warehouse count used as the "exactly one" test in SkladZustatku and
        /// SkladZustatkuNazev.
        /// </summary>
        [AXBindable("TEST")]
        [PersistentAlias("[<Sklad>][[<SkladovaKartaSerieLokace>][Serie.Oid =  ^.^.Oid and Sklad.Oid=^.Oid and ZustatekMnozstvi>0].Exists()].Count()")]
        public int test
        {
            get { return AXEvaluateAlias<int>("test"); }
        }

        /// <summary>
        /// Signed cost balance: CastkaNaklad of receipts minus that of issues, ignoring non-stock
        /// movements.
        /// </summary>
        [AXBindable("Zůstatek Kč", "n2")]
        [PersistentAlias("[<PohybProduktu>][Serie.Oid = ^.Oid and not NeskladovyPohyb].sum(ToDecimal(Strana)*CastkaNaklad)")]
        public decimal ZustatekKc
        {
            get { return AXEvaluateAlias<decimal>("ZustatekKc"); }
        }

        /// <summary>
        /// Unit stock price is cost divided by quantity, rounded to 4 places, and 0 when the
        /// quantity is 0 so there is no division by zero. For example 1000 / 3 gives 333.3333.
        /// AXCalculated names the two aliases this value depends on.
        /// </summary>
        [AXBindable("Skladová cena", "n3")]
        [PersistentAlias("Iif(ZustatekMnozstvi==0,0,round(ToDecimal(ZustatekKc/ZustatekMnozstvi),4))")]
        [AXCalculated(nameof(ZustatekKc), nameof(ZustatekMnozstvi))]
        public decimal ZustatekCena
        {
            get { return AXEvaluateAlias<decimal>("ZustatekCena"); }
        }

        /// <summary>
        /// Sum of cost on every receipt line of this series; unlike ZustatekKc, non-stock movements
        /// are included.
        /// </summary>
        [AXBindable("Příjem částka", "n3")]
        [PersistentAlias("[<PohybProduktu>][Serie.Oid = ^.Oid and Strana = 1].sum(CastkaNaklad)")]
        public decimal PrijemCastka
        {
            get { return AXEvaluateAlias<decimal>("PrijemCastka"); }
        }

        [AXBindable("Příjem množství", "n3")]
        [PersistentAlias("[<PohybProduktu>][Serie.Oid = ^.Oid and Strana = 1].sum(Mnozstvi)")]
        public double PrijemMnozstvi
        {
            // The getter runs its own LINQ query over receipt movements instead of evaluating the
            // alias, which stays available for criteria. It compares Strana with the Příjem enum
            // member, which the alias writes as Strana = 1.
            get { return Session.Query<PohybProduktu>().Where(x => x.Serie.Oid == Oid && x.Strana == DruhPrijemVydejEnum.Příjem).Sum(x => x.Mnozstvi); }
        }

        /// <summary>
        /// Working location, warehouse and movement used by Lokace2, Sklad and Pohyb; none of them
        /// is stored.
        /// </summary>
        private UlozneMisto lokace;
        private Sklad sklad;
        private PohybProduktu pohyb;

        [AXBindable("Sklad")]
        [NonPersistent]
        public Sklad NaSklade
        {
            // Groups this series' stock movements by warehouse Oid and takes the first group with
            // a positive signed sum. When no group qualifies, FirstOrDefault gives 0, the key > 0
            // test fails and null is returned. With no Produkt the query is skipped and the result
            // is null.
            get
            {
                Sklad ret = null;

                if (Produkt != null)
                {
                    int? key = Session.Query<PohybProduktu>().Where(x => x.Serie == this && !x.NeskladovyPohyb).GroupBy(x => x.Sklad.Oid).Where(x => x.Sum(y => (int)y.Strana * y.Mnozstvi) > 0).Select(x => x.Key).FirstOrDefault();
                    if (key > 0)
                        ret = Session.GetObjectByKey<Sklad>(key);
                }

                return ret;
            }
        }

        [NonPersistent]
        public Sklad Sklad
        {
            get { return sklad; }
            // The equality guard stops a repeat assignment from raising OnChanged. When a movement
            // is attached its Sklad is updated too, so the movement follows edits made through the
            // series.
            set
            {
                if (sklad == value)
                    return;
                sklad = value;
                if (Pohyb != null)
                    Pohyb.Sklad = value;
                OnChanged(nameof(Sklad));
            }
        }

        /// <summary>
        /// Code of the greatest-coded location whose summed balance for this series is positive;
        /// with several such locations only one code is shown.
        /// </summary>
        [AXBindable("Lokace")]
        [PersistentAlias("[<UlozneMisto>][[<SkladovaKartaSerieLokace>][Serie.Oid =  ^.^.Oid and Lokace.Oid=^.Oid].Sum(ZustatekMnozstvi)>0].Max(Kod)")]
        public string Lokace
        {
            get { return AXEvaluateAlias<string>("Lokace"); }
        }

        [AXBindable("Lokace název")]
        [PersistentAlias("[<UlozneMisto>][[<SkladovaKartaSerieLokace>][Serie.Oid =  ^.^.Oid and Lokace.Oid=^.Oid].Sum(ZustatekMnozstvi)>0].Max(Nazev)")]
        public string LokaceNazev
        {
            get { return AXEvaluateAlias<string>("LokaceNazev"); }
        }

        [AXBindable("Lokace Oid")]
        [NonPersistent]
        public int? LokaceOid
        {
            // Returns the location Oid only when exactly one balance card has a location and
            // positive quantity. A second such card resets the result to 0 and stops the loop; no
            // card also gives 0. The return is therefore never null despite the int? type.
            get
            {
                int ret = 0;
                foreach (var item in SkladoveZustatky.Where(x => x.Lokace != null && x.ZustatekMnozstvi > 0))
                {
                    if (ret != 0)
                    {
                        ret = 0;
                        break;
                    }
                    ret = item.Lokace.Oid;
                }

                return ret;
            }
        }

        /// <summary>
        /// The aliases from here to SubjektPrijmu read receipt lines (Strana = 1) with a positive
        /// quantity. They pick the greatest job code, the latest receipt date, and the smallest
        /// subject text.
        /// </summary>
        [AXBindable("Zakázka název")]
        [PersistentAlias("[<PohybProduktu>][Serie.Oid =  ^.Oid and Strana = 1 And Mnozstvi > 0].Max(Zakazka.Kod)")]
        public string ZakazkaNazev
        {
            get { return AXEvaluateAlias<string>("ZakazkaNazev"); }
        }

        [AXBindable("Datum příjmu")]
        [PersistentAlias("[<PohybProduktu>][Serie.Oid =  ^.Oid and Strana = 1 And Mnozstvi > 0].Max(Doklad.Datum)")]
        public DateTime? DatumPrijmu
        {
            get { return AXEvaluateAlias<DateTime?>("DatumPrijmu"); }
        }

        [AXBindable("Subjekt příjmu")]
        [PersistentAlias("[<PohybProduktu>][Serie.Oid =  ^.Oid and Strana = 1 And Mnozstvi > 0].Min(Doklad.Subjekt.ThisString)")]
        public string SubjektPrijmu
        {
            get { return AXEvaluateAlias<string>("SubjektPrijmu"); }
        }

        /// <summary>
        /// Latest document date among movements whose signed quantity is positive, that is,
        /// stock-increasing lines, returned as a string.
        /// </summary>
        [PersistentAlias("Pohyby[Strana * Mnozstvi > 0].Max(Doklad.Datum)")]
        public string MaxDatum
        {
            get { return AXEvaluateAlias<string>("MaxDatum"); }
        }

        /// <summary>
        /// The aliases from here to NeucetniSklad select warehouses where this series' net movement
        /// quantity is positive. KodSkladu and NazevSkladu take the greatest value when several
        /// warehouses qualify; the others use Single.
        /// </summary>
        [AXBindable("Na skladě")]
        [PersistentAlias("[<Sklad>][[<PohybProduktu>][Serie.Oid =  ^.^.Oid and Sklad.Oid=^.Oid and not NeskladovyPohyb].Sum(ToDecimal(Strana)*Mnozstvi)>0].Max(Kod)")]
        public string KodSkladu
        {
            get { return AXEvaluateAlias<string>("KodSkladu"); }
        }

        [AXBindable("Na skladě název")]
        [PersistentAlias("[<Sklad>][[<PohybProduktu>][Serie.Oid =  ^.^.Oid and Sklad.Oid=^.Oid and not NeskladovyPohyb].Sum(ToDecimal(Strana)*Mnozstvi)>0].Max(Nazev)")]
        public string NazevSkladu
        {
            get { return AXEvaluateAlias<string>("NazevSkladu"); }
        }

        [AXBindable("Na skladě oid")]
        [PersistentAlias("[<Sklad>][[<PohybProduktu>][Serie.Oid =  ^.^.Oid and Sklad.Oid=^.Oid and not NeskladovyPohyb].Sum(ToDecimal(Strana)*Mnozstvi)>0].Single(Oid)")]
        public string OidSkladu
        {
            get { return AXEvaluateAlias<string>("OidSkladu"); }
        }

        [AXBindable("Nepoužívat - Neučetní sklad?")]
        [PersistentAlias("[<Sklad>][[<PohybProduktu>][Serie.Oid =  ^.^.Oid and Sklad.Oid=^.Oid and not NeskladovyPohyb].Sum(ToDecimal(Strana)*Mnozstvi)>0].Single(Skupina.JeNeucetni)")]
        public bool NeucetniSklad
        {
            get { return AXEvaluateAlias<bool>("NeucetniSklad"); }
        }

        /// <summary>
        /// The three Prepocet values are NonPersistent, so they live only on this object instance
        /// and are never written to the database.
        /// </summary>
        private decimal _PrepocetZustatekKc;

        [AXBindable("PrepocetZustatekKc")]
        [NonPersistent]
        public decimal PrepocetZustatekKc
        {
            get { return GetMemberValue<decimal>("PrepocetZustatekKc", ref _PrepocetZustatekKc); }
            set { SetMemberValue<decimal>("PrepocetZustatekKc", value, ref _PrepocetZustatekKc); }
        }

        private double _PrepocetZustatekMm;

        [AXBindable("PrepocetZustatekMm")]
        [NonPersistent]
        public double PrepocetZustatekMm
        {
            get { return GetMemberValue<double>("PrepocetZustatekMm", ref _PrepocetZustatekMm); }
            set { SetMemberValue<double>("PrepocetZustatekMm", value, ref _PrepocetZustatekMm); }
        }

        private decimal _PrepocetPosledniCenaNakup;

        [AXBindable("PrepocetPosledniCenaNakup")]
        [NonPersistent]
        public decimal PrepocetPosledniCenaNakup
        {
            get { return GetMemberValue<decimal>("PrepocetPosledniCenaNakup", ref _PrepocetPosledniCenaNakup); }
            set { SetMemberValue<decimal>("PrepocetPosledniCenaNakup", value, ref _PrepocetPosledniCenaNakup); }
        }

        /// <summary>
        /// Same expression as KodSkladu; StavPujcovna and SkladPujcovny read it under this name.
        /// </summary>
        [AXBindable("VČ na skladě")]
        [PersistentAlias("[<Sklad>][[<PohybProduktu>][Serie.Oid =  ^.^.Oid and Sklad.Oid=^.Oid and not NeskladovyPohyb].Sum(ToDecimal(Strana)*Mnozstvi)>0].Max(Kod)")]
        public string VCNaSkladeKod
        {
            get { return AXEvaluateAlias<string>("VCNaSkladeKod"); }
        }

        /// <summary>
        /// Positive net quantity in any service warehouse puts the unit "in service"; StavPujcovna
        /// checks this before loans and transfers.
        /// </summary>
        [AXBindable("Je v servisu")]
        [PersistentAlias("[<PohybProduktu>][Serie.Oid =  ^.Oid and Sklad.JeSkladServis and not NeskladovyPohyb].Sum(ToDecimal(Strana)*Mnozstvi)>0")]
        public bool VCJeVServisu
        {
            get { return AXEvaluateAlias<bool>("VCJeVServisu"); }
        }

        /// <summary>
        /// An outstanding transfer is an issue-side transfer line with a target warehouse, no job
        /// and no linked receipt. Once the receiving line is linked through VazbyVydejeNaPrijmy,
        /// the unit is no longer in transit.
        /// </summary>
        [AXBindable("VČ na cestě na sklad")]
        [PersistentAlias("[<PohybProduktu>][Serie.Oid=^.Oid and DP.JePrevod and Strana=-1 and NaSklad is not null and Zakazka is null and not VazbyVydejeNaPrijmy.Exists()].Max(NaSklad.Kod)")]
        public string VCNaCesteNaSkladKod
        {
            get { return AXEvaluateAlias<string>("VCNaCesteNaSkladKod"); }
        }

        [AXBindable("Převáděno?")]
        [PersistentAlias("[<PohybProduktu>][Serie.Oid=^.Oid and DP.JePrevod and Strana=-1 and NaSklad is not null and Zakazka is null and not VazbyVydejeNaPrijmy.Exists()].Exists()")]
        public bool JeNaCestePrevod
        {
            get { return AXEvaluateAlias<bool>("JeNaCestePrevod"); }
        }

        /// <summary>
        /// In production means an open inbound request for this series that has no delivered line
        /// yet.
        /// </summary>
        [AXBindable("Ve výrobě?")]
        [PersistentAlias("[<PozadavekNaProdukt>][Serie.Oid=^.Oid and Strana=1 and DodanoRadek is null and not Uzavreno].Exists()")]
        public bool JeVeVyrobe
        {
            get { return AXEvaluateAlias<bool>("JeVeVyrobe"); }
        }

        /// <summary>
        /// The aliases from here to ZapujcenoZakazkaOid look at nonzero outbound transfer lines
        /// with no linked receipt, treating them as loans still out. They give their count, job
        /// description, cost centre code and job Oid; the last three take Max when several lines
        /// exist.
        /// </summary>
        [AXBindable("Zapůčeno pohybem")]
        [PersistentAlias("[<PohybProduktu>][Serie.Oid=^.Oid and DP.JePrevod and Strana=-1 and not Mnozstvi=0 and not VazbyVydejeNaPrijmy.Exists()].Count()")]
        public int ZapujcenoPohyb
        {
            get { return AXEvaluateAlias<int>("ZapujcenoPohyb"); }
        }

        [AXBindable("Na zakázce")]
        [PersistentAlias("[<PohybProduktu>][Serie.Oid=^.Oid and DP.JePrevod and Strana=-1 and not Mnozstvi=0 and not VazbyVydejeNaPrijmy.Exists()].Max(Zakazka.DlouhyPopis)")]
        public string ZapujcenoZakazka
        {
            get { return AXEvaluateAlias<string>("ZapujcenoZakazka"); }
        }

        [AXBindable("Na středisku")]
        [PersistentAlias("[<PohybProduktu>][Serie.Oid=^.Oid and DP.JePrevod and Strana=-1 and not Mnozstvi=0 and not VazbyVydejeNaPrijmy.Exists()].Max(Zakazka.Stredisko.Kod)")]
        public string ZapujcenoNaStredisku
        {
            get { return AXEvaluateAlias<string>("ZapujcenoNaStredisku"); }
        }

        [AXBindable("Na zakázce oid")]
        [PersistentAlias("[<PohybProduktu>][Serie.Oid=^.Oid and DP.JePrevod and Strana=-1 and not Mnozstvi=0 and not VazbyVydejeNaPrijmy.Exists()].Max(Zakazka.Oid)")]
        public int ZapujcenoZakazkaOid
        {
            get { return AXEvaluateAlias<int>("ZapujcenoZakazkaOid"); }
        }

        /// <summary>
        /// False whenever StrediskoRoleOid() returns 0. Otherwise true if the unit has an
        /// unreturned transfer issue from a warehouse of that cost centre, or a positive net
        /// quantity in one of its warehouses.
        /// </summary>
        [AXBindable("Nepoužívat - Sklad střediska?")]
        [PersistentAlias("Iif(StrediskoRoleOid() = 0, false, [<PohybProduktu>][Serie.Oid=^.Oid and Sklad.Stredisko.Oid = StrediskoRoleOid() and DP.JePrevod and Strana=-1 and not VazbyVydejeNaPrijmy.Exists()].Exists() or [<Sklad>][Stredisko.Oid=StrediskoRoleOid() and [<PohybProduktu>][Serie.Oid =  ^.^.Oid and Sklad.Oid=^.Oid and not NeskladovyPohyb].Sum(ToDecimal(Strana)*Mnozstvi)>0].Exists())")]
        public bool JeNaSkladeStrediska
        {
            get { return AXEvaluateAlias<bool>("JeNaSkladeStrediska"); }
        }

        /// <summary>
        /// Source warehouse of an unreturned loan to a job; a transfer with no job is counted as in
        /// transit, not as loaned.
        /// </summary>
        [AXBindable("Zapůjčeno ze skladu", ShortDisplayName = "Ze skladu")]
        [PersistentAlias("[<PohybProduktu>][Serie.Oid=^.Oid and DP.JePrevod and Strana=-1 and not Mnozstvi=0 and Zakazka is not null and not VazbyVydejeNaPrijmy.Exists()].Max(Sklad.Kod)")]
        public string ZapujcenoZeSkladuKod
        {
            get { return AXEvaluateAlias<string>("ZapujcenoZeSkladuKod"); }
        }

        /// <summary>
        /// Looks up the warehouse name by the code from ZapujcenoZeSkladuKod, so it is null when
        /// the unit is not on loan.
        /// </summary>
        [AXBindable("Zapůjčeno ze skladu název", ShortDisplayName = "Ze skladu název")]
        [PersistentAlias("[<Sklad>][Kod=^.ZapujcenoZeSkladuKod].Max(Nazev)")]
        public string ZapujcenoZeSkladuNazev
        {
            get { return AXEvaluateAlias<string>("ZapujcenoZeSkladuNazev"); }
        }

        /// <summary>
        /// Name of the loan's source warehouse if there is a loan, otherwise the name of the
        /// warehouse holding the stock.
        /// </summary>
        [AXBindable("Sklad")]
        [PersistentAlias("IsNull(ZapujcenoZeSkladuNazev,NazevSkladu)")]
        public string SkladNazev
        {
            get { return AXEvaluateAlias<string>("SkladNazev"); }
        }

        /// <summary>
        /// The first matching state wins, in this order: written off, in service, on loan, in
        /// transit, available, otherwise not available. A unit both in a service warehouse and on
        /// loan therefore reads "V servisu".
        /// </summary>
        [AXBindable("Stav půjčovna")]
        [PersistentAlias("iif(Vyrazeno,'Vyřazeno',iif(VCJeVServisu,'V servisu',iif(ZapujcenoZeSkladuKod is not null,'Zapůjčeno',iif(VCNaCesteNaSkladKod is not null,'Na cestě',iif(VCNaSkladeKod is not null,'K dispozici','Není k dispozici')))))")]
        public string StavPujcovna
        {
            get { return AXEvaluateAlias<string>("StavPujcovna"); }
        }

        /// <summary>
        /// Prefers the warehouse holding the stock, then the loan's source warehouse, then the
        /// transit target; null when none applies.
        /// </summary>
        [AXBindable("Sklad půjčovny", ShortDisplayName = "Sklad")]
        [PersistentAlias("iif(VCNaSkladeKod is not null,VCNaSkladeKod,iif(ZapujcenoZeSkladuKod is not null,ZapujcenoZeSkladuKod,iif(VCNaCesteNaSkladKod is not null,VCNaCesteNaSkladKod,null)))")]
        public string SkladPujcovny
        {
            get { return AXEvaluateAlias<string>("SkladPujcovny"); }
        }

        [AXBindable("Sklad půjčovny název", ShortDisplayName = "Sklad název")]
        [PersistentAlias("[<Sklad>][Kod=^.SkladPujcovny].Max(Nazev)")]
        public string SkladPujcovnyNazev
        {
            get { return AXEvaluateAlias<string>("SkladPujcovnyNazev"); }
        }

        [AXBindable("Serie Fennotec")]
        [PersistentAlias("Cislo")]
        public string SerieFennotec
        {
            // Drops a one- or two-character suffix after a final hyphen: "ABC-1" becomes "ABC" and
            // "ABC-12" becomes "ABC". Only one suffix is removed, and values of length two or
            // less, such as "-1", are returned unchanged. A null Cislo gives an empty string.
            get
            {
                var ret = Cislo ?? "";
                if (ret.Length > 2 && ret.Substring(ret.Length - 2, 1) == "-")
                    ret = ret.Substring(0, ret.Length - 2);
                else if (ret.Length > 3 && ret.Substring(ret.Length - 3, 1) == "-")
                    ret = ret.Substring(0, ret.Length - 3);
                return ret;
            }
        }

        [NonPersistent]
        public PohybProduktu Pohyb
        {
            get { return pohyb; }
            // The field is assigned before Sklad and Lokace2 are copied, so their setters write
            // the same values back into this movement. Clearing Pohyb to null keeps the last
            // warehouse and location.
            set
            {
                if (pohyb == value)
                    return;
                pohyb = value;
                if (value == null)
                    return;

                Sklad = value.Sklad;
                Lokace2 = value.Lokace;
            }
        }

        [NonPersistent]
        public UlozneMisto Lokace2
        {
            get { return lokace; }
            // Mirrors the Sklad setter: an unchanged value is ignored, and an attached movement
            // receives the new location before the change is raised.
            set
            {
                if (lokace == value)
                    return;
                lokace = value;
                if (Pohyb != null)
                    Pohyb.Lokace = value;
                OnChanged(nameof(Lokace2));
            }
        }

        private decimal _Vaha;

        [AXBindable("Váha")]
        public decimal Vaha
        {
            get { return GetMemberValue<decimal>("Vaha", ref _Vaha); }
            set { SetMemberValue<decimal>("Vaha", value, ref _Vaha); }
        }

        /// <summary>
        /// Clears the cached configurator so that the next read of AktualniKonfigurace fetches it
        /// again and reloads its quantities.
        /// </summary>
        protected override void OnLoaded()
        {
            base.OnLoaded();
            _AktualniKonfigurace = null;
        }

        /// <summary>
        /// Builds the serial number, then " vč. " plus the production number, then the trimmed note
        /// in parentheses. Null parts format as empty, so Cislo "S1", VyrobniCislo "7" and Poznamka
        /// " ok " give "S1 vč. 7 (ok)".
        /// </summary>
        public override string DejKratkyPopis()
        {
            string format = "{1}{2}{3}";
            object[] param = { Produkt?.Kod, Cislo, VyrobniCislo == null ? null : " vč. " + VyrobniCislo, Poznamka == null ? null : " (" + Poznamka.Trim() + ")" };
            return string.Format(format, param);
        }

        /// <summary>
        /// Places the serial number, the production-number part, the product name and the untrimmed
        /// note with single spaces between them. For example "S1", "7", "Pump" and "ok" give "S1
        /// vč. 7 Pump ok"; missing parts still leave their spaces.
        /// </summary>
        public override string DejDlouhyPopis()
        {
            string format = "{1}{3} {0} {2}";
            object[] param = { Produkt?.Nazev, Cislo, Poznamka, VyrobniCislo == null ? null : " vč. " + VyrobniCislo };
            return string.Format(format, param);
        }

        /// <summary>
        /// The three identifiers are always included, even when null; the detailed mode adds the
        /// product object and the note.
        /// </summary>
        public override List<object> DejObjektyKlicovychSlov(bool detailni = true)
        {
            var ret = new List<object>() { Cislo, VyrobniCislo, InterniCarovyKod };
            if (detailni)
                ret.AddRange(new List<object>() { Produkt, Poznamka });
            return ret;
        }
    }
}
