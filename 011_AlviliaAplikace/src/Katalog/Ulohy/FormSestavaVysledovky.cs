/*
 * Builds a report form over accounting entries (UcetniZapis). Init registers filter conditions for
 * account, tax flag, centre, activity, order and machine, then adds lookups for the accounting
 * year and a month range, plus a combo that selects accounts by tax status. Picking a year resets
 * the month range to that year's months 1 and 12, and it also restricts both month lookups to that
 * year. Changing either month sets VynutitVyber. When the report criteria are built, OnDejCriteria
 * narrows them by the tax combo, and DejVarianty supplies the variant names.
 */
using System;
using System.Collections;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using Torravio.Framework;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;
using Torravio.Framework.Application;

namespace Alvilia.Aplikace.Katalog.Ulohy
{
    public partial class FormSestavaVysledovky : FormSestavaTyp2<UcetniZapis>
    {
        /// <summary>
        /// The selected year sets the default month range and filters both month lookups.
        /// </summary>
        AXLookUpControl hledacekRok;
        AXLookUpControl hledacekMesicOd;
        AXLookUpControl hledacekMesicDo;
        AXComboEdit comboVariantaDanove;

        public FormSestavaVysledovky(AXFormTask task = null) : base(task)
        {
        }

        protected override void Init()
        {
            base.Init();

            // Each condition pairs a key, a property path on the entry and a caption. The "danovy"
            // condition works separately from the tax combo applied in OnDejCriteria.
            Podminky.PridejPodminku<Ucet>("ucet", "ucet", "Účet");
            Podminky.PridejPodminku<bool>("danovy", "ucet.JeVysledkovyDanovy", "Jen daňový");
            Podminky.PridejPodminku<Stredisko>("Stredisko", "Stredisko", "Středisko");
            Podminky.PridejPodminku<Cinnost>("Cinnost", "Cinnost", "Činnost");
            Podminky.PridejPodminku<Zakazka>("Zakazka", "Zakazka", "Zakázka");
            Podminky.PridejPodminku<Stroj>("Stroj", "Stroj", "Stroj");

            hledacekRok = new AXLookUpControl(this, "hledacekRok");
            hledacekRok.LookupClassinfo = DataSpace.Session.GetClassInfo(typeof(UcetniRok));
            hledacekRok.Caption = "Rok";
            // Starts on the year returned by UcetniRok.DejAktualniRok, so the month defaults can
            // be derived from it.
            hledacekRok.Data = UcetniRok.DejAktualniRok(DataSpace);
            hledacekRok.DataChanged += HledacekRok_DataChanged;
            hledacekRok.Enabled = true;
            Add(hledacekRok);

            hledacekMesicOd = new AXLookUpControl(this, "hledacekMesicOd");
            hledacekMesicOd.LookupClassinfo = DataSpace.Session.GetClassInfo(typeof(UcetniMesic));
            hledacekMesicOd.Caption = "Měsíc od";
            // Takes month 1 of whichever year the query yields first. UpdateMesice replaces it
            // once a year is selected.
            hledacekMesicOd.Data = DataSpace.Query<UcetniMesic>().FirstOrDefault(x => x.Cislo == 1);
            hledacekMesicOd.Enabled = true;
            hledacekMesicOd.DataChanged += HledacekMesicDo_DataChanged;
            hledacekMesicOd.CustomCriteria += HledacekMesicOd_CustomCriteria;
            Add(hledacekMesicOd);

            hledacekMesicDo = new AXLookUpControl(this, "hledacekMesicDo");
            hledacekMesicDo.LookupClassinfo = DataSpace.Session.GetClassInfo(typeof(UcetniMesic));
            hledacekMesicDo.Caption = "Měsíc do";
            hledacekMesicDo.DataChanged += HledacekMesicDo_DataChanged;
            hledacekMesicDo.Enabled = true;
            hledacekMesicDo.CustomCriteria += HledacekMesicOd_CustomCriteria;
            Add(hledacekMesicDo);

            // Must run after both month lookups exist, because it writes to both.
            UpdateMesice();

            comboVariantaDanove = new AXComboEdit(this, "comboVariantaDanove");
            comboVariantaDanove.Caption = "Daňový typ účtu";
            comboVariantaDanove.Enabled = true;
            comboVariantaDanove.Items.Add("Daňově uznané i neuznané účty");
            comboVariantaDanove.Items.Add("Daňově uznané účty");
            comboVariantaDanove.Items.Add("Daňově neuznané účty");
            Add(comboVariantaDanove);
            // Set after the items are added. This first item matches no case in OnDejCriteria, so
            // by default no tax filter is applied.
            comboVariantaDanove.Data = "Daňově uznané i neuznané účty";
        }

        void HledacekMesicDo_DataChanged(object sender, EventArgs e)
        {
            // Marks that the selection must be redone. Both month lookups use this same handler.
            VynutitVyber = true;
        }

        void rada_CustomLookupCriteria(object sender, CustomCriteriaEventArgs e)
        {
            // Restricts the lookup to the chosen year when the "ucetnirok" condition has a value.
            // It then ANDs a document-type filter when "datainfo" has a value.
            var rok = Podminky.DejHotnotuPodminy<UcetniRok>("ucetnirok");
            var filtrovaneDatainfo = SupervisorKlasikCore.DejDataInfos().Where(x =>
                    typeof(Doklad).IsAssignableFrom(x.ObjectDataType))
                .Select(x => x.Oid).ToList();

            if (rok != null)
            {
                e.Criteria = new BinaryOperator("UcetniRok.Oid", rok.Oid);

            }

            var datainfo = Podminky.DejHotnotuPodminy<DataInfo>("datainfo");
            if (datainfo != null)
            {

                e.Criteria = e.Criteria & new BinaryOperator("TypDokladu.Oid", datainfo.Oid);

            }
            
        }

        void typ_CustomLookupCriteria(object sender, CustomCriteriaEventArgs e)
        {
            var rok = Podminky.DejHotnotuPodminy<UcetniRok>("ucetnirok");
            // With a year, offers only the data infos of documents that have entries in series of
            // that year. Otherwise it offers every data info whose object type derives from
            // Doklad.
            IEnumerable filtrovaneDatainfo = SupervisorKlasikCore.DejDataInfos().Where(x => typeof(Doklad).IsAssignableFrom(x.ObjectDataType)).Select(x => x.Oid).ToList();

            if (rok != null)
            {
                filtrovaneDatainfo = DataSpace.Query<UcetniZapis>().Where(x => x.Doklad.Rada.UcetniRok.Oid == rok.Oid).GroupBy(x => x.Doklad.DataInfo.Oid).Select(x => x.Key);
            }
            else
            {
                filtrovaneDatainfo = SupervisorKlasikCore.DejDataInfos().Where(x => typeof(Doklad).IsAssignableFrom(x.ObjectDataType)).Select(x => x.Oid).ToList();
            }

           
            e.Criteria = e.Criteria & new DevExpress.Data.Filtering.InOperator("Oid", filtrovaneDatainfo);
        }

        void HledacekRok_DataChanged(object sender, EventArgs e)
        {

            UpdateMesice();
        }

        private void UpdateMesice()
        {
            // Does nothing when no year is selected. FirstOrDefault yields null if the year lacks
            // month 1 or 12.
            if (hledacekRok?.Data is UcetniRok ucetniRok)
            {
                var oid = ucetniRok.Oid;
                hledacekMesicOd.Data = DataSpace.Query<UcetniMesic>().FirstOrDefault(x => x.Cislo == 1 && x.UcetniRok.Oid == oid);
                hledacekMesicDo.Data = DataSpace.Query<UcetniMesic>().FirstOrDefault(x => x.Cislo == 12 && x.UcetniRok.Oid == oid);
            }
        }
        private void HledacekMesicOd_CustomCriteria(object sender, CustomCriteriaEventArgs e)
        {
            if (hledacekRok?.Data is UcetniRok ucetniRok)
            {
                // Without a year, the criteria are left as given, so months of all years are
                // offered.
                e.Criteria = new BinaryOperator("UcetniRok.Oid", ucetniRok.Oid);
            }
        }
        public override List<string> DejVarianty()
        {
            // Returns nine variant names as a new list on each call.
            return new List<string>() { "Firma", "Střediska", "Činnosti", "Střediska, činnosti", "Střediska, činnosti, doklad", "Zakázky", "Zakázky, doklad", "Střediska, zakázky", "Stroje" };
        }

        public override CriteriaOperator OnDejCriteria(CriteriaOperator criteria)
        {
            // Leaves the criteria unchanged when the combo holds no string. For example, choosing
            // "Daňově uznané účty" turns criteria C into C AND Ucet.JeVysledkovyDanovy = true.
            if (comboVariantaDanove.Data is string stringVariantaDanove)
            {

                switch (comboVariantaDanove.Data.ToString())
                {
                    case "Daňově uznané účty":
                        criteria = criteria & new BinaryOperator("Ucet.JeVysledkovyDanovy", true);
                        break;
                    case "Daňově neuznané účty":
                        criteria = criteria & new BinaryOperator("Ucet.JeVysledkovyDanovy", false);
                        break;
                }
            }


            return criteria;
        }
    }
}
