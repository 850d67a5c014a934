/*
 * Builds a report over UcetniZapis records for a chosen UcetniRok and month range, with extra
 * filter conditions and three output variants. Init registers the conditions and creates the year,
 * month and checkbox controls. Changing the year runs UpdateMesice, which resets both month
 * lookups to that year, and the lookup criteria handlers keep the pickers within the chosen year.
 * DejData reads the lookups and ZvolenaVarianta to build and run the query. NastavFilter lets a
 * caller preselect one Ucet and one month.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Data.Filtering;
using Alvilia.Aplikace.Forms;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Alvilia.Aplikace.Katalog.Ulohy
{
    public class FormSestavaObratyUctu : FormSestavaTyp2<UcetniZapis>
    {
        /// <summary>
        /// When checked, the "Součty za účet, protiúčet" variant keeps only groups whose summed
        /// castkaDAL exceeds 150000.
        /// </summary>
        AXCheckBoxControl checkbox;
        AXLookUpControl hledacekRok;
        /// <summary>
        /// Both month lookups share their handlers: any change sets VynutitVyber, and their lists
        /// are limited to the year in hledacekRok.
        /// </summary>
        AXLookUpControl hledacekMesicOd, hledacekMesicDo;
        PodminkaSestavy<Ucet> podminkaNaUcet;
        /// <summary>
        /// Disabled while the "Detailní účetní zápisy" variant is chosen, because that variant's
        /// projection has no protiucet.
        /// </summary>
        PodminkaSestavy<Ucet> podminkaNaProtiUcet;
        public FormSestavaObratyUctu(AXFormTask task = null) : base(task)
        {
        }
        /// <summary>
        /// Order matters here: the conditions exist before any handler reads them, and UpdateMesice
        /// runs only after both month lookups exist.
        /// </summary>
        protected override void Init()
        {
            base.Init();
            podminkaNaUcet = Podminky.PridejPodminku<Ucet>("ucet", "ucet", "Účet");
            podminkaNaProtiUcet = Podminky.PridejPodminku<Ucet>("protiucet", "protiucet", "Protiúčet");
            Podminky.PridejPodminku<DataInfo>("datainfo", "Doklad.Datainfo", "Typ dokladu").CustomLookupCriteria += typ_CustomLookupCriteria;
            Podminky.PridejPodminku<RadaDokladu>("rada", "Doklad.Rada", "Řada").CustomLookupCriteria += rada_CustomLookupCriteria;
            Podminky.PridejPodminku<int>("cislo", "Doklad.Cislo", "Číslo");
            Podminky.PridejPodminku<DateTime>("datum", "Datum", "Datum");
            Podminky.PridejPodminku<Stredisko>("stredisko", "Stredisko", "Středisko");
            Podminky.PridejPodminku<Cinnost>("Cinnost", "Cinnost", "Činnost");
            Podminky.PridejPodminku<Zakazka>("Zakazka", "Zakazka", "Zakázka");
            Podminky.PridejPodminku<Stroj>("Stroj", "Stroj", "Stroj");
            Podminky.PridejPodminku<Subjekt>("Subjekt", "Subjekt", "Subjekt");

            checkbox = new AXCheckBoxControl(this, "pokus");
            checkbox.Caption = "pokus";
            checkbox.Enabled = true;

            hledacekRok = new AXLookUpControl(this, "hledacekRok");
            hledacekRok.LookupClassinfo = DataSpace.Session.GetClassInfo(typeof(UcetniRok));
            hledacekRok.Caption = "Rok";
            hledacekRok.Data = UcetniRok.DejAktualniRok(DataSpace);
            hledacekRok.DataChanged += HledacekRok_DataChanged;
            hledacekRok.Enabled = true;
            Add(hledacekRok);

            hledacekMesicOd = new AXLookUpControl(this, "hledacekMesicOd");
            hledacekMesicOd.LookupClassinfo = DataSpace.Session.GetClassInfo(typeof(UcetniMesic));
            hledacekMesicOd.Caption = "Měsíc od";
            // This takes month 1 from whichever year comes first; the UpdateMesice call at the end
            // of Init replaces it with month 1 of the selected year.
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
            Add(checkbox);
            // The year was set before its DataChanged handler was attached and before the month
            // lookups existed, so the months are aligned here explicitly.
            UpdateMesice();
            PriZmeneVarianty();
        }

        private void HledacekMesicDo_DataChanged(object sender, EventArgs e)
        {
            VynutitVyber = true;
        }

        /// <summary>
        /// Limits the Rada lookup to the "ucetnirok" condition's year, then ANDs a filter on the
        /// selected document type onto the criteria.
        /// </summary>
        private void rada_CustomLookupCriteria(object sender, CustomCriteriaEventArgs e)
        {
            var rok = Podminky.DejHotnotuPodminy<UcetniRok>("ucetnirok");
            if (rok != null)
                e.Criteria = new BinaryOperator("UcetniRok.Oid", rok.Oid);
            var typ = Podminky.DejHotnotuPodminy<DataInfo>("datainfo");
            if (typ != null)
                e.Criteria &= new BinaryOperator("TypDokladu.Oid", typ.Oid);
        }

        /// <summary>
        /// With a year set, the allowed DataInfo Oids are those of entries whose Doklad.Rada
        /// belongs to that year; GroupBy on the Oid acts as a distinct. Without a year, every
        /// DataInfo whose ObjectDataType derives from Doklad is allowed.
        /// </summary>
        private void typ_CustomLookupCriteria(object sender, CustomCriteriaEventArgs e)
        {
            var rok = Podminky.DejHotnotuPodminy<UcetniRok>("ucetnirok");
            IEnumerable typ;
            if (rok != null)
                typ = DataSpace.Query<UcetniZapis>().Where(x => x.Doklad.Rada.UcetniRok.Oid == rok.Oid).GroupBy(x => x.Doklad.DataInfo.Oid).Select(x => x.Key);
            else
                typ = SupervisorKlasikCore.DejDataInfos().Where(x => typeof(Doklad).IsAssignableFrom(x.ObjectDataType)).Select(x => (int)x.Oid).ToList();
            e.Criteria &= new InOperator("Oid", typ);
        }

        private void HledacekRok_DataChanged(object sender, EventArgs e)
        {
            UpdateMesice();
        }

        /// <summary>
        /// Sets "od" to month Cislo 1 and "do" to the month whose Cislo equals today's calendar
        /// month, both within the selected year. In March, for example, the range is 1..3. A month
        /// that does not exist becomes null, and nothing changes if no UcetniRok is selected.
        /// </summary>
        private void UpdateMesice()
        {
            if (hledacekRok?.Data is UcetniRok rok)
            {
                var rokOid = rok.Oid;
                hledacekMesicOd.Data = DataSpace.Query<UcetniMesic>().FirstOrDefault(x => x.Cislo == 1 && x.UcetniRok.Oid == rokOid);
                hledacekMesicDo.Data = DataSpace.Query<UcetniMesic>().FirstOrDefault(x => x.Cislo == DateTime.Now.Month && x.UcetniRok.Oid == rokOid);
            }
        }

        /// <summary>
        /// With no year selected, the lookup's criteria are left unchanged.
        /// </summary>
        private void HledacekMesicOd_CustomCriteria(object sender, CustomCriteriaEventArgs e)
        {
            if (hledacekRok?.Data is UcetniRok rok)
            {
                e.Criteria = new BinaryOperator("UcetniRok.Oid", rok.Oid);
            }
        }

        /// <summary>
        /// These strings must match exactly the ones compared in PriZmeneVarianty and in the
        /// DejData switch; any other value leaves DejData returning null.
        /// </summary>
        public override List<string> DejVarianty()
        {
            return new List<string>()
            {
                "Detailní účetní zápisy",
                "Detailní obraty dle protiúčtů",
                "Součty za účet, protiúčet"
            };
        }

        protected override void PriZmeneVarianty()
        {
            base.PriZmeneVarianty();
            // The null check covers calls made before Init has assigned podminkaNaProtiUcet.
            if(podminkaNaProtiUcet != null)
                if (ZvolenaVarianta == "Detailní účetní zápisy")
                    podminkaNaProtiUcet.Enabled = false;
                else
                    podminkaNaProtiUcet.Enabled = true;
        }

        public override IList DejData()
        {
            IList data = null;
            // Fallbacks: the year comes from UcetniRok.AktualniRok, or Oid 0 if that is also null;
            // the months default to 1 and the current month. With empty lookups in May, entries
            // from months 1..5 are read.
            var rokOid = (hledacekRok.Data as UcetniRok ?? UcetniRok.AktualniRok)?.Oid ?? 0;
            var mesicOd = (hledacekMesicOd.Data as UcetniMesic)?.Cislo ?? 1;
            var mesicDo = (hledacekMesicDo.Data as UcetniMesic)?.Cislo ?? DateTime.Now.Month;
            switch (ZvolenaVarianta)
            {
                case "Detailní účetní zápisy":
                    // Only this variant starts from DejQuery(); the other two query DataSpace
                    // directly and apply DejCriteria() after projection.
                    data = DejQuery().Where(x => x.UcetniMesic.UcetniRok.Oid == rokOid && x.UcetniMesic.Cislo >= mesicOd && x.UcetniMesic.Cislo <= mesicDo).Select(zapis => new { ucet = zapis.Ucet, doklad = zapis.Doklad.ThisString, ucetnimesic = zapis.UcetniMesic, datum = zapis.Datum, polozkasalda = zapis.PolozkaSalda.Polozka, poznamka = zapis.Poznamka, zakazka = zapis.Zakazka, stredisko = zapis.Stredisko, cinnost = zapis.Cinnost, stroj = zapis.Stroj, castkaMD = zapis.CastkaMD, castkaDal = zapis.CastkaDAL, castka = zapis.Castka, mena = zapis.Mena, kurz = zapis.KurzMeny, subjektNazev = zapis.Subjekt.ThisString }).ToList();
                    break;
                case "Detailní obraty dle protiúčtů":
                    // Self-join on the same Doklad and Zapis: the key's strana is "a" for a row
                    // with Radek 0 and "b" otherwise on the left side, and reversed on the right.
                    // This pairs the Radek 0 row with every other row of that Zapis, in both
                    // directions. For a Radek 0 row the amounts come from its partner, swapped; if
                    // the partner has CastkaMD 100, the row shows castkaDAL 100 with protiucet set
                    // to the partner's Ucet.
                    data = DataSpace.Query<UcetniZapis>().Where(x => x.UcetniMesic.UcetniRok.Oid == rokOid && x.UcetniMesic.Cislo >= mesicOd && x.UcetniMesic.Cislo <= mesicDo).Join(DataSpace.Query<UcetniZapis>().Where(x => x.UcetniMesic.UcetniRok.Oid == rokOid && x.UcetniMesic.Cislo >= mesicOd && x.UcetniMesic.Cislo <= mesicDo), a => new { doklad = a.Doklad, zapis = a.Zapis, strana = a.Radek == 0 ? "a" : "b" }, b => new { doklad = b.Doklad, zapis = b.Zapis, strana = b.Radek == 0 ? "b" : "a" }, (a, b) => new { ucet = a.Ucet, protiucet = b.Ucet, doklad = a.Doklad, ucetnimesic = a.UcetniMesic, datum = a.Datum, polozkasalda = a.PolozkaSalda, stredisko = a.Stredisko, cinnost = a.Cinnost, zakazka = a.Zakazka, stroj = a.Stroj, menaKod = a.Mena.Kod, kurz = a.KurzMeny, subjektNazev = a.Subjekt.ThisString, castkaMD = a.Radek == 0 ? b.CastkaDAL : a.CastkaMD, castkaDAL = a.Radek == 0 ? b.CastkaMD : a.CastkaDAL }).AddWherePart(DejCriteria()).ToList();
                    break;
                case "Součty za účet, protiúčet":
                    // Same pairing as the variant above, but the projection is kept as an
                    // unexecuted query so it can be grouped.
                    var detail = DataSpace.Query<UcetniZapis>().Where(x => x.UcetniMesic.UcetniRok.Oid == rokOid && x.UcetniMesic.Cislo >= mesicOd && x.UcetniMesic.Cislo <= mesicDo).Join(DataSpace.Query<UcetniZapis>().Where(x => x.UcetniMesic.UcetniRok.Oid == rokOid && x.UcetniMesic.Cislo >= mesicOd && x.UcetniMesic.Cislo <= mesicDo), a => new { doklad = a.Doklad, zapis = a.Zapis, strana = a.Radek == 0 ? "a" : "b" }, b => new { doklad = b.Doklad, zapis = b.Zapis, strana = b.Radek == 0 ? "b" : "a" }, (a, b) => new { ucet = a.Ucet, protiucet = b.Ucet, doklad = a.Doklad, datum = a.Datum, stredisko = a.Stredisko, cinnost = a.Cinnost, zakazka = a.Zakazka, stroj = a.Stroj, castkaMD = a.Radek == 0 ? b.CastkaDAL : a.CastkaMD, castkaDAL = a.Radek == 0 ? b.CastkaMD : a.CastkaDAL }).AddWherePart(DejCriteria());
                    // CriteriaHaving is applied to the grouped pairs, after the per-row
                    // DejCriteria filter.
                    var group = detail.GroupBy(x => new { x.ucet, x.protiucet }).AddWherePart(Podminky.CriteriaHaving);
                    if (checkbox.Checked)
                    {
                        group = group.Where(x => x.Sum(x => x.castkaDAL) > 150000);
                    }
                    // Outputs Kod and Nazev for both accounts of each pair, with the summed MD and
                    // DAL amounts.
                    data = group.Select(x => new { ucet = x.Key.ucet.Kod, protiucet = x.Key.protiucet.Kod, ucetNazev = x.Key.ucet.Nazev, protiucetNazev = x.Key.protiucet.Nazev, md = x.Sum(x => x.castkaMD), dal = x.Sum(x => x.castkaDAL) }).ToList();
                    break;
            }
            return data;
        }

        public override object DejObjektPopisu()
        {
            // Produced only when both months are set; the year comes from the "od" month. For
            // example, months 1 and 3 of year R give "Za období R/1-3".
            string mesic = hledacekMesicOd.Data is UcetniMesic && hledacekMesicDo.Data is UcetniMesic ? $"Za období {(hledacekMesicOd.Data as UcetniMesic).UcetniRok?.Rok}/{(hledacekMesicOd.Data as UcetniMesic).Cislo}-{(hledacekMesicDo.Data as UcetniMesic).Cislo}" : null;
            var sablona = new { kriteria = DejPopisCriteria(), datum = DateTime.Today, podpodnik_sz = mesic };
            return sablona;
        }

        /// <summary>
        /// Does nothing unless both Oids are positive. The months are assigned after the year, so
        /// if the year's DataChanged runs UpdateMesice, its defaults are overwritten and the range
        /// becomes that single month.
        /// </summary>
        public void NastavFilter(int ucetOid, int mesicOid)
        {
            if (ucetOid > 0 && mesicOid > 0)
            {
                podminkaNaUcet.Vybrana = true;
                podminkaNaUcet[0] = DataSpace.Session.GetObjectByKey<Ucet>(ucetOid);
                UcetniMesic mesic = DataSpace.Query<UcetniMesic>().FirstOrDefault(x => x.Oid == mesicOid);
                hledacekRok.Data = mesic?.UcetniRok;
                hledacekMesicOd.Data = mesic;
                hledacekMesicDo.Data = mesic;
            }
        }
    }
}
