/*
 * Models a service order as a persisted business object derived from Zakazka, storing machine
 * data, linked documents and revenue totals through GetMemberValue/SetMemberValue backing fields.
 * Billing and totals come from two sources, the work records in SkutecnostPrace and the product
 * movements of the linked Vydejka, filtered by the AnoNe1 and AnoNe2 flags. dejVyuctovani turns
 * them into billing lines for one revenue account, and PrepoctiServisniZakazku writes the rounded
 * totals into stored fields. NastavSystemovyStav derives SystemovyStav from dates, the responsible
 * person and those flags. Every SystemovyStav assignment can also replace the order's Stav.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [DataInfo("Servisní zakázka")]
    public class ServisniZakazka : Zakazka
    {
        public ServisniZakazka(Session session) :
            base(session)
        {
        }

        /// <summary>
        /// The validation group index is set after the base call, so the base initialization cannot
        /// overwrite the -100.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
            base.ValidationGroupIndex = -100;
        }

        [AXBindable("Varianta ZL")]
        public ZakazkovyList ZakazkovyList
        {
            get { return GetMemberValue<ZakazkovyList>("ZakazkovyList", ref this._ZakazkovyList); }
            set { SetMemberValue<ZakazkovyList>("ZakazkovyList", value, ref this._ZakazkovyList); }
        }

        /// <summary>
        /// Builds billing lines for the revenue account ucet from grouped work records and then
        /// from issued material. The result is a new list on each call, with work lines first, and
        /// it is empty when nothing matches the account.
        /// </summary>
        public List<PraceNeboProdukt> dejVyuctovani(Ucet ucet)
        {
            // Work records count only when their work has a product whose revenue account Oid
            // equals ucet.Oid and both AnoNe1 and AnoNe2 are false. They are grouped by work,
            // hourly flag, unit price and travel product, so the same work at two prices gives two
            // lines. Notes are joined with a leading ", " each. Example: records at 500 with 2 h
            // and 1.5 h and notes A and B give hodin 3.5, castka 1750 and poznamka ", A, B".
            var vyuctovani = new List<PraceNeboProdukt>();

            //Obsluhujeme výkon servisáka
            var grp = SkutecnostPrace.Where(x => x.Prace?.Produkt?.UcetTrzby.Oid == ucet.Oid && x.Prace?.Produkt != null && !x.AnoNe1 && !x.AnoNe2).GroupBy(x =>
                new { prace = x.Prace, hodinove = !x.Prace.NeuctovatHodinove, cena = x.AnoNe1 ? 0 : x.CenaVynos, cestovneid = x.Prace.ProduktCestovne?.Oid }).Select(x => new
                {
                    klic = x.Key,
                    text = x.Select(y => y.Text).FirstOrDefault(),
                    poznamka = x.Where(y => y.ZobrazitPoznamkuNaVyuctovani && !String.IsNullOrWhiteSpace(y.Poznamka)).Aggregate("", (a, b) => a + ", " + b.Poznamka),
                    hodin = x.Sum(y => y.Hodin),
                    castka = x.Sum(y => y.AnoNe1 ? 0 : y.CastkaVynos),
                    cestovnecastka = x.Sum(y => (decimal)y.CestovneKm * y.CestovneCenaKc)
                });

            // The grouped query is deferred, so it runs here, and each group becomes exactly one
            // billing line.
            foreach (var pohyb in grp)
            {
                // Text is the first record's text followed directly by the joined notes, for
                // example "Oprava" plus ", A, B" gives "Oprava, A, B".
                var vznik = new PraceNeboProdukt
                {
                    Produkt = pohyb.klic.prace.Produkt,
                    Text = pohyb.text + pohyb.poznamka,
                };
                
                // Hourly work is billed as hours times the unit price. Its travel sum is not added
                // to this line.
                if (pohyb.klic.hodinove)
                {
                    vznik.Cena = pohyb.klic.cena;
                    vznik.Mnozstvi = pohyb.hodin;
                    // The unit with code "hod" is queried once per hourly group. If no such unit
                    // exists, MJ stays null.
                    vznik.MJ = Session.Query<Jednotka>().FirstOrDefault(x => x.Kod == "hod");
                    vznik.Castka = pohyb.castka;
                }
                else
                {
                    // Non-hourly work becomes one flat item whose price and amount both include
                    // travel. Example: castka 1750 plus 40 km at 12 = 480 gives Cena = Castka =
                    // 2230 with Mnozstvi 1.
                    vznik.Cena = vznik.Castka = pohyb.castka + pohyb.cestovnecastka;
                    vznik.MJ = pohyb.klic.prace.Jednotka;
                    vznik.Mnozstvi = 1;
                }
                // The joined notes are kept here as well, so they appear both inside Text and in
                // Poznamka.
                vznik.Poznamka = pohyb.poznamka;
                vyuctovani.Add(vznik);
            }

            //Proběhl výdej z pobočky - to má be jen na servisním učtu, proto obsluhujeme zvlášť
            if (Vydejka != null)
            {
                // Movements flagged AnoNe2 are left out. Movements flagged AnoNe1 still produce a
                // line.
                foreach (var pohyb in Vydejka.PohybyProduktu.Where(x => !x.AnoNe2))
                {
                    // Issued material is billed only when the product's service product revenue
                    // account matches ucet. A product without MS or ProduktServis is skipped.
                    if (pohyb.Produkt?.MS?.ProduktServis?.UcetTrzby?.Oid == ucet.Oid)
                    {
                        // An AnoNe1 movement is billed with a zero amount, while Cena still
                        // carries its unit price and Mnozstvi its quantity.
                        vyuctovani.Add(new PraceNeboProdukt
                        {
                            Produkt = pohyb.Produkt,
                            Text = pohyb.Text1,
                            Castka = pohyb.AnoNe1 ? 0 : pohyb.CastkaVynos,
                            Cena = pohyb.CenaVynos,
                            MJ = pohyb.Jednotka,
                            Mnozstvi = pohyb.Mnozstvi
                        });
                    }
                }
            }

            return vyuctovani;
        }

        /// <summary>
        /// Not stored. It is recomputed by dejcastkucelkem on every read, without any AnoNe1/AnoNe2
        /// filtering.
        /// </summary>
        [NonPersistent]
        [AXBindable("Částka celkem - Nepoužívat")]
        public decimal CastkaCelkem
        {
            get
            {
                return dejcastkucelkem();
            }
        }

        /// <summary>
        /// Written by PrepoctiServisniZakazku as the rounded revenue of all Vydejka movements,
        /// regardless of flags. It keeps its old value when there is no Vydejka.
        /// </summary>
        [AXBindable("Částka materiál")]
        public decimal VynosServisMaterial
        {
            get { return GetMemberValue<decimal>("VynosServisMaterial", ref this._VynosServisMaterial); }
            set { SetMemberValue<decimal>("VynosServisMaterial", value, ref this._VynosServisMaterial); }
        }

        /// <summary>
        /// Written by PrepoctiServisniZakazku from the requirements of VnitroObjednavka that are
        /// not yet Vybaveno. It keeps its old value when no VnitroObjednavka is linked.
        /// </summary>
        [AXBindable("Částka požadavky")]
        public decimal VynosServisPozadavky
        {
            get { return GetMemberValue<decimal>("VynosServisPozadavky", ref this._VynosServisPozadavky); }
            set { SetMemberValue<decimal>("VynosServisPozadavky", value, ref this._VynosServisPozadavky); }
        }

        /// <summary>
        /// Written by PrepoctiServisniZakazku as the rounded sum of revenue plus travel over all
        /// work records, regardless of flags.
        /// </summary>
        [AXBindable("Částka práce")]
        public decimal VynosServisPrace
        {
            get { return GetMemberValue<decimal>("VynosServisPrace", ref this._VynosServisPrace); }
            set { SetMemberValue<decimal>("VynosServisPrace", value, ref this._VynosServisPrace); }
        }

        /// <summary>
        /// Evaluated from the alias expression, so it can also be used in queries. Example: work
        /// 1200, requirements 300 and material 800 give 2300.
        /// </summary>
        [AXBindable("Částka celkem", "n2")]
        [PersistentAlias("VynosServisMaterial+VynosServisPozadavky+VynosServisPrace")]
        [AXCalculated("VynosServisPrace", "VynosServisPozadavky", "VynosServisMaterial")]
        public decimal VynosServisCelkem
        {
            get { return AXEvaluateAlias<decimal>("VynosServisCelkem", true); }
        }

        /// <summary>
        /// The same alias sum as VynosServisCelkem without the work part. With the numbers above it
        /// gives 1100.
        /// </summary>
        [AXBindable("Částka bez práce", "n2")]
        [PersistentAlias("VynosServisMaterial+VynosServisPozadavky")]
        [AXCalculated("VynosServisPozadavky", "VynosServisMaterial")]
        public decimal VynosServisBezPrace
        {
            get { return AXEvaluateAlias<decimal>("VynosServisBezPrace", true); }
        }

        /// <summary>
        /// The part billed to the customer. PrepoctiServisniZakazku resets it to 0 and then adds
        /// only lines where both AnoNe1 and AnoNe2 are false.
        /// </summary>
        [AXBindable("Částka servis odběratel")]
        public decimal CastkaServisOdberatel
        {
            get { return GetMemberValue<decimal>("CastkaServisOdberatel", ref this._CastkaServisOdberatel); }
            set { SetMemberValue<decimal>("CastkaServisOdberatel", value, ref this._CastkaServisOdberatel); }
        }

        [AXBindable("Datum příjezdu")]
        public DateTime? DatumPrijezdu
        {
            get { return GetMemberValue<DateTime?>("DatumPrijezdu", ref this._DatumPrijezdu); }
            set { SetMemberValue<DateTime?>("DatumPrijezdu", value, ref this._DatumPrijezdu); }
        }

        [AXBindable("Balíček")]
        public BalicekZL Balicek
        {
            get { return GetMemberValue<BalicekZL>("Balicek", ref this._Balicek); }
            set { SetMemberValue<BalicekZL>("Balicek", value, ref this._Balicek); }
        }

        [AXBindable("Schvalovací číslo", ShortDisplayName ="Schv. èíslo")]
        public string SchvalovaciCislo
        {
            get { return GetMemberValue<string>("SchvalovaciCislo", ref this._SchvalovaciCislo); }
            set { SetMemberValue<string>("SchvalovaciCislo", value, ref this._SchvalovaciCislo); }
        }

        [AXBindable("DL")]
        public DodaciList DL
        {
            get { return GetMemberValue<DodaciList>("DL", ref this._DL); }
            set { SetMemberValue<DodaciList>("DL", value, ref this._DL); }
        }

        /// <summary>
        /// The issue document that supplies material for billing, totals, keywords and state. All
        /// methods here check it for null before using its movements.
        /// </summary>
        [AXBindable("Vydejka")]
        public Vydejka Vydejka
        {
            get { return GetMemberValue<Vydejka>("Vydejka", ref this._Vydejka); }
            set { SetMemberValue<Vydejka>("Vydejka", value, ref this._Vydejka); }
        }

        [AXBindable("OD")]
        public ObjednavkaDosla VnitroObjednavka
        {
            get { return GetMemberValue<ObjednavkaDosla>("VnitroObjednavka", ref this._VnitroObjednavka); }
            set { SetMemberValue<ObjednavkaDosla>("VnitroObjednavka", value, ref this._VnitroObjednavka); }
        }

        [AXBindable("Fakturace záruky")]
        public FakturaVystavena FakturaZarucniOpravy
        {
            get { return GetMemberValue<FakturaVystavena>("FakturaZarucniOpravy", ref this._FakturaZarucniOpravy); }
            set { SetMemberValue<FakturaVystavena>("FakturaZarucniOpravy", value, ref this._FakturaZarucniOpravy); }
        }

        [AXBindable("Stroj")]
        [Association("Stroj-Servis")]
        public Stroj Stroj
        {
            get { return GetMemberValue<Stroj>("Stroj", ref this._Stroj); }
            set { SetMemberValue<Stroj>("Stroj", value, ref this._Stroj); }
        }

        [AXBindable("Popis stavu stroje")]
        public string PopisStavuStroje
        {
            get { return GetMemberValue<string>("PopisStavuStroje", ref this._PopisStavuStroje); }
            set { SetMemberValue<string>("PopisStavuStroje", value, ref this._PopisStavuStroje); }
        }

        /// <summary>
        /// Marked non-persistent, so the value lives only on this object instance and is not saved
        /// with the order.
        /// </summary>
        [AXBindable("Poznámka záhlaví")]
        [NonPersistent()]
        public PoznamkaVDokladu PoznamkaZahlavi
        {
            get { return GetMemberValue<PoznamkaVDokladu>("PoznamkaZahlavi", ref this._PoznamkaZahlavi); }
            set { SetMemberValue<PoznamkaVDokladu>("PoznamkaZahlavi", value, ref this._PoznamkaZahlavi); }
        }

        [AXBindable("Datum vyzvání k odběru")]
        public DateTime DatumVyzvaniKOdberu
        {
            get { return GetMemberValue<DateTime>("DatumVyzvaniKOdberu", ref this._DatumVyzvaniKOdberu); }
            set { SetMemberValue<DateTime>("DatumVyzvaniKOdberu", value, ref this._DatumVyzvaniKOdberu); }
        }

        [AXBindable("Poznámka zápatí")]
        [NonPersistent()]
        public PoznamkaVDokladu PoznamkaZapati
        {
            get { return GetMemberValue<PoznamkaVDokladu>("PoznamkaZapati", ref this._PoznamkaZapati); }
            set { SetMemberValue<PoznamkaVDokladu>("PoznamkaZapati", value, ref this._PoznamkaZapati); }
        }

        [AXBindable("Počet cyklů stroje")]
        [NeKopirovat()]
        public int? PocetCykluStroje
        {
            get { return GetMemberValue<int?>("PocetCykluStroje", ref this._PocetCykluStroje); }
            set { SetMemberValue<int?>("PocetCykluStroje", value, ref this._PocetCykluStroje); }
        }
        /// <summary>
        /// Has no storage of its own. Reads and writes go to StavTachometru, and the alias lets
        /// queries use this name as well.
        /// </summary>
        [AXBindable("Tachometr stroje")]
        [PersistentAlias("StavTachometru")]
        public int? TachometrStroje
        {
            get { return StavTachometru; }
            set { StavTachometru = value; }
        }

        [AXBindable("Stav tachometru")]
        public int? StavTachometru
        {
            get { return GetMemberValue<int?>("StavTachometru", ref this._StavTachometru); }
            set { SetMemberValue<int?>("StavTachometru", value, ref this._StavTachometru); }
        }

        [AXBindable("Doba provozu")]
        public TimeSpan? DobaProvozu
        {
            get { return GetMemberValue<TimeSpan?>("DobaProvozu", ref this._DobaProvozu); }
            set { SetMemberValue<TimeSpan?>("DobaProvozu", value, ref this._DobaProvozu); }
        }

        /// <summary>
        /// Another name for RegZnackaStroje. Both read and write the same stored value.
        /// </summary>
        [AXBindable("SPZ")]
        [PersistentAlias("RegZnackaStroje")]
        public string SPZ
        {
            get { return RegZnackaStroje; }
            set { RegZnackaStroje = value; }
        }

        [AXBindable("SPZ")]
        public string RegZnackaStroje
        {
            get { return GetMemberValue<string>("RegZnackaStroje", ref this._RegZnackaStroje); }
            set { SetMemberValue<string>("RegZnackaStroje", value, ref this._RegZnackaStroje); }
        }

        [AXBindable("Název stroje")]
        public string NazevStroje
        {
            get { return GetMemberValue<string>("NazevStroje", ref this._NazevStroje); }
            set { SetMemberValue<string>("NazevStroje", value, ref this._NazevStroje); }
        }

        [AXBindable("Produkt")]
        public Produkt Produkt
        {
            get { return GetMemberValue<Produkt>("Produkt", ref this._Produkt); }
            set { SetMemberValue<Produkt>("Produkt", value, ref this._Produkt); }
        }

        [AXBindable("Série")]
        public Serie Serie { get { return GetMemberValue<Serie>("Serie", ref this._Serie); } set { SetMemberValue<Serie>("Serie", value, ref this._Serie); } }

        [AXBindable("Sklad servis")]
        public Sklad SkladServis { get { return GetMemberValue<Sklad>("SkladServis", ref this._SkladServis); } set { SetMemberValue<Sklad>("SkladServis", value, ref this._SkladServis); } }

        [AXBindable("Sklad pobočka")]
        public Sklad SkladPobocka { get { return GetMemberValue<Sklad>("SkladPobocka", ref this._SkladPobocka); } set { SetMemberValue<Sklad>("SkladPobocka", value, ref this._SkladPobocka); } }

        [AXBindable("Odeslani ext. servis")]
        public DateTime? DatumOdeslaniExtServis
        {
            get { return GetMemberValue<DateTime?>("DatumOdeslaniExtServis", ref this._DatumOdeslaniExtServis); }
            set { SetMemberValue<DateTime?>("DatumOdeslaniExtServis", value, ref this._DatumOdeslaniExtServis); }
        }

        [AXBindable("Navrácení ext. servis")]
        public DateTime? DatumNavraceniExtServis
        {
            get { return GetMemberValue<DateTime?>("DatumNavraceniExtServis", ref this._DatumNavraceniExtServis); }
            set { SetMemberValue<DateTime?>("DatumNavraceniExtServis", value, ref this._DatumNavraceniExtServis); }
        }

        [AXBindable("Externi servis")]
        public Subjekt ExterniServis
        {
            get { return GetMemberValue<Subjekt>("ExterniServis", ref this._ExterniServis); }
            set { SetMemberValue<Subjekt>("ExterniServis", value, ref this._ExterniServis); }
        }

        [AXBindable("Uzavřeno")]
        public bool Uzavreno
        {
            get { return GetMemberValue<bool>("Uzavreno", ref this._Uzavreno); }
            set { SetMemberValue<bool>("Uzavreno", value, ref this._Uzavreno); }
        }

        [AXBindable("Záruční oprava?")]
        public bool ZarucniOprava
        {
            get { return GetMemberValue<bool>("ZarucniOprava", ref this._ZarucniOprava); }
            set { SetMemberValue<bool>("ZarucniOprava", value, ref this._ZarucniOprava); }
        }

        [AXBindable("Výrobní číslo")]
        public string VyrobniCislo
        {
            get { return GetMemberValue<string>("VyrobniCislo", ref this._VyrobniCislo); }
            set { SetMemberValue<string>("VyrobniCislo", value, ref this._VyrobniCislo); }
        }

        [AXBindable("Záruční list?")]
        public bool ZarucniList
        {
            get { return GetMemberValue<bool>("ZarucniList", ref this._ZarucniList); }
            set { SetMemberValue<bool>("ZarucniList", value, ref this._ZarucniList); }
        }

        [AXBindable("Interní oprava")]
        public bool InterniOprava { get { return GetMemberValue<bool>("InterniOprava", ref this._InterniOprava); } set { SetMemberValue<bool>("InterniOprava", value, ref this._InterniOprava); } }

        [AXBindable("Zpusob vyúctování")]
        public ZpusobVyuctovaniServisniZakazkyEnum ZpusobVyuctovani
        {
            get { return GetMemberValue<ZpusobVyuctovaniServisniZakazkyEnum>("ZpusobVyuctovani", ref this._ZpusobVyuctovani); }
            set { SetMemberValue<ZpusobVyuctovaniServisniZakazkyEnum>("ZpusobVyuctovani", value, ref this._ZpusobVyuctovani); }
        }

        [AXBindable("Systémový stav")]
        public SystemovyStavServisniZakazkyEnum SystemovyStav
        {
            // A nonzero stored value wins. Otherwise the state comes from the order's Stav, and
            // the enum default is used when Stav is null.
            get
            {
                if (this._SystemovyStav != 0)
                {
                    return this._SystemovyStav;
                }
                else
                {
                    return this.Stav?.SystemovyStavServisu ?? default(SystemovyStavServisniZakazkyEnum);
                }
            }
            set
            {
                // The order's Stav is looked up again only when the new value differs from the current
                // Stav's system state. The first StavZakazky with a matching SystemovyStavServisu
                // is taken, or null if there is none.
                if (value != this.Stav?.SystemovyStavServisu)
                {
                    this.Stav = Session.Query<StavZakazky>().FirstOrDefault(x => (int?)x.SystemovyStavServisu == (int?)value);
                }
                // The value is stored even when it equals Stav's state. Storing the default (0)
                // makes the getter fall back to Stav again.
                SetMemberValue<SystemovyStavServisniZakazkyEnum>("SystemovyStav", value, ref this._SystemovyStav);
            }
        }

        /// <summary>
        /// True when another service order with the same Odberatel exists, and both that order and
        /// this one have SystemovyStav below 5. The Oid condition keeps this order out of the
        /// match.
        /// </summary>
        [AXBindable("Více zakázek", ShortDisplayName = "Více")]
        [PersistentAlias("[<ServisniZakazka>][Oid != ^.Oid and  ^.SystemovyStav<5 and Odberatel=^.Odberatel.Oid and SystemovyStav<5].Exists()")]
        public bool ViceZakazekOdberatele
        {
            get { return AXEvaluateAlias<bool>("ViceZakazekOdberatele", true); }
        }

        /// <summary>
        /// A filtered view over SkutecnostProdukty that shows only Výdej movements. Items added
        /// through it get Strana set to Výdej.
        /// </summary>
        [AXBindable("Materiál a práce")]
        public XPCollection<PohybProduktu> SpotrebaProduktu
        {
            get
            {
                return base.GetFilteredCollection<PohybProduktu>(path: "Vyrobky", collection: SkutecnostProdukty, filter: x => x.Strana == DruhPrijemVydejEnum.Výdej, custominit: x => x.Strana = DruhPrijemVydejEnum.Výdej);
            }
        }


        /// <summary>
        /// Keyword objects are the base ones plus SPZ. The detailed form also adds machine texts,
        /// Stroj and the product of each Vydejka movement, so nulls and repeated products can
        /// appear in the list.
        /// </summary>
        public override List<object> DejObjektyKlicovychSlov(bool detailni = true)
        {
            List<Object> objekty = base.DejObjektyKlicovychSlov(detailni);
            objekty.Add(this.SPZ);
            if (detailni)
            {
                objekty.Add(this.PopisStavuStroje);
                objekty.Add(this.VyrobniCislo);
                objekty.Add(this.Poznamka);
                objekty.Add(this.Stroj);
                if (this.Vydejka != null)
                {
                    objekty.AddRange(this.Vydejka.PohybyProduktu.Select(x => x.Produkt).ToArray());
                }
            }
            return objekty;
        }

        /// <summary>
        /// The checks run in sequence and each later match overwrites the earlier state. From
        /// lowest to highest priority the states are Přijato, Probíhá, Externí_opravna, Dokončeno,
        /// Předáno, Stornováno and Uzavřeno. Stornováno returns early, so Uzavřeno cannot replace
        /// it. Each assignment goes through the setter and may query Stav again.
        /// </summary>
        public void NastavSystemovyStav()
        {
            var neued = false;
            var uzavreno = false;
            this.SystemovyStav = SystemovyStavServisniZakazkyEnum.Přijato;
            if (this.ZodpovednaOsoba != null)
            {
                this.SystemovyStav = SystemovyStavServisniZakazkyEnum.Probíhá;
            }

            // The order counts as at the external workshop while a send date is set and no return
            // date is set yet.
            if (this.DatumOdeslaniExtServis.HasValue && !this.DatumNavraceniExtServis.HasValue)
            {
                this.SystemovyStav = SystemovyStavServisniZakazkyEnum.Externí_opravna;
            }

            // neued means no movement or work record is active, that is, none has both flags
            // false. uzavreno means at least one record has AnoNe1 without AnoNe2. Both stay false
            // when there is no Vydejka.
            if (this.Vydejka != null)
            {
                neued = !this.Vydejka.PohybyProduktu.Any(x => !x.AnoNe1 && !x.AnoNe2) && !this.SkutecnostPrace.Any(x => !x.AnoNe1 && !x.AnoNe2);
                uzavreno = this.Vydejka.PohybyProduktu.Any(x => x.AnoNe1 && !x.AnoNe2) || this.SkutecnostPrace.Any(x => x.AnoNe1 && !x.AnoNe2);
            }
            if (this.DatumUkonceni != null)
            {
                this.SystemovyStav = SystemovyStavServisniZakazkyEnum.Dokončeno;
            }
            if (this.DatumPredani != null)
            {
                this.SystemovyStav = SystemovyStavServisniZakazkyEnum.Předáno;
            }

            // A missing Vydejka or one without movements counts as empty. A finished order with no
            // movements and no work records is cancelled.
            if (this.Vydejka?.PohybyProduktu?.Any() != true && !this.SkutecnostPrace.Any())
            {
                if (this.DatumUkonceni != null)
                {
                    this.SystemovyStav = SystemovyStavServisniZakazkyEnum.Stornováno;
                    return;
                }
            }

            // Closing needs the Uzavreno flag, or a finished order with no active records. It is
            // then blocked by any AnoNe1 record unless a warranty invoice exists. Example:
            // Uzavreno true, one AnoNe1 movement and no FakturaZarucniOpravy leave the earlier
            // state, such as Předáno.
            if (this.Uzavreno || (neued && this.DatumUkonceni != null))
            {
                if (!uzavreno || this.FakturaZarucniOpravy != null)
                {
                    this.SystemovyStav = SystemovyStavServisniZakazkyEnum.Uzavřeno;
                }
            }
        }

        public void VytvorPrijemkuZPrevodu()
        {

        }

        /// <summary>
        /// Fills the order from the receipt with Oid OidPrijemky and does nothing when no such
        /// receipt exists. Product, series and service warehouse come only from its first movement.
        /// </summary>
        public void DoplnPrijemkuZPrevodu(int OidPrijemky)
        {

            var PrijemkaZpp = Session.Query<Prijemka>().Where(x => x.Oid == OidPrijemky).FirstOrDefault();

            if (PrijemkaZpp != null)
            {
                var pohyby = PrijemkaZpp.PohybyProduktu.FirstOrDefault();
                if (pohyby != null)
                {
                    Produkt = pohyby.Produkt;
                    Serie = pohyby.Serie;
                    InterniOprava = true;
                    PopisStavuStroje = PrijemkaZpp.Popis;
                    SkladServis = pohyby.Sklad;

                    var vazby = pohyby.VazbaNaVydajovyDoklad;
                    // The branch warehouse is set only when that movement is linked to an issue
                    // document. Otherwise SkladPobocka keeps its value.
                    if (vazby?.Vydej != null)
                    {
                        SkladPobocka = vazby.Vydej.Sklad;
                    }


                }

                // The receipt is linked to this order even when it has no movements.
                PrijemkaZpp.Zakazka = this;
            }
        }

        /// <summary>
        /// Recomputes the stored totals. Each sum is rounded to whole units on its own before it is
        /// added. Example: active movement 1000.4 and AnoNe1 movement 200.3 give
        /// VynosServisMaterial 1201 (from 1200.7) and a customer part of 1000.
        /// </summary>
        public void PrepoctiServisniZakazku()
        {
            this.CastkaServisOdberatel = 0;
            if (this.Vydejka != null)
            {
                this.VynosServisMaterial = AXMath.Round(this.Vydejka.PohybyProduktu.Sum(x => x.CastkaVynos), 0);
                this.CastkaServisOdberatel += AXMath.Round(this.Vydejka.PohybyProduktu.Where(x => !x.AnoNe1 && !x.AnoNe2).Sum(x => x.CastkaVynos), 0);
            }

            if (this.VnitroObjednavka != null)
            {
                this.VynosServisPozadavky = AXMath.Round(this.VnitroObjednavka.PozadavkyNaProdukt.Where(x => !x.Vybaveno).Sum(x => x.CastkaVynos), 0);
            }
            // Travel is included in both the work total and the customer part. A missing Vydejka
            // leaves only this work part in CastkaServisOdberatel.
            this.VynosServisPrace = AXMath.Round(this.SkutecnostPrace.Sum(x => x.CastkaVynos + x.CestovneCastkaKc), 0);
            this.CastkaServisOdberatel += AXMath.Round(this.SkutecnostPrace.Where(x => !x.AnoNe1 && !x.AnoNe2).Sum(x => x.CastkaVynos + x.CestovneCastkaKc), 0);
        }

        /// <summary>
        /// Adds the rounded revenue of all Vydejka movements, or 0 without a Vydejka, to the base
        /// CastkaVynosSkutecnostPrace, which is not rounded here.
        /// </summary>
        private decimal dejcastkucelkem()
        {
            decimal celkem = 0;
            if (this.Vydejka != null)
            {
                celkem = AXMath.Round(this.Vydejka.PohybyProduktu.Sum(x => x.CastkaVynos), 0);
            }
            return celkem + this.CastkaVynosSkutecnostPrace;
        }

    }
}
