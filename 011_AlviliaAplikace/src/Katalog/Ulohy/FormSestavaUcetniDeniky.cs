/*
 * Builds the accounting journal report over UcetniZapis entries. Init registers Where conditions
 * on year, document type, series, date and number, and adds a year lookup. The type and series
 * conditions get handlers that read the currently chosen year and type from Podminky, so their
 * choice lists narrow to fit earlier selections. DejData takes the base query, drops entries
 * without a document, and flattens each one into a row of plain values for the single variant.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Alvilia;
using Alvilia.Aplikace;
using Alvilia.Aplikace.Forms;
using Alvilia.Komunikace;

namespace Alvilia.Aplikace.Katalog.Ulohy {
    using System;
    using Torravio.Framework;
    using Torravio.Framework.Application;
    
    
    [AXClassLibraryFormAttribute("FormSestavaUcetniDeniky", "Formulář", "", "Servis", true)]
    public class FormSestavaUcetniDeniky : FormSestavaTyp2<UcetniZapis>
    {
        private Torravio.Framework.Application.AXLookUpControl hledacekRok;

        public FormSestavaUcetniDeniky(Torravio.Framework.AXFormTask task = default(Torravio.Framework.AXFormTask)) : 
                base(task)
        {
        }

        protected override void Init()
        {
            base.Init();

            Podminky.PridejPodminku<UcetniRok>("ucetnirok", "Doklad.Rada.UcetniRok", "Rok", VariantaPodminkySestavyEnum.Where);
            // The handler sets e.Criteria for this condition's lookup, so the offered document
            // types depend on the year condition's current value.
            Podminky.PridejPodminku<DataInfo>("datainfo", "Doklad.Datainfo", "Typ dokladu", VariantaPodminkySestavyEnum.Where).CustomLookupCriteria += typ_CustomLookupCriteria;
            Podminky.PridejPodminku<RadaDokladu>("rada", "Doklad.Rada", "Řada", VariantaPodminkySestavyEnum.Where).CustomLookupCriteria += rada_CustomLookupCriteria;

            Podminky.PridejPodminku<DateTime>("datum", "Datum", "Datum", VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<int>("cislo", "Doklad.Cislo", "Číslo", VariantaPodminkySestavyEnum.Where);


            // The year lookup starts at the current accounting year. Its DataChanged handler calls
            // UpdateRoku, which Init also calls once after adding the control.
            hledacekRok = new AXLookUpControl(this, "hledacekRok");
            hledacekRok.LookupClassinfo = DataSpace.Session.GetClassInfo(typeof(UcetniRok));
            hledacekRok.Caption = "Rok";
            hledacekRok.Data = UcetniRok.DejAktualniRok(DataSpace);
            hledacekRok.DataChanged += HledacekRok_DataChanged;
            hledacekRok.Enabled = true;
            this.Add(hledacekRok);

            UpdateRoku();

            
        }

        private void rada_CustomLookupCriteria(object sender, CustomCriteriaEventArgs e)
        {
            // Both filters are optional: each is applied only when its condition has a value, so
            // with neither set e.Criteria stays as it was received.
            var ucetnirok = this.Podminky.DejHotnotuPodminy<UcetniRok>("ucetnirok");

            List<int> dataInfos = SupervisorKlasikCore.DejDataInfos().Where(x => typeof(Doklad).IsAssignableFrom(x.ObjectDataType))
                .Select(x => x.Oid).ToList();

            if (ucetnirok != null)
            {
                e.Criteria = new BinaryOperator("UcetniRok.Oid", ucetnirok.Oid);
            }


            var datainfo = this.Podminky.DejHotnotuPodminy<DataInfo>("datainfo");

            if (datainfo != null)
            {
                // The &= adds the type filter to whatever criteria already exist, including the
                // year filter set above.
                e.Criteria &= new BinaryOperator("TypDokladu.Oid", datainfo.Oid);
            }
        }

        private void typ_CustomLookupCriteria(object sender, CustomCriteriaEventArgs e)
        {
            var ucetnirok = this.Podminky.DejHotnotuPodminy<UcetniRok>("ucetnirok");

            IEnumerable<int> dataInfos = SupervisorKlasikCore.DejDataInfos().Where(x => typeof(Doklad).IsAssignableFrom(x.ObjectDataType))
                .Select(x => x.Oid).ToList();

            if (ucetnirok != null)
            {
                // With a year chosen, the allowed types are the distinct DataInfo Oids used by
                // that year's entries. The query is deferred until the criteria consume it.
                dataInfos = DataSpace.Query<UcetniZapis>().Where(x => x.Doklad.Rada.UcetniRok.Oid == ucetnirok.Oid).GroupBy(x => x.Doklad.DataInfo.Oid).Select(x => x.Key);
            }
            else
            {
                // Without a year, the allowed types are every registered DataInfo whose object
                // type is Doklad or derives from it.
                dataInfos = SupervisorKlasikCore.DejDataInfos().Where(x =>
                    typeof(Doklad).IsAssignableFrom(x.ObjectDataType)).Select(x => x.Oid).ToList();
            }

            // InOperator limits the lookup to these Oids, so an empty set leaves no type to
            // choose.
            e.Criteria &= new InOperator("Oid", dataInfos);
        }

        private void HledacekRok_DataChanged(object sender, EventArgs e) => UpdateRoku();


        private void UpdateRoku()
        {
            var ucetniRok = hledacekRok?.Data as UcetniRok;
        }

        public override List<string> DejVarianty()
        {
            return ["Účetní deník"];
        }

        public override IList DejData()
        {
            // Entries without a document are excluded because each row reads Doklad.ThisString and
            // Doklad.Cislo.
            var query = DejQuery().Where(p => p.Doklad != null);

            // Related objects are flattened into their Kod and Nazev, CastkaDAL becomes CastkaDal,
            // and the saldo item's variable symbol becomes VS. ToList runs the query once and
            // returns the rows as a list.
            return query.Select(p => new
            {
                Doklad = p.Doklad.ThisString,
                DokladCislo = p.Doklad.Cislo,
                p.Zapis,
                p.Radek,
                Ucet = p.Ucet.Kod, //ucet_kod
                p.Datum,
                p.CastkaMD,
                CastkaDal = p.CastkaDAL,
                p.Castka,
                Mena = p.Mena.Kod,//mena
                p.Poznamka,//text
                p.PolozkaSalda.Polozka,//polozka
                VS = p.PolozkaSalda.VariabilniSymbol,//vs
                Stredisko = p.Stredisko.Kod,//stredisko_kod
                StrediskoNazev = p.Stredisko.Nazev,//stredisko_nazev
                Cinnost = p.Cinnost.Kod,//cinnost_kod
                CinnostNazev = p.Cinnost.Nazev,//cinnost_nazev
                Zakazka = p.Zakazka.Kod,//zakazka_kod
                ZakazkaNazev = p.Zakazka.Nazev,//zakazka_nazev
                Stroj = p.Stroj.Kod,//stroj_kod
                StrojNazev = p.Stroj.Nazev//stroj_nazev
            }).ToList();
        }

        /// <summary>
        /// Unlike the VAT form, the description object carries only the criteria text and no
        /// period.
        /// </summary>
        public override object DejObjektPopisu()
        {
            return new { popis = DejPopisCriteria() };
        }
    }


}
