using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DevExpress.Xpo;
using Torravio.Framework;
#if ALVILIA_SERVERROW
#endif
using System.ComponentModel;
using Torravio.Shared;
using System.Xml;
using System.Text.Json;
using DevExpress.Xpo.Metadata;
using DevExpress.Data.Filtering;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.DB.Helpers;
using System.Linq.Expressions;
using DevExpress.Spreadsheet;
using Microsoft.IdentityModel.Tokens;
using DevExpress.Drawing;

namespace Alvilia.Aplikace
{
	[DataInfo("Subjekt")]
    public class Subjekt : DatovyObjekt
    {
        private int _DodaciLhutaDny;
        private bool _JeDodavatel;
        private bool _JeOdberatel;
        private string _Kod;
        private ObchodniZastupce _ObchodniZastupce;
        private string _Popis;
        private string _Rezerva1;
        private string _Rezerva2;
        private string _Rezerva3;
        private decimal _Sleva;
        private string _Smlouva;
        private TypSubjektu _Typ;
        private VazbaOsoby _VychoziVazba;
        private ZdrojZiskaniSubjektu _Zdroj;
        private string _Zkratka;
        private Ucet _UcetPohledavky;
        private Ucet _UcetZavazku;
        private double _Rabat;
        private int _Splatnost;
        private decimal _LimitPohledavek;
        private decimal _LimitPohledavek2;
        private int _LimitPohledavekDny;
        private string _GlnSubjekt;
        private bool _VyzadujeORDRSP;
        private string _KlicoveSlova;
        private int? _PocetDnuZasobyMin;
        private int? _PocetDnuHajeniZasoby;
        private int? _PocetDnuZasobyMax;
        private Cenik _Cenik2;
        private DostupnostProduktu _DostupnostSkladem;
        private DostupnostProduktu _DostupnostNeSkladem;
        private string _CiziID;
        private Stredisko _Stredisko;
        private bool _NezahrnovatDoStatistikProdeju;
        private bool _ProdejNaFakturu;
        private Subjekt _FakturovatNaSubjekt;
        private bool _NepozadovatJistinu;
        private string _IdEshop;
        private bool _RegistrovanyNaEshopu;
        private bool _Riskantni;
        private string _Rezerva4;
        private bool _AnoNe1;
        private bool _AnoNe2;
        private BankovniUcet _BankovniUcetNas;
        private string _Pin;
        private bool _NeprepisovatHlavickoveUdaje;
        private ZpusobUhrady _ZpusobUhrady;
        private TypDodacihoListuEnum? _TypDL;
        private ZpusobDodani _ZpusobDodani;
        private TypPrepravy _TypPrepravy;
        private bool _GDPR;
        private string _DatovaSchranka;
        private bool _PujcovnaMinimalneDen;
        private bool _PujcovnaNedeleZdarma;
        private bool _PujcovnaSobotyZdarma;
        private bool _PujcovnaSvatkyZdarma;
        private float _MinimalniSLevaPujcovna;
        private bool _PojistitZapujcky;
        private bool _PredaniSProtokolem;
        private VariantaPrubeznehoVyuctovaniEnum? _PrubezneVyctovaniZapujcky;
        private decimal _PojisteniProcent;
        private ZpusobFakturaceDLEnum _ZpusobFakturaceDL;
        private VariantaHromadneFakturace? _ZpusobFakturaceZapujcky;
        private string _FakturacniSkupina;
        private bool _FakturaceZapujckyIhned;
        private VariantaDnyZapujckyEnum _VariantaDnyZapujcky;
        private int? _IntervalAutomatickeOV;
        private bool _RozdelovatOVPodleSkladu;
        private bool _OdesilatAutomatckeOVEmailem;
        private bool _AutomatickyOdeslatProtokolyZapujckyEmailemm;
        private string _IDDatoveSchranky;
        private bool _OdesilatFVBezISDOC;

        public static T Preved<T>(Subjekt subjekt) where T: Subjekt
        {
            if (subjekt is T)
                return (T)subjekt;
            else if (typeof(T) == typeof(Firma) && subjekt is Osoba)
            {
                var os = subjekt as Osoba;
                var f = new Firma(subjekt.Session);
                f.Nazev = os.CeleJmeno;
                if (os.SoukromaVazba != null && 
                    os.SoukromaVazba.Kontakty.Any())
                    f.VychoziVazba.Kontakty.AddRange(os.SoukromaVazba.Kontakty);
                return f as T;

            }
            else if (typeof(T) == typeof(Osoba) && subjekt is Firma)
            {
                var fi = subjekt as Firma;
                var o = new Osoba(subjekt.Session);
                o.Prijmeni = fi.Nazev;
                if (fi.VychoziVazba != null && fi.VychoziVazba.Kontakty.Any())
                {
                    o.CreateIfNull(nameof(o.SoukromaVazba));
                    o.SoukromaVazba.Kontakty.AddRange(fi.VychoziVazba.Kontakty);
                }

                return o as T;
            }

            return default(T);
        }

        
        public Subjekt(Session session) : base(session) { }

		[AXBindable("Klíčová slova")]
        [Size(4000)]
        [NeKopirovat]
        [Keywords]
        [Nelogovat]
        public string KlicovaSlova
        {
            get
            {
                return GetMemberValue<string>("KlicovaSlova", ref this._KlicoveSlova);
            }
            set
            {
                SetMemberValue("KlicovaSlova", value, ref this._KlicoveSlova);
            }
        }

        [AXBindable("Xml feed")]
        [NonPersistent]
        public string XMLFeed
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(SupervisorKlasikCore.Nastaveni.APIUrl))
                    return SupervisorKlasikCore.Nastaveni.APIUrl + "/api/xmlFeed?subjekt=" + this.GUID?.GUID;
                return null;

            }
        }

        [AXBindable("Produkt feed xml")]
        [NonPersistent]
        public string ProduktFeedXML
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(SupervisorKlasikCore.Nastaveni.APIUrl))
                    return SupervisorKlasikCore.Nastaveni.APIUrl + "api/productFeed.xml?subjekt=" + this.GUID?.GUID;
                return null;

            }
        }

        [AXBindable("Produkt feed json")]
        [NonPersistent]
        public string ProduktFeedJSON
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(SupervisorKlasikCore.Nastaveni.APIUrl))
                    return SupervisorKlasikCore.Nastaveni.APIUrl + "api/productFeed.json?subjekt=" + this.GUID?.GUID;
                return null;
            }
        }

        private void coll_CollectionChanged(object sender, XPCollectionChangedEventArgs e)
        {
            TriggerPropertyChanged(nameof(Firma));
            TriggerPropertyChanged(nameof(Pobocka));

            ResetCachedValues();
        }

		[AXBindable("PocetDnuZasobyMin")]
        public int? PocetDnuZasobyMin
        {
            get
            {
                return GetMemberValue<int?>("PocetDnuZasobyMin", ref this._PocetDnuZasobyMin);
            }
            set
            {
                SetMemberValue<int?>("PocetDnuZasobyMin", value, ref this._PocetDnuZasobyMin);
            }
        }

        [AXBindable("Vstupuje do doch. systému")]
        public bool PorizujeDochazku
        {
            get { return GetMemberValue<bool>(nameof(PorizujeDochazku)); }
            set { SetMemberValue(value, nameof(PorizujeDochazku)); }
        }

        [AXBindable("Denní fond", "n1")]
        public float DenniFond
        {
            get { return GetMemberValue<float>(nameof(DenniFond)); }
            set { SetMemberValue(value, nameof(DenniFond)); }
        }
        

        [AXBindable("Kontrola výkazu na docházku")]
        public bool KontrolovatVykazanouDochazku
        {
            get { return GetMemberValue<bool>(nameof(KontrolovatVykazanouDochazku)); }
            set { SetMemberValue(value, nameof(KontrolovatVykazanouDochazku)); }
        }

        [NonPersistent]
        [AXBindable("Je přítomen")]
        public bool JePritomen
        {
            get
            {
                return BLDochazka.JePritomen(this);
            }
        }

		[AXBindable("Měsíční karty")]
		[Association("Subjekt-MesicniUdaje"), PevnaVazba]
        public XPCollection<SubjektMesic> MesicniUdaje
        {
            get { return GetCollection<SubjektMesic>(nameof(MesicniUdaje)); }
        }

		[AXBindable("Směny")]
		[Association("Zamestnanec-Subjekt")]
        public XPCollection<PracovniSmena> Smeny
        {
            get { return GetCollection<PracovniSmena>(nameof(Smeny)); }

        }

		[AXBindable("Dovolene")]
		[Association("Subjekt-Dovolena"), PevnaVazba]
        public XPCollection<SubjektDovolena> Dovolene
        {
            get { return GetCollection<SubjektDovolena>(nameof(Dovolene)); }
        }

		[AXBindable("Řádky plánu práce")]
		[Association("Subjekt-PozadavkyNaPraci")]
        public XPCollection<PozadavekNaPraci> PozadavkyNaPraci
        {
            get { return GetCollection<PozadavekNaPraci>(nameof(PozadavkyNaPraci)); }
        }

		[AXBindable("PocetDnuHajeniZasoby")]
        public int? PocetDnuHajeniZasoby
        {
            get
            {
                return GetMemberValue<int?>("PocetDnuHajeniZasoby", ref this._PocetDnuHajeniZasoby);
            }
            set
            {
                SetMemberValue<int?>("PocetDnuHajeniZasoby", value, ref this._PocetDnuHajeniZasoby);
            }
        }

		[AXBindable("PocetDnuZasobyMax")]
        public int? PocetDnuZasobyMax
        {
            get
            {
                return GetMemberValue<int?>("PocetDnuZasobyMax", ref this._PocetDnuZasobyMax);
            }
            set
            {
                SetMemberValue<int?>("PocetDnuZasobyMax", value, ref this._PocetDnuZasobyMax);
            }
        }

		

		protected override void OnDeleting()
        {
            base.OnDeleting();
        }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
            if (this is Firma)
            {
                VychoziVazba = new VazbaOsoby(Session) { Nadsubjekt = this, Podsubjekt = this, Vychozi = true };
            }

			
		}
		
        public override string DejObrazekTypu()
        {
            return Metadata?.GetImageName(null);
        }

        public override string DejDlouhyPopis()
        {
            return base.DejDlouhyPopis();
        }

        [AXBindable("Datum posl. aktivity")]
        [PersistentAlias(@"[<VazbaAktivityNaGUID>][Subjekt.Oid = ^.Oid].Max(Aktivita.Datum)")]
        public DateTime? DatumPoslAktivity
        {
            get
            {
                return AXEvaluateAlias<DateTime?>();
            }
        }

        [AXBindable("OsobaCelyNazev")]
        [PersistentAlias(@"[<Osoba>][Oid = ^.Oid].Max(CeleJmeno)")]
        public string OsobaCelyNazev
        {
            get
            {
                if (this is Osoba os)
                    return os.CeleJmeno;

                return null;
            }
        }

        [AXBindable("Datum posl. aktivity")]
        [PersistentAlias(@"[<VazbaAktivityNaGUID>][Subjekt.Firma.Oid = ^.Oid].Max(Aktivita.Datum)")]
        public DateTime? DatumPoslAktivityFirmy
        {
            get
            {
                return AXEvaluateAlias<DateTime?>();
            }
        }

        public override List<object> DejObjektyKlicovychSlov(bool detailni = true)
        {
            return new List<object> { Zkratka, detailni ? VychoziVazba : null };
        }

        /// <summary>
        /// Dosadi do seznamu jen ty, ktere tam neexistuji z vazby oproti seznamu
        /// </summary>
        /// <param name="kontakty">Aktualni seznam kontaktu v subjektu</param>
        /// <param name="doSeznamu">Seznam, do kteryho se to dosazuje</param>
        public static void DejKontaktyVazby<T>(IEnumerable<KontakBase> kontakty, List<T> doSeznamu) where T: KontakBase
        {
            foreach (var x in kontakty.Where(x => x is T))
            {
                T castx = (T)x;
                if (!doSeznamu.Any(sx => sx.ThisString == castx.ThisString))
                    doSeznamu.Add(castx);
            }
        }

        

        [GodFunction]
        public static void DoplnVychoziVazbu()
        {
            using (var s = SupervisorCore.GetSession())
            {
                foreach (var sub in s.Query<Subjekt>().ToList())
                {
                    sub.VychoziVazba = sub.Vazby.FirstOrDefault();
                    sub.Save();
                }
            }
        }

        [GodFunction]
        public static void NactiFirmuSubjektu()
        {
            using (var s = SupervisorCore.GetSession())
            {
                foreach (Subjekt subjekt in s.Query<Subjekt>())
                {
                    if (subjekt is Pobocka pob)
                    {
                        subjekt.Firma = pob.Firma;
                        subjekt.RefreshAXGUID();
                        subjekt.Save();
                        subjekt.GUID.Save();
                    }

                    if (subjekt is Osoba os)
                    {
                        if (subjekt.Firma == null)
                        {
                            subjekt.Firma = os.Vazby.Where(x => x.Nadsubjekt is Firma).Select(x => x.Nadsubjekt).FirstOrDefault() as Firma;
                        }
                        subjekt.RefreshAXGUID();
                        subjekt.Save();
                        subjekt.GUID.Save();
                    }
                }
            }
        }

        [GodFunction]
        public static void SlouceniFirem()
        {
            using (DatovyProstor dp = new DatovyProstor())
            {
                Dictionary<XPClassInfo, List<XPMemberInfo>> zavisoucaSubjektem = new Dictionary<XPClassInfo, List<XPMemberInfo>>();
                foreach (var e in dp.DataLayer.Dictionary.Classes)
                {
                    if (e.IsPersistent)
                    {
                        var props = new List<XPMemberInfo>();
                        foreach (XPMemberInfo prpeti in e.PersistentProperties)
                        {
                            if (prpeti.Owner == e && 
                                (prpeti.ReferenceType?.ClassType == typeof(Subjekt) || 
                                    prpeti.ReferenceType?.ClassType == typeof(Firma)))
                            {
                                props.Add(prpeti);
                            }
                        }
                        if (props.Any())
                            zavisoucaSubjektem.Add(e, props);
                    }
                }

                if (zavisoucaSubjektem.Any())
                {
                    XPQuery<Firma> f = dp.Query<Firma>();
                    var slouceni = f.Select(x => new
                    {
                        Oid = x.Oid,
                        Ico = x.Ico
                    })
                        .ToList()
                        .Where(x => !string.IsNullOrWhiteSpace(x.Ico))
                        .GroupBy(x => x.Ico.ToLower().Trim())
                        .Where(x => x.Count() > 1)
                        .Select(x => new
                        {
                            ica = x.Key,
                            oid = x.Min(y => y.Oid),
                            mergeOids = x.Where(y => y.Oid != x.Min(z => z.Oid)).Select(y => y.Oid).ToArray()
                        }).ToList();

                    Dictionary<int, Subjekt> mapping = new Dictionary<int, Subjekt>();
                    foreach (var slouc in slouceni)
                    {
                        foreach (var melSlouceno in slouc.mergeOids)
                        {
                            mapping.Add(melSlouceno, dp.GetObjectByKey<Subjekt>(slouc.oid));
                        }
                    }


                    if (slouceni.Any())
                    {
                        foreach (var c in zavisoucaSubjektem)
                        {
                            XPCollection col = new XPCollection(dp, c.Key);
                            foreach (var props in c.Value)
                            {
                                col.Criteria |= new InOperator(props.Name, mapping.Keys);
                            }

                            foreach (DatovyObjekt o in col)
                            {
                                foreach (var props in c.Value)
                                {
                                    int? oid = (props.GetValue(o) as Subjekt)?.Oid;
                                    if (oid is int)
                                    {
                                        if (oid.Value > 0)
                                            if (mapping.TryGetValue(oid.Value, out Subjekt novySub))
                                                props.SetValue(o, novySub);
                                    }
                                }
                            }
                        }

                        foreach (var slouc in slouceni)
                        {
                            foreach (var sm in slouc.mergeOids)
                            {
                                dp.GetObjectByKey<Firma>(sm)?.Delete();
                            }
                        }

                        dp.CommitChanges();
					}
				}
            }
		}

		[AXBindable("Bankovní účty"), Association("Subjekt-BankovniUcty"), PevnaVazba, NeKopirovat]
        public XPCollection<BankovniUcet> BankovniUcty
        {
            get { return GetCollection<BankovniUcet>(nameof(BankovniUcty)); }
        }

		[AXBindable("BU kód")]
        [PersistentAlias(@"[<BankovniUcet>][Subjekt.Oid = ^.Oid and not Nenabizet].Max(CisloBUKomplet)")]
        public string BankovniUcetKod
        {
            get
            {
                return AXEvaluateAlias<string>();
            }
        }

		[AXBindable("Částka nespl pohledávek", "n0")]
        [PersistentAlias("[<PolozkaSaldokonta>][Subjekt.Oid = ^.Oid and (Druh = 0 or Druh = 4) and OniDluziNarMena>0].sum(OniDluziNarMena)")]
        public decimal CastkaNesplPohledavek
        {
            get { return AXEvaluateAlias<decimal>(); }
        }

		[AXBindable("Částka pohledávek po splatnosti", "n0")]
        [PersistentAlias("[<PolozkaSaldokonta>][Subjekt.Oid = ^.Oid and (Druh = 0 or Druh = 4) and OniDluziNarMena>0 and DatumSplatnosti<LocalDateTimeToday()].sum(OniDluziNarMena)")]
        public decimal CastkaPohledavekPoSplatnosti
        {
            get { return AXEvaluateAlias<decimal>(); }
        }

		[AXBindable("Částka nespl závazků", "n0")]
        [PersistentAlias("[<PolozkaSaldokonta>][Subjekt.Oid = ^.Oid and (Druh = 10 or Druh = 14) and MyDluzimeNarMena>0].sum(MyDluzimeNarMena)")]
        public decimal CastkaNesplZavazku
        {
            get { return AXEvaluateAlias<decimal>(); }
        }

		[AXBindable("Částka závazků po splatnosti", "n0")]
        [PersistentAlias("[<PolozkaSaldokonta>][Subjekt.Oid = ^.Oid and (Druh = 10 or Druh = 14) and MyDluzimeNarMena>0 and DatumSplatnosti<LocalDateTimeToday()].sum(MyDluzimeNarMena)")]
        public decimal CastkaZavazkuPoSplatnosti
        {
            get { return AXEvaluateAlias<decimal>(); }
        }

		[AXBindable("Ceník")]
        public Cenik Cenik
        {
            get { return GetMemberValue<Cenik>(nameof(Cenik), ref this._Cenik); }
            set { SetMemberValue(nameof(Cenik), value, ref this._Cenik); }
        }

		[AXBindable("Ceník 2")]
        public Cenik Cenik2
        {
            get { return GetMemberValue<Cenik>(nameof(Cenik2), ref this._Cenik2); }
            set { SetMemberValue(nameof(Cenik2), value, ref this._Cenik2); }
        }

		private Cenik _Cenik;
        private int _CreditCheck;

		[AXBindable("Dostupnost zboží skladem")]
		public DostupnostProduktu DostupnostSkladem
        {
            get { return GetMemberValue<DostupnostProduktu>(nameof(DostupnostSkladem), ref this._DostupnostSkladem); }
	        set { SetMemberValue(nameof(DostupnostSkladem), value, ref this._DostupnostSkladem); }
        }

		[AXBindable("Dostupnost zboží ne skladem")]
        public DostupnostProduktu DostupnostNeSkladem
        {
            get { return GetMemberValue<DostupnostProduktu>(nameof(DostupnostNeSkladem), ref this._DostupnostNeSkladem); }
            set { SetMemberValue(nameof(DostupnostNeSkladem), value, ref this._DostupnostNeSkladem); }
        }

        [AXBindable("CreditCheck")]
        public int CreditCheck
        {
            get { return GetMemberValue<int>(nameof(CreditCheck), ref this._CreditCheck); }
            set { SetMemberValue(nameof(CreditCheck), value, ref this._CreditCheck); }
        }

		[AXBindable("CreditCheck posl. ověření")]
        public DateTime? CreditCheckPosledniOvereni
        {
            get { return GetMemberValue<DateTime?>(nameof(CreditCheckPosledniOvereni), ref this._CreditCheckPosledniOvereni); }
            set { SetMemberValue(nameof(CreditCheckPosledniOvereni), value, ref this._CreditCheckPosledniOvereni); }
        }
		private DateTime? _CreditCheckPosledniOvereni;

		[AXBindable("CreditCheckSemafor")]
        [PersistentAlias("iif(CreditCheck=2,0,CreditCheck=3,-1,1)")]
        public int CreditCheckNaopak
        {
            get { return AXEvaluateAlias<int>(); }
        }

		[AXBindable("CiziID")]
        public string CiziID
        {
            get { return GetMemberValue<string>(nameof(CiziID), ref this._CiziID); }
            set { SetMemberValue(nameof(CiziID), value, ref this._CiziID); }
        }


		[AXBindable("Dny po splatnosti")]
        [PersistentAlias("[<PolozkaSaldokonta>][Subjekt.Oid = ^.Oid and (Druh = 0 or Druh = 4) and OniDluziNarMena>0 and DatumSplatnosti<LocalDateTimeToday()].Avg(DateDiffDay(DatumSplatnosti, LocalDateTimeToday()))")]
        public double DnyPoSplatnosti
        {
            get { return AXEvaluateAlias<double>(); }
        }

		[AXBindable("Dodací adresa")]
        [PersistentAlias("VychoziVazba.DodaciAdresa")]
        public PostovniAdresa DodaciAdresa
        {
            get { return AXEvaluateAlias<PostovniAdresa>(); }
        }

		private List<ElektronickaAdresa> _ElektronickeAdresy;
        public List<ElektronickaAdresa> ElektronickeAdresy
        {
            get
            {
                if (_ElektronickeAdresy == null)
                {
                    _ElektronickeAdresy = new List<ElektronickaAdresa>();
                    foreach (var v in Podsubjekty)
                    {
                        DejKontaktyVazby(v.Kontakty, _ElektronickeAdresy);
                        if (v.Podsubjekt != this)
                        {
                            DejKontaktyVazby(v.Podsubjekt.ElektronickeAdresy, _ElektronickeAdresy);
                        }
                    }
                    
                }

                return _ElektronickeAdresy;
                
            }
        }

		private List<PostovniAdresa> _PostovniAdresyOsoby;
        public List<PostovniAdresa> PostovniAdresyOsoby
        {
            get
            {
                if (_PostovniAdresyOsoby == null)
                {
                    _PostovniAdresyOsoby = new List<PostovniAdresa>();
                    foreach (var v in Vazby)
                    {
                        DejKontaktyVazby(v.Kontakty, _PostovniAdresyOsoby);
                    }
                }

                return _PostovniAdresyOsoby;

            }
        }

		private List<ElektronickaAdresa> _ElektronickeAdresyOsoby;
        public List<ElektronickaAdresa> ElektronickeAdresyOsoby
        {
            get
            {
                if (_ElektronickeAdresyOsoby == null)
                {
                    _ElektronickeAdresyOsoby = new List<ElektronickaAdresa>();
                    foreach (var v in Vazby)
                    {
                        DejKontaktyVazby(v.Kontakty, _ElektronickeAdresyOsoby);
                    }
                }

                return _ElektronickeAdresyOsoby;

            }
        }

		private List<Telefon> _TelefonniKontaktyOsoby;
        public List<Telefon> TelefonniKontaktyOsoby
        {
            get
            {
                if (_TelefonniKontaktyOsoby == null)
                {
                    _TelefonniKontaktyOsoby = new List<Telefon>();
                    foreach (var v in Vazby)
                    {
                        DejKontaktyVazby(v.Kontakty, _TelefonniKontaktyOsoby);
                    }
                }

                return _TelefonniKontaktyOsoby;

            }
        }

		[AXBindable("Firma")]
		[PersistentAlias("VychoziVazba.Firma")]
        public Firma Firma
        {
            get { return VychoziVazba?.Firma; }
            set
            {
                if (Firma != value && value != null)
                {
                    Firma valueS = value;
                    if (value.Session != this.Session)
                        valueS = this.Session.GetObjectByKey<Firma>(value.Oid);

                    if (VychoziVazba != null)
                    {
                        if (VychoziVazba.Nadsubjekt is Osoba)
                        {
                            VychoziVazba.Vychozi = false;
                            VychoziVazba = new VazbaOsoby(Session) { Nadsubjekt = valueS, Podsubjekt = this, Vychozi = true };
                        }
                        VychoziVazba.Nadsubjekt = valueS;
                    }
                    else
                    {
                        VychoziVazba = new VazbaOsoby(Session) { Nadsubjekt = valueS, Podsubjekt = this, Vychozi = true };

                    }

                    TriggerPropertyChanged(nameof(Firma));
                }
            }
        }

		[AXBindable("Image", Delayed = true)]
        [Delayed]
        public Byte[] Image
        {
            get
            {
                return (Byte[])GetDelayedPropertyValue("Image");
            }
            set
            {
                SetDelayedPropertyValue("Image", value);
            }
        }

		[AXBindable("GLN subjekt")]
        public string GlnSubjekt
        {
            get { return GetMemberValue<string>(nameof(GlnSubjekt), ref this._GlnSubjekt); }
            set { SetMemberValue(nameof(GlnSubjekt), value, ref this._GlnSubjekt); }
        }


		[AXBindable("EDI vyžaduje Order response")]
        public bool VyzadujeORDRSP
        {
            get { return GetMemberValue<bool>(nameof(VyzadujeORDRSP), ref this._VyzadujeORDRSP); }
            set { SetMemberValue(nameof(VyzadujeORDRSP), value, ref this._VyzadujeORDRSP); }
        }

		[AXBindable("Je dodavatel")]
        public bool JeDodavatel
        {
            get { return GetMemberValue<bool>(nameof(JeDodavatel), ref this._JeDodavatel); }
            set { SetMemberValue(nameof(JeDodavatel), value, ref this._JeDodavatel); }
        }

        [AXBindable("Zaměstnanec")]
        public Zamestnanec Zamestnanec
        {
            get { return GetMemberValue<Zamestnanec>(nameof(Zamestnanec)); }
            set { SetMemberValue(value, nameof(Zamestnanec)); }
        }

        [AXBindable("Výchozí práce")]
        public PolozkaPrace VychoziPrace
        {
            get { return GetMemberValue<PolozkaPrace>(nameof(VychoziPrace)); }
            set { SetMemberValue(value, nameof(VychoziPrace)); }
        }

        [AXBindable("Subdodavatel")]
        public Subdodavatel Subdodavatel
        {
            get { return GetMemberValue<Subdodavatel>(nameof(Subdodavatel)); }
            set { SetMemberValue(value, nameof(Subdodavatel)); }
        }

        [AXBindable("Je zaměstnanec?")]
        [PersistentAlias("[<Zamestnanec>][Osoba.Oid=^.Oid].exists()")]
        public bool JeZamestnanec
        {
            get { return AXEvaluateAliasCached<bool>(defaultVal: false); }
        }

        [AXBindable("Je subdodavatel?")]
        [PersistentAlias("[<Subdodavatel>][Subjekt.Oid=^.Oid].exists()")]
        public bool JeSubdodavatel
        {
            get { return AXEvaluateAliasCached<bool>(defaultVal: false); }
        }

        [AXBindable("Účet závazku")]
        public Ucet UcetZavazku
        {
            get { return GetMemberValue<Ucet>(nameof(UcetZavazku), ref this._UcetZavazku); }
            set { SetMemberValue(nameof(UcetZavazku), value, ref this._UcetZavazku); }
        }

		[AXBindable("Činnost")]
        public Cinnost Cinnost
        {
            get { return GetMemberValue<Cinnost>(nameof(Cinnost), ref this._Cinnost); }
            set { SetMemberValue(nameof(Cinnost), value, ref this._Cinnost); }
        }

		[AXBindable("Středisko")]
        public Stredisko Stredisko
        {
            get { return GetMemberValue<Stredisko>(nameof(Stredisko), ref this._Stredisko); }
            set { SetMemberValue(nameof(Stredisko), value, ref this._Stredisko); }
        }

		[AXBindable("Je odběratel")]
        public bool JeOdberatel
        {
            get { return GetMemberValue<bool>(nameof(JeOdberatel), ref this._JeOdberatel); }
            set { SetMemberValue(nameof(JeOdberatel), value, ref this._JeOdberatel); }
        }

		[AXBindable("NezahrnovatDoStatistikProdeju")]
        [Nullable(false)]
        public bool NezahrnovatDoStatistikProdeju
        {
            get { return GetMemberValue<bool>(nameof(NezahrnovatDoStatistikProdeju), ref this._NezahrnovatDoStatistikProdeju); }
            set { SetMemberValue(nameof(NezahrnovatDoStatistikProdeju), value, ref this._NezahrnovatDoStatistikProdeju); }
        }

		[AXBindable("Účet pohledávky")]
        public Ucet UcetPohledavky
        {
            get { return GetMemberValue<Ucet>(nameof(UcetPohledavky), ref this._UcetPohledavky); }
            set { SetMemberValue(nameof(UcetPohledavky), value, ref this._UcetPohledavky); }
        }

		[AXBindable("Prodej na fakturu?")]
        public bool ProdejNaFakturu
        {
            get { return GetMemberValue<bool>(nameof(ProdejNaFakturu), ref this._ProdejNaFakturu); }
            set { SetMemberValue(nameof(ProdejNaFakturu), value, ref this._ProdejNaFakturu); }
        }

		[AXBindable("Fakturovat na")]
        public Subjekt FakturovatNaSubjekt
        {
            get { return GetMemberValue<Subjekt>(nameof(FakturovatNaSubjekt), ref this._FakturovatNaSubjekt); }
            set { SetMemberValue(nameof(FakturovatNaSubjekt), value, ref this._FakturovatNaSubjekt); }
        }

        [AXBindable("Fakturovat na firmu")]
        [NonPersistent]
        public Firma FakturovatNaFirmu
        {
            get
            {
                Firma fakturovatNa = null;

                if (this.FakturovatNaSubjekt is Firma fakForma)
                    fakturovatNa = fakForma;

                return fakturovatNa;
            }
        }

		[AXBindable("Nevyžadovat jistinu?")]
        public bool NepozadovatJistinu
        {
            get { return GetMemberValue<bool>(nameof(NepozadovatJistinu), ref this._NepozadovatJistinu); }
            set { SetMemberValue(nameof(NepozadovatJistinu), value, ref this._NepozadovatJistinu); }
        }

		[AXBindable("Zatřídění")]
		[Association("Subjekt-Kategorie"), PevnaVazba]
        public XPCollection<VazbaSubjektKategorie> Kategorie
        {
            get { return GetCollection<VazbaSubjektKategorie>(nameof(Kategorie)); }
        }

		[AXBindable("Kód subjektu")]
        public String Kod
        {
            get { return GetMemberValue<string>(nameof(Kod), ref this._Kod); }
            set { SetMemberValue(nameof(Kod), value, ref this._Kod); }
        }

		[AXBindable("IdEshop")]
        public string IdEshop
        {
            get { return GetMemberValue<string>(nameof(IdEshop), ref this._IdEshop); }
            set { SetMemberValue(nameof(IdEshop), value, ref this._IdEshop); }
        }


		[AXBindable("Registrovaný na eshopu")]
        public bool RegistrovanyNaEshopu
        {
            get { return GetMemberValue<bool>(nameof(RegistrovanyNaEshopu), ref this._RegistrovanyNaEshopu); }
            set { SetMemberValue(nameof(RegistrovanyNaEshopu), value, ref this._RegistrovanyNaEshopu); }
        }

		[AXBindable("Riskantni")]
        public bool Riskantni
        {
            get { return GetMemberValue<bool>(nameof(Riskantni), ref this._Riskantni); }
            set { SetMemberValue(nameof(Riskantni), value, ref this._Riskantni); }
        }


		private Cinnost _Cinnost;

		[AXBindable("Kontaktní informace")]
        [PersistentAlias("VychoziVazba.KontaktniInformace")]
        public string KontaktniInformace
        {
            get { return AXEvaluateAlias<string>(); }
        }

		[NonPersistent]
        [AXBindable("Kontaktní informace")]
        public string KontaktniInformace1
        {
            get
            {
                string info = null;
                if (VychoziVazba != null)
                {
                    foreach (var k in VychoziVazba.Kontakty)
                    {
                        if (k is Telefon tel)
                        {
                            if (tel.Cislo != null)
                                if (tel.Kategorie.Count(x => x.SystemovaKategorie == SystemoveKategorieKontaktuEnum.Telefon_1 || x.SystemovaKategorie == SystemoveKategorieKontaktuEnum.Telefon_2) > 0)
                                    info = info + "T: " + tel.Cislo.Trim() + " ";
                        }
                    }

                    foreach (var k in VychoziVazba.Kontakty)
                    {
                        if (k is ElektronickaAdresa email)
                        {
                            if (email.Email != null)
                                if (email.Kategorie.Count(x => x.SystemovaKategorie == SystemoveKategorieKontaktuEnum.Email) > 0)
                                    info = info + "E: " + email.Email.Trim() + " ";
                        }
                    }
                }
                return info;
            }
        }

        public XPCollection<KontakBase> Kontakty
        {
            get 
            {
                if (VychoziVazba != null)
                    return VychoziVazba.Kontakty;

                return null;
            }
        }
       
        [AXBindable("Korespondenční adresa")]
        [PersistentAlias("VychoziVazba.KorespondencniAdresa")]
        public PostovniAdresa KorespondencniAdresa
        {
            get { return AXEvaluateAlias<PostovniAdresa>(); }
        }

		[NonPersistent]
        [AXBindable("Označení partnera")]
        public string NazevProvozovny
        {
            get
            {
                if (this is Firma)
                    return "Centrála";
                else if (this is Pobocka)
                    return Zkratka;
                else if (this is Osoba)
                    return "Osoba";

                return "";
            }
        }


		[Association("Subjekt-Nettoceny"), AXBindable("Netto ceny")]
        [PevnaVazba]
        public XPCollection<NettocenaProSubjekt> Nettoceny
        {
            get { return GetCollection<NettocenaProSubjekt>(nameof(Nettoceny)); }
        }


		[AXBindable("Obchodní zástupce")]
        public ObchodniZastupce ObchodniZastupce
        {
            get { return GetMemberValue<ObchodniZastupce>(nameof(ObchodniZastupce), ref this._ObchodniZastupce); }
            set { SetMemberValue(nameof(ObchodniZastupce), value, ref this._ObchodniZastupce); }
        }

		private byte[] _ObrazekPodpisSubjektu;
        private bool subjektNacten = false;
        [AXBindable("Obrázek podpis")]
        [NonPersistent]
        [MemberDesignTimeVisibility(true)]
        public byte[] ObrazekPodpis
        {
            get
            {
                if (!subjektNacten)
                    Task.Run(() => nactiSubjekt()).GetAwaiter().GetResult();

                return _ObrazekPodpisSubjektu;
            }
        }

        private byte[] _ObrazekRazitkoSubjektu1;
        private byte[] _ObrazekRazitkoSubjektu2;

        [AXBindable("Obrázek razítko")]
        [NonPersistent]
        [MemberDesignTimeVisibility(true)]
        public byte[] ObrazekRazitko1
        {
            get
            {
                if (!subjektNacten)
                    Task.Run(() => nactiSubjekt()).GetAwaiter().GetResult();
                return _ObrazekRazitkoSubjektu1;
            }
        }

        [AXBindable("Obrázek razítko subjektu")]
        [NonPersistent]
        [MemberDesignTimeVisibility(true)]
        public byte[] ObrazekRazitko2
        {
            get
            {
                if (!subjektNacten)
                    Task.Run(() => nactiSubjekt()).GetAwaiter().GetResult();

                return _ObrazekRazitkoSubjektu2;
            }
        }

        private async Task nactiSubjekt()
        {
            subjektNacten = true;

            try
            {
                

                if (this.GUID != null)
                {
                    var subjektGuid = this.GUID.GUID;
                    var stamp1 = Session.Query<SouborVeSlozce>()
                                    .Where(x => x.Slozka.Objekt.GUID == subjektGuid && x.Soubor.Nazev.ToLower() == "stamp1")
                                    .Select(x => x.Soubor.AktualniVerze)
                                    .FirstOrDefault();
                    if (stamp1 != null)
                    {
                        using (var f = await stamp1.Stahnout())
                        {
                            _ObrazekRazitkoSubjektu1 = f.ToByteArray();
                        }
                    }

                    var stamp2 = Session.Query<SouborVeSlozce>()
                            .Where(x => x.Slozka.Objekt.GUID == subjektGuid && x.Soubor.Nazev.ToLower() == "stamp2")
                            .Select(x => x.Soubor.AktualniVerze)
                            .FirstOrDefault();
                    if (stamp2 != null)
                    {
                        using (var f = await stamp2.Stahnout())
                        {
                            _ObrazekRazitkoSubjektu2 = f.ToByteArray();
                        }
                    }

                    var signature = Session.Query<SouborVeSlozce>()
                                    .Where(x => x.Slozka.Objekt.GUID == subjektGuid && x.Soubor.Nazev.ToLower() == "signature")
                                    .Select(x => x.Soubor.AktualniVerze)
                                    .FirstOrDefault();
                    if (signature != null)
                    {
                        using (var f = await signature.Stahnout())
                        {
                            _ObrazekPodpisSubjektu = f.ToByteArray();
                        }
                    }
                }
            }
            catch (Exception ex) { ex.LogException(); }
        }

        [NonPersistent]
        [AXBindable("Text pobočky")]
        public string TextPobocky
        {
            get
            {
                if (this is Pobocka)
                    return "pobočka " + (this as Pobocka).Nazev;

                return null;
            }
        }

        [AXBindable("Pobočka")]
        [PersistentAlias("VychoziVazba.Pobocka")]
        public Pobocka Pobocka
        {
            get 
            {
                if (this is Pobocka)
                    return (this as Pobocka);
                else
                    return AXEvaluateAlias<Pobocka>(); 
            }
            set
            {
                if (this is Osoba && this.Pobocka != value)
                {

                    if (value != null)
                    {
                        Pobocka valueS;
                        if (value.Session != this.Session)
                            valueS = this.Session.GetObjectByKey<Pobocka>(value.Oid);
                        else
                            valueS = value;

                        if (VychoziVazba != null)
                        {
                            VychoziVazba.Nadsubjekt = valueS;
                        }
                        else
                        {
                            VazbaOsoby vo = new VazbaOsoby(Session) { Nadsubjekt = valueS };
                            Vazby.Add(vo);
                            vo.Vychozi = true;
                        }
                        if (VychoziVazba != null)
                            VychoziVazba.ResetCachedValues();
                    }
                    else if (this.Pobocka != null && this.Firma != null)
                    {
                        VychoziVazba.Nadsubjekt = this.Firma;
                    }

                    VychoziVazba?.ResetCachedValues();
                    ResetCachedValues();
                    TriggerPropertyChanged(nameof(Firma));
                    TriggerPropertyChanged(nameof(Pobocka));
                }
            }
        }

		[AXBindable("Počet nespl pohledávek")]
        [PersistentAlias("[<PolozkaSaldokonta>][Subjekt.Oid = ^.Oid and (Druh = 0 or Druh = 4) and OniDluziNarMena>0].Count()")]
        public int PocetNesplPohledavek
        {
            get { return AXEvaluateAlias<int>(); }
        }

		[AXBindable("Počet pohledávek po splatnosti")]
        [PersistentAlias("[<PolozkaSaldokonta>][Subjekt.Oid = ^.Oid and (Druh = 0 or Druh = 4) and OniDluziNarMena>0 and DatumSplatnosti<LocalDateTimeToday()].Count()")]
        public int PocetPohledavekPoSplatnosti
        {
            get { return AXEvaluateAlias<int>(); }
        }

		[AXBindable("Počet nespl závazků")]
        [PersistentAlias("[<PolozkaSaldokonta>][Subjekt.Oid = ^.Oid and (Druh = 10 or Druh = 14) and MyDluzimeNarMena>0].Count()")]
        public int PocetNesplZavazku
        {
            get { return AXEvaluateAlias<int>(); }
        }

		[AXBindable("Počet závazků po splatnosti")]
        [PersistentAlias("[<PolozkaSaldokonta>][Subjekt.Oid = ^.Oid and (Druh = 10 or Druh = 14) and MyDluzimeNarMena>0 and DatumSplatnosti<LocalDateTimeToday()].Count()")]
        public int PocetZavazkuPoSplatnosti
        {
            get { return AXEvaluateAlias<int>(); }
        }

		[AXBindable("Počet účelů zpracování")]
        [PersistentAlias("[<ZpracovaniOsobnichUdaju>][Subjekt.Oid = ^.Oid and (PlatnyDo>=LocalDateTimeToday() or IsNull(PlatnyDo))].Count()")]
        public int PocetUceluZpracovani
        {
            get { return AXEvaluateAlias<int>(); }
        }

        [Association("Subjekt-Nadsubjekt"), NeKopirovat]
        [AXBindable("Podsubjekty")]
        [PevnaVazba]
		public XPCollection<VazbaOsoby> Podsubjekty
		{
			get { return GetCollection<VazbaOsoby>(nameof(Podsubjekty)); }
		}

		[AXBindable("Popis")]
        [Size(SizeAttribute.Unlimited)]
        public string Popis
        {
            get { return GetMemberValue<string>(nameof(Popis), ref this._Popis); }
            set { SetMemberValue(nameof(Popis), value, ref this._Popis); }
        }

        public IEnumerable<PostovniAdresa> PostovniAdresy
        {
            get { return VychoziVazba?.Kontakty.Where(x => x is PostovniAdresa).Cast<PostovniAdresa>().ToList(); }
        }

		[AXBindable("Právní subjekt")]
        [PersistentAlias("Iif(IsExactType(This,'Alvilia.Aplikace.Pobocka'), VychoziVazba.Nadsubjekt, This)")]
        public Subjekt PravniSubjekt
        {
            get { return AXEvaluateAlias<Subjekt>(); }
        }

        [AXBindable("Produkty")]
        [Association("Subjekt-Produkty"), PevnaVazba]
		public XPCollection<SubjektProProdukt> Produkty
		{
			get { return GetCollection<SubjektProProdukt>(nameof(Produkty)); }
		}

		[AXBindable("Průměrná doba splatnosti")]
        [PersistentAlias(@"[<PolozkaSaldokonta>][Subjekt.Oid = ^.Oid and (Druh = 0 or Druh = 4) and DatumVzniku is not null and DatumSplatnosti is not null].Avg(DateDiffDay(DatumVzniku,DatumSplatnosti))")]
        public double PrumernaSplatnost
        {
            get { return AXEvaluateAlias<double>(); }
        }

		[AXBindable("Průměrná doba úhrady")]
        [PersistentAlias(@"[<PolozkaSaldokonta>][Subjekt.Oid = ^.Oid and (Druh = 0 or Druh = 4) and DatumVzniku is not null and DatumUhrady is not null].Avg(DateDiffDay(DatumVzniku,DatumUhrady))")]
        public double PrumerneDnyDoUhrady
        {
            get { return AXEvaluateAlias<double>(); }
        }

		[AXBindable("Rezerva1")]
        [Size(512)]
        public String Rezerva1
        {
            get { return GetMemberValue<string>(nameof(Rezerva1), ref this._Rezerva1); }
            set { SetMemberValue(nameof(Rezerva1), value, ref this._Rezerva1); }
        }

		[AXBindable("Rezerva2")]
        [Size(512)]
        public string Rezerva2
        {
            get { return GetMemberValue<string>(nameof(Rezerva2), ref this._Rezerva2); }
            set { SetMemberValue(nameof(Rezerva2), value, ref this._Rezerva2); }
        }

		[AXBindable("Rezerva3")]
        [Size(SizeAttribute.Unlimited)]
        public string Rezerva3
        {
            get { return GetMemberValue<string>(nameof(Rezerva3), ref this._Rezerva3); }
            set { SetMemberValue(nameof(Rezerva3), value, ref this._Rezerva3); }
        }

		[AXBindable("Rezerva4")]
        [Size(SizeAttribute.Unlimited)]
        public string Rezerva4
        {
            get { return GetMemberValue<string>(nameof(Rezerva4), ref this._Rezerva4); }
            set { SetMemberValue(nameof(Rezerva4), value, ref this._Rezerva4); }
        }

		[AXBindable("AnoNe1")]
        [NeKopirovat]
        public bool AnoNe1
        {
            get { return GetMemberValue<bool>(nameof(AnoNe1), ref this._AnoNe1); }
            set { SetMemberValue(nameof(AnoNe1), value, ref this._AnoNe1); }
        }

		[AXBindable("AnoNe2")]
        [NeKopirovat]
        public bool AnoNe2
        {
            get { return GetMemberValue<bool>(nameof(AnoNe2), ref this._AnoNe2); }
            set { SetMemberValue(nameof(AnoNe2), value, ref this._AnoNe2); }
        }

		[NonPersistent]
        [AXBindable("Rozšířený název")]
        public string RozsirenyNazev
        {
            get
            {
                if (this is Firma)
                {
                    Firma fir = (Firma)this;
                    return $"{fir.Zkratka}, Ič{fir.Ico}";
                }
                else if (this is Pobocka)
                {
                    Pobocka pob = (Pobocka)this;
                    var firma = pob.Firma;
                    return $"{pob.Zkratka}, Ič {firma.Ico}";
                }
                else if (this is Osoba)
                {
                    Osoba os = (Osoba)this;
                    return os.CeleJmeno;
                }

                return base.DejKratkyPopis();
            }
        }

		[AXBindable("Reporty")]
		[Association("Subjekt-Report"), PevnaVazba]
        public XPCollection<ReportSubjektu> Reporty
        {
            get { return GetCollection<ReportSubjektu>(nameof(Reporty)); }
        }

		[AXBindable("Sídlo")]
        [PersistentAlias("VychoziVazba.Sidlo")]
        public PostovniAdresa Sidlo
        {
            get { return AXEvaluateAlias<PostovniAdresa>(); }
        }



		[AXBindable("Sleva")]
        public decimal Sleva
        {
            get { return GetMemberValue<decimal>(nameof(Sleva), ref this._Sleva); }
            set { SetMemberValue(nameof(Sleva), value, ref this._Sleva); }
        }

		[Association("Subjekt-Slevy"), AXBindable("Slevy")]
        [PevnaVazba]
        public XPCollection<SlevaProSubjekt> Slevy
        {
            get 
            {
                var kol = GetCollection<SlevaProSubjekt>(nameof(Slevy));
                NactiFakeSlevy(kol);
                return kol;
            }
        }

        [Association("Subjekt-SlevaNaPujcovne"), AXBindable("Slevy na půjčovné")]
        [PevnaVazba]
        public XPCollection<SlevaNaPujcovne> SlevyNaPujcovne
        {
            get { return GetCollection<SlevaNaPujcovne>(nameof(SlevyNaPujcovne)); }
        }

		internal bool? fakeslevy = false;
        public void NactiFakeSlevy(XPCollection<SlevaProSubjekt> slevy = null)
        {
            if (slevy == null)
            {
                if (fakeslevy == null)
                    fakeslevy = false;
                return;
            }
            if (fakeslevy == false)
            {
                if (this.DatovyProstor?.Editable ?? false)
                {
                    fakeslevy = true;
                    var oids = slevy.Where(x => x.SkupinaSlevy != null).Select(x => x.SkupinaSlevy.Oid).ToList();
                    foreach (var s in Session.Query<SkupinaSlevy>()
                                 .Where(x => x.NabizetVSubjektu == true && !oids.Contains(x.Oid))
                                 .ToList())
                    {
                        SlevaProSubjekt spr = new SlevaProSubjekt(Session) { SkupinaSlevy = s };
                        slevy.Add(spr);
                        spr.Fake = true;
                    }
                }
            }
        }
       

		[AXBindable("Smlouva")]
        public string Smlouva
        {
            get { return GetMemberValue<string>(nameof(Smlouva), ref this._Smlouva); }
            set { SetMemberValue(nameof(Smlouva), value, ref this._Smlouva); }
        }

		[AXBindable("Dodací lhůta dny")]
        public int DodaciLhutaDny
        {
            get { return GetMemberValue<int>(nameof(DodaciLhutaDny), ref this._DodaciLhutaDny); }
            set { SetMemberValue(nameof(DodaciLhutaDny), value, ref this._DodaciLhutaDny); }
        }

		[AXBindable("Typ")]
        public TypSubjektu Typ
        {
            get { return GetMemberValue<TypSubjektu>(nameof(Typ), ref this._Typ); }
            set { SetMemberValue(nameof(Typ), value, ref this._Typ); }
        }

		[AXBindable("Splatnost")]
        public int Splatnost
        {
            get { return GetMemberValue<int>(nameof(Splatnost), ref this._Splatnost); }
            set { SetMemberValue(nameof(Splatnost), value, ref this._Splatnost); }
        }

		[AXBindable("Rabat")]
        public double Rabat
        {
            get { return GetMemberValue<double>(nameof(Rabat), ref this._Rabat); }
            set { SetMemberValue(nameof(Rabat), value, ref this._Rabat); }
        }

		[AXBindable("Limit pohledávek", "c0")]
        public decimal LimitPohledavek
        {
            get { return GetMemberValue<decimal>(nameof(LimitPohledavek), ref this._LimitPohledavek); }
            set { SetMemberValue(nameof(LimitPohledavek), value, ref this._LimitPohledavek); }
        }

		[AXBindable("Limit pohledávek po spl", "c0")]
        public decimal LimitPohledavek2
        {
            get { return GetMemberValue<decimal>(nameof(LimitPohledavek2), ref this._LimitPohledavek2); }
            set { SetMemberValue(nameof(LimitPohledavek2), value, ref this._LimitPohledavek2); }
        }

		[AXBindable("LimitPohledavekDny")]
        public int LimitPohledavekDny
        {
            get { return GetMemberValue<int>(nameof(LimitPohledavekDny), ref this._LimitPohledavekDny); }
            set { SetMemberValue(nameof(LimitPohledavekDny), value, ref this._LimitPohledavekDny); }
        }

		[AXBindable("Uživatel")]
        [PersistentAlias("[<Uzivatel>][Oid=[<Uzivatel>][Subjekt.Oid=^.^.Oid].Max(Oid)].Single()")]
        public Uzivatel Uzivatel
        {
            get { return AXEvaluateAlias<Uzivatel>(); }
        }


		[AXBindable("Přihlášený uživatel?")]
        [PersistentAlias("[<Uzivatel>][Subjekt.Oid=^.Oid].Max(JePrihlasenyUzivatel)")]
        public bool JePrihlasenyUzivatel
        {
            get { return AXEvaluateAlias<bool>(); }
        }

        [AXBindable("Bankovní účet náš")]
        public BankovniUcet BankovniUcetNas
        {
            get { return GetMemberValue<BankovniUcet>(nameof(BankovniUcetNas), ref this._BankovniUcetNas); }
            set { SetMemberValue(nameof(BankovniUcetNas), value, ref this._BankovniUcetNas); }
        }

		[AXBindable("Pin k šifrování dokumentů")]
        [Sensitive]
        public string Pin
        {
            get { return GetMemberValue<string>(nameof(Pin), ref this._Pin); }
            set { SetMemberValue(nameof(Pin), value, ref this._Pin); }
        }

		[AXBindable("Nepřepisovat hlavičkové údaje")]
        public bool NeprepisovatHlavickoveUdaje
        {
            get { return GetMemberValue<bool>(nameof(NeprepisovatHlavickoveUdaje), ref this._NeprepisovatHlavickoveUdaje); }
            set { SetMemberValue(nameof(NeprepisovatHlavickoveUdaje), value, ref this._NeprepisovatHlavickoveUdaje); }
        }

        [NonPersistent]
        public VazbaOsoby VazbaIdentity
        {
            get
            {
                return Vazby.FirstOrDefault(x => x.Podsubjekt == this && x.Nadsubjekt == this);
            }
        }

		[Association("Subjekt-Podsubjekt"), AXBindable("Vazby"), NeKopirovat]
        [PevnaVazba]
		public XPCollection<VazbaOsoby> Vazby
		{
			get { return GetCollection<VazbaOsoby>(nameof(Vazby)); }
		}

		[AXBindable("Email")]
        [PersistentAlias("VychoziVazba.Email")]
        public ElektronickaAdresa VychoziEmail
        {
            get { return AXEvaluateAlias<ElektronickaAdresa>(); }
        }

		[AXBindable("Telefon")]
        [PersistentAlias("VychoziVazba.Telefon1")]
        public Telefon VychoziTelefon
        {
            get { return AXEvaluateAlias<Telefon>(); }
        }

		[AXBindable("Telefon 1")]
        [PersistentAlias("VychoziVazba.Telefon1")]
        public Telefon VychoziTelefon1
        {
            get { return AXEvaluateAlias<Telefon>(); }
        }

		[AXBindable("Telefon 2")]
        [PersistentAlias("VychoziVazba.Telefon2")]
        public Telefon VychoziTelefon2
        {
            get { return AXEvaluateAlias<Telefon>(); }
        }

		[AXBindable("VychoziVazba"), PevnaVazba, NeKopirovat]
        public VazbaOsoby VychoziVazba
        {
            get { return GetMemberValue<VazbaOsoby>(nameof(VychoziVazba), ref this._VychoziVazba); }
            set { SetMemberValue(nameof(VychoziVazba), value, ref this._VychoziVazba); }
        }

		[AXBindable("Zdroj")]
        public ZdrojZiskaniSubjektu Zdroj
        {
            get { return GetMemberValue<ZdrojZiskaniSubjektu>(nameof(Zdroj), ref this._Zdroj); }
            set { SetMemberValue(nameof(Zdroj), value, ref this._Zdroj); }
        }

		[AXBindable("Zkratka")]
        public string Zkratka
        {
            get { return GetMemberValue<string>(nameof(Zkratka), ref this._Zkratka); }
            set { SetMemberValue(nameof(Zkratka), value, ref this._Zkratka); }
        }

		[AXBindable("Způsob úhrady")]
        public ZpusobUhrady ZpusobUhrady
        {
            get { return GetMemberValue<ZpusobUhrady>(nameof(ZpusobUhrady), ref this._ZpusobUhrady); }
            set { SetMemberValue(nameof(ZpusobUhrady), value, ref this._ZpusobUhrady); }
        }

		[AXBindable("Typ DL")]
        public TypDodacihoListuEnum? TypDL
        {
            get { return GetMemberValue<TypDodacihoListuEnum?>(nameof(TypDL), ref this._TypDL); }
            set { SetMemberValue(nameof(TypDL), value, ref this._TypDL); }
        }

		[AXBindable("Způsob dodání")]
        public ZpusobDodani ZpusobDodani
        {
            get { return GetMemberValue<ZpusobDodani>(nameof(ZpusobDodani), ref this._ZpusobDodani); }
            set { SetMemberValue(nameof(ZpusobDodani), value, ref this._ZpusobDodani); }
        }

		[AXBindable("TypPrepravy")]
        public TypPrepravy TypPrepravy
        {
            get { return GetMemberValue<TypPrepravy>(nameof(TypPrepravy), ref this._TypPrepravy); }
            set { SetMemberValue(nameof(TypPrepravy), value, ref this._TypPrepravy); }
        }

		[AXBindable("Je subjekt GDPR")]
        public bool GDPR
        {
            get { return GetMemberValue<bool>(nameof(GDPR), ref this._GDPR); }
            set { SetMemberValue(nameof(GDPR), value, ref this._GDPR); }
        }

		[AXBindable("Datová schránka")]
        public string DatovaSchranka
        {
            get { return GetMemberValue<string>(nameof(DatovaSchranka), ref this._DatovaSchranka); }
            set { SetMemberValue(nameof(DatovaSchranka), value, ref this._DatovaSchranka); }
        }


        [Association("Subjekt-Doklady")]
        [AXBindable("Doklady")]
        public XPCollection<Doklad> Doklady
        {
            get;
            set;
        }

        [Association("Subjekt-Saldo")]
        [AXBindable("Saldo")]
        public XPCollection<PolozkaSaldokonta> Saldo
        {
            get;
            set;
        }

		[AXBindable("Účely zpracování")]
		[Association("Subjekt-UcelZpracovani"), PevnaVazba, NeKopirovat]
        public XPCollection<ZpracovaniOsobnichUdaju> UcelyZpracovani
        {
            get { return GetCollection<ZpracovaniOsobnichUdaju>(nameof(UcelyZpracovani)); }
        }

        #region Přiřazení strojů z půjčovny

		[AXBindable("Min. zápůjčka 1 den")]
        public bool PujcovnaMinimalneDen
        {
            get { return GetMemberValue<bool>(nameof(PujcovnaMinimalneDen), ref this._PujcovnaMinimalneDen); }
            set { SetMemberValue(nameof(PujcovnaMinimalneDen), value, ref this._PujcovnaMinimalneDen); }
        }

		[AXBindable("Neděle zdarma")]
        public bool PujcovnaNedeleZdarma
        {
            get { return GetMemberValue<bool>(nameof(PujcovnaNedeleZdarma), ref this._PujcovnaNedeleZdarma); }
            set { SetMemberValue(nameof(PujcovnaNedeleZdarma), value, ref this._PujcovnaNedeleZdarma); }
        }

		[AXBindable("Soboty zdarma")]
        public bool PujcovnaSobotyZdarma
        {
            get { return GetMemberValue<bool>(nameof(PujcovnaSobotyZdarma), ref this._PujcovnaSobotyZdarma); }
            set { SetMemberValue(nameof(PujcovnaSobotyZdarma), value, ref this._PujcovnaSobotyZdarma); }
        }

		[AXBindable("Svátky zdarma")]
        public bool PujcovnaSvatkyZdarma
        {
            get { return GetMemberValue<bool>(nameof(PujcovnaSvatkyZdarma), ref this._PujcovnaSvatkyZdarma); }
            set { SetMemberValue(nameof(PujcovnaSvatkyZdarma), value, ref this._PujcovnaSvatkyZdarma); }
        }

		[AXBindable("Min. sleva půjčovny")]
        public float MinimalniSLevaPujcovna
        {
            get { return GetMemberValue<float>(nameof(MinimalniSLevaPujcovna), ref this._MinimalniSLevaPujcovna); }
            set { SetMemberValue(nameof(MinimalniSLevaPujcovna), value, ref this._MinimalniSLevaPujcovna); }
        }

		[AXBindable("Pojistit zápůjčky")]
        public bool PojistitZapujcky
        {
            get { return GetMemberValue<bool>(nameof(PojistitZapujcky), ref this._PojistitZapujcky); }
            set { SetMemberValue(nameof(PojistitZapujcky), value, ref this._PojistitZapujcky); }
        }

		[AXBindable("S protokolem předání?")]
        public bool PredaniSProtokolem
        {
            get { return GetMemberValue<bool>(nameof(PredaniSProtokolem), ref this._PredaniSProtokolem); }
            set { SetMemberValue(nameof(PredaniSProtokolem), value, ref this._PredaniSProtokolem); }
        }

		[AXBindable("Průběžné vyúčt. zápůj.")]
        public VariantaPrubeznehoVyuctovaniEnum? PrubezneVyctovaniZapujcky
        {
            get { return GetMemberValue<VariantaPrubeznehoVyuctovaniEnum?>(nameof(PrubezneVyctovaniZapujcky), ref this._PrubezneVyctovaniZapujcky); }
            set { SetMemberValue(nameof(PrubezneVyctovaniZapujcky), value, ref this._PrubezneVyctovaniZapujcky); }
        }

		[AXBindable("Pojištění procent")]
        public decimal PojisteniProcent
        {
            get { return GetMemberValue<decimal>(nameof(PojisteniProcent), ref this._PojisteniProcent); }
            set { SetMemberValue(nameof(PojisteniProcent), value, ref this._PojisteniProcent); }
        }

		[AXBindable("Varianta fakturace DL")]
        public ZpusobFakturaceDLEnum ZpusobFakturaceDL
        {
            get { return GetMemberValue<ZpusobFakturaceDLEnum>(nameof(ZpusobFakturaceDL), ref this._ZpusobFakturaceDL); }
            set { SetMemberValue(nameof(ZpusobFakturaceDL), value, ref this._ZpusobFakturaceDL); }
        }

		[AXBindable("Varianta fakt. zápůjčky")]
        public VariantaHromadneFakturace? VariantaFakturaceZapujcky
        {
            get { return GetMemberValue<VariantaHromadneFakturace?>(nameof(VariantaFakturaceZapujcky), ref this._ZpusobFakturaceZapujcky); }
            set { SetMemberValue(nameof(VariantaFakturaceZapujcky), value, ref this._ZpusobFakturaceZapujcky); }
        }

		[AXBindable("Fakturační skupina")]
        public string FakturacniSkupina
        {
            get { return GetMemberValue<string>(nameof(FakturacniSkupina), ref this._FakturacniSkupina); }
            set { SetMemberValue(nameof(FakturacniSkupina), value, ref this._FakturacniSkupina); }
        }

		[AXBindable("Cizí zakázky")]
		[Association("Subjekt-CiziZakazka"), PevnaVazba, NeKopirovat]
        public XPCollection<CiziZakazka> CiziZakazky
        {
            get { return GetCollection<CiziZakazka>(nameof(CiziZakazky)); }
        }

		[AXBindable("Fakturace zápůjčky ihned")]
        public bool FakturaceZapujckyIhned
        {
            get { return GetMemberValue<bool>(nameof(FakturaceZapujckyIhned), ref this._FakturaceZapujckyIhned); }
            set { SetMemberValue(nameof(FakturaceZapujckyIhned), value, ref this._FakturaceZapujckyIhned); }
        }

		[AXBindable("Varianta dny zápůjčky")]
        public VariantaDnyZapujckyEnum VariantaDnyZapujcky
        {
            get { return GetMemberValue<VariantaDnyZapujckyEnum>(nameof(VariantaDnyZapujcky), ref this._VariantaDnyZapujcky); }
            set { SetMemberValue(nameof(VariantaDnyZapujcky), value, ref this._VariantaDnyZapujcky); }
        }

		[AXBindable("autOV - Interval ve dnech ")]
        public int? IntervalAutomatickeOV
        {
            get { return GetMemberValue<int?>(nameof(IntervalAutomatickeOV), ref this._IntervalAutomatickeOV); }
            set { SetMemberValue(nameof(IntervalAutomatickeOV), value, ref this._IntervalAutomatickeOV); }
        }

		[AXBindable("autOV - rozdělit podle skladu")]
        public bool RozdelovatOVPodleSkladu
        {
            get { return GetMemberValue<bool>(nameof(RozdelovatOVPodleSkladu), ref this._RozdelovatOVPodleSkladu); }
            set { SetMemberValue(nameof(RozdelovatOVPodleSkladu), value, ref this._RozdelovatOVPodleSkladu); }
        }

		[AXBindable("autOV - odesílat emailem")]
        public bool OdesilatAutomatckeOVEmailem
        {
            get { return GetMemberValue<bool>(nameof(OdesilatAutomatckeOVEmailem), ref this._OdesilatAutomatckeOVEmailem); }
            set { SetMemberValue(nameof(OdesilatAutomatckeOVEmailem), value, ref this._OdesilatAutomatckeOVEmailem); }
        }

		[AXBindable("Protokol půjčovny aut.odesl.emailem")]
        public bool AutomatickyOdeslatProtokolyZapujckyEmailem
        {
            get { return GetMemberValue<bool>(nameof(AutomatickyOdeslatProtokolyZapujckyEmailem), ref this._AutomatickyOdeslatProtokolyZapujckyEmailemm); }
            set { SetMemberValue(nameof(AutomatickyOdeslatProtokolyZapujckyEmailem), value, ref this._AutomatickyOdeslatProtokolyZapujckyEmailemm); }
        }

		[AXBindable("ID datové schránky")]
        public string IDDatoveSchranky
        {
            get { return GetMemberValue<string>(nameof(IDDatoveSchranky), ref this._IDDatoveSchranky); }
            set { SetMemberValue(nameof(IDDatoveSchranky), value, ref this._IDDatoveSchranky); }
        }

		[AXBindable("Odesílat FV bez ISDOC")]
        public bool OdesilatFVBezISDOC
        {
            get { return GetMemberValue<bool>(nameof(OdesilatFVBezISDOC), ref this._OdesilatFVBezISDOC); }
            set { SetMemberValue(nameof(OdesilatFVBezISDOC), value, ref this._OdesilatFVBezISDOC); }
        }

        #endregion

        [PersistentAlias("Kategorie.StringAgg(Kategorie.Nazev)")]
        [AXBindable("V kategoriích")]
        public string VKategoriich
        {
            get { return string.Join(", ",Kategorie?.Select(x => x.Kategorie.Nazev)); }
        }

        [AXBindable("Servisní technik?")]
        [Nullable(false)]
        [DefaultValue(false)]
        public bool ServisniTechnik
        {
            get { return GetMemberValue<bool>(nameof(ServisniTechnik), ref this._ServisniTechnik); }
            set { SetMemberValue(nameof(ServisniTechnik), value, ref this._ServisniTechnik); }
        }
        private bool _ServisniTechnik;

    }
}
