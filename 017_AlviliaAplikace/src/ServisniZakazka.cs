/*
 * Models a service order as a persistent XPO object derived from Zakazka, holding machine details,
 * warehouses, external-repair dates, linked documents and a derived workflow state. Its material
 * lines come from the SkutecnostProdukty movements, filtered into views such as Vydeje, and its
 * work lines come from SkutecnostPrace. The AnoNe1 and AnoNe2 flags on both kinds of line drive
 * several results at once: which lines dejVyuctovani bills, which amounts PrepoctiServisniZakazku
 * counts toward CastkaServisOdberatel, and which state NastavSystemovyStav picks. The stored
 * revenue fields that VynosServisCelkem and VynosServisBezPrace add up only change when
 * PrepoctiServisniZakazku runs, which ZkopirujSe does for each copy. dejVydejkuProDatum and
 * doplnVydejkuNaPP find or create one issue document per calendar date and attach it to this
 * order.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Alvilia.Aplikace
{
    [DataInfo("Servisní zakázka")]
    public class ServisniZakazka : Zakazka
    {
        public ServisniZakazka(Session session) : base(session) { }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
            // Runs only for newly constructed objects, so an order loaded from the database keeps
            // whatever ValidationGroupIndex it has stored.
            ValidationGroupIndex = -100;
        }

        [AXBindable("Varianta ZL")]
        public ZakazkovyList ZakazkovyList { get => GetMemberValue<ZakazkovyList>(ref _ZakazkovyList); set => SetMemberValue(value, ref _ZakazkovyList); }

        ZakazkovyList _ZakazkovyList;

        /// <summary>
        /// sestaví položky vyúčtování práce a materiálu pro daný účet výnosů
        /// </summary>
        /// <param name="ucet">účet vynosů</param>
        /// <returns>seznam položek vyúčtování</returns>
        public List<PraceNeboProdukt> dejVyuctovani(Ucet ucet)
        {
            // Any work row whose Prace, product or revenue account is null trips this check,
            // including rows for other accounts. When it trips, the dialog is shown and an empty
            // list comes back, so the caller receives no lines at all rather than a partial bill.
            if (SkutecnostPrace.Any(x => x.Prace?.Produkt?.UcetTrzby == null))
            {
                SupervisorCore.ShowDialogMessage("Na některém produktu není vyplněn účet tržby", "chyba", SupervisorCore.AXDialogButtons.OK, null);

                return new List<PraceNeboProdukt>();
            }

            // Takes only rows for the requested account that have neither AnoNe1 nor AnoNe2 set.
            // Rows merge into one billing line only when they share the same Prace, hourly flag,
            // unit price and travel product, so the same work at two prices gives two lines.
            var grouped = SkutecnostPrace
                .Where(x => x.Prace?.Produkt?.UcetTrzby?.Oid == ucet.Oid && x.Prace?.Produkt != null && !x.AnoNe1 && !x.AnoNe2)
                .GroupBy(x => new { x.Prace, Hodinove = !x.Prace.NeuctovatHodinove, CenaServisPoložky = x.AnoNe1 ? 0 : x.CenaVynos, cestovne = x.Prace.ProduktCestovne?.Oid })
                .Select(x => new
                {
                    Klic = x.Key,
                    Text = x.Select(y => y.Text).FirstOrDefault(),
                    Poznamka = x.Where(y => y.ZobrazitPoznamkuNaVyuctovani && !string.IsNullOrWhiteSpace(y.Poznamka)).Aggregate("", (a, b) => a + ", " + b.Poznamka),
                    Hodin = x.Sum(y => y.Hodin),
                    Castka = x.Sum(y => y.AnoNe1 ? 0 : y.CastkaVynos),
                    CestovneCastka = x.Sum(y => (decimal)y.CestovneKm * y.CestovneCenaKc)
                });

            List<PraceNeboProdukt> vyuctovani = new List<PraceNeboProdukt>();

            foreach (var item in grouped)
            {
                var pp = new PraceNeboProdukt
                {
                    Produkt = item.Klic.Prace.Produkt,
                    Text = item.Text + item.Poznamka
                };

                // Hourly work is billed as hours times the grouped unit price in the "hod" unit,
                // and its travel amount is not added. Non-hourly work becomes a single unit whose
                // price and amount both include travel. For example, rows of 1000 and 500 plus 120
                // travel give Cena = Castka = 1620 and Mnozstvi = 1.
                if (item.Klic.Hodinove)
                {
                    pp.Cena = item.Klic.CenaServisPoložky;
                    pp.Mnozstvi = item.Hodin;
                    // Looks up the unit by code "hod" once for each hourly group; if no such unit
                    // exists, MJ stays null.
                    pp.MJ = Session.Query<Jednotka>().FirstOrDefault(x => x.Kod == "hod");
                    pp.Castka = item.Castka;
                }
                else
                {
                    pp.Castka = pp.Cena = item.Castka + item.CestovneCastka;

                    pp.MJ = item.Klic.Prace.Jednotka;
                    pp.Mnozstvi = 1;
                }
                pp.Poznamka = item.Poznamka;

                vyuctovani.Add(pp);
            }
                        

            // doplňte nestandardní produkty
            foreach (var ps in Vydeje.Where(x => x.AnoNe2 != true))
            {
                var ms = ps.Produkt?.MS;
                if (ms != null)
                {
                    var produktServis = ms.ProduktServis;
                    if (produktServis != null && produktServis.UcetTrzby?.Oid == ucet.Oid)
                    {
                        vyuctovani.Add(new PraceNeboProdukt()
                        {
                            Produkt = ps.Produkt,
                            Text = ps.Text1,
                            Castka = ps.AnoNe1 ? 0 : ps.CastkaVynos,
                            Cena = ps.CenaVynos,
                            MJ = ps.Jednotka,
                            Mnozstvi = ps.Mnozstvi
                        });
                    }
                }
            }

            return vyuctovani;
        }

        [NonPersistent, AXBindable("Částka celkem - Nepoužívat")]
        public decimal CastkaCelkem
        {
            get
            {
                // Recomputed on every read from the current material rows and work amount, never
                // stored.
                return dejcastkucelkem();
            }
        }

        [AXBindable("Částka materiál")]
        [NeKopirovat]
        public decimal VynosServisMaterial
        {
            get => GetDelegateValue<decimal>();
            set => SetDelegateValue(value);
        }

        [AXBindable("Částka požadavky")]
        [NeKopirovat]
        public decimal VynosServisPozadavky
        {
            get => GetDelegateValue<decimal>();
            set => SetDelegateValue(value);
        }

        [AXBindable("Částka práce")]
        [NeKopirovat]
        public decimal VynosServisPrace
        {
            get => GetDelegateValue<decimal>();
            set => SetDelegateValue(value);
        }

        /// <summary>
        /// The database alias adds the three stored revenue fields, so it reflects their values as
        /// of the last PrepoctiServisniZakazku call, not the live line amounts.
        /// </summary>
        [AXBindable("Částka celkem", "n2"), PersistentAlias("VynosServisMaterial+VynosServisPozadavky+VynosServisPrace"), AXCalculated("VynosServisPrace", "VynosServisPozadavky", "VynosServisMaterial")]
        public decimal VynosServisCelkem
        {
            get
            {
                return AXEvaluateAlias<decimal>("VynosServisCelkem", true, false);
            }
        }

        [AXBindable("Částka bez práce", "n2"), PersistentAlias("VynosServisMaterial+VynosServisPozadavky"), AXCalculated("VynosServisPozadavky", "VynosServisMaterial")]
        public decimal VynosServisBezPrace
        {
            get
            {
                return AXEvaluateAlias<decimal>("VynosServisBezPrace", true, false);
            }
        }

        [AXBindable("Částka servis odběratel")]
        [NeKopirovat]
        public decimal CastkaServisOdberatel { get => GetDelegateValue<decimal>(); set => SetDelegateValue(value); }

        [AXBindable("Datum příjezdu")]
        [NeKopirovat]
        public DateTime? DatumPrijezdu
        {
            get => GetDelegateValue<DateTime?>(); set => SetDelegateValue(value);
        }

        [AXBindable("Balíček")]
        [NeKopirovat]
        public BalicekZL Balicek { get => GetDelegateValue<BalicekZL>(); set => SetDelegateValue(value); }

        [AXBindable("Schvalovací číslo",ShortDisplayName = "Schv. číslo")]
        [NeKopirovat]
        public string SchvalovaciCislo { get => GetDelegateValue<string>(); set => SetDelegateValue(value); }

        [AXBindable("DL")]
        [NeKopirovat]
        public DodaciList DL { get => GetDelegateValue<DodaciList>(); set => SetDelegateValue(value); }

        /// <summary>
        /// Resolves through the delivery note to its invoice, and is null when either link is
        /// missing.
        /// </summary>
        [AXBindable("Fakturace DL"), PersistentAlias("DL.Faktura")]
        public FakturaVystavena VyuctovanoFV
        {
            get
            {
                return AXEvaluateAlias<FakturaVystavena>("VyuctovanoFV", true, false);
            }
        }

        [AXBindable("Vydejka (nepoužívat)")]
        [NeKopirovat]
        public Vydejka Vydejka { get => GetDelegateValue<Vydejka>(); set => SetDelegateValue(value); }

        [AXBindable("Převodka na servis")]
        [NeKopirovat]
        public Prevodka PrevodkaNaServis { get => GetDelegateValue<Prevodka>(); set => SetDelegateValue(value); }

        [AXBindable("Převodka na půjčovnu")]
        [NeKopirovat]
        public Prevodka PrevodkaNaPujcovnu { get => GetDelegateValue<Prevodka>(); set => SetDelegateValue(value); }

        /// <summary>
        /// Caches the Oid of the issue-document DataInfo for this object instance, so the lookup
        /// runs once per object rather than on every read of Vydeje.
        /// </summary>
        private int? _vydejkaDataInfoOid;

        [AXBindable("Materiál"), MemberDesignTimeVisibility(true)]
        public XPCollection<PohybProduktu> Vydeje
        {
            get
            {
                // Oid DataInfo výdejky se načte jen jednou a uloží se do pole objektu.
                if (_vydejkaDataInfoOid == null)
                {
                    var di = SupervisorKlasikCore.DejDataInfo(typeof(Vydejka), Session)
                        ?? throw new InvalidOperationException("Pro typ Vydejka nebylo nalezeno DataInfo.");
                    _vydejkaDataInfoOid = di.Oid;
                }
                int vydejkaDataInfoOid = _vydejkaDataInfoOid.Value;

                // Keeps issue-side movements that either have no document yet or whose document is
                // an issue document. The last argument sets Strana to Výdej, which is the side
                // this filter requires.
                return GetFilteredCollection<PohybProduktu>(
                        "Vydeje",
                        SkutecnostProdukty,
                        x => x.Strana == DruhPrijemVydejEnum.Výdej
                                  && (x.Doklad == null
                                      || x.Doklad.GUID != null
                                         && x.Doklad.GUID.DataInfo != null
                                         && x.Doklad.GUID.DataInfo.Oid == vydejkaDataInfoOid),
                        x => { x.Strana = DruhPrijemVydejEnum.Výdej; });
            }
        }

        [AXBindable("Materiál a práce")]
        public XPCollection<PohybProduktu> SpotrebaProduktu
        {
            get
            {
                // Filters the same SkutecnostProdukty source only by side, so it also includes
                // issue movements on documents of any other type, which Vydeje excludes.
                return GetFilteredCollection<PohybProduktu>("Vyrobky", SkutecnostProdukty, x => x.Strana == DruhPrijemVydejEnum.Výdej, x => x.Strana = DruhPrijemVydejEnum.Výdej);
            }
        }

        [AXBindable("OD")]
        [NeKopirovat]
        public ObjednavkaDosla VnitroObjednavka { get => GetDelegateValue<ObjednavkaDosla>(); set => SetDelegateValue(value); }

        [AXBindable("Fakturace záruky")]
        [NeKopirovat]
        public FakturaVystavena FakturaZarucniOpravy { get => GetDelegateValue<FakturaVystavena>(); set => SetDelegateValue(value); }

        [AXBindable("SkupinaFaktury")]
        [NeKopirovat]
        public SkupinaFakturyVystavene SkupinaFaktury { get => GetDelegateValue<SkupinaFakturyVystavene>(); set => SetDelegateValue(value); }

        [AXBindable("Faktura"), NeKopirovat]
        FakturaVystavena _Faktura;

        public FakturaVystavena Faktura { get => GetMemberValue<FakturaVystavena>(ref _Faktura); set => SetMemberValue(value, ref _Faktura); }

        [AXBindable("Stroj"), Association("Stroj-Servis")]
        public Stroj Stroj { get => GetDelegateValue<Stroj>(); set => SetDelegateValue(value); }

        [AXBindable("Popis stavu stroje")]
        public string PopisStavuStroje { get => GetDelegateValue<string>(); set => SetDelegateValue(value); }

        [AXBindable("Poznámka záhlaví"), NonPersistent]
        public PoznamkaVDokladu PoznamkaZahlavi { get => GetDelegateValue<PoznamkaVDokladu>(); set => SetDelegateValue(value); }

        [AXBindable("Poznámka zápatí"), NonPersistent]
        public PoznamkaVDokladu PoznamkaZapati { get => GetDelegateValue<PoznamkaVDokladu>(); set => SetDelegateValue(value); }

        [AXBindable("Počet cyklů stroje")]
        [NeKopirovat]
        public double? PocetCykluStroje { get => GetDelegateValue<double?>(); set => SetDelegateValue(value); }

        [AXBindable("Tachometr stroje"), PersistentAlias("StavTachometru")]
        public int? TachometrStroje { get => StavTachometru; set => StavTachometru = value; }

        [AXBindable("Stav tachometru")]
        [NeKopirovat]
        public int? StavTachometru { get => GetDelegateValue<int?>(); set => SetDelegateValue(value); }

        [AXBindable("Doba provozu")]
        [NeKopirovat]
        public TimeSpan? DobaProvozu { get => GetDelegateValue<TimeSpan?>(); set => SetDelegateValue(value); }

        [AXBindable("Motohodiny"), NonPersistent]
        public int? Motohodiny
        {
            get
            {
                if (DobaProvozu == null)
                {
                    return null;
                }
                // Convert.ToInt32 rounds half to even, so 2.5 hours reads as 2 and 3.5 hours reads
                // as 4. The setter stores whole hours only.
                return Convert.ToInt32(DobaProvozu.Value.TotalHours);
            }
            set
            {
                if (value == null)
                {
                    DobaProvozu = null;
                    return;
                }
                DobaProvozu = TimeSpan.FromHours(value.Value);
            }
        }

        [AXBindable("SPZ"), PersistentAlias("RegZnackaStroje")]
        public string SPZ
        {
            // Plain pass-through to RegZnackaStroje, so both properties edit one stored value.
            get { return RegZnackaStroje; }
            set { RegZnackaStroje = value; }
        }

        [AXBindable("SPZ")]
        public string RegZnackaStroje { get => GetDelegateValue<string>(); set => SetDelegateValue(value); }

        [AXBindable("Název stroje")]
        public string NazevStroje { get => GetDelegateValue<string>(); set => SetDelegateValue(value); }

        [AXBindable("Produkt")]
        public Produkt Produkt { get => GetDelegateValue<Produkt>(); set => SetDelegateValue(value); }

        [AXBindable("Série")]
        public Serie Serie { get => GetDelegateValue<Serie>(); set => SetDelegateValue(value); }

        [AXBindable("Sklad servis")]
        public Sklad SkladServis { get => GetDelegateValue<Sklad>(); set => SetDelegateValue(value); }

        [AXBindable("Sklad půjčovna")]
        public Sklad SkladPujcovna { get => GetDelegateValue<Sklad>(); set => SetDelegateValue(value); }

        [AXBindable("Sklad pobočka")]
        public Sklad SkladPobocka { get => GetDelegateValue<Sklad>(); set => SetDelegateValue(value); }

        [AXBindable("Odeslani ext. servis")]
        [NeKopirovat]
        public DateTime? DatumOdeslaniExtServis { get => GetDelegateValue<DateTime?>(); set => SetDelegateValue(value); }

        [AXBindable("Navrácení ext. servis")]
        [NeKopirovat]
        public DateTime? DatumNavraceniExtServis { get => GetDelegateValue<DateTime?>(); set => SetDelegateValue(value); }

        [AXBindable("Externi servis")]
        [NeKopirovat]
        public Subjekt ExterniServis { get => GetDelegateValue<Subjekt>(); set => SetDelegateValue(value); }

        [AXBindable("Uzavřeno")]
        [NeKopirovat]
        public bool Uzavreno { get => GetDelegateValue<bool>(); set => SetDelegateValue(value); }

        [AXBindable("Záruční oprava?")]
        public bool ZarucniOprava { get => GetDelegateValue<bool>(); set => SetDelegateValue(value); }

        [AXBindable("Výrobní číslo")]
        public string VyrobniCislo { get => GetDelegateValue<string>(); set => SetDelegateValue(value); }

        [AXBindable("Záruční list?")]
        public bool ZarucniList { get => GetDelegateValue<bool>(); set => SetDelegateValue(value); }

        [AXBindable("Interní oprava")]
        public bool InterniOprava { get => GetDelegateValue<bool>(); set => SetDelegateValue(value); }

        [AXBindable("Zpusob vyúctování")]
        public ZpusobVyuctovaniServisniZakazkyEnum ZpusobVyuctovani { get => GetDelegateValue<ZpusobVyuctovaniServisniZakazkyEnum>(); set => SetDelegateValue(value); }

        SystemovyStavServisniZakazkyEnum _SystemovyStav;

        [AXBindable("Systémový stav")]
        [NeKopirovat]
        public SystemovyStavServisniZakazkyEnum SystemovyStav
        {
            get
            {
                // A stored value of 0 means "not set": the getter then falls back to the state
                // record's SystemovyStavServisu, and to 0 when there is no Stav. Assigning 0
                // therefore makes the property follow Stav again.
                var ss = GetMemberValue<SystemovyStavServisniZakazkyEnum>( ref _SystemovyStav);
                if (ss != 0)
                {
                    return ss;
                }
                return Stav?.SystemovyStavServisu ?? 0;
            }
            set => SetMemberValue(value, ref _SystemovyStav);
        }


        /// <summary>
        /// máme pro tohoto odběratele zároveň další otevřené zakázky
        /// </summary>
        [AXBindable("Více zakázek", ShortDisplayName = "Více"), PersistentAlias("[<ServisniZakazka>][Oid != ^.Oid and  ^.SystemovyStav<5 and Odberatel=^.Odberatel.Oid and SystemovyStav<5].Exists()")]
        public bool ViceZakazekOdberatele { get { return AXEvaluateAlias<bool>("ViceZakazekOdberatele", true, false); } }

        [AXBindable("Vyhovuje")]
        public bool Vyhovuje { get=> GetMemberValue<bool>(); set=> SetMemberValue(value); }

        [AXBindable("Šablona úkonů")]
        public SablonaServisnichUkonu SablonaUkonu { get => GetMemberValue<SablonaServisnichUkonu>(); set => SetMemberValue(value); }


        [AXBindable("Seznam úkonů"), Association("ServisniZakazka-ProvedeneUkony"), PevnaVazba, NeKopirovat]
        public XPCollection<ProvedenyServisniUkon> SeznamUkonu
        {
            get
            {
                return GetCollection<ProvedenyServisniUkon>("SeznamUkonu");
            }
        }

        public override List<object> DejObjektyKlicovychSlov(bool detailni = true)
        {
            // SPZ and serial number are always added. The detailed variant also adds the machine,
            // series and the product of every material row, and may add null entries when those
            // are empty.
            var l = base.DejObjektyKlicovychSlov(detailni);
            l.Add(SPZ);
            l.Add(VyrobniCislo);

            if (detailni == true)
            {
                l.Add(PopisStavuStroje);
                l.Add(Poznamka);
                l.Add(Stroj);
                l.Add(Serie);
                l.AddRange(Vydeje.Select(x => x.Produkt).ToArray());
            }
            return l;

        }

        public override bool KopirovatClena(string propertyName)
        {
            // Text1, Popis and Poznamka are never carried into a copy; every other member is
            // decided by the base class.
            if (propertyName == nameof(Text1) || propertyName == nameof(Popis) || propertyName == nameof(Poznamka))
            {
                return false;
            }
            return base.KopirovatClena(propertyName);
        }

        public void NastavSystemovyStav()
        {
            var castecnePrevzato = false;
            var castecnePrevzatoMK = false;

            //vývoj servisní zakázky je následující:
            //- přijímám poprvé  => Přijato
            //- přiřadím zodpovědnou osobu  => Probíhá
            //- vyplním odeslání do externího servisu bez navrácení  => Externí opravna
            //- zakázka je ukončena  => Dokončeno
            //- zakázka je předána  => Předáno
            //- zakázka je vyfakturována nebo ručně uzavřena  => Uzavřeno

            // inicializace 
            SystemovyStav = SystemovyStavServisniZakazkyEnum.Přijato;

            // zodpovedna osoba je prirazena, zakazka je v procesu opravy
            if (this.ZodpovednaOsoba != null)
            {
                SystemovyStav = SystemovyStavServisniZakazkyEnum.Probíhá;
            }

            if (DatumOdeslaniExtServis != null && DatumNavraceniExtServis == null)
            {
                SystemovyStav = SystemovyStavServisniZakazkyEnum.Externí_opravna;
            }

            // tato zakazka nema nehotove vydeje
            castecnePrevzatoMK = !Vydeje.Any(x => x.AnoNe1 == false && x.AnoNe2 == false)
                && !SkutecnostPrace.Any(x => x.AnoNe1 == false && x.AnoNe2 == false);

            // je nektera polozka zakazky oznacena
            castecnePrevzato = Vydeje.Any(x => x.AnoNe1 == true) || SkutecnostPrace.Any(x => x.AnoNe1 == true);

            // zakazka je ukoncena
            if (DatumUkonceni != null)
            {
                SystemovyStav = SystemovyStavServisniZakazkyEnum.Dokončeno;
            }

            // kdyz je zakazka predana
            if (DatumPredani != null)
            {
                SystemovyStav = SystemovyStavServisniZakazkyEnum.Předáno;
            }

            // stornovana zakazka
            if (Stornovano == true)
            {
                SystemovyStav = SystemovyStavServisniZakazkyEnum.Stornováno;
                return;
            }

            //Záruční faktura
            if (DatumUkonceni != null && castecnePrevzato == true && FakturaZarucniOpravy == null)
            {
                SystemovyStav = SystemovyStavServisniZakazkyEnum.Fakturovat_výrobci;
                return;
            }

            // vše je vyřešeno (pokud máme fakturu) nebo jako operátor rozhodl, že je hotovo
            if (Uzavreno == true || Faktura != null)
            {
                SystemovyStav = SystemovyStavServisniZakazkyEnum.Uzavřeno;
                return;
            }

            // Reached only when the order is not cancelled, not manually closed and has no
            // invoice. A finished order whose material rows are all flagged closes itself, but the
            // check requires at least one material row.
            if (castecnePrevzatoMK == true && Vydeje.Any())
            {
                if (DatumUkonceni != null)
                {
                    SystemovyStav = SystemovyStavServisniZakazkyEnum.Uzavřeno;
                }
            }

        }

        public void VytvorPrijemkuZPrevodu()
        {

        }

        /// <summary>
        /// zpětná vazba do PRIJEMKY ZPEVODKY
        /// </summary>
        public void DoplnPrijemkuZPrevodu(int OidPrijemky)
        {
            // When no receipt has this Oid, nothing changes. When the receipt has no movements,
            // only its link back to this order is set.
            var prijemka = Session.Query<Prijemka>().Where(x => x.Oid == OidPrijemky).FirstOrDefault();
            if (prijemka != null)
            {
                var firstPIR = prijemka.PohybyProduktu.FirstOrDefault();
                if (firstPIR != null)
                {
                    // The machine data and the service warehouse come from the receipt's first
                    // movement only; any further movements are ignored.
                    Produkt = firstPIR.Produkt;
                    Serie = firstPIR.Serie;
                    InterniOprava = true;
                    PopisStavuStroje = prijemka.Popis;
                    SkladServis = firstPIR.Sklad;
                    // sklad pobočky z výdeje převodky
                    var vazba = firstPIR.VazbaNaVydajovyDoklad;
                    if (vazba?.Vydej != null)
                    {
                        // The branch warehouse is taken from the issue movement linked to that
                        // receipt line, and only when such a link exists.
                        SkladPobocka = vazba.Vydej.Sklad;
                    }
                }
                prijemka.Zakazka = this;	//nastavi opravu u prijemky ktera na ni vznikla
            }
        }

        /// <summary>
        /// prepocita celkovou castku zakazky
        /// </summary>
        public void PrepoctiServisniZakazku()
        {

            CastkaServisOdberatel = 0;
            // Each sum is rounded to whole units on its own. Customer material of 100.4 and
            // customer work of 50.4 give 100 + 50 = 150, not a rounded 150.8.
            this.VynosServisMaterial = AXMath.Round(Vydeje.Sum(x => x.CastkaVynos), 0);
            // Counts only rows with neither AnoNe1 nor AnoNe2, while the material total above
            // counts every row.
            CastkaServisOdberatel = AXMath.Round(Vydeje.Where(x => x.AnoNe1 == false && x.AnoNe2 == false).Sum(x => x.CastkaVynos), 0);

            // Without an internal order VynosServisPozadavky is left at its previous value rather
            // than reset. With one, only requests not yet fulfilled are counted.
            if (VnitroObjednavka != null)
            {
                VynosServisPozadavky = AXMath.Round(VnitroObjednavka.PozadavkyNaProdukt.Where(x => x.Vybaveno == false).Sum(x => x.CastkaVynos), 0);
            }

            // Work revenue includes the travel amount of each row, and so does the customer share
            // added on the next line.
            this.VynosServisPrace = AXMath.Round(SkutecnostPrace.Sum(x => x.CastkaVynos + x.CestovneCastkaKc), 0);
            CastkaServisOdberatel = CastkaServisOdberatel + AXMath.Round(SkutecnostPrace.Where(x=>x.AnoNe1 == false && x.AnoNe2 == false).Sum(x => x.CastkaVynos + x.CestovneCastkaKc), 0);
        }

        decimal dejcastkucelkem()
        {
            // Rounds the material sum to whole units but adds the work amount from
            // CastkaVynosSkutecnostPrace as it stands.
            return
            AXMath.Round(Vydeje.Sum(x => x.CastkaVynos), 0)
                + CastkaVynosSkutecnostPrace;
        }

        public Vydejka dejVydejkuProDatum(DateTime datum)
        {
            Vydejka puvodni = null;

            // Reuses the first issue document already used by this order's material rows whose
            // date matches on the calendar day, ignoring time of day.
            foreach (var item in Vydeje)
            {
                if (item.Doklad is Vydejka vyd)
                {
                    if (vyd.Datum.Date == datum.Date) { puvodni = vyd; break; }
                }
            }
            if (puvodni == null)
            {
                // najdi radu zadanou ve stredisku,
                // ne kdyz je rada zadana v šabloně

                var RadaVyd = this.Stredisko?.KodRadyServisVY;
                // A non-blank series code on a SablonaServisniZakazka template overrides the cost
                // centre's code; a blank one leaves the cost centre's code in place.
                if(Sablona is SablonaServisniZakazka sabl)
                {
                    if (!string.IsNullOrWhiteSpace(sabl.KodRadyVYHodnota))
                        RadaVyd = sabl.KodRadyVYHodnota;
                }

                var datainfoVY = SupervisorKlasikCore.DejDataInfo(typeof(Vydejka), Session);
                // Picks the accounting year whose range contains the date, comparing dates only;
                // with no such year, rokOid falls back to 0.
                var rokOid = Session.Query<UcetniRok>().Where(x => x.DatumOd.Date <= datum.Date && x.DatumDo.Date >= datum.Date).FirstOrDefault()?.Oid ?? 0;

                // The series must match the issue document type, that year and the chosen code.
                // When none matches, or Poridit does not produce a Vydejka, the method returns
                // null.
                var rada = Session.Query<RadaDokladu>().Where(x => x.TypDokladu != null && x.TypDokladu == datainfoVY
                                                    && x.UcetniRok.Oid == rokOid
                                                    && x.Rada == RadaVyd).FirstOrDefault();
                if (rada != null)
                {
                    var d = Doklad.Poridit(rada);
                    if (d is Vydejka vyday)
                    {
                        puvodni = vyday;
                        // datum vydejky je datum pracovniho výkonu
                        puvodni.Datum = datum;
                        puvodni.Zakazka = this;
                    }
                }
            }
            return puvodni;
        }

        public void doplnVydejkuNaPP(PohybProduktu pp)
        {
            // Does nothing unless the movement has a date and belongs to a service order.
            if (pp.Datum is DateTime datumVydeje && pp.Zakazka is ServisniZakazka serv)
            {
                Vydejka puvodni = null;

                foreach (var item in Vydeje)
                {
                    if (item.Doklad is Vydejka vyd)
                    {
                        if (vyd.Datum.Date == datumVydeje.Date) { puvodni = vyd; break; }
                    }
                }
                if (puvodni == null)
                {
                    var doklad = pp.Doklad as Vydejka;
                    // pomůžu si sám zkusím nastavit datum dokladu
                    if (
                        doklad!=null
                        && !serv.Vydeje.Where(x => x.Doklad == pp.Doklad && x != pp).Any()
                        && doklad.Rada.UcetniRok is UcetniRok ucetniRok
                        && ucetniRok.DatumOd <= datumVydeje
                        && ucetniRok.DatumDo >= datumVydeje
                        )
                    {
                        doklad.Datum = datumVydeje;
                        return;
                    }
                    else
                    {
                        // Same series selection as in dejVydejkuProDatum: the template code wins
                        // over the cost centre code when it is non-blank.
                        var RadaVyd = this.Stredisko?.KodRadyServisVY;
                        if(Sablona is SablonaServisniZakazka sabl)
                        {
                            if (!string.IsNullOrWhiteSpace(sabl.KodRadyVYHodnota))
                                RadaVyd = sabl.KodRadyVYHodnota;
                        }
                        var datainfoVY = SupervisorKlasikCore.DejDataInfo(typeof(Vydejka), Session);
                        var rokOid = Session.Query<UcetniRok>().Where(x => x.DatumOd.Date <= datumVydeje.Date && x.DatumDo.Date >= datumVydeje.Date).FirstOrDefault()?.Oid ?? 0;

                        var rada = Session.Query<RadaDokladu>().Where(x => x.TypDokladu != null && x.TypDokladu == datainfoVY
                                                            && x.UcetniRok.Oid == rokOid
                                                            && x.Rada == RadaVyd).FirstOrDefault();
                        if (rada != null)
                        {
                            var d = Doklad.Poridit(rada);
                            if (d is Vydejka vyd)
                            {
                                puvodni = vyd;
                                // datum vydejky je datum pracovniho výkonu
                                puvodni.Datum = datumVydeje;
                                puvodni.Zakazka = this;
                                // ceník ze zakázky
                                puvodni.Cenik = this.Cenik;

                                if (SkladServis != null && puvodni.ZeSkladu == null)
                                    puvodni.ZeSkladu = SkladServis;
                            }
                            // Runs whenever a series was found, so the movement is reassigned to
                            // whatever puvodni holds at this point.
                            pp.Doklad = puvodni;
                            return;

                        }
                    }
                }
                else
                {
                    // An existing issue document with the same calendar date takes precedence over
                    // both redating and creating a new one.
                    pp.Doklad = puvodni;
                }
            }
        }

        public override void ZkopirujSe(DatovyObjekt doObjektu)
        {
            base.ZkopirujSe(doObjektu);
            if (doObjektu is ServisniZakazka objekt)
            {
                // The revenue fields are marked NeKopirovat, so the copy has them recomputed from
                // its own rows after the base copy.
                objekt.PrepoctiServisniZakazku();
            }
        }

    }
}
