/*
 * Defines the planned asset depreciation report task and its form. The task sets its caption and
 * creates the form. In Init the form adds a "Ke dni" date field and five filter conditions, and it
 * offers a tax variant and an accounting variant. DejData then loads the queried assets, keeps the
 * long-term ones put into service by that date and projects them into rows whose columns depend on
 * the variant. DejObjektPopisu passes only the criteria description to the header.
 */
using Torravio.Framework.Application;
using Torravio.Model;
using Alvilia.Aplikace;
using Alvilia.Aplikace.Core;
using Alvilia.Aplikace.Forms;
using Alvilia.Aplikace.Katalog;
using DevExpress.Xpo;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Alvilia.Aplikace.Katalog.Ulohy
{
    public class SestavaPlanovaneOdpisyMajetku : Uloha
    {
        #region Constructors

        public SestavaPlanovaneOdpisyMajetku()
        {
            Caption = "Plánované odpisy majetku";
        }

        #endregion



        #region Methods

        protected override object GetFormInternal()
        {
            return new FormSestavaPlanovaneOdpisyMajetku();
        }

        #endregion
    }

    public class FormSestavaPlanovaneOdpisyMajetku : FormSestavaTyp2<Majetek>
    {
        #region Components

        private AXDateTimeDataField datetimeEditControlDo;

        #endregion

        #region Constructors

        public FormSestavaPlanovaneOdpisyMajetku() : base(null)
        {
        }

        #endregion

        #region Methods

        protected override void Init()
        {
            base.Init();

            // Starts at today's date. DejData reads this field as the cut-off and casts it to
            // DateTime.
            datetimeEditControlDo = new AXDateTimeDataField(this, "datetimeEditControlPoDen")
            {
                Caption = "Ke dni",
                Data = DateTime.Now.Date,
                Enabled = true
            };
            this.Add(datetimeEditControlDo);

            // Registers five Where conditions, each given as key, property, label: inventory
            // number, name, classification, depreciation group and account.
            Podminky.PridejPodminku<string>("MajetekCislo", "Cislo", "Inv. číslo", VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<string>("MajetekNazev", "Nazev", "Název majetku", VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<KlasifikaceMajetku>("Klasifikace", "Klasifikace", "Klasifikace", VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<OdpisovaSkupinaMajetku>("OdpisovaSkupina", "OdpisovaSkupina", "Odp. skupina", VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<Ucet>("Ucet", "Ucet", "Ucet", VariantaPodminkySestavyEnum.Where);
        }

        public override List<string> DejVarianty()
        {
            return new List<string>()
            {
                "Daňové odpisy",
                "Účetní odpisy"
            };
        }        

        public override IList DejData()
        {
            IList result = null;
            var datum = (DateTime)datetimeEditControlDo.Data;
            switch (ZvolenaVarianta)
            {
                case "Daňové odpisy":                    
                    // Materialises the query and then filters in memory. An asset with no
                    // DatumZarazeni compares as false and is dropped, while one placed in service
                    // on the cut-off day itself is kept.
                    result =  DejQuery().ToList()
                    .Where(z => z.JeDlouhodoby && z.DatumZarazeni?.Date <= datum.Date)
                    .Select(z => new { z.Cislo, z.Nazev, UcetKod = (z.Ucet != null) ? z.Ucet.Kod : "", z.DatumZarazeni, z.OdpisovaSkupina, z.PlanOdpisyDanove }).ToList();                    
                    break;  
                // Uses the same filter as the tax variant, but the rows carry the accounting
                // method and rate fields and PlanOdpisyUcetni instead of PlanOdpisyDanove. UcetKod
                // is an empty string when no account is set.
                case "Účetní odpisy":
                    result = DejQuery().ToList()
                   .Where(z => z.JeDlouhodoby && z.DatumZarazeni?.Date <= datum.Date)
                   .Select(z => new { z.Cislo, z.Nazev, UcetKod = (z.Ucet != null) ? z.Ucet.Kod : "", z.DatumZarazeni, z.OdpisovaSkupina, z.ZpusobUcetnichOdpisu, z.OpravkyMesicneProcent, z.OpravkyRocneProcent, z.OpravkyRocneProcent1rok, z.OpravkyPocetMesicu, z.PlanOdpisyUcetni }).ToList();
                    break;
            }
            // Remains null for any variant other than the two listed.
            return result;
        }        

        public override object DejObjektPopisu()
        {
            return new { popis = DejPopisCriteria() };
        }    

        #endregion
    }
}
