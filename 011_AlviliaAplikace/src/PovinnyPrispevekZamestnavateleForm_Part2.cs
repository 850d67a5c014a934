/*
 * Supplies the report's variant names, its rows and the header data. All four variants take the
 * same branch in DejData. That branch reads the ZamestnanecMesic rows in the chosen year and month
 * range that have PraceVRizikovychProfesich set, and finds the earliest claim date per employee.
 * It also totals the MzdovaSlozka hours and amounts per employee and month, then joins the two
 * sets into sorted MujZamestnanec rows. The result is stored as the return value, in DataDoReportu
 * and in the viewer, and DejObjektPopisu exposes the company and period values for the header.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using static Torravio.Framework.SupervisorCore;
using Alvilia.Aplikace.Forms;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Data.Common;
using System.Linq;
using System.Linq.Expressions;

namespace Alvilia.Aplikace
{
    public partial class PovinnyPrispevekZamestnavateleForm
    {
        // Parametry sestavy podle varianty
        public override List<string> DejVarianty()
        {
            // These strings must match the case labels in DejData; any other variant makes DejData
            // return null.
            return new List<string>() { "Seznam zaměstnanců", "Údaje o datu uplatnění práva na PPZ", "Údaje o počtu směn", "Údaje o výši zaplacených příspěvků" };
        }

        /// <summary>
        /// Copied from Company_ID on every DejData call.
        /// </summary>
        public string Company_ICO { get; set; }
        public override System.Collections.IList DejData()
        {
            // Stays null when the chosen variant matches no case.
            IList list = null;
            DataDoReportu = null;
            // A failed parse leaves 0 in the field, which then filters the queries below.
            int.TryParse(MesicOd.Data.ToString(),out mesicOd);
            int.TryParse(MesicDo.Data.ToString(),out mesicDo);
            int.TryParse(Rok.Data.ToString(),out rok);
            // The viewer is emptied and refreshed before the queries, so it shows no rows until
            // the new list is assigned.
            TabulkaPrehledZamestnancu.Data = null;
            TabulkaPrehledZamestnancu.Update();
            Company_ICO= Company_ID;

            // All four variants share one branch and so produce the same rows.
            switch (ZvolenaVarianta)
            {

                case "Seznam zaměstnanců":
                case "Údaje o datu uplatnění práva na PPZ":
                case "Údaje o počtu směn":
                case "Údaje o výši zaplacených příspěvků":
                    {
                        // ZamestnanecMesic přes Zamestnanec → Osoba → SoukromaVazba.Email
                        var zamMesicne = DejQuery()
                            .Where(zm => zm.Rok == rok && zm.Mesic >= mesicOd && zm.Mesic <= mesicDo && zm.PraceVRizikovychProfesich == true)
                            .Select(zm => new
                            {
                                zm.Zamestnanec.OsobniCislo,
                                zm.Mesic,
                                zm.Zamestnanec.Osoba.Jmeno,
                                zm.Zamestnanec.Osoba.Prijmeni,
                                zm.Zamestnanec.Osoba.RodneCislo,
                                DatumUplatneniNaroku = zm.DatumUplatneniPravaNaPovinnyPrispevek,
                                Email = zm.Zamestnanec.Osoba.SoukromaVazba.Email
                            })
                            .ToList();

                        // The employee numbers found in the period, used to restrict the
                        // MzdovaSlozka query. The dictionary built next holds each employee's
                        // earliest non-null claim date, or null when there is none.
                        var cisla = zamMesicne.Select(x => x.OsobniCislo).Distinct().ToList();


                        // První neprázdné datum per zaměstnanec (sdíleno všemi záznamy)
                        var datumByCislo = zamMesicne
                            .GroupBy(x => x.OsobniCislo)
                            .ToDictionary(
                                g => g.Key,
                                g => g.Select(x => x.DatumUplatneniNaroku)
                                      .Where(d => d.HasValue)
                                      .OrderBy(d => d)
                                      .FirstOrDefault());

                        // Totals per employee and month. Hours count only where the component has
                        // PraceVRizikovychProfesich set, and amounts only where its Srazka has
                        // PouzitNaPovinnyPrispevekNaStari set. E.g. components of 8 h at 500 (both
                        // flagged) and 4 h at 200 (neither flagged) give 8 hours and 500.
                        // Components without an employee are excluded.
                        var p = ((AXSpace)DatovyProstor).Query<MzdovaSlozka>().Where(ms => ms.SkupinaDokladu.Doklad.Rok == rok
                        && ms.SkupinaDokladu.Doklad.Mesic >= mesicOd && ms.SkupinaDokladu.Doklad.Mesic <= mesicDo
                        && ms.SkupinaDokladu.Zamestnanec != null && cisla.Contains(ms.SkupinaDokladu.Zamestnanec.OsobniCislo)).
                        GroupBy(ms => new { ms.SkupinaDokladu.Zamestnanec.OsobniCislo, ms.SkupinaDokladu.Doklad.Mesic }).
                        Select(g => new { g.Key.OsobniCislo, g.Key.Mesic, HodinyVRiziku = g.Sum(x => x.PraceVRizikovychProfesich == true ? x.Hodiny : 0), PovinnyPrispevek = g.Sum(x => x.Srazka.PouzitNaPovinnyPrispevekNaStari == true ? x.Castka : 0) }).
                        ToList();





                        // Grouping by (OsobniCislo, Mesic) makes each key unique, so ToDictionary
                        // cannot hit a duplicate key here.
                        var lookup = p.ToDictionary(r => (r.OsobniCislo, r.Mesic), r => new { r.HodinyVRiziku, r.PovinnyPrispevek });

                        var joined = zamMesicne
                         .Select(rm =>
                         {
                             // A month with no matching components gets 0 hours and 0
                             // contribution. Every row of an employee carries the same earliest
                             // claim date, and the email is null when there is no SoukromaVazba
                             // email record.
                             var found = lookup.TryGetValue((rm.OsobniCislo, rm.Mesic), out var calc);
                             return new MujZamestnanec
                             {
                                 CisloZamestnance = rm.OsobniCislo,
                                 Jmeno = rm.Jmeno,
                                 Prijmeni = rm.Prijmeni,
                                 RodneCislo = rm.RodneCislo,
                                 Mesic = rm.Mesic,
                                 Rok = rok,
                                 HodinyVRiziku = found ? calc.HodinyVRiziku : 0m,
                                 Prispevek = found ? calc.PovinnyPrispevek : 0m,
                                 DatumUplatneniNaroku = datumByCislo.TryGetValue(rm.OsobniCislo, out var d) ? d : null,
                                 Email = rm.Email?.Email
                             };
                         })
                         .OrderBy(x => x.CisloZamestnance)
                         .ThenBy(x => x.Mesic)
                         .ToList();

                        // The same list becomes the return value, the click handler's data and the
                        // viewer's content.
                        list = joined;
                        DataDoReportu = joined;
                        TabulkaPrehledZamestnancu.Data = joined;
                        TabulkaPrehledZamestnancu.Update();
                    }


                    break;
            }
            // Returns the joined rows, or null when the variant matched no case.
            return list;


        }
        public override object DejObjektPopisu()
        {
            // The property names are the keys the report template uses. The months and year are
            // the values from the last DejData call, and 0 before any call.
            return new
            {
                // Form polozky v takovem poradi, jak jsou v Rich text editoru
                PovinnePrispevky = DejPopisCriteria(),
                Company_Name,
                Company_ID,
                Company_Street,
                Company_Street_Number,
                Company_City,
                Company_Postal_Code,
                Company_Phone,
                MesicOd = mesicOd.ToString(),
                MesicDo = mesicDo.ToString(),
                rok = rok.ToString()
            };
        }
    }
}
