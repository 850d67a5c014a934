/*
 * Builds the form for a report listing issued invoices, filtered by an inclusive range of entry
 * dates plus optional conditions on delivery date, tax point date, invoice series, number,
 * customer and customer name. Init creates the two date fields and registers the conditions, so it
 * must run before anything reads those fields. The same date range also narrows the series lookup.
 * DejData runs the filtered query and flattens each invoice into a report row, and DejObjektPopisu
 * supplies the criteria text and date range for the report header.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Alvilia.Aplikace.Doklady.Sestavy
{
    public class FormSestavaKnihaFV : FormSestavaTyp2<FakturaVystavena>
    {
        /// <summary>
        /// Lower and upper bounds for the invoice entry date; both start at today's date, so by
        /// default the report shows only today's invoices.
        /// </summary>
        AXDateTimeDataField datetimeEditControlOd;
        AXDateTimeDataField datetimeEditControlDo;

        public FormSestavaKnihaFV() : base(null)
        {
        }

        protected override void Init()
        {
            base.Init();

            this.datetimeEditControlOd = new AXDateTimeDataField(this, "datetimeEditControlOdeDne");
            this.datetimeEditControlOd.Caption = "Datum vystavení ode dne";
            this.datetimeEditControlOd.Data = DateTime.Now.Date;
            this.datetimeEditControlOd.Enabled = true;
            this.Add(this.datetimeEditControlOd);
            this.datetimeEditControlOd.DataChanged += DatetimeEditControlOd_DataChanged;

            this.datetimeEditControlDo = new AXDateTimeDataField(this, "datetimeEditControlPoDen");
            this.datetimeEditControlDo.Caption = "Po den";
            this.datetimeEditControlDo.Data = DateTime.Now.Date;
            this.datetimeEditControlDo.Enabled = true;
            this.Add(this.datetimeEditControlDo);

            // These two date conditions use the default variant, whereas the later conditions pass
            // Where explicitly.
            this.Podminky.PridejPodminku<DateTime>("DatumDodani", "Datum", "Datum dodání");
            this.Podminky.PridejPodminku<DateTime>("DUZP", "DUZP", "DUZP");

            var podminkaDoklad = this.Podminky.PridejPodminku<RadaDokladu>("RadaDokladu", "Rada", "Řada faktur", VariantaPodminkySestavyEnum.Where);
            podminkaDoklad.CustomLookupCriteria += PodminkaRada_CustomLookupCriteria;

            this.Podminky.PridejPodminku<int>("ČísloDokladu", "Cislo", "Číslo faktury", VariantaPodminkySestavyEnum.Where);

            var podminkaSubjekt = this.Podminky.PridejPodminku<Subjekt>("Subjekt", "Subjekt", "Odběratel", VariantaPodminkySestavyEnum.Where);
            podminkaSubjekt.CustomCriteria += this.FormSestavaPrehledFakturace_CustomCriteria;

            this.Podminky.PridejPodminku<string>("JmenoOdberatele", "PravniSubjektJmeno", "Jméno odběratele", VariantaPodminkySestavyEnum.Where);
        }

        /// <summary>
        /// Narrows the series lookup to series of the issued-invoice document type and, when an
        /// accounting year overlaps the chosen range, to that year. A range crossing a year
        /// boundary overlaps two years, and only the first one the query returns is used. If no
        /// year overlaps, only the type restriction applies.
        /// </summary>
        private void PodminkaRada_CustomLookupCriteria(object sender, CustomCriteriaEventArgs e)
        {
            // Unboxing casts: these throw if a date field holds null or a non-DateTime value.
            var datumOd = (DateTime)this.datetimeEditControlOd.Data;
            var datumDo = (DateTime)this.datetimeEditControlDo.Data;

            var typDokladFV = SupervisorKlasikCore.DejKlicDataInfa(typeof(FakturaVystavena));
            e.Criteria = e.Criteria & new BinaryOperator("TypDokladu.Oid", typDokladFV);

            var ucetniRokAktualni = this.DatovyProstor.Query<UcetniRok>()
                .Where(x => x.DatumOd <= datumDo && x.DatumDo >= datumOd).FirstOrDefault();

            if (ucetniRokAktualni != null)
            {
                e.Criteria = e.Criteria & new BinaryOperator("UcetniRok.Oid", ucetniRokAktualni.Oid);
            }
        }

        /// <summary>
        /// Replaces the incoming criteria so that an invoice matches when its Subjekt, or that
        /// subject's PravniSubjekt, is the chosen subject. If the condition is not selected or has
        /// no value, the criteria are left as they came.
        /// </summary>
        private void FormSestavaPrehledFakturace_CustomCriteria(object sender, CustomCriteriaEventArgs e)
        {
            if (this.Podminky.JePodminkaVybrana("Subjekt"))
            {
                var subjekt = this.Podminky.DejHotnotuPodminy<Subjekt>("Subjekt");
                if (subjekt != null)
                {
                    e.Criteria = new BinaryOperator("Subjekt", subjekt) | new BinaryOperator("Subjekt.PravniSubjekt", subjekt);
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
            if (this.datetimeEditControlOd.Data is DateTime)
            {
                var data = (DateTime)this.datetimeEditControlOd.Data;
            }
        }

        public override List<string> DejVarianty()
        {
            return new List<string>() { "" };
        }

        /// <summary>
        /// Keeps invoices whose entry date (DatumPorizeni, shown as Vystavena) lies within the
        /// range, comparing whole days only. Because both sides are truncated to the date, a bound
        /// that carries a time of day still includes that entire day.
        /// </summary>
        public override IList DejData()
        {
            var datumOd = (DateTime)this.datetimeEditControlOd.Data;
            var datumDo = (DateTime)this.datetimeEditControlDo.Data;

            var fvs = this.DejQuery()
            .Where(p => p.DatumPorizeni.Date >= datumOd.Date && p.DatumPorizeni.Date <= datumDo.Date);

            // Builds one anonymous row per invoice, holding the customer's address and country
            // from its seat, the amounts, the currency and the amount from the linked ledger item.
            var qw = fvs.Select(p => new
            {
                Doklad = p.ThisString,
                DokladCislo = p.Cislo,
                Datum = p.Datum,
                OdberatelNazev = p.PravniSubjektJmeno,
                OdberatelIco = p.Ico,
                OdberatelUlice = p.SubjektSidlo.Ulice,
                OdberatelPsc = p.SubjektSidlo.PSC,
                OdberatelObec = p.SubjektSidlo.Obec,
                OdberatelZemeKod = p.SubjektSidlo.Zeme.Kod,
                OdberatelZemeNazev = p.SubjektSidlo.Zeme.Nazev,
                CastkaBezDPH = p.CastkaBezDPH,
                Castka = p.Castka,
                MenaKod = p.Mena.Kod,
                ZpusoUhradyKod = p.ZpusobUhrady.Kod,
                Vystavena = p.DatumPorizeni,
                Splatna = p.Splatna,
                CastkaKc = p.PolozkaSalda.CastkaPredpisNarMena,
                DUZP = p.DUZP,
            });
            // ToList runs the query here, so every matching row is loaded at once.
            return qw.ToList();
        }

        public override object DejObjektPopisu()
        {
            // Unboxes the bounds the same way DejData does, so it fails under the same conditions.
            return new { Criteria = this.DejPopisCriteria(), Od = (DateTime)this.datetimeEditControlOd.Data, Do = (DateTime)this.datetimeEditControlDo.Data };
        }
    }
}
