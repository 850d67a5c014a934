/*
 * Builds a report form over UcetniZapis records that filters by account, Stredisko, Cinnost,
 * Zakazka and Stroj, plus a pair of linked year and month pickers. Init registers the filter
 * conditions and creates both pickers, preselecting the latest closed month of type MěsíčníObrat
 * and that month's year. Changing the year picker re-scopes the month picker and picks a month in
 * the new year. The two CustomLookupCriteria handlers narrow lookup lists by the year and
 * document-type condition values.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Data.Filtering;
using DevExpress.Spreadsheet;

using Alvilia;
using Alvilia.Aplikace;
using Alvilia.Aplikace.Forms;
using Alvilia.Komunikace;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Alvilia.Aplikace.Zakazky.Ulohy
{
    public partial class FormSestavaVysledovkaZakazek : FormSestavaTyp2<UcetniZapis>
    {
        private AXLookUpControl lookUpUcetniMesic;
        private AXLookUpControl lookUpUcetniRok;
        /// <summary>
        /// Holds the Zakazka condition returned by PridejPodminku in Init, so it is only set once
        /// Init has run.
        /// </summary>
        private PodminkaSestavy<Zakazka> podminkaNaZakazku;

        public FormSestavaVysledovkaZakazek(AXFormTask task = null)
          : base(task)
        {
        }

        protected override void Init()
        {
            base.Init();
            Podminky.PridejPodminku<Ucet>("ucet", "ucet", "Účet");
            Podminky.PridejPodminku<Stredisko>("Stredisko", "Stredisko", "Středisko");
            Podminky.PridejPodminku<Cinnost>("Cinnost", "Cinnost", "Činnost");
            podminkaNaZakazku = Podminky.PridejPodminku<Zakazka>("Zakazka", "Zakazka", "Zakázka");
            Podminky.PridejPodminku<Stroj>("Stroj", "Stroj", "Stroj");

            lookUpUcetniMesic = new AXLookUpControl(this, "lookUpUcetniMesic")
            {
                Caption = "měsící",
                Enabled = true,
            };
            lookUpUcetniMesic.LookupClassinfo = DatovyProstor.Session.GetClassInfo(typeof(UcetniMesic));

            // Takes the month with the latest DatumDo that already ended before now, so a month
            // still in progress is skipped; the result is null when no such month exists.
            var mesic = DatovyProstor.Query<UcetniMesic>()
                .Where(x => x.DatumDo < DateTime.Now && x.Typ == TypUcetnihoMesiceEnum.MěsíčníObrat)
                .OrderByDescending(x => x.DatumDo)
                .FirstOrDefault();
            
            // Limits the month list to the preselected month's year; with no month found, the
            // compared Oid is null.
            lookUpUcetniMesic.Criteria = new BinaryOperator("UcetniRok.Oid", mesic?.UcetniRok?.Oid);
            lookUpUcetniMesic.Data = mesic;
            Add(lookUpUcetniMesic);

            lookUpUcetniRok = new AXLookUpControl(this, "lookUpUcetniRok")
            {
                Caption = "Stav k účetnímu roku",
                Enabled = true,
            };
            lookUpUcetniRok.LookupClassinfo = DatovyProstor.Session.GetClassInfo(typeof(UcetniRok));
            lookUpUcetniRok.Data = mesic?.UcetniRok;
            // Subscribed only after Data is set above, so the initial assignment cannot run the
            // handler.
            lookUpUcetniRok.DataChanged += LookUpUcetniRok_DataChanged;
            Add(lookUpUcetniRok);
        }

        private void rada_CustomLookupCriteria(object sender, CustomCriteriaEventArgs e)
        {
            var rok = Podminky.DejHotnotuPodminy<UcetniRok>("ucetnirok");
            var oidDokladu = SupervisorKlasikCore.DejDataInfos()
                .Where(x => typeof(Doklad).IsAssignableFrom(x.ObjectDataType))
                .Select(x => x.Oid)
                .ToList();

            // Without a year value the criteria are left untouched, and the DataInfo filter below
            // is combined with whatever criteria the event already carried.
            if (rok != null)
            {
                e.Criteria = new BinaryOperator("UcetniRok.Oid", rok.Oid);
            }

            var datain = Podminky.DejHotnotuPodminy<DataInfo>("datainfo");
            if (datain != null)
            {
                e.Criteria &= new BinaryOperator("TypDokladu.Oid", datain.Oid);
            }
        }

        private void typ_CustomLookupCriteria(object sender, CustomCriteriaEventArgs e)
        {
            var rok = Podminky.DejHotnotuPodminy<UcetniRok>("ucetnirok");

            IEnumerable<int> ii = SupervisorKlasikCore.DejDataInfos()
                            .Where(x => typeof(Doklad).IsAssignableFrom(x.ObjectDataType))
                            .Select(x => x.Oid)
                            .ToList();

            // With a year chosen, only document types that have UcetniZapis records whose document
            // series belongs to that year are offered. Otherwise all DataInfos whose object type
            // derives from Doklad are offered.
            if (rok != null)
            {
                ii =
                    DataSpace.Query<UcetniZapis>()
                        .Where(x=> x.Doklad.Rada.UcetniRok.Oid == rok.Oid)
                        .GroupBy(x=> x.Doklad.DataInfo.Oid)
                        .Select(x=> x.Key);

            }
            else {
                ii = SupervisorKlasikCore.DejDataInfos()
                           .Where(x => typeof(Doklad).IsAssignableFrom(x.ObjectDataType))
                           .Select(x => x.Oid)
                           .ToList();
            }

            // ANDs the Oid list onto any criteria already present in the event.
            e.Criteria &= new InOperator("Oid", ii);
        }

        private void LookUpUcetniRok_DataChanged(object sender, EventArgs e)
        {
            if (lookUpUcetniRok.Data is UcetniRok rok)
            {
                lookUpUcetniMesic.Criteria = new BinaryOperator("UcetniRok.Oid", rok.Oid);

                // Chooses by highest Cislo within the year rather than by date. For example, if
                // months numbered 1 to 12 exist, month 12 is selected even if it has not ended
                // yet.
                var mesic = DatovyProstor.Query<UcetniMesic>()
                    .Where(x => x.UcetniRok == rok && x.Typ == TypUcetnihoMesiceEnum.MěsíčníObrat)
                    .OrderByDescending(x => x.Cislo)
                    .FirstOrDefault();
                    
                lookUpUcetniMesic.Data = mesic;
                lookUpUcetniMesic.Update();
            }
            else
            {
                // Clearing the year drops the month filter but keeps the currently selected month.
                lookUpUcetniMesic.Criteria = null;
            }
        }

        public override List<string> DejVarianty()
        {
            // Returns the two variant names in this order.
            return new List<string>
            {
                "Zakázky letos",
                "Zakázky celkem",
            };
        }
    }
}
