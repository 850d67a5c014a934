/*
 * Builds a report over issued-invoice rows (RadekFakturyVystavene) for a chosen invoice-date
 * range, in one of six variants: by product, by product and text, by customer, by receivable
 * account and customer, per invoice, or per row. Init creates the two date fields and registers
 * the optional filter conditions. The subject condition gets a custom handler that also matches
 * rows through the subject's PravniSubjekt. DejData reads the dates, filters DejQuery by invoice
 * date and groups rows according to ZvolenaVarianta, converting amounts by the invoice exchange
 * rate. DejObjektPopisu returns the filter description and the same dates.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Alvilia.Aplikace.Doklady.Sestavy
{
    public class FormSestavaPrehledFakturace : FormSestavaTyp2<RadekFakturyVystavene>
    {
        /// <summary>
        /// Lower bound of the invoice-date range. DejData and DejObjektPopisu unbox Data straight
        /// to DateTime, so it must hold a date whenever they run.
        /// </summary>
        private AXDateTimeDataField datetimeEditControlOd;
        /// <summary>
        /// Upper bound of the invoice-date range, with the same DateTime requirement as the lower
        /// bound.
        /// </summary>
        private AXDateTimeDataField datetimeEditControlDo;

        public FormSestavaPrehledFakturace() : base(null)
        {
        }

        protected override void Init()
        {
            base.Init();

            // Both fields start at today's date, so the default range covers a single day.
            this.datetimeEditControlOd = new AXDateTimeDataField(this, "datetimeEditControlOdeDne")
            {
                Caption = "Ode dne",
                Data = DateTime.Now.Date,
                Enabled = true
            };
            this.Add(this.datetimeEditControlOd);
            datetimeEditControlOd.DataChanged += DatetimeEditControlOd_DataChanged;

            this.datetimeEditControlDo = new AXDateTimeDataField(this, "datetimeEditControlPoDen")
            {
                Caption = "Po den",
                Data = DateTime.Now.Date,
                Enabled = true
            };
            this.Add(this.datetimeEditControlDo);

            // Each condition takes a key, a property path relative to RadekFakturyVystavene, a
            // caption and the Where variant. Paths such as "Faktura.Subjekt" reach the invoice
            // through the row. The keys are what JePodminkaVybrana and DejHotnotuPodminy look up
            // later.
            Podminky.PridejPodminku<Produkt>("Produkt", "Produkt", "Produkt", VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<string>("ProduktNazev", "Produkt.Nazev", "Název produktu", VariantaPodminkySestavyEnum.Where);
            // The CustomCriteria handler lets this condition set its own criteria instead of a
            // plain comparison on Faktura.Subjekt.
            Podminky.PridejPodminku<Subjekt>("Subjekt", "Faktura.Subjekt", "Odběratel", VariantaPodminkySestavyEnum.Where).CustomCriteria += FormSestavaPrehledFakturace_CustomCriteria;
            Podminky.PridejPodminku<string>("JmenoOdberatele", "Faktura.PravniSubjektJmeno", "Jméno odběratele", VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<ObchodniZastupce>("ObchodniZastupce", "Faktura.ObchodniZastupce", "Obch. zástupce", VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<int>("ČísloDokladu", "Faktura.Cislo", "Číslo faktury", VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<RadaDokladu>("RadaDokladu", "Faktura.Rada", "Řada faktur", VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<string>("KodRadyDokladu", "Faktura.Rada.Rada", "Kód řady", VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<Stredisko>("Stredisko", "Stredisko", "Středisko", VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<Cinnost>("Cinnost", "Cinnost", "Činnost", VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<Zakazka>("Zakazka", "Zakazka", "Zakázka", VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<Ucet>("UcetPohledavky", "Faktura.UcetPohledavky", "Účet pohledávky", VariantaPodminkySestavyEnum.Where);
        }

        /// <summary>
        /// Runs only when the "Subjekt" condition is selected and has a non-null value; otherwise
        /// e.Criteria is left unchanged. The OR matches rows whose invoice subject is the chosen
        /// subject, and also rows whose invoice subject has it as PravniSubjekt.
        /// </summary>
        private void FormSestavaPrehledFakturace_CustomCriteria(object sender, CustomCriteriaEventArgs e)
        {
            if (Podminky.JePodminkaVybrana("Subjekt"))
            {
                var subjekt = Podminky.DejHotnotuPodminy<Subjekt>("Subjekt");
                if (subjekt != null)
                {
                    e.Criteria = (new BinaryOperator("Faktura.Subjekt", subjekt)
                                  | new BinaryOperator("Faktura.Subjekt.PravniSubjekt", subjekt));

                    // For the NeRovnaSe operator the whole OR is negated, so both the direct match
                    // and the PravniSubjekt match are excluded.
                    if (sender is IPodminkaSestavy ps && ps.TypOperatoru == OperatorPodminkyEnum.NeRovnaSe)
                    {
                        e.Criteria = e.Criteria.Not();
                    }
                }
            }
        }

        private void DatetimeEditControlOd_DataChanged(object sender, EventArgs e)
        {
            if (!(this.datetimeEditControlOd.Data is DateTime d)) return;
        }

        /// <summary>
        /// These strings must match the case labels in DejData character for character. A name with
        /// no matching case makes DejData return null.
        /// </summary>
        public override List<string> DejVarianty()
        {
            return new List<string>() { "Za produkt", "Za produkt, text", "Za odběratele", "Za účet pohledávky, odběratele", "Za doklad", "Za řádek dokladu" };
        }

        public override System.Collections.IList DejData()
        {
            // The dates and the NeprimaKotace setting are read once into a local object, so every
            // query lambda below uses the same values. neprimakotace chooses between dividing and
            // multiplying amounts by the exchange rate.
            var crw = new { datumOd = (DateTime)this.datetimeEditControlOd.Data, datumDo = (DateTime)this.datetimeEditControlDo.Data, neprimakotace = SupervisorKlasikCore.Nastaveni.NeprimaKotace };

            // Stays null if ZvolenaVarianta matches no case.
            System.Collections.IList t = null;          

            switch (this.ZvolenaVarianta)
            {
                case ("Za produkt"):
                    // Only the Date parts are compared, so both bounds include whole days; with
                    // both set to today, a row from today at any hour is included. Groups are
                    // keyed on product Oid, and descriptive fields come from Max, which picks one
                    // value per group. Amounts: a rate of 0 gives 0; otherwise an amount of 2500
                    // at rate 25 becomes 100 when neprimakotace is true (2500 / 25) and 62500 when
                    // it is false (2500 * 25).
                    t = DejQuery().Where(p => p.Faktura.Datum.Date >= crw.datumOd.Date && p.Faktura.Datum.Date <= crw.datumDo.Date).GroupBy(p => new { ProduktOid = p.Produkt.Oid }).Select(g => new { ProduktOid = g.Key.ProduktOid, ProduktKod = g.Max(x => x.Produkt.Kod), ProduktNazev = g.Max(x => x.Produkt.Nazev), ProduktNazev2 = g.Max(x => x.Produkt.Nazev2), JednotkaKod = g.Max(x => x.Produkt.Jednotka.Kod), Text = g.Max(x => x.Text), Text2 = g.Max(x => x.Text2), Mnozstvi = g.Sum(x => x.Mnozstvi), CastkaBezDPH = g.Sum(x => x.Faktura.KurzMeny == 0 ? 0 : (crw.neprimakotace ? x.CastkaBezDph / Convert.ToDecimal(x.Faktura.KurzMeny) : x.CastkaBezDph * Convert.ToDecimal(x.Faktura.KurzMeny))), CastkaSDph = g.Sum(x => x.Faktura.KurzMeny == 0 ? 0 : (crw.neprimakotace ? x.CastkaSDph / Convert.ToDecimal(x.Faktura.KurzMeny) : x.CastkaSDph * Convert.ToDecimal(x.Faktura.KurzMeny))) }).ToList();
                    break;
                case ("Za produkt, text"):
                    // The key adds the row Text, so one product billed under two different texts
                    // yields two output rows. This variant has no ProduktNazev2.
                    t = DejQuery().Where(p => p.Faktura.Datum.Date >= crw.datumOd.Date && p.Faktura.Datum.Date <= crw.datumDo.Date).GroupBy(p => new { ProduktOid = p.Produkt.Oid, p.Text }).Select(g => new { ProduktOid = g.Key.ProduktOid, ProduktKod = g.Max(x => x.Produkt.Kod), ProduktNazev = g.Max(x => x.Produkt.Nazev), JednotkaKod = g.Max(x => x.Produkt.Jednotka.Kod), Text = g.Key.Text, Text2 = g.Max(x => x.Text2), Mnozstvi = g.Sum(x => x.Mnozstvi), CastkaBezDPH = g.Sum(x => x.Faktura.KurzMeny == 0 ? 0 : (crw.neprimakotace ? x.CastkaBezDph / Convert.ToDecimal(x.Faktura.KurzMeny) : x.CastkaBezDph * Convert.ToDecimal(x.Faktura.KurzMeny))), CastkaSDph = g.Sum(x => x.Faktura.KurzMeny == 0 ? 0 : (crw.neprimakotace ? x.CastkaSDph / Convert.ToDecimal(x.Faktura.KurzMeny) : x.CastkaSDph * Convert.ToDecimal(x.Faktura.KurzMeny))) }).ToList();
                    break;
                case ("Za odběratele"):
                    // Groups on the name and Ico stored on the invoice, not on the subject entity,
                    // so invoices with differently written names for the same Ico land in separate
                    // groups. Address fields come from Max within the group.
                    t = DejQuery().Where(p => p.Faktura.Datum.Date >= crw.datumOd.Date && p.Faktura.Datum.Date <= crw.datumDo.Date).GroupBy(p => new { Jmeno = p.Faktura.PravniSubjektJmeno, Ico = p.Faktura.Ico }).Select(g => new { OdberatelJmeno = g.Key.Jmeno, Ico = g.Key.Ico, Ulice = g.Max(x => x.Faktura.SubjektSidlo.Ulice), PSC = g.Max(x => x.Faktura.SubjektSidlo.PSC), Obec = g.Max(x => x.Faktura.SubjektSidlo.Obec), Zeme = g.Max(x => x.Faktura.SubjektSidlo.Zeme.Kod), Mnozstvi = g.Sum(x => x.Mnozstvi), CastkaBezDPH = g.Sum(x => x.Faktura.KurzMeny == 0 ? 0 : (crw.neprimakotace ? x.CastkaBezDph / Convert.ToDecimal(x.Faktura.KurzMeny) : x.CastkaBezDph * Convert.ToDecimal(x.Faktura.KurzMeny))), CastkaSDph = g.Sum(x => x.Faktura.KurzMeny == 0 ? 0 : (crw.neprimakotace ? x.CastkaSDph / Convert.ToDecimal(x.Faktura.KurzMeny) : x.CastkaSDph * Convert.ToDecimal(x.Faktura.KurzMeny))) }).ToList();
                    break;
                case ("Za účet pohledávky, odběratele"):
                    // Like the customer variant, but the key also includes the receivable account
                    // Oid, so one customer booked to two accounts yields two rows.
                    t = DejQuery().Where(p => p.Faktura.Datum.Date >= crw.datumOd.Date && p.Faktura.Datum.Date <= crw.datumDo.Date).GroupBy(p => new { UcetOid = p.Faktura.UcetPohledavky.Oid, Jmeno = p.Faktura.PravniSubjektJmeno, p.Faktura.Ico }).Select(g => new { OdberatelJmeno = g.Key.Jmeno, Ico = g.Key.Ico, UcetKod = g.Max(x => x.Faktura.UcetPohledavky.Kod), UcetNazev = g.Max(x => x.Faktura.UcetPohledavky.Nazev), Ulice = g.Max(x => x.Faktura.SubjektSidlo.Ulice), PSC = g.Max(x => x.Faktura.SubjektSidlo.PSC), Obec = g.Max(x => x.Faktura.SubjektSidlo.Obec), Zeme = g.Max(x => x.Faktura.SubjektSidlo.Zeme.Kod), Mnozstvi = g.Sum(x => x.Mnozstvi), CastkaBezDPH = g.Sum(x => x.Faktura.KurzMeny == 0 ? 0 : (crw.neprimakotace ? x.CastkaBezDph / Convert.ToDecimal(x.Faktura.KurzMeny) : x.CastkaBezDph * Convert.ToDecimal(x.Faktura.KurzMeny))), CastkaSDph = g.Sum(x => x.Faktura.KurzMeny == 0 ? 0 : (crw.neprimakotace ? x.CastkaSDph / Convert.ToDecimal(x.Faktura.KurzMeny) : x.CastkaSDph * Convert.ToDecimal(x.Faktura.KurzMeny))) }).ToList();
                    break;
                case ("Za doklad"):
                    // The key named UcetOid actually holds the invoice Oid, giving one output row
                    // per invoice. CastkaCelkemCM and MenaKod are per-invoice values, so Max
                    // simply returns them, unconverted, next to the converted row sums.
                    t = DejQuery().Where(p => p.Faktura.Datum.Date >= crw.datumOd.Date && p.Faktura.Datum.Date <= crw.datumDo.Date).GroupBy(p => new { UcetOid = p.Faktura.Oid }).Select(g => new { Cislo = g.Max(x => x.Faktura.Cislo), Vystavena = g.Max(x => x.Faktura.DatumPorizeni), DUZP = g.Max(x => x.Faktura.DUZP), Ico = g.Max(x => x.Faktura.Ico), OdberatelJmeno = g.Max(x => x.Faktura.PravniSubjektJmeno), OdberatelJmeno2 = g.Max(x => x.Faktura.PravniSubjektJmeno2), Ulice = g.Max(x => x.Faktura.SubjektSidlo.Ulice), PSC = g.Max(x => x.Faktura.SubjektSidlo.PSC), Obec = g.Max(x => x.Faktura.SubjektSidlo.Obec), Zeme = g.Max(x => x.Faktura.SubjektSidlo.Zeme.Kod), Mnozstvi = g.Sum(x => x.Mnozstvi), CastkaBezDPH = g.Sum(x => x.Faktura.KurzMeny == 0 ? 0 : (crw.neprimakotace ? x.CastkaBezDph / Convert.ToDecimal(x.Faktura.KurzMeny) : x.CastkaBezDph * Convert.ToDecimal(x.Faktura.KurzMeny))), CastkaSDph = g.Sum(x => x.Faktura.KurzMeny == 0 ? 0 : (crw.neprimakotace ? x.CastkaSDph / Convert.ToDecimal(x.Faktura.KurzMeny) : x.CastkaSDph * Convert.ToDecimal(x.Faktura.KurzMeny))), CastkaCelkemCM = g.Max(x => x.Faktura.Castka), MenaKod = g.Max(x => x.Faktura.Mena.Kod) }).ToList();
                    break;
                case ("Za řádek dokladu"):
                    // No grouping: each invoice row becomes one output record, and its amounts get
                    // the same zero-rate guard and divide/multiply conversion as in the grouped
                    // variants.
                    t = DejQuery().Where(g => g.Faktura.Datum.Date >= crw.datumOd.Date && g.Faktura.Datum.Date <= crw.datumDo.Date).Select(g => new { Cislo = g.Faktura.Cislo, Vystavena = g.Faktura.DatumPorizeni, Ico = g.Faktura.Ico, OdberatelJmeno = g.Faktura.PravniSubjektJmeno, OdberatelJmeno2 = g.Faktura.PravniSubjektJmeno2, Ulice = g.Faktura.SubjektSidlo.Ulice, PSC = g.Faktura.SubjektSidlo.PSC, Obec = g.Faktura.SubjektSidlo.Obec, Zeme = g.Faktura.SubjektSidlo.Zeme.Kod, CastkaCelkemCM = g.Faktura.Castka, MenaKod = g.Faktura.Mena.Kod, ProduktKod = g.Produkt.Kod, ProduktNazev = g.Produkt.Nazev, ProduktNazev2 = g.Produkt.Nazev2, JednotkaKod = g.Produkt.Jednotka.Kod, Text = g.Text, Text2 = g.Text2, Mnozstvi = g.Mnozstvi, Cena = g.Cena, Sleva = g.Sleva, Sleva2 = g.Sleva2, Castka = g.Castka, JsouCenySDPH = g.Faktura.JsouCenySDPH, CastkaBezDPH = (g.Faktura.KurzMeny == 0) ? 0 : (crw.neprimakotace ? g.CastkaBezDph / Convert.ToDecimal(g.Faktura.KurzMeny) : g.CastkaBezDph * Convert.ToDecimal(g.Faktura.KurzMeny)), CastkaSDph = (g.Faktura.KurzMeny == 0) ? 0 : (crw.neprimakotace ? g.CastkaSDph / Convert.ToDecimal(g.Faktura.KurzMeny) : g.CastkaSDph * Convert.ToDecimal(g.Faktura.KurzMeny)) }).ToList();
                    break;
            }

            // The element type is a different anonymous type for each variant, which is why IList
            // is returned.
            return t;
        }

        public override Object DejObjektPopisu()
        {
            // Pairs the condition description from DejPopisCriteria with both date bounds, unboxed
            // the same way as in DejData.
            return new { filtr = DejPopisCriteria(), odeDneDate = (DateTime)this.datetimeEditControlOd.Data, poDenDate = (DateTime)this.datetimeEditControlDo.Data };
        }
    }
}
