/*
 * Extends the delivery note (DodaciList) with payment, shipping, accounting and VAT members built
 * over its product movements (PohybyProduktu) and its payments (Platby). Many properties are
 * computed rather than stored: some run LINQ over the loaded collections, and others evaluate XPO
 * persistent-alias criteria through AXEvaluateAlias. NastavUcetniDoklad sets the accounting flags
 * from the document type, a global inventory setting and the movements' stock links.
 * DejCastkuDobirky and DejVSDobirky produce the cash-on-delivery amount and variable symbol,
 * ZkontrolujObaly checks packaging quantities against the goods, and DejSumarDPH builds a VAT
 * summary per VAT group, with an override for non-sale notes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    public partial class DodaciList
    {
        [Torravio.Framework.AXBindable("Cisla objednávek")]
        [NonPersistent]
        public string CislaObjednavek
        {
            get
            {
                // Returns null when there are no movements at all, so callers see null rather than
                // an empty string.
                if (PohybyProduktu.Any())
                {
                    // DefaultIfEmpty stops Aggregate from throwing when no movement has an order
                    // document; the only element is then null, so the result is null. Distinct
                    // keeps the order of first appearance: order numbers 101, 102, 101 give "101,
                    // 102".
                    return PohybyProduktu.Where(x => x.Pozadavek?.Doklad != null).Select(x => x.Pozadavek.Doklad.Cislo.ToString()).DefaultIfEmpty().Distinct().Aggregate((x, y) => x + ", " + y);
                }
                else
                {
                    return null;
                }
            }
        }


        [Torravio.Framework.AXBindable("Doplatit")]
        [NonPersistent]
        [Torravio.Framework.AXCalculatedAttribute("Castka", "ZaplacenoCastka")]
        public decimal DoplatitCastka
        {
            // Subtracts the deducted advance and everything already paid from the total, with no
            // floor: Castka 1000, CastkaOdpocetZalohy 200 and payments of 300 give 500;
            // overpayment gives a negative value.
            get { return Castka - CastkaOdpocetZalohy - ZaplacenoCastka; }
        }


        /// <summary>
        /// The alias sums the national-currency amounts of payments whose kind has Platidlo 0; the
        /// database can evaluate it, and the result is zero when no such payment exists.
        /// </summary>
        [Torravio.Framework.AXBindable("Částka hotově")]
        [PersistentAliasAttribute(@"Platby[Druh.Platidlo = 0].Sum(CastkaNarMena)")]
        public decimal CastkaHotoveNarMena
        {
            get { return AXEvaluateAlias<decimal>("CastkaHotoveNarMena", true, false); }
        }


        /// <summary>
        /// Same sum as CastkaHotoveNarMena, but for payments whose kind has Platidlo 1.
        /// </summary>
        [Torravio.Framework.AXBindable("Částka kartou")]
        [PersistentAliasAttribute(@"Platby[Druh.Platidlo = 1].Sum(CastkaNarMena)")]
        public decimal CastkaKartouNarMena
        {
            get { return AXEvaluateAlias<decimal>("CastkaKartouNarMena", true, false); }
        }


        /// <summary>
        /// Max over a string column returns the greatest note by comparison, so when several card
        /// payments carry notes only one is shown.
        /// </summary>
        [Torravio.Framework.AXBindable("Poznámka k platbě kartou")]
        [PersistentAliasAttribute(@"Platby[Druh.Platidlo = 1].Max(Poznamka)")]
        public string PoznamkaKPlatbeKartou
        {
            get { return AXEvaluateAlias<string>("PoznamkaKPlatbeKartou", true, false); }
        }


        /// <summary>
        /// Same as PoznamkaKPlatbeKartou, but for payments whose kind has Platidlo 2.
        /// </summary>
        [Torravio.Framework.AXBindable("Poznámka k platbě poukázkou")]
        [PersistentAliasAttribute(@"Platby[Druh.Platidlo = 2].Max(Poznamka)")]
        public string PoznamkaKPlatbePoukazkou
        {
            get { return AXEvaluateAlias<string>("PoznamkaKPlatbePoukazkou", true, false); }
        }


        [Torravio.Framework.AXBindable("Placeno zákazník")]
        public decimal PlacenoZakaznik
        {
            get { return GetMemberValue<decimal>(nameof(PlacenoZakaznik)); }
            set { SetMemberValue<decimal>(value, nameof(PlacenoZakaznik)); }
        }


        [Association("DL-PLatbyProdejky")]
        [Torravio.Framework.AXBindable("Platby")]
        [NonPersistent]
        [PevnaVazba]
        [NeKopirovat]
        public XPCollection<PlatbaProdejky> Platby
        {
            // Collection side of the "DL-PLatbyProdejky" association; ZaplacenoCastka,
            // PolozkaSalda and the Platby-based aliases all read it.
            get { return GetCollection<PlatbaProdejky>(nameof(Platby)); }
        }

        [Torravio.Framework.AXBindable("SkupinaFaktury")]
        [NeKopirovat]
        public SkupinaFakturyVystavene SkupinaFaktury
        { get { return GetMemberValue<SkupinaFakturyVystavene>(nameof(SkupinaFaktury), ref _SkupinaFaktury); } set { SetMemberValue<SkupinaFakturyVystavene>(nameof(SkupinaFaktury), value, ref _SkupinaFaktury); } }


        /// <summary>
        /// Resolved through the invoice group, so it is null while SkupinaFaktury is not set;
        /// DejVSDobirky relies on that null.
        /// </summary>
        [Torravio.Framework.AXBindable("Faktura")]
        [PersistentAlias("SkupinaFaktury.Faktura")]
        public FakturaVystavena Faktura
        {
            get { return AXEvaluateAlias<FakturaVystavena>(nameof(Faktura), true, false); }
        }

        [Torravio.Framework.AXBindable("Typ")]
        public TypDodacihoListuEnum Typ
        { get { return GetMemberValue<TypDodacihoListuEnum>(nameof(Typ), ref _Typ); } set { SetMemberValue<TypDodacihoListuEnum>(nameof(Typ), value, ref _Typ); } }


        [Torravio.Framework.AXBindable("Nezaokrouhlovat")]
        [Nullable(false)]
        [ColumnDefaultValue(false)]
        public bool Nezaokrouhlovat
        { get { return GetMemberValue<bool>(nameof(Nezaokrouhlovat), ref _Nezaokrouhlovat); } set { SetMemberValue<bool>(nameof(Nezaokrouhlovat), value, ref _Nezaokrouhlovat); } }


        [Torravio.Framework.AXBindable("ZaplacenoCastka", "n2")]
        [NonPersistent]
        public decimal ZaplacenoCastka
        {
            // Sums every payment regardless of payment kind or currency field; an empty collection
            // gives zero.
            get { return Platby.Sum(x => x.CastkaNarMena); }
        }


        [Torravio.Framework.AXBindable("PoložkaSalda")]
        [NonPersistent]
        public PolozkaSaldokonta PolozkaSalda
        {
            get
            {
                PolozkaSaldokonta polozka = null;
                // Only sales receipts (Prodejka) have a ledger item here; every other type returns
                // null.
                if (Typ == TypDodacihoListuEnum.Prodejka)
                {
                    // Takes the first payment that is cash in the national currency. Each step is
                    // null-conditional, so a missing kind, currency, ledger movement or ledger
                    // item yields null instead of throwing.
                    polozka = Platby.Where(x => x.Druh?.Platidlo == SystemoveDruhyPlatbyEnum.Hotovost && x.Druh?.Mena?.Oid == Mena.OidNarodniMeny).FirstOrDefault()?.PohybSalda?.PolozkaSalda;
                }
                return polozka;
            }
        }

        [Torravio.Framework.AXBindable("Počet balíků")]
        [NeKopirovat]
        public int PocetBaliku
        { get { return GetMemberValue<int>(nameof(PocetBaliku), ref _PocetBaliku); } set { SetMemberValue<int>(nameof(PocetBaliku), value, ref _PocetBaliku); } }


        [Torravio.Framework.AXBindable("Váha balíku")]
        public double VahaBaliku
        { get { return GetMemberValue<double>(nameof(VahaBaliku), ref _VahaBaliku); } set { SetMemberValue<double>(nameof(VahaBaliku), value, ref _VahaBaliku); } }


        [Torravio.Framework.AXBindable("Vyexportováno přepr. spol.")]
        public bool VyexportovanoPreprSpol
        { get { return GetMemberValue<bool>(nameof(VyexportovanoPreprSpol), ref _VyexportovanoPrepravniSpolecnosti); } set { SetMemberValue<bool>(nameof(VyexportovanoPreprSpol), value, ref _VyexportovanoPrepravniSpolecnosti); } }

        [Torravio.Framework.AXBindable("Číslo přepravy")]
        [NeKopirovat]
        public string CisloPrepravy
        { get { return GetMemberValue<string>(nameof(CisloPrepravy), ref _CisloPrepravy); } set { SetMemberValue<string>(nameof(CisloPrepravy), value, ref _CisloPrepravy); } }

        [Torravio.Framework.AXBindable("Stav přepravy balikobot")]
        public string StavPrepravy
        { get { return GetMemberValue<string>(nameof(StavPrepravy), ref _StavPrepravyBalikobot); } set { SetMemberValue<string>(nameof(StavPrepravy), value, ref _StavPrepravyBalikobot); } }

        [Torravio.Framework.AXBindable("Stav přepravy Torravio")]
        public StavPrepravy StavPrepravyTorravio
        { get { return GetMemberValue<StavPrepravy>(nameof(StavPrepravyTorravio), ref _StavPrepravyTorravio); } set { SetMemberValue<StavPrepravy>(nameof(StavPrepravyTorravio), value, ref _StavPrepravyTorravio); } }

        [Torravio.Framework.AXBindable("Poznámka přepravci")]
        public string PoznamkaPrepravci
        { get { return GetMemberValue<string>(nameof(PoznamkaPrepravci), ref _PoznamkaPrepravci); } set { SetMemberValue<string>(nameof(PoznamkaPrepravci), value, ref _PoznamkaPrepravci); } }


        [Torravio.Framework.AXBindable("SMS avízo přepravce")]
        public bool SMSAvizoPrepravce
        { get { return GetMemberValue<bool>(nameof(SMSAvizoPrepravce), ref _SMSAvizoPrepravce); } set { SetMemberValue<bool>(nameof(SMSAvizoPrepravce), value, ref _SMSAvizoPrepravce); } }


        [Torravio.Framework.AXBindable("Email avízo přepravce")]
        public bool EmailAvizoPrepravce
        { get { return GetMemberValue<bool>(nameof(EmailAvizoPrepravce), ref _EmailAvizoPrepravce); } set { SetMemberValue<bool>(nameof(EmailAvizoPrepravce), value, ref _EmailAvizoPrepravce); } }


        [Torravio.Framework.AXBindable("Telefonické avízo přepravce")]
        public bool TelefonAvizoPrepravce
        { get { return GetMemberValue<bool>(nameof(TelefonAvizoPrepravce), ref _TelefonAvizoPrepravce); } set { SetMemberValue<bool>(nameof(TelefonAvizoPrepravce), value, ref _TelefonAvizoPrepravce); } }


        [Torravio.Framework.AXBindable("Rozvoz")]
        [Association("Rozvoz-DL")]
        public Rozvoz Rozvoz
        { get { return GetMemberValue<Rozvoz>(nameof(Rozvoz), ref _Rozvoz); } set { SetMemberValue<Rozvoz>(nameof(Rozvoz), value, ref _Rozvoz); } }


        [Torravio.Framework.AXBindable("Rozvoz pořadí")]
        public int? RozvozPoradi
        { get { return GetMemberValue<int?>(nameof(RozvozPoradi), ref _RozvozPoradi); } set { SetMemberValue<int?>(nameof(RozvozPoradi), value, ref _RozvozPoradi); } }


        [Torravio.Framework.AXBindable("Rozvoz pořadí")]
        public DateTime? RozvozPredpokladanyCasVykladky
        { get { return GetMemberValue<DateTime?>(nameof(RozvozPredpokladanyCasVykladky), ref _RozvozPredpokladanyCasVykladky); } set { SetMemberValue<DateTime?>(nameof(RozvozPredpokladanyCasVykladky), value, ref _RozvozPredpokladanyCasVykladky); } }


        [Torravio.Framework.AXBindable("Vratka k DL")]
        [NeKopirovat]
        public DodaciList PuvodniDL
        { get { return GetMemberValue<DodaciList>(nameof(PuvodniDL), ref _PuvodniDL); } set { SetMemberValue<DodaciList>(nameof(PuvodniDL), value, ref _PuvodniDL); } }


        /// <summary>
        /// The alias searches all delivery notes whose PuvodniDL points back to this one and
        /// returns the greatest display string, so only one return note appears when there are
        /// several.
        /// </summary>
        [Torravio.Framework.AXBindable("DL vratky")]
        [PersistentAliasAttribute("[<DodaciList>][PuvodniDL.Oid=^.Oid].Max(ThisString)")]
        public string DLVratky
        {
            get { return AXEvaluateAlias<string>(nameof(DLVratky), true, false); }
        }


        [Torravio.Framework.AXBindable("Cizí zakázka")]
        public CiziZakazka CiziZakazka
        { get { return GetMemberValue<CiziZakazka>(nameof(CiziZakazka), ref _CiziZakazka); } set { SetMemberValue<CiziZakazka>(nameof(CiziZakazka), value, ref _CiziZakazka); } }


        [Torravio.Framework.AXBindable("Typ dodávky")]
        public TypDodavkyEnum? TypDodavky
        { get { return GetMemberValue<TypDodavkyEnum?>(nameof(TypDodavky), ref _TypDodavky); } set { SetMemberValue<TypDodavkyEnum?>(nameof(TypDodavky), value, ref _TypDodavky); } }


        [Torravio.Framework.AXBindable("Linka")]
        public RozvozovaLinka Linka
        { get { return GetMemberValue<RozvozovaLinka>(nameof(Linka), ref _Linka); } set { SetMemberValue<RozvozovaLinka>(nameof(Linka), value, ref _Linka); } }


        /// <summary>
        /// Always starts from JeUcetniDoklad = false, so every call recomputes the flag from
        /// scratch.
        /// </summary>
        public override void NastavUcetniDoklad()
        {
            JeUcetniDoklad = false;
            // Only sales receipts, or any note when the global setting uses inventory accounting
            // variant A, can become accounting documents; a note with no movements never does.
            if (Typ == TypDodacihoListuEnum.Prodejka || SupervisorKlasikCore.Nastaveni.VariantaUctovaniZasob == VariantaUctovaniZasobEnum.A_třída_1_Zásoby)
            {
                if (PohybyProduktu.Any())
                {
                    JeUcetniDoklad = true;
                    if (Typ != TypDodacihoListuEnum.Prodejka)
                    {
                        JeUcetniDoklad = false;
                        // The set of accounting order links is built once before the loop, so each
                        // movement is only checked against it.
                        HashSet<(int orderHeaderOid, int orderItemOid)> ucetniVazbyDPMS = DejUcetniVazbyDPMS();
                        // Movements whose store or store group is missing count as accounting,
                        // because the null-coalescing defaults JeNeucetni to false; a movement
                        // needs a product and a DP value.
                        foreach (PohybProduktu pp in PohybyProduktu.Where(x => x.Produkt != null && (x.Sklad?.Skupina?.JeNeucetni ?? false) == false && x.DP != null))
                        {
                            if (MaUcetniVazbuDPMS(ucetniVazbyDPMS, pp))
                            {
                                // One matching movement is enough to mark the whole note as an
                                // accounting document, so the loop stops there.
                                JeUcetniDoklad = true;
                                break;
                            }
                        }
                    }
                }
            }
            // For non-accounting notes, DUUP and JeZuctovan keep whatever values they already had.
            if (JeUcetniDoklad)
            {
                DUUP = Datum;
                // JeZuctovan simply reflects whether accounting entries already exist for the
                // note.
                if (UcetniZapisy.Count == 0)
                {
                    JeZuctovan = false;
                }
                else
                {
                    JeZuctovan = true;
                }
            }
        }

        [Torravio.Framework.AXBindable("Sazba daně lih")]
        [NonPersistent]
        public decimal SazbaDaneLih
        {
            get { return SupervisorKlasikCore.Nastaveni.SazbaSpotrebniDaneLih; }
        }

        [Torravio.Framework.AXBindable("FV až po doručení?")]
        public bool FakturaceAzPoDoruceni
        { get { return GetMemberValue<bool>(nameof(FakturaceAzPoDoruceni), ref _FakturaceAzPoDoruceni); } set { SetMemberValue<bool>(nameof(FakturaceAzPoDoruceni), value, ref _FakturaceAzPoDoruceni); } }


        /// <summary>
        /// Starts from the note total and subtracts what advance invoices for the linked received
        /// orders already cover. The result is never negative and is rounded by the currency's cash
        /// rounding.
        /// </summary>
        public decimal DejCastkuDobirky()
        {
            decimal castka = Castka;

            List<int> kliceObj = new List<int>();
           
            // Gathers the distinct Oids of received orders (ObjednavkaDosla) behind the movements;
            // the Contains check keeps an order from being collected twice, so its advances are
            // not subtracted twice.
            foreach (var item in PohybyProduktu.OrderBy(x=>x.CisloRadku))
            {
                if (item?.Pozadavek?.Doklad is ObjednavkaDosla objDosla)
                {
                    int objectKey = item.Pozadavek.Doklad.Oid;
                    if (!kliceObj.Contains(objectKey))
                    {
                        kliceObj.Add(objectKey);
                    }
                }
            }

            if(kliceObj.Any())
            {
                // The query is materialised into a list before the loop. Each deduction is
                // computed on its own and only the final total is floored, so sorting by Castka
                // does not change the result.
                foreach (ZalohaVystavena z in Session.Query<ZalohaVystavena>().Where(x => kliceObj.Contains(x.Objednavka.Oid)).OrderBy(x => x.Castka).AsEnumerable().ToList())
                {
                    if(z!=null)
                    {
                    PolozkaSaldokonta pol = z.PolozkaSalda;
                    // Advances with no ledger item or a negative prescribed amount are skipped
                    // entirely.
                    if (pol != null && pol.CastkaPredpis >= 0)
                    {

                        decimal odecist = decimal.Zero;
                        {
                            // The deduction is the amount paid on the advance; for cash/card
                            // settlement it is the larger of prescribed and paid. The amount
                            // already delivered is then removed. Example: prescribed 400, paid
                            // 300, delivered 100 gives 200, or 300 for cash/card. With Castka 1000
                            // the result is 800 or 700.
                            odecist = pol.CastkaUhrazeno;
                                    if (pol.ZpusobUhrady != null && pol.ZpusobUhrady.JeUhradaHotoveKartou)
                                    {
                                        odecist = Math.Max(pol.CastkaPredpis, pol.CastkaUhrazeno);
                                    }
                        decimal jizVydano = pol.CastkaDodano;
                        odecist -= jizVydano;
                    }
                    // A deduction that turns negative is clamped to zero so it cannot raise the
                    // collected amount.
                    if (odecist < 0)
                        odecist = 0;
                    castka -= odecist;
                    }
                    }
                }

            }
            // Advances larger than the note total would give a negative amount, so it is floored
            // at zero before rounding.
            if (castka < 0)
                castka = 0;

            castka = BLFaktury.ZaokrouhliCastkuHotove(castka, Mena?.Kod);
            return castka;
        }

        /// <summary>
        /// Uses the invoice's variable symbol when an invoice exists, even if that symbol is null;
        /// otherwise it uses the note's own number as text.
        /// </summary>
        public string DejVSDobirky()
        {
            string vs = "";
            FakturaVystavena faktura = Faktura;
            if (faktura != null)
            {
                vs = faktura.VariabilniSymbol;
            }
            else
            {
                vs = this.Cislo.ToString();
            }
            return vs;
        }


        /// <summary>
        /// Returns an empty string when every packaging quantity matches; otherwise it returns one
        /// line per mismatched packaging product.
        /// </summary>
        public string ZkontrolujObaly()
        {
            string obsah = "";

            List<CursorObalyDL> obaly = new List<CursorObalyDL>();


            foreach (PohybProduktu polozka in PohybyProduktu.ToList())
            {

                if (polozka.Produkt != null)
                {
                    // Builds one accumulator per packaging product across all goods. The
                    // per-package quantity comes from the first definition that introduced that
                    // packaging, and later definitions of the same packaging only add quantities.
                    foreach (var obj in polozka.Produkt.Obaly)
                    {
                        CursorObalyDL ordPGp = obaly.FirstOrDefault(x => x.Obal == obj.Obal);
                        if (ordPGp == null)
                        {
                            ordPGp = new CursorObalyDL();
                            ordPGp.Obal = obj.Obal;
                            ordPGp.MnozstviVObalu = obj.Mnozstvi;
                            obaly.Add(ordPGp);
                        }


                        // The full movement quantity is added once for each packaging definition
                        // of its product.
                        ordPGp.Mnozstvi = ordPGp.Mnozstvi + polozka.Mnozstvi;

                    }


                }


            }


            foreach (CursorObalyDL radek in obaly)
            {

                // Required packages are the goods quantity divided by the per-package quantity,
                // rounded up: 25 units at 10 per package gives Ceiling(2.5) = 3.
                double poridaniPG = Math.Ceiling(radek.Mnozstvi / radek.MnozstviVObalu);
                double celkemPG = 0;

                // The packaging actually on the note is the total quantity of movements whose
                // product is that packaging item; it is zero when there are none.
                var polozkyPg = PohybyProduktu.Where(x => x.Produkt == radek.Obal);

                if (polozkyPg.Count() != 0)
                {
                    celkemPG = polozkyPg.Sum(x => x.Mnozstvi);
                }

                // Exact double comparison: the note must carry exactly the rounded-up count, not
                // more or fewer.
                if (celkemPG != poridaniPG)
                {
                    obsah = obsah + $@"Neodpovídá množství u obalu { radek.Obal?.ThisString }{Environment.NewLine}";
                }

            }
            return obsah;
        }


        /// <summary>
        /// Vrací rekapitulaci DPH pro daný doklad
        /// </summary>
        public override List<SumarDPH> DejSumarDPH()
        {
            // The per-group summary is built only for notes that are not sales receipts and only
            // when the global setting enables it; otherwise the base implementation is used.
            if (Typ != TypDodacihoListuEnum.Prodejka && SupervisorKlasikCore.Nastaveni.SumarDPHnaTiskuDL)
            {
            
                List<SumarDPH> sumaDP = new List<SumarDPH>();
                // Movements without a VAT group are left out. Groups follow the order in which
                // each VAT group first appears among the movements.
                var tr = from p in this.PohybyProduktu
                         where p.SkupinaDPH != null
                         group p by new { skupinaDPH = p.SkupinaDPH } into g
                         select new
                         {
                             skupinaDPH = g.Key.skupinaDPH,
                             sazbaProcent = g.Max(x => x.SkupinaDPH?.Sazba ?? 0),
                             pocet = g.Sum(x => x.Mnozstvi),
                             zaklad = g.Sum(x => x.CastkaBezDph),
                             altDPH = g.Sum(x => x.CastkaSDph),
                             dan = g.Sum(x => (x.CastkaSDph - x.CastkaBezDph)),
                             nd = g.Sum(x => (x.CastkaVynos))
                         };


                foreach (var item in tr)
                {

                    SumarDPH sd = new SumarDPH();
                    string nazevSkupiny = "";
                    // Both reduced-rate kinds get the same label "Snížená sazba"; unknown kinds
                    // get an empty label.
                    switch (item.skupinaDPH.DruhSazby)
                    {
                        case DruhSazbyDPHEnum.Základní_sazba:
                            nazevSkupiny = "Základní sazba";
                            break;
                        case DruhSazbyDPHEnum.Snížená_sazba:
                            nazevSkupiny = "Snížená sazba";
                            break;
                        case DruhSazbyDPHEnum.Druhá_snížená_Sazba:
                            nazevSkupiny = "Snížená sazba";
                            break;
                        case DruhSazbyDPHEnum.Osvobozeno:
                            nazevSkupiny = "Osvobozeno";
                            break;
                        case DruhSazbyDPHEnum.Není_předmětem_DPH:
                            nazevSkupiny = "Není předmět DPH";
                            break;
                        default:
                            nazevSkupiny = "";
                            break;
                    }
                    sd.DPHNazev = nazevSkupiny;
                    // The rate is rounded to whole percent for display, so a rate of 21 becomes
                    // "21%".
                    sd.DPHSazba = string.Format("{0}%", Torravio.Framework.AXMath.Round(item.skupinaDPH.Sazba, 0));
                    sd.DPHSkupinaOid = item.skupinaDPH.Oid;
                    sd.SkupinaCislo = 0;
                    sd.SkupinaText = "DPH za doklad";
                    sd.SkupinaMena = Mena?.Kod;
                    sd.RadekText = nazevSkupiny;
                    // With VAT-inclusive prices, the base is the summed net amount and the tax is
                    // gross minus net, both taken from the movements.
                    if (JsouCenySDPH)
                    {
                        sd.Zaklad = item.zaklad;
                        sd.ZakladKc = item.zaklad;
                        sd.Dan = item.altDPH - item.zaklad;
                        sd.DanKc = sd.Dan;
                    }
                    else
                    {
                        // With net prices, the base is the summed CastkaVynos and the tax is
                        // recalculated from the group rate and rounded to 2 places: 1000 at 21
                        // gives 210.00, and 333.33 at 12 gives 39.9996, rounded to 40.00.
                        sd.Zaklad = item.nd;
                        sd.Dan = Torravio.Framework.AXMath.Round(item.nd * Convert.ToDecimal(item.sazbaProcent) / 100, 2);
                        // The Kc fields copy the document-currency values unchanged, with no
                        // exchange-rate conversion.
                        sd.ZakladKc = sd.Zaklad;
                        sd.DanKc = sd.Dan;
                    }



                    sumaDP.Add(sd);

                }

                return sumaDP;
            }
            return base.DejSumarDPH();
        }


    }
}
