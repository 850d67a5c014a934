/*
 * Defines a report task that opens FormSestavaKontrolaDL, a form listing DodaciList records in a
 * chosen date range whose amount differs by at least 1 from the summed rows of their invoice
 * group. Init builds the two date fields and the filter conditions. The lookup handlers, DejData
 * and DejObjektPopisu all cast the date fields' Data to DateTime, so Init must have run first. The
 * Rada lookups narrow choices by document type and by a UcetniRok overlapping the dates, the
 * Subjekt condition matches the subject or its PravniSubjekt, and DejData runs two queries and
 * joins them in memory.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Linq;
using Alvilia.Aplikace.Forms;
using Alvilia.Aplikace;
using Torravio.Framework.Application;
using Torravio.Framework;
using DevExpress.Data.Filtering;

namespace Alvilia.Aplikace.Sestavy
{
    /// <summary>
    /// GetFormInternal returns a new FormSestavaKontrolaDL on every call, so no form state is kept
    /// between runs.
    /// </summary>
    public class SestavaKontrolaDL : Uloha
    {
        public SestavaKontrolaDL()
            : base()
        {
            Caption = "Kontrola DL x FV";
        }

        protected override object GetFormInternal()
        {
            return new FormSestavaKontrolaDL();
        }
    }

    public class FormSestavaKontrolaDL : FormSestavaTyp2<DodaciList>
    {
        /// <summary>
        /// Bounds of the date range, both initialised to today's date in Init; the range is
        /// inclusive at both ends wherever it is compared.
        /// </summary>
        AXDateTimeDataField datetimeEditControlOd;
        AXDateTimeDataField datetimeEditControlDo;

        public FormSestavaKontrolaDL()
            : base(null)
        {
        }

        protected override void Init()
        {
            base.Init();
            this.datetimeEditControlOd = new AXDateTimeDataField(this, "datetimeEditControlOdeDne");
            this.datetimeEditControlOd.Caption = "Datum vystavení ode dne";
            this.datetimeEditControlOd.Data = DateTime.Now.Date;
            this.datetimeEditControlOd.Enabled = true;
            this.Add(datetimeEditControlOd);

            this.datetimeEditControlDo = new AXDateTimeDataField(this, "datetimeEditControlPoDen");
            this.datetimeEditControlDo.Caption = "Po den";
            this.datetimeEditControlDo.Data = DateTime.Now.Date;
            this.datetimeEditControlDo.Enabled = true;
            this.Add(datetimeEditControlDo);

            // The first argument of each condition is its key, the name later passed to
            // JePodminkaVybrana and DejHotnotuPodminy, as the Subjekt handler does.
            Podminky.PridejPodminku<DateTime>("DUZP", "DUZP", "DUZP", VariantaPodminkySestavyEnum.Where);

            var pRada = Podminky.PridejPodminku<RadaDokladu>("RadaDokladu", "Rada", "Řada DL", VariantaPodminkySestavyEnum.Where);
            pRada.CustomLookupCriteria += new CustomCriteriaHandler(PodminkaRada_CustomLookupCriteria);

            Podminky.PridejPodminku<int>("ČísloDokladu", "Cislo", "Číslo DL", VariantaPodminkySestavyEnum.Where);

            var pRadaFV = Podminky.PridejPodminku<RadaDokladu>("RadaFaktury", "Faktura.Rada", "Řada FV", VariantaPodminkySestavyEnum.Where);
            pRadaFV.CustomLookupCriteria += new CustomCriteriaHandler(PodminkaRadaFV_CustomLookupCriteria);

            Podminky.PridejPodminku<int>("CisloFaktury", "Faktura.Cislo", "Číslo FV", VariantaPodminkySestavyEnum.Where);


            var pSub = Podminky.PridejPodminku<Subjekt>("Subjekt", "Subjekt", "Odběratel", VariantaPodminkySestavyEnum.Where);
            // The handler sets its own criteria for Subjekt so that records whose Subjekt has the
            // chosen one as PravniSubjekt also match.
            pSub.CustomCriteria += new CustomCriteriaHandler(FormSestavaPrehledFakturace_CustomCriteria);
            Podminky.PridejPodminku<string>("JmenoOdberatele", "PravniSubjektJmeno", "Jméno odběratele", VariantaPodminkySestavyEnum.Where);
        }

        private void PodminkaRada_CustomLookupCriteria(object sender, CustomCriteriaEventArgs e)
        {
            NastavLookupCriteriaRady(e, typeof(DodaciList));
        }

        private void PodminkaRadaFV_CustomLookupCriteria(object sender, CustomCriteriaEventArgs e)
        {
            NastavLookupCriteriaRady(e, typeof(FakturaVystavena));
        }

        /// <summary>
        /// Combines the lookup criteria with a TypDokladu filter for the given type and, when one
        /// is found, a filter on the UcetniRok overlapping the selected dates.
        /// </summary>
        private void NastavLookupCriteriaRady(CustomCriteriaEventArgs e, Type typDokladu)
        {
            DateTime datumOd = (DateTime)datetimeEditControlOd.Data;
            DateTime datumDo = (DateTime)datetimeEditControlDo.Data;


            int oidTypDokladu = SupervisorKlasikCore.DejKlicDataInfa(typDokladu);
            e.Criteria &= new BinaryOperator("TypDokladu.Oid", oidTypDokladu);

            // Overlap test: a UcetniRok matches when it starts before the range ends and ends
            // after the range starts; a range crossing from one year into the next overlaps two,
            // and only the first one returned is used.
            UcetniRok ucetniRok = DatovyProstor.Query<UcetniRok>().Where(x => x.DatumOd <= datumDo && x.DatumDo >= datumOd).FirstOrDefault();
            if (ucetniRok != null)
                e.Criteria &= new BinaryOperator("UcetniRok.Oid", ucetniRok.Oid);
        }


        private void FormSestavaPrehledFakturace_CustomCriteria(object sender, CustomCriteriaEventArgs e)
        {
            if (Podminky.JePodminkaVybrana("Subjekt"))
            {
                Subjekt subjekt = Podminky.DejHotnotuPodminy<Subjekt>("Subjekt");
                if (subjekt != null)
                {
                    // Replaces the incoming criteria rather than adding to them; with no subject
                    // selected or a null value, the criteria are left untouched.
                    e.Criteria = new BinaryOperator("Subjekt", subjekt) | new BinaryOperator("Subjekt.PravniSubjekt", subjekt); 
                    // With the not-equal operator the whole match is negated.
                    if (sender is IPodminkaSestavy podminka && podminka.TypOperatoru == OperatorPodminkyEnum.NeRovnaSe)
                    {
                        e.Criteria = e.Criteria.Not();
                    }
                    
                }
            }
        }

        public override List<string> DejVarianty()
        {
            return new List<string>() { "DL k fakturaci x FV" };
        }


        public override System.Collections.IList DejData()
        {
            DateTime datumOd = (DateTime)datetimeEditControlOd.Data;
            DateTime datumDo = (DateTime)datetimeEditControlDo.Data;

            var jePravoProCenu = (bool)(DataSpace.GetIAXObjectRights(typeof(PohybProduktu))?.HasDataRight(RightEnum.Read, "CenaNaklad", null) ?? (ActionResult)true);

            System.Collections.IList data = null;

           
            // Any other variant leaves data null, and null is returned.
            if (ZvolenaVarianta == "DL k fakturaci x FV")
            {
                // Only records of type Dodací_list dated within the range are taken, projected
                // with their group Oid so they can be matched to invoice row totals.
                var dlQuery = DejQuery().Where(x => x.Datum >= datumOd && x.Datum <= datumDo && x.Typ == TypDodacihoListuEnum.Dodací_list).Select(p => new
                {
                    SkupinaOid = p.SkupinaFaktury.Oid,
                    DLKodRady = p.Rada.Rada,
                    DLcislo = p.Cislo,
                    DLDatum = p.Datum,
                    DLOdberatel = p.PravniSubjektJmeno,
                    castkaDL = p.CastkaBezDPH,
                    FVKodRady = p.Faktura.Rada.Rada,
                    FVCislo = p.Faktura.Cislo,
                    FVDuzp = p.Faktura.DUZP
                });

                // Invoice rows without a Skupina are dropped, and the rest are summed per Skupina
                // Oid.
                var fvQuery = DataSpace.Query<RadekFakturyVystavene>().Where(p => p.Skupina != null).GroupBy(p => new { SkupinaOid = p.Skupina.Oid }).Select(p => new
                {
                    SkupinaOid = p.Key.SkupinaOid,
                    FVcastka = p.Sum(x => x.CastkaBezDph)
                });

                // Both queries are materialised and left-joined in memory, so a record with no
                // matching group gets castkaFV 0; rows are kept only when the amounts differ by 1
                // or more, e.g. 1000.40 against 1000 is dropped, 1000 against 998 is kept.
                // CastkaNeshoda is true when the invoice DUZP date falls within the range.
                data = (from v in dlQuery.ToList()
                        join l in fvQuery.ToList() on v.SkupinaOid equals l.SkupinaOid into t
                        from r in t.DefaultIfEmpty()
                        select new
                        {
                            v.DLKodRady,
                            v.DLcislo,
                            v.DLDatum,
                            v.castkaDL,
                            v.FVKodRady,
                            v.FVCislo,
                            v.FVDuzp,
                            v.DLOdberatel,
                            castkaFV = r == null ? 0 : r.FVcastka,
                            CastkaNeshoda = v.FVDuzp.Date >= datumOd.Date && v.FVDuzp.Date <= datumDo.Date
                        }).Where(x => Math.Abs(x.castkaDL - x.castkaFV) >= 1).ToList();
            }
            

            return data;
        }

        /// <summary>
        /// Returns the description of the selected conditions together with both dates for the
        /// report header.
        /// </summary>
        public override object DejObjektPopisu()
        {
            DateTime datumOd = (DateTime)datetimeEditControlOd.Data;
            DateTime datumDo = (DateTime)datetimeEditControlDo.Data;
            return new { dotaz = this.DejPopisCriteria(), odDne = datumOd, PoDen = datumDo };
        }

    }
}
