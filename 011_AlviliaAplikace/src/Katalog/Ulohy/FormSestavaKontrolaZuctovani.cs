/*
 * Builds a reconciliation report over receivable and payable ledger items as of a chosen date,
 * with four variants. Init adds the date field and the filter conditions, and DejVarianty lists
 * the variant names. DejData then compares ZvolenaVarianta against those names as exact strings to
 * pick its branch. The first two variants flag items whose prescribed amount, converted at the
 * item's rate, differs from the amount posted to it. The other two build per-item operative
 * movement totals and accounting entry totals, join them and keep rows where they disagree.
 * DejObjektPopisu hands the criteria and the cut-off date on as the report description.
 */
using Torravio.Framework;
using Torravio.Framework.Application;

using DevExpress.Data.Filtering;

using Alvilia.Aplikace.Forms;

using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections;
using System.Linq.Expressions;

namespace Alvilia.Aplikace.Katalog.Ulohy;

/// <summary>
/// Report form whose rows come from PolozkaSaldokonta; its only state of its own is the date field,
/// which both DejData and DejObjektPopisu read.
/// </summary>
public class FormSestavaKontrolaZuctovani : FormSestavaTyp2<PolozkaSaldokonta>
{
    /// <summary>
    /// Cut-off date field, created in Init; until Init has run it is null, and DejData casts its
    /// Data straight to DateTime.
    /// </summary>
    private AXDateTimeDataField dateControlKeDni;
    public FormSestavaKontrolaZuctovani(AXFormTask task=null) : base(task)
    {
    }

    protected override void Init()
    {
        base.Init();
        // Starts on today's date; the user can change it, and DejData drops the time part before
        // comparing.
        this.dateControlKeDni = new AXDateTimeDataField(this, nameof(this.dateControlKeDni))
        {
            Caption = "Stav ke dni",
            Data = DateTime.Today,
            Enabled = true
        };
        this.Add(this.dateControlKeDni);

        // Each condition is registered as a Where variant against a PolozkaSaldokonta property,
        // with the type parameter giving the value type and the third argument the Czech caption.
        Podminky.PridejPodminku<Ucet>(nameof(Ucet), nameof(PolozkaSaldokonta.Ucet), "Účet", VariantaPodminkySestavyEnum.Where);
        Podminky.PridejPodminku<string>(nameof(PolozkaSaldokonta.KodPolozky), nameof(PolozkaSaldokonta.Polozka), "Položka", VariantaPodminkySestavyEnum.Where);
        Podminky.PridejPodminku<Subjekt>(nameof(PolozkaSaldokonta.DluznikSubjekt), nameof(PolozkaSaldokonta.Subjekt), "Dlužník subjekt", VariantaPodminkySestavyEnum.Where);
        Podminky.PridejPodminku<string>(nameof(PolozkaSaldokonta.DluznikNazev), nameof(PolozkaSaldokonta.NazevSubjektu), "Dlužník název", VariantaPodminkySestavyEnum.Where);
        Podminky.PridejPodminku<string>(nameof(PolozkaSaldokonta.DluznikIco), nameof(PolozkaSaldokonta.Ico), "Ičo", VariantaPodminkySestavyEnum.Where);
        // Here the property path is a string literal rather than nameof, so renaming DatumZapisu
        // or Mena will not update it.
        Podminky.PridejPodminku<DateTime>(nameof(PolozkaSaldokonta.DatumZapisu), "DatumZapisu", "Ze dne", VariantaPodminkySestavyEnum.Where);
        Podminky.PridejPodminku<Mena>(nameof(PolozkaSaldokonta.Mena), "Mena", "Měna položky", VariantaPodminkySestavyEnum.Where);
    }

    /// <summary>
    /// These four names are matched literally in DejData; changing one here without the same change
    /// there makes DejData return null for that variant.
    /// </summary>
    public override List<string> DejVarianty()
    {
        return new List<string>
        {
            "Zúčtování pohledávek"
            ,"Zúčtování závazků"
            ,"Pohledávky operativní x účetní"
            ,"Závazky operativní x účetní"
        };
    }

    /// <summary>
    /// Returns a materialized list of anonymous rows for the selected variant, or null when
    /// ZvolenaVarianta matches none of the four names.
    /// </summary>
    public override IList DejData()
    {
        IList sestava = null;

        // The cut-off is read once with the time of day removed, so the comparisons below against
        // .Date values include the whole cut-off day.
        var criteriaForm = new { stavKeDni = ((DateTime)dateControlKeDni.Data).Date };

        // Receivables variant: items that arose by the cut-off are projected and loaded, and only
        // then is round(PredpisCM × Kurz, 2) compared with ZuctovanoMD in memory. Example:
        // PredpisCM 100 at Kurz 25.1234 gives 2512.34, so an item with ZuctovanoMD 2512.34 drops
        // out and one with 2500 stays.
        if (ZvolenaVarianta == "Zúčtování pohledávek")
        {
            sestava = DejQuery()
                .Where(polozka => polozka.JePohledavka && polozka.DatumVzniku.Date <= criteriaForm.stavKeDni)
                    .Select(polozka => new
                    {
                        polozkakod = polozka.Polozka
                        ,
                        polozkatext = polozka.Text
                        ,
                        SubjektNazev = polozka.NazevSubjektu
                        ,
                        Predpis = polozka.CastkaPredpisNarMena
                        ,
                        PredpisCM = polozka.CastkaPredpis
                        ,
                        Kurz = polozka.KurzMeny
                        ,
                        Zuctovano = polozka.ZuctovanoMD
                        ,
                        VS = polozka.VariabilniSymbol
                        ,
                        SubjektIco = polozka.Ico
                        ,
                        ZeDne = polozka.DatumZapisu
                    })
                    .ToList()
                    .Where(x => AXMath.Round(x.PredpisCM * Convert.ToDecimal(x.Kurz), 2) != x.Zuctovano)
                    .ToList();
        }
        // Payables variant mirrors the receivables one using ZuctovanoDal. Its extra query-side
        // Where first drops items whose CastkaPredpisNarMena already equals ZuctovanoDal, so only
        // the rest are loaded and checked against the rate-converted amount.
        if (ZvolenaVarianta == "Zúčtování závazků")
        {
            sestava = DejQuery()
                .Where(polozka => polozka.JeZavazek && polozka.DatumVzniku.Date <= criteriaForm.stavKeDni)
                    .Where(x => x.CastkaPredpisNarMena != x.ZuctovanoDal)
                    .Select(polozka => new
                    {
                        polozkakod = polozka.Polozka
                        ,
                        polozkatext = polozka.Text
                        ,
                        SubjektNazev = polozka.NazevSubjektu
                        ,
                        Predpis = polozka.CastkaPredpisNarMena
                        ,
                        PredpisCM = polozka.CastkaPredpis
                        ,
                        Kurz = polozka.KurzMeny
                        ,
                        Zuctovano = polozka.ZuctovanoDal
                        ,
                        VS = polozka.VariabilniSymbol
                        ,
                        SubjektIco = polozka.Ico
                        ,
                        ZeDne = polozka.DatumZapisu
                    })
                    .ToList()
                    .Where(x => AXMath.Round(x.PredpisCM * Convert.ToDecimal(x.Kurz), 2) != x.Zuctovano)
                    .ToList();
        }
        // Operative versus accounting variants: per-item totals from ledger movements and from
        // accounting entries are joined by item Oid, and rows where the two sides disagree are
        // kept.
        if (ZvolenaVarianta == "Pohledávky operativní x účetní" || ZvolenaVarianta == "Závazky operativní x účetní")
        {
            // Select(p => p) only gives a query variable that the following Where can reassign.
            var dotaz = DejQuery()
                .Select(p=>p);

            if (ZvolenaVarianta == "Pohledávky operativní x účetní")
            {
                dotaz = dotaz.Where(x => x.JePohledavka);
            }
            else
            {
                dotaz = dotaz.Where(x => x.JeZavazek);
            }

            // polozky is a query of the selected item Oids. Both the movement query and the
            // accounting entry query use it as a Contains filter, so both sides cover the same
            // items.
            var polozky = dotaz.Select(p => p.Oid);

            // Movements are limited by the item's DatumZapisu, not the movement date; the movement
            // date is checked separately inside each sum below.
            var pohyby = DataSpace.Query<PohybSaldokonta>()
                .Where(p => p.PolozkaSalda.DatumZapisu.Date <= criteriaForm.stavKeDni.Date
                && polozky.Contains(p.PolozkaSalda.Oid));


            // The left join keeps items with no movements. CastkaUhr signs each amount +1 for DAL
            // and -1 for MD. The sign is flipped again for received invoices, credit and debit
            // notes, other liabilities and received advances. Example: 100 on MD for
            // FakturaPrijata gives 100 × -1 × -1 = +100, and 100 on DAL for an issued invoice also
            // gives +100.
            var uhrady = from p in dotaz
                         join o in pohyby on new { p.Oid } equals new { o.PolozkaSalda.Oid } into ps
                         from g in ps.DefaultIfEmpty()
                         select new
                         {
                             PolozkaSalda = p
                             ,
                             g.Datum
                             ,
                             g.Druh
                             ,
                             g.Castka
                             ,
                             CastkaUhr = g.Castka * (g.Strana == StranaPohybuSaldokontaEnum.DAL ? 1M : -1M)
                                         * (p.Druh == DruhPolozkySaldaOperativniEnum.FakturaPrijata
                                            || p.Druh == DruhPolozkySaldaOperativniEnum.DobropisPrijaty
                                            || p.Druh == DruhPolozkySaldaOperativniEnum.VrubopisPrijaty
                                            || p.Druh == DruhPolozkySaldaOperativniEnum.OstatniZavazek
                                            || p.Druh == DruhPolozkySaldaOperativniEnum.ZalohaDoslaPrijata ? -1 : 1)
                         } into q
                         group q by new { PolozkaOid = q.PolozkaSalda.Oid } into p
                         select new
                         {
                             // Item fields are the same on every row of a group, so Max just picks
                             // that value; PolozkaJeZaloha is true for the two advance kinds.
                             // CastkaUhrazeno sums signed payments, write-offs and refunds dated
                             // by the cut-off. CastkaDodano sums unsigned Predpis amounts, and
                             // DatumUhrady is the latest qualifying payment date or null.
                             PolozkaOid = p.Key.PolozkaOid
                             ,
                             PolozkaKod = p.Max(x => x.PolozkaSalda.Polozka)
                             ,
                             PolozkaJeZaloha = p.Max(x => (x.PolozkaSalda.Druh == DruhPolozkySaldaOperativniEnum.ZalohaDoslaPrijata || x.PolozkaSalda.Druh == DruhPolozkySaldaOperativniEnum.ZalohaVystavena) == true ? 1 : 0) == 1 ? true : false
                             ,
                             VS = p.Max(x => x.PolozkaSalda.VariabilniSymbol)
                             ,
                             PolozkaNazev = p.Max(x => x.PolozkaSalda.Text)
                             ,
                             SubjektNazev = p.Max(x => x.PolozkaSalda.NazevSubjektu)
                             ,
                             SubjektOid = p.Max(x => x.PolozkaSalda.Subjekt.Oid)
                             ,
                             SubjektIco = p.Max(x => x.PolozkaSalda.Subjekt.Firma.Ico)
                             ,
                             SubjektDic = p.Max(x => x.PolozkaSalda.Subjekt.Firma.Dic)
                             ,
                             SubjektUlice = p.Max(x => x.PolozkaSalda.Subjekt.Sidlo.Ulice)
                             ,
                             SubjektPSC = p.Max(x => x.PolozkaSalda.Subjekt.Sidlo.PSC)
                             ,
                             SubjektObec = p.Max(x => x.PolozkaSalda.Subjekt.Sidlo.Obec)
                             ,
                             SubjektZeme = p.Max(x => x.PolozkaSalda.Subjekt.Sidlo.Zeme.Kod)
                             ,
                             CastkaKUhrade = p.Max(x => x.PolozkaSalda.CastkaKUhrade)
                             ,
                             castkaKUhradeKc = p.Max(x => x.PolozkaSalda.CastkaPredpisNarMena)
                             ,
                             CastkaUhrazeno = p.Sum(x => x.Datum.Date <= criteriaForm.stavKeDni.Date && (x.Druh == DruhPohybuSaldaOperativniEnum.Uhrada || x.Druh == DruhPohybuSaldaOperativniEnum.Odpis || x.Druh == DruhPohybuSaldaOperativniEnum.Vratka) ? x.CastkaUhr : 0)
                             ,
                             CastkaDodano = p.Sum(x => x.Datum.Date <= criteriaForm.stavKeDni.Date && x.Druh == DruhPohybuSaldaOperativniEnum.Predpis ? x.Castka : 0)
                             ,
                             Mena = p.Max(x => x.PolozkaSalda.Mena.Kod)
                             ,
                             KurzMeny = p.Max(x => x.PolozkaSalda.KurzMeny)
                             ,
                             ZeDne = p.Max(x => x.PolozkaSalda.DatumZapisu)
                             ,
                             Splatna = p.Max(x => x.PolozkaSalda.DatumSplatnosti)
                             ,
                             DatumUhrady = p.Max(x => x.Datum.Date <= criteriaForm.stavKeDni.Date && (x.Druh == DruhPohybuSaldaOperativniEnum.Uhrada || x.Druh == DruhPohybuSaldaOperativniEnum.Odpis || x.Druh == DruhPohybuSaldaOperativniEnum.Vratka) ? x.Datum : (DateTime?)null)
                         };



            // Converts both totals to domestic currency, dividing by KurzMeny when NeprimaKotace
            // is set and otherwise multiplying, then rounding to 2 places. Example: 100 at rate 25
            // gives 2500.00 with direct quotation and 4.00 with indirect. castkaKUhradeKc passes
            // through unconverted, and ToList loads the rows before the join.
            var op = uhrady
                            .Select(p => new
                            {
                                PolozkaOid = p.PolozkaOid
                                ,
                                PolozkaKod = p.PolozkaKod
                                ,
                                PolozkaJeZaloha = p.PolozkaJeZaloha
                                ,
                                SubjektNazev = p.SubjektNazev
                                ,
                                castkaKUhradeKc = p.castkaKUhradeKc
                                ,
                                CastkaUhrazenoKc = (SupervisorKlasikCore.Nastaveni.NeprimaKotace ? AXMath.Round(p.CastkaUhrazeno / Convert.ToDecimal(p.KurzMeny), 2) : AXMath.Round(p.CastkaUhrazeno * Convert.ToDecimal(p.KurzMeny), 2))
                                ,
                                CastkaDodanoKc = (SupervisorKlasikCore.Nastaveni.NeprimaKotace ? AXMath.Round(p.CastkaDodano / Convert.ToDecimal(p.KurzMeny), 2) : AXMath.Round(p.CastkaDodano * Convert.ToDecimal(p.KurzMeny), 2))
                            })
                            .ToList();



            // Accounting side: entries on saldokonto accounts that point to one of the selected
            // items and are dated by the cut-off.
            var ucetZapisy = DataSpace.Query<UcetniZapis>()
                                           .Where(z => z.Ucet.JeSaldokontni
                                                    && z.PolozkaSalda != null
                                                    && z.Datum.Date <= criteriaForm.stavKeDni && polozky.Contains(z.PolozkaSalda.Oid));


            // Totals MD and DAL per item; the item fields go through Max for the same reason as
            // above.
            var uc = from p in ucetZapisy
                     group p by new { PolozkaOid = p.PolozkaSalda.Oid } into g
                     select new
                     {
                         PolozkaOid = g.Key.PolozkaOid
                         ,
                         PolozkaKod = g.Max(x => x.PolozkaSalda.Polozka)
                         ,
                         PolozkaJeZaloha = g.Max(x => (x.PolozkaSalda.Druh == DruhPolozkySaldaOperativniEnum.ZalohaDoslaPrijata || x.PolozkaSalda.Druh == DruhPolozkySaldaOperativniEnum.ZalohaVystavena) == true ? 1 : 0) == 1 ? true : false
                         ,
                         SubjektNazev = g.Max(x => x.PolozkaSalda.NazevSubjektu)
                         ,
                         castkaMD = g.Sum(x => x.CastkaMD)
                         ,
                         castkaDal = g.Sum(x => x.CastkaDAL)
                     };


            var ucet = uc.ToList();

            // FullOuterJoin keeps items present on only one side. The two trailing objects fill
            // the missing side with zero amounts, null texts and false advance flags. Their
            // property names, order and types match the op and uc rows, which C# requires for them
            // to be the same anonymous types, so a property added to either projection must be
            // added here too. Accounting totals are rounded to 2 places to compare with the
            // rounded operative ones.
            var join = op.FullOuterJoin(ucet
                , op => op.PolozkaOid //key1
                , uc => uc.PolozkaOid //key2
                , (op, uc, klic) => new
                {
                    opKod = op.PolozkaKod
                    ,
                    ucKod = uc.PolozkaKod
                    ,
                    jeZalohaOp = op.PolozkaJeZaloha
                    ,
                    jeZalohaUc = uc.PolozkaJeZaloha
                    ,
                    opSubjekt = op.SubjektNazev
                    ,
                    ucSubjekt = uc.SubjektNazev
                    ,
                    opPredpis = op.castkaKUhradeKc
                    ,
                    opDodano = op.CastkaDodanoKc
                    ,
                    opUhrazeno = op.CastkaUhrazenoKc
                    ,
                    ucMD = AXMath.Round(uc.castkaMD, 2)
                    ,
                    ucDal = AXMath.Round(uc.castkaDal, 2)
                }
                , new { PolozkaOid = 0, PolozkaKod = (string)null, PolozkaJeZaloha = false, SubjektNazev = (string)null, castkaKUhradeKc = 0M, CastkaUhrazenoKc = 0M, CastkaDodanoKc = 0M }
                , new { PolozkaOid = 0, PolozkaKod = (string)null, PolozkaJeZaloha = false, SubjektNazev = (string)null, castkaMD = 0M, castkaDal = 0M });

            // Receivables: for non-advance items, delivered should equal MD and paid should equal
            // DAL. Items flagged as advances on either side expect the reverse, and are skipped
            // when each side balances on its own. Example: an advance with delivered 500 and paid
            // 500 against MD 300 and DAL 300 is not listed.
            if (ZvolenaVarianta == "Pohledávky operativní x účetní")
            {
                sestava = join
                    .Where(x =>
                            (
                                x.jeZalohaOp == false && x.jeZalohaUc == false
                                &&
                                (
                                    x.opDodano != x.ucMD || x.opUhrazeno != x.ucDal
                                )
                            )
                            ||
                            (
                                (x.jeZalohaOp || x.jeZalohaUc)
                                &&
                                (
                                    x.opDodano != x.ucDal || x.opUhrazeno != x.ucMD
                                )
                                &&
                                (
                                    x.opDodano != x.opUhrazeno || x.ucMD != x.ucDal
                                )
                            )
                          )
                    .ToList();
            }
            else
            {
                // Payables use the same tests with MD and DAL swapped.
                sestava = join
                    .Where(x =>
                            (
                                x.jeZalohaOp == false && x.jeZalohaUc == false
                                &&
                                (
                                    x.opDodano != x.ucDal || x.opUhrazeno != x.ucMD
                                )
                            )
                            ||
                            (
                                (x.jeZalohaOp || x.jeZalohaUc)
                                &&
                                (
                                    x.opDodano != x.ucMD || x.opUhrazeno != x.ucDal
                                )
                                &&
                                (
                                    x.opDodano != x.opUhrazeno || x.ucMD != x.ucDal
                                )
                            )
                          )
                    .ToList();
            }
        }
        // Still null when no variant name matched.
        return sestava;
    }

    /// <summary>
    /// Passes the criteria description and the chosen cut-off date to the report as one anonymous
    /// object.
    /// </summary>
    public override object DejObjektPopisu()
    {
        return new { Kriteria = DejPopisCriteria(), StavKeDni = (DateTime)this.dateControlKeDni.Data };
    }
}
