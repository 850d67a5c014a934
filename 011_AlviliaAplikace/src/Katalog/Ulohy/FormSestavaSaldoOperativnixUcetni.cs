/*
 * Builds a reconciliation report that compares, per ledger item, what the operational ledger shows
 * as delivered and settled up to a chosen date with the debit and credit totals posted to ledger
 * accounts, and lists only items where the two disagree. Init adds the date field, the filter
 * conditions, the payment-state combo and two checkboxes, and hooks a custom handler onto the
 * subject condition. DejData reads those controls, narrows the items by variant, sums their
 * movements per item, converts the sums to domestic currency and full-outer-joins them with
 * grouped accounting entries. DejObjektPopisu passes the same date and payment state to the
 * footer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torravio.Framework;
using Torravio.Framework.Application;
using System.Data;
using Alvilia.Aplikace.Forms;
using System.Collections;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;

namespace Alvilia.Aplikace.Katalog.Ulohy
{
    /// <summary>
    /// Tiskova sestava saldokonta.
    /// </summary>
    public class FormSestavaSaldoOperativnixUcetni : FormSestavaTyp2<PolozkaSaldokonta>
    {
        /// <summary>
        /// Cutoff date; DejData compares item record dates, movement dates and accounting entry
        /// dates against it.
        /// </summary>
        private AXDateTimeDataField dateControlKeDni;
        /// <summary>
        /// Its text is matched literally in DejData's switch, so the item strings and the case
        /// labels must stay identical.
        /// </summary>
        private AXComboEdit comboVariantaUhrazene;
        /// <summary>
        /// When unchecked, DejData drops items whose payment method is flagged
        /// JeUhradaHotoveKartou.
        /// </summary>
        private AXCheckBoxControl checkHotove;
        /// <summary>
        /// Read twice in DejData: once to filter items and once, through xmj.mzdove, to filter
        /// movements.
        /// </summary>
        private AXCheckBoxControl checkMzdoveZavazky;

        public FormSestavaSaldoOperativnixUcetni(AXFormTask task = null)
            : base(task)
        {
        }

        /// <summary>
        /// Inicializuje komponenty formuláře.
        /// </summary>
        protected override void Init()
        {
            base.Init();

            // Defaults to today; DejData and DejObjektPopisu unbox Data as DateTime, so the field
            // must hold a value.
            dateControlKeDni = new AXDateTimeDataField(this, "dateControlKeDni") { Caption = "Stav ke dni", Data = DateTime.Today, Enabled = true };
            this.Add(dateControlKeDni);

            Podminky.PridejPodminku<string>("KodPolozky", "PolozkaSalda.Polozka", "Položka", VariantaPodminkySestavyEnum.Where, null);
            // The handler replaces the plain equality criterion for this condition so that it also
            // matches items through PravniSubjekt.
            Podminky.PridejPodminku<Subjekt>("DluznikSubjekt", "PolozkaSalda.Subjekt", "Subjekt", VariantaPodminkySestavyEnum.Where, null, null).CustomCriteria += this.FormSestavaSaldoOperativni_CustomCriteria;
            Podminky.PridejPodminku<string>("DluznikNazev", "PolozkaSalda.NazevSubjektu", "Obchodní název", VariantaPodminkySestavyEnum.Where, null);
            Podminky.PridejPodminku<string>("DluznikIco", "PolozkaSalda.Subjekt.Firma.Ico", "Ičo", VariantaPodminkySestavyEnum.Where, null);
            Podminky.PridejPodminku<DateTime>("DatumZapisu", "PolozkaSalda.DatumZapisu", "Ze dne", VariantaPodminkySestavyEnum.Where, null);
            Podminky.PridejPodminku<DateTime>("DatumSplatnosti", "PolozkaSalda.DatumSplatnosti", "Datum splatnosti", VariantaPodminkySestavyEnum.Where, null);
            Podminky.PridejPodminku<Ucet>("Ucet", "PolozkaSalda.Ucet", "Účet", VariantaPodminkySestavyEnum.Where, null);
            Podminky.PridejPodminku<Mena>("Mena", "PolozkaSalda.Mena", "Měna položky", VariantaPodminkySestavyEnum.Where, null);



            comboVariantaUhrazene = new AXComboEdit(this, "comboVariantaUhrazene") { Caption = "Podle úhrady", Enabled = true };
            this.comboVariantaUhrazene.Items.Add("Neuhrazené");
            this.comboVariantaUhrazene.Items.Add("Uhrazené");
            this.comboVariantaUhrazene.Items.Add("Všechny");
            this.Add(comboVariantaUhrazene);
            // Unpaid is the default selection; DejData filters by it and the footer names it.
            this.comboVariantaUhrazene.Data = "Neuhrazené";

            this.checkHotove = new AXCheckBoxControl(this, "checkHotove") { Caption = "Zahrnout hotovostni platby", Enabled = true, Checked = false };
            this.Add(this.checkHotove);

            this.checkMzdoveZavazky = new AXCheckBoxControl(this, "checkMzdoveZavazky") { Caption = "Zahrnout mzdové závazky", Enabled = true, Checked = false };
            this.Add(this.checkMzdoveZavazky);


        }

        /// <summary>
        /// Runs only when the subject condition is selected and holds a subject; otherwise
        /// e.Criteria is left unchanged.
        /// </summary>
        private void FormSestavaSaldoOperativni_CustomCriteria(object sender, CustomCriteriaEventArgs e)
        {
            if (Podminky.JePodminkaVybrana("DluznikSubjekt"))
            {
                Subjekt subjekt = Podminky.DejHotnotuPodminy<Subjekt>("DluznikSubjekt");
                if (subjekt != null)
                {
                    // An item matches if its own subject is the chosen one or if its subject's
                    // PravniSubjekt is.
                    e.Criteria = new BinaryOperator("PolozkaSalda.Subjekt", subjekt) | new BinaryOperator("PolozkaSalda.Subjekt.PravniSubjekt", subjekt);

                    IPodminkaSestavy podm = sender as IPodminkaSestavy;
                    // For the not-equal operator, the whole OR is negated, so an item is excluded
                    // when either path leads to the subject.
                    if (podm != null && podm.TypOperatoru == OperatorPodminkyEnum.NeRovnaSe)
                    {
                        e.Criteria = e.Criteria.Not();
                    }
                }
            }
        }


        /// <summary>
        /// Seznam výběru variant
        /// </summary>
        /// <returns></returns>
        public override List<string> DejVarianty()
        {
            // DejData compares ZvolenaVarianta against exactly these two strings; any other value
            // makes it return null.
            return new List<string> { "Pohledávky", "Závazky" };
        }

        /// <summary>
        /// Vraci zdroj dat sestavy - vetsinou table adapter nebo asc-data-collection. Metoda volana pri vypoctu sestavy.
        /// </summary>
        public override IList DejData()
        {
            //Nastaveni promenne pro pouziti v LINQ nad polozkami
            var xmj = new
            {
                stavKeDni = ((DateTime)this.dateControlKeDni.Data).Date,
                mzdove = this.checkMzdoveZavazky.Checked
            };

            IList data = null;

            if (this.ZvolenaVarianta == "Závazky" || this.ZvolenaVarianta == "Pohledávky")
            {
                var operativniQuery = this.DejQuery().Select(p => p);
                if (ZvolenaVarianta == "Pohledávky")
                {
                    operativniQuery = operativniQuery.Where(x => x.JePohledavka);
                }
                else
                {
                    operativniQuery = operativniQuery.Where(x => x.JeZavazek);
                }

                if (!this.checkHotove.Checked)
                {
                    // Items with no payment method are kept, and only the flagged payment methods
                    // are removed.
                    operativniQuery = operativniQuery.Where(x => x.ZpusobUhrady == null || !x.ZpusobUhrady.JeUhradaHotoveKartou);
                }

                if (!this.checkMzdoveZavazky.Checked)
                {
                    operativniQuery = operativniQuery.Where(x => x.Druh != TypPolozkySaldaEnum.InterniMzdovyZaznam);
                }

                // "Všechny" matches no case and leaves paid and unpaid items together.
                switch (comboVariantaUhrazene.Data as string)
                {
                    case "Neuhrazené":
                        operativniQuery = operativniQuery.Where(x => x.CastkaZbyvaUhradit != 0);
                        break;
                    case "Uhrazené":
                        operativniQuery = operativniQuery.Where(x => x.CastkaZbyvaUhradit == 0);
                        break;
                }

                // Materializes the filtered item ids; both the movement query and the accounting
                // query restrict themselves to this list through Contains.
                var polozky = operativniQuery.Select(p2 => p2.Oid).ToList();

                // Movements are limited to the item ids already chosen, to items recorded on or
                // before the chosen date, and to operational ledger items other than the goods
                // receipt kind and, unless payroll is included, the internal payroll record kind.
                var operativniSaldaQuery = this.DataSpace.Query<PohybSaldokonta>().Where(p => p.PolozkaSalda.DatumZapisu.Date <= xmj.stavKeDni.Date && !p.PolozkaSalda.JeJineSaldo && (xmj.mzdove || p.PolozkaSalda.Druh != TypPolozkySaldaEnum.InterniMzdovyZaznam) && p.PolozkaSalda.Druh != TypPolozkySaldaEnum.OdberTovaru && polozky.Contains(p.PolozkaSalda.Oid));

                // The group join with DefaultIfEmpty is a left join, so every filtered item yields
                // a group even when it has no movements.
                var sdl = (
                                from p in operativniQuery
                                join o in operativniSaldaQuery on p.Oid equals o.PolozkaSalda.Oid into os
                                from s in os.DefaultIfEmpty()
                                select new
                                {
                                    // Castka gives each movement a sign: side 1 keeps the sign and
                                    // any other side flips it, and item kinds 0, 2, 3, 4 or the
                                    // internal payroll kind flip it again. For example, an amount
                                    // of 100 on side 1 for a kind-0 item gives -100.
                                    PolozkaSalda = p,
                                    s.Datum,
                                    s.Druh,
                                    Castka = s.Castka * ((int)s.Strana == 1 ? 1M : -1M) * ((int)p.Druh == 0 || (int)p.Druh == 2 || (int)p.Druh == 3 || (int)p.Druh == 4 || p.Druh == TypPolozkySaldaEnum.InterniMzdovyZaznam ? -1 : 1)
                                } into q
                                group q by new { q.PolozkaSalda.Oid } into sd
                                select new
                                {
                                    // Item fields are constant within a group, so Max just picks
                                    // them out. CastkaUhrazeno sums manual settlement,
                                    // settlement-in-others and transfer movements, and
                                    // CastkaDodano sums Uhrada movements, in both cases counting
                                    // only movements dated on or before the cutoff.
                                    PolozkaOid = sd.Key.Oid,
                                    PolozkaKod = sd.Max(i => i.PolozkaSalda.Polozka),
                                    VS = sd.Max(i => i.PolozkaSalda.VariabilniSymbol),
                                    PolozkaNazev = sd.Max(i => i.PolozkaSalda.Text),
                                    SubjektNazev = sd.Max(i => i.PolozkaSalda.NazevSubjektu),
                                    SubjektOid = sd.Max(i => i.PolozkaSalda.Subjekt.Oid),
                                    SubjektIco = sd.Max(i => i.PolozkaSalda.Subjekt.Firma.Ico),
                                    SubjektDic = sd.Max(i => i.PolozkaSalda.Subjekt.Firma.Dic),
                                    SubjektUlice = sd.Max(i => i.PolozkaSalda.Subjekt.Sidlo.Ulice),
                                    SubjektPSC = sd.Max(i => i.PolozkaSalda.Subjekt.Sidlo.PSC),
                                    SubjektObec = sd.Max(i => i.PolozkaSalda.Subjekt.Sidlo.Obec),
                                    SubjektZeme = sd.Max(i => i.PolozkaSalda.Subjekt.Sidlo.Zeme.Kod),
                                    CastkaKUhrade = sd.Max(i => i.PolozkaSalda.CastkaKUhrade),
                                    castkaKUhradeKc = sd.Max(i => i.PolozkaSalda.CastkaPredpisNarMena),
                                    CastkaUhrazeno = sd.Sum(x => ((x.Datum.Date <= xmj.stavKeDni.Date && (x.Druh == DruhPohybuSaldaOperativniEnum.RucniVyrovnani || x.Druh == DruhPohybuSaldaOperativniEnum.VyrovnaniVOstatnich || x.Druh == DruhPohybuSaldaOperativniEnum.Prevod)) ? x.Castka : 0)),
                                    CastkaDodano = sd.Sum(x => ((x.Datum.Date <= xmj.stavKeDni.Date && (x.Druh == DruhPohybuSaldaOperativniEnum.Uhrada)) ? x.Castka : 0)),
                                    Mena = sd.Max(p2 => p2.PolozkaSalda.Mena.Kod),
                                    KurzMeny = sd.Max(p2 => p2.PolozkaSalda.KurzMeny),
                                    ZeDne = sd.Max(p2 => p2.PolozkaSalda.DatumZapisu),
                                    Splatna = sd.Max(p2 => p2.PolozkaSalda.DatumSplatnosti),
                                    DatumUhrady = sd.Max(x => x.Datum.Date <= xmj.stavKeDni.Date && ((x.Druh == DruhPohybuSaldaOperativniEnum.RucniVyrovnani) || (x.Druh == DruhPohybuSaldaOperativniEnum.VyrovnaniVOstatnich) || (x.Druh == DruhPohybuSaldaOperativniEnum.Prevod)) ? x.Datum : (DateTime?)null)

                                });

                // Converts both sums to domestic currency, rounded to 2 places: it divides by the
                // rate under indirect quotation and multiplies otherwise. With a rate of 25, an
                // amount of 100 becomes 4 or 2500.
                var sldl = sdl.Select(p => new
                {
                    p.PolozkaOid,
                    p.PolozkaKod,
                    p.SubjektNazev,
                    castkaKUhradeKc = p.castkaKUhradeKc,
                    CastkaUhrazenoKc = (SupervisorKlasikCore.Nastaveni.NeprimaKotace ? AXMath.Round(p.CastkaUhrazeno / Convert.ToDecimal(p.KurzMeny), 2) : AXMath.Round(p.CastkaUhrazeno * Convert.ToDecimal(p.KurzMeny), 2)),
                    CastkaDodanoKc = (SupervisorKlasikCore.Nastaveni.NeprimaKotace ? AXMath.Round(p.CastkaDodano / Convert.ToDecimal(p.KurzMeny), 2) : AXMath.Round(p.CastkaDodano * Convert.ToDecimal(p.KurzMeny), 2))
                }).ToList();

                // The accounting side sums debit (MD) and credit (DAL) per item from entries on
                // ledger accounts up to the cutoff, for the same item ids. The full outer join
                // keeps items found on only one side and fills the missing side from the
                // zero-valued defaults given as the last two arguments. The final filter keeps a
                // row when operational and accounting amounts differ, unless each side is balanced
                // on its own.
                var stl = sldl.FullOuterJoin(this.DataSpace.Query<UcetniZapis>().Where(z => z.Ucet.JeSaldokontni == true && z.PolozkaSalda != null && z.Datum <= xmj.stavKeDni && polozky.Contains(z.PolozkaSalda.Oid)).GroupBy(z => new { PolozkaOid = z.PolozkaSalda.Oid }).Select(g => new { g.Key.PolozkaOid, PolozkaKod = g.Max(x => x.PolozkaSalda.Polozka), SubjektNazev = g.Max(x => x.PolozkaSalda.NazevSubjektu), castkaMD = g.Sum(x => x.CastkaMD), castkaDal = g.Sum(x => x.CastkaDAL) }).ToList(),
                op => op.PolozkaOid,
                uc => uc.PolozkaOid,
                (op, uc, klic) => new { PolozkaKod = op.PolozkaKod, SubjektKod = uc.PolozkaKod, SubjektNazev = op.SubjektNazev, SubjektNazevUc = uc.SubjektNazev, castkaKUhradeKc = op.castkaKUhradeKc, opDodano = op.CastkaDodanoKc, opUhrazeno = op.CastkaUhrazenoKc, ucDodano = uc.castkaMD, ucUhrazeno = uc.castkaDal },
                new { PolozkaOid = 0, PolozkaKod = (string)null, SubjektNazev = (string)null, castkaKUhradeKc = 0M, CastkaUhrazenoKc = 0M, CastkaDodanoKc = 0M },
                new { PolozkaOid = 0, PolozkaKod = (string)null, SubjektNazev = (string)null, castkaMD = 0M, castkaDal = 0M }).Where(x => ((x.opDodano != x.ucDodano || x.opUhrazeno != x.ucUhrazeno) && (x.opDodano != x.opUhrazeno || x.ucDodano != x.ucUhrazeno))).ToList();



                // For example, a row with opDodano 100, opUhrazeno 100, ucDodano 100 and
                // ucUhrazeno 90 is kept. A row with 100, 100 against 50, 50 is dropped, because
                // both sides are balanced.
                data = stl;
            }

            // Stays null when neither variant is chosen.
            return data;
        }

        /// <summary>
        /// Vraci objekt, ktery se vypise v popisu vystupni sestavy (footeru).
        /// </summary>
        /// <returns>Datova tridy reprezentujici zdroj dat sestavy.</returns>
        public override object DejObjektPopisu()
        {
            // Vyber calls ToString on the combo data, which Init sets to "Neuhrazené" by default.
            return new
            {
                Omezeni = this.DejPopisCriteria(),
                Vyber = this.comboVariantaUhrazene.Data.ToString(),
                DatumKeDni = (DateTime)this.dateControlKeDni.Data
            };
        }

    }
}
