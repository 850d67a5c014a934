/*
 * Models a stock inventory document with inventory lines, filter criteria, links to a receipt, an
 * issue and another inventory, and value totals. The two NactiCenyAZustatky methods fill each
 * line's stock price and recorded quantity from product movements dated up to the document date.
 * The current SystemovyStav decides whether recorded quantities are overwritten or only corrected.
 * NastavSystemovyStav derives that state from the linked documents, DatumDo and the line
 * differences. Shortage, surplus and difference totals are computed over the same lines.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Torravio.Framework;
using System;
using System.Linq;

namespace Alvilia.Aplikace {
    [DataInfo("Inventura zásob")]
    [Zkratka("IZ")]
    public class InventuraZasob : Doklad {
        /// <summary>
        /// Written by NastavSystemovyStav and read by both loading methods: any value other than
        /// Probíha_fyzická_inventura means recorded quantities are already fixed.
        /// </summary>
        [AXBindable("Stav")]
        public SystemovyStavInventuryZasobEnum SystemovyStav {
            get { return GetMemberValue<SystemovyStavInventuryZasobEnum>(nameof(SystemovyStav), ref _SystemovyStav); }
            set { SetMemberValue<SystemovyStavInventuryZasobEnum>(nameof(SystemovyStav), value, ref _SystemovyStav); }
        }

        /// <summary>
        /// Loads all matching movements in one grouped query, then walks the lines that have a
        /// product and a warehouse. The price is the net cost divided by the net quantity, with
        /// receipts positive and issues negative. Example: receipts of 10 units costing 100 and an
        /// issue of 4 units costing 40 give 60 / 6 = 10.0000. The quantity is then queried once per
        /// line.
        /// </summary>
        public void NactiCenyAZustatky() {
            if (Space is null) { return; }
            var nastavenaEvidencniMnozstvi = false;
            if (SystemovyStav != SystemovyStavInventuryZasobEnum.Probíha_fyzická_inventura) { nastavenaEvidencniMnozstvi = true; }
            // Compares only the date part of the movement's document date, so movements later on
            // the same day as Datum still count.
            var query = Space.Query<PohybProduktu>().Where(x => x.Doklad.Datum.Date <= this.Datum && !x.NeskladovyPohyb && x.Produkt != null && x.Sklad != null);
            // Keys are (product Oid, warehouse group Oid), so the price is averaged across all
            // warehouses of one group. GroupBy makes the keys unique, which ToDictionary requires.
            var vyhovujiciPohyby = query.GroupBy(x => new { ProduktOid = x.Produkt.Oid, SkupinaOid = x.Sklad.Skupina.Oid })
                .Select(g => new { g.Key.ProduktOid, g.Key.SkupinaOid, Castka = g.Sum(x => x.Strana == Aplikace.DruhPrijemVydejEnum.Příjem ? x.CastkaNaklad : -x.CastkaNaklad), Mnozstvi = g.Sum(x => x.Strana == Aplikace.DruhPrijemVydejEnum.Příjem ? x.Mnozstvi : -x.Mnozstvi) }).ToDictionary(x => new Tuple<int, int>(x.ProduktOid, x.SkupinaOid));
            // Only used as the denominator of the progress message.
            var celkem = Radky.Where(x => x.Produkt != null && x.Sklad != null).Count();
            var pocet = 0;
            foreach (var radek in Radky.Where(x => x.Produkt != null && x.Sklad != null)) {
                if (pocet % 100 == 0) { SupervisorCore.ShowWaitWindow($"Aktualizováno {pocet}/{celkem}"); }
                pocet++;
                // Validation stays off while several dependent fields are written, and is
                // re-enabled at the end of the iteration.
                radek.CanBeValidated = false;
                var keDni = Datum;
                var produktOid = radek.Produkt?.Oid;
                var serieOid = radek.Serie?.Oid;
                // A warehouse without a group is looked up under group Oid 0.
                var skupinaSkladuOid = radek.Sklad.Skupina?.Oid ?? 0;
                var key = new Tuple<int, int>(radek.Produkt?.Oid ?? 0, skupinaSkladuOid);
                var hodnoty = vyhovujiciPohyby.Find(key);
                // With no matching movements the line keeps its previous CenaSklad.
                if (hodnoty is not null) {
                    // A net quantity of zero would divide by zero, so the last purchase price is
                    // used instead.
                    if (hodnoty.Mnozstvi != 0) {
                        radek.CenaSklad = AXMath.Round(hodnoty.Castka / Convert.ToDecimal(hodnoty.Mnozstvi), 4);
                    } else {
                        radek.CenaSklad = radek.Produkt.PosledniNakupCena;
                    }
                }
                // Unlike the price, the quantity is narrowed to the exact warehouse, series and
                // location of the line, and only stock-kept products count.
                var mnozstvi = Space.Query<PohybProduktu>().Where(p => p.Produkt.JeSkladovaPolozka
                    && !p.NeskladovyPohyb && p.Doklad.Datum <= keDni
                    && p.Sklad.Oid == radek.Sklad.Oid && p.Produkt.Oid == radek.Produkt.Oid && p.Serie == radek.Serie && p.Lokace == radek.Lokace).Sum(x => x.Strana == Aplikace.DruhPrijemVydejEnum.Příjem ? x.Mnozstvi : -x.Mnozstvi);
                // Example: recorded 20 and computed 18 give a correction of -2, and the recorded
                // value is left as it is.
                if (nastavenaEvidencniMnozstvi) {
                    radek.MnozstviEvidenciKorekce = mnozstvi - radek.MnozstviEvidencni;
                } else {
                    // While the physical count is running, the computed quantity becomes the
                    // recorded one and any earlier correction is cleared.
                    radek.MnozstviEvidencni = mnozstvi;
                    radek.MnozstviEvidenciKorekce = 0;
                }
                radek.CanBeValidated = true;
            }
        }

        /// <summary>
        /// Gives the same line results as NactiCenyAZustatky but runs one price query per line. It
        /// compares against radek.Inventura.Datum without truncating dates, shows no progress and
        /// leaves CanBeValidated alone. Lines with no matching movements also fall back to the last
        /// purchase price.
        /// </summary>
        public void NactiCenyAZustatky2() {
            if (Space is null) { return; }
            var nastavenaEvidencniMnozstvi = false;
            if (SystemovyStav != SystemovyStavInventuryZasobEnum.Probíha_fyzická_inventura) { nastavenaEvidencniMnozstvi = true; }

            foreach (var radek in Radky.Where(x => x.Produkt != null && x.Sklad != null)) {
                var keDni = Datum;
                var produktOid = radek.Produkt?.Oid;
                var serieOid = radek.Serie?.Oid;
                var skupinaSkladuOid = radek.Sklad.Skupina?.Oid;
                // GroupBy on a constant puts every matching movement into one group, so both sums
                // come from a single query. FirstOrDefault yields null when nothing matches.
                var q = Space.Query<PohybProduktu>()
                    .Where(x => !x.NeskladovyPohyb && x.Produkt.Oid == radek.Produkt.Oid && x.Sklad.Skupina.Oid == skupinaSkladuOid && x.Doklad.Datum <= radek.Inventura.Datum)
                    .GroupBy(x => 1)
                    .Select(g => new { Castka = g.Sum(x => x.Strana == Aplikace.DruhPrijemVydejEnum.Příjem ? x.CastkaNaklad : -x.CastkaNaklad), Mnozstvi = g.Sum(x => x.Strana == Aplikace.DruhPrijemVydejEnum.Příjem ? x.Mnozstvi : -x.Mnozstvi) })
                    .FirstOrDefault();
                if (q is not null && q.Mnozstvi != 0) {
                    radek.CenaSklad = AXMath.Round(q.Castka / Convert.ToDecimal(q.Mnozstvi), 4);
                } else {
                    radek.CenaSklad = radek.Produkt.PosledniNakupCena;
                }
                var mnozstvi = Space.Query<PohybProduktu>().Where(p => p.Produkt.JeSkladovaPolozka
                    && !p.NeskladovyPohyb && p.Doklad.Datum <= keDni
                    && p.Sklad.Oid == radek.Sklad.Oid && p.Produkt.Oid == radek.Produkt.Oid && p.Serie == radek.Serie && p.Lokace == radek.Lokace).Sum(x => x.Strana == Aplikace.DruhPrijemVydejEnum.Příjem ? x.Mnozstvi : -x.Mnozstvi);
                if (nastavenaEvidencniMnozstvi) {
                    radek.MnozstviEvidenciKorekce = mnozstvi - radek.MnozstviEvidencni;
                } else {
                    radek.MnozstviEvidencni = mnozstvi;
                    radek.MnozstviEvidenciKorekce = 0;
                }

            }
        }

        /// <summary>
        /// The checks run in priority order, and the first match wins. An existing receipt or issue
        /// with movements means completed. Otherwise, a merge target with lines means merged.
        /// Otherwise, a set DatumDo gives evaluation if any line differs, else completed. Anything
        /// else means the count is still running. Deleted documents are left untouched.
        /// </summary>
        public void NastavSystemovyStav() {
            if (IsDeleted) { return; }
            // && binds tighter than ||, so each document is checked for null before its movement
            // count.
            if (Vydejka is not null && Vydejka.PohybyProduktu.Count > 0 || Prijemka is not null && Prijemka.PohybyProduktu.Count > 0) {
                SystemovyStav = SystemovyStavInventuryZasobEnum.Inventura_dokončena;
            } else if (SloucenoDoInventury is not null && SloucenoDoInventury.Radky.Count > 0) {
                SystemovyStav = SystemovyStavInventuryZasobEnum.Inventura_sloučena;
            } else if (DatumDo.HasValue) {
                if (Radky.Where(x => x.Rozdil != 0).Any()) {
                    SystemovyStav = SystemovyStavInventuryZasobEnum.Vyhodnocení_inventury;
                } else {
                    SystemovyStav = SystemovyStavInventuryZasobEnum.Inventura_dokončena;
                }
            } else {
                SystemovyStav = SystemovyStavInventuryZasobEnum.Probíha_fyzická_inventura;
            }
        }

        SystemovyStavInventuryZasobEnum _SystemovyStav;

        [AXBindable("CriteriaText")]
        public string CriteriaText { get { return GetMemberValue<string>(nameof(CriteriaText), ref _CriteriaText); } set { SetMemberValue<string>(nameof(CriteriaText), value, ref _CriteriaText); } }
        /// <summary>
        /// Not stored; it is parsed from CriteriaText on every get, and the setter stores its text
        /// form, with null clearing it.
        /// </summary>
        public CriteriaOperator Criteria {
            get {
                if (CriteriaText is null) { return null; }
                return CriteriaText.ToCriteria(Space);
            }
            set {
                this.CriteriaText = value != null ? value.ToString() : null;
            }
        }
        string _CriteriaText;

        [AXBindable("Sklad inventury")]
        public Sklad SkladInventury {
            get { return GetMemberValue<Sklad>(nameof(SkladInventury), ref _SkladInventury); }
            set { SetMemberValue<Sklad>(nameof(SkladInventury), value, ref _SkladInventury); }
        }
        Sklad _SkladInventury;
        [AXBindable("Od posledni inventury")]
        public DateTime? OdeDneInventury {
            get { return GetMemberValue<DateTime?>(nameof(OdeDneInventury), ref _OdeDneInventury); }
            set { SetMemberValue<DateTime?>(nameof(OdeDneInventury), value, ref _OdeDneInventury); }
        }
        DateTime? _OdeDneInventury;

        [AXBindable("Filtr")]
        public string CriteriaPopis { get { return GetMemberValue<string>(nameof(CriteriaPopis), ref _CriteriaPopis); } set { SetMemberValue<string>(nameof(CriteriaPopis), value, ref _CriteriaPopis); } }
        string _CriteriaPopis;


        /// <summary>
        /// Decides whether a line's product matches the document filter; without a filter every
        /// line passes.
        /// </summary>
        public bool SplnujeRadekPodminku(RadekInventuryZasob radek) {
            var criteria = Criteria;
            if (criteria is null) { return true; }


            // The predicate is built for the product's metadata and is evaluated on the line's
            // product.
            return criteria.CreatePredicate(Session, Session.GetClassInfo(typeof(Produkt)), false)(radek.Produkt);
        }

        [AXBindable("Načteno zjíštěno z mobilu?")]
        public bool NactenoZMobilu { get { return GetMemberValue<bool>(nameof(NactenoZMobilu), ref _NactenoZMobilu); } set { SetMemberValue<bool>(nameof(NactenoZMobilu), value, ref _NactenoZMobilu); } }
        bool _NactenoZMobilu;

        /// <summary>
        /// A receipt or issue with movements marks the inventory as completed in
        /// NastavSystemovyStav.
        /// </summary>
        [AXBindable("Příjemka")]
        public Prijemka Prijemka { get { return GetMemberValue<Prijemka>(nameof(Prijemka), ref _Příjemka); } set { SetMemberValue<Prijemka>(nameof(Prijemka), value, ref _Příjemka); } }
        Prijemka _Příjemka;

        [AXBindable("Výdejka")]
        public Vydejka Vydejka { get { return GetMemberValue<Vydejka>(nameof(Vydejka), ref _Vydejka); } set { SetMemberValue<Vydejka>(nameof(Vydejka), value, ref _Vydejka); } }
        Vydejka _Vydejka;

        /// <summary>
        /// A target inventory that has lines marks this one as merged, unless a receipt or issue
        /// already completed it.
        /// </summary>
        [AXBindable("Sloučeno do inventury")]
        public InventuraZasob SloucenoDoInventury { get { return GetMemberValue<InventuraZasob>(nameof(SloucenoDoInventury), ref _SloucenoDoInventury); } set { SetMemberValue<InventuraZasob>(nameof(SloucenoDoInventury), value, ref _SloucenoDoInventury); } }
        InventuraZasob _SloucenoDoInventury;

        [AXBindable("Vyčleněno z inventury")]
        public InventuraZasob VyclenenoZInventury { get { return GetMemberValue<InventuraZasob>(nameof(VyclenenoZInventury), ref _VyclenenoZInventury); } set { SetMemberValue<InventuraZasob>(nameof(VyclenenoZInventury), value, ref _VyclenenoZInventury); } }
        InventuraZasob _VyclenenoZInventury;

        /// <summary>
        /// Shortage value: (recorded + correction) minus (actual + correction), counted only when
        /// positive, times CenaSklad. The in-memory getter rounds each line to 2 places, which the
        /// alias does not. Example: recorded 10, actual 7, price 12.5 gives 37.50.
        /// </summary>
        [PersistentAlias(@"Radky.Sum(iif(MnozstviEvidencni+MnozstviEvidenciKorekce>MnozstviSkutecne+MnozstviSkutecneKorekce,(MnozstviEvidencni+MnozstviEvidenciKorekce-MnozstviSkutecne-MnozstviSkutecneKorekce)*CenaSklad,0))")]
        [AXBindable("Chybí")]
        public decimal CelkemChybi { get => Radky.Sum(x => x.MnozstviEvidencni + x.MnozstviEvidenciKorekce - x.MnozstviSkutecne - x.MnozstviSkutecneKorekce > 0 ? AXMath.Round(Convert.ToDecimal(x.MnozstviEvidencni + x.MnozstviEvidenciKorekce - x.MnozstviSkutecne - x.MnozstviSkutecneKorekce) * x.CenaSklad, 2) : 0); }

        /// <summary>
        /// Surplus value: the same difference counted only when negative, flipped by the -1 factor.
        /// Example: recorded 5, actual 8, price 2 gives (5 − 8) × −1 × 2 = 6.00.
        /// </summary>
        [PersistentAlias(@"Radky.Sum(iif(MnozstviEvidencni+MnozstviEvidenciKorekce<MnozstviSkutecne+MnozstviSkutecneKorekce,(MnozstviSkutecne+MnozstviSkutecneKorekce-MnozstviEvidencni-MnozstviEvidenciKorekce)*CenaSklad,0))")]
        [AXBindable("Navíc")]
        public decimal CelkemNadbyva { get => Radky.Sum(x => x.MnozstviSkutecne + x.MnozstviSkutecneKorekce - x.MnozstviEvidencni - x.MnozstviEvidenciKorekce > 0 ? AXMath.Round(Convert.ToDecimal(x.MnozstviEvidencni + x.MnozstviEvidenciKorekce - x.MnozstviSkutecne - x.MnozstviSkutecneKorekce) * -1 * x.CenaSklad, 2) : 0); }

        /// <summary>
        /// Evaluated from the alias as surplus minus shortage, so a negative value means net loss.
        /// Example: 6.00 − 37.50 = −31.50.
        /// </summary>
        [PersistentAlias(@"CelkemNadbyva-CelkemChybi")]
        [AXBindable("Rozdíl")]
        public decimal Rozdil => AXEvaluateAlias<decimal>();

        [Association("InventuraZasob-Radky"), AXBindable("Řádky"), PevnaVazba]
        public XPCollection<RadekInventuryZasob> Radky { get { return GetCollection<RadekInventuryZasob>(nameof(Radky)); } }

        [Association("Inventura-RadkyUzivatele"), AXBindable("Řádky uživatele"), PevnaVazba]
        public XPCollection<RadekInventuryZasobUzivatele> RadkyUzivatele { get { return GetCollection<RadekInventuryZasobUzivatele>(nameof(RadkyUzivatele)); } }
        public InventuraZasob(DevExpress.Xpo.Session session) : base(session) { }
        public InventuraZasob(AXSpace dataSpace) : base(dataSpace) { }

        /// <summary>
        /// Totals come from PozadavkyNaProdukt rather than Radky. The VAT amount is the sum of each
        /// item's gross minus net.
        /// </summary>
        public override void PrepoctiDoklad() {
            CastkaBezDPH = PozadavkyNaProdukt.Sum(p => p.CastkaBezDph);
            CastkaDPH = PozadavkyNaProdukt.Sum(p => p.CastkaSDph - p.CastkaBezDph);
        }


    }
}
