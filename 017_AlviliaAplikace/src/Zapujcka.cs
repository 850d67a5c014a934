/*
 * Zapujcka is an XPO object derived from Zakazka that holds the data of one "Zápůjčka" record:
 * reservation and transport dates, deposit sums, prices, identity-document texts, and the two
 * collections Radky and DokladyZapujcky. Many read-only properties are PersistentAlias expressions
 * that sum or pick values from those collections in queries, and some also have in-memory getters
 * that walk Radky and their RadkyVyuctovani instead. The dej… methods return a Vydejka, Prijemka,
 * DodaciList or PokladniDoklad for a date. Where the method reuses documents, it looks for an
 * existing one first; otherwise it creates one through Doklad.Poridit from the RadaDokladu whose
 * UcetniRok covers that date. Pricing and settlement are handed to the ZapujckaValidace from
 * DejValidace, static Oid properties cache lookups of movement kinds by codes from the settings,
 * and the copy overrides decide which members and rows a copy receives.
 */
using Torravio.Framework;
using Torravio.WMS;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Alvilia.Aplikace
{
    [DataInfo("Zápůjčka")]
    public class Zapujcka : Zakazka
    {
        /// <summary>
        /// Each member has an explicit number, so reordering the members does not change their
        /// values.
        /// </summary>
        public enum StavRezervaceEnum
        {
            Zápůjčka = 0,
            Rezervace = 1,
            Nabídka = 2
        }

        /// <summary>
        /// Each field below is read and written only through the ref argument of its property's
        /// GetMemberValue or SetMemberValue call, and _OP backs ObcanskyPrukaz.
        /// </summary>
        private StavZapujckyEnum _StavZapujcky;
        private Sklad _Sklad;
        private DateTime? _DatumRezervaceOd;
        private DateTime? _DatumRezervaceDo;
        private bool _PoslatSMSDispecerovi;
        private decimal _DohodnutaJistina;
        private decimal _CastkaJistiny;
        private DateTime? _DatumPrijetiJistiny;
        private DateTime? _DatumVraceniJistiny;
        private Cenik _CenikProdej;
        private decimal _CenaZapujcky;
        private decimal _CenaZapujckysDPH;
        private decimal _CenaZaDen;
        private decimal _CenaZaDensDPH;
        private PolozkaSaldokonta _PolozkaJistiny;
        private bool _JePlatbaJistinyKartou;
        private decimal _JistinaPrijataKartou;
        private decimal _JistinaVracenaKartou;
        private bool _Vyuctovat;
        private bool _VyfakturovatDL;
        private int _ZpusobUhradyFVOid;
        private VariantaPrubeznehoVyuctovaniEnum _PrubezneVyuctovat;
        private int _PeriodaPrubeznehoVyuctovani;
        private VariantaHromadneFakturace _VariantaHromadneFakturace;
        private VariantaVypoctuCastkyZapujckyEnum _VariantaVypockuCastky;
        private bool _StornovatDL;
        private DateTime? _VyuctovatKeDni;
        private int _NevyuctovanoDnu;
        private bool _PrijatJistinu;
        private bool _VratitJistinu;
        private bool _NevyzadovatJistinu;
        private ZpusobVyuctovaniZapujckyEnum _TypDL;
        private decimal _CastkaKartou;
        private decimal _CastkaHotove;
        private string _OP;
        private string _RidicskyPrukaz;
        private string _CisloPasu;
        private string _JinyDoklad;
        private float _MinimalniSleva;
        private bool _Sdopravou;
        private bool _PovolenaEditaceVyuctovanych;
        private bool _PredaniSProtokolem;
        private bool _PojistitZapujcku;
        private decimal _PojisteniProcent;
        private bool _JeVnitroZapujcka;
        private Zakazka _VnitroZakazka;

        /// <summary>
        /// XPO creates and loads instances through this Session constructor. All objects that one
        /// object references must belong to the same Session, which is why ZkopirujSe fetches
        /// references again by Oid in the target's Session.
        /// </summary>
        public Zapujcka(Session session) : base(session) { }

        /// <summary>
        /// Properties marked NeKopirovat are excluded from copies, because KopirovatClena returns
        /// false for any member that carries that attribute.
        /// </summary>
        [AXBindable("Stav zápůjčky")]
        [NeKopirovat]
        public StavZapujckyEnum StavZapujcky
        {
            get=> GetMemberValue<StavZapujckyEnum>(nameof(StavZapujcky), ref _StavZapujcky);
            set => SetMemberValue<StavZapujckyEnum>(nameof(StavZapujcky), value, ref _StavZapujcky);
        }

        [AXBindable("Sklad")]
        public Sklad Sklad
        {
            get => GetMemberValue<Sklad>(nameof(Sklad), ref _Sklad);
            set => SetMemberValue<Sklad>(nameof(Sklad), value, ref _Sklad);
        }

        [AXBindable("Rezervace od")]
        [NeKopirovat]
        public DateTime? DatumRezervaceOd
        {
            get => GetMemberValue<DateTime?>(nameof(DatumRezervaceOd), ref _DatumRezervaceOd);
            set => SetMemberValue<DateTime?>(nameof(DatumRezervaceOd), value, ref _DatumRezervaceOd);
        }


        [AXBindable("Rezervace do")]
        [NeKopirovat]
        public DateTime? DatumRezervaceDo
        {
            get => GetMemberValue<DateTime?>(nameof(DatumRezervaceDo), ref _DatumRezervaceDo);
            set => SetMemberValue<DateTime?>(nameof(DatumRezervaceDo), value, ref _DatumRezervaceDo);
        }


        /// <summary>
        /// StavRezervace, UpozornitNaNabidkuVRezervacich, NavozDatum and SvozDatum use the
        /// GetMemberValue/SetMemberValue overload without a backing field, and the setter passes
        /// the value before the name.
        /// </summary>
        [AXBindable("Stav rezervace")]
        public StavRezervaceEnum StavRezervace
        {
            get => GetMemberValue<StavRezervaceEnum>(nameof(StavRezervace));
            set => SetMemberValue<StavRezervaceEnum>(value, nameof(StavRezervace));
        }

        [AXBindable("Upozornit nab. v rezervacích")]
        [Nullable(false)]
        [DefaultValue(false)]
        public bool UpozornitNaNabidkuVRezervacich
        {
            get => GetMemberValue<bool>(nameof(UpozornitNaNabidkuVRezervacich));
            set => SetMemberValue<bool>(value, nameof(UpozornitNaNabidkuVRezervacich));
        }


        [AXBindable("PoslatSMSDispecerovi?")]
        [Nullable(false)]
        [DefaultValue(false)]
        public bool PoslatSMSDispecerovi
        {
            get => GetMemberValue<bool>(nameof(PoslatSMSDispecerovi), ref _PoslatSMSDispecerovi);
            set => SetMemberValue<bool>(nameof(PoslatSMSDispecerovi), value, ref _PoslatSMSDispecerovi);
        }


        [AXBindable("Datum návozu")]
        public DateTime? NavozDatum
        {
            get => GetMemberValue<DateTime?>(nameof(NavozDatum));
            set => SetMemberValue<DateTime?>(value, nameof(NavozDatum));
        }

        [AXBindable("Datum svozu")]
        public DateTime? SvozDatum
        {
            get => GetMemberValue<DateTime?>(nameof(SvozDatum));
            set => SetMemberValue<DateTime?>(value, nameof(SvozDatum));
        }

        /// <summary>
        /// The alias lets queries test NavozDatum for null, and the getter does the same in code.
        /// Setting true fills NavozDatum from the first non-null of DatumZahajeni, DatumRezervaceOd
        /// and today. For example, with DatumZahajeni empty and DatumRezervaceOd on day 5,
        /// NavozDatum becomes day 5. Setting true again overwrites any date already there, and
        /// setting false clears it.
        /// </summary>
        [AXBindable("Je navoz?")]
        [PersistentAlias("NavozDatum is not null")]
        public bool JeNavoz
        {
            get => NavozDatum != null;
            set
            {
                NavozDatum = value ? DatumZahajeni ?? DatumRezervaceOd ?? DateTime.Today : (DateTime?)null;
                TriggerPropertyChanged(nameof(NavozDatum));
            }
        }


        /// <summary>
        /// This mirrors JeNavoz for SvozDatum, falling back from DatumUkonceni to DatumRezervaceDo
        /// and then to today.
        /// </summary>
        [AXBindable("Je svoz?")]
        [PersistentAlias("SvozDatum is not null")]
        public bool JeSvoz
        {
            get => SvozDatum != null;
            set
            {
                SvozDatum = value ? DatumUkonceni ?? DatumRezervaceDo ?? DateTime.Today : (DateTime?)null;
                TriggerPropertyChanged(nameof(SvozDatum));
            }
        }

        [AXBindable("Dohodnutá jistina")]
        [NeKopirovat]
        public decimal DohodnutaJistina
        {
            get => GetMemberValue<decimal>(nameof(DohodnutaJistina), ref _DohodnutaJistina);
            set => SetMemberValue<decimal>(nameof(DohodnutaJistina), value, ref _DohodnutaJistina);
        }


        [AXBindable("Částka jistiny")]
        [NeKopirovat]
        public decimal CastkaJistiny
        {
            get => GetMemberValue<decimal>(nameof(CastkaJistiny), ref _CastkaJistiny);
            set => SetMemberValue<decimal>(nameof(CastkaJistiny), value, ref _CastkaJistiny);
        }


        /// <summary>
        /// This is the sum of Jistina over all Radky, or 0 when there are none. The getter only
        /// evaluates the alias, so the value cannot be set.
        /// </summary>
        [PersistentAlias("IsNull(Radky.sum(Jistina), 0)")]
        [AXBindable("CenikovaJistina")]
        public decimal CenikovaJistina
        {
            get => AXEvaluateAlias<decimal>();
        }

        [AXBindable("Datum přijetí jistiny")]
        [NeKopirovat]
        public DateTime? DatumPrijetiJistiny
        {
            get => GetMemberValue<DateTime?>(nameof(DatumPrijetiJistiny), ref _DatumPrijetiJistiny);
            set => SetMemberValue<DateTime?>(nameof(DatumPrijetiJistiny), value, ref _DatumPrijetiJistiny);
        }


        [AXBindable("Datum vrácení jistiny")]
        [NeKopirovat]
        public DateTime? DatumVraceniJistiny
        {
            get => GetMemberValue<DateTime?>(nameof(DatumVraceniJistiny), ref _DatumVraceniJistiny);
            set => SetMemberValue<DateTime?>(nameof(DatumVraceniJistiny), value, ref _DatumVraceniJistiny);
        }


        [AXBindable("Ceník prodej")]
        public Cenik CenikProdej
        {
            get => GetMemberValue<Cenik>(nameof(CenikProdej), ref _CenikProdej);
            set => SetMemberValue<Cenik>(nameof(CenikProdej), value, ref _CenikProdej);
        }

        [AXBindable("Cena zápujčky")]
        [NeKopirovat]
        public decimal CenaZapujcky
        {
            get => GetMemberValue<decimal>(nameof(CenaZapujcky), ref _CenaZapujcky);
            set => SetMemberValue<decimal>(nameof(CenaZapujcky), value, ref _CenaZapujcky);
        }


        [AXBindable("Cena s DPH")]
        [NeKopirovat]
        public decimal CenaZapujckysDPH
        {
            get => GetMemberValue<decimal>(nameof(CenaZapujckysDPH), ref _CenaZapujckysDPH);
            set => SetMemberValue<decimal>(nameof(CenaZapujckysDPH), value, ref _CenaZapujckysDPH);
        }


        [AXBindable("Cena za den")]
        [NeKopirovat]
        public decimal CenaZaDen
        {
            get => GetMemberValue<decimal>(nameof(CenaZaDen), ref _CenaZaDen);
            set => SetMemberValue<decimal>(nameof(CenaZaDen), value, ref _CenaZaDen);
        }


        [AXBindable("Za den s DPH")]
        [NeKopirovat]
        public decimal CenaZaDensDPH
        {
            get => GetMemberValue<decimal>(nameof(CenaZaDensDPH), ref _CenaZaDensDPH);
            set => SetMemberValue<decimal>(nameof(CenaZaDensDPH), value, ref _CenaZaDensDPH);
        }


        [AXBindable("Položka jistiny")]
        [NeKopirovat]
        public PolozkaSaldokonta PolozkaJistiny
        {
            get => GetMemberValue<PolozkaSaldokonta>(nameof(PolozkaJistiny), ref _PolozkaJistiny);
            set => SetMemberValue<PolozkaSaldokonta>(nameof(PolozkaJistiny), value, ref _PolozkaJistiny);
        }


        [AXBindable("Platba jistiny kartou?")]
        [NeKopirovat]
        public bool JePlatbaJistinyKartou
        {
            get => GetMemberValue<bool>(nameof(JePlatbaJistinyKartou), ref _JePlatbaJistinyKartou);
            set => SetMemberValue<bool>(nameof(JePlatbaJistinyKartou), value, ref _JePlatbaJistinyKartou);
        }

        /// <summary>
        /// The text is chosen from JePlatbaJistinyKartou alone, so it reads "Hotově" whenever that
        /// flag is false, even if no deposit was taken.
        /// </summary>
        [AXBindable("Platba jistiny způsob")]
        [PersistentAlias("Iif(JePlatbaJistinyKartou,'Kartou','Hotově')")]
        public string PlatbaJistinyZpusob
        {
            get => AXEvaluateAlias<string>();
        }

        [AXBindable("Jistina přijata kartou")]
        [NeKopirovat]
        [DefaultValue(0)]
        public decimal JistinaPrijataKartou
        {
            get => GetMemberValue<decimal>(nameof(JistinaPrijataKartou), ref _JistinaPrijataKartou);
            set => SetMemberValue<decimal>(nameof(JistinaPrijataKartou), value, ref _JistinaPrijataKartou);
        }


        [AXBindable("Jistina vrácena kartou")]
        [NeKopirovat]
        [DefaultValue(0)]
        public decimal JistinaVracenaKartou
        {
            get => GetMemberValue<decimal>(nameof(JistinaVracenaKartou), ref _JistinaVracenaKartou);
            set => SetMemberValue<decimal>(nameof(JistinaVracenaKartou), value, ref _JistinaVracenaKartou);
        }


        /// <summary>
        /// Queries use the alias, which sums RadekDL.CastkaVynos over VyuctovaniRadkuZapujcky links
        /// with a DodaciList row. The getter computes in memory through DejCastkuVyuctovani for
        /// DL_konečný, DL_průběžný and DL_prodej. That path also leaves out links whose kind
        /// DokladZapujcky.JeDruhStornaVyuctovani reports as storno.
        /// </summary>
        [AXBindable("Vyúčtováno s vazbou Kč")]
        [PersistentAlias("IsNull([<VyuctovaniRadkuZapujcky>][RadekZapujcky.Zapujcka.Oid = ^.Oid and DruhDokladu in (2,3,5) and RadekDL is not null].sum(RadekDL.CastkaVynos), 0)")]
        public decimal JizVyuctovanoSvazbou
        {
            get => DejCastkuVyuctovani(DruhDokladuZapujckyEnum.DL_konečný, DruhDokladuZapujckyEnum.DL_průběžný, DruhDokladuZapujckyEnum.DL_prodej);
        }

        /// <summary>
        /// This totals by whole document: it is Doklad.CastkaBezDPH summed over this object's
        /// DokladyZapujcky of the listed kinds, and 0 when there are none.
        /// </summary>
        [AXBindable("Vyúčtováno Kč")]
        [PersistentAlias("IsNull(DokladyZapujcky[Zapujcka.Oid = ^.Oid and DruhDokladu in (2,3,5)].sum(Doklad.CastkaBezDPH), 0)")]
        public decimal JizVyuctovano
        {
            get => AXEvaluateAlias<decimal>();
        }

        /// <summary>
        /// The DodaciList whose Oid equals the highest Doklad.Oid among this object's
        /// DokladZapujcky of the filtered kind. So when several such documents exist, the newest by
        /// Oid wins, and the result is null when there are none.
        /// </summary>
        [AXBindable("Konečný DL")]
        [PersistentAlias("[<DodaciList>][Oid = [<DokladZapujcky>][DruhDokladu=2 and Zapujcka.Oid=^.^.Oid].Max(Doklad.Oid)].Single()")]
        public DodaciList VyuctovanoDL
        {
            get => AXEvaluateAlias<DodaciList>();
        }

        /// <summary>
        /// This follows VyuctovanoDL to its Faktura, so it is null whenever there is no such
        /// DodaciList or it has no invoice yet.
        /// </summary>
        [AXBindable("Konečná faktura")]
        [PersistentAlias("VyuctovanoDL.Faktura")]
        public FakturaVystavena VyuctovanoFV
        {
            get => AXEvaluateAlias<FakturaVystavena>();
        }

        /// <summary>
        /// True when any row has DatumVratky set but DatumPrijmu still empty.
        /// </summary>
        [PersistentAlias("[<RadekZapujcky>][Zapujcka.Oid = ^.Oid and DatumPrijmu is null and DatumVratky is not null].Exists()")]
        [AXBindable("V přepravě")]
        public bool Vpreprave
        {
            get => AXEvaluateAlias<bool>();
        }

        /// <summary>
        /// This is the documents' CastkaBezDPH of the filtered kind plus JistinaPrijataKartou. For
        /// example, 1000 in documents plus 500 taken by card gives 1500.
        /// </summary>
        [AXBindable("Přijata jistina")]
        [PersistentAlias("IsNull(DokladyZapujcky[Zapujcka.Oid = ^.Oid and DruhDokladu=0].sum(Doklad.CastkaBezDPH), 0)+IsNull(JistinaPrijataKartou,0)")]
        public decimal JizPrijataJistina
        {
            get => AXEvaluateAlias<decimal>();
        }
        /// <summary>
        /// This is the same sum for returned deposit, adding JistinaVracenaKartou to the matching
        /// documents' CastkaBezDPH.
        /// </summary>
        [PersistentAlias("IsNull(DokladyZapujcky[Zapujcka.Oid = ^.Oid and DruhDokladu=1].sum(Doklad.CastkaBezDPH), 0)+IsNull(JistinaVracenaKartou,0)")]
        [AXBindable("Vrácena jistina")]
        public decimal JizVracenJistina
        {
            get => AXEvaluateAlias<decimal>();
        }

        /// <summary>
        /// Vyuctovat, VyfakturovatDL, ZpusobUhradyFVOid, StornovatDL, PrijatJistinu and
        /// VratitJistinu are NonPersistent. XPO keeps them only on the object in memory, and a
        /// reload resets them.
        /// </summary>
        [AXBindable("Vyúčtovat?")]
        [NonPersistent]
        public bool Vyuctovat
        {
            get => GetMemberValue<bool>(nameof(Vyuctovat), ref _Vyuctovat);
            set => SetMemberValue<bool>(nameof(Vyuctovat), value, ref _Vyuctovat);
        }

        [AXBindable("Vyfakturovat?")]
        [NonPersistent]
        public bool VyfakturovatDL
        {
            get => GetMemberValue<bool>(nameof(VyfakturovatDL), ref _VyfakturovatDL);
            set => SetMemberValue<bool>(nameof(VyfakturovatDL), value, ref _VyfakturovatDL);
        }

        [AXBindable("Způsob úhrady FV?")]
        [NonPersistent]
        public int ZpusobUhradyFVOid
        {
            get => GetMemberValue<int>(nameof(ZpusobUhradyFVOid), ref _ZpusobUhradyFVOid);
            set => SetMemberValue<int>(nameof(ZpusobUhradyFVOid), value, ref _ZpusobUhradyFVOid);
        }

        [AXBindable("Průběžně vyúčtovat")]
        public VariantaPrubeznehoVyuctovaniEnum PrubezneVyuctovat
        {
            get => GetMemberValue<VariantaPrubeznehoVyuctovaniEnum>(nameof(PrubezneVyuctovat), ref _PrubezneVyuctovat);
            set => SetMemberValue<VariantaPrubeznehoVyuctovaniEnum>(nameof(PrubezneVyuctovat), value, ref _PrubezneVyuctovat);
        }

        [AXBindable("Perioda")]
        [NeKopirovat]
        public int PeriodaPrubeznehoVyuctovani
        {
            get => GetMemberValue<int>(nameof(PeriodaPrubeznehoVyuctovani), ref _PeriodaPrubeznehoVyuctovani);
            set => SetMemberValue<int>(nameof(PeriodaPrubeznehoVyuctovani), value, ref _PeriodaPrubeznehoVyuctovani);
        }

        [AXBindable("Varianta hrom fakturace")]
        public VariantaHromadneFakturace VariantaHromadneFakturace
        {
            get => GetMemberValue<VariantaHromadneFakturace>(nameof(VariantaHromadneFakturace), ref _VariantaHromadneFakturace);
            set => SetMemberValue<VariantaHromadneFakturace>(nameof(VariantaHromadneFakturace), value, ref _VariantaHromadneFakturace);
        }

        [AXBindable("Varianta výp částky")]
        public VariantaVypoctuCastkyZapujckyEnum VariantaVypockuCastky
        {
            get => GetMemberValue<VariantaVypoctuCastkyZapujckyEnum>(nameof(VariantaVypockuCastky), ref _VariantaVypockuCastky);
            set => SetMemberValue<VariantaVypoctuCastkyZapujckyEnum>(nameof(VariantaVypockuCastky), value, ref _VariantaVypockuCastky);
        }

        [AXBindable("Stornovat DL")]
        [NonPersistent]
        public bool StornovatDL
        {
            get => GetMemberValue<bool>(nameof(StornovatDL), ref _StornovatDL);
            set => SetMemberValue<bool>(nameof(StornovatDL), value, ref _StornovatDL);
        }

        [AXBindable("VyuctovatKeDni")]
        [NeKopirovat]
        public DateTime? VyuctovatKeDni
        {
            get => GetMemberValue<DateTime?>(nameof(VyuctovatKeDni), ref _VyuctovatKeDni);
            set => SetMemberValue<DateTime?>(nameof(VyuctovatKeDni), value, ref _VyuctovatKeDni);
        }

        /// <summary>
        /// This flattens the RadkyVyuctovani of every row in Radky into one sequence of links,
        /// which DejVyuctovanoPoDen and DejCastkuVyuctovani read.
        /// </summary>
        public IEnumerable<VyuctovaniRadkuZapujcky> DejVazbyVyuctovaniRadkuZapujcky(params DruhDokladuZapujckyEnum[] druhyDokladu)
        {
            // Links without a RadekDL are dropped, and so are links of a storno kind. The query is
            // deferred, so it runs again each time the result is enumerated.
            var h = Radky.SelectMany((RadekZapujcky x) => x.RadkyVyuctovani).Where(x => x.RadekDL != null && !DokladZapujcky.JeDruhStornaVyuctovani(x.DruhDokladu));
            // A call with no arguments passes an empty array, and like null it means every kind.
            if (druhyDokladu == null || druhyDokladu.Length == 0)
            {
                return h;
            }
            return h.Where((x) => druhyDokladu.Contains(x.DruhDokladu));
        }

        /// <summary>
        /// For each remaining link it takes DoData, falling back to the date of the document that
        /// RadekDL belongs to, and returns the latest. For example, links with DoData on day 10 and
        /// day 14 give day 14, and the result is null when no link has a date.
        /// </summary>
        public DateTime? DejVyuctovanoPoDen(params DruhDokladuZapujckyEnum[] druhyDokladu)
        {
            var datumySPlatnymVyuctovanim = DejVazbyVyuctovaniRadkuZapujcky(druhyDokladu).Select(x => x.DoData ?? x.RadekDL?.Doklad?.Datum)
                .Where(x => x != null).ToList();
            if (!datumySPlatnymVyuctovanim.Any())
            {
                return null;
            }
            return datumySPlatnymVyuctovanim.Max();
        }

        /// <summary>
        /// This sums RadekDL.CastkaVynos over the matching links, counting a null amount as zero,
        /// and returns 0 when no link matches.
        /// </summary>
        public decimal DejCastkuVyuctovani(params DruhDokladuZapujckyEnum[] druhyDokladu)
        {
            return DejVazbyVyuctovaniRadkuZapujcky(druhyDokladu).Sum(x => x.RadekDL?.CastkaVynos ?? decimal.Zero);
        }

        /// <summary>
        /// Tells whether at least one row still has days that a DL_průběžný up to poDatum could
        /// settle. The loop returns true at the first such row, and the method returns false when
        /// DatumZahajeni is empty or no row qualifies.
        /// </summary>
        public bool MaRadkyKVyuctovaniPrubezne(DateTime poDatum)
        {
            var zahajeno = DatumZahajeni;
            if (!this.DatumZahajeni.HasValue)
            {
                return false;
            }

            // Candidate rows are those that have a Produkt, are billed by days, and are either
            // Vráceno or Zapůjčeno and not yet returned. Any returned row that is not Stornováno
            // also qualifies. Ordering by Poradi only decides which row is checked first and does
            // not change the result.
            foreach (RadekZapujcky radekZapujcky in Radky
                .Where(x => 
                (
                    x.Produkt != null 
                    && x.JeUctovaniZaDny 
                    && (x.Stav == StavZapujckyStrojeEnum.Vráceno || (x.Stav == StavZapujckyStrojeEnum.Zapůjčeno && !x.JeVraceno))
                ) || (
                    x.JeVraceno && !(x.Stav == StavZapujckyStrojeEnum.Stornováno)
                ))
                .OrderBy(x => x.Poradi))
            {
                // A row counts only if its Castka is non-zero, it has no DL_konečný link, and
                // JeJednorazoveVyuctovan is false.
                if (radekZapujcky.Castka != decimal.Zero && !radekZapujcky.DejVazbyVyuctovani(DruhDokladuZapujckyEnum.DL_konečný).Any() && !radekZapujcky.JeJednorazoveVyuctovan())
                {
                    // Settlement starts on DatumZahajeni, or on the day after the row's last
                    // DL_průběžný date. For example, a row settled up to day 10 starts on day 11.
                    DateTime odData = zahajeno.Value.Date;
                    DateTime? value = radekZapujcky.DejVyuctovanoPoDen(DruhDokladuZapujckyEnum.DL_průběžný);
                    if (value.HasValue)
                    {
                        odData = value.Value.Date.AddDays(1.0);
                    }

                    // The row's own start is DatumZapujcky, or DatumZahajeni when that is empty. A
                    // row that starts after poDatum has nothing to settle yet.
                    DateTime date = radekZapujcky.DatumZapujcky.GetValueOrDefault(zahajeno.Value).Date;
                    if (date > poDatum.Date)
                    {
                        continue;
                    }

                    // The later of the two starts is used, so a row lent on day 12 after
                    // settlement up to day 10 starts on day 12.
                    if (date > odData)
                    {
                        odData = date;
                    }

                    // If the start has passed poDatum, the row is already settled for the whole
                    // range.
                    if (odData.Date > poDatum.Date)
                    {
                        continue;
                    }

                    DateTime? datumVratkyI = radekZapujcky.DatumVratky;
                    // A row that has not been returned still has open days, except a service row
                    // billed by quantity, which is skipped.
                    if (!datumVratkyI.HasValue)
                    {
                        if (radekZapujcky.JeSluzba && radekZapujcky.JeUctovaniDleMnozstvi)
                        {
                            continue;
                        }
                    }
                    else
                    {
                        // A returned row billed by quantity is skipped if it came back after
                        // poDatum. Any returned row whose return date precedes the start has no
                        // open days.
                        DateTime valueOrDefault = datumVratkyI.GetValueOrDefault();
                        if (radekZapujcky.JeUctovaniDleMnozstvi && valueOrDefault.Date > poDatum.Date)
                        {
                            continue;
                        }

                        if (valueOrDefault.Date < odData)
                        {
                            continue;
                        }
                    }

                    // Worked case: start day 1 and settled up to day 10, so odData is day 11. The
                    // row was lent on day 5, which is earlier and changes nothing. poDatum is day
                    // 15, and the row was returned on day 12, not billed by quantity. Day 12 is
                    // not before day 11, so the method returns true here. A return on day 10 would
                    // be skipped instead.
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// This and the next four properties pair a query alias with an in-memory getter through
        /// DejVyuctovanoPoDen. The aliases take only the maximum DoData, while the getters fall
        /// back to the document date when DoData is empty and also leave out storno kinds.
        /// </summary>
        [AXBindable("DL konečné po den")]
        [PersistentAlias("[<VyuctovaniRadkuZapujcky>][RadekZapujcky.Zapujcka.Oid = ^.Oid and DruhDokladu=2 and RadekDL is not null].Max(DoData)")]
        public DateTime? KonecneDLpoDen
        {
            get => DejVyuctovanoPoDen(DruhDokladuZapujckyEnum.DL_konečný);
        }

        [AXBindable("DL průběžné po den")]
        [PersistentAlias("[<VyuctovaniRadkuZapujcky>][RadekZapujcky.Zapujcka.Oid = ^.Oid and DruhDokladu=3 and RadekDL is not null].Max(DoData)")]
        public DateTime? PrubezneDLpoDen
        {
            get => DejVyuctovanoPoDen(DruhDokladuZapujckyEnum.DL_průběžný);
        }

        [AXBindable("DL prodej po den")]
        [PersistentAlias("[<VyuctovaniRadkuZapujcky>][RadekZapujcky.Zapujcka.Oid = ^.Oid and DruhDokladu=5 and RadekDL is not null].Max(DoData)")]
        public DateTime? PrubezneDLProdejpoDen
        {
            get => DejVyuctovanoPoDen(DruhDokladuZapujckyEnum.DL_prodej);
        }

        [AXBindable("Vyúčtováno po den")]
        [PersistentAlias("[<VyuctovaniRadkuZapujcky>][RadekZapujcky.Zapujcka.Oid = ^.Oid and (DruhDokladu=2 or DruhDokladu=3) and RadekDL is not null].Max(DoData)")]
        public DateTime? VyuctovanoPoDen
        {
            get => DejVyuctovanoPoDen(DruhDokladuZapujckyEnum.DL_konečný, DruhDokladuZapujckyEnum.DL_průběžný);
        }

        [AXBindable("Vyúčtováno prodeje po den")]
        [PersistentAlias("[<VyuctovaniRadkuZapujcky>][RadekZapujcky.Zapujcka.Oid = ^.Oid and (DruhDokladu=2 or DruhDokladu=3 or DruhDokladu=5) and RadekDL is not null].Max(DoData)")]
        public DateTime? VyuctovanoProdejePoDen
        {
            get => DejVyuctovanoPoDen(DruhDokladuZapujckyEnum.DL_konečný, DruhDokladuZapujckyEnum.DL_průběžný, DruhDokladuZapujckyEnum.DL_prodej);
        }

        /// <summary>
        /// The alias counts days from PrubezneDLpoDen, or DatumZahajeni when that is null, up to
        /// today. For example, settled up to day 10 with today on day 15 gives 5. The property
        /// itself reads and writes a backing field.
        /// </summary>
        [PersistentAlias("DateDiffDay(IsNull(PrubezneDLpoDen,DatumZahajeni),Today())")]
        [AXBindable("Kalendářní dky k vyúčtování", ShortDisplayName = "Nezúč.dny")]
        public int NevyuctovanoDnu
        {
            get => GetMemberValue<int>(nameof(NevyuctovanoDnu), ref _NevyuctovanoDnu);
            set => SetMemberValue<int>(nameof(NevyuctovanoDnu), value, ref _NevyuctovanoDnu);
        }

        /// <summary>
        /// KonecneDLpoDen wins when present, otherwise PrubezneDLpoDen is used, and DL_prodej dates
        /// never count here. For example, with no final DL and interim settlement up to day 10, the
        /// result is day 10.
        /// </summary>
        [AXBindable("Vyúčtováno po den")]
        [PersistentAlias("IsNull(KonecneDLpoDen,PrubezneDLpoDen)")]
        public DateTime? VyuctovanyZapujckyPoDen
        {
            get => KonecneDLpoDen ?? PrubezneDLpoDen;
        }

        [AXBindable("Přijat jistinu")]
        [NonPersistent]
        public bool PrijatJistinu
        {
            get => GetMemberValue<bool>(nameof(PrijatJistinu), ref _PrijatJistinu);
            set => SetMemberValue<bool>(nameof(PrijatJistinu), value, ref _PrijatJistinu);
        }

        [AXBindable("Vrátit jistinu?")]
        [NonPersistent]
        public bool VratitJistinu
        {
            get => GetMemberValue<bool>(nameof(VratitJistinu), ref _VratitJistinu);
            set => SetMemberValue<bool>(nameof(VratitJistinu), value, ref _VratitJistinu);
        }

        [AXBindable("Nevyžadovat jistinu")]
        public bool NevyzadovatJistinu
        {
            get => GetMemberValue<bool>(nameof(NevyzadovatJistinu), ref _NevyzadovatJistinu);
            set => SetMemberValue<bool>(nameof(NevyzadovatJistinu), value, ref _NevyzadovatJistinu);
        }

        [AXBindable("Typ vyúčtování")]
        public ZpusobVyuctovaniZapujckyEnum TypDL
        {
            get => GetMemberValue<ZpusobVyuctovaniZapujckyEnum>(nameof(TypDL), ref _TypDL);
            set => SetMemberValue<ZpusobVyuctovaniZapujckyEnum>(nameof(TypDL), value, ref _TypDL);
        }

        [AXBindable("Kartou")]
        [NeKopirovat]
        public decimal CastkaKartou
        {
            get => GetMemberValue<decimal>(nameof(CastkaKartou), ref _CastkaKartou);
            set => SetMemberValue<decimal>(nameof(CastkaKartou), value, ref _CastkaKartou);
        }
        
        [AXBindable("Hotově")]
        [NeKopirovat]
        public decimal CastkaHotove
        {
            get => GetMemberValue<decimal>(nameof(CastkaHotove), ref _CastkaHotove);
            set => SetMemberValue<decimal>(nameof(CastkaHotove), value, ref _CastkaHotove);
        }
        
        [AXBindable("Občanský průkaz", ShortDisplayName = "OP")]
        public string ObcanskyPrukaz
        {
            get => GetMemberValue<string>(nameof(ObcanskyPrukaz), ref _OP);
            set => SetMemberValue<string>(nameof(ObcanskyPrukaz), value, ref _OP);
        }

        [AXBindable("Řidičský průkaz", ShortDisplayName = "RP")]
        public string RidicskyPrukaz
        {
            get => GetMemberValue<string>(nameof(RidicskyPrukaz), ref _RidicskyPrukaz);
            set => SetMemberValue<string>(nameof(RidicskyPrukaz), value, ref _RidicskyPrukaz);
        }

        [AXBindable("Číslo pasu", ShortDisplayName = "Pas")]
        public string CisloPasu
        {
            get => GetMemberValue<string>(nameof(CisloPasu), ref _CisloPasu);
            set => SetMemberValue<string>(nameof(CisloPasu), value, ref _CisloPasu);
        }

        [AXBindable("Jiný doklad", ShortDisplayName = "Jiný")]
        public string JinyDoklad
        {
            get => GetMemberValue<string>(nameof(JinyDoklad), ref _JinyDoklad);
            set => SetMemberValue<string>(nameof(JinyDoklad), value, ref _JinyDoklad);
        }

        [AXBindable("Minimální sleva")]
        public float MinimalniSleva
        {
            get => GetMemberValue<float>(nameof(MinimalniSleva), ref _MinimalniSleva);
            set => SetMemberValue<float>(nameof(MinimalniSleva), value, ref _MinimalniSleva);
        }

        [AXBindable("Závoz?")]
        public bool Sdopravou
        {
            get => GetMemberValue<bool>(nameof(Sdopravou), ref _Sdopravou);
            set => SetMemberValue<bool>(nameof(Sdopravou), value, ref _Sdopravou);
        }

        [AXBindable("Povolena editace vyúčtovaných")]
        [DefaultValue(false)]
        public bool PovolenaEditaceVyuctovanych
        {
            get => GetMemberValue<bool>(nameof(PovolenaEditaceVyuctovanych), ref _PovolenaEditaceVyuctovanych);
            set => SetMemberValue<bool>(nameof(PovolenaEditaceVyuctovanych), value, ref _PovolenaEditaceVyuctovanych);
        }
        
        /// <summary>
        /// This is the association collection that Prodeje and Pujcovna filter and that the
        /// settlement methods and copy logic walk.
        /// </summary>
        [AXBindable("Řádky")]
        [Association("Zapujcka-Radky")]
        [PevnaVazba]
        public XPCollection<RadekZapujcky> Radky { get => GetCollection<RadekZapujcky>(); }

        /// <summary>
        /// Radky.Load() runs first so the filtered view is built from all rows, not just those
        /// already in memory. The view keeps every row whose TypRadku is not Zápůjčka, and the
        /// second delegate sets TypRadku to Služba on the row it receives.
        /// </summary>
        [AXBindable("Prodeje")]
        public XPCollection<RadekZapujcky> Prodeje
        {
            get {
                Radky.Load();
                return GetFilteredCollection<RadekZapujcky>(nameof(Prodeje), Radky, x => x.TypRadku != TypRadkuZapujckyEnum.Zápůjčka, x => x.TypRadku = TypRadkuZapujckyEnum.Služba);
            }
        }

        /// <summary>
        /// This is the complement of Prodeje: only rows with TypRadku Zápůjčka, and the second
        /// delegate sets a row to Zápůjčka.
        /// </summary>
        [AXBindable("Půjčovna")]
        public XPCollection<RadekZapujcky> Pujcovna
        {
            get
            {
                Radky.Load();
                return GetFilteredCollection<RadekZapujcky>(nameof(Pujcovna), Radky, x => x.TypRadku == TypRadkuZapujckyEnum.Zápůjčka, x => x.TypRadku = TypRadkuZapujckyEnum.Zápůjčka);
            }
        }

        /// <summary>
        /// dejDL adds entries here, and the Jiz… and VyuctovanoDL aliases sum or search these
        /// entries. The collection is marked NeKopirovat, so copies start without documents.
        /// </summary>
        [AXBindable("Doklady zapůjčky")]
        [Association("Zapujcka-Doklady")]
        [PevnaVazba]
        [NeKopirovat]
        public XPCollection<DokladZapujcky> DokladyZapujcky { get => GetCollection<DokladZapujcky>(); }

        [AXBindable("S protokolem předání?")]
        [Nullable(false)]
        [DefaultValue(false)]
        public bool PredaniSProtokolem
        {
            get => GetMemberValue<bool>(nameof(PredaniSProtokolem), ref _PredaniSProtokolem);
            set => SetMemberValue<bool>(nameof(PredaniSProtokolem), value, ref _PredaniSProtokolem);
        }
        
        [AXBindable("Pojistit zápůjčku?")]
        public bool PojistitZapujcku
        {
            get => GetMemberValue<bool>(nameof(PojistitZapujcku), ref _PojistitZapujcku);
            set => SetMemberValue<bool>(nameof(PojistitZapujcku), value, ref _PojistitZapujcku);
        }
        
        [AXBindable("Pojištění procent")]
        public decimal PojisteniProcent
        {
            get => GetMemberValue<decimal>(nameof(PojisteniProcent), ref _PojisteniProcent);
            set => SetMemberValue<decimal>(nameof(PojisteniProcent), value, ref _PojisteniProcent);
        }

        [AXBindable("Vnitro zápůjčka")]
        [DefaultValue(false)]
        [Nullable(false)]
        public bool JeVnitroZapujcka
        {
            get => GetMemberValue<bool>(nameof(JeVnitroZapujcka), ref _JeVnitroZapujcka);
            set => SetMemberValue<bool>(nameof(JeVnitroZapujcka), value, ref _JeVnitroZapujcka);
        }

        [AXBindable("Na zakázce")]
        public Zakazka VnitroZakazka
        {
            get => GetMemberValue<Zakazka>(nameof(VnitroZakazka), ref _VnitroZakazka);
            set => SetMemberValue<Zakazka>(nameof(VnitroZakazka), value, ref _VnitroZakazka);
        }

        /// <summary>
        /// The text is Odberatel's ThisString, then "do" and the planned end date in short form,
        /// then Kod in brackets. A missing Odberatel or DatumUkonceniPlan leaves that part empty.
        /// </summary>
        public override string DejDlouhyPopis()
        {
            return $"{Odberatel?.ThisString} do {DatumUkonceniPlan?.ToShortDateString()} ({Kod})";
        }
        /// <summary>
        /// In detailed mode the base list gains CastkaJistiny and VnitroZakazka, plus Serie,
        /// Produkt and Poznamka from every row, with null values added as they are. For example,
        /// three rows add 2 + 9 = 11 entries.
        /// </summary>
        public override List<Object> DejObjektyKlicovychSlov(bool detailni = true)
        {
            List<Object> l = base.DejObjektyKlicovychSlov(detailni);
            if (detailni)
            {
                l.Add(CastkaJistiny);
                l.Add(VnitroZakazka);

                foreach (var polozka in Radky)
                {
                    l.AddRange(new object[] { polozka.Serie, polozka.Produkt, polozka.Poznamka });
                }
            }

            return l;
        }


        #region Metody

        /// <summary>
        /// Nothing happens when DejValidace returns no ZapujckaValidace.
        /// </summary>
        public void PrepoctiZapujcku()
        {
            var validaceZapujcka = DejValidace<ZapujckaValidace>();
            validaceZapujcka?.PrepoctiZapujcku(this);
        }

        /// <summary>
        /// Finds or creates the Vydejka for one day in three steps: a document already linked from
        /// a row, then an unsaved Vydejka in DatovyProstor, then a new one from the RadaDokladu. It
        /// returns null at once when there is no Stredisko, or later when no series is found.
        /// </summary>
        public Vydejka dejVydejkuProDatum (DateTime datum)
        {
            Vydejka vydejka = null;
            if (Stredisko == null) return vydejka;

            datum = datum.Date;

            // Only the first row whose issue document falls on that day is considered. If that
            // document is not a Vydejka, the search moves on to the next step.
            var rzv = Radky.Where(x => x.RadekVydeje != null && x.RadekVydeje.Doklad.Datum.Date == datum).FirstOrDefault();
            if (rzv != null && rzv.RadekVydeje?.Doklad is Vydejka)
            {
                vydejka = (Vydejka)rzv.RadekVydeje.Doklad;
            }

            if (vydejka == null)
            {
                // An earlier call may have created a Vydejka for this object and day that is not
                // saved yet. If DatovyProstor lists it among objects to save and it is not
                // deleted, this step finds and reuses it.
                var vydejkaValue = DatovyProstor?.GetObjectsToSave<Vydejka>().FirstOrDefault(x => !x.IsDeleted && x.Zakazka == this && x.Datum.Date == datum);

                if (vydejkaValue != null)
                {
                    vydejka = vydejkaValue;
                }
            }

            if (vydejka == null)
            {
                string kodRady = Stredisko.KodRadyPujcovnyVY;
                var datainfoVY = SupervisorKlasikCore.DejDataInfo(typeof(Vydejka), Session);

                // The UcetniRok must cover the day by whole dates. When none does, rokOid is null
                // and that null goes into the series query below.
                int? rokOid = Session.Query<UcetniRok>().Where(x => x.DatumOd.Date <= datum.Date && x.DatumDo.Date >= datum.Date)?.FirstOrDefault()?.Oid;

                var radaDokladu = Session.Query<RadaDokladu>().Where(x => x.TypDokladu != null && x.TypDokladu == datainfoVY && x.UcetniRok.Oid == rokOid && x.Rada == kodRady).FirstOrDefault();

                if (radaDokladu != null)
                {
                    // The new document is kept only if Poridit returns a Vydejka. Datum and
                    // Zakazka are set so the DatovyProstor step above can match it on a later
                    // call.
                    Alvilia.Aplikace.Doklad doklad = Alvilia.Aplikace.Doklad.Poridit(radaDokladu);

                    if (doklad is Alvilia.Aplikace.Vydejka)
                    {
                        vydejka = (Alvilia.Aplikace.Vydejka)doklad;

                        vydejka.Datum = datum;
                        vydejka.Zakazka = this;
                    }
                }
            }

            return vydejka;
        }

        public Prijemka dejPrijemkuProDatum(DateTime datum)
        {
            // This does the same lookup as dejVydejkuProDatum, but a missing division is checked
            // only before a new slip is made. The year match here compares whole DateTimes, not .Date.
            Prijemka prijemka = null;

            datum = datum.Date;

            var rzv = Radky.Where(x => x.RadekPrijmu != null && x.RadekPrijmu.Doklad.Datum.Date == datum).FirstOrDefault();
            if (rzv != null && rzv.RadekPrijmu?.Doklad is Prijemka)
            {
                prijemka = (Prijemka)rzv.RadekPrijmu.Doklad;
            }

            if (prijemka == null)
            {
                var prijemkaValue = DatovyProstor?.GetObjectsToSave<Prijemka>().FirstOrDefault(x => !x.IsDeleted && x.Zakazka == this && x.Datum.Date == datum);

                if (prijemkaValue != null)
                {
                    prijemka = prijemkaValue;
                }
            }

            if (prijemka == null)
            {
                if (Stredisko == null) return prijemka;
                string kodRady = Stredisko.KodRadyPujcovnyPR;

                var datainfoPR = SupervisorKlasikCore.DejDataInfo(typeof(Prijemka), Session);

                int? rokOid = Session.Query<UcetniRok>().Where(x => x.DatumOd <= datum && x.DatumDo >= datum)?.FirstOrDefault()?.Oid;

                var radaDokladu = Session.Query<RadaDokladu>().Where(x => x.TypDokladu != null && x.TypDokladu == datainfoPR && x.UcetniRok.Oid == rokOid && x.Rada == kodRady).FirstOrDefault();

                if (radaDokladu != null)
                {
                    Alvilia.Aplikace.Doklad doklad = Alvilia.Aplikace.Doklad.Poridit(radaDokladu);

                    if (doklad is Alvilia.Aplikace.Prijemka)
                    {
                        prijemka = (Alvilia.Aplikace.Prijemka)doklad;

                        prijemka.Datum = datum;
                        // Datum and Zakazka are set so a later call for the same day can find this
                        // unsaved Prijemka through DatovyProstor.
                        prijemka.Zakazka = this;
                    }
                }
            }

            return prijemka;
        }


        /// <summary>
        /// Tvorba DL
        /// </summary>
        /// <param name="prostorno">TRUE = TvořitProstorně</param>
        /// <param name="druhDokladu">Průběžný nebo konečný</param>
        public DodaciList dejDL(DateTime datum, bool prostorno = false, DruhDokladuZapujckyEnum druhDokladu = DruhDokladuZapujckyEnum.DL_konečný)
        {
            DodaciList dodaciList = null;
            Alvilia.Aplikace.Doklad doklad = null;
            // Reuse happens only when prostorno is false. The first DokladyZapujcky entry of the
            // requested kind is returned whatever its date. For example, asking for day 20 when a
            // final DL from day 10 exists returns that DL unchanged.
            if(!prostorno)
            {
                doklad = DokladyZapujcky.FirstOrDefault(x => x.DruhDokladu == druhDokladu)?.Doklad;
                if (doklad is DodaciList)
                {
                    dodaciList = (DodaciList)doklad;
                }
            }
            if (dodaciList == null)
            {
                string kodRady = null;
                // The series code comes from a SablonaZapujcka template when it has a non-blank
                // KodRadyDLHodnota, and otherwise from Stredisko. Without either, the method
                // returns null.
                if (Sablona is SablonaZapujcka)
                {
                    kodRady = ((SablonaZapujcka)Sablona).KodRadyDLHodnota;
                }
                if (string.IsNullOrWhiteSpace(kodRady))
                {
                    if (Stredisko == null) return dodaciList;
                    kodRady = Stredisko.KodRadyPujcovnyDL;
                }

                var datainfoDL = SupervisorKlasikCore.DejDataInfo(typeof(DodaciList), Session);

                int? rokOid = Session.Query<UcetniRok>().Where(x => x.DatumOd.Date <= datum.Date && x.DatumDo.Date >= datum.Date)?.FirstOrDefault()?.Oid;

                var radaDokladu = Session.Query<RadaDokladu>().Where(x => x.TypDokladu != null && x.TypDokladu == datainfoDL && x.UcetniRok.Oid == rokOid && x.Rada == kodRady).FirstOrDefault();

                if (radaDokladu != null)
                {
                    doklad = Alvilia.Aplikace.Doklad.Poridit(radaDokladu);

                    if (doklad is Alvilia.Aplikace.DodaciList)
                    {
                        dodaciList = (Alvilia.Aplikace.DodaciList)doklad;

                        dodaciList.Datum = datum;

                        // The entry records the kind and KeDni, so a later call without prostorno
                        // reuses this DL and the aliases over DokladyZapujcky include it.
                        DokladyZapujcky.Add(new DokladZapujcky(Session) { DruhDokladu = druhDokladu, Doklad = dodaciList, KeDni = datum });
                    }
                }
            }

            return dodaciList;
        }

        /// <summary>
        /// Unlike the other dej… methods, this always creates a new PokladniDoklad and does not
        /// link it to this object. Because datum is not truncated here, the UcetniRok match
        /// compares it with its time of day.
        /// </summary>
        public PokladniDoklad dejPokladniDoklad (DateTime datum)
        {
            PokladniDoklad pokladniDoklad = null;

            if (Stredisko == null) return pokladniDoklad;
            string kodRady = Stredisko.KodRadyPujcovnyPO;

            var datainfoPO = SupervisorKlasikCore.DejDataInfo(typeof(PokladniDoklad), Session);

            int? rokOid = Session.Query<UcetniRok>().Where(x => x.DatumOd <= datum && x.DatumDo >= datum)?.FirstOrDefault()?.Oid;

            var radaDokladu = Session.Query<RadaDokladu>().Where(x => x.TypDokladu != null && x.TypDokladu == datainfoPO && x.UcetniRok.Oid == rokOid && x.Rada == kodRady).FirstOrDefault();

            if (radaDokladu != null)
            {
                Alvilia.Aplikace.Doklad doklad = Alvilia.Aplikace.Doklad.Poridit(radaDokladu);

                if (doklad is Alvilia.Aplikace.PokladniDoklad)
                {
                    pokladniDoklad = (Alvilia.Aplikace.PokladniDoklad)doklad;

                    pokladniDoklad.Datum = datum;
                }
            }

            return pokladniDoklad;
        }

        /// <summary>
        /// Creates a new PolozkaSaldokonta on each call and attaches it to nothing. For example,
        /// with Cislo 123 it gets Polozka "JIS-ZAP-123", VariabilniSymbol "123" and Druh
        /// Prijatá_záloha.
        /// </summary>
        public PolozkaSaldokonta dejPoložkuJistiny()
        {
            PolozkaSaldokonta polozka = new PolozkaSaldokonta(Session);

            const string kodJistiny = "JIS-ZAP";
            string poloz = string.Format("{0}-{1}", kodJistiny, this.Cislo);
            polozka.Polozka = poloz;
            polozka.VariabilniSymbol = this.Cislo.ToString();
            polozka.Druh = DruhPolozkySaldaEnum.Prijatá_záloha;

            return polozka;
        }


        /// <summary>
        /// Settles from the start of DatumZahajeni up to poDatum, and any message from the
        /// validation comes back through chyba. The result is null when there is no
        /// ZapujckaValidace or no DatumZahajeni.
        /// </summary>
        public DodaciList VytvorPrubeznyDL(DateTime poDatum, ref string chyba)
        {
            var validace = DejValidace<ZapujckaValidace>();
            if (validace != null)
            {
                DodaciList dod = null;
                if (DatumZahajeni != null)
                {
                    dod = validace.VytvorDLPrubeznykZApujce(this, DatumZahajeni.Value.Date, poDatum, ref chyba);
                }
                return dod;
            }
            return null;
        }

        /// <summary>
        /// Takes an explicit range and optionally an existing DodaciList to fill. Unlike the
        /// overload above, it does not require DatumZahajeni.
        /// </summary>
        public DodaciList VytvorPrubeznyDL(DateTime odData, DateTime poDatum, ref string chyba, DodaciList existujiciDL = null)
        {
            var validace = DejValidace<ZapujckaValidace>();
            if (validace != null)
            {
                return validace.VytvorDLPrubeznykZApujce(this, odData, poDatum, ref chyba, existujiciDL);
            }
            return null;
        }

        /// <summary>
        /// Requires both DatumZahajeni and a ZapujckaValidace, and otherwise returns null. Potvrdit
        /// is passed to VytvorDLProdejSluzby as it is.
        /// </summary>
        public DodaciList VytvorDLProdej(DateTime poDatum, ref string chyba, bool Potvrdit = false)
        {
            var validace = DejValidace<ZapujckaValidace>();
            if (DatumZahajeni != null && validace != null)
            {
                return validace.VytvorDLProdejSluzby(this, poDatum, ref chyba, Potvrdit);
            }
            return null;
        }

        /// <summary>
        /// The range starts at DatumZahajeni's date. When it cannot run, it returns null rather
        /// than an empty list, so callers must check for null.
        /// </summary>
        public List<RadekZapujcky> DejRadkyKVyuctovaniProdej(DateTime poDatum)
        {
            var validace = DejValidace<ZapujckaValidace>();
            if (DatumZahajeni != null && validace != null)
            {
                return validace.DejRadkyKVyuctovaniProdej(this, DatumZahajeni.Value.Date, poDatum);
            }
            return null;
        }

        /// <summary>
        /// NastavStavZapujcky runs right after the DL is made, including when the returned DL is
        /// null.
        /// </summary>
        public DodaciList VytvorKonecnyDL(DateTime keDni, ref string chyba)
        {
            var validace = DejValidace<ZapujckaValidace>();
            if (validace != null)
            {
                DodaciList dl = validace.VytvorDLKonecnykZapujcce(this, keDni, ref chyba);
                validace.NastavStavZapujcky(this);
                return dl;
            }
            return null;
        }
        #endregion

        #region Cache oidů některých dat

        /// <summary>
        /// These static caches are shared by every Zapujcka in the process and nothing in this
        /// class resets them. A value of -1 means the lookup has not yet succeeded.
        /// </summary>
        private static int _OidDPVydej = -1;
        private static int _OidDPPrijem = -1;
        private static int _OidDPProdej = -1;

        private static int _OidDPPrijemJistiny = -1;
        private static int _OidDPVydejJistiny = -1;
        /// <summary>
        /// The first read looks up the DruhPohybuMaterialu whose Kod equals KodDPVydejPujcovna,
        /// using its own session that the using block disposes. A blank code leaves -1, so each
        /// read tries again. A code with no match stores 0 from FirstOrDefault, which is then kept
        /// for good.
        /// </summary>
        public static int OidDPVydej
        {
            get
            {
                if (_OidDPVydej < 0)
                {
                    var kodDPVydej = SupervisorKlasikCore.Nastaveni.KodDPVydejPujcovna;
                    if (!String.IsNullOrWhiteSpace(kodDPVydej))
                    {
                        using (DevExpress.Xpo.Session session = SupervisorCore.GetSession())
                        {
                            _OidDPVydej = session.Query<DruhPohybuMaterialu>().Where(x => x.Kod == kodDPVydej).Select(x => x.Oid).FirstOrDefault();
                        }
                    }
                }
                return _OidDPVydej;
            }
        }
        /// <summary>
        /// This works like OidDPVydej but uses KodDPrijemPujcovna.
        /// </summary>
        public static int OidDPPrijem
        {
            get
            {
                if (_OidDPPrijem < 0) {
                    var kodDP = SupervisorKlasikCore.Nastaveni.KodDPrijemPujcovna;
                    if (!String.IsNullOrWhiteSpace(kodDP)) {
                        using (DevExpress.Xpo.Session session = SupervisorCore.GetSession()) {
                            _OidDPPrijem = session.Query<DruhPohybuMaterialu>().Where(x => x.Kod == kodDP).Select(x => x.Oid).FirstOrDefault();
                        }
                    }
                }
                return _OidDPPrijem;
            }
        }
        /// <summary>
        /// This works like OidDPVydej but uses KodDPProdejPujcovna.
        /// </summary>
        public static int OidDPProdej
        {
            get
            {
                if (_OidDPProdej < 0)
                {
                    var kodDPProdej = SupervisorKlasikCore.Nastaveni.KodDPProdejPujcovna;
                    if (!String.IsNullOrWhiteSpace(kodDPProdej))
                    {
                        using (DevExpress.Xpo.Session session = SupervisorCore.GetSession())
                        {
                            _OidDPProdej = session.Query<DruhPohybuMaterialu>().Where(x => x.Kod == kodDPProdej).Select(x => x.Oid).FirstOrDefault();
                        }
                    }
                }
                return _OidDPProdej;
            }
        }
        /// <summary>
        /// This uses the same caching, but the lookup is on DruhPohybuPokladny with
        /// KodDPokladnyPrijemJistiny.
        /// </summary>
        public static int OidDPPrijemJistiny
        {
            get
            {
                if (_OidDPPrijemJistiny < 0)
                {
                    var kodDP = SupervisorKlasikCore.Nastaveni.KodDPokladnyPrijemJistiny;
                    if (!String.IsNullOrWhiteSpace(kodDP))
                    {
                        using (DevExpress.Xpo.Session session = SupervisorCore.GetSession())
                        {
                            _OidDPPrijemJistiny = session.Query<DruhPohybuPokladny>().Where(x => x.Kod == kodDP).Select(x => x.Oid).FirstOrDefault();
                        }
                    }
                }
                return _OidDPPrijemJistiny;
            }
        }
        /// <summary>
        /// This uses the same caching on DruhPohybuPokladny with KodDPokladnyVratkaJistiny.
        /// </summary>
        public static int OidDPVydejJistiny
        {
            get
            {
                if (_OidDPVydejJistiny < 0)
                {
                    var kodDP = SupervisorKlasikCore.Nastaveni.KodDPokladnyVratkaJistiny;
                    if (!String.IsNullOrWhiteSpace(kodDP))
                    {
                        using (DevExpress.Xpo.Session session = SupervisorCore.GetSession())
                        {
                            _OidDPVydejJistiny = session.Query<DruhPohybuPokladny>().Where(x => x.Kod == kodDP).Select(x => x.Oid).FirstOrDefault();
                        }
                    }
                }
                return _OidDPVydejJistiny;
            }
        }
        #endregion
        /// <summary>
        /// For Radky, only rows that head a set or belong to none (RadekSady null or the row
        /// itself) are copied, in Poradi order. Rows whose RadekSady is another row are not listed.
        /// </summary>
        protected override IEnumerable GetListToCopy(XPBaseCollection coll, XPMemberInfo info)
        {
            if(info.Name == nameof(Radky))
            {
                if(coll is XPCollection<RadekZapujcky> col)
                {
                    return col.Where(x => x.RadekSady == null || x.RadekSady == x).OrderBy(r => r.Poradi);
                }
            }
            return base.GetListToCopy(coll, info);
        }

        /// <summary>
        /// Returns false for unknown members, collections and members marked NeKopirovat. Otherwise
        /// the member is copied only when its metadata says IsCopied is true, and missing metadata
        /// also gives false.
        /// </summary>
        public override bool KopirovatClena(string propertyName)
        {
            var info = ClassInfo?.FindMember(propertyName);
            if (info == null || info.IsCollection || info.HasAttribute(typeof(NeKopirovatAttribute)))
            {
                return false;
            }
            return Metadata?.GetMemberRecursive(propertyName)?.IsCopied == true;
        }

        /// <summary>
        /// Copying into anything other than a Zapujcka does nothing. After the base copy,
        /// references are fetched again by Oid in the target's Session, because XPO objects cannot
        /// be shared across sessions.
        /// </summary>
        public override void ZkopirujSe(DatovyObjekt doObjektu)
        {
            Zapujcka cil = doObjektu as Zapujcka;
            if (cil == null)
            {
                return;
            }
            base.ZkopirujSe(doObjektu);
            if (cil != null)
            {
                if (Odberatel != null)
                {
                    cil.Odberatel = cil.Session.GetObjectByKey<Aplikace.Subjekt>(Odberatel.Oid);
                }
                if (ZastupceOdberatele != null)
                {
                    // JmenoZastupceOdberatele is copied only when the source has a
                    // ZastupceOdberatele object set.
                    cil.JmenoZastupceOdberatele = JmenoZastupceOdberatele;
                }
                cil.ObcanskyPrukaz = ObcanskyPrukaz;
                cil.CisloPasu = CisloPasu;
                // The copy always starts today with a planned end tomorrow, whatever the source's
                // dates were.
                cil.DatumZahajeni = DateTime.Today;
                cil.DatumUkonceniPlan = DateTime.Today.AddDays(1);
                // New rows are built for the same top-level rows that GetListToCopy selects,
                // carrying Sklad, Produkt, Text1 and Poznamka.
                foreach(RadekZapujcky pol in Radky.Where(x => x.RadekSady == null || x.RadekSady == x).OrderBy(r => r.Poradi))
                {
                    RadekZapujcky r = new RadekZapujcky(cil.Session);
                    cil.Radky.Add(r);
                    if (pol.Sklad != null)
                    {
                        r.Sklad = cil.Session.GetObjectByKey<Aplikace.Sklad>(pol.Sklad.Oid);
                    }
                    if(pol.Produkt != null)
                    {
                        r.Produkt = cil.Session.GetObjectByKey<Produkt>(pol.Produkt.Oid);
                    }
                    // Serie is carried over only from rows that already have a DatumVratky.
                    if (pol.DatumVratky != null && pol.Serie != null)
                    {
                        r.Serie = cil.Session.GetObjectByKey<Serie>(pol.Serie.Oid);
                    }
                    r.Text1 = pol.Text1;
                    r.Poznamka = pol.Poznamka;
                }
            }
        }

        /// <summary>
        /// Adds one row per Produkt whose Oid is in the given keys and whose
        /// MS.JsouProduktyPujcovny is true. Duplicate keys still yield one row per product. Change
        /// events on Radky are suspended while rows are added and resumed after the wait window
        /// closes.
        /// </summary>
        public void DoplnProdukty(IEnumerable<int> KliceVPKNacteni)
        {
            SupervisorCore.ShowWaitWindow("Doplňují produkty");
            Radky.SuspendChangedEvents();
            foreach (Produkt pol in Session.Query<Produkt>().Where(x => KliceVPKNacteni.Contains(x.Oid)))
            {

                if (pol.MS.JsouProduktyPujcovny)
                {
                    RadekZapujcky r = new RadekZapujcky(Session);
                    Radky.Add(r);
                    r.Produkt = pol;
                }
            }
            SupervisorCore.HideWaitForm();
            Radky.ResumeChangedEvents();
        }

        /// <summary>
        /// Goes from GUID's Slozka to its Soubory and returns the Nahled of the first file named
        /// "sign". The result is null when any step along the way is missing.
        /// </summary>
        [NonPersistent]
        [MemberDesignTimeVisibility(true)]
        [AXBindable("Podpis")]
        public byte[] PodpisImage
        {
            get
            {
                var s = GUID?.Slozka;
                if (s == null) return null;
                var cols = s.Soubory;
                if (cols == null) return null;
                var t = cols.FirstOrDefault(x => x.Soubor?.Nazev == "sign");
                return t?.Soubor?.Nahled;
            }
        }
    }
}
