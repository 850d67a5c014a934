/*
 * Builds a two-variant sales report over PohybProduktu movements. Init creates the two date fields
 * and registers the filter conditions. DejData then picks a query by ZvolenaVarianta and keeps
 * only delivery-note movements dated between the two fields. MS code "9" splits the data: goods
 * deliveries exclude it and packaging turnover uses only it. DejObjektPopisu returns the criteria
 * description and both dates. Init must run before DejData or DejObjektPopisu, because those read
 * fields that only Init creates.
 */
#pragma warning disable
#region << Klasik 200.2608.11 (2026.02.24) >> using

using DevExpress.Data.Filtering;
using DevExpress.XtraEditors;
using Alvilia.Aplikace.Forms;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Forms;

using Torravio.Framework;
using Torravio.Framework.Application;

using DevExpress.Xpo;

#endregion

namespace Alvilia.Aplikace.Katalog.Ulohy
{
    public class FormFormSestavaProdejeProduktu : FormSestavaTyp2<PohybProduktu>
    {
        /// <summary>
        /// Both date fields stay null until Init assigns them, and DejData and DejObjektPopisu read
        /// their Data without checks.
        /// </summary>
        AXDateTimeDataField datetimeEditControlOd;
        AXDateTimeDataField datetimeEditControlDo;

        public FormFormSestavaProdejeProduktu() : base(null)
        {
        }

        protected override void Init()
        {
            base.Init();

            datetimeEditControlOd = new AXDateTimeDataField(this, "datetimeEditControlOdeDne");
            datetimeEditControlOd.Caption = "Ode dne";
            // Both fields start at today's date, so an untouched form reports only today's
            // documents.
            datetimeEditControlOd.Data = DateTime.Now.Date;
            datetimeEditControlOd.Enabled = true;
            Add(datetimeEditControlOd);
            datetimeEditControlOd.DataChanged += DatetimeEditControlOd_DataChanged;

            datetimeEditControlDo = new AXDateTimeDataField(this, "datetimeEditControlPoDen");
            datetimeEditControlDo.Caption = "Po den";
            datetimeEditControlDo.Data = DateTime.Now.Date;
            datetimeEditControlDo.Enabled = true;
            Add(datetimeEditControlDo);

            // Each registration gives a key, a property path relative to PohybProduktu (for
            // example "Sklad.Skupina" reaches through the movement's warehouse), and a user
            // caption, all as Where conditions.
            Podminky.PridejPodminku<Sklad>("Sklad", "Sklad", "Sklad", global::Alvilia.Aplikace.Forms.VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<SkupinaSkladu>("SkladSkupina", "Sklad.Skupina", "Skupina skladů", global::Alvilia.Aplikace.Forms.VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<MaterialovaSkupina>("ProduktMS", "Produkt.MS", "MS", global::Alvilia.Aplikace.Forms.VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<Produkt>("Produkt", "Produkt", "Produkt", global::Alvilia.Aplikace.Forms.VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<string>("ProduktNazev", "Produkt.Nazev", "Název produktu", global::Alvilia.Aplikace.Forms.VariantaPodminkySestavyEnum.Where);
            // Cena is the only numeric condition and the only one passing extra arguments; it
            // targets CenaBezDph.
            Podminky.PridejPodminku<decimal>("Cena", "CenaBezDph", "Cena produktu", global::Alvilia.Aplikace.Forms.VariantaPodminkySestavyEnum.Where, null, 0m);

            Podminky.PridejPodminku<ObchodniZastupce>("ObchZastupce", "Doklad.ObchodniZastupce", "Obch. zástupce", global::Alvilia.Aplikace.Forms.VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<Subjekt>("Subjekt", "Doklad.Subjekt", "Subjekt", global::Alvilia.Aplikace.Forms.VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<RozvozovaLinka>("Linka", "DL.Linka", "Linka", global::Alvilia.Aplikace.Forms.VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<Ridic>("Ridic", "Doklad.Ridic", "Řidič", global::Alvilia.Aplikace.Forms.VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<Stredisko>("Stredisko", "Stredisko", "Středisko", global::Alvilia.Aplikace.Forms.VariantaPodminkySestavyEnum.Where);
            
            Podminky.PridejPodminku<DruhPohybuMaterialu>("DP", "DP", "Druh pohybu", global::Alvilia.Aplikace.Forms.VariantaPodminkySestavyEnum.Where);
        }

        private void DatetimeEditControlOd_DataChanged(object sender, EventArgs e)
        {
            if (datetimeEditControlOd.Data is DateTime dtO && datetimeEditControlDo.Data == null)
            {
            }
        }

        /// <summary>
        /// These strings must match exactly the ones DejData compares with ZvolenaVarianta, or
        /// neither branch runs.
        /// </summary>
        public override List<string> DejVarianty()
        {
            return new List<string> { "Rozvoz zboží", "Obraty obalů" };
        }

        public override IList DejData()
        {
            // Both casts throw if the matching date field is empty.
            var d1 = (DateTime)datetimeEditControlOd.Data;
            var d2 = (DateTime)datetimeEditControlDo.Data;

            // Stays null and is returned as null when ZvolenaVarianta matches neither variant.
            IList res = null;

            if (ZvolenaVarianta == "Rozvoz zboží")
            {
                // Groups by driver, subject, product and net unit price, so one product sold at
                // two prices to the same customer gives two rows. The Max calls only pull a single
                // value out of each group, since every row in a group shares the driver, subject
                // and product. Vaha sums quantity times unit weight: 10 units at 0.5 kg plus 4 at
                // 0.5 kg gives 7 kg. Comparing Datum.Date includes the whole last day, so a
                // document at 23:00 on d2 still counts.
                res = DejQuery()
                    .Where(p =>
                        p.Doklad is DodaciList
                        && p.Doklad.Datum.Date >= d1
                        && p.Doklad.Datum.Date <= d2
                        && p.Produkt.MS.Kod != "9")
                    .GroupBy(p => new { RidicOid = p.Doklad.Ridic.Oid, SubjektOid = p.Doklad.Subjekt.Oid, ProduktOid = p.Produkt.Oid, Cena = p.CenaBezDph })
                    .Select(g => new
                    {
                        ProduktOid = g.Key.ProduktOid,
                        ProduktKod = g.Max(x => x.Produkt.Kod),
                        ProduktNazev = g.Max(x => x.Produkt.Nazev),
                        Ridic = g.Max(x => x.Doklad.Ridic.ThisString),
                        Subjekt = g.Max(x => x.Doklad.Subjekt.ThisString),
                        Ico = g.Max(x => x.Doklad.Subjekt.Firma.Ico),
                        Adresa = g.Max(x => x.Doklad.ProvozovnaAdresa.ThisString),
                        Popis = g.Max(x => x.Doklad.Popis ?? ""),
                        JednotkaKod = g.Max(x => x.Produkt.Jednotka.Kod),
                        TypKod = g.Max(x => x.Produkt.Typ.Kod),
                        TypNazev = g.Max(x => x.Produkt.Typ.Nazev),
                        DodavatelNazev = g.Max(x => x.Produkt.Dodavatel.ThisString),
                        Cena = g.Key.Cena,
                        CastkaBezDPH = g.Sum(x => x.CastkaBezDph),
                        Mnozstvi = g.Sum(x => x.Mnozstvi),
                        Vaha = g.Sum(x => x.Mnozstvi * x.Produkt.VahaKg)
                    })
                    .ToList();
            }

            if (ZvolenaVarianta == "Obraty obalů")
            {
                // Groups per document, product and price, so each delivery note gives its own
                // rows. Quantities are split by sign: rows of +5, -3 and +2 give Vydej 7 and
                // Prijem 3. Amounts come from CastkaVynos rather than CastkaBezDph.
                res = DejQuery()
                   .Where(p =>
                       p.Doklad is DodaciList
                       && p.Doklad.Datum.Date >= d1
                       && p.Doklad.Datum.Date <= d2
                       && p.Produkt.MS.Kod == "9")
                   .GroupBy(p => new { DokladOid = p.Doklad.Oid, ProduktOid = p.Produkt.Oid, Cena = p.CenaBezDph })
                   .Select(g => new
                   {
                       Doklad = g.Max(x => x.Doklad.Cislo),
                       Datum = g.Max(x => x.Doklad.Datum),
                       ProduktOid = g.Key.ProduktOid,
                       ProduktKod = g.Max(x => x.Produkt.Kod),
                       ProduktNazev = g.Max(x => x.Produkt.Nazev),
                       Ridic = g.Max(x => x.Doklad.Ridic.ThisString),
                       Subjekt = g.Max(x => x.Doklad.Subjekt.ThisString),
                       Ico = g.Max(x => x.Doklad.Subjekt.Firma.Ico),
                       Adresa = g.Max(x => x.Doklad.ProvozovnaAdresa.ThisString),
                       Popis = g.Max(x => x.Doklad.Popis ?? ""),
                       JednotkaKod = g.Max(x => x.Produkt.Jednotka.Kod),
                       Cena = g.Key.Cena,
                       CastkaBezDPH = g.Sum(x => x.CastkaVynos),
                       Vydej = g.Sum(x => x.Mnozstvi > 0 ? x.Mnozstvi : 0),
                       Prijem = g.Sum(x => x.Mnozstvi < 0 ? -x.Mnozstvi : 0)
                   })
                   .ToList();
            }

            return res;
        }

        public override object DejObjektPopisu()
        {
            // The property named Subjekt carries the start date and Den carries the end date; both
            // casts throw if a field is empty.
            return new
            {
                Varianta = DejPopisCriteria(),
                Subjekt = (DateTime)datetimeEditControlOd.Data,
                Den = (DateTime)datetimeEditControlDo.Data
            };
            
        }
    }
}
