/*
 * Builds a report of received invoices (FakturaDosla) whose entry date falls in a range picked in
 * two date fields, with further filter conditions registered on Podminky. Init creates the date
 * fields and conditions and hooks two handlers: one narrows the invoice-series lookup by document
 * type and accounting year, the other makes the supplier condition match a document's subject or
 * that subject's legal subject. DejData filters DejQuery by the date range and flattens each
 * invoice into a row of supplier, amount, currency and date columns. DejObjektPopisu supplies the
 * report header. Init must run first, because the date fields read by the other methods are
 * created there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Data.Filtering;
using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace.Doklady.Sestavy
{
    public class FormSestavaKnihaFD : FormSestavaTyp2<FakturaDosla>
    {
        /// <summary>
        /// Start of the inclusive date range, read by the series lookup, DejData and
        /// DejObjektPopisu.
        /// </summary>
        AXDateTimeDataField datetimeEditControlOd;
        /// <summary>
        /// End of the inclusive date range, used together with the start field.
        /// </summary>
        AXDateTimeDataField datetimeEditControlDo;

        public FormSestavaKnihaFD() : base(null)
        {
        }

        protected override void Init()
        {
            base.Init();
            // Both fields start at today's date, so an untouched form reports only documents
            // entered today.
            datetimeEditControlOd = new AXDateTimeDataField(this, "datetimeEditControlOdeDne")
            {
                Caption = "Datum doručení ode dne",
                Data = DateTime.Now.Date,
                Enabled = true
            };
            Add(datetimeEditControlOd);
            datetimeEditControlOd.DataChanged += DatetimeEditControlOd_DataChanged;
            datetimeEditControlDo = new AXDateTimeDataField(this, "datetimeEditControlPoDen")
            {
                Caption = "po den",
                Data = DateTime.Now.Date,
                Enabled = true
            };
            Add(datetimeEditControlDo);
            // Each condition gets a key, a property path, a caption and the Where variant; the key
            // is what JePodminkaVybrana and DejHotnotuPodminy look up later, as "Subjekt" in the
            // supplier handler.
            Podminky.PridejPodminku<DateTime>("DatumVystaveni", "DatumVystaveni", "Datum dodání", VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<DateTime>("DUZP", "DUZP", "DUZP", VariantaPodminkySestavyEnum.Where);

            var polePodminkyRadaFakturace = Podminky.PridejPodminku<RadaDokladu>("RadaDokladu", "Rada", "Řada faktur", VariantaPodminkySestavyEnum.Where);
            // The series condition's lookup list is narrowed by PodminkaRada_CustomLookupCriteria.
            polePodminkyRadaFakturace.CustomLookupCriteria += PodminkaRada_CustomLookupCriteria;

            Podminky.PridejPodminku<int>("ČísloDokladu", "Cislo", "Číslo faktury", VariantaPodminkySestavyEnum.Where);
            // The supplier condition's criterion is rebuilt by
            // FormSestavaPrehledFakturace_CustomCriteria so it also matches through the legal
            // subject.
            Podminky.PridejPodminku<Subjekt>("Subjekt", "Subjekt", "Dodavatel", VariantaPodminkySestavyEnum.Where).CustomCriteria += FormSestavaPrehledFakturace_CustomCriteria;
            Podminky.PridejPodminku<string>("JmenoOdberatele", "PravniSubjektJmeno", "Jméno dodavatele", VariantaPodminkySestavyEnum.Where);
        }

        private void PodminkaRada_CustomLookupCriteria(object sender, CustomCriteriaEventArgs e)
        {
            // The unboxing casts require both fields to hold a DateTime and throw otherwise.
            DateTime datumOd = (DateTime)datetimeEditControlOd.Data;
            DateTime datumDo = (DateTime)datetimeEditControlDo.Data;

            // The data-info key of FakturaDosla limits offered series to this document type.
            var typ = SupervisorKlasikCore.DejKlicDataInfa(typeof(FakturaDosla));

            e.Criteria &= new BinaryOperator("TypDokladu.Oid", typ);

            // Takes the first accounting year overlapping the range; a 15 Dec to 10 Jan range
            // overlaps two years, yet only the one returned first restricts the list, and with no
            // overlap series from all years remain.
            var ur = DatovyProstor.Query<UcetniRok>().Where(x => x.DatumOd <= datumDo && x.DatumDo >= datumOd).FirstOrDefault();
            if (ur != null)
            {
                e.Criteria &= new BinaryOperator("UcetniRok.Oid", ur.Oid);
            }
        }

        private void FormSestavaPrehledFakturace_CustomCriteria(object sender, CustomCriteriaEventArgs e)
        {
            // Acts only when the supplier condition is selected and has a non-null value;
            // otherwise e.Criteria stays as passed in.
            if (Podminky.JePodminkaVybrana("Subjekt"))
            {
                var podminkaSubjekt = Podminky.DejHotnotuPodminy<Subjekt>("Subjekt");
                if (podminkaSubjekt != null)
                {
                    // Replaces the incoming criterion rather than combining with it: a document
                    // matches when its Subjekt is the chosen one or its Subjekt.PravniSubjekt is.
                    e.Criteria = new BinaryOperator("Subjekt", podminkaSubjekt) | new BinaryOperator("Subjekt.PravniSubjekt", podminkaSubjekt);
                    // With the not-equal operator the whole match is negated.
                    if (sender is IPodminkaSestavy podminka && podminka.TypOperatoru == OperatorPodminkyEnum.NeRovnaSe)
                    {
                        e.Criteria = e.Criteria.Not();
                    }
                }
            }
        }

        private void DatetimeEditControlOd_DataChanged(object sender, EventArgs e)
        {
            if (datetimeEditControlOd.Data is DateTime)
            {
                DateTime datum = (DateTime)datetimeEditControlOd.Data;
            }
        }

        public override List<string> DejVarianty()
        {
            // Offers one variant with an empty name.
            return new List<string>() { "" };
        }

        public override System.Collections.IList DejData()
        {
            DateTime datumOd = (DateTime)datetimeEditControlOd.Data;
            DateTime datumDo = (DateTime)datetimeEditControlDo.Data;
            // Only date parts are compared, so both bounds are inclusive: with both set to 1
            // March, a document entered 1 March 23:59 is included; CastkaBezDPHKc multiplies by
            // the rate, e.g. 100 at 25.0 gives 2500.
            return DejQuery().Where(p => p.DatumPorizeni.Date >= datumOd.Date && p.DatumPorizeni.Date <= datumDo.Date)
                .Select(p => new
                {
                    Doklad = p.ThisString,
                    DokladCislo = p.Cislo,
                    VS = p.VariabilniSymbol,
                    Datum = p.Datum,
                    DodavatelNazev = p.PravniSubjektJmeno,
                    DodavatelIco = p.Ico,
                    DodavatelUlice = p.SubjektSidlo.Ulice,
                    DodavatelPsc = p.SubjektSidlo.PSC,
                    DodavatelObec = p.SubjektSidlo.Obec,
                    DodavatelZemeKod = p.SubjektSidlo.Zeme.Kod,
                    DodavatelZemeNazev = p.SubjektSidlo.Zeme.Nazev,
                    CastkaBezDPH = p.CastkaBezDPH,
                    Castka = p.Castka, 
                    MenaKod = p.Mena.Kod,
                    KurzMeny = p.KurzMeny,
                    CastkaBezDPHKc = p.CastkaBezDPH * Convert.ToDecimal(p.KurzMeny),
                    ZpusoUhradyKod = p.ZpusobUhrady.Kod,
                    Dorucena = p.DatumPorizeni,
                    Vystavena = p.DatumVystaveni,
                    Splatna = p.Splatna,
                    CastkaKc = p.PolozkaSalda.CastkaPredpisNarMena
                })
                .ToList();
        }

        public override object DejObjektPopisu()
        {
            // Header data: the criteria description and the date range, with the same cast
            // requirement as DejData.
            return new
            {
                Title = DejPopisCriteria(),
                DatumOd = (DateTime)datetimeEditControlOd.Data,
                DatumDo = (DateTime)datetimeEditControlDo.Data
            };
        }
    }
}
