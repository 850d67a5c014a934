/*
 * Builds the issued-order report over requested-product lines (PozadavekNaProdukt). Init creates a
 * from/to date pair, a set of named filter conditions and a fulfilment combo. Two handlers replace
 * the plain equality filter for the two supplier conditions with an OR over the subject and its
 * PravniSubjekt. DejData reads the dates, the chosen report variant and the combo, narrows
 * DejQuery() to issued orders in the date range, and returns one of three row shapes.
 * DejObjektPopisu returns the condition description with the raw date values, and both methods
 * rely on the controls that Init creates.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Data.Filtering;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Alvilia.Aplikace.Katalog.Ulohy
{
    /// <summary>
    /// The generic argument is the row type that DejQuery() yields, and every query lambda in
    /// DejData is written against PozadavekNaProdukt.
    /// </summary>
    public class FormSestavaObjednavkyVystavene : Forms.FormSestavaTyp2<PozadavekNaProdukt>
    {
        /// <summary>
        /// The start of the date range; when it holds no DateTime, DejData uses 1 January 1900
        /// instead, which leaves the range open at the bottom.
        /// </summary>
        private AXDateTimeDataField datetimeEditControlOd;
        private AXDateTimeDataField datetimeEditControlDo;
        /// <summary>
        /// DejData matches this combo's text literally, so the item strings added in Init must stay
        /// identical to its case labels.
        /// </summary>
        private AXComboEdit comboVariantaVybavene;

        /// <summary>
        /// The controls are created in Init, not here, so the three fields stay null until Init has
        /// run.
        /// </summary>
        public FormSestavaObjednavkyVystavene() : base(null)
        {
        }

        protected override void Init()
        {
            base.Init();

            datetimeEditControlOd = new AXDateTimeDataField(this, "datetimeEditControlOdeDne")
            {
                Caption = "Ode dne",
                Enabled = true
            };
            Add(datetimeEditControlOd);
            datetimeEditControlOd.DataChanged += DatetimeEditControlOd_DataChanged;

            datetimeEditControlDo = new AXDateTimeDataField(this, "datetimeEditControlPoDen")
            {
                Caption = "Po den",
                Data = DateTime.Now.Date,
                Enabled = true
            };
            Add(datetimeEditControlDo);


            //Produkt
            Podminky.PridejPodminku<Produkt>("Produkt", "Produkt", "Produkt", Forms.VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<string>("ProduktNazev", "Produkt.Nazev", "Název produktu", Forms.VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<MaterialovaSkupina>("ProduktMS", "Produkt.MS", "MS", Forms.VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<TypProduktu>("ProduktTyp", "Produkt.Typ", "Typ produktu", Forms.VariantaPodminkySestavyEnum.Where);

            //Produkt dodavatel subjekt
            Podminky.PridejPodminku<Subjekt>("ProduktDodavatel", "Produkt.Dodavatel", "Dodavatel", Forms.VariantaPodminkySestavyEnum.Where).CustomCriteria += SestavaDodavatelSubjekt_CustomCriteri;

            //Doklad dodavatel subjekt
            Podminky.PridejPodminku<Subjekt>("PohybDodavatel", "Doklad.Subjekt", "Dodavatel subjekt", Forms.VariantaPodminkySestavyEnum.Where).CustomCriteria += SestavaPohybSubjekt_CustomCriteria;
            Podminky.PridejPodminku<string>("PohybJmenoOdberatele", "Doklad.PravniSubjektJmeno", "Jméno dodavatele", Forms.VariantaPodminkySestavyEnum.Where);

            Podminky.PridejPodminku<ObchodniZastupce>("PohybObchodniZastupce", "Doklad.ObchodniZastupce", "Obch. zástupce", Forms.VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<Mena>("Mena", "Doklad.Mena", "Měna", Forms.VariantaPodminkySestavyEnum.Where);

            Podminky.PridejPodminku<Sklad>("SKlad", "Sklad", "Sklad", Forms.VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<SkupinaSkladu>("SkladSkupina", "Sklad.Skupina", "Skupina skladů", Forms.VariantaPodminkySestavyEnum.Where);

            // This condition filters on the numeric document number, while the two below filter on
            // the series entity and on its code string.
            Podminky.PridejPodminku<int>("ČísloDokladu", "Doklad.Cislo", "Číslo objednávky", Forms.VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<RadaDokladu>("RadaDokladu", "Doklad.Rada", "Řada objednávek", Forms.VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<string>("KodRadyDokladu", "Doklad.Rada.Rada", "Kód řady objednávek", Forms.VariantaPodminkySestavyEnum.Where);

            Podminky.PridejPodminku<Zakazka>("Zakazka", "Zakazka", "Zakázka", Forms.VariantaPodminkySestavyEnum.Where);
            // The order-state condition filters StavObjVystavene and is separate from the combo,
            // which filters on DodanoRadek and Uzavreno.
            Podminky.PridejPodminku<StavObjednavkyVystavene>("StavObjednávky", "StavObjVystavene", "Stav objednávky", Forms.VariantaPodminkySestavyEnum.Where);

            comboVariantaVybavene = new AXComboEdit(this, "comboVariantaVybavene")
            {
                Caption = "Varianta",
                Enabled = true
            };

            // "Všechny" has no case in DejData's inner switches, so it adds no filter. The default
            // "Nevybavené" shows only open lines.
            comboVariantaVybavene.Items.Add("Nevybavené");
            comboVariantaVybavene.Items.Add("Vybavené");
            comboVariantaVybavene.Items.Add("Všechny");
            comboVariantaVybavene.Data = "Nevybavené";

            Add(comboVariantaVybavene);
        }


        /// <summary>
        /// Runs only when "PohybDodavatel" is selected and holds a non-null Subjekt. Otherwise
        /// e.Criteria is left as the handler received it.
        /// </summary>
        private void SestavaPohybSubjekt_CustomCriteria(object sender, CustomCriteriaEventArgs e)
        {
            if (Podminky.JePodminkaVybrana("PohybDodavatel"))
            {
                Subjekt subjekt = Podminky.DejHotnotuPodminy<Subjekt>("PohybDodavatel");

                if (subjekt != null)
                {
                    // For a chosen subject S, a line matches when its document's Subjekt is S or
                    // when that Subjekt's PravniSubjekt is S. Choosing the legal subject therefore
                    // also catches documents issued to subjects linked to it.
                    e.Criteria = new BinaryOperator("Doklad.Subjekt", subjekt) | new BinaryOperator("Doklad.Subjekt.PravniSubjekt", subjekt);

                    // If the sender is not an IPodminkaSestavy, the operator cannot be read and
                    // the criterion stays positive.
                    if
                        (sender as Forms.IPodminkaSestavy is Forms.IPodminkaSestavy podminka &&
                        podminka.TypOperatoru == Forms.OperatorPodminkyEnum.NeRovnaSe
                        )
                    {
                        // Not() wraps the whole OR, so "not equal" keeps only lines where neither
                        // the subject nor its PravniSubjekt is the chosen one.
                        e.Criteria = e.Criteria.Not();
                    }
                }
            }
        }

        /// <summary>
        /// The same scheme as the document-subject handler, applied to the product's supplier:
        /// Produkt.Dodavatel or its PravniSubjekt must equal the chosen subject.
        /// </summary>
        private void SestavaDodavatelSubjekt_CustomCriteri(object sender, CustomCriteriaEventArgs e)
        {
            if (Podminky.JePodminkaVybrana("ProduktDodavatel"))
            {
                Subjekt subjekt = Podminky.DejHotnotuPodminy<Subjekt>("ProduktDodavatel");

                if (subjekt != null)
                {
                    CriteriaOperator criteriaOperatorProdukt = new BinaryOperator("Produkt.Dodavatel", subjekt);
                    CriteriaOperator criteriaOperatorProduktPravniSubjekt = new BinaryOperator("Produkt.Dodavatel.PravniSubjekt", subjekt);

                    // Combining the two operators with | yields one OR criterion. The negation
                    // below then applies to both paths together.
                    e.Criteria = criteriaOperatorProdukt | criteriaOperatorProduktPravniSubjekt;

                    if
                        (sender as Forms.IPodminkaSestavy is Forms.IPodminkaSestavy podminka &&
                        podminka.TypOperatoru == Forms.OperatorPodminkyEnum.NeRovnaSe
                        )
                    {
                        e.Criteria = e.Criteria.Not();
                    }
                }
            }
        }

        /// <summary>
        /// The body is empty, so a start-date change does nothing beyond the control's own update.
        /// </summary>
        private void DatetimeEditControlOd_DataChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// These strings are matched literally by the outer switch in DejData. Renaming one here
        /// without changing its case there makes DejData return null.
        /// </summary>
        public override List<string> DejVarianty()
        {
            return new List<string>() { "Za produkt", "Za dodavatele", "Za řádek dokladu" };
        }

        public override IList DejData()
        {
            IList result = null;
            // The lower date bound defaults to 1900-01-01 when the field is empty.
            DateTime datumOd = datetimeEditControlOd.Data is DateTime ? (DateTime)datetimeEditControlOd.Data : new DateTime(1900, 1, 1);
            // A cleared end date falls back to the largest date, so the range is then open at the
            // top; Init sets it to today.
            DateTime datumDo = datetimeEditControlDo.Data is DateTime ? (DateTime)datetimeEditControlDo.Data : DateTime.MaxValue;

            // If the chosen variant matches no case below, no branch assigns result and the method
            // returns null.
            string variantaHledania = ZvolenaVarianta;

            switch (variantaHledania)
            {
                case "Za produkt":

                    // The type test keeps only lines of issued orders. Both bounds compare dates
                    // without time, so the range is inclusive: an order dated on the end day at
                    // 23:59 still passes.
                    var podminkyProdukt = DejQuery()
                        .Where(po => po.Doklad is ObjednavkaVystavena && po.Doklad.Datum.Date >= datumOd.Date && po.Doklad.Datum.Date <= datumDo.Date);

                    // "Nevybavené" keeps lines with no delivery line and not closed. "Vybavené" is
                    // its exact complement (delivered or closed), so together the two cover every
                    // line.
                    switch (comboVariantaVybavene.Data.ToString())
                    {
                        case "Nevybavené":
                            podminkyProdukt = podminkyProdukt.Where(x => x.DodanoRadek == null && !x.Uzavreno);
                            break;

                        case "Vybavené":
                            podminkyProdukt = podminkyProdukt.Where(x => x.DodanoRadek != null || x.Uzavreno);
                            break;
                    }

                    // Grouping by product Oid gives one row per product. Max is used only to carry
                    // the product's descriptive fields, which are the same for every line in the
                    // group. Quantities and the amount without VAT are summed.
                    result = podminkyProdukt.GroupBy(p => new { ProduktOid = p.Produkt.Oid })
                        .Select(g => new
                        {
                            ProduktOid = g.Key.ProduktOid,
                            ProduktKod = g.Max(x => x.Produkt.Kod),
                            ProduktNazev = g.Max(x => x.Produkt.Nazev),
                            JednotkaKod = g.Max(x => x.Produkt.Jednotka.Kod),
                            MSKod = g.Max(x => x.Produkt.MS.Kod),
                            MSNazev = g.Max(x => x.Produkt.MS.Nazev),
                            MSUcetKod = g.Max(x => x.Produkt.MS.Ucet.Kod),
                            TypKod = g.Max(x => x.Produkt.Typ.Kod),
                            TypNazev = g.Max(x => x.Produkt.Typ.Nazev),
                            DodavatelNazev = g.Max(x => x.Produkt.Dodavatel.ThisString),
                            PotvrzeneMnozstvi = g.Sum(x => x.PotvrzeneMnozstvi),
                            Mnozstvi = g.Sum(x => x.Mnozstvi),
                            CastkaVynos = g.Sum(x => x.CastkaBezDph)
                        }
                        )
                        .ToList();


                    break;

                case "Za dodavatele":

                    // The same date and issued-order filter as the product variant, repeated for
                    // this variant's query.
                    var podminkyDodavatel = DejQuery()
                        .Where(po => po.Doklad is ObjednavkaVystavena && po.Doklad.Datum.Date >= datumOd.Date && po.Doklad.Datum.Date <= datumDo.Date);

                    switch (comboVariantaVybavene.Data.ToString())
                    {
                        case "Nevybavené":
                            podminkyDodavatel = podminkyDodavatel.Where(x => x.DodanoRadek == null && !x.Uzavreno);
                            break;

                        case "Vybavené":
                            podminkyDodavatel = podminkyDodavatel.Where(x => x.DodanoRadek != null || x.Uzavreno);
                            break;
                    }

                    // Groups by the supplier name and IČO stored on the document, not by the
                    // Subjekt entity, so the same name with two different IČO values gives two
                    // rows. Each address field is taken by its own Max across the group's
                    // documents.
                    result = podminkyDodavatel.GroupBy(p => new { Jmeno = p.Doklad.PravniSubjektJmeno, p.Doklad.Ico })
                        .Select(g => new
                        {
                            DodavatelJmeno = g.Key.Jmeno,
                            g.Key.Ico,
                            PotvrzeneMnozstvi = g.Sum(x => x.PotvrzeneMnozstvi),
                            DodavatelUlice = g.Max(x => x.Doklad.SubjektSidlo.Ulice),
                            DodavatelPsc = g.Max(x => x.Doklad.SubjektSidlo.PSC),
                            DodavatelObec = g.Max(x => x.Doklad.SubjektSidlo.Obec),
                            DodavatelZemeKod = g.Max(x => x.Doklad.SubjektSidlo.Zeme.Kod),
                            DodavatelZemeNazev = g.Max(x => x.Doklad.SubjektSidlo.Zeme.Nazev),
                            Mnozstvi = g.Sum(x => x.Mnozstvi),
                            CastkaVynos = g.Sum(x => x.CastkaBezDph)
                        }
                        )
                        .ToList();

                    break;

                case "Za řádek dokladu":

                    // One output row per order line, with no grouping, after the same date and
                    // fulfilment filters.
                    var podminkyRadek = DejQuery()
                        .Where(po => po.Doklad is ObjednavkaVystavena && po.Doklad.Datum.Date >= datumOd.Date && po.Doklad.Datum.Date <= datumDo.Date);

                    switch (comboVariantaVybavene.Data.ToString())
                    {
                        case "Nevybavené":
                            podminkyRadek = podminkyRadek.Where(x => x.DodanoRadek == null && !x.Uzavreno);
                            break;

                        case "Vybavené":
                            podminkyRadek = podminkyRadek.Where(x => x.DodanoRadek != null || x.Uzavreno);
                            break;
                    }

                    // CenaVynos is the line price, while CastkaVynos carries CastkaBezDph, the
                    // amount without VAT. DokladMena and MenaKod both come from the document's
                    // currency code.
                    result = podminkyRadek.Select(p => new
                    {
                        Doklad = p.Doklad.ThisString,
                        DokladCislo = p.Doklad.Cislo,
                        p.Doklad.DatumPorizeni,
                        p.Doklad.Datum,
                        p.Doklad.DatumDo,
                        DokladHSObj = p.Doklad.HS_Obj,
                        DokladMena = p.Doklad.Mena.Kod,
                        SubjektNazev = p.Doklad.Subjekt.ThisString,
                        DodavatelNazev = p.Doklad.PravniSubjektJmeno,
                        DodavatelIco = p.Doklad.Ico,
                        DodavatelUlice = p.Doklad.SubjektSidlo.Ulice,
                        DodavatelPsc = p.Doklad.SubjektSidlo.PSC,
                        DodavatelObec = p.Doklad.SubjektSidlo.Obec,
                        DodavatelZemeKod = p.Doklad.SubjektSidlo.Zeme.Kod,
                        DodavatelZemeNazev = p.Doklad.SubjektSidlo.Zeme.Nazev,
                        ProduktKod = p.Produkt.Kod,
                        ProduktNazev = p.Produkt.Nazev,
                        ProduktText1 = p.Produkt.Text1,
                        ProduktText2 = p.Produkt.Text2,
                        Jednotka = p.Jednotka.Kod,
                        Text1 = p.Text1,
                        Text2 = p.Text2,
                        Poznamka = p.Poznamka,
                        Mnozstvi = p.Mnozstvi,
                        PotvrzeneMnozstvi = p.PotvrzeneMnozstvi,
                        CenaVynos = p.CenaVynos,
                        MenaKod = p.Doklad.Mena.Kod,
                        Sleva = p.Sleva,
                        Sleva2 = p.Sleva2,
                        CastkaVynos = p.CastkaBezDph,
                        ObchodniZastupceJmeno = p.Doklad.ObchodniZastupce.Nazev,
                        StrediskoKod = p.Stredisko.Kod,
                        SkladKod = p.Sklad.Kod
                    })
                    .ToList()
                    ;
                    break;
            }

            // Holds the list built by the matched variant, or null if no variant matched.
            return result;
        }

        public override object DejObjektPopisu()
        {
            // The casts turn an empty field into null and a boxed date into a value. Unlike
            // DejData, no fallback dates are applied, so the description shows exactly what the
            // user entered.
            return new { Podminky = DejPopisCriteria(), DatumOd = (DateTime?)datetimeEditControlOd.Data, DatumDo = (DateTime?)datetimeEditControlDo.Data };
        }
    }
}
