/*
 * Builds a packaging-material report from product movements (PohybProduktu) within a chosen date
 * range. Init creates the two date fields and registers the user-selectable filter conditions.
 * DejData reads the dates and the chosen variant. It joins each movement with the packaging rows
 * of its product, applies the user criteria, and returns either one row per pair or totals per
 * movement type and material. DejObjektPopisu returns the criteria text and dates for the report
 * header. Init must run before DejData and DejObjektPopisu, because those methods read the date
 * fields created in Init.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Data.Filtering;
using System.Linq;

namespace Alvilia.Aplikace.Katalog.Ulohy
{
    /// <summary>
    /// Sestava obalového materiálu
    /// </summary>
    public class FormSSestavaObalovyMaterial : Forms.FormSestavaTyp2<PohybProduktu>
    {
        /// <summary>
        /// Start and end of the date range. Both are read by casting Data to DateTime, so a null
        /// value makes DejData throw.
        /// </summary>
        private AXDateTimeDataField datetimeEditControlOd;
        private AXDateTimeDataField datetimeEditControlDo;        

        public FormSSestavaObalovyMaterial() : base(null)
        {
        }

        protected override void Init()
        {
            base.Init();

            // Both fields start at today's date, so an unchanged report covers only the current
            // day.
            this.datetimeEditControlOd = new AXDateTimeDataField(this, "datetimeEditControlOdeDne");
            this.datetimeEditControlOd.Caption = "Ode dne";
            this.datetimeEditControlOd.Data = DateTime.Now.Date;
            this.datetimeEditControlOd.Enabled = true;
            Add(datetimeEditControlOd);
            datetimeEditControlOd.DataChanged += DatetimeEditControlOd_DataChanged;

            this.datetimeEditControlDo = new AXDateTimeDataField(this, "datetimeEditControlPoDen");
            this.datetimeEditControlDo.Caption = "Po den";
            this.datetimeEditControlDo.Data = DateTime.Now.Date;
            this.datetimeEditControlDo.Enabled = true;
            Add(datetimeEditControlDo);

            // Each condition path starts with pohyb or material. These are the member names of the
            // joined object in DejData, which is where the criteria from DejCriteria are applied.
            Podminky.PridejPodminku<ObalovyMaterial>("ObalovyMaterial", "material.ObalovyMaterial", "Obalový materiál", Forms.VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<Produkt>("Produkt", "pohyb.Produkt", "Produkt", Forms.VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<string>("ProduktNazev", "pohyb.Produkt.Nazev", "Název produktu", Forms.VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<MaterialovaSkupina>("ProduktMS", "pohyb.Produkt.MS", "MS", Forms.VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<TypProduktu>("ProduktTyp", "pohyb.Produkt.Typ", "Typ produktu", Forms.VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<Sklad>("SKlad", "pohyb.Sklad", "Sklad", Forms.VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<SkupinaSkladu>("SkladSkupina", "pohyb.Sklad.Skupina", "Skupina skladů", Forms.VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<DruhPohybuMaterialu>("DP", "pohyb.DP", "Druh pohybu", Forms.VariantaPodminkySestavyEnum.Where);
            // Subjekt replaces its generated criteria with the handler below. The datainfo
            // condition instead narrows the values offered in its lookup.
            Podminky.PridejPodminku<Subjekt>("Subjekt", "pohyb.Doklad.Subjekt", "Subjekt dokladu", Forms.VariantaPodminkySestavyEnum.Where).CustomCriteria += SestavaSubjekt_CustomCriteria;
            Podminky.PridejPodminku<DataInfo>("datainfo", "pohyb.Doklad.Datainfo", "Typ dokladu", Forms.VariantaPodminkySestavyEnum.Where).CustomLookupCriteria += typ_CustomLookupCriteria;
            Podminky.PridejPodminku<int>("cislo", "pohyb.Doklad.Cislo", "Číslo", Forms.VariantaPodminkySestavyEnum.Where);
        }
        private void DatetimeEditControlOd_DataChanged(object sender, EventArgs e)
        {
        } 
        #region SestavaSubjekt
        /// <summary>
        /// Úprava kritérií v kriteriach podminky Subjekt
        /// </summary>
        private void SestavaSubjekt_CustomCriteria(object sender, CustomCriteriaEventArgs e)
        {
            // The criteria are rewritten only when the condition is selected and has a non-null
            // value. Otherwise e.Criteria is left as it was.
            if (Podminky.JePodminkaVybrana("Subjekt"))
            {
                var subjekt = Podminky.DejHotnotuPodminy<Subjekt>("Subjekt");
                if (subjekt != null)
                {
                    // A document matches if its own subject is the chosen one or if that subject's
                    // PravniSubjekt is. Choosing a legal entity therefore also catches documents
                    // of subjects linked to it.
                    e.Criteria = new BinaryOperator("pohyb.Doklad.Subjekt", subjekt) | new BinaryOperator("pohyb.Doklad.Subjekt.PravniSubjekt", subjekt);
                    if (sender is Forms.IPodminkaSestavy && ((Forms.IPodminkaSestavy)sender).TypOperatoru == Forms.OperatorPodminkyEnum.NeRovnaSe)
                    {
                        // With NeRovnaSe the whole OR is negated, so a document is excluded if
                        // either path matches.
                        e.Criteria = e.Criteria.Not();
                    }
                }
            }
        }
        #endregion
        #region typ
        /// <summary>
        /// Omezí výběr typů na typy dokladů.
        /// </summary>
        private void typ_CustomLookupCriteria(object sender, CustomCriteriaEventArgs e)
        {
            // Collects the Oids of every DataInfo whose object type is Doklad or derives from it.
            // The list is passed as IEnumerable to fit the InOperator constructor.
            var typy = SupervisorKlasikCore.DejDataInfos().Where(x => typeof(Doklad).IsAssignableFrom(x.ObjectDataType)).Select(x => x.Oid).ToList() as IEnumerable;
            // The &= combines this filter with any criteria already set instead of replacing them.
            e.Criteria &= new InOperator("Oid", typy);
        }
        #endregion
        /// <summary>
        /// Vrací seznam všech možných variant tisku.
        /// </summary>
        /// <returns>Seznam všech možných variant tisku.</returns>
        public override List<string> DejVarianty()
        {
            // These strings must match the case labels in DejData exactly. An unmatched variant
            // leaves DejData returning null.
            return ["Za řádek dokladu", "Za DP, obalový materiál"];
        }

        /// <summary>
        /// Dynamicky vytvoří seznam data pro sestavu podle aktuálně zvolené varianty.
        /// </summary>
        public override IList DejData()
        {
            IList ret = null;
            var ove = DataSpace.GetIAXObjectRights(typeof(PohybProduktu)) is not {} Rights || (bool)Rights.HasDataRight(RightEnum.Read, "CenaNaklad", null);
            // Uses the whole day on both ends, inclusive. For example, from the 1st to the 3rd
            // includes a document dated the 3rd at 18:00.
            DateTime datumOd = (DateTime)datetimeEditControlOd.Data;
            DateTime datumDo = (DateTime)datetimeEditControlDo.Data;
            switch (ZvolenaVarianta)
            {
                case "Za řádek dokladu":
                    // The inner join repeats a movement once for each packaging row of its product
                    // with Mnozstvi above zero. A product with two materials yields two rows, and
                    // a product with none is dropped. Vaha is the movement quantity times the
                    // material quantity per unit, rounded to 3 places; for example, 12 × 0.0255 =
                    // 0.306.
                    ret = DataSpace.Query<PohybProduktu>().Where(x => (x.Doklad.Datum.Date >= datumOd) && (x.Doklad.Datum.Date <= datumDo))
                        .Join(DataSpace.Query<ObalovyMaterialProduktu>().Where(x => x.Mnozstvi> 0),
                            a => a.Produkt.Oid,
                            b => b.Produkt.Oid,
                            (a, b) => new { pohyb = a, material = b }).AddWherePart(DejCriteria())
                          .Where(x => x.pohyb!= null && x.material!= null).Select(x =>
                          new
                          {                             
                              material = x.material.ObalovyMaterial.Kod,
                              materialNazev = x.material.ObalovyMaterial.Nazev,
                              materialJednotkaKod = x.material.ObalovyMaterial.Jednotka.Kod,
                              materialMnozstvi = x.material.Mnozstvi,
                              doklad = x.pohyb.Doklad.ThisString,
                              dpKod = x.pohyb.DP.Kod,
                              dpNazev = x.pohyb.DP.Nazev,
                              datum = x.pohyb.Doklad.Datum.Date,
                              ProduktKod = x.pohyb.Produkt.Kod,
                              ProduktNazev = x.pohyb.Produkt.Nazev,
                              ProduktJednotka= x.pohyb.Produkt.Jednotka.Kod,
                              ProduktVaha = x.pohyb.Produkt.VahaKg ,
                              Mnozstvi = x.pohyb.Mnozstvi,
                                Vaha=Math.Round((double)(x.pohyb.Mnozstvi * x.material.Mnozstvi), 3)
                          }

                       ).ToList();
                    break;
                case "Za DP, obalový materiál":
                    // Joins on the product reference rather than its Oid, then groups by
                    // movement-type code and material code. CriteriaHaving filters the groups
                    // after grouping. Names and unit come from Max, which takes one value per
                    // group.
                    ret = DataSpace.Query<PohybProduktu>().Where(x => (x.Doklad.Datum.Date >= datumOd) && (x.Doklad.Datum.Date <= datumDo))
                       .Join(DataSpace.Query<ObalovyMaterialProduktu>().Where(x => x.Mnozstvi > 0),
                           a => a.Produkt,
                           b => b.Produkt,
                           (a, b) => new { pohyb = a, material = b }).AddWherePart(DejCriteria())
                         .Where(x => x.pohyb != null && x.material != null).GroupBy(x => new
                         {
                             dpKod = x.pohyb.DP.Kod,
                             materialKod = x.material.ObalovyMaterial.Kod
                         })
                         .AddWherePart(Podminky.CriteriaHaving) .Select(g => new
                         {
                             dpKod = g.Key.dpKod,
                             materialKod = g.Key.materialKod,
                             dpNazev = g.Max(x => x.pohyb.DP.Nazev),
                             materialNazev = g.Max(x => x.material.ObalovyMaterial.Nazev),
                             materialJednotka = g.Max(x => x.material.ObalovyMaterial.Jednotka.Kod),
                             vaha = g.Sum(x => Math.Round((double)(x.pohyb.Mnozstvi * x.material.Mnozstvi), 3))
                         }

                       ).ToList();
                    break;
            }
            // Null when ZvolenaVarianta matches neither case.
            return ret;
        }

        public override object DejObjektPopisu()
        {
            // Uses the same date casts as DejData, so a null date field throws here as well.
            return new { kriterium = DejPopisCriteria(), od = (DateTime)datetimeEditControlOd.Data, Do = (DateTime)datetimeEditControlDo.Data  };
        }
    }
}
