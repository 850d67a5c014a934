/*
 * Vydejka is a document whose product movements (PohybyProduktu) can be filled from three sources:
 * inventory rows, production-order requirements or received orders. It also decides whether it
 * counts as an accounting document and reposts its accounting entries. Warehouses, transfer
 * variant, DL and invoice group are stored through GetMemberValue/SetMemberValue, while Faktura,
 * PrijemZPrevodu and CastkaSkladCelkem are computed. Each loading method suspends change events on
 * the movement collection and resumes them at the end, with a wait window shown around the work.
 * ZuctujDoklad removes existing entries before ZuctujSklady builds new ones, and PrepoctiDoklad
 * raises the change for the computed stock total.
 */
using Torravio.Framework;
using Torravio.Model;
using Torravio.Shared;
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Alvilia.Aplikace
{
    [DataInfo("Výdejka")]
    [Zkratka("VY")]
    public class Vydejka : Doklad
    {
        /// <summary>
        /// The numbers are set explicitly, so reordering the members does not change the value each
        /// one stands for.
        /// </summary>
        public enum PrevodMeziSkladyEnum
        {
            Vše = 0,
            Pouze_Objednavky = 1,
            Pouze_Minima = 2
        }

        private Sklad _NaSklad;
        private Sklad _ZeSkladu;
        private PrevodMeziSkladyEnum _VariantaPrevoduMeziSklady;
        private DodaciList _DL;
        private SkupinaFakturyVystavene _SkupinaFaktury;

        [AXBindable("Na sklad")]
        public Sklad NaSklad
        {
            get { return GetMemberValue(ref _NaSklad); }
            set { SetMemberValue(ref _NaSklad, value); }
        }
        [AXBindable("Ze skladu")]
        public Sklad ZeSkladu
        {
            get { return GetMemberValue(ref _ZeSkladu); }
            set { SetMemberValue(ref _ZeSkladu, value); }
        }
        [AXBindable("Varianta převodu mezi sklady")]
        public PrevodMeziSkladyEnum VariantaPrevoduMeziSklady
        {
            get { return GetMemberValue(ref _VariantaPrevoduMeziSklady); }
            set { SetMemberValue(ref _VariantaPrevoduMeziSklady, value); }
        }
        [AXBindable("DL")]
        public DodaciList DL
        {
            get { return GetMemberValue(ref _DL); }
            set { SetMemberValue(ref _DL, value); }
        }
        [AXBindable("SkupinaFaktury")]
        [NeKopirovat]
        public SkupinaFakturyVystavene SkupinaFaktury
        {
            get { return GetMemberValue(ref _SkupinaFaktury); }
            set { SetMemberValue(ref _SkupinaFaktury, value); }
        }
        /// <summary>
        /// Read-only: it is evaluated from the alias through SkupinaFaktury, so it changes only
        /// when the group or the group's invoice changes.
        /// </summary>
        [AXBindable("Faktura")]
        [PersistentAlias("SkupinaFaktury.Faktura")]
        public FakturaVystavena Faktura
        {
            get { return AXEvaluateAlias<FakturaVystavena>("Faktura"); }
        }
        /// <summary>
        /// The alias takes the VazbaRadkuPrevodky links whose Vydej belongs to this document and
        /// that have a Prijem, then picks the Prijemka with the highest Oid among those receipts;
        /// links to receipts 12 and 15 give receipt 15.
        /// </summary>
        [AXBindable("PR převod")]
        [PersistentAlias("[<Prijemka>][Oid=[<VazbaRadkuPrevodky>][Vydej.Doklad.Oid=^.^.Oid and not IsNull(Prijem)].Max(Prijem.Doklad.Oid)].Single()")]
        public Prijemka PrijemZPrevodu
        {
            get { return AXEvaluateAlias<Prijemka>("PrijemZPrevodu"); }
        }

        public Vydejka(Session session) : base(session)
        { }

        public Vydejka(AXSpace dataSpace) : base(dataSpace)
        { }

        /// <summary>
        /// JeUcetniDoklad is reset to false first. It becomes true only under stock variant
        /// A_třída_1_Zásoby, and only when at least one qualifying movement has a binding found by
        /// MaUcetniVazbuDPMS. When it stays false, DUUP and JeZuctovan are left as they were.
        /// </summary>
        public override void NastavUcetniDoklad()
        {
            JeUcetniDoklad = false;
            if (SupervisorKlasikCore.Nastaveni.VariantaUctovaniZasob == VariantaUctovaniZasobEnum.A_třída_1_Zásoby
                && PohybyProduktu.Any())
            {
                // The bindings are fetched once and reused for every movement checked in the loop.
                var ucetniVazby = DejUcetniVazbyDPMS();
                foreach (var pohyb in PohybyProduktu
                    .Where(x => x.Produkt != null && x.Sklad?.Skupina?.JeNeucetni != true && x.DP != null))
                {
                    if (MaUcetniVazbuDPMS(ucetniVazby, pohyb))
                    {
                        JeUcetniDoklad = true;
                        // One matching movement is enough, so the search stops there.
                        break;
                    }
                }
            }
            if (JeUcetniDoklad)
            {
                DUUP = Datum;
                // JeZuctovan mirrors whether any accounting entries exist yet: none gives false,
                // one or more gives true.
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
        /// PotlacitDoplneniUcetnichZapisu is held true during reposting and set back to its earlier
        /// value before returning. The result is false when ZuctujSklady reports failure, and
        /// JeZuctovan takes the same value.
        /// </summary>
        public override bool ZuctujDoklad(ref string chyby)
        {
            var oldcfg = PotlacitDoplneniUcetnichZapisu;
            PotlacitDoplneniUcetnichZapisu = true;
            chyby = "";
            var ok = true;
            // All current entries are deleted first, so ZuctujSklady builds the set from nothing
            // rather than adding to old rows.
            Session.Delete(UcetniZapisy);
            ok &= ZuctujSklady(ref chyby);
            // The blue-entry recalculation runs only after a successful posting.
            if (ok)
            {
                PrepoctiModryUcetniZapis(-1);
            }
            JeZuctovan = ok;
            PotlacitDoplneniUcetnichZapisu = oldcfg;
            return ok;
        }

        /// <summary>
        /// defaultDP and defaultSklad live only in memory (NonPersistent) and bypass
        /// GetMemberValue/SetMemberValue.
        /// </summary>
        private DruhPohybuMaterialu _defaultDP;
        [AXBindable("defaultDP")]
        [NonPersistent]
        public DruhPohybuMaterialu defaultDP
        {
            get { return _defaultDP; }
            set { _defaultDP = value; }
        }

        private Sklad _defaultSklad;
        [AXBindable("defaultSklad")]
        [NonPersistent]
        public Sklad defaultSklad
        {
            get { return _defaultSklad; }
            set { _defaultSklad = value; }
        }

        /// <summary>
        /// The alias sums CastkaNaklad in the database and gives 0 when there are no rows. The
        /// getter sums the in-memory collection instead, so unsaved movements count: amounts 100.50
        /// and -20 give 80.50, and an empty collection gives 0.
        /// </summary>
        [AXBindable("Částka sklad celkem", "n2")]
        [PersistentAlias("IsNull([<PohybProduktu>][Doklad.Oid = ^.Oid].sum(CastkaNaklad),0)")]
        public decimal CastkaSkladCelkem
        {
            get
            {
                return PohybyProduktu.Sum(x => x.CastkaNaklad);
            }
        }

        /// <summary>
        /// Replaces every movement with one per row of the given inventory whose product is a stock
        /// item and whose Rozdil is nonzero, ordered by product code. Each row used also sets its
        /// inventory's Vydejka to this document. The cost price is fixed (PevnaCenaNaklad), taken
        /// from CenaSklad when it is nonzero and the product is not a rental item. Stredisko,
        /// Cinnost and Zakazka are applied only when passed.
        /// </summary>
        public void NactiPohybyZInventury(int KlicInventuryKNacteni, DruhPohybuMaterialu dp, Stredisko stredisko, Cinnost cinnost, Zakazka zakazka, bool vcetnePrebytku = true)
        {
            var radkyInventury = Session.Query<RadekInventuryZasob>().Where(x => x.Inventura.Oid == KlicInventuryKNacteni);

            // If the rule object for PohybProduktu is a PohybyProduktuValidace, it loads warehouse
            // prices for the session before any movement is created; any other rule type skips
            // this.
            var pohybyValidace = DatovyProstor.GetIAXObjectRules(typeof(PohybProduktu)) as PohybyProduktuValidace;
            pohybyValidace?.NactiSkladoveCeny(Session);

            // Existing movements are removed, so the document holds only what this inventory
            // yields.
            Session.Delete(PohybyProduktu);

            DatovyProstor.NeaktualizujPrubezneNapoctoveKarty = true;

            PohybyProduktu.SuspendChangedEvents();
            var x_pos = 0;
            // The total for the progress text comes from a separate count with the same filter as
            // the loop.
            var x_pocet = radkyInventury.Count(x => x.Produkt != null && x.Produkt.JeSkladovaPolozka && x.Rozdil != 0);
            foreach (var radek in radkyInventury.Where(x => x.Produkt != null && x.Produkt.JeSkladovaPolozka && x.Rozdil != 0).OrderBy(x => x.Produkt.Kod))
            {
                // Both data-space flags are set again on every row, and this method does not set
                // them back.
                DatovyProstor.NeaktualizujPrubezneNapoctoveKarty = true;
                DatovyProstor.NotifyCalculatedFields = false;
                // Surplus rows (Rozdil above 0) are skipped unless vcetnePrebytku is true.
                if (vcetnePrebytku || radek.Rozdil <= 0)
                {
                    if (radek.Inventura != null)
                        radek.Inventura.Vydejka = this;
                    var novyPohyb = new PohybProduktu(Session);
                    PohybyProduktu.Add(novyPohyb);
                    if (dp != null)
                        novyPohyb.DP = dp;
                    novyPohyb.Sklad = radek.Sklad;
                    novyPohyb.PevnaCenaNaklad = true;
                    novyPohyb.Produkt = radek.Produkt;
                    if (radek.Serie != null)
                        novyPohyb.Serie = radek.Serie;
                    if (radek.Lokace != null)
                        novyPohyb.Lokace = radek.Lokace;
                    // The sign is flipped: a shortage of Rozdil -3 issues Mnozstvi 3, while a
                    // surplus of +2 gives -2.
                    novyPohyb.Mnozstvi = -1 * radek.Rozdil;
                    if (radek.CenaSklad != 0 && !radek.Produkt.JePolozkaPujcovny)
                        novyPohyb.CenaNaklad = radek.CenaSklad;
                    if (stredisko is not null)
                        novyPohyb.Stredisko = stredisko;
                    if (cinnost is not null)
                        novyPohyb.Cinnost = cinnost;
                    if (zakazka is not null)
                        novyPohyb.Zakazka = zakazka;

                    x_pos++;
                    // Progress updates every tenth created movement, for example "20/57".
                    if (x_pos % 10 == 0)
                        SupervisorCore.ShowWaitWindow($"{x_pos}/{x_pocet}");
                }
            }
            SupervisorCore.HideWaitForm();
            PohybyProduktu.ResumeChangedEvents();
        }

        /// <summary>
        /// Appends movements for Výdej-side requirement rows of the given documents that are not
        /// Vybaveno and have Mnozstvi above 0, ordered by document number and row number. Existing
        /// movements are kept, and each new one is linked back to its row through Pozadavek.
        /// </summary>
        public void NactiPohybyZVyrobnichPrikazu(System.Collections.Generic.IEnumerable<int> KliceVPKNacteni)
        {
            SupervisorCore.ShowWaitWindow($"Načítám řádky z výrobního příkazu");
            PohybyProduktu.SuspendChangedEvents();
            // The DruhPohybuMaterialu with Kod "60" is looked up once and reused; if none exists,
            // the value is null.
            var defaultDpMaterialovehoProVyprodukovani = Session.Query<DruhPohybuMaterialu>().FirstOrDefault(x => x.Kod == "60");

            foreach (var radek in Session.Query<PozadavekNaProdukt>()
                .Where(x => KliceVPKNacteni.Contains(x.Doklad.Oid) && x.Strana == DruhPrijemVydejEnum.Výdej && !x.Vybaveno)
                .OrderBy(x => x.Doklad.Cislo)
                .ThenBy(x => x.CisloRadku))
            {
                if (radek.Mnozstvi > 0)
                {
                    var novyPohyb = new PohybProduktu(Session);
                    PohybyProduktu.Add(novyPohyb);
                    novyPohyb.Sklad = radek.Sklad;
                    // The default applies only when the new movement still has no DP after being
                    // added and given its warehouse.
                    if (novyPohyb.DP == null)
                        novyPohyb.DP = defaultDpMaterialovehoProVyprodukovani;
                    novyPohyb.Produkt = radek.Produkt;
                    novyPohyb.Text1 = radek.Text1;
                    novyPohyb.Text2 = radek.Text2;
                    novyPohyb.Mnozstvi = radek.Mnozstvi;
                    if (radek.Serie != null)
                    {
                        // A series already on the new movement is deleted from the session before
                        // the row's series replaces it.
                        if (novyPohyb.Serie != null)
                            novyPohyb.Serie.Delete();
                        novyPohyb.Serie = radek.Serie;
                    }
                    
                    // Stredisko and Cinnost are copied even when the row's values are null.
                    novyPohyb.Stredisko = radek.Stredisko;
                    novyPohyb.Cinnost = radek.Cinnost;

                    novyPohyb.Pozadavek = radek;
                }
            }
            SupervisorCore.HideWaitForm();
            PohybyProduktu.ResumeChangedEvents();
        }

        /// <summary>
        /// Loads order rows that are not Vybaveno and either have a non-stock product or a nonzero
        /// confirmed quantity; rows without a product are skipped. A row already linked by
        /// Pozadavek is skipped, so repeated calls do not duplicate it. Any exception is shown
        /// instead of rethrown, and the wait form and change events are restored either way.
        /// </summary>
        public void NactiPohybyZObjednavekDoslych(System.Collections.Generic.IEnumerable<int> KliceObjenavekKNacteni, ref string textChyby, int? zeskladu = null)
        {
            SupervisorCore.ShowWaitWindow($"Načítám podklady k vyskladnení");
            PohybyProduktu.SuspendChangedEvents();
            try
            {
                var i = true;

                var radky = Session.Query<PozadavekNaProdukt>()
                        .Where(x => KliceObjenavekKNacteni.Contains(x.Doklad.Oid)
                       && !x.Vybaveno
                       && (x.Produkt == null || !x.Produkt.JeSkladovaPolozka || x.PotvrzeneMnozstvi != 0))
                        .OrderBy(x => x.Doklad.Cislo)
                        .ThenBy(x => x.CisloRadku);
                BLRezervace rezervace = null;
                foreach (var radek in radky.Where(x => x.Produkt != null))
                {
                    // The reservation helper is created on the first row with a product, and loads
                    // stock cards for the first row's document in the query.
                    if (rezervace == null)
                    {
                        rezervace = BLRezervace.DejBLRezervaci(Space, null);
                        rezervace.NactiSkladoveKartyProDoklad(radky.FirstOrDefault()?.Doklad);
                    }

                    if (!PohybyProduktu.Any(x => x.Pozadavek?.Oid == radek.Oid))
                    {
                        // HS_Obj and Mena come from the received order on the first processed row,
                        // or on every row while PravniSubjekt is null.
                        if ((PravniSubjekt == null || i) && radek.Doklad is ObjednavkaDosla obj)
                        {
                            // NacitaniObjednavky is raised on the validation object while the
                            // order header is copied, and lowered right after.
                            var valObchoj = DejValidace<VydejkaValidace>();
                            if (valObchoj != null)
                                valObchoj.NacitaniObjednavky = true;
                            HS_Obj = obj.HS_Obj;
                            Mena = obj.Mena;
                            if (valObchoj != null)
                                valObchoj.NacitaniObjednavky = false;
                        }
                        i = false;
                        // When zeskladu is given, that warehouse replaces the row's own for newly
                        // created movements.
                        var sklad = zeskladu.HasValue ? Session.GetObjectByKey<Sklad>(zeskladu.Value) : null;


                        // A movement with the same product and no Pozadavek is reused and linked
                        // instead of adding a second one.
                        var existujiciPohyb = PohybyProduktu
                            .FirstOrDefault(x => x.Pozadavek == null && x.Produkt?.Oid == radek.Produkt?.Oid);

                        if (existujiciPohyb == null)
                        {
                            existujiciPohyb = new PohybProduktu(Session);
                            PohybyProduktu.Add(existujiciPohyb);
                            existujiciPohyb.Sklad = sklad ?? radek.Sklad;
                            existujiciPohyb.Produkt = radek.Produkt;
                            existujiciPohyb.Text1 = radek.Text1;
                            existujiciPohyb.Text2 = radek.Text2;
                            existujiciPohyb.Poznamka = radek.Poznamka;
                            if (radek.Serie != null)
                                existujiciPohyb.Serie = radek.Serie;

                            if (radek.Produkt != null && radek.Produkt.JeSkladovaPolozka)
                                existujiciPohyb.Mnozstvi = radek.PotvrzeneMnozstvi;
                            else
                                existujiciPohyb.Mnozstvi = radek.PotvrzeneMnozstvi;
                            // A row that heads its own set makes the movement head itself.
                            // Otherwise the movement points to the DodanoRadek of the row's set
                            // head, or to null.
                            if (radek.RadekSady == radek)
                                existujiciPohyb.RadekSady = existujiciPohyb;
                            else existujiciPohyb.RadekSady = radek.RadekSady?.DodanoRadek;

                            existujiciPohyb.SkupinaDPH = radek.SkupinaDPH;
                            existujiciPohyb.Zakazka = radek.Zakazka;
                        }
                        // Link and sale prices are written on both reused and new movements.
                        existujiciPohyb.Pozadavek = radek;
                        existujiciPohyb.CenaVynos = radek.CenaVynos;
                        existujiciPohyb.Sleva = radek.Sleva;
                        existujiciPohyb.Sleva2 = radek.Sleva2;
                        existujiciPohyb.CastkaVynos = radek.CastkaVynos;
                    }
                }
                // Once all rows are in place, each movement that heads its own set raises a
                // Mnozstvi change.
                foreach (var pohyb in PohybyProduktu.Where(x => x.RadekSady == x))
                {
                    pohyb.TriggerPropertyChanged("Mnozstvi");
                }

            }
            catch (Exception e)
            {
                SupervisorCore.ShowException(e);
            }
            SupervisorCore.HideWaitForm();
            PohybyProduktu.ResumeChangedEvents();
        }

        public override void PrepoctiDoklad()
        {
            base.PrepoctiDoklad();
            // CastkaSkladCelkem has no setter to raise its own change, so it is announced here
            // after the base recalculation.
            TriggerPropertyChanged("CastkaSkladCelkem");
        }
    }
}
