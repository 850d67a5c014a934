/*
 * Prevodka is a document whose lines (PohybyProduktu) are split by Strana into the Prijmy and
 * Vydaje views. The cost of each Příjem line is rebuilt from the Výdej lines linked to it, in a
 * way that depends on DruhPrevodky. NastavUcetniDoklad decides whether the document takes part in
 * accounting, and ZuctujDoklad rebuilds its UcetniZapisy. Lines can also be generated:
 * PrepoctiKonfiguraci builds Výdej lines from the configuration on the first Příjem line, and
 * NactiPohybyZObjednavekDoslych fills lines from an ObjednavkaDosla. On copy, lines are left out
 * and, for Balení, the Výdej lines are rebuilt in the target session.
 */
namespace Alvilia.Aplikace
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using Torravio.Framework;
    using DevExpress.Xpo;
    using DevExpress.Xpo.DB;
    using DevExpress.Xpo.Metadata;
    using Torravio.Model;

    [DataInfo("Převodka")]
    [Zkratka("PE")]
    public partial class Prevodka : Doklad
    {
        /// <summary>
        /// Re-entrancy guard for PrepoctiRozborku. It is set only while that method runs, so cost
        /// changes made inside it cannot start a second pass.
        /// </summary>
        private bool _prepoctRozborky;

        private Serie _Serie;

        private Produkt _Produkt;

        private DruhPrevodkyEnum _DruhPrevodky;

        private DruhPohybuMaterialu _DPPrijem;

        private DruhPohybuMaterialu _DPVydej;

        private Sklad _NaSklad;

        private Sklad _ZeSkladu;

        private UlozneMisto _NaLokaci;

        private UlozneMisto _ZLokace;

        private bool _ProduktyBezKusovniku;

        private ObjednavkaDosla _ObjednavkaDosla;

        public Prevodka(Session session) : base(session)
        {
          
        }

        [AXBindable("Na sklad")]
        public Sklad NaSklad
        {
            get { return GetMemberValue(ref _NaSklad); }

            set { SetMemberValue("NaSklad", value, ref _NaSklad); }
        }

        [AXBindable("Ze skladu")]
        public Sklad ZeSkladu
        {
            get { return GetMemberValue(ref _ZeSkladu); }

            set { SetMemberValue("ZeSkladu", value, ref _ZeSkladu); }
        }
        [AXBindable("Z lokace")]
        public UlozneMisto ZLokace
        {
            get { return GetMemberValue(ref _ZLokace); }

            set { SetMemberValue("ZLokace", value, ref _ZLokace); }
        }
        [AXBindable("Na lokaci")]
        public UlozneMisto NaLokaci
        {
            get { return GetMemberValue(ref _NaLokaci); }

            set { SetMemberValue("NaLokaci", value, ref _NaLokaci); }
        }

        [AXBindable("Druh převodky")]
        public DruhPrevodkyEnum DruhPrevodky
        {
            get { return GetMemberValue(ref _DruhPrevodky); }

            set { SetMemberValue("DruhPrevodky", value, ref _DruhPrevodky); }
        }

        [AXBindable("Produkt")]
        public Produkt Produkt
        {
            get { return GetMemberValue(ref _Produkt); }

            set { SetMemberValue("Produkt", value, ref _Produkt); }
        }

        [AXBindable("Produkty bez kusovníku?")]
        public bool ProduktyBezKusovniku
        {
            get { return GetMemberValue(ref _ProduktyBezKusovniku); }

            set { SetMemberValue("ProduktyBezKusovniku", value, ref _ProduktyBezKusovniku); }
        }

        [AXBindable("Série")]
        public Serie Serie
        {
            get { return GetMemberValue(ref _Serie); }

            set { SetMemberValue("Serie", value, ref _Serie); }
        }

        /// <summary>
        /// Not persisted, so it holds a value only in memory. PrepoctiKonfiguraci uses it as the DP
        /// of each Výdej line it creates.
        /// </summary>
        [AXBindable("DP výdej")]
        [NonPersistent]
        public DruhPohybuMaterialu DPVydej
        {
            get { return GetMemberValue(ref _DPVydej); }

            set { SetMemberValue("DPVydej", value, ref _DPVydej); }
        }

        [AXBindable("Objednávka došlá")]
        [NeKopirovat]
        public ObjednavkaDosla ObjednavkaDosla
        {
            get { return GetMemberValue(ref _ObjednavkaDosla); }

            set { SetMemberValue("ObjednavkaDosla", value, ref _ObjednavkaDosla); }
        }

        [AXBindable("DP příjem")]
        [NonPersistent]
        public DruhPohybuMaterialu DPPrijem
        {
            get { return GetMemberValue(ref _DPPrijem); }

            set { SetMemberValue("DPPrijem", value, ref _DPPrijem); }
        }

        [AXBindable("Příjmy")]
        public XPCollection<PohybProduktu> Prijmy
        {
            get
            {
                // The lines are loaded before filtering so the view is built over the complete set
                // rather than a partly fetched one.
                PohybyProduktu.Load();

                // The first delegate selects Příjem lines under the key "Prijmy". The second sets
                // Strana to Příjem on a line. NactiPohybyZObjednavekDoslych adds new lines through
                // Prijmy without setting Strana itself.
                return this.GetFilteredCollection(
                    "Prijmy",
                    this.PohybyProduktu,
                    x => x.Strana == DruhPrijemVydejEnum.Příjem,
                    x =>
                    {
                        x.Strana = DruhPrijemVydejEnum.Příjem;
                    });
            }
        }

        [AXBindable("Výdeje")]
        public XPCollection<PohybProduktu> Vydaje
        {
            get
            {
                PohybyProduktu.Load();

                // Mirrors Prijmy with the key "Vydaje" and Strana Výdej. Lines added here in
                // NactiPohybyZObjednavekDoslych and ZkopirujSe likewise get no Strana of their
                // own.
                return this.GetFilteredCollection(
                    "Vydaje",
                    this.PohybyProduktu,
                    x => x.Strana == DruhPrijemVydejEnum.Výdej,
                    x =>
                    {
                        x.Strana = DruhPrijemVydejEnum.Výdej;
                    });
            }
        }


        /// <summary>
        /// Sets JeUcetniDoklad and, for an accounting document, DUUP and JeZuctovan. When the
        /// document does not take part in accounting, JeZuctovan is left as it was.
        /// </summary>
        public override void NastavUcetniDoklad()
        {
            // Reset first, so the flag is true only if the scan below finds a qualifying line. It
            // stays false under any other VariantaUctovaniZasob, or when there are no lines.
            JeUcetniDoklad = false;
            if (SupervisorKlasikCore.Nastaveni.VariantaUctovaniZasob == VariantaUctovaniZasobEnum.A_třída_1_Zásoby
                && PohybyProduktu.Any())
            {
                var ucetniVazbyDPMS = DejUcetniVazbyDPMS();

                // A line qualifies only with both Produkt and DP set. A line with no Sklad or
                // Skupina still counts, because only an explicit JeNeucetni == true excludes it.
                // The first line that has an accounting link settles the result, and the loop
                // stops there.
                foreach (var pohybProduktu in this.PohybyProduktu.Where(x => x.Produkt != null && x.Sklad?.Skupina?.JeNeucetni != true && x.DP != null))
                {
                    if (MaUcetniVazbuDPMS(ucetniVazbyDPMS, pohybProduktu))
                    {
                        this.JeUcetniDoklad = true;
                        break;
                    }
                }
            }

            if (JeUcetniDoklad)
            {
                this.DUUP = this.Datum;
                // JeZuctovan only reflects whether any entries exist. It does not check them
                // against the current lines.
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
        /// <summary>
        /// Returns true when ZuctujSklady succeeds, with chyby holding its messages. The document's
        /// own PotlacitDoplneniUcetnichZapisu value is restored on return.
        /// </summary>
        public override bool ZuctujDoklad(ref string chyby)
        {
            var tmp = PotlacitDoplneniUcetnichZapisu;
            PotlacitDoplneniUcetnichZapisu = true;
            chyby = "";
            var vrat = true;
            // Old entries are removed before new ones are built, so repeated runs do not pile up
            // duplicate entries.
            Session.Delete(UcetniZapisy);
            vrat &= ZuctujSklady(ref chyby);
            if (vrat)
            {
                // PrepoctiModryUcetniZapis runs only after a successful ZuctujSklady. JeZuctovan
                // then mirrors the same result.
                PrepoctiModryUcetniZapis(-1);
            }

            JeZuctovan = vrat;
            PotlacitDoplneniUcetnichZapisu = tmp;
            return vrat;
        }

        /// <summary>
        /// Only the Výroba_rozborka, Výroba and Balení kinds are always recalculated. Any other
        /// kind is recalculated only when SazbaSpotrebniDaneLih is positive; otherwise nothing
        /// changes.
        /// </summary>
        public override void PrepoctiDoklad()
        {
            if (DruhPrevodky == DruhPrevodkyEnum.Výroba_rozborka)
            {
                PrepoctiRozborku();
            }
            else if (DruhPrevodky == DruhPrevodkyEnum.Výroba
                || DruhPrevodky == DruhPrevodkyEnum.Balení)
                {
                // Each Příjem line's cost is the sum of CastkaNaklad over its linked Výdej lines.
                // For example, linked costs of 120.00 and 30.50 with Mnozstvi 3 give CastkaNaklad
                // 150.50 and CenaNaklad 50.1667.
                foreach (var prijem in this.PohybyProduktu.Where(x => x.Strana == DruhPrijemVydejEnum.Příjem))
                {
                    decimal cena = 0;
                    foreach (var vydej in prijem.VazbyPrijmuNaVydeje)
                    {
                        cena += vydej.Vydej.CastkaNaklad;
                    }
                    prijem.CastkaNaklad = cena;
                    // With zero Mnozstvi, CastkaNaklad is still set but CenaNaklad keeps its
                    // previous value, which avoids dividing by zero.
                    if(prijem.Mnozstvi!=0)
                    prijem.CenaNaklad = AXMath.Round(cena / Convert.ToDecimal(prijem.Mnozstvi), 4);
                }
            }
            else if(SupervisorKlasikCore.Nastaveni.SazbaSpotrebniDaneLih> 0)
                {
                // Same calculation as above, except that each linked line's SpotrebniDan is added
                // to its CastkaNaklad.
                foreach (var prijem in this.PohybyProduktu.Where(x => x.Strana == DruhPrijemVydejEnum.Příjem))
                {
                    decimal cena = 0;
                    foreach (var vydej in prijem.VazbyPrijmuNaVydeje)
                    {
                        cena += vydej.Vydej.CastkaNaklad+vydej.Vydej.SpotrebniDan;
                    }
                    prijem.CastkaNaklad = cena;
                    if(prijem.Mnozstvi!=0)
                    prijem.CenaNaklad = AXMath.Round(cena / Convert.ToDecimal(prijem.Mnozstvi), 4);
                }
            }
        }

        /// <summary>
        /// Disassembly: the cost of each issue line is split over the receipt lines linked to it,
        /// weighted by the component's value in the issued product's bill of materials (its Cena:
        /// count times quantity times stock price), or by the received quantities when a component
        /// has no positive value there. Gives an error text, or an empty text when done; the guard
        /// stops the cost changes it makes from starting it again.
        /// </summary>
        public string PrepoctiRozborku()
        {
            // A nested call returns an empty text at once, which reads as success.
            if (_prepoctRozborky)
                return "";
            _prepoctRozborky = true;
            try
            {
                // Each non-deleted Výdej line is treated on its own. The Příjem lines are reached
                // through that line's links, skipping deleted links and deleted or missing Příjem
                // lines.
                foreach (var vydej in Vydaje.Where(x => !x.IsDeleted))
                {
                    var prijmy = vydej.VazbyVydejeNaPrijmy.Where(x => !x.IsDeleted && x.Prijem != null && !x.Prijem.IsDeleted).Select(x => x.Prijem).ToList();
                    // A Výdej line with no live Příjem lines is skipped.
                    if (prijmy.Count == 0)
                        continue;
                    // This stops the whole run. Costs already written for earlier Výdej lines stay
                    // as they are.
                    if (prijmy.Any(x => x.Mnozstvi <= 0))
                        return $"Příjem rozborky produktu {vydej.Produkt} musí mít kladné množství.";
                    // Only the product's first Kusovnik is read. If the product, the link or the
                    // Kusovnik is missing, every weight becomes 0.
                    var polozky = vydej.Produkt?.Kusovniky.FirstOrDefault()?.Kusovnik?.PolozkyKusovniku;
                    var vahy = prijmy.Select(p => polozky?.FirstOrDefault(k => k.Komponenta == p.Produkt)?.Cena ?? 0).ToList();
                    // One missing or non-positive weight switches all weights for this Výdej line
                    // to the Příjem quantities, so the two kinds of weight are never mixed. Those
                    // quantities are positive after the check above.
                    if (vahy.Any(x => x <= 0))
                        vahy = prijmy.Select(p => Convert.ToDecimal(p.Mnozstvi)).ToList();
                    // For example, CastkaNaklad 100 with weights 2 and 1 gives 66.67 and 33.33.
                    var castky = RozdelCastkuRozborky(vydej.CastkaNaklad, vahy);
                    for (int i = 0; i < prijmy.Count; i++)
                    {
                        prijmy[i].CastkaNaklad = castky[i];
                        // Mnozstvi is positive here because of the check above. The price is
                        // rounded to 4 places, while the split amounts have 2.
                        prijmy[i].CenaNaklad = AXMath.Round(castky[i] / Convert.ToDecimal(prijmy[i].Mnozstvi), 4);
                    }
                }
                return "";
            }
            finally
            {
                // Runs on the early error return and on exceptions too, so the guard never stays
                // set.
                _prepoctRozborky = false;
            }
        }

        /// <summary>
        /// Splits castka in proportion to vahy. Every share but the last is rounded to 2 places,
        /// and the last share takes whatever remains, so the shares always sum exactly to castka. A
        /// negative castka is allowed.
        /// </summary>
        public static decimal[] RozdelCastkuRozborky(
            decimal castka,
            IReadOnlyList<decimal> vahy)
        {
            // A null or empty list, or any weight of zero or less, is rejected. This keeps
            // vahaCelkem positive for the division.
            if (vahy == null
                || vahy.Count == 0
                || vahy.Any(x => x <= 0))
            {
                throw new ArgumentException(
                    "Váhy komponent musí být kladné.",
                    "vahy");
            }

            decimal vahaCelkem = vahy.Sum();
            decimal zbyvaCastka = castka;
            decimal[] rozdeleni = new decimal[vahy.Count];

            // For example, castka 100 with weights 1, 1 and 1 gives 33.33 and 33.33 here, and the
            // last share below gets 33.34.
            for (int i = 0; i < vahy.Count - 1; i++)
            {
                rozdeleni[i] = AXMath.Round(
                    castka * vahy[i] / vahaCelkem,
                    2);
                zbyvaCastka -= rozdeleni[i];
            }

            rozdeleni[vahy.Count - 1] = zbyvaCastka;

            return rozdeleni;
        }
        /// <summary>
        /// Works only when the first Příjem line carries a Konfigurace. In that case Produkt must
        /// be set, because its Konfigurator is read without a check.
        /// </summary>
        public void PrepoctiKonfiguraci()
        {
            var prijemKonf = Prijmy.FirstOrDefault();
            if (prijemKonf?.Konfigurace!=null)
            {
                var config = prijemKonf.Konfigurace;
                // All items are zeroed first. An item whose Polozka is no longer among Moznosti
                // therefore stays at 0 and is skipped later.
                foreach (var pk in config.Polozky)
                {
                    pk.Mnozstvi = 0;
                }
                foreach (var p in Produkt.Konfigurator.Moznosti)
                {
                    var pk = config.Polozky.FirstOrDefault(x => x.Polozka.Oid == p.Oid);
                    if (pk == null)
                    {
                        // A missing item is created in the configuration's own session and
                        // attached to the configuration.
                        pk = new PolozkaKonfigurace(config.Session)
                        {Konfigurace = config,Polozka = p };
                    }
                    pk.Mnozstvi = p.ZmenaMnozstvi;
                }
                // Every Výdej quantity is zeroed and the highest CisloRadku is found, starting
                // from 1. A Výdej line whose product is no longer configured stays with 0 rather
                // than being deleted.
                var cisloRadku = 1;
                foreach (var vydej in Vydaje)
                {
                    vydej.Mnozstvi = 0;
                    if(vydej.CisloRadku> cisloRadku)
                    {
                        cisloRadku = vydej.CisloRadku;
                    }
                }

                foreach (var polozkaKonfigurace in config.Polozky.Where(x=>x.Mnozstvi != 0))
                {
                    var produkt = polozkaKonfigurace.Polozka?.Produkt;
                    if (produkt != null)
                    {
                        // An existing Výdej line with the same product is reused. If two items
                        // share a product, the later item's quantity wins, because it replaces the
                        // earlier one rather than adding to it.
                        var vydej = Vydaje.FirstOrDefault(x => x.Produkt == produkt);
                        if (vydej == null)
                        {
                            vydej = new PohybProduktu(Session)
                            {
                                Strana = DruhPrijemVydejEnum.Výdej,
                            };
                            vydej.Doklad = this;
                            vydej.DP = DPVydej;
                            vydej.PevnaCenaNaklad = false;

                            vydej.Produkt = produkt;
                            vydej.Sklad = ZeSkladu;

                            // A negative item quantity fixes the cost price. The price is copied
                            // from the first PolozkaKonfigurace with the same Polozka on a line of
                            // the same Serie in a Prijemka, and is multiplied by that document's
                            // KurzMeny when the rate is positive.
                            if (polozkaKonfigurace.Mnozstvi < 0)
                            {
                                vydej.PevnaCenaNaklad = true;
                                decimal cena = 0;
                                var serieOid = this.Serie?.Oid ?? 0;
                                if (serieOid > 0)
                                {
                                    var vstupKonf = DatovyProstor.Session.Query<PolozkaKonfigurace>().Where(x => x.Konfigurace.PohybProduktu.Serie.Oid == serieOid && x.Polozka.Oid == polozkaKonfigurace.Polozka.Oid && x.Konfigurace.PohybProduktu.Doklad is Prijemka).FirstOrDefault();//pokud najde, jen "přebírá cenu"

                                    if (vstupKonf != null)
                                    {
                                        cena = vstupKonf.Cena;
                                        float kurz = vstupKonf?.Konfigurace?.PohybProduktu?.Doklad?.KurzMeny ?? 0;
                                        if (kurz > 0)
                                        {
                                            cena *= Convert.ToDecimal(kurz);
                                        }
                                    }
                                }
                                // Without a Serie, or when no match is found, the fixed price is
                                // 0.
                                vydej.CenaNaklad = cena;
                            }
                            cisloRadku++;
                            vydej.CisloRadku = cisloRadku;

                            // Only new Výdej lines are linked to the configured Příjem line.
                            // Reused lines keep their existing links.
                            prijemKonf.VazbyPrijmuNaVydeje.Add(new VazbaRadkuPrevodky(Session)
                            {
                                Vydej = vydej
                            });
                        }
                        // For example, an item quantity of -2 with Polozka.Mnozstvi 3 gives -6. A
                        // Polozka.Mnozstvi of zero or less leaves the item quantity unchanged.
                        vydej.Mnozstvi = polozkaKonfigurace.Mnozstvi;
                        if (polozkaKonfigurace.Polozka != null && polozkaKonfigurace.Polozka.Mnozstvi > 0)
                        {
                            vydej.Mnozstvi *= polozkaKonfigurace.Polozka.Mnozstvi;
                        }
                    }
                }

            }
            // Runs whether or not a configuration was found.
            this.PohybyProduktu.SuspendChangedEvents();
            this.PohybyProduktu.ResumeChangedEvents();
        }

        /// <summary>
        /// Builds lines from order rows whose Doklad has key Klic. Failures are shown to the user
        /// and not rethrown, and the wait window is hidden in every case.
        /// </summary>
        public void NactiPohybyZObjednavekDoslych(int Klic, ref string textChyby)
        {
            SupervisorCore.ShowWaitWindow("Vytvářím převodku dle objednávky", null);
            try
            {
                if (SupervisorKlasikCore.JeBrirovan)
                {
                    // Only stock products with a positive PotvrzeneMnozstvi are taken, in
                    // CisloRadku order. The order comes from the first such row, so with no
                    // matching rows nothing changes and textChyby is left untouched.
                    var radkyObj = Session.Query<PozadavekNaProdukt>().Where(x => x.Doklad.Oid == Klic && x.Produkt.JeSkladovaPolozka && x.PotvrzeneMnozstvi > 0).OrderBy(x=> x.CisloRadku);
                    var objednavka = radkyObj.FirstOrDefault()?.Doklad as ObjednavkaDosla;
                    if (objednavka != null)
                    {
                        this.ObjednavkaDosla = objednavka;
                        // The order must already carry a BlokovaneCislo, or be blocked now, before
                        // any line is changed.
                        if (objednavka.BlokovaneCislo != null || objednavka.ZablokujKOprave())
                        {
                            // The existing Příjem lines are removed, but the lines created below
                            // are added through Vydaje.
                            foreach(var deletePohyb in Prijmy.ToList())
                            {
                                deletePohyb.Delete();
                            }
                            foreach (var radek in radkyObj.Where(x => x.Produkt != null))
                            {
                                var skladLokaceOdbery = Session.Query<SkladovaKartaSerieLokace>().Where(x => x.Produkt.Oid == radek.Produkt.Oid && x.Sklad.Oid == radek.Sklad.Oid && x.Lokace.MistoKBaleni && x.ZustatekMnozstvi > 0).OrderByDescending(x => x.Lokace.Poradi).ToArray();//obsahují provizorní pohyby, které k objednávce nepatří
                                var skladovaKartaSL = skladLokaceOdbery.FirstOrDefault();
                                if (skladovaKartaSL != null)
                                {
                                    double mnozstvi = radek.PotvrzeneMnozstvi;
                                    if (mnozstvi > 0)
                                    {
                                        // PotvrzeneMnozstvi is taken from the stock cards in the
                                        // order given above until it is used up. For example, 10
                                        // against balances of 6 and 8 gives lines of 6 and 4. A
                                        // row with no suitable card gets no line.
                                        foreach (var skladovaKarta in skladLokaceOdbery)
                                        {
                                            var pohyb = new PohybProduktu(Session);
                                            Vydaje.Add(pohyb);
                                            pohyb.Sklad = radek.Sklad;
                                            pohyb.NaSklad = radek.Sklad;
                                            pohyb.Produkt = radek.Produkt;
                                            pohyb.Lokace = skladovaKarta.Lokace;
                                            pohyb.NaLokaci = radek.Produkt?.Vyrobce?.VychoziLokace;
                                            pohyb.Mnozstvi = Math.Min(mnozstvi, skladovaKarta.ZustatekMnozstvi);
                                            // When the quantity spans several cards, the row ends
                                            // up pointing to the last line created for it.
                                            radek.DodanoRadek = pohyb;
                                            mnozstvi -= pohyb.Mnozstvi;
                                            if (mnozstvi <= 0)
                                                break;

                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // This return still passes through finally, so the wait window is
                            // hidden.
                            textChyby = "Objednávku se nepodařilo zablokovat pro úpravy!";
                            return;
                        }
                    }
                }
                else
                {
                    // Here rows need a product with a Kusovnik and a nonzero confirmed quantity,
                    // so negative quantities pass. Every row shares the document Klic, so there is
                    // at most one document to block.
                    var radky = Session.Query<PozadavekNaProdukt>().Where(x => x.Doklad.Oid == Klic && x.Produkt.Kusovniky.Any() && x.PotvrzeneMnozstvi != 0).OrderBy(x => x.CisloRadku);
                    var doklady = radky.Select(x => x.Doklad).Distinct();
                    foreach (var doklad in doklady)
                    {
                        if (!doklad.ZablokujKOprave())
                        {
                            // The exception is caught below and shown to the user. textChyby is
                            // not set in this branch.
                            throw new Exception("Objednávku se nepodařilo zablokovat pro úpravy!");
                        }
                    }

                    // All lines are removed, both Příjem and Výdej, before one Příjem line is
                    // created per row.
                    foreach (var deletePohyb in this.PohybyProduktu.ToList())
                    {
                        deletePohyb.Delete();
                    }

                    foreach (var radek in radky)
                    {
                        var objednavka = radek.Doklad as ObjednavkaDosla;
                        if (objednavka != null && this.ObjednavkaDosla != objednavka)
                        {
                            this.ObjednavkaDosla = objednavka;
                        }
                        
                        // Quantity, texts, prices, discounts and CastkaVynos are copied from the
                        // row. Sklad, DP and cost fields are left unset.
                        var pohyb = new PohybProduktu(Session);
                        Prijmy.Add(pohyb);
                        pohyb.Produkt = radek.Produkt;
                        pohyb.Text1 = radek.Text1;
                        pohyb.Text2 = radek.Text2;
                        pohyb.Poznamka = radek.Poznamka;
                        pohyb.Mnozstvi = radek.PotvrzeneMnozstvi;
                        pohyb.CenaVynos = radek.CenaVynos;
                        pohyb.Sleva = radek.Sleva;
                        pohyb.Sleva2 = radek.Sleva2;
                        pohyb.CastkaVynos = radek.CastkaVynos;
                    }
                }
                
            }
            catch (Exception ex)
            {
                SupervisorCore.ShowException(ex);
            }
            finally 
            {
                SupervisorCore.HideWaitForm();
            }

        }


        /// <summary>
        /// For PohybyProduktu an empty sequence is returned, so the base copy takes no lines. All
        /// other collections use the base behaviour.
        /// </summary>
        protected override IEnumerable GetListToCopy(XPBaseCollection coll, XPMemberInfo info)
        {
            if (info.Name == "PohybyProduktu")
            {
                return coll.OfType<PohybProduktu>().Where(x => false);
            }
            else
            {
                return base.GetListToCopy(coll, info);
            }
        }
        /// <summary>
        /// Because the lines are not copied above, they are rebuilt here. This happens only when
        /// the target is a Prevodka whose DruhPrevodky, after the base copy, is Balení; other kinds
        /// of target get no lines.
        /// </summary>
        public override void ZkopirujSe(DatovyObjekt doObjektu)
        {
            base.ZkopirujSe(doObjektu);
            var novaPrevodka = doObjektu as Prevodka;


            if (novaPrevodka != null)
            {
                if (novaPrevodka.DruhPrevodky == DruhPrevodkyEnum.Balení)
                {
                    foreach (var puvodniPohybVydej in this.PohybyProduktu.Where(x => x.Strana == DruhPrijemVydejEnum.Výdej))
                    {
                        // Only the first linked Příjem line is used. It supplies the copy's Na*
                        // fields, so the copy holds Výdej lines only.
                        var puvodniPohybPrijem = puvodniPohybVydej.VazbyVydejeNaPrijmy.FirstOrDefault()?.Prijem;
                        var kopiePohybuVydejuPolozka = new PohybProduktu(novaPrevodka.Session);

                        novaPrevodka.Vydaje.Add(kopiePohybuVydejuPolozka);

                        if (puvodniPohybVydej.DP != null)
                        {
                            // Every reference is fetched again by Oid in the target session, so
                            // the copy does not point at objects held by the source session.
                            kopiePohybuVydejuPolozka.DP = kopiePohybuVydejuPolozka.Session.GetObjectByKey<DruhPohybuMaterialu>(puvodniPohybVydej.DP.Oid);
                        }

                        if (puvodniPohybVydej.Sklad != null)
                        {
                            kopiePohybuVydejuPolozka.Sklad = kopiePohybuVydejuPolozka.Session.GetObjectByKey<Sklad>(puvodniPohybVydej.Sklad.Oid);
                        }

                        if (puvodniPohybVydej.Lokace != null)
                        {
                            kopiePohybuVydejuPolozka.Lokace = kopiePohybuVydejuPolozka.Session.GetObjectByKey<UlozneMisto>(puvodniPohybVydej.Lokace.Oid);
                        }
                        if (puvodniPohybVydej.Serie != null)
                        {
                            kopiePohybuVydejuPolozka.Serie = kopiePohybuVydejuPolozka.Session.GetObjectByKey<Serie>(puvodniPohybVydej.Serie.Oid);
                        }

                        if (puvodniPohybVydej.Produkt != null)
                        {
                            kopiePohybuVydejuPolozka.Produkt = kopiePohybuVydejuPolozka.Session.GetObjectByKey<Produkt>(puvodniPohybVydej.Produkt.Oid);
                        }
                        if (puvodniPohybPrijem != null)
                        {

                            if (puvodniPohybPrijem.Sklad != null)
                            {
                                kopiePohybuVydejuPolozka.NaSklad = puvodniPohybPrijem.Sklad.GetDataObject(kopiePohybuVydejuPolozka.Session) as Sklad;
                            }

                            if (puvodniPohybPrijem.Produkt != null)
                            {
                                kopiePohybuVydejuPolozka.NaProdukt = kopiePohybuVydejuPolozka.Session.GetObjectByKey<Produkt>(puvodniPohybPrijem.Produkt.Oid);
                            }
                            if (puvodniPohybPrijem.Serie != null)
                            {
                                kopiePohybuVydejuPolozka.NaSerii = kopiePohybuVydejuPolozka.Session.GetObjectByKey<Serie>(puvodniPohybPrijem.Serie.Oid);
                            }
                            if (puvodniPohybPrijem.Lokace != null)
                            {
                                kopiePohybuVydejuPolozka.NaLokaci = kopiePohybuVydejuPolozka.Session.GetObjectByKey<UlozneMisto>(puvodniPohybPrijem.Lokace.Oid);
                            }

                            // NaMnozstvi carries the Příjem quantity. Cost fields are not copied
                            // and are left for recalculation.
                            kopiePohybuVydejuPolozka.NaMnozstvi = puvodniPohybPrijem.Mnozstvi;

                        }

                        if (puvodniPohybVydej.Stredisko != null)
                        {
                            kopiePohybuVydejuPolozka.Stredisko = kopiePohybuVydejuPolozka.Session.GetObjectByKey<Stredisko>(puvodniPohybVydej.Stredisko.Oid);
                        }

                        if (puvodniPohybVydej.Cinnost != null)
                        {
                            kopiePohybuVydejuPolozka.Cinnost = kopiePohybuVydejuPolozka.Session.GetObjectByKey<Cinnost>(puvodniPohybVydej.Cinnost.Oid);
                        }

                        if (puvodniPohybVydej.Zakazka != null)
                        {
                            kopiePohybuVydejuPolozka.Zakazka = kopiePohybuVydejuPolozka.Session.GetObjectByKey<Zakazka>(puvodniPohybVydej.Zakazka.Oid);
                        }

                        if (puvodniPohybVydej.Stroj != null)
                        {
                            kopiePohybuVydejuPolozka.Stroj = kopiePohybuVydejuPolozka.Session.GetObjectByKey<Stroj>(puvodniPohybVydej.Stroj.Oid);
                        }

                        // The quantity is set last, after all references are in place.
                        kopiePohybuVydejuPolozka.Mnozstvi = puvodniPohybVydej.Mnozstvi;
                    }

                }

            }
        }
    }
}
