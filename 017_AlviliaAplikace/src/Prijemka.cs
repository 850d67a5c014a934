/*
 * Builds and maintains goods-receipt documents: it creates PohybyProduktu rows from issued
 * purchase orders, production orders, incoming orders, inventory differences and received
 * invoices, and it pairs existing rows with open order lines and invoice lines. When quantities
 * differ, pairing splits a row, and sometimes an invoice line, so that each part carries one link.
 * Most bulk loaders show a wait window and suspend the collection's change events, then hide the
 * window and resume events once all rows are built. PrepoctiDoklad spreads non-stock amounts over
 * stock rows as cost, and ZuctujDoklad may pair invoices before posting. Two static batch routines
 * apply the pairing or the invoice backfill to many receipts in one data space, saving after each
 * receipt.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using Torravio.Shared;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using static Torravio.Framework.SupervisorCore;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Adds to Doklad: Intrastat delivery fields, a link to a received invoice, a link to a
    /// transfer delivery note, a computed link to the issue document of a transfer, and
    /// non-persistent defaults used while rows are entered.
    /// </summary>
    [DataInfo("Příjemka")]
    [Zkratka("PR")]
    public class Prijemka : Doklad
    {
        public Prijemka(Session session) : base(session) { }
        public Prijemka(AXSpace dataSpace) : base(dataSpace) { }


        [AXBindable("Dodací podmínky")]
        public DodaciPodminkyIntrastat DodaciPodminky { get => GetMemberValue(ref _DodaciPodminky); set => SetMemberValue(value, ref _DodaciPodminky); }

        private DodaciPodminkyIntrastat _DodaciPodminky;

        [AXBindable("Charakter transakce")]
        public TransakceIntrastat Transakce { get => GetMemberValue(ref _transakce); set => SetMemberValue(value, ref _transakce); }
        private TransakceIntrastat _transakce;

        [AXBindable("Druh dopravy")]
        public DruhDopravyIntrastat DruhDopravy { get => GetMemberValue(ref _DruhDopravy); set => SetMemberValue(value, ref _DruhDopravy); }
        private DruhDopravyIntrastat _DruhDopravy;

        /// <summary>
        /// This property, defaultSklad and SkupinaFaktury are NonPersistent. They live only on the
        /// in-memory object and are not stored with the document.
        /// </summary>
        [AXBindable("defaultDP")]
        [NonPersistent]
        public DruhPohybuMaterialu defaultDP { get => GetMemberValue(ref _defaultDP); set => SetMemberValue(value, ref _defaultDP); }
        private DruhPohybuMaterialu _defaultDP;

        [AXBindable("defaultSklad")]
        [NonPersistent]
        public Sklad defaultSklad { get => GetMemberValue(ref _defaultSklad); set => SetMemberValue(value, ref _defaultSklad); }
        private Sklad _defaultSklad;


        [AXBindable("SkupinaFaktury")]
        [NonPersistent]
        public SkupinaFakturyDosle SkupinaFaktury { get => GetMemberValue(ref _SkupinaFaktury); set => SetMemberValue(value, ref _SkupinaFaktury); }
        private SkupinaFakturyDosle _SkupinaFaktury;

        /// <summary>
        /// The header-level received invoice. JePotvrzovaci depends on it,
        /// DoplFakturuDoRadkuPrijemky copies it onto rows that have none, and
        /// NactiPohybyZFakturyDosle sets it from the first invoice it loads.
        /// </summary>
        [AXBindable("Faktura")]
        [NeKopirovat]
        public FakturaDosla FakturaDosla { get => GetMemberValue(ref _FakturaDosla); set => SetMemberValue(value, ref _FakturaDosla); }

        /// <summary>
        /// A receipt tied to a received invoice: its prices and exchange rate are the ones the invoice
        /// confirms.
        /// </summary>
        [NonPersistent]
        public bool JePotvrzovaci => FakturaDosla != null;
        private FakturaDosla _FakturaDosla;

        [AXBindable("DL převod")]
        public DodaciList DLprevod { get => GetMemberValue(ref _DLprevod); set => SetMemberValue(value, ref _DLprevod); }
        private DodaciList _DLprevod;

        /// <summary>
        /// A plain auto-property. Unlike the other members, it does not go through
        /// GetMemberValue/SetMemberValue, so it has no backing field handled by the base class.
        /// </summary>
        [AXBindable("CenikKAktualizaci")]
        [NonPersistent]
        public CenikNaObdobi CenikKAktualizaci { get; set; }

        /// <summary>
        /// Computed by XPO from the alias and not stored. Among the transfer-line links whose
        /// receipt row belongs to this document and which have an issue row, the alias takes the
        /// highest issue-document Oid and returns that Vydejka.
        /// </summary>
        [AXBindable("VY převod")]
        [PersistentAlias("[<Vydejka>][Oid=[<VazbaRadkuPrevodky>][Prijem.Doklad.Oid=^.^.Oid and not IsNull(Vydej)].Max(Vydej.Doklad.Oid)].Single()")]
        public Vydejka VydejZPrevodu => AXEvaluateAlias<Vydejka>(nameof(VydejZPrevodu));

        #region NactiPohyby

        /// <summary>
        /// Loads rows from the lines of the chosen issued orders. With jensparovat false, it adds a
        /// new row for each line that still has a quantity left. With jensparovat true, it creates
        /// no rows of its own: it only attaches order lines to existing unlinked rows of the same
        /// product, and it splits off any surplus.
        /// </summary>
        public void NactiPohybyZObjednavekVystavenych(IEnumerable<int> KliceObjenavekKNacteni, bool jensparovat = false)
        {
            SupervisorCore.ShowWaitWindow("Načítám podklady k příjmu");
            PohybyProduktu.SuspendChangedEvents();
            // Sorting by order number and then by line number makes the lines apply in document
            // order. The query runs once for the Select below and again for the foreach.
            var objednavky = new XPQuery<PozadavekNaProdukt>(Session).Where(x => KliceObjenavekKNacteni.Contains(x.Doklad.Oid)).OrderBy(x => x.Doklad.Cislo).ThenBy(x => x.CisloRadku);
            var vybranezakazky = objednavky.Select(r => r.Zakazka).Distinct().ToList();
            // The contract is copied only when all chosen lines share exactly one distinct
            // Zakazka. A mix of lines with and without a contract counts as two values, so the
            // contract stays unchanged.
            if (vybranezakazky.Count == 1)
                Zakazka = vybranezakazky.FirstOrDefault();
            foreach (var radekOV in objednavky)
            {
                // An empty receipt takes its header from the document of the first order line.
                // Every later line must then come from the same legal subject.
                if (Subjekt == null)
                {
                    Subjekt = radekOV.Doklad.PravniSubjekt;
                    PravniSubjektJmeno = radekOV.Doklad.PravniSubjektJmeno;
                    ProvozovnaKontaktniOsoba = radekOV.Doklad.ProvozovnaKontaktniOsoba;
                    HS_Obj = radekOV.Doklad.HS_Obj;
                    ObchodniZastupce = radekOV.Doklad.ObchodniZastupce;
                    ZpusobUhrady = radekOV.Doklad.ZpusobUhrady;
                    ZpusobDodani = radekOV.Doklad.ZpusobDodani;
                    Mena = radekOV.Doklad.Mena;
                    Popis = radekOV.Doklad.Popis;
                }
                else
                {
                    // A line from another supplier gets a message and produces no row. The loop
                    // then moves on to the next line.
                    if (Subjekt != radekOV.Doklad.PravniSubjekt)
                    {
                        SupervisorCore.ShowDialogMessage($"Řádek objednávky {radekOV.Doklad} nepřevzat, jiný dodavatel");
                        continue;
                    }
                }
                // This is the quantity still to be received. For example, 10 confirmed and 4
                // delivered leaves 6. A result of zero or less makes the line produce nothing.
                var zbyvajicimnozstvi = radekOV.PotvrzeneMnozstvi - radekOV.DodanoMnozstvi;
                if (zbyvajicimnozstvi > 0)
                {
                    // In pairing mode, the first row of the same product with no order link is
                    // reused. If none is found, radekPPR stays null and the line is skipped,
                    // because this mode never creates a row.
                    var radekPPR = jensparovat ? PohybyProduktu.FirstOrDefault(x => x.Produkt?.Oid == radekOV.Produkt?.Oid && x.Pozadavek == null) : null;
                    if (!jensparovat && radekPPR == null)
                    {
                        radekPPR = new PohybProduktu(Session);
                        PohybyProduktu.Add(radekPPR);
                    }
                    if (radekPPR != null)
                    {
                        radekPPR.Sklad = radekOV.Sklad;
                        radekPPR.Produkt = radekOV.Produkt;
                        radekPPR.Text1 = radekOV.Text1;
                        radekPPR.Text2 = radekOV.Text2;
                        if (jensparovat)
                        {
                            // A row larger than the remainder is cut down. For example, a row of
                            // 10 against a remainder of 4 becomes 4, and a new unlinked row of 6
                            // keeps the order's price and discounts.
                            if (radekPPR.Mnozstvi > zbyvajicimnozstvi)
                            {
                                // The leftover row has no Pozadavek. Because it sits in
                                // PohybyProduktu, a later order line for the same product can pick
                                // it up through the FirstOrDefault search above.
                                var nesparovanyradek = new PohybProduktu(Session);
                                PohybyProduktu.Add(nesparovanyradek);
                                nesparovanyradek.Sklad = radekOV.Sklad;
                                nesparovanyradek.Produkt = radekOV.Produkt;
                                nesparovanyradek.Mnozstvi = radekPPR.Mnozstvi - zbyvajicimnozstvi;
                                nesparovanyradek.CenaVynos = radekOV.CenaVynos;
                                nesparovanyradek.Sleva = radekOV.Sleva;
                                nesparovanyradek.Sleva2 = radekOV.Sleva2;
                                radekPPR.Mnozstvi = zbyvajicimnozstvi;
                            }
                        }
                        else
                        {
                            radekPPR.Mnozstvi = zbyvajicimnozstvi;
                        }
                        radekPPR.CenaVynos = radekOV.CenaVynos;
                        radekPPR.Sleva = radekOV.Sleva;
                        radekPPR.Sleva2 = radekOV.Sleva2;
                        if (radekOV.Serie != null)
                        {
                            // The row's previous Serie object is deleted before the order line's
                            // series replaces it.
                            if (radekPPR.Serie != null) ((XPBaseObject)radekPPR.Serie).Delete();
                            radekPPR.Serie = radekOV.Serie;
                        }
                        // The configuration is created or reset first, so that the copy below has
                        // a target. The copy runs only when both the order line and the row have a
                        // configuration.
                        if ((radekPPR.Produkt != null) && (radekPPR.Produkt.Konfigurovat))
                        {
                            PripravKonfiguraciPrijmu(radekPPR);
                        }
                        if ((radekOV.Konfigurace != null) && (radekPPR.Konfigurace != null))
                        {
                            PolozkaKonfigurace.ZkopirujKonfiguraci(radekOV.Konfigurace, radekPPR.Konfigurace);
                        }
                        // Setting Pozadavek marks the row as paired. Every pairing search in this
                        // class looks only for rows where Pozadavek is null.
                        radekPPR.Pozadavek = radekOV;
                        radekPPR.Zakazka = radekOV.Zakazka;
                    }
                }
            }
            // The wait window is hidden before events resume, as in the other loaders.
            SupervisorCore.HideWaitForm();
            PohybyProduktu.ResumeChangedEvents();
        }

        /// <summary>
        /// A batch routine. It pairs every recent receipt that still has unlinked purchase stock
        /// rows, using one data space for all receipts.
        /// </summary>
        [GodFunction]
        public static void AutomatickeSparovaniPrijmuNaObjednavky()
        {
            using (var uow = new DatovyProstor<Prijemka>("automatickeparovani"))
            {
                // The window is one year back from the current moment. The condition on x.Datum
                // sits inside Any, but it tests the receipt, not the row.
                var datumod = DateTime.Now.AddYears(-1);
                var prijemky = uow.Query<Prijemka>().Where(x => x.PohybyProduktu.Any(y => y.DP.JeNakup && y.JeSkladovaPolozka && y.Pozadavek == null && y.Mnozstvi > 0 && x.Datum >= datumod)).ToArray();
                int celkem = prijemky.Length;
                int zpracovano = 0;
                foreach (var dpekuakt in prijemky)
                {
                    zpracovano++;
                    SupervisorCore.ShowWaitWindow(zpracovano + "/" + celkem);
                    // Called with no argument, this binds to the int? overload: pairing by product
                    // with no supplier filter. For a receipt that is still in progress, that
                    // overload asks the user a question, once per such receipt.
                    dpekuakt.NactiPohybyZObjednavekVystavenych();
                    // Each receipt is saved right after it is paired. A failed save shows the
                    // exception, and the loop goes on to the next receipt.
                    if (!uow.Save())
                        SupervisorCore.ShowException(uow.Exception);
                }
            }
        }

        /// <summary>
        /// Pairs this receipt's unlinked purchase stock rows with open lines of issued orders,
        /// product by product. When dodavatelOid is set, only that supplier's orders are used.
        /// </summary>
        public void NactiPohybyZObjednavekVystavenych(int? dodavatelOid = null)
        {
            // A receipt in progress is finished first, if the user agrees. If the user declines,
            // the method returns before any pairing and before events are suspended.
            if (JeRozpracovan)
            {
                if (SupervisorCore.ShowDialogMessage("Příjemka je rozpracována, přejete si pořízení příjemky dokončit?", "Dotaz", AXDialogButtons.YesNo) == AXDialogResultEnum.Yes)
                {
                    JeRozpracovan = false;
                    foreach (var radek in PohybyProduktu)
                    {
                        // Rows left at zero take the requested quantity. For example, Pozadovano 5
                        // with Mnozstvi 0 becomes 5. Rows that already have a quantity are kept.
                        if (radek.Mnozstvi == 0 && radek.Pozadovano > 0)
                        {
                            radek.Mnozstvi = radek.Pozadovano;
                        }
                    }
                }
                else
                    return;
            }
            SupervisorCore.ShowWaitWindow("Načítám podklady k spárování příjmů");
            PohybyProduktu.SuspendChangedEvents();
            // Candidate products come from rows with no order link that are purchase movements and
            // are not marked as non-stock. This is a deferred query over the collection, so it is
            // evaluated again when used below.
            var oids = PohybyProduktu.Where(x => x.Pozadavek == null && x.Produkt != null && x.DP != null && x.DP.JeNakup && !x.NeskladovyPohyb).Select(x => x.Produkt.Oid).Distinct();
            if (oids.Any())
            {
                // Only open order lines qualify: no delivery row, not closed, a positive confirmed
                // quantity, the receipt side, and an order not dated after this receipt.
                var objednavky = new XPQuery<PozadavekNaProdukt>(Session).Where(x => oids.Contains(x.Produkt.Oid)).Where(x => x.DodanoRadek == null && !x.Uzavreno && x.PotvrzeneMnozstvi > 0 && x.Strana == DruhPrijemVydejEnum.Příjem && x.Doklad.Datum <= Datum);
                // A null or zero dodavatelOid fails the > 0 test, so the supplier filter is not
                // applied and all suppliers' orders qualify.
                if (dodavatelOid > 0) objednavky = objednavky.Where(x => x.Doklad.Subjekt.Oid == dodavatelOid);
                // Lower order numbers are paired first, so older orders take the receipt rows
                // before newer ones.
                objednavky = objednavky.OrderBy(r => r.Doklad.Cislo).ThenBy(x => x.CisloRadku);
                foreach (var radekOV in objednavky)
                {
                    sparujradek(radekOV);
                }
            }
            SupervisorCore.HideWaitForm();
            PohybyProduktu.ResumeChangedEvents();
        }
        /// <summary>
        /// Links one order line to the first matching unlinked purchase row, splitting that row
        /// when it is larger than the quantity to pair. An mnozstvi of 0 means the order line's
        /// remaining quantity. Recursive calls pass the part not yet covered.
        /// </summary>
        private void sparujradek(PozadavekNaProdukt radekOV, double mnozstvi = 0, bool zohlednovatsklad = false)
        {
            if (mnozstvi == 0)
                mnozstvi = radekOV.PotvrzeneMnozstvi - radekOV.DodanoMnozstvi;
            if (mnozstvi > 0)
            {
                PohybProduktu radekPPR;
                // With zohlednovatsklad, the warehouse must match as well. The calls shown here
                // leave it false, so only the product is matched.
                if (zohlednovatsklad)
                    radekPPR = PohybyProduktu.FirstOrDefault(x => x.DP?.JeNakup == true && x.Sklad?.Oid == radekOV?.Sklad?.Oid && x.Produkt?.Oid == radekOV.Produkt?.Oid && x.Pozadavek == null && x.NeskladovyPohyb == false);
                else
                    radekPPR = PohybyProduktu.FirstOrDefault(x => x.DP?.JeNakup == true && x.Produkt?.Oid == radekOV.Produkt?.Oid && x.Pozadavek == null && x.NeskladovyPohyb == false);
                if (radekPPR == null)
                    return;
                radekPPR.Text1 = radekOV.Text1;
                radekPPR.Text2 = radekOV.Text2;
                // Example: a row of 10 against 6 still open becomes 6, and a new unlinked row of 4
                // inherits the warehouse, location, price, discounts and the received invoice.
                if (radekPPR.Mnozstvi > mnozstvi)
                {
                    var nesparovanyradek = new PohybProduktu(Session);
                    PohybyProduktu.Add(nesparovanyradek);
                    nesparovanyradek.Produkt = radekOV.Produkt;
                    nesparovanyradek.Sklad = radekPPR.Sklad;
                    nesparovanyradek.Lokace = radekPPR.Lokace;
                    nesparovanyradek.Mnozstvi = radekPPR.Mnozstvi - mnozstvi;
                    nesparovanyradek.CenaVynos = radekPPR.CenaVynos;
                    nesparovanyradek.Sleva = radekPPR.Sleva;
                    nesparovanyradek.Sleva2 = radekPPR.Sleva2;
                    radekPPR.Mnozstvi = mnozstvi;
                    if (radekPPR.FakturaDosla != null)
                        nesparovanyradek.FakturaDosla = radekPPR.FakturaDosla;
                    // If the row was already invoiced, the invoice line may need the same split,
                    // so that each part of the row keeps its own invoice line.
                    if (radekPPR.VyfakturovanoRadek != null)
                    {
                        var puvrordradfaktury = radekPPR.VyfakturovanoRadek;
                        var faktura = puvrordradfaktury.Faktura;
                        var cislodalsihoradku = 0;
                        // The new invoice line is numbered one past the highest existing line
                        // number. An invoice with no lines gives number 1.
                        if (faktura.Radky.Count > 0)
                            cislodalsihoradku = faktura.Radky.Max(x => x.CisloRadku);
                        // The invoice line is split only when it is larger than the leftover row.
                        // Continuing the example, leftover 4 is less than an invoice line of 10,
                        // so a new invoice line of 10 − 6 = 4 is created and the original line
                        // becomes 6.
                        if (nesparovanyradek.Mnozstvi < puvrordradfaktury.Mnozstvi)
                        {
                            var nesparovanyradekfaktury = new RadekFakturyDosle(Session);
                            faktura.Radky.Add(nesparovanyradekfaktury);
                            nesparovanyradekfaktury.CisloRadku = cislodalsihoradku + 1;
                            nesparovanyradekfaktury.Produkt = puvrordradfaktury.Produkt;
                            nesparovanyradekfaktury.Text = puvrordradfaktury.Text;
                            nesparovanyradekfaktury.ParovaciKlic = puvrordradfaktury.ParovaciKlic;
                            nesparovanyradekfaktury.Stredisko = puvrordradfaktury.Stredisko;
                            nesparovanyradekfaktury.Zakazka = puvrordradfaktury.Zakazka;
                            nesparovanyradekfaktury.Poznamka = puvrordradfaktury.Poznamka;
                            nesparovanyradekfaktury.Skupina = puvrordradfaktury.Skupina;
                            nesparovanyradekfaktury.Cinnost = puvrordradfaktury.Cinnost;
                            nesparovanyradekfaktury.Mnozstvi = puvrordradfaktury.Mnozstvi - radekPPR.Mnozstvi;
                            nesparovanyradekfaktury.Cena = puvrordradfaktury.Cena;
                            // The amount is recomputed as price times quantity for both halves.
                            // Mnozstvi is double, so it is cast to decimal for the multiplication.
                            nesparovanyradekfaktury.Castka = nesparovanyradekfaktury.Cena * (decimal)nesparovanyradekfaktury.Mnozstvi;
                            nesparovanyradekfaktury.Ucet = puvrordradfaktury.Ucet;
                            nesparovanyradekfaktury.SkupinaDPH = puvrordradfaktury.SkupinaDPH;
                            // The new line copies the original's Prijemka before the original line
                            // is pointed at this row's document below.
                            nesparovanyradekfaktury.Prijemka = puvrordradfaktury.Prijemka;

                            puvrordradfaktury.Mnozstvi = radekPPR.Mnozstvi;
                            puvrordradfaktury.Castka = puvrordradfaktury.Cena * (decimal)puvrordradfaktury.Mnozstvi;
                            // The cast assumes the row's Doklad is a Prijemka. Any other document
                            // type throws here.
                            puvrordradfaktury.Prijemka = (Prijemka)radekPPR.Doklad;

                            // The new invoice line and the leftover row are linked to each other
                            // in both directions.
                            nesparovanyradekfaktury.PrijatoRadek = nesparovanyradek;
                            nesparovanyradek.VyfakturovanoRadek = nesparovanyradekfaktury;
                        }
                    }
                }
                if (radekOV.Serie != null)
                {
                    if (radekPPR.Serie != null) ((XPBaseObject)radekPPR.Serie).Delete();
                    radekPPR.Serie = radekOV.Serie;
                }
                radekPPR.Pozadavek = radekOV;
                // A row smaller than the quantity being paired leaves a remainder, which goes to
                // the next unlinked row. Example: 8 open against rows of 5 and 5. The first row
                // takes 5, the recursion pairs 3, the second row is split into 3 and 2, and the
                // recursion ends. Each step links a row, so the search shrinks until no row is
                // found.
                if (mnozstvi > radekPPR.Mnozstvi)
                    sparujradek(radekOV, mnozstvi - radekPPR.Mnozstvi);
            }
        }

        /// <summary>
        /// Gathers non-stock receipt rows from any document that already carry a received invoice,
        /// and hands their invoices over to this receipt's invoice-less purchase rows of the same
        /// product.
        /// </summary>
        public void NactiNeskladovePohyby(int? dodavatelOid = null)
        {
            SupervisorCore.ShowWaitWindow("Načítám podklady k spárování příjmů");
            PohybyProduktu.SuspendChangedEvents();
            // The condition (Strana == Příjem) == true is just the receipt-side test. Only the
            // distinct product Oids are kept, materialised as a list.
            var oids = new XPQuery<PohybProduktu>(Session).Where(x => x.NeskladovyPohyb == true && x.Produkt != null && x.Strana == DruhPrijemVydejEnum.Příjem == true && x.FakturaDosla != null).Select(x => x.Produkt.Oid).Distinct().ToList();
            if (oids.Any())
            {
                // The source rows are limited to documents not dated after this receipt and, when
                // dodavatelOid is positive, to that supplier. They are taken in document and line
                // order.
                var radkyPR = new XPQuery<PohybProduktu>(Session).Where(x => oids.Contains(x.Produkt.Oid) && x.NeskladovyPohyb == true && x.FakturaDosla != null && x.Strana == DruhPrijemVydejEnum.Příjem && x.Doklad.Datum <= Datum);
                if (dodavatelOid > 0) radkyPR = radkyPR.Where(x => x.Doklad.Subjekt.Oid == dodavatelOid);
                radkyPR = radkyPR.OrderBy(r => r.Doklad.Cislo).ThenBy(x => x.CisloRadku);
                foreach (var radekPR in radkyPR)
                {
                    SparujNeskladovyRadek(radekPR);
                }
            }
            SupervisorCore.HideWaitForm();
            PohybyProduktu.ResumeChangedEvents();
        }
        /// <summary>
        /// Moves the received invoice from a non-stock row (radekPPR) to the first purchase row of
        /// this receipt with the same product and no invoice. What happens to the source row
        /// depends on how the two quantities compare.
        /// </summary>
        private void SparujNeskladovyRadek(PohybProduktu radekPPR, double mnozstvi = 0)
        {
            if (mnozstvi == 0)
                mnozstvi = radekPPR.Mnozstvi;
            if (mnozstvi > 0)
            {
                PohybProduktu radekPRneskladovy;
                // This search does not check the order link or the non-stock flag. Any purchase
                // row of the product that has no invoice matches.
                radekPRneskladovy = PohybyProduktu.FirstOrDefault(x => x.DP?.JeNakup == true &&  x.Produkt?.Oid == radekPPR.Produkt?.Oid && x.FakturaDosla == null);
                if (radekPRneskladovy == null)
                    return;

                // Equal quantities: the row takes the invoice, and the source row is deleted
                // because it is fully covered.
                if (radekPRneskladovy.Mnozstvi == mnozstvi)
                {
                    //sparovano
                    radekPRneskladovy.FakturaDosla = radekPPR.FakturaDosla;
                    radekPPR.Delete();
                } else
                  if (radekPRneskladovy.Mnozstvi > mnozstvi)
                {
                    radekPRneskladovy.FakturaDosla = radekPPR.FakturaDosla;
                    PohybProduktu nesparovanyradek = new PohybProduktu(Session);
                    PohybyProduktu.Add(nesparovanyradek);
                    nesparovanyradek.Produkt = radekPPR.Produkt;
                    nesparovanyradek.Sklad = radekPRneskladovy.Sklad;
                    nesparovanyradek.Lokace = radekPRneskladovy.Lokace;
                    nesparovanyradek.Mnozstvi = radekPRneskladovy.Mnozstvi - mnozstvi;
                    nesparovanyradek.CenaVynos = radekPRneskladovy.CenaVynos;
                    nesparovanyradek.Sleva = radekPRneskladovy.Sleva;
                    nesparovanyradek.Sleva2 = radekPRneskladovy.Sleva2;
                    nesparovanyradek.FakturaDosla = null;
                    radekPRneskladovy.Mnozstvi = mnozstvi;
                    radekPPR.Delete();
                }
                else
                   if (radekPRneskladovy.Mnozstvi < mnozstvi)
                {
                    radekPRneskladovy.FakturaDosla = radekPPR.FakturaDosla;
                    radekPPR.Mnozstvi = mnozstvi - radekPRneskladovy.Mnozstvi;
                }
            }
        }
        /// <summary>
        /// Pairs this receipt's purchase rows that have no invoice line with the supplier's invoice
        /// lines that are not yet tied to a receipt, product by product, in invoice and line order.
        /// </summary>
        public void NactiNesparovaneRadkyFD(int? dodavatelOid = null)
        {
            SupervisorCore.ShowWaitWindow("Načítám podklady k spárování příjmů");
            PohybyProduktu.SuspendChangedEvents();
            var oids = PohybyProduktu.Where(x => x.VyfakturovanoRadek == null && x.Produkt != null && x.DP?.JeNakup == true).Select(x => x.Produkt.Oid).Distinct();
            if (oids.Any())
            {
                // The supplier is compared to dodavatelOid directly, without the > 0 guard used
                // elsewhere. Lines already assigned to a receipt are skipped.
                var radkyFD = new XPQuery<RadekFakturyDosle>(Session).Where(x => oids.Contains(x.Produkt.Oid) && x.Faktura.Subjekt.Oid == dodavatelOid && x.Prijemka == null).OrderBy(r => r.Faktura.Cislo).ThenBy(x => x.CisloRadku);
                foreach (var radekFD in radkyFD)
                {
                    sparujradekFD(radekFD);
                }
            }
            SupervisorCore.HideWaitForm();
            PohybyProduktu.ResumeChangedEvents();
        }
        /// <summary>
        /// Links one invoice line to the first purchase row of this receipt with the same product
        /// and no invoice line. An mnozstvi of 0 means invoiced minus already received. Recursive
        /// calls pass the part not yet covered.
        /// </summary>
        private void sparujradekFD(RadekFakturyDosle radekFD, double mnozstvi = 0)
        {
            if (mnozstvi == 0)
                mnozstvi = radekFD.Mnozstvi - radekFD.PrijatoMnozstvi;
            if (mnozstvi > 0)
            {
                var radekPR = PohybyProduktu.FirstOrDefault(x => x.DP?.JeNakup == true && x.Produkt?.Oid == radekFD.Produkt?.Oid && x.VyfakturovanoRadek == null);
                if (radekPR == null)
                    return;
                radekPR.Text1 = radekFD.Text;
                // A row larger than the open invoice quantity is cut to that quantity. The rest
                // goes to a new row with no invoice, so it stays available for other invoice
                // lines.
                if (radekPR.Mnozstvi > mnozstvi)
                {
                    var nesparovanyradek = new PohybProduktu(Session);
                    PohybyProduktu.Add(nesparovanyradek);
                    nesparovanyradek.Produkt = radekFD.Produkt;
                    nesparovanyradek.Sklad = radekPR.Sklad;
                    nesparovanyradek.Lokace = radekPR.Lokace;
                    nesparovanyradek.Mnozstvi = radekPR.Mnozstvi - mnozstvi;
                    nesparovanyradek.CenaVynos = radekPR.CenaVynos;
                    nesparovanyradek.Sleva = radekPR.Sleva;
                    nesparovanyradek.Sleva2 = radekPR.Sleva2;
                    nesparovanyradek.FakturaDosla = null;
                    radekPR.Mnozstvi = mnozstvi;
                }
                // The link runs both ways: the row gets the invoice line, the invoice and the
                // invoice price, and the invoice line gets this row's document. The cast assumes
                // that document is a Prijemka.
                radekPR.VyfakturovanoRadek = radekFD;
                radekPR.FakturaDosla = radekFD.Faktura;
                radekPR.CenaVynos = radekFD.Cena;
                radekFD.Prijemka = (Prijemka)radekPR.Doklad;
                // Example: an invoice line of 8 against rows of 5 and 5. The first row is linked,
                // and the recursion with 3 splits the second row into 3 (linked) and 2 (free).
                // Linked rows have VyfakturovanoRadek set, so they drop out of the search.
                if (mnozstvi > radekPR.Mnozstvi)
                    sparujradekFD(radekFD, mnozstvi - radekPR.Mnozstvi);
            }
        }

        /// <summary>
        /// Matches this receipt's invoice-less rows against the supplier's free invoice lines in
        /// memory. Rows and invoice lines are split so that each matched pair has equal quantities.
        /// ZuctujDoklad calls it before posting when detailed pairing is on.
        /// </summary>
        public void NactiNesparovaneRadkyFakturDoslych(int? dodavatelOid = null)
        {
            SupervisorCore.ShowWaitWindow("Načítám podklady k spárování příjmů");
            // FakturaDosla validation logic is registered in the data space before invoice lines
            // are changed or added below.
            DatovyProstor.PridejValidacniLogiku(typeof(FakturaDosla));

            PohybyProduktu.SuspendChangedEvents();
            // Candidates are rows of this document for the given supplier with a product, a
            // non-zero quantity, no invoice and the receipt side. They are listed in document and
            // line order.
            var pohyby = PohybyProduktu.Where(x => x.Doklad.Subjekt.Oid == dodavatelOid && x.Doklad.Oid == this.Oid && x.Produkt != null && x.Mnozstvi != 0 && x.FakturaDosla == null && x.Strana == DruhPrijemVydejEnum.Příjem).OrderBy(x => x.Doklad.Cislo).ThenBy(x => x.CisloRadku).ToList();
            if (pohyby.Any())
            {
                // All free invoice lines of the supplier that have a product are loaded once, with
                // no date limit. New invoice lines created below are appended to this list.
                var radkyFD = new XPQuery<RadekFakturyDosle>(Session).Where(x => x.Faktura.Subjekt.Oid == dodavatelOid && x.Produkt != null && x.Prijemka == null).OrderBy(r => r.Faktura.Cislo).ThenBy(x => x.CisloRadku).ToList();
                // An index loop is used because the list grows during the loop. Rows split off
                // below are appended and processed by later iterations.
                for(int i = 0; i < pohyby.Count; i++)
                {
                    var radekPR = pohyby[i];
                    // The candidates for one row are a snapshot, so an invoice line added during
                    // this row's pass is not seen until a later row.
                    var sparovatradkyFD = radkyFD.Where(x => x.Produkt == radekPR.Produkt && x.Prijemka == null).OrderBy(x => x.Faktura.Cislo).ThenBy(x => x.CisloRadku).ToList();
                    if (sparovatradkyFD.Any())
                    {
                        for (int j = 0; j < sparovatradkyFD.Count; j++)
                        {
                            // Once the row has an invoice, the remaining candidates are skipped,
                            // so each row links to at most one invoice line.
                            if (radekPR.FakturaDosla == null)
                            {
                                var radekFD = sparovatradkyFD[j];
                                if (radekFD.Prijemka == null)
                                {
                                    var faktura = radekFD.Faktura;
                                    // Equal quantities are linked directly, and the row takes the
                                    // invoice price.
                                    if (radekPR.Mnozstvi == radekFD.Mnozstvi)
                                    {
                                        radekPR.FakturaDosla = radekFD.Faktura;
                                        radekPR.VyfakturovanoRadek = radekFD;
                                        radekPR.CenaVynos = radekFD.Cena;
                                        radekFD.Prijemka = (Prijemka)radekPR.Doklad;
                                    }
                                    else
                                     if (radekPR.Mnozstvi > radekFD.Mnozstvi)
                                    {
                                        radekPR.FakturaDosla = radekFD.Faktura;
                                        radekPR.VyfakturovanoRadek = radekFD;
                                        radekPR.CenaVynos = radekFD.Cena;

                                        var novyradekPR = new PohybProduktu(Session);
                                        this.PohybyProduktu.Add(novyradekPR);
                                        pohyby.Add(novyradekPR);
                                        novyradekPR.Produkt = radekFD.Produkt;
                                        novyradekPR.Sklad = radekPR.Sklad;
                                        novyradekPR.Lokace = radekPR.Lokace;
                                        novyradekPR.Mnozstvi = radekPR.Mnozstvi - radekFD.Mnozstvi;
                                        novyradekPR.CenaVynos = radekPR.CenaVynos;
                                        novyradekPR.Sleva = radekPR.Sleva;
                                        novyradekPR.Sleva2 = radekPR.Sleva2;
                                        novyradekPR.FakturaDosla = null;
                                        novyradekPR.VyfakturovanoRadek = null;
                                        radekPR.Mnozstvi = radekFD.Mnozstvi;
                                        radekFD.Prijemka = (Prijemka)radekPR.Doklad;
                                    }
                                    else
                                     if (radekPR.Mnozstvi < radekFD.Mnozstvi)
                                    {
                                        radekPR.FakturaDosla = radekFD.Faktura;
                                        radekPR.VyfakturovanoRadek = radekFD;
                                        radekPR.CenaVynos = radekFD.Cena;

                                        var novyradekFD = new RadekFakturyDosle(Session);
                                        faktura.Radky.Add(novyradekFD);
                                        radkyFD.Add(novyradekFD);

                                        novyradekFD.Produkt = radekFD.Produkt;
                                        novyradekFD.Text = radekFD.Text;
                                        novyradekFD.ParovaciKlic = radekFD.ParovaciKlic;
                                        novyradekFD.Stredisko = radekFD.Stredisko;
                                        novyradekFD.Zakazka = radekFD.Zakazka;
                                        novyradekFD.Poznamka = radekFD.Poznamka;
                                        novyradekFD.Skupina = radekFD.Skupina;
                                        novyradekFD.Cinnost = radekFD.Cinnost;
                                        novyradekFD.Mnozstvi = radekFD.Mnozstvi - radekPR.Mnozstvi;
                                        novyradekFD.Cena = radekFD.Cena;
                                        novyradekFD.Castka = novyradekFD.Cena * (decimal)novyradekFD.Mnozstvi;
                                        novyradekFD.Ucet = radekFD.Ucet;
                                        novyradekFD.SkupinaDPH = radekFD.SkupinaDPH;
                                        novyradekFD.Prijemka = null;
                                        radekFD.Mnozstvi = radekPR.Mnozstvi;
                                        radekFD.Castka = radekFD.Cena * (decimal)radekFD.Mnozstvi;
                                        radekFD.Prijemka = (Prijemka)radekPR.Doklad;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            SupervisorCore.HideWaitForm();
            PohybyProduktu.ResumeChangedEvents();
        }

        /// <summary>
        /// A batch backfill. For receipts from a fixed cutoff date that have a header invoice but
        /// purchase stock rows without one, it copies the header invoice to those rows and saves
        /// after each receipt.
        /// </summary>
        [GodFunction]
        public static void DoplneniFakturyDoRadkuPrijemky()
        {
            using (var uow = new DatovyProstor<Prijemka>("Zpětné doplnění čísla faktury do položky příjemky"))
            {
                var datumod = new DateTime(2023, 1, 1);
                var prijemky = uow.Query<Prijemka>().Where(x => x.PohybyProduktu.Any(y => y.DP.JeNakup && y.JeSkladovaPolozka  && y.Mnozstvi > 0 && y.FakturaDosla == null && x.Datum >= datumod && x.FakturaDosla != null)).ToArray();
                int celkem = prijemky.Length;
                int zpracovano = 0;
                foreach (var dpekuakt in prijemky)
                {
                    zpracovano++;
                    SupervisorCore.ShowWaitWindow(zpracovano + "/" + celkem);
                    // A failed save shows the exception, and the loop continues with the next
                    // receipt.
                    dpekuakt.DoplFakturuDoRadkuPrijemky();
                    if (!uow.Save())
                        SupervisorCore.ShowException(uow.Exception);
                }
            }
        }

        /// <summary>
        /// Copies the header invoice onto every row of this receipt that has a product, a positive
        /// quantity, the receipt side and no invoice. Without a header invoice, it only shows and
        /// hides the wait window.
        /// </summary>
        public void DoplFakturuDoRadkuPrijemky()
        {
            SupervisorCore.ShowWaitWindow("Načítám podklady k spárování příjmů");
            if (FakturaDosla != null)
            {
                var DS = this.DatovyProstor;
                PohybyProduktu.SuspendChangedEvents();
                // The rows are read with a query through the data space's session, filtered by
                // this document's Oid, rather than taken from the PohybyProduktu collection.
                var pohyby = DS.Session.Query<PohybProduktu>().Where(x => x.Doklad.Oid == Oid && x.Produkt != null && x.Mnozstvi > 0 && x.FakturaDosla == null && x.Strana == DruhPrijemVydejEnum.Příjem).OrderBy(x => x.Doklad.Cislo).ThenBy(x => x.CisloRadku).ToList();
                // The invoice is loaded again by Oid through the same session that returned the
                // rows, and that instance is the one assigned to them.
                var faktura = DS.Session.Query<FakturaDosla>().FirstOrDefault(x => x.Oid == FakturaDosla.Oid);
                foreach (var radekPR in pohyby)
                {
                    if (radekPR.FakturaDosla == null)
                    {
                        radekPR.FakturaDosla = faktura;
                    }
                }
                // Events are resumed inside the branch, where they were suspended. The wait form
                // is hidden in both cases.
                PohybyProduktu.ResumeChangedEvents();
            }
            SupervisorCore.HideWaitForm();
        }
        /// <summary>
        /// Creates receipt rows from the open receipt-side lines of the chosen production orders,
        /// one line after another in document order. Every row gets the movement type found by
        /// code.
        /// </summary>
        public void NactiPohybyZVyrobnichPrikazu(IEnumerable<int> KliceVPKNacteni)
        {
            SupervisorCore.ShowWaitWindow("Načítám řádky z výrobního příkazu");
            PohybyProduktu.SuspendChangedEvents();
            // If no movement type has this code, dp is null and the rows get no DP.
            DruhPohybuMaterialu dp = new XPQuery<DruhPohybuMaterialu>(Session).FirstOrDefault(x => x.Kod == "20");
            foreach (var radekPR in new XPQuery<PozadavekNaProdukt>(Session).Where(x => KliceVPKNacteni.Contains(x.Doklad.Oid) && x.Strana == DruhPrijemVydejEnum.Příjem && !x.Vybaveno).OrderBy(x => x.Doklad.Cislo).ThenBy(x => x.CisloRadku))
            {
                if (radekPR.Mnozstvi > 0)
                {
                    // Products tracked by serial number, with no series on the line and a quantity
                    // of at least 1, are split into single-unit rows. A quantity below 1 takes the
                    // ordinary branch below.
                    if ((radekPR.Mnozstvi >= 1) && (radekPR.Produkt != null) && (radekPR.Produkt.DalsiCleneni == DalsiCleneniProduktu.Výrobní_čísla) && (radekPR.Serie == null))
                    {
                        DatovyProstor.PridejValidacniLogiku(typeof(Serie));
                        // Convert.ToInt32 rounds to the nearest whole number, so 2.6 gives 3 unit
                        // rows.
                        int nasobnost = Convert.ToInt32(radekPR.Mnozstvi);
                        for (int i = 1; i <= nasobnost; i++)
                        {
                            PohybProduktu nResult = new PohybProduktu(Session);
                            PohybyProduktu.Add(nResult);
                            nResult.DP = dp;
                            nResult.Sklad = radekPR.Sklad;
                            nResult.Produkt = radekPR.Produkt;
                            nResult.Text1 = radekPR.Text1;
                            nResult.Text2 = radekPR.Text2;
                            nResult.Mnozstvi = 1;
                            nResult.CenaVynos = radekPR.CenaVynos;
                            nResult.Stredisko = radekPR.Stredisko;
                            nResult.Cinnost = radekPR.Cinnost;
                            nResult.CenaVynos = radekPR.CenaVynos;
                            // Each unit row gets its own new Serie object for the product, created
                            // in the row's session.
                            nResult.Serie = new Serie(nResult.Session);
                            nResult.Serie.Produkt = nResult.Produkt;
                            nResult.Pozadavek = radekPR;
                            // Only the per-unit rows get Vybavit = true. The single rows in the
                            // other branch leave it unchanged.
                            nResult.Vybavit = true;
                        }
                    }
                    else
                    {
                        PohybProduktu nResult = new PohybProduktu(Session);
                        PohybyProduktu.Add(nResult);
                        nResult.DP = dp;
                        nResult.Sklad = radekPR.Sklad;
                        nResult.Produkt = radekPR.Produkt;
                        nResult.Text1 = radekPR.Text1;
                        nResult.Text2 = radekPR.Text2;
                        nResult.Mnozstvi = radekPR.Mnozstvi;
                        nResult.CenaVynos = radekPR.CenaVynos;
                        nResult.Stredisko = radekPR.Stredisko;
                        nResult.Cinnost = radekPR.Cinnost;
                        // A series from the line replaces the new row's series. The row's previous
                        // Serie object is deleted first, if there is one.
                        if (radekPR.Serie != null)
                        {
                            if (nResult.Serie != null) ((XPBaseObject)nResult.Serie).Delete();
                            nResult.Serie = radekPR.Serie;
                        }
                        nResult.Pozadavek = radekPR;
                    }
                }
            }
            SupervisorCore.HideWaitForm();
            PohybyProduktu.ResumeChangedEvents();
        }

        /// <summary>
        /// Loads every line of one incoming order as a row at its full confirmed quantity. Unlike
        /// the issued-order loader, it subtracts no delivered quantity and does not check the
        /// supplier.
        /// </summary>
        public void NactiPohybyZObjednavkyDosle(int Klic)
        {
            SupervisorCore.ShowWaitWindow("Načítám podklady k příjmu");
            PohybyProduktu.SuspendChangedEvents();

            foreach (var radekOV in new XPQuery<PozadavekNaProdukt>(Session).Where(x => x.Doklad.Oid == Klic).OrderBy(x => x.Doklad.Cislo).ThenBy(x => x.CisloRadku))
            {
                // The header is filled from the order only while the receipt has no subject yet.
                if (Subjekt == null)
                {
                    Subjekt = radekOV.Doklad.PravniSubjekt;
                    PravniSubjektJmeno = radekOV.Doklad.PravniSubjektJmeno;
                    ProvozovnaKontaktniOsoba = radekOV.Doklad.ProvozovnaKontaktniOsoba;
                    HS_Obj = radekOV.Doklad.HS_Obj;
                    ObchodniZastupce = radekOV.Doklad.ObchodniZastupce;
                    ZpusobUhrady = radekOV.Doklad.ZpusobUhrady;
                    ZpusobDodani = radekOV.Doklad.ZpusobDodani;
                    Mena = radekOV.Doklad.Mena;
                }
                if (radekOV.PotvrzeneMnozstvi > 0)
                {
                    PohybProduktu nResult = new PohybProduktu(Session);
                    PohybyProduktu.Add(nResult);
                    nResult.Sklad = radekOV.Sklad;
                    nResult.Produkt = radekOV.Produkt;
                    nResult.Text1 = radekOV.Text1;
                    nResult.Text2 = radekOV.Text2;
                    nResult.Mnozstvi = radekOV.PotvrzeneMnozstvi;
                    nResult.CenaVynos = radekOV.CenaVynos;
                    nResult.Sleva = radekOV.Sleva;
                    nResult.Sleva2 = radekOV.Sleva2;
                    if (radekOV.Serie != null)
                        nResult.Serie = radekOV.Serie;
                    if (radekOV.Konfigurace != null)
                    {
                        // The configuration is copied only when the order line has one and the
                        // product is marked to be configured. PripravKonfiguraciPrijmu supplies
                        // the target configuration.
                        if (nResult.Produkt?.Konfigurovat == true)
                        {
                            Konfigurace konf = PripravKonfiguraciPrijmu(nResult);
                            PolozkaKonfigurace.ZkopirujKonfiguraci(radekOV.Konfigurace, konf, true);
                        }
                    }
                }
            }
            SupervisorCore.HideWaitForm();
            PohybyProduktu.ResumeChangedEvents();
        }

        /// <summary>
        /// Reuses the row's configuration or creates and attaches a new one. It then points it at
        /// the product's configurator and sets the receipt side. radek.Produkt must not be null,
        /// because it is dereferenced here.
        /// </summary>
        private Konfigurace PripravKonfiguraciPrijmu(PohybProduktu radek)
        {
            var konf = radek.Konfigurace;
            if (konf == null)
            {
                konf = new Konfigurace(this.Session);
                radek.Konfigurace = konf;
            }
            konf.Konfigurator = radek.Produkt.Konfigurator;
            konf.Strana = DruhPrijemVydejEnum.Příjem;
            return konf;
        }  
        #endregion

        #region Přepočty
        /// <summary>
        /// Costs stock rows. Each stock row's own CZK value without VAT is increased by a share of
        /// the non-stock rows' total, in proportion to its value. Rounding leftovers go to the last
        /// costed stock row. The totals in foreign currency and the VAT total are also refreshed.
        /// </summary>
        public override void PrepoctiDoklad()
        {
            decimal SumaCastkaBezDPHPP = 0;
            decimal SumaCastkaBezDPHS = 0;

            // First pass: CZK values without VAT are summed separately for stock products and for
            // the rest. Rows without a product are ignored.
            foreach (PohybProduktu p in this.PohybyProduktu)
            {
                if (p.Produkt != null)
                {
                    if (p.Produkt.JeSkladovaPolozka == true)
                    {
                        SumaCastkaBezDPHS = SumaCastkaBezDPHS + p.CastkaBezDphKc;
                    }
                    else
                    {
                        SumaCastkaBezDPHPP = SumaCastkaBezDPHPP + p.CastkaBezDphKc;
                    }
                }
            }

            // Second pass: costs are allocated. pomocnaCastka adds up the shares handed out, so
            // the rounding remainder can be found afterwards.
            decimal pomocnaCastka = 0;
            PohybProduktu poslednirodek = null;
            foreach (PohybProduktu p in this.PohybyProduktu)
            {
                if (p.Produkt != null)
                {
                    if (p.Produkt.JeSkladovaPolozka == true)
                    {
                        if (!p.Produkt.JePolozkaPujcovny)
                        {
                        //předpokládané náklady prozatím jsou pořizovací cena
                        p.CastkaNaklad = p.CastkaBezDphKc;
                        if ((SumaCastkaBezDPHPP != 0) && (SumaCastkaBezDPHS != 0))
                        {
                            // Example: stock rows of 1000 and 3000 and non-stock rows of 200. The
                            // shares are 200/4000 × 1000 = 50 and 200/4000 × 3000 = 150, giving
                            // costs of 1050 and 3150.
                            var naklad = AXMath.Round(SumaCastkaBezDPHPP / SumaCastkaBezDPHS * p.CastkaNaklad, 2);
                            p.CastkaNaklad = p.CastkaNaklad + naklad;
                            pomocnaCastka += naklad;
                        }

                        // Rental stock items take the else branch, so they never become
                        // poslednirodek, even though their value is in SumaCastkaBezDPHS.
                        poslednirodek = p;
                        // Unit cost is rounded to 4 places, and a zero quantity gives 0 instead of
                        // a division by zero.
                        p.CenaNaklad = p.Mnozstvi != 0 ? AXMath.Round(p.CastkaNaklad / Convert.ToDecimal(p.Mnozstvi), 4) : 0;
                    }
                        else
                        {
                            p.CastkaNaklad = 0;
                            p.CenaNaklad = 0;
                        }
                    }
                    else
                    {
                        p.CastkaNaklad = 0;
                        p.CenaNaklad = 0;
                    }
                }
            }

            // The shortfall is added to the last costed stock row. Example: 100 spread over three
            // equal rows rounds to 33.33 each, which hands out 99.99, so the last row gets 0.01
            // more. The shares of rental items, which got nothing, also land here.
            if ((SumaCastkaBezDPHPP != 0) && (pomocnaCastka != SumaCastkaBezDPHPP) && (poslednirodek != null))
            {
                poslednirodek.CastkaNaklad = poslednirodek.CastkaNaklad + SumaCastkaBezDPHPP - pomocnaCastka;
            }

            CastkaBezDPH = PohybyProduktu.Sum(p => p.CastkaBezDph); //v cizí měně

            // The correction runs only for a real exchange rate, neither 0 nor 1, and only when at
            // least one stock row was costed.
            if ((KurzMeny != 1) && (KurzMeny != 0) && (poslednirodek != null))
            {
                // If any row has its own exchange rate, this document-level rounding correction is
                // skipped.
                if (!PohybyProduktu.Any(x => x.KurzMeny != 0))
                {
                    decimal SumaCastkaBezDPHKc = 0;

                    // With indirect quotation the foreign total is divided by the rate. Otherwise
                    // it is multiplied.
                    if (SupervisorKlasikCore.Nastaveni.NeprimaKotace == true)
                    {
                        SumaCastkaBezDPHKc = AXMath.Round((CastkaBezDPH / Convert.ToDecimal(KurzMeny)) - PohybyProduktu.Sum(x => x.CastkaNaklad), 2);
                    }
                    else
                    {
                        SumaCastkaBezDPHKc = AXMath.Round((CastkaBezDPH * Convert.ToDecimal(KurzMeny)) - PohybyProduktu.Sum(x => x.CastkaNaklad), 2);
                    }

                    // Only differences below 1 go to the last row. Example: 100.00 × 25.3 =
                    // 2530.00 against row costs of 2529.70 adds 0.30. Larger gaps are left as they
                    // are.
                    if (Math.Abs(SumaCastkaBezDPHKc) < (decimal)1.0)
                        poslednirodek.CastkaNaklad += SumaCastkaBezDPHKc;
                }
            }
            // VAT is the sum of each row's amount with VAT minus its amount without VAT.
            CastkaDPH = PohybyProduktu.Sum(p => p.CastkaSDph - p.CastkaBezDph);
        }

        /// <summary>
        /// The receipt counts as an accounting document only under the class-1 inventory accounting
        /// variant, and only if some row in an accounting warehouse has an accounting link for its
        /// movement type. JeZuctovan is then derived from whether entries exist.
        /// </summary>
        public override void NastavUcetniDoklad()
        {
            JeUcetniDoklad = false;
            if (SupervisorKlasikCore.Nastaveni.VariantaUctovaniZasob == VariantaUctovaniZasobEnum.A_třída_1_Zásoby)
            {
                var ucetnivazbyupwp = DejUcetniVazbyDPMS();
                // Rows need a product and a movement type, and their warehouse group must not be
                // flagged as non-accounting. A missing warehouse or group passes this test.
                foreach (var radek in PohybyProduktu.Where(x => x.Produkt != null && x.Sklad?.Skupina?.JeNeucetni != true && x.DP != null))
                {
                    if (MaUcetniVazbuDPMS(ucetnivazbyupwp, radek))
                    {
                        this.JeUcetniDoklad = true;
                        // The first qualifying row sets the flag and copies the document date into
                        // DUUP. No further rows are checked after that.
                        DUUP = Datum;
                        break;
                    }
                }
            }
            // For a document that is not an accounting document, JeZuctovan is left as it was.
            if (JeUcetniDoklad == true)
            {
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
        /// Posts the receipt: it removes old entries, optionally pairs invoices, and posts the
        /// stock entries. It returns false with a message in chyby for non-stock documents or rows,
        /// and otherwise returns the result of ZuctujSklady.
        /// </summary>
        public override bool ZuctujDoklad(ref string chyby)
        {
            if (NeskladovyDoklad)
            {
                chyby = "Nelze zaúčtovat neskladový doklad.";
                return false;
            }
            var neskladovaPolozka = PohybyProduktu.Where(x => x.NeskladovyPohyb).Any();
            if (neskladovaPolozka)
            {
                chyby = "Nelze zaúčtovat příjemku obsahující neskladové pohyby.";
                return false;
            }
            // Automatic completion of entries is switched off during posting. The previous value
            // is restored before the method returns on this path.
            bool puvud = PotlacitDoplneniUcetnichZapisu;
            PotlacitDoplneniUcetnichZapisu = true;
            chyby = "";
            Boolean ok = true;
            // Existing entries are deleted, so posting again rebuilds them instead of adding
            // duplicates.
            if (UcetniZapisy.Count > 0)
                base.Session.Delete(UcetniZapisy);

            if (this.Subjekt != null)
            {
                // With detailed pairing on, rows that have a positive quantity but no invoice
                // trigger pairing, as long as the supplier has free invoice lines from the last 60
                // days.
                if (SupervisorKlasikCore.Nastaveni?.DetailniParovani==true)
                {
                    var pomoc = PohybyProduktu.Where(x => x.Produkt != null && x.Mnozstvi > 0 && x.FakturaDosla == null).ToArray();
                    if (pomoc.Any())
                    {
                        // Only whether any such line exists is used, so the ordering and the
                        // selected Oids do not affect the result.
                        var pomoc2 = new XPQuery<RadekFakturyDosle>(Session).Where(y => y.Faktura.Subjekt.Oid == this.Subjekt.Oid && y.Produkt != null && y.Prijemka == null && y.Faktura.DatumPorizeni >= DateTime.Today.AddDays(-60)).OrderByDescending(y => y.Faktura.DatumPorizeni).ThenByDescending(y=>y.Faktura.Oid).Select(y => y.Faktura.Oid).ToArray();
                        if (pomoc2.Any())
                        {
                            // The pairing itself uses all free invoice lines of the supplier, not
                            // only those from the last 60 days.
                            NactiNesparovaneRadkyFakturDoslych(this.Subjekt.Oid);
                        }
                    }
                }
            }

            // ok can only go from true to false here, and posting failures add to chyby.
            ok &= this.ZuctujSklady(ref chyby);

            PrepoctiModryUcetniZapis();
            JeZuctovan = ok;
            PotlacitDoplneniUcetnichZapisu = puvud;
            return ok;
        }


        #endregion

        #region NactiPohyby

        public bool NactiPohybyZDL(IEnumerable<int> kliceDokladuKNacteni)
        {
            var chyba = "";
            // With no PrijemkaValidace available, the ?. yields null, and null == true gives
            // false. This overload discards the error text.
            return DejValidace<PrijemkaValidace>()?.NactiPohybyZVydejek(this, kliceDokladuKNacteni, ref chyba) == true;
        }
        public bool NactiPohybyZDL(IEnumerable<int> kliceDokladuKNacteni, ref string chyba)
        {
            return DejValidace<PrijemkaValidace>()?.NactiPohybyZVydejek(this, kliceDokladuKNacteni, ref chyba) == true;
        }

        /// <summary>
        /// Replaces all rows of the receipt with the positive differences of one inventory. Each
        /// stock product with a surplus becomes one row, and the given movement type, centre,
        /// activity and contract are applied only when they are not null.
        /// </summary>
        public void NactiPohybyZInventury(int KlicInventuryKNacteni, DruhPohybuMaterialu dp, Stredisko stredisko, Cinnost cinnost, Zakazka zakazka)
        {
            var radkyInventury = new XPQuery<RadekInventuryZasob>(Session).Where(x => x.Inventura.Oid == KlicInventuryKNacteni);
            // Every existing row is deleted before the new ones are built, including rows that did
            // not come from the inventory.
            Session.Delete(PohybyProduktu);
            foreach (var radekIP in radkyInventury.Where(x => x.Produkt != null && x.Produkt.JeSkladovaPolozka == true && x.Rozdil > 0))
            {
                // The inventory is pointed back at this receipt, once for each qualifying line.
                if (radekIP.Inventura != null)
                    radekIP.Inventura.Prijemka = this;
                PohybProduktu nResult = new PohybProduktu(Session);
                PohybyProduktu.Add(nResult);
                if (dp != null)
                {
                    nResult.DP = dp;
                }
                nResult.Sklad = radekIP.Sklad;
                nResult.Produkt = radekIP.Produkt;
                if (radekIP.Serie != null)
                    nResult.Serie = radekIP.Serie;
                nResult.Mnozstvi = radekIP.Rozdil;
                // The price comes from the inventory's stock price. When that is 0, the product's
                // last purchase price is used instead.
                if (radekIP.CenaSklad != 0)
                    nResult.CenaVynos = radekIP.CenaSklad;
                else
                    nResult.CenaVynos = radekIP.Produkt.PosledniNakupCena;
                if (stredisko != null)
                    nResult.Stredisko = stredisko;
                if (cinnost != null)
                    nResult.Cinnost = cinnost;
                if (zakazka != null)
                    nResult.Zakazka = zakazka;
            }
        }
        /// <summary>
        /// For each row with a product, fills CenyZalozena with a formatted list of the latest
        /// movement prices for this supplier, date, warehouse and quantity. Prices are treated as
        /// fixed-rate when a header invoice exists.
        /// </summary>
        public async Task NactiKCenyKPorovnani()
        {
            DatovyProstor.PridejValidacniLogiku(typeof(Cenik));
            DatovyProstor.PridejValidacniLogiku(typeof(DodaciList));

            foreach (var x in PohybyProduktu.Where(x => x.Produkt != null))
            {
                var produkt = x.Produkt;
                if (this.Subjekt != null && produkt != null)
                {
                    // Prices are loaded and awaited for one row after another, so the rows are
                    // processed strictly in sequence.
                    await produkt.DejCeny(Session, false, false, this);
                    var data = produkt.DejSeznamPosledniCenyPohybu(new IdentifikacePohybu()
                    {
                        DruhPohybuMaterialu = x.DP,
                        Sklad = x.Sklad,
                        PravniSubjekt = Subjekt,
                        Datum = Datum,
                        KniznaMnozstvi = x.Mnozstvi,
                        MnozstviVPotvrzeneJednotce = x.Mnozstvi,
                        PrijemkaZPevnymKurzem = JePotvrzovaci
                    }, x, ignorovatrezervace: true);
                    x.CenyZalozena = PohybProduktu.ZformatujCenuSeznam(data);
                }
            }
        }
        /// <summary>
        /// Builds rows from the lines of the given received invoices. Lines without a product
        /// produce no row, and each row carries its invoice.
        /// </summary>
        public void NactiPohybyZFakturyDosle(IEnumerable<int> fakturaDoslaOid)
        {
            SupervisorCore.ShowWaitWindow("Načítám podklady k příjmu");
            PohybyProduktu.SuspendChangedEvents();


            foreach (var OFD in new XPQuery<RadekFakturyDosle>(Session).Where(x => fakturaDoslaOid.Contains(x.Faktura.Oid)).OrderBy(x => x.Faktura).ThenBy(x => x.CisloRadku))
            {
                var faktura = (FakturaDosla)OFD.DejNadrizenyObjektCore();
                // An empty receipt takes its header from the first invoice. It also becomes a
                // non-stock document, which ZuctujDoklad later refuses to post, and it records
                // that invoice as the header invoice.
                if (Subjekt == null)
                {
                    NeskladovyDoklad = true;
                    Subjekt = faktura.PravniSubjekt;
                    PravniSubjektJmeno = faktura.PravniSubjektJmeno;
                    ProvozovnaKontaktniOsoba = faktura.ProvozovnaKontaktniOsoba;
                    HS_Obj = faktura.HS_Obj;
                    ObchodniZastupce = faktura.ObchodniZastupce;
                    ZpusobUhrady = faktura.ZpusobUhrady;
                    ZpusobDodani = faktura.ZpusobDodani;
                    Mena = faktura.Mena;
                    FakturaDosla = faktura;
                }
                if (OFD.Produkt != null)
                {
                    PohybProduktu nResult = new PohybProduktu(Session);
                    PohybyProduktu.Add(nResult);
                    nResult.Produkt = OFD.Produkt;
                    nResult.Text1 = OFD.Text;
                    nResult.Mnozstvi = OFD.Mnozstvi;
                    // CenaVynos takes the invoice line unit price (Cena).
                    nResult.CenaVynos = OFD.Cena;
                    nResult.FakturaDosla = faktura;
                }
            }

            SupervisorCore.HideWaitForm();
            PohybyProduktu.ResumeChangedEvents();
        }
        #endregion

    }
}
