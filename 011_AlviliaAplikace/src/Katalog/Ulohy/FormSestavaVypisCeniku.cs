/*
 * Builds a product price-list report: the user picks a period price list, can limit it to products
 * in stock, and can set a condition that selects one customer. Init creates those controls and the
 * product conditions. DejData filters the products and turns each into a VybranaData row priced
 * from the chosen list. When a customer matches, it then applies that customer's net prices, its
 * discount lists and its general discount, in that order. The matched customer is kept in a field
 * so DejObjektPopisu can put its company name in the report header, so DejData has to run before
 * the description is built.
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

namespace Alvilia.Aplikace.Katalog.Ulohy
{
    public class FormSestavaVypisCeniku : FormSestavaTyp2<Produkt>
    {
        private AXLookUpControl hledacekCenik;
        private AXCheckBoxControl jenSkladem;
        private PodminkaSestavy<Subjekt> podminkaNaSubjekt;

        /// <summary>
        /// Set by DejData: the first customer matching the subject condition, or null when that
        /// condition is empty; DejObjektPopisu reads it.
        /// </summary>
        private Subjekt vybranySubjekt;

        public FormSestavaVypisCeniku() : base(null)
        {
        }

        protected override void Init()
        {
            base.Init();

            jenSkladem = new AXCheckBoxControl(this, "jenSkladem")
            {
                Caption = "Jen skladem"

            };
            jenSkladem.Checked = false;
            jenSkladem.AlwaysEditable = true;
            jenSkladem.Enabled = true;
            Add(jenSkladem);

            hledacekCenik = new Torravio.Framework.Application.AXLookUpControl(this, "hledacekCenik")
            {
                Caption = "Ceník",

            };
            // The lookup offers CenikNaObdobi records, and DejData matches each product's prices
            // against the selected one by reference.
            hledacekCenik.LookupClassinfo = DataSpace.Session.GetClassInfo(typeof(CenikNaObdobi));

            hledacekCenik.DataMemberInfo = new Torravio.Framework.AXMemberInfo(typeof(CenikNaObdobi));
            hledacekCenik.AlwaysEditable = true;
            Add(hledacekCenik);


            Podminky.PridejPodminku<Produkt>("Produkt", "this", "Produkt", VariantaPodminkySestavyEnum.Where, null);
            Podminky.PridejPodminku<string>("ProduktNazev", "this.Nazev", "Název produktu", VariantaPodminkySestavyEnum.Where, null);
            Podminky.PridejPodminku<MaterialovaSkupina>("ProduktMS", "this.MS", "MS", VariantaPodminkySestavyEnum.Where, null);
            Podminky.PridejPodminku<TypProduktu>("ProduktTyp", "this.Typ", "Typ produktu", VariantaPodminkySestavyEnum.Where, null);

            // The subject condition does not filter the products. DejData reads its Criteria on
            // its own to look up a customer, and its variant is switched to Never once setup is
            // done.
            podminkaNaSubjekt = Podminky.PridejPodminku<Subjekt>("Subjekt", "this", "Podmínka na Subjekt", VariantaPodminkySestavyEnum.Where, null);
            podminkaNaSubjekt.Enabled = true;
            podminkaNaSubjekt.CustomCriteria += FormSestavaVypisCeniku_CustomCriteria;
            podminkaNaSubjekt.Varianta = VariantaPodminkySestavyEnum.Never;
        }

        private void FormSestavaVypisCeniku_CustomCriteria(object sender, CustomCriteriaEventArgs e)
        {
        }

        public override List<string> DejVarianty()
        {
            return new List<string>() { "Za produkt" };
        }

        public override IList DejData()
        {
            IList ret = null;

            // Without a price list no price can be resolved, so the report shows a message and
            // returns null instead of rows.
            if (hledacekCenik.Data == null)
            {
                SupervisorCore.ShowDialogMessage("Není vybrán žádný ceník.");
                return ret;
            }

            if (ZvolenaVarianta == "Za produkt")
            {

                var odfiltrovanaData = DejQuery();

                if (jenSkladem.Checked)
                {

                    // Only products whose total stock across warehouses is above zero are kept;
                    // zero or negative stock drops the row.
                    odfiltrovanaData = odfiltrovanaData.Where(x => x.ZustatekNaSkladech > 0);
                }


                // All three price fields take the first price entry belonging to the selected
                // list. CenaBezSlevy keeps that list price unchanged by the customer adjustments
                // below.
                var ret2 = odfiltrovanaData.Select(p => new VybranaData
                {
                    Kod = p.Kod,
                    Nazev = p.Nazev,
                    CenaBezDph = p.Ceny.FirstOrDefault(c => c.CenikNaObdobi == hledacekCenik.Data).CenaBezDph,
                    CenaSDph = p.Ceny.FirstOrDefault(c => c.CenikNaObdobi == hledacekCenik.Data).CenaSDph,
                    SazbaDph = p.SazbaDPH,
                    SazbaDphZkratka = p.SazbaDPHZkratka,
                    Jednotka = p.Jednotka.Kod,
                    CenaBezSlevy = p.Ceny.FirstOrDefault(c => c.CenikNaObdobi == hledacekCenik.Data).CenaBezDph
                }).ToList();

                // The price with VAT is recomputed from the price without VAT and the rate, for
                // example 100 at rate 21 gives 100 × 1.21 = 121.00.
                foreach (var data in ret2)
                {
                    data.CenaSDph = Math.Round(data.CenaBezDph * (1 + ((decimal)data.SazbaDph / 100)), 2);
                }

                if (podminkaNaSubjekt.Criteria != null)
                {
                    using (var prostor = new DatovyProstor())
                    {
                        var dataProSubjekt = DatovyProstor.Session.Query<Subjekt>().AddWherePart(podminkaNaSubjekt.Criteria);
                        // Only the first matching customer is used, even if the condition matches
                        // several.
                        vybranySubjekt = dataProSubjekt.Select(s => s).ToList().FirstOrDefault();

                        List<string> KodyNetto = new List<string>();
                        List<string> KodySlev = new List<string>();

                        if (vybranySubjekt?.Nettoceny != null)
                        {
                            // These codes are collected first so that the later discount steps
                            // skip products that have a fixed net price.
                            KodyNetto = vybranySubjekt.Nettoceny.Select(x => x.Produkt.Kod).ToList();

                            foreach (NettocenaProSubjekt sleva in vybranySubjekt.Nettoceny)
                            {
                                var cenaOp = ret2.Where(x => x.Kod == sleva.Produkt.Kod).Select(x => x).FirstOrDefault();

                                if (cenaOp != null)
                                {
                                    // A net price replaces the list price outright, and the price
                                    // with VAT is then recomputed from it.
                                    cenaOp.CenaBezDph = sleva.Cena;
                                    cenaOp.CenaSDph = Math.Round(cenaOp.CenaBezDph * (decimal)(1 + (cenaOp.SazbaDph / 100)), 2);
                                }
                            }
                        }

                        if (vybranySubjekt?.Slevy != null)
                        {
                            foreach (SlevaProSubjekt sleva in vybranySubjekt.Slevy)
                            {
                                // Codes from every discount list are gathered so the general
                                // discount below leaves them alone.
                                KodySlev.AddRange(sleva.Polozky.Select(x => x.Kod).ToList());

                                foreach (Produkt polozka in sleva.Polozky)
                                {
                                    // A product with a net price is skipped here, and only the
                                    // first report row with a matching code is changed.
                                    var cenaOp = ret2.Where(x => x.Kod == polozka.Kod && !KodyNetto.Contains(polozka.Kod)).Select(x => x).FirstOrDefault();

                                    if (cenaOp != null)
                                    {
                                        // A percentage discount, for example Sleva 10 on 100 gives
                                        // 100 × 90 / 100 = 90.00, then 108.90 with 21 % VAT. A
                                        // product named in several lists is discounted by each of
                                        // them in turn.
                                        cenaOp.CenaBezDph = Math.Round(cenaOp.CenaBezDph * (100 - sleva.Sleva) / 100, 2);
                                        cenaOp.CenaSDph = Math.Round(cenaOp.CenaBezDph * (decimal)(1 + (cenaOp.SazbaDph / 100)), 2);
                                    }
                                }
                            }
                        }

                        if (vybranySubjekt != null && vybranySubjekt.Sleva > 0)
                        {
                            foreach (VybranaData polozka in ret2)
                            {
                                // The general customer discount applies only to rows covered by
                                // neither a net price nor a discount list, and it applies to every
                                // such row.
                                if (!KodyNetto.Contains(polozka.Kod) && !KodySlev.Contains(polozka.Kod))
                                {
                                    polozka.CenaBezDph = Math.Round(polozka.CenaBezDph * (100 - vybranySubjekt.Sleva) / 100, 2);
                                    polozka.CenaSDph = Math.Round(polozka.CenaBezDph * (decimal)(1 + (polozka.SazbaDph / 100)), 2);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Clearing the customer keeps the header from showing one left over from an
                    // earlier run.
                    vybranySubjekt = null;
                }
                ret = ret2;
            }

            return ret;
        }

        public class VybranaData
        {
            public string Kod { get; set; }

            public string Nazev { get; set; }

            public decimal CenaBezDph { get; set; }

            public decimal CenaSDph { get; set; }

            public double SazbaDph { get; set; }

            public string SazbaDphZkratka { get; set; }

            public string Jednotka { get; set; }

            /// <summary>
            /// The list price for the chosen period, before any customer net price or discount.
            /// </summary>
            public decimal CenaBezSlevy { get; set; }

        }

        /// <summary>
        /// Header values for the report: the condition description, the company name of the
        /// customer found by the last DejData run (null if none), and today's date.
        /// </summary>
        public override object DejObjektPopisu()
        {
            return new
            {
                Critteria1 = DejPopisCriteria(),
                Critteria2 = vybranySubjekt?.Firma.Nazev,
                Critteria3 = DateTime.Now.Date
            };
        }
    }
}
