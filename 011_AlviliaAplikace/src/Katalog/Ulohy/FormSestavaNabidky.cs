/*
 * Builds a report of offer lines (RadekNabidky), limited to an offer date range and to whether
 * each line is fulfilled, in one of three layouts. Init creates the two date fields, the filter
 * conditions and the Varianta combo. DejData later reads those controls and picks the layout by
 * the ZvolenaVarianta string, which has to be one of the names DejVarianty returns. It then
 * returns the rows as a materialised list. The customer-subject and product-supplier conditions
 * replace their default criterion through CustomCriteria handlers, which look up the chosen value
 * by the condition key. DejObjektPopisu returns the criteria text together with the two raw dates.
 */
using Torravio.Framework.Application;
using DevExpress.Data;
using DevExpress.Data.Filtering;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Torravio.Framework;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace.Katalog.Ulohy
{

    public class FormSestavaNabidky : FormSestavaTyp2<RadekNabidky>
    {
        /// <summary>
        /// The controls are created only in Init, so DejData and DejObjektPopisu depend on Init
        /// having run first.
        /// </summary>
        AXDateTimeDataField datetimeEditControlOd;
        AXDateTimeDataField datetimeEditControlDo;
        /// <summary>
        /// The combo holds one of three texts, and DejData compares its Data.ToString() against the
        /// same literals, so the item texts and the case labels must stay identical.
        /// </summary>
        AXComboEdit comboVariantaVybavene;

        public FormSestavaNabidky() : base(null)
        {
        }

        protected override void Init()
        {
            base.Init();

            // No default value is set, so leaving this field empty makes DejData start the range
            // at 1 January 1900.
            datetimeEditControlOd = new AXDateTimeDataField(this, "datetimeEditControlOdeDne");
            datetimeEditControlOd.Caption = "Ode dne";
            datetimeEditControlOd.Enabled = true;
            Add(datetimeEditControlOd);
            datetimeEditControlOd.DataChanged += DatetimeEditControlOd_DataChanged;

            datetimeEditControlDo = new AXDateTimeDataField(this, "datetimeEditControlPoDen");
            datetimeEditControlDo.Caption = "Po den";
            // The end date starts out as today with no time part.
            datetimeEditControlDo.Data = DateTime.Now.Date;
            datetimeEditControlDo.Enabled = true;
            Add(datetimeEditControlDo);

            // The first argument is the key that the handlers later pass to JePodminkaVybrana and
            // DejHotnotuPodminy, the second is the property path and the third is the caption.
            // Renaming a key without also changing the handler stops its criterion from being
            // applied.
            Podminky.PridejPodminku<Produkt>("Produkt", "Produkt", "Produkt");
            Podminky.PridejPodminku<string>("ProduktNazev", "Produkt.Nazev", "Název produktu");
            Podminky.PridejPodminku<MaterialovaSkupina>("ProduktMS", "Produkt.MS", "MS");
            Podminky.PridejPodminku<TypProduktu>("ProduktTyp", "Produkt.Typ", "Typ produktu");
            var dodavatelPodminka = Podminky.PridejPodminku<Subjekt>("ProduktDodavatel", "Produkt.Dodavatel", "Dodavatel");
            // The supplier condition gets its own criterion from the handler, which matches the
            // supplier either directly or through its PravniSubjekt.
            dodavatelPodminka.CustomCriteria += SestavaDodavatelSubjekt_CustomCriteri;

            var subjektPodminka = Podminky.PridejPodminku<Subjekt>("PohybOdberatel", "Nabidka.Subjekt", "Odběratel subjekt");
            subjektPodminka.CustomCriteria += SestavaSubjekt_CustomCriteria;
            Podminky.PridejPodminku<string>("PohybJmenoOdberatele", "Nabidka.PravniSubjektJmeno", "Jméno odběratele");
            Podminky.PridejPodminku<ObchodniZastupce>("PohybObchodniZastupce", "Nabidka.ObchodniZastupce", "Obch. zástupce");
            Podminky.PridejPodminku<Mena>("Mena", "Nabidka.Mena", "Měna");
            Podminky.PridejPodminku<int>("ČísloDokladu", "Nabidka.Cislo", "Číslo nabídky");
            Podminky.PridejPodminku<RadaDokladu>("RadaDokladu", "Nabidka.Rada", "Řada nabídek");
            Podminky.PridejPodminku<string>("KodRadyDokladu", "Nabidka.Rada.Rada", "Kód řady nabídek");
            Podminky.PridejPodminku<Zakazka>("Zakazka", "Zakazka", "Zakázka");
            comboVariantaVybavene = new AXComboEdit(this, "comboVariantaVybavene");
            comboVariantaVybavene.Caption = "Varianta";
            comboVariantaVybavene.Enabled = true;
            comboVariantaVybavene.Items.Add("Nevybavené");
            comboVariantaVybavene.Items.Add("Vybavené");
            comboVariantaVybavene.Items.Add("Všechny");
            // Nevybavené is the default, so until the user changes the combo the report shows only
            // lines that are not yet ordered and not cancelled.
            comboVariantaVybavene.Data = "Nevybavené";

            Add(comboVariantaVybavene);
        }

        void SestavaSubjekt_CustomCriteria(object sender, CustomCriteriaEventArgs e)
        {
            // If the condition is not selected or its value is null, e.Criteria is left as it
            // arrived.
            if (Podminky.JePodminkaVybrana("PohybOdberatel"))
            {
                Subjekt odberatel = Podminky.DejHotnotuPodminy<Subjekt>("PohybOdberatel");
                if (odberatel != null)
                {
                    // Choosing subject S matches offers whose Subjekt is S, and also offers whose
                    // Subjekt has S as its PravniSubjekt, so picking a legal entity includes its
                    // related subjects.
                    e.Criteria = new BinaryOperator("Nabidka.Subjekt", odberatel) | new BinaryOperator("Nabidka.Subjekt.PravniSubjekt", odberatel);
                    // With the NeRovnaSe operator the whole OR is negated, so only offers that
                    // satisfy neither comparison remain.
                    if (sender is IPodminkaSestavy am && am.TypOperatoru == OperatorPodminkyEnum.NeRovnaSe)
                    {
                        e.Criteria = e.Criteria.Not();
                    }

                }



            }
        }

        void SestavaDodavatelSubjekt_CustomCriteri(object sender, CustomCriteriaEventArgs e)
        {
            if (Podminky.JePodminkaVybrana("ProduktDodavatel"))
            {
                Subjekt odberatel = Podminky.DejHotnotuPodminy<Subjekt>("ProduktDodavatel");
                if (odberatel != null)
                {
                    // Works the same way as the customer handler, but on Produkt.Dodavatel. A
                    // selected supplier S matches products supplied by S or by a subject whose
                    // PravniSubjekt is S, and NeRovnaSe negates the whole criterion.
                    e.Criteria = new BinaryOperator("Produkt.Dodavatel", odberatel) | new BinaryOperator("Produkt.Dodavatel.PravniSubjekt", odberatel);
                    if (sender is IPodminkaSestavy am && am.TypOperatoru == OperatorPodminkyEnum.NeRovnaSe)
                    {
                        e.Criteria = e.Criteria.Not();
                    }

                }



            }
        }

        void DatetimeEditControlOd_DataChanged(object sender, EventArgs e)
        {
            if (datetimeEditControlOd.Data is DateTime date)
            {
                var d = ((DateTime)datetimeEditControlOd.Data);
            }
        }

        /// <summary>
        /// These strings must match the case labels in DejData exactly. A ZvolenaVarianta value
        /// that matches none of them falls through the switch and leaves data null.
        /// </summary>
        public override List<string> DejVarianty()
        {
            return new List<string> { "Za produkt", "Za odběratele", "Za řádek dokladu" };
        }

        // V této metodě se definují sloupečky reportu
        public override IList DejData()
        {
            IList data = null;
            // With the start field empty and the end field at today, the range covers every offer
            // from 1 January 1900 up to and including today.
            var datumOd = datetimeEditControlOd.Data is DateTime d1 ? (DateTime)datetimeEditControlOd.Data : new DateTime(1900, 1, 1);
            // When no end date is entered, the range ends today, the same value Init sets.
            var datumDo = datetimeEditControlDo.Data is DateTime d2 ? d2 : DateTime.Now.Date;
            bool cenu = DataSpace.GetIAXObjectRights(typeof(RadekNabidky))?.HasDataRight(RightEnum.Read, "CenaNaklad") ?? true;
            // All three branches start from DejQuery and apply the same date and fulfilment
            // filters; they differ only in how the rows are grouped and projected.
            switch (ZvolenaVarianta)
            {
                case "Za produkt":
                    // Both sides are compared by their Date part and both bounds are inclusive, so
                    // an offer timestamped in the afternoon of the end day is still included. The
                    // type test also drops lines that have no offer.
                    var po1 = DejQuery().
                        Where(po => po.Nabidka is Nabidka && po.Nabidka.Datum.Date >= datumOd.Date && po.Nabidka.Datum.Date <= datumDo.Date);
                    switch (comboVariantaVybavene.Data.ToString())
                    {
                        case "Nevybavené":
                            // Open lines are those with no linked order line that are not
                            // cancelled.
                            po1 = po1.Where(x => x.ObjednanoRadek == null && !x.Stornovano);
                            break;
                        case "Vybavené":
                            // This is the exact logical complement of the open-line filter. The
                            // Všechny item reaches the default case and keeps every line.
                            po1 = po1.Where(x => x.ObjednanoRadek != null || x.Stornovano);
                            break;
                        default:
                            break;
                    }
                    // Grouping uses only the product Oid. Every row in a group therefore shares
                    // one product, and the Max calls below simply return that product's
                    // descriptive values.
                    var skupiny1 = po1.
                        GroupBy(p => new
                        {
                            ProduktOid = p.Produkt.Oid,
                        });
                    // The anonymous type's property names are the report columns, so renaming one
                    // changes the column. Quantities and amounts without VAT are summed per
                    // product.
                    data = skupiny1.
                            Select(g => new
                            {
                                g.Key.ProduktOid,
                                ProduktKod = g.Max(x => x.Produkt.Kod),
                                ProduktNazev = g.Max(x => x.Produkt.Nazev),
                                JednotkaKod = g.Max(x => x.Produkt.Jednotka.Kod),
                                MSKod = g.Max(x => x.Produkt.MS.Kod),
                                MSNazev = g.Max(x => x.Produkt.MS.Nazev),
                                MSUcetKod = g.Max(x => x.Produkt.MS.Ucet.Kod),
                                TypKod = g.Max(x => x.Produkt.Typ.Kod),
                                TypNazev = g.Max(x => x.Produkt.Typ.Nazev),
                                DodavatelNazev = g.Max(x => x.Produkt.Dodavatel.ThisString),
                                Mnozstvi = g.Sum(x => x.Mnozstvi),
                                CastkaVynos = g.Sum(x => x.CastkaBezDph)
                            }).
                            ToList();
                    break;
                case "Za odběratele":
                    var po2 = DejQuery().
                        Where(po => po.Nabidka is Nabidka && po.Nabidka.Datum.Date >= datumOd.Date && po.Nabidka.Datum.Date <= datumDo.Date);
                    switch (comboVariantaVybavene.Data.ToString())
                    {
                        case "Nevybavené":
                            po2 = po2.Where(x => x.ObjednanoRadek == null && !x.Stornovano);
                            break;
                        case "Vybavené":
                            po2 = po2.Where(x => x.ObjednanoRadek != null || x.Stornovano);
                            break;
                        default:
                            break;
                    }
                    // Grouping is by the name and IČO texts stored on the offer, not by the
                    // Subjekt object. Lines from different subjects that share a name and IČO
                    // therefore end up in one row.
                    var skupiny2 = po2.
                        GroupBy(p => new
                        {
                            Jmeno = p.Nabidka.PravniSubjektJmeno,
                            Ico = p.Nabidka.Ico
                        });
                    // Address columns are taken with Max per group, while quantity and the amount
                    // without VAT are summed per customer.
                    data = skupiny2.
                            Select(g => new
                            {
                                OdberatelJmeno = g.Key.Jmeno,
                                g.Key.Ico,
                                OdberatelUlice = g.Max(x => x.Nabidka.SubjektSidlo.Ulice),
                                OdberatelPsc = g.Max(x => x.Nabidka.SubjektSidlo.PSC),
                                OdberatelObec = g.Max(x => x.Nabidka.SubjektSidlo.Obec),
                                OdberatelZemeKod = g.Max(x => x.Nabidka.SubjektSidlo.Zeme.Kod),
                                OdberatelZemeNazev = g.Max(x => x.Nabidka.SubjektSidlo.Zeme.Nazev),
                                Mnozstvi = g.Sum(x => x.Mnozstvi),
                                CastkaVynos = g.Sum(x => x.CastkaBezDph)
                            }).
                            ToList();
                    break;
                case "Za řádek dokladu":
                    var po3 = DejQuery().
                        Where(po => po.Nabidka is Nabidka && po.Nabidka.Datum.Date >= datumOd.Date && po.Nabidka.Datum.Date <= datumDo.Date);
                    switch (comboVariantaVybavene.Data.ToString())
                    {
                        case "Nevybavené":
                            po3 = po3.Where(x => x.ObjednanoRadek == null && !x.Stornovano);
                            break;
                        case "Vybavené":
                            po3 = po3.Where(x => x.ObjednanoRadek != null || x.Stornovano);
                            break;
                        default:
                            break;
                    }
                    // There is no grouping here, so each filtered offer line becomes one row
                    // carrying its offer, customer, product and pricing details.
                    data = po3.
                        Select(p => new
                        {
                            Doklad = p.Nabidka.ThisString,
                            DokladCislo = p.Nabidka.Cislo,
                            DatumPorizeni = p.Nabidka.DatumPorizeni,
                            Datum = p.Nabidka.Datum,
                            DatumDo = p.Nabidka.DatumDo,
                            DokladHSObj = p.Nabidka.HS_Obj,
                            DokladMena = p.Nabidka.Mena.Kod,
                            SubjektNazev = p.Nabidka.Subjekt.ThisString,
                            OdberatelNazev = p.Nabidka.PravniSubjektJmeno,
                            OdberatelIco = p.Nabidka.Ico,
                            OdberatelUlice = p.Nabidka.SubjektSidlo.Ulice,
                            OdberatelPsc = p.Nabidka.SubjektSidlo.PSC,
                            OdberatelObec = p.Nabidka.SubjektSidlo.Obec,
                            OdberatelZemeKod = p.Nabidka.SubjektSidlo.Zeme.Kod,
                            OdberatelZemeNazev = p.Nabidka.SubjektSidlo.Zeme.Nazev,
                            ProduktKod = p.Produkt.Kod,
                            ProduktNazev = p.Produkt.Nazev,
                            Jednotka = p.Jednotka.Kod,
                            Text1 = p.Text1,
                            Text2 = p.Text2,
                            Mnozstvi = p.Mnozstvi,
                            CenaVynos = p.CenaBezDph,
                            MenaKod = p.Nabidka.Mena.Kod,
                            Sleva = p.Sleva,
                            Sleva2 = p.Sleva2,
                            CastkaVynos = p.CastkaBezDph,
                            ObchodniZastupceJmeno = p.Nabidka.ObchodniZastupce.Nazev
                        }).
                        ToList();

                    break;
            }
            // Returns null when ZvolenaVarianta matches none of the three cases.
            return data;
        }

        // Je třeba vygenerovat popis vybraných kritérií a vrátit je jako objekt
        public override object DejObjektPopisu()
        {
            // Both dates are passed as nullable because either field may be empty.
            return new { PopisCriteria = DejPopisCriteria(), DatumOd = (DateTime?)datetimeEditControlOd.Data, DatumDo = (DateTime?)datetimeEditControlDo.Data };
        }
    }
}
