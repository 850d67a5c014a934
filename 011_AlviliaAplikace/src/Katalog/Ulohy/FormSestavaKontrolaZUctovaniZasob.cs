/*
 * Lists, for a chosen date range, every pair of document and account where the stock turnover from
 * product movements differs from the turnover posted to that account in the ledger. Init builds
 * two date fields plus a product group condition and a document type condition. DejData reads
 * those inputs, groups both sides by document and account, joins them on that pair and keeps the
 * rows that differ. The conditions added in Init are read back in DejData, so Init must run before
 * any data is asked for.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;
using DevExpress.Data.Linq;
using DevExpress.Data.Linq.Helpers;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Alvilia.Aplikace.Katalog.Ulohy
{
    /// <summary>
    /// The report rows are anonymous join results, not PohybProduktu instances, so callers receive
    /// them through the untyped IList from DejData.
    /// </summary>
    public class FormSestavaKontrolaZUctovaniZasob : FormSestavaTyp2<PohybProduktu>
    {
        private AXDateTimeDataField datetimeEditControlOd;
        private AXDateTimeDataField datetimeEditControlDo;
        /// <summary>
        /// Kept in a field because DejData reuses this condition's selection against
        /// MaterialovaSkupina directly, not only through the Produkt.MS path it was registered on.
        /// </summary>
        private PodminkaSestavy<MaterialovaSkupina> podminkaMS;

        public FormSestavaKontrolaZUctovaniZasob() : base(null)
        {
        }

        protected override void Init()
        {
            base.Init();

            // Both dates default to today at midnight, and DejData compares document dates against
            // them inclusively at both ends.
            datetimeEditControlOd = new AXDateTimeDataField(this, "datetimeEditControlOdeDne") { Caption = "Datum vystavení ode dne", Data = DateTime.Now.Date, Enabled = true };
            Add(datetimeEditControlOd);

            datetimeEditControlDo = new AXDateTimeDataField(this, "datetimeEditControlPoDen") { Caption = "Po den", Data = DateTime.Now.Date, Enabled = true };
            Add(datetimeEditControlDo);

            podminkaMS = Podminky.PridejPodminku<MaterialovaSkupina>("ProduktMS", "Produkt.MS", "MS", VariantaPodminkySestavyEnum.Where);

            // Not stored in a field; DejData finds this condition again by its key "datainfo".
            var typ = Podminky.PridejPodminku<DataInfo>("datainfo", "Doklad.Datainfo", "Typ dokladu", VariantaPodminkySestavyEnum.Where);
            typ.CustomLookupCriteria += typ_CustomLookupCriteria;
        }

        private void typ_CustomLookupCriteria(object sender, CustomCriteriaEventArgs e)
        {
            // Takes every data info whose type is Doklad or derives from it, a wider set than the
            // four document types DejData compares.
            var prijemky = SupervisorKlasikCore.DejDataInfos().Where(x => typeof(Doklad).IsAssignableFrom(x.ObjectDataType)).Select(x => x.Oid).ToList();
            // ANDs onto whatever criteria the lookup already has, so the list of offered document
            // types only ever narrows.
            e.Criteria &= new DevExpress.Data.Filtering.InOperator("Oid", prijemky);
        }

        public override List<string> DejVarianty()
        {
            // This single entry is what ZvolenaVarianta must equal for DejData to match the second
            // case.
            return new List<string>() { "Nesoulad skladové a účetní obraty" };
        }

        public override IList DejData()
        {
            // Both fields must hold a DateTime here; the unboxing cast throws on null.
            DateTime datumOd = (DateTime)datetimeEditControlOd.Data;
            DateTime datumDo = (DateTime)datetimeEditControlDo.Data;

            IList soupis = null;
            // If the chosen variant matches neither case, soupis stays null and null is returned.
            switch (ZvolenaVarianta)
            {
                // Runs the same comparison as the next case, but none of the form's conditions are
                // applied to either side.
                case "Nesoulad skladové a účetní obraty nove":
                    var doklady = SupervisorKlasikCore.DejDataInfos().Where(x => x.ObjectDataType == typeof(Prijemka) || x.ObjectDataType == typeof(Vydejka) || x.ObjectDataType == typeof(DodaciList) || x.ObjectDataType == typeof(Prevodka )).Select(x => x.Oid).ToList();
                        var valoPredZarazeni = DataSpace.Query<PohybProduktu>().Where(x => x.Doklad != null && doklady.Contains(x.Doklad.DataInfo.Oid) && x.Doklad.Datum >= datumOd && x.Doklad.Datum <= datumDo && x.Produkt != null && x.Produkt.MS != null && x.Produkt.MS.Ucet != null && x.DP != null)
                            .GroupBy(p => new { dokladOid = p.Doklad.Oid, ucetOid = p.Produkt.MS.Ucet.Oid })
                            .Select(pg => new
                            {
                                dokladOid = pg.Key.dokladOid,
                                ucetOid = pg.Key.ucetOid,
                                Doklad = pg.Max(x => x.Doklad.ThisString),
                                Ucet = pg.Max(x => x.Produkt.MS.Ucet.Kod),
                                Datum = pg.Max(x => x.Doklad.Datum),
                                Obrat = pg.Sum(x => x.CastkaNaklad * Convert.ToDecimal(x.Strana))
                            });
                    var ucty = DataSpace.Query<MaterialovaSkupina>().Where(x => x.Ucet != null).Select(x => x.Ucet.Oid).ToList();
                    //uctoRO ro - ucetni obrat
                    var uctoRO = DataSpace.Query<UcetniZapis>().Where(x => x.Doklad != null && ucty.Contains(x.Ucet.Oid) && doklady.Contains(x.Doklad.DataInfo.Oid) && x.Doklad.Datum >= datumOd && x.Doklad.Datum <= datumDo && x.Ucet != null)
                        .GroupBy(p => new { dokladOid = p.Doklad.Oid, ucetOid = p.Ucet.Oid })
                        .Select(pg => new
                        {
                            dokladOid = pg.Key.dokladOid,
                            ucetOid = pg.Key.ucetOid,
                            Doklad = pg.Max(x => x.Doklad.ThisString),
                            Ucet = pg.Max(x => x.Ucet.Kod),
                            Datum = pg.Max(x => x.Doklad.Datum),
                            Obrat = pg.Sum(x => x.ObratMDminusDALKc)
                        });
                        soupis = valoPredZarazeni.FullOuterJoin(uctoRO,
                            rS => new { rS.dokladOid, rS.ucetOid },
                            rU => new { rU.dokladOid, rU.ucetOid },
                            (rS, rU, klic) => new { rS.Doklad, rS.Ucet, skladObrat = rS.Obrat, uctoDoklad = rU.Doklad, uctoUcet = rU.Ucet, uctoObrat = rU.Obrat, rS.Datum },
                            rU => new { dokladOid = 0, ucetOid = 0, Doklad = "", Ucet = "", Datum = DateTime.MinValue, Obrat = Decimal.Zero },
                            rPR => new { dokladOid = 0, ucetOid = 0, Doklad = "", Ucet = "", Datum = DateTime.MinValue, Obrat = Decimal.Zero }).Where(x => x.skladObrat != x.uctoObrat).ToList();
                    break;
                case "Nesoulad skladové a účetní obraty":
                    {
                        // Built in memory and passed to Contains, so each query is limited to
                        // receipts, issues, delivery notes and transfers, whatever the document
                        // type condition allows.
                        var doklady1 = SupervisorKlasikCore.DejDataInfos().Where(x => x.ObjectDataType == typeof(Prijemka) || x.ObjectDataType == typeof(Vydejka) || x.ObjectDataType == typeof(DodaciList) || x.ObjectDataType == typeof(Prevodka)).Select(x => x.Oid).ToList();
                            // Keeps only movements whose product group has an account, because the
                            // group's account is the key that the ledger side is matched on.
                            // Movements without one never take part in the comparison. The product
                            // group and document type conditions limit both sides.
                            var converter = new CriteriaToExpressionConverter();
                            // All the form's conditions are applied, and each group sums cost
                            // amount times Strana. For example, if one movement of 100 has Strana
                            // 1 and another of 30 has Strana -1, Obrat is 70.
                            var valoPredZarazeni2 = (DataSpace.Query<PohybProduktu>().AppendWhere(converter, Podminky.CriteriaWhere) as IQueryable<PohybProduktu>).Where(x => x.Doklad != null && doklady1.Contains(x.Doklad.DataInfo.Oid) && x.Doklad.Datum >= datumOd && x.Doklad.Datum <= datumDo && x.Produkt != null && x.Produkt.MS != null && x.Produkt.MS.Ucet != null && x.DP != null)
                                .GroupBy(p => new { dokladOid = p.Doklad.Oid, ucetOid = p.Produkt.MS.Ucet.Oid })
                                .Select(pg => new
                                {
                                    dokladOid = pg.Key.dokladOid,
                                    ucetOid = pg.Key.ucetOid,
                                    Doklad = pg.Max(x => x.Doklad.ThisString),
                                    Ucet = pg.Max(x => x.Produkt.MS.Ucet.Kod),
                                    Datum = pg.Max(x => x.Doklad.Datum),
                                    Obrat = pg.Sum(x => x.CastkaNaklad * Convert.ToDecimal(x.Strana))
                                });
                            // Only accounts that belong to a product group passing the group
                            // condition are kept, so ledger entries on other accounts are left out
                            // of the comparison. The selector turns a selected MaterialovaSkupina
                            // into its Oid so the criteria can be checked against this query's own
                            // Oid.
                            var ucty1 = (DataSpace.Query<MaterialovaSkupina>().AppendWhere(converter, podminkaMS.DejCriteria("Oid", x => (x as MaterialovaSkupina)?.Oid ?? x)) as IQueryable<MaterialovaSkupina>).Where(x => x.Ucet != null).Select(x => x.Ucet.Oid).ToList();
                        //uctoRO ro - ucetni obrat
                        var uctoRO2 = (DataSpace.Query<UcetniZapis>().AppendWhere(converter, Podminky.DejCriteriaPodminky("datainfo")) as IQueryable<UcetniZapis>).Where(x => x.Doklad != null && ucty1.Contains(x.Ucet.Oid) && doklady1.Contains(x.Doklad.DataInfo.Oid) && x.Doklad.Datum >= datumOd && x.Doklad.Datum <= datumDo && x.Ucet != null)
                            .GroupBy(p => new { dokladOid = p.Doklad.Oid, ucetOid = p.Ucet.Oid })
                            .Select(pg => new
                            {
                                dokladOid = pg.Key.dokladOid,
                                ucetOid = pg.Key.ucetOid,
                                Doklad = pg.Max(x => x.Doklad.ThisString),
                                Ucet = pg.Max(x => x.Ucet.Kod),
                                Datum = pg.Max(x => x.Doklad.Datum),
                                Obrat = pg.Sum(x => x.ObratMDminusDALKc)
                            });
                            // Joins on the document and account pair. Both default rows are
                            // identical zeros, so a pair found on only one side is compared
                            // against a turnover of zero. Stock 70 against ledger 70 is dropped,
                            // while stock 70 with no ledger entry is kept. The date comes from the
                            // stock side, so ledger-only rows show DateTime.MinValue and an empty
                            // stock document.
                            soupis = valoPredZarazeni2.FullOuterJoin(uctoRO2,
                                rS => new { rS.dokladOid, rS.ucetOid },
                                rU => new { rU.dokladOid, rU.ucetOid },
                                (rS, rU, klic) => new { rS.Doklad, rS.Ucet, skladObrat = rS.Obrat, uctoDoklad = rU.Doklad, uctoUcet = rU.Ucet, uctoObrat = rU.Obrat, rS.Datum },
                                rU => new { dokladOid = 0, ucetOid = 0, Doklad = "", Ucet = "", Datum = DateTime.MinValue, Obrat = Decimal.Zero },
                                rPR => new { dokladOid = 0, ucetOid = 0, Doklad = "", Ucet = "", Datum = DateTime.MinValue, Obrat = Decimal.Zero }).Where(x => x.skladObrat != x.uctoObrat).ToList();
                        break;
                    }

            }
            return soupis;
        }

        public override object DejObjektPopisu()
        {
            // Carries the condition description together with the same two dates that DejData
            // filtered on; the same casts throw on null.
            return new { parametry = DejPopisCriteria(), datumOd = (DateTime)datetimeEditControlOd.Data, datumDo = (DateTime)datetimeEditControlDo.Data };
        }

    }


}
