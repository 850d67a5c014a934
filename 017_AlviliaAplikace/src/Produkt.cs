/*
 * Models a persistent product record on top of DatovyObjekt and XPO. Stored fields go through
 * GetMemberValue/SetMemberValue, and related rows are XPO association collections. Many derived
 * values carry a PersistentAlias criteria string that database queries use, while the getter
 * either evaluates that alias (AXEvaluateAlias or AXEvaluateAliasCached) or recomputes the value
 * in C#. Several getters fill a field on first read and return it from then on (NevybaveneOD,
 * ProduktPujcovny, Skupiny and the pair of rental availability lists), and nothing in this class
 * clears those fields. Static helpers turn a scanned code into candidate codes with DejPlatnyEAN
 * and look up the matching Serie or Produkt. The configurator part keeps an in-memory Skupiny list
 * whose CollectionChanged handler hooks newly added groups under the main Konfigurator.
 */
using System;
using System.ComponentModel;
using Newtonsoft.Json;
using DevExpress.Xpo;
using Torravio.Framework;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Data;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Trídy tohoto jména jsou ustáleným jménem pro definice produktů. Třídu tohoto jména používají jiné moduly. 
    /// </summary>
    [DataInfo("Produkt")]
    public class Produkt : DatovyObjekt
    {
        /// <summary>
        /// After the object is loaded, subscribes to ListChanged of the Kategorie collection, so
        /// that adding, removing or resetting category links raises a property change named
        /// "Kategorie". Views bound to the product property then refresh even though the collection
        /// object itself stays the same.
        /// </summary>
        protected override void OnLoaded()
        {
            base.OnLoaded();
            int i = Oid;
            Kategorie.ListChanged += (s, e) =>
            {
                TriggerPropertyChanged("Kategorie");
            };
        }
        /// <summary>
        /// XPO creates and loads instances through this constructor, passing the session the object
        /// belongs to; only newly created products also run AfterConstruction.
        /// </summary>
        public Produkt(Session session) : base(session) { }

        /// <summary>
        /// Set to true after the first read of NevybaveneOD; from then on the same list is
        /// returned, so requests that change later are not reflected through this instance, and
        /// nothing in this class clears the flag.
        /// </summary>
        bool NevybaveneODNactene;
        List<PozadavekNaProdukt> _NevybaveneOD;
        /// <summary>
        /// Nevybavené odpracovací doklady
        /// </summary>
        public List<PozadavekNaProdukt> NevybaveneOD
        {
            get
            {
                if (!NevybaveneODNactene)
                {
                    // Queries through DatovyProstor.Session rather than this object's Session.
                    // Keeps requests on the Výdej side that point to this product by Oid, have no
                    // DodanoRadek and are not Uzavreno. The collection expression copies the query
                    // result into a List, so the query runs once per instance.
                    _NevybaveneOD = [.. DatovyProstor.Session.Query<PozadavekNaProdukt>().Where(x => x.Strana == DruhPrijemVydejEnum.Výdej && x.Produkt != null && x.Produkt.Oid == Oid && x.DodanoRadek == null && !x.Uzavreno)];
                    NevybaveneODNactene = true;
                }
                return _NevybaveneOD;
            }
        }

        /// <summary>
        /// Nejvyšší množství u dodavatelů
        /// </summary>
        [AXBindable("Množství max u dodavatelů", shortDisplayName: "Množství MAX dod.")]
        [PersistentAlias("Kody.Max(Mnozstvi)")]
        public double? MnozstviMAXUDodavatelu => Kody.DefaultIfEmpty().Max(x => x?.Mnozstvi);

        /// <summary>
        /// Takes the largest Mnozstvi among the Kody rows whose Subjekt is this product's
        /// Dodavatel. x.Produkt is the product that owns the code row, so each row's subject is
        /// compared with this product's supplier, and without a Dodavatel no row qualifies.
        /// Example: codes for subject A with 5 and subject B with 8, supplier A, result 5.
        /// </summary>
        [AXBindable("Množství u dodavatele", shortDisplayName: "Množství dod.")]
        [PersistentAlias("Kody[Subjekt.Oid=Produkt.Dodavatel.Oid].Max(Mnozstvi)")]
        public double? MnozstviUDodavatele => Kody.Where(x => x.Produkt.Dodavatel != null && x.Subjekt.Oid == x.Produkt.Dodavatel.Oid).Max(x => x.Mnozstvi);

        /// <summary>
        /// True as soon as one code row of the current Dodavatel has Skladem set. Without a
        /// Dodavatel, or with no such row, the result is false. Any stops at the first match, so
        /// the remaining rows are not checked.
        /// </summary>
        [AXBindable("Množství u dodavatele", shortDisplayName: "Množství dod.")]
        [PersistentAlias("Kody[Subjekt.Oid=Produkt.Dodavatel.Oid and Skladem].exists()")]
        public bool SklademUDodavatele => Kody.Any(x => x.Produkt.Dodavatel != null && x.Subjekt.Oid == x.Produkt.Dodavatel.Oid && x.Skladem);

        /// <summary>
        /// Null here means the product has no value of its own. PocetDnuZasobyMinVypocteny then
        /// falls back to Dodavatel, then Vyrobce, then 30. Example: product null, Dodavatel null
        /// and Vyrobce 14 give 14; all three null give 30.
        /// </summary>
        int? _PocetDnuZasobyMin;
        /// <summary>
        /// Před uplynutím 30 dnů bez skladové pohybu u dané karty se doplní robot
        /// </summary>
        [AXBindable(nameof(PocetDnuZasobyMin))]
        public int? PocetDnuZasobyMin
        {
            get => GetMemberValue(nameof(PocetDnuZasobyMin), ref _PocetDnuZasobyMin);
            set => SetMemberValue(nameof(PocetDnuZasobyMin), value, ref _PocetDnuZasobyMin);
        }

        UlozneMisto _VychoziLokace;
        [AXBindable("Vychozí lokace")]
        public UlozneMisto VychoziLokace
        {
            get => GetMemberValue(nameof(VychoziLokace), ref _VychoziLokace);
            set => SetMemberValue(nameof(VychoziLokace), value, ref _VychoziLokace);
        }
        /// <summary>
        /// Null means no value of its own. PocetDnuZasobyMaxVypocteny then uses Dodavatel's value,
        /// then Vyrobce's, and finally 0. Example: product null and Dodavatel 60 give 60 even when
        /// Vyrobce has 90, because the first non-null value in that order wins.
        /// </summary>
        int? _PocetDnuZasobyMax;
        /// <summary>
        /// Po uplynutí dní se band nevymaže a zůstane ve stejné výši
        /// </summary>
        [AXBindable(nameof(PocetDnuZasobyMax))]
        public int? PocetDnuZasobyMax
        {
            get => GetMemberValue(nameof(PocetDnuZasobyMax), ref _PocetDnuZasobyMax);
            set => SetMemberValue(nameof(PocetDnuZasobyMax), value, ref _PocetDnuZasobyMax);
        }
        /// <summary>
        /// Own number of days, or null. PocetDnuHajeniZasobyVypocteny resolves null through
        /// Dodavatel and Vyrobce down to 0, and that resolved value is the threshold compared in
        /// JePolovenRobotMINMAX.
        /// </summary>
        int? _PocetDnuHajeniZasoby;
        [AXBindable(nameof(PocetDnuHajeniZasoby))]
        public int? PocetDnuHajeniZasoby
        {
            get => GetMemberValue(nameof(PocetDnuHajeniZasoby), ref _PocetDnuHajeniZasoby);
            set => SetMemberValue(nameof(PocetDnuHajeniZasoby), value, ref _PocetDnuHajeniZasoby);
        }

        /// <summary>
        /// Datum posledního pohybu
        /// </summary>
        [AXBindable("Poslední pohyb")]
        [PersistentAlias("[<PohybProduktu>][Produkt.Oid = ^.Oid].Max(Doklad.Datum)")]
        public DateTime? PosledniPohyb => AXEvaluateAliasCached<DateTime?>(nameof(PosledniPohyb));

        /// <summary>
        /// The alias counts whole days from the date of the earliest movement document of this
        /// product (today when there are no movements) up to today, and requires that count to
        /// exceed PocetDnuHajeniZasobyVypocteny. Example: a first movement 40 days ago and 30
        /// configured days give 40 &gt; 30, so true. A product without movements gives 0, which is
        /// not above 0, so false.
        /// </summary>
        [AXBindable("JePovolenoMINMAX")]
        [PersistentAlias("DateDiffDay(IsNull([<PohybProduktu>][Produkt.Oid =  ^.Oid].Min(Doklad.Datum),Today()),Today()) > PocetDnuHajeniZasobyVypocteny")]
        public bool JePolovenRobotMINMAX => AXEvaluateAliasCached<bool>(nameof(JePolovenRobotMINMAX));

        /// <summary>
        /// Vypočtená hodnota PocetDnuZasobyMax
        /// </summary>
        [AXBindable("PocetDnuZasobyMAXVypocteny")]
        [PersistentAlias("isnull(PocetDnuZasobyMax,isnull(Dodavatel.PocetDnuZasobyMax,isnull(Vyrobce.PocetDnuZasobyMax,0)))")]
        public int? PocetDnuZasobyMaxVypocteny => PocetDnuZasobyMax ?? Dodavatel?.PocetDnuZasobyMax ?? Vyrobce?.PocetDnuZasobyMax ?? 0;

        /// <summary>
        /// Vypočtená hodnota PocetDnuZasobyMin
        /// </summary>
        [AXBindable("PocetDnuZasobyMINVypocteny")]
        [PersistentAlias("isnull(PocetDnuZasobyMin,isnull(Dodavatel.PocetDnuZasobyMin,isnull(Vyrobce.PocetDnuZasobyMin,30)))")]
        public int? PocetDnuZasobyMinVypocteny => PocetDnuZasobyMin ?? Dodavatel?.PocetDnuZasobyMin ?? Vyrobce?.PocetDnuZasobyMin ?? 30;

        /// <summary>
        /// Vypočtená hodnota PocetDnuHajeniZasoby
        /// </summary>
        [AXBindable("PocetDnuZasobyMINVypocteny")]
        [PersistentAlias("isnull(isnull(PocetDnuHajeniZasoby,isnull(Dodavatel.PocetDnuHajeniZasoby, Vyrobce.PocetDnuHajeniZasoby)),0)")]
        public int PocetDnuHajeniZasobyVypocteny => PocetDnuHajeniZasoby ?? Dodavatel?.PocetDnuHajeniZasoby ?? Vyrobce?.PocetDnuHajeniZasoby ?? 0;

        /// <summary>
        /// The getter reads the product's own PocetDnuZasobyMin and, when that is null, the Vyrobce
        /// value; it does not consult Dodavatel. A lifted comparison with null is false. Example:
        /// own null and Vyrobce 15 give true; own 0 gives false even when Vyrobce has 15, because 0
        /// is not null and wins the ?? chain. Database filters use the alias expression, and
        /// in-memory reads use this getter.
        /// </summary>
        [AXBindable("PocitatMINZasobuROBOT")]
        [PersistentAlias("PocetDnuZasobyMinVypocteny is not null")]
        public bool PocitatMinZasobu => (PocetDnuZasobyMin ?? Vyrobce?.PocetDnuZasobyMin) > 0;

        /// <summary>
        /// Same rule as PocitatMinZasobu, for the maximum. The product's own PocetDnuZasobyMax, or
        /// else Vyrobce's, must be above zero. Null on both gives false, and Dodavatel's value is
        /// not read here.
        /// </summary>
        [AXBindable("PocitatMAXZasobuROBOT")]
        [PersistentAlias("PocetDnuZasobyMaxVypocteny is not null")]
        public bool PocitatMaxZasobu => (PocetDnuZasobyMax ?? Vyrobce?.PocetDnuZasobyMax) > 0;

        /// <summary>
        /// &amp;&amp; short-circuits, so when JePolovenRobotMINMAX is false the three flags are not
        /// read. Otherwise any one of CilenaZasoba, PocitatMinZasobu or PocitatMaxZasobu makes the
        /// result true.
        /// </summary>
        [AXBindable("PocitatMINMAXZasobuROBOT")]
        [PersistentAlias("JePolovenRobotMINMAX and (PocitatMinZasobu or PocitatMaxZasobu)")]
        public bool PocitatMINMAXZasobu => JePolovenRobotMINMAX && (CilenaZasoba || PocitatMinZasobu || PocitatMaxZasobu);

        /// <summary>
        /// The format places Nazev first, then Nazev2, Kod and KodDodavatele, each extra part with
        /// a " | " prefix. Null arguments format as empty text, which is how missing parts
        /// disappear. Example: Nazev "Šroub", Nazev2 " M6 ", Kod "S-01  " and no KodDodavatele give
        /// "Šroub | M6 | S-01". Kod is only right-trimmed and is skipped only when null, while
        /// Nazev2 and KodDodavatele are skipped when blank.
        /// </summary>
        public override string DejDlouhyPopis()
        {
            return string.Format("{1}{2}{0}{3}",
                Kod == null ? null : " | " + Kod.TrimEnd(),
                Nazev,
                string.IsNullOrWhiteSpace(Nazev2) ? null : " | " + Nazev2.Trim(),
                string.IsNullOrWhiteSpace(KodDodavatele) ? null : " | " + KodDodavatele.Trim());
        }

        /// <summary>
        /// Nastaví produkt jako variantu zadaného produktu a jako řídících parametrů konfigurace.
        /// </summary>
        /// <param name="rodic">Produkt, jehož hodnoty parametrů se použijí pro nastavení.</param>
        public void NastavJakoVariantuProduktu(Produkt rodic, params PripustnaHodnotaParametruProduktu[] hodnotyParametru)
        {
            // Links the product under rodic. The Association("Produkt-Varianty") attribute pairs
            // this reference with rodic's Varianty collection.
            RodicVarianty = rodic;
            foreach (PripustnaHodnotaParametruProduktu hp in hodnotyParametru)
            {
                // Compares by the parameter's Oid with null propagation on both sides. A given
                // value whose Parametr is null therefore matches an existing row that also has no
                // Parametr.
                if (HodnotyParametru.FirstOrDefault(x => x.Parametr?.Oid == hp.Parametr?.Oid) == null)
                {
                    _ = new HodnotaParametruProduktu(Session);
                }
            }

        }

        /// <summary>
        /// Collects raw values for keyword building, and null entries are kept in the list. The
        /// identifying texts are always included. Codes and names from Kody are added only when
        /// there are any, and package barcodes only when ViceBaliku is set. With detailni the two
        /// type references and the Kody codes are added, plus, if the setting allows it, the
        /// description converted to plain text.
        /// </summary>
        public override List<Object> DejObjektyKlicovychSlov(bool detailni = true)
        {
            var result = new List<Object>() { Kod, Nazev, Nazev2, EAN, PlatnyEAN, KodDodavatele, KodVyrobce, InterniCarovyKod, Text1, Text2 };
            if (Kody.Any())
            {
                result.AddRange(Kody.Select(x => x.Kod).ToArray());
                result.AddRange(Kody.Select(x => x.Nazev).ToArray());
            }
            // ViceBaliku is tested first, so when it is false the Baleni collection is not touched
            // at all.
            if (ViceBaliku && Baleni.Any())
            {
                result.AddRange(Baleni.Select(x => x.CarovyKod).ToArray());
            }
            if (detailni)
            {
                result.AddRange([Typ, Typ2]);
                result.AddRange(Kody.Select(x => x.Kod));
                if (SupervisorKlasikCore.Nastaveni.VkladatPopisDoKlicovychSlov)
                {
                    // Popis goes through the HTML-to-plain-text helper first, so markup does not
                    // end up among the keyword objects.
                    result.AddRange([AplikaceHelperCore.ConvertHTMLString2PlainString(Popis)]);
                }
            }
            return result;
        }

        /// <summary>
        /// True when at least one VazbaMeziProdukty row has this product as ProduktA, which is the
        /// side listed in VazbyNaProdukty.
        /// </summary>
        [AXBindable("Kontrolovat příslušenství při dodání", ShortDisplayName = "Přislušenství?")]
        [PersistentAlias("[<VazbaMeziProdukty>][ProduktA.Oid=^.Oid].Exists()")]
        public bool KontrolovatPrislusenstviPriDodani => AXEvaluateAliasCached<bool>(nameof(KontrolovatPrislusenstviPriDodani));
        /// <summary>
        /// Jaké výrobky obsahuje produkt
        /// </summary>
        [Association("Produkt-ProduktA"), AXBindable("Vazby na produkty")]
        public XPCollection<VazbaMeziProdukty> VazbyNaProdukty => GetCollection<VazbaMeziProdukty>(nameof(VazbyNaProdukty));
        /// <summary>
        /// Ve kterých produktech je obsažen
        /// </summary>
        [Association("Produkt-ProduktB"), AXBindable("Vazby z produktů")]
        public XPCollection<VazbaMeziProdukty> VazbyZProduktu => GetCollection<VazbaMeziProdukty>(nameof(VazbyZProduktu));
        bool _PrislusenstviNetvoriVazbu;
        [AXBindable("Příslušenství netvoří vazbu")]
        [Nullable(false), DefaultValue(false)]
        public bool PrislusenstviNetvoriVazbu
        {
            get => GetMemberValue(nameof(PrislusenstviNetvoriVazbu), ref _PrislusenstviNetvoriVazbu);
            set => SetMemberValue(nameof(PrislusenstviNetvoriVazbu), value, ref _PrislusenstviNetvoriVazbu);
        }

        /// <summary>
        /// Builds "Kod Nazev": the code is right-trimmed and followed by one space, and Nazev is
        /// cut to its first 200 characters. Example: Kod "A1  " and a 250-character name give "A1 "
        /// plus 200 characters. With Kod null only the name remains. With both null, concatenating
        /// two null strings yields an empty string.
        /// </summary>
        public override string DejKratkyPopis()
        {
            return (Kod == null ? null : Kod.TrimEnd() + " ") + (Nazev == null || Nazev.Length <= 200 ? Nazev : Nazev[..200]);
        }

        [AXBindable("testxxx")]
        [NonPersistent]
        public double testzustatek2 => SkladoveZustatky.Where(x => x.Sklad.Kod == "500").Select(x => x.ZustatekMnozstvi).FirstOrDefault();

        /// <summary>
        /// Reference to the parent product. The shared association name "Produkt-Varianty" makes
        /// the parent's Varianty the reverse list. It is set by NastavJakoVariantuProduktu, and
        /// OidRodiceVarianty and NazevBezVarianty read through it.
        /// </summary>
        Produkt _RodicVarianty;
        /// <summary>
        /// Pokud je produkt variantou jiného produktu, je vyplněn
        /// </summary>
        [AXBindable("Rodič varianty")]
        [Association("Produkt-Varianty")]
        public Produkt RodicVarianty
        {
            get => GetMemberValue(nameof(RodicVarianty), ref _RodicVarianty);
            set => SetMemberValue(nameof(RodicVarianty), value, ref _RodicVarianty);
        }
        /// <summary>
        /// Back-reference from a rental product to its source product. The ProduktPujcovny setter
        /// writes this field on the linked product, so both sides change together when that setter
        /// is used.
        /// </summary>
        Produkt _RodicPujcovny;
        [AXBindable("Rodič půjčovny"), NeKopirovat]
        public Produkt RodicPujcovny
        {
            get => GetMemberValue(nameof(RodicPujcovny), ref _RodicPujcovny);
            set => SetMemberValue(nameof(RodicPujcovny), value, ref _RodicPujcovny);
        }
        /// <summary>
        /// Cache for the rental product found by the getter. It works with
        /// produktPujcovnyJizVyhledan, so a lookup that found nothing is not repeated on every
        /// read.
        /// </summary>
        Produkt _ProduktPujcovny;
        bool produktPujcovnyJizVyhledan;
        [AXBindable("Produkt půjčovny")]
        [PersistentAlias("[<Produkt>][Oid = [<Produkt>][RodicPujcovny.Oid=^.^.Oid].Max(Oid)].Single()")]
        public Produkt ProduktPujcovny
        {
            get
            {
                // Objects not yet saved skip the lookup. The query takes the first product whose
                // RodicPujcovny is this one, and the flag records that the lookup ran, including
                // when it found nothing.
                if (!IsNew && _ProduktPujcovny == null && !produktPujcovnyJizVyhledan)
                {
                    _ProduktPujcovny = Session.Query<Produkt>().Where(x => x.RodicPujcovny != null && x.RodicPujcovny.Oid == Oid).FirstOrDefault();
                    produktPujcovnyJizVyhledan = true;
                }
                return _ProduktPujcovny;
            }
            set
            {
                // Reads the cached field, not the getter. When the previously linked rental
                // product differs from the new value, or the new value is null, its RodicPujcovny
                // is cleared, but only if it still points to this product. Example: P1 linked,
                // then set to P2, gives P1.RodicPujcovny null and P2.RodicPujcovny this. Setting
                // P1 again (same Oid) leaves P1's link in place.
                if (_ProduktPujcovny != null)
                {
                    if (value == null || _ProduktPujcovny.Oid != value.Oid)
                    {
                        if (_ProduktPujcovny.RodicPujcovny == this)
                        {
                            _ProduktPujcovny.RodicPujcovny = null;
                        }
                    }
                }
                _ProduktPujcovny = value;
                // Writes the back-reference on the new rental product, which is the column the
                // getter's query searches after saving.
                if (value != null)
                {
                    value.RodicPujcovny = this;
                }
            }
        }

        /// <summary>
        /// Obrázek produktu
        /// </summary>
        [AXBindable("Image", Delayed = true), Delayed]
        public byte[] Image
        {
            // Delayed makes XPO load the image bytes only when this property is first read, not
            // together with the rest of the product row.
            get => GetDelayedPropertyValue<byte[]>(nameof(Image));
            set => SetDelayedPropertyValue(nameof(Image), value);
        }
        DostupnostProduktu _Dostupnost;
        [AXBindable("Dostupnost")]
        public DostupnostProduktu Dostupnost
        {
            get { return GetMemberValue(nameof(Dostupnost), ref _Dostupnost); }
            set { SetMemberValue(nameof(Dostupnost), value, ref _Dostupnost); }
        }
        int _DostupnostVeDnech;
        [AXBindable("DostupnostVeDnech")]
        public int DostupnostVeDnech
        {
            get { return GetMemberValue(nameof(DostupnostVeDnech), ref _DostupnostVeDnech); }
            set { SetMemberValue(nameof(DostupnostVeDnech), value, ref _DostupnostVeDnech); }
        }
        bool _Nedostupny;
        [AXBindable("Nedostupný")]
        public bool Nedostupny
        {
            get { return GetMemberValue(nameof(Nedostupny), ref _Nedostupny); }
            set { SetMemberValue(nameof(Nedostupny), value, ref _Nedostupny); }
        }
        DateTime? _LezakSlevaOd;
        [AXBindable("Ležák Sleva Od")]
        public DateTime? LezakSlevaOd
        {
            get => GetMemberValue(nameof(LezakSlevaOd), ref _LezakSlevaOd);
            set => SetMemberValue(nameof(LezakSlevaOd), value, ref _LezakSlevaOd);
        }
        double? _LezakSleva;
        [AXBindable("Ležák Sleva")]
        public double? LezakSleva
        {
            get => GetMemberValue(nameof(LezakSleva), ref _LezakSleva);
            set => SetMemberValue(nameof(LezakSleva), value, ref _LezakSleva);
        }
        double? _LezakSlevaCelkem;
        [AXBindable("Ležák Sleva Celkem")]
        public double? LezakSlevaCelkem
        {
            get => GetMemberValue(nameof(LezakSlevaCelkem), ref _LezakSlevaCelkem);
            set => SetMemberValue(nameof(LezakSlevaCelkem), value, ref _LezakSlevaCelkem);
        }
        double? _LezakPocetDnuSlevy;
        [AXBindable("Ležák Počet dnů slevy")]
        public double? LezakPocetDnuSlevy
        {
            get => GetMemberValue(nameof(LezakPocetDnuSlevy), ref _LezakPocetDnuSlevy);
            set => SetMemberValue(nameof(LezakPocetDnuSlevy), value, ref _LezakPocetDnuSlevy);
        }
        ZarukaProduktu _Zaruka;
        [AXBindable("Záruka")]
        public ZarukaProduktu Zaruka
        {
            get { return GetMemberValue(nameof(Zaruka), ref _Zaruka); }
            set { SetMemberValue(nameof(Zaruka), value, ref _Zaruka); }
        }
        ZarukaProduktu _ZarukaNaIco;
        [AXBindable("Záruka pro firmy")]
        public ZarukaProduktu ZarukaNaIco
        {
            get { return GetMemberValue(nameof(ZarukaNaIco), ref _ZarukaNaIco); }
            set { SetMemberValue(nameof(ZarukaNaIco), value, ref _ZarukaNaIco); }
        }
        #region Konfigurátor
        bool _Konfigurovat;
        /// <summary>
        /// Konfigurovat
        /// </summary>
        [AXBindable("Konfigurovat?")]
        public bool Konfigurovat
        {
            get => GetMemberValue(nameof(Konfigurovat), ref _Konfigurovat);
            set => SetMemberValue(nameof(Konfigurovat), value, ref _Konfigurovat);
        }
        /// <summary>
        /// The product's main configurator. Skupiny puts it first and numbers it 1, and when it is
        /// missing, the first Konfigurator added to Skupiny becomes it.
        /// </summary>
        Konfigurator _Konfigurator;
        /// <summary>
        /// Konfigurátor
        /// </summary>
        [AXBindable("Konfigurátor"), PevnaVazba]
        public Konfigurator Konfigurator
        {
            get => GetMemberValue(nameof(Konfigurator), ref _Konfigurator);
            set => SetMemberValue(nameof(Konfigurator), value, ref _Konfigurator);
        }
        /// <summary>
        /// Set to true when the Skupiny getter numbers the groups of a product that has a
        /// Konfigurator; nothing in this class reads or resets it.
        /// </summary>
        internal bool raditSkupinyKonfiguratoru;
        /// <summary>
        /// In-memory list built on the first read of Skupiny; it is not a stored association.
        /// </summary>
        XPCollection<Konfigurator> _Skupiny;
        /// <summary>
        /// Skupiny
        /// </summary>
        [AXBindable("Skupiny"), MemberDesignTimeVisibility(true)]
        public XPCollection<Konfigurator> Skupiny
        {
            get
            {
                if (_Skupiny == null)
                {
                    // LoadingEnabled = false keeps XPO from filling the collection from the
                    // database. It holds only the objects added below or added later by callers.
                    _Skupiny = new XPCollection<Konfigurator>(Session) { LoadingEnabled = false };
                    if (Konfigurator != null)
                    {
                        // The main configurator is added first, so it gets position 1.
                        _Skupiny.Add(Konfigurator);

                        // Nested configurators come from the main configurator's items in
                        // CisloRadku order. Each nested configurator gets its Polozka pointed back
                        // at the item that holds it.
                        foreach (var polozka in Konfigurator.Polozky.Where(x => x.VnorenyKonfigurator != null).OrderBy(x => x.CisloRadku))
                        {
                            _Skupiny.Add(polozka.VnorenyKonfigurator);
                            polozka.VnorenyKonfigurator.Polozka = polozka;
                        }
                        // Numbers every group from 1 in list order and ties it to this product.
                        // Example: main K0 and items with CisloRadku 20 (K2) and 10 (K1) give K0 =
                        // 1, K1 = 2 and K2 = 3.
                        int pozice = 1;
                        foreach (Konfigurator vetev in _Skupiny)
                        {
                            vetev.Produkt = this;
                            vetev.PoradiProKonfiguraci = pozice;
                            pozice++;
                            raditSkupinyKonfiguratoru = true;
                        }
                    }
                    // The handler is attached only after the initial adds, so building the list
                    // does not run _Skupiny_CollectionChanged. Only groups added later go through
                    // it.
                    _Skupiny.CollectionChanged += _Skupiny_CollectionChanged;
                }
                return _Skupiny;
            }
            set
            {
                // A list assigned here is used as given. The CollectionChanged handler is attached
                // only to a list that the getter builds itself.
                _Skupiny = value;
                TriggerPropertyChanged("Skupiny");
            }
        }
        /// <summary>
        /// Reacts after a Konfigurator is added to Skupiny. If the product has no main configurator
        /// yet, the added group becomes it and is named "Základ". Otherwise a new item of type
        /// Vnořený_konfigurátor is created to hold the group, and the group's Rodic becomes the
        /// main configurator. In both cases the group is tied to this product and numbered.
        /// </summary>
        void _Skupiny_CollectionChanged(object sender, XPCollectionChangedEventArgs e)
        {
            if (e.ChangedObject is Konfigurator polozka)
            {
                if (e.CollectionChangedType == XPCollectionChangedType.AfterAdd)
                {
                    if (Konfigurator == null)
                    {
                        polozka.Nazev = "Základ";
                        Konfigurator = polozka;
                    }
                    else
                    {
                        polozka.Polozka = new PolozkaKonfiguratoru(Session)
                        {
                            VnorenyKonfigurator = polozka,
                            Typ = PolozkaKonfiguratoru.TypPolozkyKonfiguratoruEnum.Vnořený_konfigurátor
                        };
                        // The new item is placed in the main configurator after construction. Its
                        // VnorenyKonfigurator already points to the added group, and the group's
                        // Polozka points to the item, so the two reference each other.
                        polozka.Polozka.Konfigurator = Konfigurator;
                        polozka.Rodic = Konfigurator;
                    }
                    polozka.Produkt = this;
                    // Count() runs after the add, so the new group takes the last position.
                    // Example: with three groups present, a fourth one added gets 4.
                    polozka.PoradiProKonfiguraci = Skupiny.Count();
                }
            }
        }
        #endregion


        /// <summary>
        /// OID produktu, pro který je zadaný produkt definován jako varianta.
        /// </summary>
        [PersistentAlias("Iif(RodicVarianty is null, Oid, RodicVarianty.Oid)")]
        public int OidRodiceVarianty => AXEvaluateAlias<int>(nameof(OidRodiceVarianty));

        int? _Poradi;
        /// <summary>
        /// Pořadí při zobrazení
        /// </summary>
        [AXBindable("Pořadí")]
        public int? Poradi
        {
            get { return GetMemberValue(nameof(Poradi), ref _Poradi); }
            set { SetMemberValue(nameof(Poradi), value, ref _Poradi); }
        }

        bool _PevneCenyVarianty;
        /// <summary>
        /// Pokud je PevneCenyVarianty = false, pak cena varianty = cena nadřazeného + cena varianty.
        /// Pokud PevneCenyVarianty = true, pak se cena varianty načítá touto variantou bez ohledu na cenu produktu nadřazeného.
        /// </summary>
        [AXBindable("Pevná cena varianty")]
        public bool PevneCenyVarianty
        {
            get => GetMemberValue(nameof(PevneCenyVarianty), ref _PevneCenyVarianty);
            set => SetMemberValue(nameof(PevneCenyVarianty), value, ref _PevneCenyVarianty);
        }

        /// <summary>
        /// Reverse side of RodicVarianty through the shared association name; it lists the products
        /// whose RodicVarianty is this one.
        /// </summary>
        [AXBindable("Varianty"), Association("Produkt-Varianty")]
        public XPCollection<Produkt> Varianty => GetCollection<Produkt>(nameof(Varianty));

        /// <summary>
        /// Série konkrétních odvozených produktů. Produkt normálně existuje v exemplářech - produkty s konkrétními sériovými čísly.
        /// </summary>
        [AXBindable("Série"), Association("Produkt-Serie"), NeKopirovat, PevnaVazba]
        public XPCollection<Serie> Serie => GetCollection<Serie>(nameof(Serie));

        /// <summary>
        /// Komponenty, ze kterých se sada skládá
        /// </summary>
        [AXBindable("Položky sady"), Association("Sada-PolozkaSady"), PevnaVazba]
        public XPCollection<PolozkaSady> PolozkyVSade => GetCollection<PolozkaSady>(nameof(PolozkyVSade));

        /// <summary>
        /// Jaké sady obsahuje poožku
        /// </summary>
        [AXBindable("Sady s položkou"), Association("Polozka-PolozkaSady")]
        public XPCollection<PolozkaSady> PolozkavSadach => GetCollection<PolozkaSady>(nameof(PolozkavSadach));

        /// <summary>
        /// Výrobní návody, ve kterých proudk figuruje jako materiálová položka.
        /// </summary>
        [AXBindable("Kusovníky"), Association("Produkt-Kusovniky"), NeKopirovat, PevnaVazba]
        public XPCollection<VazbaKusovnikProdukt> Kusovniky => GetCollection<VazbaKusovnikProdukt>(nameof(Kusovniky));

        decimal _CenaNaklad;
        /// <summary>
        /// Akctuální nákladová cena produktu (cena pro kalkulaci čisté marže).
        /// </summary>
        [AXBindable("Nákladová cena")]
        public decimal CenaNaklad
        {
            get => GetMemberValue(nameof(CenaNaklad), ref _CenaNaklad);
            set => SetMemberValue(nameof(CenaNaklad), value, ref _CenaNaklad);
        }
        /// <summary>
        /// Size(-1) is the value of SizeAttribute.Unlimited, so the column has no length limit.
        /// DejObjektyKlicovychSlov converts this text to plain text before using it.
        /// </summary>
        string _Popis;
        /// <summary>
        /// Textový popis použitý pro doplnění dokumentace produktu.
        /// </summary>
        [AXBindable(nameof(Popis)), Size(-1)]
        public string Popis
        {
            get => GetMemberValue(nameof(Popis), ref _Popis);
            set => SetMemberValue(nameof(Popis), value, ref _Popis);
        }
        decimal _CenaVynos;
        /// <summary>
        /// Výnosová cena produktu (cena pro kalkulaci hrubé marže).
        /// </summary>
        [AXBindable("Výnosová cena", mask: "c3")]
        public decimal CenaVynos
        {
            get => GetMemberValue(nameof(CenaVynos), ref _CenaVynos);
            set => SetMemberValue(nameof(CenaVynos), value, ref _CenaVynos);
        }
        decimal _PosledniNakupCena;
        [AXBindable("Poslední nákupní cena"), NeKopirovat]
        public decimal PosledniNakupCena
        {
            get => GetMemberValue(nameof(PosledniNakupCena), ref _PosledniNakupCena);
            set => SetMemberValue(nameof(PosledniNakupCena), value, ref _PosledniNakupCena);
        }

        /// <summary>
        /// Opraví produkty, které sdílejí jeden konfigurátor: za každý další produkt vznikne kopie prvního produktu a původní produkt se od konfigurátoru odpojí.
        /// </summary>
        [GodFunction]
        public static void OpravProduktyFendevan()
        {
            using DatovyProstor dp = new();
            // Collects one line per created product. Using += on a null string concatenates as if
            // the string were empty.
            string log = null;

            // Groups the products that have a Konfigurator by that configurator and keeps only
            // configurators shared by more than one product. ToArray materializes the groups
            // before the loop starts changing Konfigurator values.
            var vsechnyProdukty = dp.Query<Produkt>().Where(x => x.Konfigurator != null)
                .GroupBy(x => x.Konfigurator).Where(x => x.Count() > 1).ToArray();

            foreach (var item in vsechnyProdukty)
            {
                Produkt prvnyProdukt = null;
                // Ordering by Oid makes the product with the lowest Oid keep the configurator;
                // every later product in the group is detached and replaced.
                foreach (var produkt in item.OrderBy(x => x.Oid))
                {
                    if (prvnyProdukt == null)
                    {
                        prvnyProdukt = produkt;
                    }
                    else
                    {
                        // Creates the replacement in the same data space and copies the first
                        // product into it with ZkopirujSe. It then gives the copy the name, code
                        // and description of the product being replaced.
                        Produkt novyProdukt = new(dp);
                        prvnyProdukt.ZkopirujSe(novyProdukt);
                        novyProdukt.Nazev = produkt.Nazev;
                        // The code is copied before the suffix is appended a few lines below; in
                        // the reverse order the new product would receive the suffixed code. Kod
                        // has a unique index, and the suffix gives the detached product a code
                        // that differs from its replacement's before the save.
                        novyProdukt.Kod = produkt.Kod;
                        novyProdukt.Popis = produkt.Popis;

                        produkt.Konfigurator = null;
                        produkt.Kod += " k vymazu po oprave Torravio";
                        produkt.SavingGroupOrder = (SavingGroupOrderEnum)(-1);

                        // Each line pairs the first product's code and configurator Oid with the
                        // new product's code and configurator Oid. Example: products 10 and 12
                        // share a configurator. Product 10 stays as the source, product 12 is
                        // detached and renamed, and a copy of 10 takes 12's name, code and
                        // description.
                        log += $"{prvnyProdukt.Kod} ({prvnyProdukt.Konfigurator?.Oid}) ---> {novyProdukt.Kod} ({novyProdukt.Konfigurator?.Oid})" + Environment.NewLine;
                    }
                }
            }

            // All changes are saved in one call. When saving fails, the exception text is logged
            // instead of the collected lines, so the log shows either the result or the error.
            if (!dp.Save(true))
            {
                SupervisorCore.LogEvent("oprava produktu", dp.Exception?.ToString(), LogSeverityEnum.Info);
                return;
            }
            SupervisorCore.LogEvent("oprava produktu", log, LogSeverityEnum.Info);
        }

        DateTime _PosledniNakupDatum;
        [AXBindable("Poslední nákup dne"), NeKopirovat]
        public DateTime PosledniNakupDatum
        {
            get => GetMemberValue(nameof(PosledniNakupDatum), ref _PosledniNakupDatum);
            set => SetMemberValue(nameof(PosledniNakupDatum), value, ref _PosledniNakupDatum);
        }

        /// <summary>
        /// Současná cena produktu v hlavním ceníku a aktuálním období (nezohleňuje kursové lístky a sleva pro skupiny slev)
        /// </summary>
        [AXBindable("Cena")]
        [PersistentAlias("[<CenaProduktu>][Produkt.Oid = ^.Oid and CenikNaObdobi.Cenik.Vychozi and CenikNaObdobi.PlatnyOd<=LocalDateTimeToday() and CenikNaObdobi.PlatnyDo>=LocalDateTimeToday()].Max(Cena)")]
        public decimal Cena => AXEvaluateAlias<decimal>(nameof(Cena));

        /// <summary>Současná cena v hlavním ceníku bez DPH a s DPH (katalog mobilní aplikace).</summary>
        [AXBindable("Cena bez DPH")]
        [PersistentAlias("[<CenaProduktu>][Produkt.Oid = ^.Oid and CenikNaObdobi.Cenik.Vychozi and CenikNaObdobi.PlatnyOd<=LocalDateTimeToday() and CenikNaObdobi.PlatnyDo>=LocalDateTimeToday()].Max(CenaBezDph)")]
        public decimal CenabezDPH => AXEvaluateAlias<decimal>(nameof(CenabezDPH));
        /// <summary>
        /// Takes the highest CenaSDph among this product's price rows in the default price list
        /// whose period covers today. With several matching rows, Max decides, not their order.
        /// </summary>
        [AXBindable("Cena s DPH")]
        [PersistentAlias("[<CenaProduktu>][Produkt.Oid = ^.Oid and CenikNaObdobi.Cenik.Vychozi and CenikNaObdobi.PlatnyOd<=LocalDateTimeToday() and CenikNaObdobi.PlatnyDo>=LocalDateTimeToday()].Max(CenaSDph)")]
        public decimal CenaSDPH => AXEvaluateAlias<decimal>(nameof(CenaSDPH));
        /// <summary>
        /// Kolekce aktuálních cen v cenících. Obsahuje i ceny vypočtené na základě kursových lístků
        /// </summary>
        [AXBindable("Ceny"), Association("Produkt-Ceny"), PevnaVazba]
        public XPCollection<CenaProduktu> Ceny => GetCollection<CenaProduktu>(nameof(Ceny));

        [AXBindable("Netto ceny"), Association("Produkt-Nettoceny")]
        public XPCollection<NettocenaProSubjekt> Nettoceny => GetCollection<NettocenaProSubjekt>(nameof(Nettoceny));

        /// <summary>
        /// Při kopírování produktu se z cen přenášejí jen platné ceny.
        /// </summary>
        protected override System.Collections.IEnumerable GetListToCopy(XPBaseCollection coll, DevExpress.Xpo.Metadata.XPMemberInfo info)
        {
            // Only the Ceny collection is filtered during copying; every other collection goes to
            // the base implementation. The null-conditional info?.Name covers a missing member
            // info.
            if (info?.Name == nameof(Ceny))
            {
                var list = new List<CenaProduktu>();
                // Enumerates the collection non-generically and keeps only the items that are
                // CenaProduktu and report JePlatna. Invalid prices and items of any other type are
                // left out of the copy.
                foreach (var cena in (System.Collections.IEnumerable)coll)
                {
                    if (cena is CenaProduktu cp && cp.JePlatna)
                    {
                        list.Add(cp);
                    }
                }
                return list;
            }
            return base.GetListToCopy(coll, info);
        }

        Cinnost _Cinnost;
        [AXBindable("Činnost")]
        public Cinnost Cinnost
        {
            get { return GetMemberValue(nameof(Cinnost), ref _Cinnost); }
            set { SetMemberValue(nameof(Cinnost), value, ref _Cinnost); }
        }
        DalsiCleneniProduktu _DalsiCleneni;
        [AXBindable("DalsiCleneni"), Kopirovat(99)]
        public DalsiCleneniProduktu DalsiCleneni
        {
            get { return GetMemberValue(nameof(DalsiCleneni), ref _DalsiCleneni); }
            set { SetMemberValue(nameof(DalsiCleneni), value, ref _DalsiCleneni); }
        }
        Subjekt _Dodavatel;
        [AXBindable("Dodavatel")]
        public Subjekt Dodavatel
        {
            get { return GetMemberValue(nameof(Dodavatel), ref _Dodavatel); }
            set { SetMemberValue(nameof(Dodavatel), value, ref _Dodavatel); }
        }
        double _DodavatelMnozstvi;
        [AXBindable("U dodavatele", Mask = "n3")]
        public double DodavatelMnozstvi
        {
            get { return GetMemberValue(nameof(DodavatelMnozstvi), ref _DodavatelMnozstvi); }
            set { SetMemberValue(nameof(DodavatelMnozstvi), value, ref _DodavatelMnozstvi); }
        }
        Vyrobce _Vyrobce;
        [AXBindable("Výrobce")]
        public Vyrobce Vyrobce
        {
            get { return GetMemberValue(nameof(Vyrobce), ref _Vyrobce); }
            set { SetMemberValue(nameof(Vyrobce), value, ref _Vyrobce); }
        }
        bool _ExportovatDoEshopu;
        [AXBindable("Exportovat do eshopu")]
        public bool ExportovatDoEshopu
        {
            get { return GetMemberValue(nameof(ExportovatDoEshopu), ref _ExportovatDoEshopu); }
            set { SetMemberValue(nameof(ExportovatDoEshopu), value, ref _ExportovatDoEshopu); }
        }
        DateTime _DatumPoslImportu;
        [AXBindable("Datum posl. importu")]
        public DateTime DatumPoslImportu
        {
            get { return GetMemberValue(nameof(DatumPoslImportu), ref _DatumPoslImportu); }
            set { SetMemberValue(nameof(DatumPoslImportu), value, ref _DatumPoslImportu); }
        }
        bool _XMLFeed;
        [AXBindable("XML feed")]
        public bool XMLFeed
        {
            get { return GetMemberValue(nameof(XMLFeed), ref _XMLFeed); }
            set { SetMemberValue(nameof(XMLFeed), value, ref _XMLFeed); }
        }
        DruhSazbyDPHEnum _DruhSazbyDPH;
        [AXBindable("Sazba DPH tuzemsko")]
        public DruhSazbyDPHEnum DruhSazbyDPH
        {
            get { return GetMemberValue(nameof(DruhSazbyDPH), ref _DruhSazbyDPH); }
            set { SetMemberValue(nameof(DruhSazbyDPH), value, ref _DruhSazbyDPH); }
        }
        /// <summary>
        /// Starts from the domestic DruhSazbyDPH. It switches to the rate kind of the first
        /// Lokalizace for the same Zeme (compared by Oid), but only when that localization has
        /// DruhSazbyDPH filled. Example: no localization for the country, or one with an empty rate
        /// kind, keeps the domestic kind, and so does a null zeme.
        /// </summary>
        public DruhSazbyDPHEnum dejDruhSazbyZeme(Zeme zeme)
        {
            DruhSazbyDPHEnum result = DruhSazbyDPH;
            if (zeme != null)
            {
                var lokalizace = Lokalizace.FirstOrDefault(x => x.Zeme.Oid == zeme.Oid);
                if (lokalizace != null)
                {
                    if (lokalizace.DruhSazbyDPH.HasValue)
                    {
                        result = lokalizace.DruhSazbyDPHNotnull;
                    }
                }
            }
            return result;
        }

        DPHuDodaniMimoCR _DPHuDodaniMimoCR;
        [AXBindable("Sazba DPH vývoz")]
        public DPHuDodaniMimoCR DPHuDodaniMimoCR
        {
            get { return GetMemberValue(nameof(DPHuDodaniMimoCR), ref _DPHuDodaniMimoCR); }
            set { SetMemberValue(nameof(DPHuDodaniMimoCR), value, ref _DPHuDodaniMimoCR); }
        }
        SpotrebniDanEnum _DruhSpotrebniDane;
        [AXBindable("Druh spotřební daně")]
        public SpotrebniDanEnum DruhSpotrebniDane
        {
            get => GetMemberValue(nameof(DruhSpotrebniDane), ref _DruhSpotrebniDane);
            set => SetMemberValue(nameof(DruhSpotrebniDane), value, ref _DruhSpotrebniDane);
        }

        /// <summary>
        /// Reads the numeric values of the parameters coded "OPA" and "OBJ" and returns OPA × OBJ /
        /// 100, rounded to four decimals. Example: 40 and 0.7 give 40 × 0.7 / 100 = 0.28. A missing
        /// parameter counts as 0, so the result is 0.
        /// </summary>
        [AXBindable("Litry čistého etanolu", mask: "n3")]
        [NonPersistent]
        public decimal CistyEtanol
        {
            get
            {
                // HodnotaCislo is nullable, so ?? 0 covers both a missing row and an empty value
                // before Convert.ToDecimal turns the double into a decimal.
                decimal OPA = Convert.ToDecimal(HodnotyParametru.Where(x => x.Parametr.Kod == "OPA").FirstOrDefault()?.HodnotaCislo ?? 0);
                decimal OBJ = Convert.ToDecimal(HodnotyParametru.Where(x => x.Parametr.Kod == "OBJ").FirstOrDefault()?.HodnotaCislo ?? 0);
                return AXMath.Round(((OPA) * OBJ) / 100, 4);
            }
        }

        double _SpalneTeplo;
        [AXBindable("Spalné teplo", mask: "n3")]
        public double SpalneTeplo
        {
            get => GetMemberValue(nameof(SpalneTeplo), ref _SpalneTeplo);
            set => SetMemberValue(nameof(SpalneTeplo), value, ref _SpalneTeplo);
        }
        /// <summary>
        /// Dated values that DejSpalneTeplo prefers over the fixed SpalneTeplo.
        /// </summary>
        [AXBindable("Spalná tepla"), Association("Produkt-SpalneTeplo"), PevnaVazba]
        public XPCollection<SpalneTeploProduktu> SpalnaTepla => GetCollection<SpalneTeploProduktu>(nameof(SpalnaTepla));
        /// <summary>
        /// Returns a value only for products whose DruhSpotrebniDane is Daň_z_pevných_paliv, and 0
        /// for every other kind. It takes the first SpalnaTepla row whose ObdobiOd..ObdobiDo range
        /// contains the date, bounds included. When no row covers the date, it falls back to the
        /// product's own SpalneTeplo. Example: rows for the first and second half-year and a date
        /// in the second half give that row's value.
        /// </summary>
        public double DejSpalneTeplo(DateTime datum)
        {
            double vysledek = 0;
            if (DruhSpotrebniDane == SpotrebniDanEnum.Daň_z_pevných_paliv)
            {
                var st = SpalnaTepla.FirstOrDefault(x => x.ObdobiOd <= datum && x.ObdobiDo >= datum);
                if (st != null)
                {
                    vysledek = st.SpalneTeplo;
                }
                else
                {
                    vysledek = SpalneTeplo;
                }
            }
            return vysledek;
        }

        RecyklacniPoplatek _poplatek;
        [AXBindable("Recyklační poplatek")]
        public RecyklacniPoplatek poplatek
        {
            get => GetMemberValue(nameof(poplatek), ref _poplatek);
            set => SetMemberValue(nameof(poplatek), value, ref _poplatek);
        }
        decimal _RecyklacniPoplatekKC;
        [AXBindable("Recyk. poplatek částka")]
        public decimal RecyklacniPoplatekKC
        {
            get => GetMemberValue(nameof(RecyklacniPoplatekKC), ref _RecyklacniPoplatekKC);
            set => SetMemberValue(nameof(RecyklacniPoplatekKC), value, ref _RecyklacniPoplatekKC);
        }
        Jednotka _JednotkaRecyklacnihoPoplatku;
        [AXBindable("Recyk. poplatkek MJ")]
        public Jednotka JednotkaRecyklacnihoPoplatku
        {
            get => GetMemberValue(nameof(JednotkaRecyklacnihoPoplatku), ref _JednotkaRecyklacnihoPoplatku);
            set => SetMemberValue(nameof(JednotkaRecyklacnihoPoplatku), value, ref _JednotkaRecyklacnihoPoplatku);
        }
        /// <summary>
        /// Najde produkt podle kodovacího objektu. Hledání postupuje v následujícím pořadí:
        /// <ol>
        /// <li>hledání shody kodovacího objektu</li>
        /// <li>v případě nalezení Serie, vrací s eproduv jako nadřazený objekt</li>
        /// <li>pokud se nic nenajde a je předaný objekt EAN, tak se zkusí najít shoda podle platného EAN. Tabulka CarovyKodObjektu obsahuje platné i ne platné EANy výrobců.</li>
        /// </ol>
        /// </summary>
        /// <param name="session">Relace</param>
        /// <param name="ck">Kód objektu</param>

        public static DatovyObjekt DejProduktPodleCarovehoKodu(Session session, string ck)
        {
            // Null or blank input returns null without any query.
            if (!string.IsNullOrWhiteSpace(ck))
            {
                // The trimmed input is always the first candidate; inputs shorter than 13
                // characters get two more candidates below.
                List<string> kody = [];
                kody.Add(ck.Trim());
                // The length check uses the untrimmed input. Shorter codes also try the EAN-13
                // completed by DejPlatnyEAN, and a form without leading zeros and without the
                // check digit. Example: "0012345" yields "0012345", "0000000123457" and "12345",
                // so a code stored without the zeros also matches.
                if (ck.Length < 13)
                {
                    // For input with a non-digit character, DejPlatnyEAN logs the conversion error
                    // and returns null, and that null becomes a candidate too.
                    var doplnenEan = DejPlatnyEAN(ck);
                    kody.Add(doplnenEan);

                    string nulovyEAN = doplnenEan;
                    if (doplnenEan?.Length == 13)
                    {
                        nulovyEAN = null;
                        bool priJednePridavat = false;
                        // Copies the completed EAN from its first non-zero digit onward.
                        // priJednePridavat stays true after that, so zeros inside the number are
                        // kept.
                        foreach (var c in doplnenEan)
                        {
                            if (c != '0' || priJednePridavat)
                            {
                                priJednePridavat = true;
                                nulovyEAN += c;
                            }
                        }
                        // Drops the last character, which is the check digit appended by
                        // DejPlatnyEAN.
                        if (nulovyEAN.Length > 1)
                        {
                            nulovyEAN = nulovyEAN.Remove(nulovyEAN.Length - 1);
                        }
                    }
                    kody.Add(nulovyEAN);
                }
                // Distinct removes repeated candidates, for example when the trimmed input and the
                // zero-stripped form are equal.
                var kody2 = kody.Distinct();
                // Looks up barcode rows whose Kod equals any candidate and takes the one with the
                // lowest Druh, so when several rows match, the Druh ordering decides which one is
                // used.
                var objekt = session.Query<CarovyKodObjektu>().Where(x => kody2.Contains(x.Kod)).OrderBy(x => x.Druh).FirstOrDefault();
                // A row that points to a Serie returns that series; otherwise the row's Produkt is
                // returned, and no matching row gives null. Callers therefore receive either a
                // Serie or a Produkt as DatovyObjekt.
                DatovyObjekt result = objekt?.Serie;
                if (result == null)
                {
                    if (objekt == null)
                    {
                        return null;
                    }
                    result = objekt.Produkt;
                }
                return result;
            }
            return null;
        }

        string _InterniCarovyKod;
        [AXBindable("Interní čárový kód"), NeKopirovat]
        public string InterniCarovyKod
        {
            get => GetMemberValue(nameof(InterniCarovyKod), ref _InterniCarovyKod);
            set => SetMemberValue(nameof(InterniCarovyKod), value, ref _InterniCarovyKod);
        }
        string _Naradek;
        /// <summary>
        /// Text shown to the picker when the scanner jumps to this product's line (mobile picking).
        /// </summary>
        [AXBindable("Na řádek")]
        public string Naradek
        {
            get => GetMemberValue(nameof(Naradek), ref _Naradek);
            set => SetMemberValue(nameof(Naradek), value, ref _Naradek);
        }
        string _EAN;
        [AXBindable("EAN"), Kopirovat(true, true)]
        public string EAN
        {
            get => GetMemberValue(nameof(EAN), ref _EAN);
            set => SetMemberValue(nameof(EAN), value, ref _EAN);
        }
        /// <summary>
        /// Obrázek čárového kódu pro EAN
        /// </summary>
        [AXBindable("EAN QR kod obrazek")]
        [NonPersistent]
        public byte[] EANQRKodObrazek
        {
            // Encodes the trimmed EAN text as a QR code, not as a linear barcode, with error
            // correction level Q and 20 pixels per module, and returns PNG bytes. The image is
            // generated again on every read, and a blank EAN gives null.
            get
            {
                if (string.IsNullOrWhiteSpace(EAN))
                {
                    return null;
                }
                using QRCoder.QRCodeGenerator qrGenerator = new();
                using var qrCodeData = qrGenerator.CreateQrCode(EAN.Trim(), QRCoder.QRCodeGenerator.ECCLevel.Q);
                using var qrCode = new QRCoder.PngByteQRCode(qrCodeData);
                return qrCode.GetGraphic(20);
            }
        }
        /// <summary>
        /// Čárové kódy jednotek balení
        /// </summary>
        [AXBindable("Čárové kódy"), Association("Produkt-CaroveKody"), PevnaVazba]
        public XPCollection<CarovyKodObjektu> CaroveKody => GetCollection<CarovyKodObjektu>(nameof(CaroveKody));

        /// <summary>
        /// Platný EAN
        /// </summary>
        [AXBindable(nameof(PlatnyEAN))]
        [NonPersistent]
        public string PlatnyEAN
        {
            get
            {
                // Only EAN values shorter than 13 characters and made of digits alone are
                // completed; anything else gives null.
                if (EAN == null || EAN.Length >= 13 || EAN.Any(x => !char.IsDigit(x)))
                {
                    return null;
                }
                // Example: EAN "12345" becomes "0000000123457". Because it starts with 0, the
                // result is "0000000123457 000000123457": the 13-digit form, a space, and the same
                // number without its leading zero.
                string result = DejPlatnyEAN(EAN);
                if (result.StartsWith('0'))
                {
                    result = result + " " + result.Substring(1, result.Length - 1);
                }
                return result;
            }
        }

        /// <summary>
        /// Předávaný EAN je s libovolnou strukturou. Funkce vrací platný EAN
        /// </summary>
        public static string DejPlatnyEAN(string kod)
        {
            // Any failure inside, such as a FormatException from a non-digit character, is logged
            // with severity Chyba and turns into a null result instead of an exception.
            try
            {
                if (kod == null)
                {
                    kod = "";
                }
                // A 12-digit input is treated as a code that already ends with a check digit. The
                // prefixed zero makes 13 characters and the next step keeps the first 12, so the
                // old last digit is dropped and recomputed. Example: "036000291452" becomes
                // "003600029145" and gets check digit 2 again, giving "0036000291452".
                if (kod.Length == 12)
                {
                    kod = "0" + kod;
                }
                // Inputs of 13 or more characters keep only their first 12 characters, so an
                // existing thirteenth digit is replaced by the computed one.
                if (kod.Length >= 13)
                {
                    kod = kod.Substring(0, 12);
                }
                string eanPom = kod;
                // Shorter inputs are left-padded with zeros to 12 digits. Example: "12345" becomes
                // "000000012345".
                while (eanPom.Length < 12)
                {
                    eanPom = "0" + eanPom;
                }
                int zbytek;
                int celkem = 0;
                int koeficient = 1;
                // Weights alternate 1, 3, 1, 3 starting from the leftmost of the 12 digits.
                // Example: "000000012345" gives 1×3 + 2×1 + 3×3 + 4×1 + 5×3 = 33.
                for (int i = 0; i < 12; i++)
                {
                    celkem += Convert.ToInt32(eanPom[i].ToString()) * koeficient;
                    koeficient = koeficient == 1 ? 3 : 1;
                }
                // Equals (10 − sum mod 10) mod 10. For a sum of 33 it is -1 × (3 − 10) = 7, and 7
                // mod 10 = 7. For a sum of 40 it is -1 × (0 − 10) = 10, and the final mod gives 0.
                zbytek = -1 * ((celkem % 10) - 10) % 10;
                eanPom += zbytek.ToString();
                return eanPom;
            }
            catch (Exception ex)
            {
                SupervisorCore.LogException(ex, LogSeverityEnum.Chyba);
                return null;
            }
        }

        public static void DoplnEANyPodleKodu()
        {

        }

        /// <summary>
        /// The product's e-shop identifier; PocetSeStejnymNazvem and PocetSeStejnymIDEshop count
        /// products by this value.
        /// </summary>
        string _IDpolozkyEshop;
        [AXBindable(nameof(IDpolozkyEshop))]
        public string IDpolozkyEshop
        {
            get => GetMemberValue(nameof(IDpolozkyEshop), ref _IDpolozkyEshop);
            set => SetMemberValue(nameof(IDpolozkyEshop), value, ref _IDpolozkyEshop);
        }

        /// <summary>
        /// Konkretizace stavu položky (nové, repasované, vadný kus, apod.)
        /// </summary>
        Jakost _Jakost;
        [AXBindable(nameof(Jakost))]
        public Jakost Jakost
        {
            get { return GetMemberValue(nameof(Jakost), ref _Jakost); }
            set { SetMemberValue(nameof(Jakost), value, ref _Jakost); }
        }
        /// <summary>
        /// Základní MJ, slouží pro vztažení položek k procesů na sklade
        /// </summary>
        Jednotka _Jednotka;
        [AXBindable(nameof(Jednotka), ShortDisplayName = "MJ")]
        public Jednotka Jednotka
        {
            get { return GetMemberValue(nameof(Jednotka), ref _Jednotka); }
            set { SetMemberValue(nameof(Jednotka), value, ref _Jednotka); }
        }
        /// <summary>
        /// MJ (2) - manipulační jednotka - v procesech obchodu pokud není zada uvažujeme tuto jednotku.
        /// </summary>
        Jednotka _Jednotka2;
        [AXBindable("Jednotka 2")]
        public Jednotka Jednotka2
        {
            get { return GetMemberValue(nameof(Jednotka2), ref _Jednotka2); }
            set { SetMemberValue(nameof(Jednotka2), value, ref _Jednotka2); }
        }
        string _KlicoveSlova;
        /// <summary>
        /// Klíčová slova, articulus, synonyma produktu, slouží pro vyhledávání produktu
        /// </summary>
        [AXBindable("Klíčová slova"), Size(4000), NeKopirovat, Keywords, Nelogovat]
        public string KlicovaSlova
        {
            get => GetMemberValue(nameof(KlicovaSlova), ref _KlicoveSlova);
            set => SetMemberValue(nameof(KlicovaSlova), value, ref _KlicoveSlova);
        }
        /// <summary>
        /// XPO calls AfterConstruction only for newly created objects, not for loaded ones. New
        /// products therefore start with JePlatny and Schvaleno set, while stored products keep
        /// their saved values.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
            JePlatny = true;
            Schvaleno = true;
        }
        bool _JePlatny;
        /// <summary>
        /// Platnost produktu
        /// </summary>
        [AXBindable("Je platný?"), Nullable(false), Indexed]
        public bool JePlatny
        {
            get { return GetMemberValue(nameof(JePlatny), ref _JePlatny); }
            set { SetMemberValue(nameof(JePlatny), value, ref _JePlatny); }
        }
        bool _Schvaleno;
        /// <summary>
        /// ColumnDefaultValue(true) sets the database column default, so rows written without an
        /// explicit value get true; new objects also get true from AfterConstruction.
        /// </summary>
        [AXBindable("Schváleno"), Nullable(false), ColumnDefaultValue(true)]
        public bool Schvaleno
        {
            get { return GetMemberValue(nameof(Schvaleno), ref _Schvaleno); }
            set { SetMemberValue(nameof(Schvaleno), value, ref _Schvaleno); }
        }
        double _KoeficientPreceneni;
        [AXBindable("Koeficient přecenění")]
        public double KoeficientPreceneni
        {
            get { return GetMemberValue(nameof(KoeficientPreceneni), ref _KoeficientPreceneni); }
            set { SetMemberValue(nameof(KoeficientPreceneni), value, ref _KoeficientPreceneni); }
        }

        /// <summary>
        /// Iif yields false when MS is null, so a product without MS is neither a stock item, a
        /// rental item, a set definition nor a service. Each kind is read from
        /// MS.SystemovyDruhProduktu or MS.JsouProduktyPujcovny.
        /// </summary>
        [AXBindable("Skladová položka?")]
        [PersistentAlias("Iif(MS is not null and MS.SystemovyDruhProduktu=1, true, false)")]
        public bool JeSkladovaPolozka => AXEvaluateAlias<bool>(nameof(JeSkladovaPolozka));

        [AXBindable("Položka půjčovny?")]
        [PersistentAlias("Iif(MS is not null and MS.JsouProduktyPujcovny, true, false)")]
        public bool JePolozkaPujcovny => AXEvaluateAlias<bool>(nameof(JePolozkaPujcovny));

        [AXBindable("Definice sady?")]
        [PersistentAlias("Iif(MS is not null and MS.SystemovyDruhProduktu=3, true, false)")]
        public bool JeDefiniceSady => AXEvaluateAlias<bool>(nameof(JeDefiniceSady));

        [AXBindable("Služba?")]
        [PersistentAlias("Iif(MS is not null and MS.SystemovyDruhProduktu=2, true, false)")]
        public bool JeSluzba => AXEvaluateAlias<bool>(nameof(JeSluzba));

        /// <summary>
        /// Kategorie
        /// </summary>
        [AXBindable("Vazby na kategorie"), Association("Produkt-Kategorie"), PevnaVazba]
        public XPCollection<VazbaProduktKategorie> Kategorie => GetCollection<VazbaProduktKategorie>(nameof(Kategorie));
        KategorieProduktu _PrvniKategorie;
        [AXBindable("První kategorie")]
        public KategorieProduktu PrvniKategorie
        {
            get { return GetMemberValue(nameof(PrvniKategorie), ref _PrvniKategorie); }
            set { SetMemberValue(nameof(PrvniKategorie), value, ref _PrvniKategorie); }
        }
        KategorieProduktu _HlavniKategorie;
        [AXBindable("Hlavní kategorie")]
        public KategorieProduktu HlavniKategorie
        {
            get { return GetMemberValue(nameof(HlavniKategorie), ref _HlavniKategorie); }
            // The result of SetMemberValue gates the loop, so the category links are notified only
            // when the main category actually changed. Each link then raises a change for
            // JeHlavniKategorie, and bound views read that flag again on every link.
            set
            {
                if (SetMemberValue(nameof(HlavniKategorie), value, ref _HlavniKategorie))
                {
                    foreach (var item in Kategorie)
                    {
                        item.TriggerPropertyChanged(nameof(VazbaProduktKategorie.JeHlavniKategorie));
                    }
                }
            }
        }
        string _Kod;
        [Indexed(Unique = true), AXBindable("Kód"), Kopirovat(true, true), MainDisplayAttribute]
        public string Kod
        {
            get { return GetMemberValue(nameof(Kod), ref _Kod); }
            set { SetMemberValue(nameof(Kod), value, ref _Kod); }
        }
        string _KodDodavatele;
        [AXBindable("Kód dodavatele")]
        public string KodDodavatele
        {
            get { return GetMemberValue(nameof(KodDodavatele), ref _KodDodavatele); }
            set { SetMemberValue(nameof(KodDodavatele), value, ref _KodDodavatele); }
        }
        string _KodVyrobce;
        [AXBindable("Kód výrobce")]
        public string KodVyrobce
        {
            get { return GetMemberValue(nameof(KodVyrobce), ref _KodVyrobce); }
            set { SetMemberValue(nameof(KodVyrobce), value, ref _KodVyrobce); }
        }
        /// <summary>
        /// Whether KombinovanaNomenklatura is copied depends on the NekopirovatKN setting, where
        /// true means it is not copied. Every other member follows the base rules.
        /// </summary>
        public override bool KopirovatClena(string propertyName)
        {
            if (propertyName == nameof(KombinovanaNomenklatura))
            {
                return !SupervisorKlasikCore.Nastaveni.NekopirovatKN;
            }
            return base.KopirovatClena(propertyName);
        }
        KombinovanaNomenklatura _KombinovanaNomenklatura;
        [AXBindable("Kombinovaná nomenklatura", ShortDisplayName = "KN")]
        public KombinovanaNomenklatura KombinovanaNomenklatura
        {
            get { return GetMemberValue(nameof(KombinovanaNomenklatura), ref _KombinovanaNomenklatura); }
            set { SetMemberValue(nameof(KombinovanaNomenklatura), value, ref _KombinovanaNomenklatura); }
        }
        MaterialovaSkupina _MS;
        [AXBindable("Materiálová skupina", ShortDisplayName = "MS"), Kopirovat(1)]
        public MaterialovaSkupina MS
        {
            get { return GetMemberValue(nameof(MS), ref _MS); }
            set { SetMemberValue(nameof(MS), value, ref _MS); }
        }
        string _Nazev;
        /// <summary>
        /// Název produktu
        /// </summary>
        [AXBindable("Název"), Size(1024), FulltextIndex]
        public string Nazev
        {
            get { return GetMemberValue(nameof(Nazev), ref _Nazev); }
            set { SetMemberValue(nameof(Nazev), value, ref _Nazev); }
        }
        string _Anotace;
        [AXBindable("Anotace"), Size(1024)]
        public string Anotace
        {
            get { return GetMemberValue(nameof(Anotace), ref _Anotace); }
            set { SetMemberValue(nameof(Anotace), value, ref _Anotace); }
        }
        string _KlicoveSlovaEx;
        [AXBindable("Klíčová slova expl."), Size(1024)]
        public string KlicoveSlovaEx
        {
            get { return GetMemberValue(nameof(KlicoveSlovaEx), ref _KlicoveSlovaEx); }
            set { SetMemberValue(nameof(KlicoveSlovaEx), value, ref _KlicoveSlovaEx); }
        }
        /// <summary>
        /// A variant shows its parent's Nazev, and a product without RodicVarianty shows its own.
        /// </summary>
        [PersistentAlias("Iif(IsNull(RodicVarianty), Nazev,  RodicVarianty.Nazev)")]
        public string NazevBezVarianty => AXEvaluateAlias<string>(nameof(NazevBezVarianty));
        string _Nazev2;
        /// <summary>
        /// Druhý název produktu, většinou jeho specifikace nebo doplněk.
        /// </summary>
        [AXBindable("Název (2)"), Size(1024)]
        public string Nazev2
        {
            get { return GetMemberValue(nameof(Nazev2), ref _Nazev2); }
            set { SetMemberValue(nameof(Nazev2), value, ref _Nazev2); }
        }
        /// <summary>
        /// Plný název produktu
        /// </summary>
        [AXBindable("Celý název"), PersistentAlias("Nazev + ' ' + Nazev2")]
        public string CelyNazev
        {
            // A null, empty or whitespace-only Nazev2 is dropped together with the separating
            // space. Example: "Šroub" and "M6" give "Šroub M6"; "Šroub" and "  " give "Šroub".
            get
            {
                if (string.IsNullOrWhiteSpace(Nazev2))
                {
                    return Nazev;
                }
                return Nazev + " " + Nazev2;
            }
        }
        string _Text1;
        [AXBindable("Text1")]
        public string Text1
        {
            get { return GetMemberValue(nameof(Text1), ref _Text1); }
            set { SetMemberValue(nameof(Text1), value, ref _Text1); }
        }
        string _Text2;
        [AXBindable("Text2")]
        public string Text2
        {
            get { return GetMemberValue(nameof(Text2), ref _Text2); }
            set { SetMemberValue(nameof(Text2), value, ref _Text2); }
        }
        string _Text3;
        [AXBindable("Text3")]
        public string Text3
        {
            get { return GetMemberValue(nameof(Text3), ref _Text3); }
            set { SetMemberValue(nameof(Text3), value, ref _Text3); }
        }
        string _Text4;
        [AXBindable("Text4")]
        public string Text4
        {
            get { return GetMemberValue(nameof(Text4), ref _Text4); }
            set { SetMemberValue(nameof(Text4), value, ref _Text4); }
        }
        string _Text5;
        [AXBindable("Text5")]
        public string Text5
        {
            get { return GetMemberValue(nameof(Text5), ref _Text5); }
            set { SetMemberValue(nameof(Text5), value, ref _Text5); }
        }
        decimal _Cislo1;
        [AXBindable("Cislo1")]
        public decimal Cislo1
        {
            get { return GetMemberValue(nameof(Cislo1), ref _Cislo1); }
            set { SetMemberValue(nameof(Cislo1), value, ref _Cislo1); }
        }
        decimal _Cislo2;
        [AXBindable("Cislo2")]
        public decimal Cislo2
        {
            get { return GetMemberValue(nameof(Cislo2), ref _Cislo2); }
            set { SetMemberValue(nameof(Cislo2), value, ref _Cislo2); }
        }
        bool _NeuplatnovatSlevu;
        /// <summary>
        /// Na tento produkt neplatí žádné skupiny slev ani akční slevy.
        /// </summary>
        [AXBindable("Neuplatňovat slevu")]
        public bool NeuplatnovatSlevu
        {
            get => GetMemberValue(nameof(NeuplatnovatSlevu), ref _NeuplatnovatSlevu);
            set => SetMemberValue(nameof(NeuplatnovatSlevu), value, ref _NeuplatnovatSlevu);
        }
        float _MaximalniSleva;
        /// <summary>
        /// The column is decimal(5,2), which holds at most 999.99 with two decimals. The P2 mask
        /// shows the stored fraction as a percentage, so 0.15 displays as 15.00 %.
        /// </summary>
        [AXBindable("Max.sleva", Mask = "P2"), DbType("decimal(5,2)")]
        public float MaximalniSleva
        {
            get => GetMemberValue(nameof(MaximalniSleva), ref _MaximalniSleva);
            set => SetMemberValue(nameof(MaximalniSleva), value, ref _MaximalniSleva);
        }

        [AXBindable("Obalový materiál"), Association("Produkt-ObalovyMaterial")]
        public XPCollection<ObalovyMaterialProduktu> ObalovyMaterial => GetCollection<ObalovyMaterialProduktu>(nameof(ObalovyMaterial));
        [AXBindable("Obaly"), Association("Produkt-Obaly")]
        public XPCollection<ObalProduktu> Obaly => GetCollection<ObalProduktu>(nameof(Obaly));
        [AXBindable("Obaly"), Association("Produkt-Jednotka2")]
        public XPCollection<Jednotky2Produktu> Jednotky2 => GetCollection<Jednotky2Produktu>(nameof(Jednotky2));
        bool _ViceBaliku;
        [AXBindable("Více balíků")]
        public bool ViceBaliku
        {
            get { return GetMemberValue(nameof(ViceBaliku), ref _ViceBaliku); }
            set { SetMemberValue(nameof(ViceBaliku), value, ref _ViceBaliku); }
        }
        ZpusobUhrady _ZpusobUhrady;
        /// <summary>
        /// Způsob úhrady pro eshop
        /// </summary>
        [AXBindable("Způsob úhrady")]
        public ZpusobUhrady ZpusobUhrady

        {
            get { return GetMemberValue(nameof(ZpusobUhrady), ref _ZpusobUhrady); }
            set { SetMemberValue(nameof(ZpusobUhrady), value, ref _ZpusobUhrady); }
        }
        ZpusobDodani _ZpusobDodani;
        /// <summary>
        /// Způsob dodání pro eshop
        /// </summary>
        [AXBindable("Způsob dodání")]
        public ZpusobDodani ZpusobDodani
        {
            get { return GetMemberValue(nameof(ZpusobDodani), ref _ZpusobDodani); }
            set { SetMemberValue(nameof(ZpusobDodani), value, ref _ZpusobDodani); }
        }
        TypPrepravy _TypPrepravy;
        /// <summary>
        /// Jak produkt cestuje ze sedliště dodavatele: letecky, nákladní automobil, loď, ...
        /// </summary>
        [AXBindable("Typ přepravy")]
        public TypPrepravy TypPrepravy
        {
            get { return GetMemberValue(nameof(TypPrepravy), ref _TypPrepravy); }
            set { SetMemberValue(nameof(TypPrepravy), value, ref _TypPrepravy); }
        }
        [AXBindable("Balení"), Association("Produkt-Baleni"), PevnaVazba]
        public XPCollection<BaleniProduktu> Baleni => GetCollection<BaleniProduktu>(nameof(Baleni));
        DateTime? _PlatnyDo;
        /// <summary>
        /// Datum ukončení platnosti produktu
        /// </summary>
        [AXBindable("Platný do")]
        public DateTime? PlatnyDo
        {
            get { return GetMemberValue(nameof(PlatnyDo), ref _PlatnyDo); }
            set { SetMemberValue(nameof(PlatnyDo), value, ref _PlatnyDo); }
        }
        string _Url;
        [AXBindable(nameof(Url)), Size(SizeAttribute.Unlimited)]
        public string Url
        {
            get { return GetMemberValue(nameof(Url), ref _Url); }
            set { SetMemberValue(nameof(Url), value, ref _Url); }
        }
        DateTime? _PlatnyOd;
        /// <summary>
        /// Datum zahájení platnosti produktu
        /// </summary>
        [AXBindable("Platný od")]
        public DateTime? PlatnyOd
        {
            get { return GetMemberValue(nameof(PlatnyOd), ref _PlatnyOd); }
            set { SetMemberValue(nameof(PlatnyOd), value, ref _PlatnyOd); }
        }
        string _PLU;
        [AXBindable("PLU")]
        public string PLU
        {
            get { return GetMemberValue(nameof(PLU), ref _PLU); }
            set { SetMemberValue(nameof(PLU), value, ref _PLU); }
        }
        [AXBindable("Parametry"), Association("Produkt-HodnotaParametru"), PevnaVazba]
        public XPCollection<HodnotaParametruProduktu> HodnotyParametru => GetCollection<HodnotaParametruProduktu>(nameof(HodnotyParametru));

        /// <summary>
        /// In memory, the first parameter row coded "VNM" supplies the value, and 0 is used when
        /// there is no such row or its value is empty. Database filters use the alias, which takes
        /// the maximum over such rows.
        /// </summary>
        [AXBindable("Vnitropodniková marže")]
        [PersistentAlias("HodnotyParametru[Parametr.Kod='VNM'].Max(ToDecimal(HodnotaCislo))")]
        public decimal VnitroMarze
        {
            get
            {
                double? vnm = HodnotyParametru.Where(x => x.Parametr.Kod == "VNM").FirstOrDefault()?.HodnotaCislo;
                return Convert.ToDecimal(vnm ?? 0);
            }
        }

        [AXBindable("Pohyby"), Association("Produkt-Pohyby")]
        public XPCollection<PohybProduktu> Pohyby => GetCollection<PohybProduktu>(nameof(Pohyby));
        [AXBindable("Nabidky"), Association("Produkt-Nabidky")]
        public XPCollection<RadekNabidky> Nabidky => GetCollection<RadekNabidky>(nameof(Nabidky));
        [AXBindable("Inventury"), Association("Produkt-Inventury")]
        public XPCollection<RadekInventuryZasob> Inventury => GetCollection<RadekInventuryZasob>(nameof(Inventury));

        [AXBindable("Požadavky"), Association("Produkt-Pozadavky")]
        public XPCollection<PozadavekNaProdukt> Pozadavky => GetCollection<PozadavekNaProdukt>(nameof(Pozadavky));
        PredmetPlneniDPH _PredmetPlneniDPH;
        /// <summary>
        /// Určuje o jaktý druh plnění DPH se jedná
        /// Pokud je ukázán pak program pro některé agendy zobrazuje a při saldokonto, sestavách apod. zohlednuje i reverse charge
        /// </summary>
        [AXBindable("Předmět plnění DPH")]
        public PredmetPlneniDPH PredmetPlneniDPH
        {
            get { return GetMemberValue(nameof(PredmetPlneniDPH), ref _PredmetPlneniDPH); }
            set { SetMemberValue(nameof(PredmetPlneniDPH), value, ref _PredmetPlneniDPH); }
        }
        /// <summary>
        /// Sazba DPH pro tuzemsko
        /// </summary>
        [AXBindable("Sazba DPH", ShortDisplayName = "DPH", Mask = "P0")]
        [PersistentAlias("[<SkupinaDPH>][DruhSazby = ^.DruhSazbyDPH and NabizetProProdej and MistoPlneni=1 and !JePrenesenaDanovaPovinnost and PlatnaOd <= Today() and PlatnaDo >= Today()].Max(Sazba)")]
        public double SazbaDPH
        {
            // Rates are cached per DruhSazbyDPH in the DatovyProstor.SazbyDPH dictionary, shared
            // by the objects of the same data space. The first product with a given rate kind
            // evaluates the alias and stores the rate, and later products read it from there.
            // Without a data space the alias is evaluated on every read. The alias takes the
            // highest Sazba among VAT groups of the same kind that are offered for sale, have
            // MistoPlneni 1, have JePrenesenaDanovaPovinnost false and are valid today.
            get
            {
                if (DatovyProstor != null)
                {
                    if (!DatovyProstor.SazbyDPH.TryGetValue(DruhSazbyDPH, out double sazba))
                    {
                        sazba = AXEvaluateAlias<double>(nameof(SazbaDPH));
                        DatovyProstor.SazbyDPH.Add(DruhSazbyDPH, sazba);
                    }
                    return sazba;
                }
                return AXEvaluateAlias<double>(nameof(SazbaDPH));
            }
        }
        /// <summary>
        /// Uses the same VAT group filter as SazbaDPH, minus the JePrenesenaDanovaPovinnost
        /// condition. Max over the Zkratka strings picks the greatest text in comparison order.
        /// </summary>
        [AXBindable("SKupina DPH zkratka")]
        [PersistentAlias("[<SkupinaDPH>][DruhSazby = ^.DruhSazbyDPH and NabizetProProdej and MistoPlneni=1 and PlatnaOd <= Today() and PlatnaDo >= Today()].Max(Zkratka)")]
        public string SazbaDPHZkratka => AXEvaluateAliasCached<string>(nameof(SazbaDPHZkratka));

        Sklad _Sklad;
        [AXBindable("Hlavní sklad")]
        public Sklad Sklad
        {
            get { return GetMemberValue(nameof(Sklad), ref _Sklad); }
            set { SetMemberValue(nameof(Sklad), value, ref _Sklad); }
        }

        /// <summary>
        /// Skladové zůstatky.
        /// </summary>
        [AXBindable("Skladové zůstatky"), Association("Polozka-SkladovaPolozka"), PevnaVazba, NeKopirovat]
        public XPCollection<SkladovaKarta> SkladoveZustatky => GetCollection<SkladovaKarta>(nameof(SkladoveZustatky));
        /// <summary>
        /// Skladové zůstatky z pohledu sérií a lokací a nalezených výrobních čísel.
        /// </summary>
        [AXBindable("Zůstatky serií a lokací"), Association("Produkt-SkladovaKartaSerieLokace"), PevnaVazba, NeKopirovat]
        public XPCollection<SkladovaKartaSerieLokace> ZustatkySeriiLokaci => GetCollection<SkladovaKartaSerieLokace>(nameof(ZustatkySeriiLokaci));
        [AXBindable("Kódy eshop"), Association("Produkt-KodEshop"), PevnaVazba]
        public XPCollection<KodProduktuEshop> KodyEshop => GetCollection<KodProduktuEshop>(nameof(KodyEshop));
        SkupinaSlevy _SkupinaSlevy;
        /// <summary>
        /// Příslušnost do skupiny slev. V moment, když je produkt vložen do dokladu, přepočítá se automaticky cena podle platné slevy skupiny, která je na hlavičce dokladu předvyplněna (pokud není na produktu simulace ručně změněna).
        /// </summary>
        [AXBindable("Skupina slevy"), Association("SkupinaSlevy-Produkty")]
        public SkupinaSlevy SkupinaSlevy
        {
            get { return GetMemberValue(nameof(SkupinaSlevy), ref _SkupinaSlevy); }
            set { SetMemberValue(nameof(SkupinaSlevy), value, ref _SkupinaSlevy); }
        }
        SlevaNaProduktAkce _SlevaNaProduktAkce;
        /// <summary>
        /// Aktivní akční sleva. V moment, když je produkt vložen do dokladu, přepočítá se automaticky cena podle platné akční slevy na hlavičce dokladu (pokud není na produktu simulace ručně změněna).
        /// </summary>
        [AXBindable("Akční sleva"), Association("SlevaNaProduktAkce-Produkty")]
        public SlevaNaProduktAkce SlevaNaProduktAkce
        {
            get { return GetMemberValue(nameof(SlevaNaProduktAkce), ref _SlevaNaProduktAkce); }
            set { SetMemberValue(nameof(SlevaNaProduktAkce), value, ref _SlevaNaProduktAkce); }
        }
        DotykackaProduktFlagsEnum _DotykackaFlags;
        [AXBindable("Dotykacka flags")]
        public DotykackaProduktFlagsEnum DotykackaFlags
        {
            get => GetMemberValue(nameof(DotykackaFlags), ref _DotykackaFlags);
            set => SetMemberValue(nameof(DotykackaFlags), value, ref _DotykackaFlags);
        }

        Stredisko _Stredisko;

        /// <summary>
        /// Středisko ve kterém je produkt zařazen
        /// </summary>
        [AXBindable("Středisko")]
        public Stredisko Stredisko
        {
            get { return GetMemberValue(nameof(Stredisko), ref _Stredisko); }
            set { SetMemberValue(nameof(Stredisko), value, ref _Stredisko); }
        }

        Stroj _Stroj;
        [AXBindable("Stroj")]
        public Stroj Stroj
        {
            get { return GetMemberValue(nameof(Stroj), ref _Stroj); }
            set { SetMemberValue(nameof(Stroj), value, ref _Stroj); }
        }
        [AXBindable("Subjekty"), Association("Produkt-Subjekty")]
        public XPCollection<SubjektProProdukt> Subjekty => GetCollection<SubjektProProdukt>(nameof(Subjekty));
        /// <summary>
        /// Numeric shelf-life duration; its unit is held separately in TrvanlivostJednotka.
        /// </summary>
        float _TrvanlivostDoba;
        [AXBindable("Trvanlivost")]
        public float TrvanlivostDoba
        {
            get { return GetMemberValue(nameof(TrvanlivostDoba), ref _TrvanlivostDoba); }
            set { SetMemberValue(nameof(TrvanlivostDoba), value, ref _TrvanlivostDoba); }
        }
        Jednotka _TrvanlivostJednotka;
        [AXBindable("Jednotka trvanlivosti")]
        public Jednotka TrvanlivostJednotka
        {
            get { return GetMemberValue(nameof(TrvanlivostJednotka), ref _TrvanlivostJednotka); }
            set { SetMemberValue(nameof(TrvanlivostJednotka), value, ref _TrvanlivostJednotka); }
        }
        TypProduktu _Typ;
        [AXBindable("Typ")]
        public TypProduktu Typ
        {
            get { return GetMemberValue(nameof(Typ), ref _Typ); }
            set { SetMemberValue(nameof(Typ), value, ref _Typ); }
        }
        BarvaProduktu _Barva;
        [AXBindable("Barva")]
        public BarvaProduktu Barva
        {
            get { return GetMemberValue(nameof(Barva), ref _Barva); }
            set { SetMemberValue(nameof(Barva), value, ref _Barva); }
        }
        Typ2Produktu _Typ2;
        [AXBindable("Typ2")]
        public Typ2Produktu Typ2
        {
            get { return GetMemberValue(nameof(Typ2), ref _Typ2); }
            set { SetMemberValue(nameof(Typ2), value, ref _Typ2); }
        }
        Ucet _UcetTrzby;
        [AXBindable("Tržbový účet")]
        public Ucet UcetTrzby
        {
            get { return GetMemberValue(nameof(UcetTrzby), ref _UcetTrzby); }
            set { SetMemberValue(nameof(UcetTrzby), value, ref _UcetTrzby); }
        }
        Ucet _UcetNaklad;
        [AXBindable("Nákladový účet")]
        public Ucet UcetNaklad
        {
            get { return GetMemberValue(nameof(UcetNaklad), ref _UcetNaklad); }
            set { SetMemberValue(nameof(UcetNaklad), value, ref _UcetNaklad); }
        }
        double _VahaKg;
        [AXBindable("Váha kg")]
        public double VahaKg
        {
            get => GetMemberValue(nameof(VahaKg), ref _VahaKg);
            set => SetMemberValue(nameof(VahaKg), value, ref _VahaKg);
        }
        int _KusuVBaleni;
        [AXBindable("Balení")]
        public int KusuVBaleni
        {
            get { return GetMemberValue(nameof(KusuVBaleni), ref _KusuVBaleni); }
            set { SetMemberValue(nameof(KusuVBaleni), value, ref _KusuVBaleni); }
        }
        Zeme _ZemePuvodu;
        [AXBindable("Země původu")]
        public Zeme ZemePuvodu
        {
            get { return GetMemberValue(nameof(ZemePuvodu), ref _ZemePuvodu); }
            set { SetMemberValue(nameof(ZemePuvodu), value, ref _ZemePuvodu); }
        }
        decimal _Jistina;
        [AXBindable("Jistina")]
        public decimal Jistina
        {
            get { return GetMemberValue(nameof(Jistina), ref _Jistina); }
            set { SetMemberValue(nameof(Jistina), value, ref _Jistina); }
        }
        bool _PujcovnaNedeleZdarma;
        [AXBindable("Neděle zdarma")]
        public bool PujcovnaNedeleZdarma
        {
            get { return GetMemberValue(nameof(PujcovnaNedeleZdarma), ref _PujcovnaNedeleZdarma); }
            set { SetMemberValue(nameof(PujcovnaNedeleZdarma), value, ref _PujcovnaNedeleZdarma); }
        }
        bool _PujcovnaNedeleUctovat;
        [AXBindable("Neděle vždy účtovat")]
        public bool PujcovnaNedeleUctovat
        {
            get { return GetMemberValue(nameof(PujcovnaNedeleUctovat), ref _PujcovnaNedeleUctovat); }
            set { SetMemberValue(nameof(PujcovnaNedeleUctovat), value, ref _PujcovnaNedeleUctovat); }
        }
        bool _PujcovnaSobotyUctovat;
        [AXBindable("Soboty vždy účtovat")]
        [Nullable(false)]
        public bool PujcovnaSobotyUctovat
        {
            get => GetMemberValue(nameof(PujcovnaSobotyUctovat), ref _PujcovnaSobotyUctovat);
            set => SetMemberValue(nameof(PujcovnaSobotyUctovat), value, ref _PujcovnaSobotyUctovat);
        }
        bool _PujcovnaVzdyNabizet;
        [AXBindable("Vždy nabízet k půjčení")]
        public bool PujcovnaVzdyNabizet
        {
            get { return GetMemberValue(nameof(PujcovnaVzdyNabizet), ref _PujcovnaVzdyNabizet); }
            set { SetMemberValue(nameof(PujcovnaVzdyNabizet), value, ref _PujcovnaVzdyNabizet); }
        }

        double _MinFakturovaneMnozstvi;
        [AXBindable("Min. fakt. množství")]
        public double MinFakturovaneMnozstvi
        {
            get { return GetMemberValue(nameof(MinFakturovaneMnozstvi), ref _MinFakturovaneMnozstvi); }
            set { SetMemberValue(nameof(MinFakturovaneMnozstvi), value, ref _MinFakturovaneMnozstvi); }
        }
        double _MaxFakturovaneMnozstvi;
        [AXBindable("Max. fakt. množství")]
        public double MaxFakturovaneMnozstvi
        {
            get { return GetMemberValue(nameof(MaxFakturovaneMnozstvi), ref _MaxFakturovaneMnozstvi); }
            set { SetMemberValue(nameof(MaxFakturovaneMnozstvi), value, ref _MaxFakturovaneMnozstvi); }
        }

        decimal _MinFakturovanaCastka;
        [AXBindable("Min. fakt. částka")]
        public decimal MinFakturovanaCastka

        {
            get { return GetMemberValue(nameof(MinFakturovanaCastka), ref _MinFakturovanaCastka); }
            set { SetMemberValue(nameof(MinFakturovanaCastka), value, ref _MinFakturovanaCastka); }
        }
        decimal _MaxFakturovanaCastka;
        [AXBindable("Max fakt. částka")]
        public decimal MaxFakturovanaCastka
        {
            get { return GetMemberValue(nameof(MaxFakturovanaCastka), ref _MaxFakturovanaCastka); }
            set { SetMemberValue(nameof(MaxFakturovanaCastka), value, ref _MaxFakturovanaCastka); }
        }

        /// <summary>
        /// Dostupnost podle skladu - skladová karta a pohyby v ní směřující.
        /// </summary>
        [AXBindable("Skladem", mask: "n3")]
        [PersistentAlias("Iif(JeSkladovaPolozka,SkladoveZustatky[Sklad.VstupujeDoZustatku].Sum(ZustatekMnozstvi),null)")]
        public double? ZustatekNaSkladech
        {
            // Non-stock products return null rather than 0, which sets them apart from stock items
            // with nothing in stock. Otherwise it sums ZustatekMnozstvi over cards whose Sklad has
            // VstupujeDoZustatku, and a stock item without such cards gives 0. Example: cards with
            // 10 (counted store) and 5 (not counted) give 10.
            get
            {
                if (!JeSkladovaPolozka)
                {
                    return null;
                }

                return SkladoveZustatky.Where(x => x.Sklad.VstupujeDoZustatku).Sum(x => x.ZustatekMnozstvi);
            }
        }
        /// <summary>
        /// Robot minimalní množství
        /// </summary>
        [AXBindable("Robot MIN", mask: "n3")]
        [PersistentAlias("Iif(JeSkladovaPolozka,SkladoveZustatky[Sklad.VstupujeDoZustatku].Sum(RobotMinimalniMnozstvi),null)")]
        public double? RobotMinimalniMnozstvi
        {
            // Same pattern as ZustatekNaSkladech: null for non-stock products, otherwise the sum
            // of the per-card robot minimums over counted stores.
            get
            {
                if (!JeSkladovaPolozka)
                {
                    return null;
                }
                return SkladoveZustatky.Where(x => x.Sklad.VstupujeDoZustatku).Sum(x => x.RobotMinimalniMnozstvi);
            }
        }

        /// <summary>
        /// KDispozici - RobotMinimalniMnozstvi
        /// </summary>
        [AXBindable("Pod MIN", mask: "n3")]
        [PersistentAlias("KDispozici - RobotMinimalniMnozstvi")]
        public double? PodRobotMinimalniMnozstvi => KDispozici - (RobotMinimalniMnozstvi ?? 0);

        /// <summary>
        /// RobotMaximalniMnozstvi - KDispozici
        /// </summary>
        [AXBindable("Nad MAX", mask: "n3")]
        [PersistentAlias("RobotMaximalniMnozstvi - KDispozici")]
        public double? NadRobotMaximalniMnozstvi
        {
            get
            {
                // A missing robot maximum counts as 0, while a missing KDispozici makes the result
                // null. Example: a maximum of 50 and 20 available give 30, and 60 available give
                // -10.
                double mnozstviMax = RobotMaximalniMnozstvi ?? 0;
                double? kDispozici = KDispozici;
                if (kDispozici == null)
                {
                    return null;
                }
                return mnozstviMax - kDispozici.Value;
            }
        }

        /// <summary>
        /// Robot MAX
        /// </summary>
        [AXBindable("Robot MAX", mask: "n3")]
        [PersistentAlias("Iif(JeSkladovaPolozka,SkladoveZustatky[Sklad.VstupujeDoZustatku].Sum(RobotMaximalniMnozstvi),null)")]
        public double? RobotMaximalniMnozstvi
        {
            // Sum of the per-card robot maximums over counted stores, or null for non-stock
            // products; NadRobotMaximalniMnozstvi subtracts KDispozici from it.
            get
            {
                if (!JeSkladovaPolozka)
                {
                    return null;
                }
                return SkladoveZustatky.Where(x => x.Sklad.VstupujeDoZustatku).Sum(x => x.RobotMaximalniMnozstvi);
            }
        }

        /// <summary>
        /// Minimalní množství
        /// </summary>
        [AXBindable("MIN", mask: "n3")]
        [PersistentAlias("Iif(JeSkladovaPolozka,SkladoveZustatky[Sklad.VstupujeDoZustatku].Sum(MinimalniMnozstvi),null)")]
        public double? MinimalniMnozstvi
        {
            // Sum of the per-card MinimalniMnozstvi over counted stores, or null for non-stock
            // products.
            get
            {
                if (!JeSkladovaPolozka)
                {
                    return null;
                }
                return SkladoveZustatky.Where(x => x.Sklad.VstupujeDoZustatku).Sum(x => x.MinimalniMnozstvi);
            }
        }
        /// <summary>
        /// Maximální množství - už je to na sklade
        /// </summary>
        [AXBindable("Robot MAX", mask: "n3")]
        [PersistentAlias("Iif(JeSkladovaPolozka,SkladoveZustatky[Sklad.VstupujeDoZustatku].Sum(MaximalniMnozstvi),null)")]
        public double? MaximalniMnozstvi
        {
            // Sum of the per-card MaximalniMnozstvi over counted stores, or null for non-stock
            // products.
            get
            {
                if (!JeSkladovaPolozka)
                {
                    return null;
                }
                return SkladoveZustatky.Where(x => x.Sklad.VstupujeDoZustatku).Sum(x => x.MaximalniMnozstvi);
            }
        }

        /// <summary>
        /// Dostupnost podle skladu - skladová karta a pohyby v ní směřující.
        /// </summary>
        [AXBindable("Skladem s půjčovnou", mask: "n3")]
        [PersistentAlias("Iif(JeSkladovaPolozka,SkladoveZustatky[Sklad.VstupujeDoZustatku].Sum(ZustatekMnozstvi+pujceno),null)")]
        public double? ZustatekNaSkladechVcetnePujcovny => AXEvaluateAlias<double?>(nameof(ZustatekNaSkladechVcetnePujcovny));

        /// <summary>
        /// Dostupné množství dle bilance.
        /// </summary>
        [AXBindable("K dispozici", mask: "n3")]
        [PersistentAlias("iif(JeSkladovaPolozka,SkladoveZustatky[Sklad.VstupujeDoZustatku].Sum(ZustatekMnozstvi - ObjednaneMnozstvi + NaCeste),null)")]
        public double? KDispozici
        {
            // Null when the product is not a stock item or has no stock cards. Otherwise the
            // cached alias sums ZustatekMnozstvi − ObjednaneMnozstvi + NaCeste over counted
            // stores, and a negative total is raised to 0. A null result stays null, because the
            // lifted comparison with null is false. Example: 10 − 15 + 2 = -3 becomes 0.
            // PodRobotMinimalniMnozstvi and NadRobotMaximalniMnozstvi build on this value.
            get
            {
                double? result = null;
                if (JeSkladovaPolozka && SkladoveZustatky.Any())
                {
                    result = AXEvaluateAliasCached<double?>(nameof(KDispozici));
                }
                if (result < 0)
                {
                    result = 0;
                }
                return result;
            }
        }

        /// <summary>
        /// Dostupné množství při střední bilanci.
        /// </summary>
        [AXBindable("K dispozici", mask: "n3")]
        [PersistentAlias("iif(JeSkladovaPolozka,SkladoveZustatky[Sklad.VstupujeDoZustatku].Sum(MnozstviKDispoziciMinimalni),null)")]
        public double? KDispoziciMinimalni
        {
            // Same guard and clamping as KDispozici, applied to the sum of the per-card
            // MnozstviKDispoziciMinimalni values.
            get
            {
                double? result = null;
                if (JeSkladovaPolozka && SkladoveZustatky.Any())
                {
                    result = AXEvaluateAliasCached<double?>(nameof(KDispoziciMinimalni));
                }
                if (result < 0)
                {
                    result = 0;
                }
                return result;
            }
        }

        /// <summary>
        /// Dostupné množství včetně rezervací.
        /// </summary>
        [AXBindable("K dispozici rez.", mask: "n3")]
        [PersistentAlias("iif(JeSkladovaPolozka,SkladoveZustatky[Sklad.VstupujeDoZustatku].Sum(ZustatekMnozstvi - RezervaceMnozstvi + NaCeste),null)")]
        public double? KDispozici2
        {
            // Like KDispozici, but it subtracts RezervaceMnozstvi instead of ObjednaneMnozstvi,
            // and negative totals also become 0. Example: 8 − 10 + 0 = -2 gives 0.
            get
            {
                double? result = null;
                if (JeSkladovaPolozka && SkladoveZustatky.Any())
                {
                    result = AXEvaluateAliasCached<double?>(nameof(KDispozici2));
                }
                if (result < 0)
                {
                    result = 0;
                }
                return result;
            }
        }
        /// <summary>
        /// Dostupnost podle skladu - skladová karta a pohyby v ní směřující.
        /// </summary>
        [AXBindable("Skladem na středisku", mask: "n3", ShortDisplayName = "Skladem stř.")]
        [PersistentAlias("SkladoveZustatky[StrediskoRoleOid() = 0 or ((Polozka.MS.JsouProduktyPujcovny and Sklad.JeSkladPujcovny and Sklad.Stredisko is null) or Sklad.Stredisko.Oid = StrediskoRoleOid())].Sum(ZustatekMnozstvi)")]
        public double? KDispoziciPujcovna => AXEvaluateAlias<double?>(nameof(KDispoziciPujcovna));
        /// <summary>
        /// Dostupné množství dle bilance.
        /// </summary>
        [AXBindable("K dispozici na středisku", mask: "n3", ShortDisplayName = "K disp. stř.")]
        [PersistentAlias("SkladoveZustatky[StrediskoRoleOid() = 0 or Sklad.Stredisko.Oid = StrediskoRoleOid()].Sum(ZustatekMnozstvi-RezervaceMnozstvi)")]
        public double? KDispoziciNaStredisku => AXEvaluateAlias<double?>(nameof(KDispoziciNaStredisku));

        /// <summary>
        /// Počet zboží se stejnými názvy. Slouží pro nastavení příznaku indexu v eshopu
        /// </summary>
        [AXBindable("Počet produktů se stejným názvem")]
        [PersistentAlias("[<Produkt>][Nazev = ^.Nazev and IDpolozkyEshop is not null].Count()")]
        public int PocetSeStejnymNazvem => AXEvaluateAlias<int>(nameof(PocetSeStejnymNazvem));

        /// <summary>
        /// Counts every product with the same IDpolozkyEshop, this one included, so 1 means no
        /// other product shares the value.
        /// </summary>
        [AXBindable("Počet zduplovaných vazeb na eshop")]
        [PersistentAlias("[<Produkt>][IDpolozkyEshop = ^.IDpolozkyEshop].Count()")]
        public int PocetSeStejnymIDEshop => AXEvaluateAlias<int>(nameof(PocetSeStejnymIDEshop));

        /// <summary>
        /// Množství, která jsou už objednaná od dodavatelů a ještě nevybavená
        /// </summary>
        [AXBindable("Objednáno", mask: "n3")]
        [PersistentAlias("Iif(MS is not null and MS.SystemovyDruhProduktu = 1,SkladoveZustatky.Sum(ObjednaneMnozstvi),0)")]
        public double ObjednanoNevybaveno => AXEvaluateAlias<double>(nameof(ObjednanoNevybaveno));

        /// <summary>
        /// Računá se z čárových kódů skladových zůstatků. Vlastně se spočítá kolik na produktech s konfigurací kam spadá produkt je technicky skladem
        /// </summary>
        [AXBindable("Skladem na produktech", mask: "n3")]
        [PersistentAlias("[<PolozkaKonfigurace>][Polozka.Produkt.Oid = ^.Konfigurator.Oid].Sum(Mnozstvi)")]
        public double ZustatekNaKonfiguracich => AXEvaluateAlias<double>(nameof(ZustatekNaKonfiguracich));
        /// <summary>
        /// Časové rozlišení - zvýrazní produkt v programu
        /// </summary>
        bool _CasoveRozliseni;
        [AXBindable("Časové rozlišení")]
        public bool CasoveRozliseni
        {
            get { return GetMemberValue(nameof(CasoveRozliseni), ref _CasoveRozliseni); }
            set { SetMemberValue(nameof(CasoveRozliseni), value, ref _CasoveRozliseni); }
        }
        /// <summary>
        /// Vypíše parametry kategorií, které by je nastavení produktu mělo sledovat.
        /// </summary>
        public IEnumerable<ParametrProduktu> DejSledovaneParametry()
        {
            // Walks the category links in collection order and skips links without a Kategorie.
            // Each category's parameters are added in order of the smallest Poradi among that
            // parameter's own categories. A parameter already added through an earlier category is
            // skipped by Oid, so it keeps its first position. Example: category A with P1, P2 and
            // category B with P2, P3 give P1, P2, P3.
            List<ParametrProduktu> vysledek = [];
            foreach (var item in Kategorie)
            {
                if (item.Kategorie != null)
                {
                    foreach (var p in item.Kategorie.DejParametry().OrderBy(x=> x.Kategorie.Min(y=> y.Poradi)))
                    {
                        if (!vysledek.Any(x => x.Oid == p.Oid))
                        {
                            vysledek.Add(p);
                        }
                    }
                }
            }
            return vysledek;
        }
        /// <summary>
        /// Zajistí, aby produkt obsahoval místa pro kategorické parametry definované v kategoriích produktu.        
        /// </summary>
        public void PridejParametryKategorie()
        {
            // Numbers the tracked parameters 1, 2, 3… in DejSledovaneParametry order and writes
            // each number to the matching value row. A row linked to this product is created when
            // a parameter has none, and rows for parameters no longer tracked keep their previous
            // Poradi.
            int poradi = 0;
            foreach (var item in DejSledovaneParametry())
            {
                poradi = poradi + 1;
                HodnotaParametruProduktu hp = HodnotyParametru.FirstOrDefault(x => x.Parametr.Oid == item.Oid);
                if (hp == null)
                {
                    // Created in the product's own Session with Parametr and Produkt already set,
                    // so later calls find it by Parametr.Oid instead of creating another row.
                    hp = new HodnotaParametruProduktu(Session) { Parametr = item, Produkt = this, };
                }
                hp.Poradi = poradi;
            }
        }

        /// <summary>
        /// Kód produktu u dodavatele
        /// </summary>
        [AXBindable("Kódy produktu"), Association("Produkt-Kody"), PevnaVazba]
        public XPCollection<KodProduktuProSubjekt> Kody => GetCollection<KodProduktuProSubjekt>(nameof(Kody));

        /// <summary>
        /// Per-country settings; dejDruhSazbyZeme reads the rate kind from the first row for a
        /// given Zeme.
        /// </summary>
        [AXBindable("Lokalizace produktu"), Association("Produkt-Lokalizace"), PevnaVazba]
        public XPCollection<LokalizaceProduktu> Lokalizace => GetCollection<LokalizaceProduktu>(nameof(Lokalizace));

        /// <summary>
        /// Filled together with _DostupnostPujcovnySumar by a single
        /// BLZakazky.NaplnCursorDostupnostPujcovny call that receives both fields by reference;
        /// nothing in this class clears either field.
        /// </summary>
        Collection<CursorDostupnostPujcovnyZmeny> _DostupnostPujcovny;
        /// <summary>
        /// Průběh požadavků na umístění produktu - půjčovna
        /// </summary>
        [AXBindable("Dostupnost půjčovny průběh")]
        public Collection<CursorDostupnostPujcovnyZmeny> DostupnostPujcovny
        {
            get
            {
                // The fill runs only while this field is null, so once the first call has filled
                // both lists, a later read of DostupnostPujcovnySumar does not repeat it.
                if (_DostupnostPujcovny == null)
                {
                    BLZakazky.NaplnCursorDostupnostPujcovny(this, ref _DostupnostPujcovny, ref _DostupnostPujcovnySumar);
                }
                return _DostupnostPujcovny;
            }
        }

        Collection<CursorDostupnostPujcovnySumar> _DostupnostPujcovnySumar;
        /// <summary>
        /// Průběh požadavků na umístění produktu - půjčovna se sumářem
        /// </summary>
        [AXBindable("Dostupnost půjčovny sumář")]
        public Collection<CursorDostupnostPujcovnySumar> DostupnostPujcovnySumar
        {
            get
            {
                // The same fill as in DostupnostPujcovny; whichever property is read first fills
                // both caches.
                if (_DostupnostPujcovnySumar == null)
                {
                    BLZakazky.NaplnCursorDostupnostPujcovny(this, ref _DostupnostPujcovny, ref _DostupnostPujcovnySumar);
                }
                return _DostupnostPujcovnySumar;
            }
        }
        bool _CilenaZasoba;
        /// <summary>
        /// Cílena specifická zásoba. Nepromítá se do souhrnného reportu.
        /// </summary>
        [AXBindable("Cílena zásoba")]
        public bool CilenaZasoba
        {
            get => GetMemberValue(nameof(CilenaZasoba), ref _CilenaZasoba);
            set => SetMemberValue(nameof(CilenaZasoba), value, ref _CilenaZasoba);
        }

        /// <summary>
        /// Skladová cena
        /// </summary>
        [AXBindable("Skladová cene zůstatku", ShortDisplayName = "Skladová cena")]
        [PersistentAlias("[<SkladovaKartaSkupiny>][Polozka =^.Oid].Max(ZustatekCena)")]
        public decimal SkladovaCena => AXEvaluateAlias<decimal>(nameof(SkladovaCena));

        Odpad _Odpad;
        [AXBindable("Odpad")]
        public Odpad Odpad
        {
            get { return GetMemberValue(nameof(Odpad), ref _Odpad); }
            set { SetMemberValue(nameof(Odpad), value, ref _Odpad); }
        }
        PuvodOdpaduEnum _PuvodOdpadu;
        /// <summary>
        /// Původ odpadu
        /// </summary>
        [AXBindable("Původ odpadu")]
        public PuvodOdpaduEnum PuvodOdpadu
        {
            get { return GetMemberValue(nameof(PuvodOdpadu), ref _PuvodOdpadu); }
            set { SetMemberValue(nameof(PuvodOdpadu), value, ref _PuvodOdpadu); }
        }

        [NonPersistent]
        [AXCalculated("Jednotka2", "MS")]
        [AXBindable("Druh pro zápůjčku")]
        public string DruhZapujcky
        {
            get
            {
                string result = "";
                // Conditions are checked from top to bottom and the first one that holds wins; if
                // none holds, the result is an empty string. Unit codes are compared in upper
                // case, so "den", "Den" and "DEN" all count, as do "DNY" and a ZakladniJednotka.
                // Example: a stock item of a rental MS whose Jednotka2 code is "den" gives
                // "Zápůjčka na dny".
                if (MS != null && MS.SystemovyDruhProduktu == DruhProduktuEnum.SkladováPoložka && MS.JsouProduktyPujcovny && Jednotka2 != null && (Jednotka2.ZakladniJednotka || Jednotka2.Kod?.ToUpper() == "DEN" || Jednotka2.Kod?.ToUpper() == "DNY"))
                {
                    result = "Zápůjčka na dny";
                }
                else if (MS != null && MS.SystemovyDruhProduktu == DruhProduktuEnum.SkladováPoložka && MS.JsouProduktyPujcovny && Jednotka2 != null && Jednotka2.Typ != Jednotka.TypJednotkyEnum.Čas)
                {
                    // Reached by rental stock items whose Jednotka2 is not a day unit, and only
                    // when Jednotka2's Typ is not Čas. A time unit other than days falls through
                    // the remaining checks to the empty result.
                    result = "Zápůjčka se spotřebou";
                }
                else if (MS != null && MS.SystemovyDruhProduktu == DruhProduktuEnum.Služba && Jednotka2 != null && (Jednotka2.ZakladniJednotka || Jednotka2.Kod?.ToUpper() == "DEN" || Jednotka2.Kod?.ToUpper() == "DNY"))
                {
                    result = "Služba na dny";
                }
                else if (MS != null && MS.SystemovyDruhProduktu == DruhProduktuEnum.Služba && Jednotka2 == null)
                {
                    // A service without Jednotka2 is billed by quantity. A service whose Jednotka2
                    // is present but is not a day unit matches no branch and gives an empty
                    // string.
                    result = "Služba dle množstvi";
                }
                else if (MS != null && MS.SystemovyDruhProduktu == DruhProduktuEnum.SkladováPoložka && !MS.JsouProduktyPujcovny)
                {
                    // Stock items whose MS is not a rental group; Jednotka2 does not matter in
                    // this branch.
                    result = "Prodejní ppoložka";
                }
                return result;
            }
        }

        /// <summary>
        /// Původ odpadu
        /// </summary>
        public enum PuvodOdpaduEnum
        {
            neuvedeno = 0,
            A_vlastní_odpad = 1,
            B_převzatý_odpad = 2,
            C_loňský_rok = 3,
        }

        /// <summary>
        /// The product's price on the document's price list at the document's date (Cenik.DejCenuPolozky),
        /// with or without VAT as datCenuSDPH says; znovuNacistCenu reloads the price row first.
        /// </summary>
        public System.Threading.Tasks.Task<decimal> DejCeny(Session session, bool datCenuSDPH, bool znovuNacistCenu, Doklad doklad)
        {
            // Runs synchronously and wraps the computed price in an already completed Task.
            // Without a doklad, a null price list and DateTime.MinValue are passed to
            // Cenik.DejCenuPolozky.
            return System.Threading.Tasks.Task.FromResult(Cenik.DejCenuPolozky(session, this, doklad?.Cenik, doklad?.Datum ?? DateTime.MinValue, datCenuSDPH, znovuNacistCenu));
        }

        /// <summary>
        /// The last three receipts of this product with a cost price from the identified legal subject
        /// (any subject when none is given), dated on or before the identified date, newest first,
        /// without the given movement. With ignorovatrezervace only saved receipts count; otherwise the
        /// receipts still unsaved in the movement's data space count as well.
        /// </summary>
        public List<PohybProduktu> DejSeznamPosledniCenyPohybu(IdentifikacePohybu identifikace, PohybProduktu pohyb, bool ignorovatrezervace = false)
        {
            // The product and subject Oids are copied into locals, so the query compares plain
            // values. A missing PravniSubjekt becomes 0, which turns off the subject filter.
            int oid = Oid;
            int subjekt = identifikace.PravniSubjekt?.Oid ?? 0;
            DateTime datum = identifikace.Datum;
            // Loads into a list the stored receipts of this product that have CenaNaklad above
            // zero and a document dated on or before the identified date.
            IEnumerable<PohybProduktu> prijmy = Session.Query<PohybProduktu>().Where(x => x.Produkt.Oid == oid && x.Strana == DruhPrijemVydejEnum.Příjem && x.CenaNaklad > 0
                && x.Doklad.Datum <= datum && (subjekt == 0 || x.Doklad.Subjekt.Oid == subjekt)).ToList();
            // Unless ignorovatrezervace is set, and only when the movement has a data space,
            // receipts still waiting to be saved there are added under the same conditions. These
            // are matched to this product by reference and must have a Doklad.
            if (!ignorovatrezervace && pohyb?.DatovyProstor != null)
                prijmy = prijmy.Concat(pohyb.DatovyProstor.GetObjectsToSave<PohybProduktu>().Where(x => x.Produkt == this && x.Strana == DruhPrijemVydejEnum.Příjem && x.CenaNaklad > 0
                    && x.Doklad != null && x.Doklad.Datum <= datum && (subjekt == 0 || x.Doklad.Subjekt?.Oid == subjekt)));
            // Drops the given movement and deleted objects, and Distinct removes objects returned
            // by both sources. The rest is sorted by document date, newest first, and at most
            // three are kept. Example: receipts dated the 1st, 5th, 9th and 12th, where the 12th
            // is the given movement, yield the 9th, 5th and 1st.
            return prijmy.Where(x => x != pohyb && !x.IsDeleted).Distinct().OrderByDescending(x => x.Doklad.Datum).Take(3).ToList();
        }
    }
}
