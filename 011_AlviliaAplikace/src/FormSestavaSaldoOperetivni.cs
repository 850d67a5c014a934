/*
 * Builds an operative balance report of receivables and payables from saldo-ledger movements
 * (PohybSaldokonta) as of a chosen day. Init adds the date field, the filter conditions, a
 * paid-state combo and two checkboxes. DejData reads these together with the selected variant and
 * runs one of two pipelines. The item variants group movements per saldo item and total the
 * payments dated up to the chosen day. The subject variants do the same and then regroup the items
 * in memory by legal subject. NastavSubjekt lets a caller preselect a subject, the item-level
 * variant and a report.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;
using static Alvilia.Aplikace.SupervisorKlasikCore;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Report form over PohybSaldokonta rows. Podminky, ZvolenaVarianta, DejQuery, ComboVarianty,
    /// SestavyCombo, DataSpace and Nastaveni are used here but declared outside this class.
    /// </summary>
    public class FormSestavaSaldoOperetivni : FormSestavaTyp2<PohybSaldokonta>
    {
        /// <summary>
        /// Cut-off day with two uses: items entered after it are dropped, and only payment
        /// movements dated on or before it count toward the paid amount.
        /// </summary>
        AXDateTimeDataField dateControlKeDni;
        /// <summary>
        /// Holds the paid-state text that DejData switches on after grouping. The texts are
        /// compared literally, so renaming an item here without changing the switch cases leaves
        /// that item unfiltered.
        /// </summary>
        AXComboEdit comboVariantaUhrazene;
        /// <summary>
        /// Unchecked, items whose payment method is flagged as cash/card are excluded. Items with
        /// no payment method are kept.
        /// </summary>
        AXCheckBoxControl checkHotove;
        /// <summary>
        /// Unchecked, items of kind Závazek_z_mezd are excluded from every variant.
        /// </summary>
        AXCheckBoxControl checkMzdoveZavazky;

        /// <summary>
        /// Kept in a field so that both the custom-criteria handler and NastavSubjekt can reach the
        /// subject condition after Init.
        /// </summary>
        PodminkaSestavy<Subjekt> podminkaNaSubjekt;

        public FormSestavaSaldoOperetivni(AXFormTask task = null) : base(task)
        {

        }

        protected override void Init()
        {
            base.Init();

            // Defaults to today, so an untouched form reports the current state.
            dateControlKeDni = new AXDateTimeDataField(this, "dateControlKeDni") { Caption = "Stav ke dni", Data = DateTime.Today, Enabled = true };

            Add(dateControlKeDni);

            Podminky.PridejPodminku<string>("KodPolozky", "PolozkaSalda.Polozka", "Položka", VariantaPodminkySestavyEnum.Where);
            // The subject condition gets a custom-criteria handler, so a chosen subject also
            // matches items booked under subjects whose PravniSubjekt is that subject.
            podminkaNaSubjekt = Podminky.PridejPodminku<Subjekt>("DluznikSubjekt", "PolozkaSalda.Subjekt", "Subjekt", VariantaPodminkySestavyEnum.Where);
            podminkaNaSubjekt.CustomCriteria += FormSestavaSaldoOperativni_CustomCriteria;
            Podminky.PridejPodminku<string>("DluznikNazev", "PolozkaSalda.NazevSubjektu", "Obchodní název", VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<string>("DluznikIco", "PolozkaSalda.Subjekt.Firma.Ico", "Ičo", VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<DateTime>("DatumZapisu", "PolozkaSalda.DatumZapisu", "Ze dne", VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<DateTime>("DatumSplatnosti", "PolozkaSalda.DatumSplatnosti", "Datum splatnosti", VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<Ucet>("Ucet", "PolozkaSalda.Ucet", "Účet", VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<Mena>("Mena", "PolozkaSalda.Mena", "Měna položky", VariantaPodminkySestavyEnum.Where);

            comboVariantaUhrazene = new AXComboEdit(this, "comboVariantaUhrazene") { Caption = "Podle úhrady", Enabled = true };
            comboVariantaUhrazene.Items.Add("Neuhrazené");
            comboVariantaUhrazene.Items.Add("Uhrazené");
            comboVariantaUhrazene.Items.Add("Všechny");
            Add(comboVariantaUhrazene);
            // Set after Add so the combo starts on unpaid items, which the switch in DejData turns
            // into a CastkaUhrazeno != CastkaKUhrade filter.
            comboVariantaUhrazene.Data = "Neuhrazené";

            checkHotove = new AXCheckBoxControl(this, "checkHotove") { Caption = "Zahrnout hotovostni platby", Enabled = true, Checked = false };
            Add(checkHotove);

            checkMzdoveZavazky = new AXCheckBoxControl(this, "checkMzdoveZavazky") { Caption = "Zahrnout mzdové závazky", Enabled = true, Checked = false };
            Add(checkMzdoveZavazky);

        }

        /// <summary>
        /// Replaces the default criteria of the subject condition. If the condition is not selected
        /// or its value is null, e.Criteria is left as it came.
        /// </summary>
        private void FormSestavaSaldoOperativni_CustomCriteria(object sender, CustomCriteriaEventArgs e)
        {
            if (Podminky.JePodminkaVybrana("DluznikSubjekt"))
            {
                var subjekt = Podminky.DejHotnotuPodminy<Subjekt>("DluznikSubjekt");

                if (subjekt != null)
                {
                    // OR of two paths: the item's own subject equals the chosen one, or the item's
                    // subject belongs to it through PravniSubjekt. Choosing a parent subject
                    // therefore also brings in items of its child subjects.
                    e.Criteria = new BinaryOperator("PolozkaSalda.Subjekt", subjekt) | new BinaryOperator("PolozkaSalda.Subjekt.PravniSubjekt", subjekt);

                    // For the not-equal operator the whole OR is negated. Both direct and
                    // PravniSubjekt matches are then excluded, not just the direct one.
                    if (sender is IPodminkaSestavy && ((IPodminkaSestavy)sender).TypOperatoru == OperatorPodminkyEnum.NeRovnaSe)
                    {
                        e.Criteria = e.Criteria.Not();
                    }
                }
            }
        }

        /// <summary>
        /// Null-conditional chain: returns null when the condition value, its VychoziEmail, or
        /// nothing further along the chain yields an address.
        /// </summary>
        public override string DejPrijemceEmailu()
        {
            return Podminky.DejHotnotuPodminy<Subjekt>("DluznikSubjekt")?.VychoziEmail?.Email;
        }

        public override List<string> DejVarianty()
        {
            // These six texts are matched literally against ZvolenaVarianta in DejData. The first
            // three do not end in "položkově" or name a subject, so each text must stay identical
            // in both places.
            return new List<string>() { "Pohledávky položkově", "Pohledávky za dlužníka", "Závazky položkově", "Závazky za věřitele", "Saldo položkově", "Saldo za subjekt" };
        }

        public override System.Collections.IList DejData()
        {
            System.Collections.IList retVal = null;

            // Cast assumes the date field holds a DateTime. The cut-off is then compared by .Date
            // on both sides, so any time of day is ignored.
            var stavKeDni = (DateTime)dateControlKeDni.Data;

            // Item-level variants: one output row per saldo item, with the subject address and
            // cost-centre/contract codes.
            if (ZvolenaVarianta == "Saldo položkově" || ZvolenaVarianta == "Pohledávky položkově" || ZvolenaVarianta == "Závazky položkově")
            {
                // The base filter keeps items entered up to the cut-off and drops other-saldo
                // items and the Jiné_saldokonto and PrevodovyPPOD kinds. The checks below narrow
                // it further.
                var query = DejQuery().Where(p => p.PolozkaSalda.DatumZapisu.Date <= stavKeDni.Date && !p.PolozkaSalda.JeJineSaldo && p.PolozkaSalda.Druh != DruhPolozkySaldaEnum.Jiné_saldokonto && p.PolozkaSalda.Druh != DruhPolozkySaldaEnum.PrevodovyPPOD);

                if (ZvolenaVarianta == "Pohledávky položkově")
                {
                    query = query.Where(x => x.PolozkaSalda.JePohledavka);
                }

                else if (ZvolenaVarianta == "Závazky položkově")
                {
                    query = query.Where(x => x.PolozkaSalda.JeZavazek);
                }

                else
                {
                    query = query.Where(x => !x.PolozkaSalda.JeJineSaldo);
                }

                // The null check is needed because items without a payment method would otherwise
                // fail the JeUhradaHotoveKartou test and be dropped.
                if (!checkHotove.Checked)
                {
                    query = query.Where(x => x.PolozkaSalda.ZpusobUhrady == null || !x.PolozkaSalda.ZpusobUhrady.JeUhradaHotoveKartou);
                }

                if (!checkMzdoveZavazky.Checked)
                {
                    query = query.Where(x => x.PolozkaSalda.Druh != DruhPolozkySaldaEnum.Závazek_z_mezd);
                }

                // Groups all movements of the same saldo item. Item-level fields are equal across
                // a group, so the Max calls below only pick that shared value.
                var groupQuery = query.GroupBy((q) => new
                {
                    PolozkaOid = q.PolozkaSalda.Oid
                });

                // The bool flags are mapped to 1/0 for Max and compared back to 1. CastkaUhrazeno
                // sums only the Uhrazeno, Záloha and Započteno movements dated up to the cut-off;
                // others add 0. Example: due 1000 with payments of 400 on the cut-off day and 600
                // the day after gives CastkaUhrazeno 400. DatumUhrady is the latest such date, or
                // null if none counts.
                var result = groupQuery.Select(p => new
                {
                    PolozkaOid = p.Key.PolozkaOid,
                    PolozkaKod = p.Max(x => x.PolozkaSalda.Polozka),
                    VS = p.Max(x => x.PolozkaSalda.VariabilniSymbol),
                    PolozkaNazev = p.Max(x => x.PolozkaSalda.Text),
                    JePohledavka = p.Max(x => x.PolozkaSalda.JePohledavka == true ? 1 : 0) == 1 ? true : false,
                    JeZavazek = p.Max(x => x.PolozkaSalda.JeZavazek == true ? 1 : 0) == 1 ? true : false,
                    Typ = p.Max(x => x.PolozkaSalda.Typ),
                    SubjektNazev = p.Max(x => x.PolozkaSalda.NazevSubjektu),
                    SubjektOid = p.Max(x => x.PolozkaSalda.Subjekt.Oid),
                    SubjektIco = p.Max(x => x.PolozkaSalda.Subjekt.Firma.Ico),
                    SubjektDic = p.Max(x => x.PolozkaSalda.Subjekt.Firma.Dic),
                    SubjektUlice = p.Max(x => x.PolozkaSalda.Subjekt.Sidlo.Ulice),
                    SubjektPSC = p.Max(x => x.PolozkaSalda.Subjekt.Sidlo.PSC),
                    SubjektObec = p.Max(x => x.PolozkaSalda.Subjekt.Sidlo.Obec),
                    SubjektZeme = p.Max(x => x.PolozkaSalda.Subjekt.Sidlo.Zeme.Kod),
                    CastkaKUhrade = p.Max(x => x.PolozkaSalda.CastkaKUhrade),
                    CastkaUhrazeno = p.Sum(x => x.Datum.Date <= stavKeDni.Date && (x.Druh == DruhPohybuSaldaOperativniEnum.Uhrazeno || x.Druh == DruhPohybuSaldaOperativniEnum.Záloha || x.Druh == DruhPohybuSaldaOperativniEnum.Započteno) ? x.Castka : 0),
                    Mena = p.Max(x => x.PolozkaSalda.Mena.Kod),
                    KurzMeny = p.Max(x => x.PolozkaSalda.KurzMeny),
                    ZeDne = p.Max(x => x.PolozkaSalda.DatumZapisu),
                    Splatna = p.Max(x => x.PolozkaSalda.DatumSplatnosti),
                    DatumUhrady = p.Max(x => x.Datum.Date <= stavKeDni.Date && (x.Druh == DruhPohybuSaldaOperativniEnum.Uhrazeno || x.Druh == DruhPohybuSaldaOperativniEnum.Záloha || x.Druh == DruhPohybuSaldaOperativniEnum.Započteno) ? x.Datum : (DateTime?)null),
                    StrediskoKod = p.Max(x => x.PolozkaSalda.Doklad.Stredisko.Kod),
                    StrediskoNazev = p.Max(x => x.PolozkaSalda.Doklad.Stredisko.Nazev),
                    ZakazkaKod = p.Max(x => x.PolozkaSalda.Doklad.Zakazka.Kod),
                    ZakazkaNazev = p.Max(x => x.PolozkaSalda.Doklad.Zakazka.Nazev),
                });

                // Filters on the grouped totals. In the example above, 400 != 1000 keeps the item
                // under Neuhrazené. "Všechny" matches no case and keeps every row.
                switch (comboVariantaUhrazene.Data.ToString())
                {
                    case "Neuhrazené":
                        result = result.Where(x => x.CastkaUhrazeno != x.CastkaKUhrade);
                        break;
                    case "Uhrazené":
                        result = result.Where(x => x.CastkaUhrazeno == x.CastkaKUhrade);
                        break;
                }

                // ToList runs the grouped query first, and the projection below runs in memory.
                // Amounts are converted with KurzMeny and rounded to 2 places. Division is used
                // when Nastaveni.NeprimaKotace is set, multiplication otherwise. For an amount of
                // 100 at rate 25 that gives 4.00 or 2500.00. Zbyva is due minus paid in the item
                // currency.
                retVal = result.ToList().Select(p => new
                {
                    p.PolozkaOid,
                    p.PolozkaKod,
                    VS = p.VS,
                    PolozkaNazev = p.PolozkaNazev,
                    p.JePohledavka,
                    p.JeZavazek,
                    Typ = p.Typ,
                    SubjektNazev = p.SubjektNazev,
                    SubjektOid = p.SubjektOid,
                    SubjektIco = p.SubjektIco,
                    SubjektDic = p.SubjektDic,
                    SubjektUlice = p.SubjektUlice,
                    SubjektPSC = p.SubjektPSC,
                    SubjektObec = p.SubjektObec,
                    SubjektZeme = p.SubjektZeme,
                    CastkaKUhrade = p.CastkaKUhrade,
                    CastkaKUhradeKc = Nastaveni.NeprimaKotace ? AXMath.Round(p.CastkaKUhrade / Convert.ToDecimal(p.KurzMeny), 2) : AXMath.Round(p.CastkaKUhrade * Convert.ToDecimal(p.KurzMeny), 2),
                    CastkaUhrazeno = p.CastkaUhrazeno,
                    CastkaUhrazenoKc = Nastaveni.NeprimaKotace ? AXMath.Round(p.CastkaUhrazeno / Convert.ToDecimal(p.KurzMeny), 2) : AXMath.Round(p.CastkaUhrazeno * Convert.ToDecimal(p.KurzMeny), 2),
                    Zbyva = p.CastkaKUhrade - p.CastkaUhrazeno,
                    ZbyvaKc = Nastaveni.NeprimaKotace ? AXMath.Round((p.CastkaKUhrade - p.CastkaUhrazeno) / Convert.ToDecimal(p.KurzMeny), 2) : AXMath.Round((p.CastkaKUhrade - p.CastkaUhrazeno) * Convert.ToDecimal(p.KurzMeny), 2),
                    p.Mena,
                    p.KurzMeny,
                    p.ZeDne,
                    p.Splatna,
                    p.DatumUhrady,
                    StavKeDni = stavKeDni,
                    p.StrediskoKod,
                    p.StrediskoNazev,
                    p.ZakazkaKod,
                    p.ZakazkaNazev
                }).ToList();
            }

            else if (ZvolenaVarianta == "Saldo za subjekt" || ZvolenaVarianta == "Pohledávky za dlužníka" || ZvolenaVarianta == "Závazky za věřitele")
            {

                // Same base filter, but without the up-front !JeJineSaldo. Here only the Saldo za
                // subjekt variant excludes other-saldo items, in the else below.
                var query = DejQuery().Where(p => p.PolozkaSalda.DatumZapisu.Date <= stavKeDni.Date && p.PolozkaSalda.Druh != DruhPolozkySaldaEnum.Jiné_saldokonto && p.PolozkaSalda.Druh != DruhPolozkySaldaEnum.PrevodovyPPOD);

                if (ZvolenaVarianta == "Pohledávky za dlužníka")
                {
                    query = query.Where(x => x.PolozkaSalda.JePohledavka);
                }

                else if (ZvolenaVarianta == "Závazky za věřitele")
                {
                    query = query.Where(x => x.PolozkaSalda.JeZavazek);
                }
                else
                {
                    query = query.Where(x => !x.PolozkaSalda.JeJineSaldo);
                }

                if (!checkHotove.Checked)
                {
                    query = query.Where(x => x.PolozkaSalda.ZpusobUhrady == null || !x.PolozkaSalda.ZpusobUhrady.JeUhradaHotoveKartou);
                }

                if (!checkMzdoveZavazky.Checked)
                {
                    query = query.Where(x => x.PolozkaSalda.Druh != DruhPolozkySaldaEnum.Závazek_z_mezd);
                }

                var groupQuery = query.GroupBy((q) => new
                {
                    PolozkaOid = q.PolozkaSalda.Oid
                });

                // Same per-item aggregation, plus the legal subject's name and Oid used for the
                // second grouping. castkaKUhradeKc takes the item's stored national-currency
                // amount (CastkaPredpisNarMena) instead of converting CastkaKUhrade.
                var result = groupQuery.Select(p => new
                {
                    PolozkaOid = p.Key.PolozkaOid,
                    PolozkaKod = p.Max(x => x.PolozkaSalda.Polozka),
                    VS = p.Max(x => x.PolozkaSalda.VariabilniSymbol),
                    PolozkaNazev = p.Max(x => x.PolozkaSalda.Text),
                    JePohledavka = p.Max(x => x.PolozkaSalda.JePohledavka == true ? 1 : 0) == 1 ? true : false,
                    JeZavazek = p.Max(x => x.PolozkaSalda.JeZavazek == true ? 1 : 0) == 1 ? true : false,
                    Typ = p.Max(x => x.PolozkaSalda.Typ),
                    PravniSubjektNazev = p.Max(x => x.PolozkaSalda.Subjekt.PravniSubjekt.ThisString),
                    PravniSubjektOid = p.Max(x => x.PolozkaSalda.Subjekt.PravniSubjekt.Oid),
                    SubjektNazev = p.Max(x => x.PolozkaSalda.NazevSubjektu),
                    SubjektOid = p.Max(x => x.PolozkaSalda.Subjekt.Oid),
                    SubjektIco = p.Max(x => x.PolozkaSalda.Subjekt.Firma.Ico),
                    SubjektDic = p.Max(x => x.PolozkaSalda.Subjekt.Firma.Dic),
                    SubjektUlice = p.Max(x => x.PolozkaSalda.Subjekt.Sidlo.Ulice),
                    SubjektPSC = p.Max(x => x.PolozkaSalda.Subjekt.Sidlo.PSC),
                    SubjektObec = p.Max(x => x.PolozkaSalda.Subjekt.Sidlo.Obec),
                    SubjektZeme = p.Max(x => x.PolozkaSalda.Subjekt.Sidlo.Zeme.Kod),
                    CastkaKUhrade = p.Max(x => x.PolozkaSalda.CastkaKUhrade),
                    castkaKUhradeKc = p.Max(x => x.PolozkaSalda.CastkaPredpisNarMena),
                    CastkaUhrazeno = p.Sum(x => x.Datum.Date <= stavKeDni.Date && (x.Druh == DruhPohybuSaldaOperativniEnum.Uhrazeno || x.Druh == DruhPohybuSaldaOperativniEnum.Záloha || x.Druh == DruhPohybuSaldaOperativniEnum.Započteno) ? x.Castka : 0),
                    Mena = p.Max(x => x.PolozkaSalda.Mena.Kod),
                    KurzMeny = p.Max(x => x.PolozkaSalda.KurzMeny),
                    ZeDne = p.Max(x => x.PolozkaSalda.DatumZapisu),
                    Splatna = p.Max(x => x.PolozkaSalda.DatumSplatnosti),
                    DatumUhrady = p.Max(x => x.Datum.Date <= stavKeDni.Date && (x.Druh == DruhPohybuSaldaOperativniEnum.Uhrazeno || x.Druh == DruhPohybuSaldaOperativniEnum.Záloha || x.Druh == DruhPohybuSaldaOperativniEnum.Započteno) ? x.Datum : (DateTime?)null),
                });

                // The paid-state filter still works per item, in the item currency, before any
                // subject totals are formed. An item counts as paid only when its own totals
                // match.
                switch (comboVariantaUhrazene.Data.ToString())
                {
                    case "Neuhrazené":
                        result = result.Where(x => x.CastkaUhrazeno != x.CastkaKUhrade);
                        break;
                    case "Uhrazené":
                        result = result.Where(x => x.CastkaUhrazeno == x.CastkaKUhrade);
                        break;
                }


                // Saldo za subjekt splits each legal subject's totals into receivable (P) and
                // payable (Z) columns. The other two subject variants produce a single column
                // pair.
                if (ZvolenaVarianta == "Saldo za subjekt")
                {
                    // Materialises the filtered items and regroups them in memory by
                    // PravniSubjektOid. Items whose subject has no PravniSubjekt share whatever
                    // key that navigation yields. The name, ICO and municipality columns take the
                    // greatest value in the group, not necessarily one from the same item.
                    var queryRes = from x in result.ToList()
                                   group x by x.PravniSubjektOid into g
                                   select new
                                   {
                                       // The due amounts come from the stored national-currency
                                       // value. The paid amounts are converted per item and
                                       // rounded before summing, so a subject total is a sum of
                                       // already rounded values.
                                       PravniSubjektNazev = g.Max(x => x.PravniSubjektNazev),
                                       PravniSubjektOid = g.Max(x => x.PravniSubjektOid),
                                       SubjektNazev = g.Max(x => x.SubjektNazev),
                                       SubjektIco = g.Max(x => x.SubjektIco),
                                       SubjektObec = g.Max(x => x.SubjektObec),
                                       CastkaKUhradeKcP = g.Sum(x => x.JePohledavka ? x.castkaKUhradeKc : 0),
                                       CastkaKUhradeKcZ = g.Sum(x => x.JeZavazek ? x.castkaKUhradeKc : 0),
                                       CastkaKUhrazenoKcP = g.Sum(x => x.JePohledavka ? (Nastaveni.NeprimaKotace ? AXMath.Round(x.CastkaUhrazeno / Convert.ToDecimal(x.KurzMeny), 2) : AXMath.Round(x.CastkaUhrazeno * Convert.ToDecimal(x.KurzMeny),2)) : 0),
                                       CastkaKUhrazenoKcZ = g.Sum(x => x.JeZavazek ? (Nastaveni.NeprimaKotace ? AXMath.Round(x.CastkaUhrazeno / Convert.ToDecimal(x.KurzMeny), 2) : AXMath.Round(x.CastkaUhrazeno * Convert.ToDecimal(x.KurzMeny), 2)) : 0)
                                   };


                    // The two CastkaKUhrazenoKc output columns are computed as due minus paid, so
                    // they carry the remaining amount per side. Example: receivables due 5000 and
                    // paid 3000 give 2000 in CastkaKUhrazenoKcP.
                    retVal = queryRes.Select(p => new
                    {
                        PravniSubjektNazev = p.PravniSubjektNazev,
                        PravniSubjektOid = p.PravniSubjektOid,
                        SubjektNazev = p.SubjektNazev,
                        SubjektIco = p.SubjektIco,
                        SubjektObec = p.SubjektObec,
                        CastkaKUhradeKcP = p.CastkaKUhradeKcP,
                        CastkaKUhradeKcZ = p.CastkaKUhradeKcZ,
                        CastkaKUhrazenoKcP = p.CastkaKUhradeKcP - p.CastkaKUhrazenoKcP,
                        CastkaKUhrazenoKcZ = p.CastkaKUhradeKcZ - p.CastkaKUhrazenoKcZ
                    }).ToList();
                }
                else
                {
                    // Used for Pohledávky za dlužníka and Závazky za věřitele. The query has
                    // already limited items to one side, so a single due/paid pair per legal
                    // subject is enough.
                    var queryRes = from x in result.ToList()
                                   group x by x.PravniSubjektOid into g
                                   select new
                                   {
                                       PravniSubjektNazev = g.Max(x => x.PravniSubjektNazev),
                                       PravniSubjektOid = g.Max(x => x.PravniSubjektOid),
                                       SubjektNazev = g.Max(x => x.SubjektNazev),
                                       SubjektIco = g.Max(x => x.SubjektIco),
                                       SubjektObec = g.Max(x => x.SubjektObec),
                                       CastkaKUhradeKc = g.Sum(x => x.castkaKUhradeKc),
                                       CastkaKUhrazenoKc = g.Sum(x => Nastaveni.NeprimaKotace ? AXMath.Round(x.CastkaUhrazeno / Convert.ToDecimal(x.KurzMeny), 2) : AXMath.Round(x.CastkaUhrazeno * Convert.ToDecimal(x.KurzMeny), 2))
                                   };


                    // ZbyvaKc is the subject's due total minus its converted paid total. Both are
                    // in national currency.
                    retVal = queryRes.Select(p => new
                    {
                        PravniSubjektNazev = p.PravniSubjektNazev,
                        PravniSubjektOid = p.PravniSubjektOid,
                        SubjektNazev = p.SubjektNazev,
                        SubjektIco = p.SubjektIco,
                        SubjektObec = p.SubjektObec,
                        CastkaKUhradeKc = p.CastkaKUhradeKc,
                        CastkaKUhrazenoKc = p.CastkaKUhrazenoKc,
                        ZbyvaKc = p.CastkaKUhradeKc - p.CastkaKUhrazenoKc
                    }).ToList();
                }


            }


            // Stays null when ZvolenaVarianta matches none of the six variant texts.
            return retVal;
        }

        /// <summary>
        /// Values shown in the report header: the criteria description, the paid-state choice and
        /// the cut-off day. The date cast has the same requirement as in DejData.
        /// </summary>
        public override object DejObjektPopisu()
        {
            return new
            {
                Podminky = DejPopisCriteria(),
                Uhrazena = comboVariantaUhrazene.Data.ToString(),
                StavKeDni = (DateTime)dateControlKeDni.Data
            };
        }

        /// <summary>
        /// Prepares the form for one subject. A null or non-positive oid makes the comparison
        /// false, and nothing changes.
        /// </summary>
        public void NastavSubjekt(int? oid)
        {
            if (oid > 0)
            {
                podminkaNaSubjekt.Vybrana = true;
                // Loads the subject by key into the condition's first value. That value is what
                // the custom-criteria handler and DejPrijemceEmailu read.
                podminkaNaSubjekt[0] = DataSpace.Session.GetObjectByKey<Subjekt>(oid);
                // Switches to the item-level balance variant, so DejData takes its first branch.
                ComboVarianty.Data = "Saldo položkově";
                // Picks the first report whose Popisek contains "datumu". A null Popisek counts as
                // no match. If none match, FirstOrDefault leaves the combo set to null.
                SestavyCombo.Data = DejSestavy().FirstOrDefault(x => x.Popisek?.Contains("datumu") ?? false);
            }
        }
    }
}
