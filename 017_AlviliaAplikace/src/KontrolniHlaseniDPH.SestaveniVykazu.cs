/*
 * Builds the VAT control statement sections A1, A2, A4 (including its A5 flag), B1 and B2
 * (including its B3 flag) from approved VAT lines whose VAT month lies between MesicOd and MesicDo
 * of Rok. Each section runs the same steps: filter RadekDPH, group per document and evidence
 * number, sum the amounts by rate kind, delete the old rows of the section's collection, then add
 * new numbered rows. Two helpers total whole documents, or DIC and evidence-number pairs, and the
 * caller compares those totals with a limit of 10000 to choose the flag.
 */
using System;
using System.Linq;
using Alvilia.Komunikace;
using Torravio.Framework;
using Torravio.Framework.Core;
using Torravio.Shared;
using DevExpress.Xpo;
using Torravio.WMS;
using Alvilia.Komunikace.Core;
namespace Alvilia.Aplikace
{
    public partial class KontrolniHlaseniDPH
    : DatovyObjekt
    {
        /// <summary>
        /// Sestaví výkaz kontrolního hlášení DPH v rámci zvoleného období.
        /// </summary>
        public void sestavitVykaz()
        {

            // Lines still awaiting approval only trigger a message box; the build goes on, and
            // each section query below skips them through CekaNaSchvaleni == false.
            if (Session.Query<RadekDPH>().Any(p => p.MesicDPH != null && p.MesicDPH.Mesic >= MesicOd && p.MesicDPH.Mesic <= MesicDo && p.MesicDPH.Rok == Rok && p.SkupinaDPH != null && p.CekaNaSchvaleni == true))
            {
                SupervisorCore.ShowDialogMessage(
                    $"Exitují neschválené doklady, které mají DPH v aktuální měsící zpracování" +
                    $"{Environment.NewLine}",
                    "Kontrola dokladů");
            }



            // Section A1 takes only lines whose group has RadekPovinost 25 and the reverse-charge
            // flag set.
            var plneniVTVC = Session.Query<RadekDPH>()
                .Where(p => p.MesicDPH != null && p.MesicDPH.Mesic >= MesicOd && p.MesicDPH.Mesic <= MesicDo && p.MesicDPH.Rok == Rok
                    && p.SkupinaDPH != null && p.CekaNaSchvaleni == false && p.SkupinaDPH.RadekPovinost == 25 && p.SkupinaDPH.JePrenesenaDanovaPovinnost);
            // PredmetPlneni is part of the key, so one document whose lines carry two subject
            // codes yields two A1 rows. DIC and date are the maximum within the group; for lines
            // dated the 3rd and the 10th, DPPD becomes the 10th.
            var plneniVTVC_Skupiny = plneniVTVC.GroupBy(p => new { p.Doklad, EvidencniCislo = p.EvidencniCisloDD, Predmet = p.PredmetPlneni })
                    .OrderBy(g => g.Key.EvidencniCislo).Select(g => new
                    {
                        g.Key.Doklad,
                        g.Key.EvidencniCislo,
                        g.Key.Predmet,
                        DIC = g.Max(x => x.DIC),
                        Datum = g.Max(x => x.Datum),
                        Zaklad = g.Sum(x => x.ZakladKC),
                    });

            // Old rows are deleted before rebuilding, so running the build again replaces the
            // section instead of appending duplicates.
            this.Session.Delete(VetyA1);

            KHDPHA1 vetaA1 = null;
            int poradoveCislo = 0;

            foreach (var r in plneniVTVC_Skupiny)
            {
                // VatID drops the first two characters of DIC, so "CZ12345678" gives "12345678"; a
                // null DIC, or one of two characters or fewer, gives an empty string.
                vetaA1 = new KHDPHA1(this.Session)
                {
                    Doklad = r.Doklad,
                    EvidencniCisloDD = r.EvidencniCislo ?? "",
                    PredmetPlneni = r.Predmet,
                    DPPD = r.Datum,
                    VatID = r.DIC?.Length > 2 ? r.DIC.Substring(2) : ""
                };

                // Rounding is done once on the group sum, not on each line, so line-level
                // fractions add up before the amount is cut to two decimals.
                vetaA1.Zaklad = AXMath.Round(r.Zaklad, 2);

                // Row numbers start at 1 and follow the group order by evidence number; the
                // counter is reset to 0 before each later section.
                poradoveCislo++;
                vetaA1.CisloRadku = poradoveCislo;
                VetyA1.Add(vetaA1);
            }

            // Section A2 takes lines whose group has RadekPovinost 3, 4, 5, 6, 9, 12 or 13, with
            // no reverse-charge condition.
            var jine = Session.Query<RadekDPH>()
                .Where(p => p.MesicDPH != null && p.MesicDPH.Mesic >= MesicOd && p.MesicDPH.Mesic <= MesicDo && p.MesicDPH.Rok == Rok
                    && p.SkupinaDPH != null && p.CekaNaSchvaleni == false
                    && (
                    p.SkupinaDPH.RadekPovinost == 3
                    || p.SkupinaDPH.RadekPovinost == 4
                    || p.SkupinaDPH.RadekPovinost == 5
                    || p.SkupinaDPH.RadekPovinost == 6
                    || p.SkupinaDPH.RadekPovinost == 9
                    || p.SkupinaDPH.RadekPovinost == 12
                    || p.SkupinaDPH.RadekPovinost == 13));

            // Each rate kind sums only the lines of that kind, so a group of 1000 at the basic
            // rate and 500 at the reduced rate gives Zaklad1 1000, Zaklad2 500 and Zaklad3 0;
            // lines of any other rate kind add to nothing but Castka.
            var jine_Skupiny = jine.GroupBy(p => new { p.Doklad, EvidencniCislo = p.EvidencniCisloDD })
                    .OrderBy(g => g.Key.EvidencniCislo).Select(g => new
                    {
                        g.Key.Doklad,
                        g.Key.EvidencniCislo,
                        DIC = g.Max(x => x.DIC),
                        Datum = g.Max(x => x.Datum),
                        Zaklad1 = g.Sum(x => x.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Základní_sazba ? x.ZakladKC : 0),
                        Dan1 = g.Sum(x => x.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Základní_sazba ? x.DanPovinnostKC : 0),
                        Zaklad2 = g.Sum(x => x.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Snížená_sazba ? x.ZakladKC : 0),
                        Dan2 = g.Sum(x => x.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Snížená_sazba ? x.DanPovinnostKC : 0),
                        Zaklad3 = g.Sum(x => x.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Druhá_snížená_Sazba ? x.ZakladKC : 0),
                        Dan3 = g.Sum(x => x.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Druhá_snížená_Sazba ? x.DanPovinnostKC : 0),
                        Castka = g.Sum(x => x.ZakladKC + x.DanPovinnostKC)
                    });

            // Clears A2 in the same way as A1, before the numbering restarts.
            this.Session.Delete(VetyA2);

            KHDPHA2 vetaA2 = null;
            poradoveCislo = 0;

            foreach (var r in jine_Skupiny)
            {
                // Unlike A1, A2 keeps KodStatu, taken from the Trim(2) extension on DIC, next to
                // VatID; each base and tax amount is rounded separately.
                vetaA2 = new KHDPHA2(this.Session)
                {
                    Doklad = r.Doklad,
                    EvidencniCisloDD = r.EvidencniCislo ?? "",
                    DPPD = r.Datum,
                    KodStatu = r.DIC?.Trim(2) ?? "",
                    VatID = r.DIC?.Length > 2 ? r.DIC.Substring(2) : "",
                    Zaklad1 = AXMath.Round(r.Zaklad1, 2),
                    Zaklad2 = AXMath.Round(r.Zaklad2, 2),
                    Zaklad3 = AXMath.Round(r.Zaklad3, 2),
                    Dan1 = AXMath.Round(r.Dan1, 2),
                    Dan2 = AXMath.Round(r.Dan2, 2),
                    Dan3 = AXMath.Round(r.Dan3, 2),
                };

                poradoveCislo++;
                vetaA2.CisloRadku = poradoveCislo;
                VetyA2.Add(vetaA2);
            }

            // Section A4 takes lines whose group has RadekPovinost 1 or 2; each group later
            // becomes either a numbered A4 row or an unnumbered row flagged as A5.
            var tuzemsko = Session.Query<RadekDPH>()
                .Where(p => p.MesicDPH != null && p.MesicDPH.Mesic >= MesicOd && p.MesicDPH.Mesic <= MesicDo && p.MesicDPH.Rok == Rok
                    && p.SkupinaDPH != null && p.CekaNaSchvaleni == false
                    && (p.SkupinaDPH.RadekPovinost == 1 || p.SkupinaDPH.RadekPovinost == 2));

            // ToArray runs the query once, so the document keys passed to the helper and the loop
            // below both see the same groups in the same order.
            var tuzemsko_Skupiny = tuzemsko.GroupBy(p => new { p.Doklad, EvidencniCislo = p.EvidencniCisloDD })
                    .OrderBy(g => g.Key.EvidencniCislo).Select(g => new
                    {
                        g.Key.Doklad,
                        g.Key.EvidencniCislo,
                        DIC = g.Max(x => x.DIC),
                        Datum = g.Max(x => x.Datum),
                        Zaklad1 = g.Sum(x => x.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Základní_sazba ? x.ZakladKC : 0),
                        Dan1 = g.Sum(x => x.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Základní_sazba ? x.DanPovinnostKC : 0),
                        Zaklad2 = g.Sum(x => x.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Snížená_sazba ? x.ZakladKC : 0),
                        Dan2 = g.Sum(x => x.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Snížená_sazba ? x.DanPovinnostKC : 0),
                        Zaklad3 = g.Sum(x => x.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Druhá_snížená_Sazba ? x.ZakladKC : 0),
                        Dan3 = g.Sum(x => x.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Druhá_snížená_Sazba ? x.DanPovinnostKC : 0),
                        rezimPlneni = g.Max(x => x.RezimPlneni),
                        druhDOkladu = g.Max(x => x.DruhDokladu),
                        Castka = g.Sum(x => x.ZakladKC + x.DanPovinnostKC)
                    }).ToArray();

            // The totals cover every approved line of each document, whatever its VAT month or
            // RadekPovinost, so the limit below is judged on the whole document, not on this
            // period's share.
            var tuzemskoDictEvc = DejSouctyRadkuDPHPodleDokladu(tuzemsko_Skupiny.Select(x => x.Doklad?.Oid));

            this.Session.Delete(VetyA4);

            KHDPHA4 vetaA4 = null;
            poradoveCislo = 0;

            foreach (var r in tuzemsko_Skupiny)
            {
                // The flag decides whether the group goes in as a numbered A4 row or as an A5 row
                // with number 0.
                bool jeBezDicDoPuL = false;
                vetaA4 = new KHDPHA4(this.Session)
                {
                    EvidencniCisloDD = r.EvidencniCislo ?? "",
                    Doklad = r.Doklad,
                    DPPD = r.Datum,
                    KodStatu = r.DIC?.Trim(2) ?? "",
                    VatID = r.DIC?.Length > 2 ? r.DIC.Substring(2) : "",
                    Zaklad1 = AXMath.Round(r.Zaklad1, 2),
                    Zaklad2 = AXMath.Round(r.Zaklad2, 2),
                    Zaklad3 = AXMath.Round(r.Zaklad3, 2),
                    Dan1 = AXMath.Round(r.Dan1, 2),
                    Dan2 = AXMath.Round(r.Dan2, 2),
                    Dan3 = AXMath.Round(r.Dan3, 2),
                    OpravaPar44 = r.Doklad?.DruhDanovehoDokladu == DruhDanovehoDokladuEnum.Opravný_par_44,
                    OpravaPar46 = r.Doklad?.DruhDanovehoDokladu == DruhDanovehoDokladuEnum.Opravný_par_46,
                    RezimPlneni = r.Doklad?.RezimPlneniDPH ?? KodRezimuPlneniDPHEnum.Běžné_plnění
                };

                // Correction documents under §44 or §46 always stay as numbered A4 rows, whatever
                // their DIC or total.
                if (vetaA4.OpravaPar44 || vetaA4.OpravaPar46)
                {
                    jeBezDicDoPuL = false;
                }
                else if (string.IsNullOrWhiteSpace(r.DIC))
                {
                    jeBezDicDoPuL = true;
                }
                else
                {
                    // The absolute value is compared, so a credit of -15000 counts as 15000 and
                    // stays in A4. A document totalling 8000 base plus 1680 tax gives 9680, which
                    // is at most 10000, so it goes to A5. A null document or a missing key counts
                    // as 0 and so also goes to A5.
                    if (Math.Abs(r.Doklad != null && tuzemskoDictEvc.TryGetValue(r.Doklad.Oid, out decimal d1) ? d1 : 0) <= 10000)
                    {
                        jeBezDicDoPuL = true;
                    }
                    else
                    {
                        jeBezDicDoPuL = false;
                    }
                }

                if (jeBezDicDoPuL)
                {
                    // A5 rows take no number from the counter, so the A4 numbers stay contiguous:
                    // groups A4, A5, A4 get 1, 0 and 2.
                    vetaA4.CisloRadku = 0;
                    vetaA4.JeA5 = true;
                }
                else
                {
                    poradoveCislo++;
                    vetaA4.CisloRadku = poradoveCislo;
                    vetaA4.JeA5 = false;
                }

                VetyA4.Add(vetaA4);
            }

            //Sekce B

            var orizena = Session.Query<RadekDPH>()
              .Where(p => p.MesicDPH != null && p.MesicDPH.Mesic >= MesicOd && p.MesicDPH.Mesic <= MesicDo && p.MesicDPH.Rok == Rok
                  && p.SkupinaDPH != null && p.CekaNaSchvaleni == false
                  && ((p.SkupinaDPH.RadekPovinost == 10 || p.SkupinaDPH.RadekPovinost == 11) && p.SkupinaDPH.JePrenesenaDanovaPovinnost));
            // Section B1 takes lines whose group has RadekPovinost 10 or 11 with the
            // reverse-charge flag set. The tax comes from DanOdpocetKC rather than DanPovinnostKC,
            // and PredmetPlneni splits groups as in A1.
            var orizena_Skupiny = orizena.GroupBy(p => new { p.Doklad, EvidencniCislo = p.EvidencniCisloDD, Predmet = p.PredmetPlneni })
                    .OrderBy(g => g.Key.EvidencniCislo).Select(g => new
                    {
                        g.Key.Doklad,
                        g.Key.EvidencniCislo,
                        g.Key.Predmet,
                        DIC = g.Max(x => x.DIC),
                        Datum = g.Max(x => x.Datum),
                        Zaklad1 = g.Sum(x => x.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Základní_sazba ? x.ZakladKC : 0),
                        Dan1 = g.Sum(x => x.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Základní_sazba ? x.DanOdpocetKC : 0),
                        Zaklad2 = g.Sum(x => x.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Snížená_sazba ? x.ZakladKC : 0),
                        Dan2 = g.Sum(x => x.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Snížená_sazba ? x.DanOdpocetKC : 0),
                        Zaklad3 = g.Sum(x => x.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Druhá_snížená_Sazba ? x.ZakladKC : 0),
                        Dan3 = g.Sum(x => x.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Druhá_snížená_Sazba ? x.DanOdpocetKC : 0),
                        pouzitPomer_01 = g.Max(x => x.PouzitPomer ? 1 : 0),
                        druhDOkladu = g.Max(x => x.DruhDokladu),
                        Castka = g.Sum(x => x.ZakladKC + x.DanOdpocetKC)
                    });



            // Clears B1 before it is rebuilt.
            this.Session.Delete(VetyB1);

            KHDPHB1 vetaB1 = null;
            poradoveCislo = 0;

            foreach (var r in orizena_Skupiny)
            {
                // B1 stores the group's latest date in DUZP and the shortened DIC in Dic, where
                // the A sections use DPPD and VatID.
                vetaB1 = new KHDPHB1(this.Session)
                {
                    Doklad = r.Doklad,
                    EvidencniCisloDD = r.EvidencniCislo ?? "",
                    PredmetPlneni = r.Predmet,
                    DUZP = r.Datum,
                    Dic = r.DIC?.Length > 2 ? r.DIC.Substring(2) : "",
                    Zaklad1 = AXMath.Round(r.Zaklad1, 2),
                    Zaklad2 = AXMath.Round(r.Zaklad2, 2),
                    Zaklad3 = AXMath.Round(r.Zaklad3, 2),
                    Dan1 = AXMath.Round(r.Dan1, 2),
                    Dan2 = AXMath.Round(r.Dan2, 2),
                    Dan3 = AXMath.Round(r.Dan3, 2),
                };

                poradoveCislo++;
                vetaB1.CisloRadku = poradoveCislo;
                VetyB1.Add(vetaB1);
            }

            // Section B2 selects by RadekOdpocet 40 or 41, not by RadekPovinost, and it has no
            // reverse-charge condition.
            var oddeliteln = Session.Query<RadekDPH>()
                    .Where(p => p.MesicDPH != null && p.MesicDPH.Mesic >= MesicOd && p.MesicDPH.Mesic <= MesicDo && p.MesicDPH.Rok == Rok
                    && p.SkupinaDPH != null && p.CekaNaSchvaleni == false
                    && (p.SkupinaDPH.RadekOdpocet == 40 || p.SkupinaDPH.RadekOdpocet == 41));



            // ToArray keeps one result set for both the pair totals and the loop. pouzitPomer_01
            // is 1 when at least one line of the group has PouzitPomer set.
            var oddeliteln_Skupiny = oddeliteln.GroupBy(p => new { p.Doklad, EvidencniCislo = p.EvidencniCisloDD })
                    .OrderBy(g => g.Key.EvidencniCislo).Select(g => new
                    {
                        g.Key.Doklad,
                        g.Key.EvidencniCislo,
                        DIC = g.Max(x => x.DIC),
                        Datum = g.Max(x => x.Datum),
                        Zaklad1 = g.Sum(x => x.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Základní_sazba ? x.ZakladKC : 0),
                        Dan1 = g.Sum(x => x.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Základní_sazba ? x.DanOdpocetKC : 0),
                        Zaklad2 = g.Sum(x => x.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Snížená_sazba ? x.ZakladKC : 0),
                        Dan2 = g.Sum(x => x.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Snížená_sazba ? x.DanOdpocetKC : 0),
                        Zaklad3 = g.Sum(x => x.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Druhá_snížená_Sazba ? x.ZakladKC : 0),
                        Dan3 = g.Sum(x => x.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Druhá_snížená_Sazba ? x.DanOdpocetKC : 0),
                        pouzitPomer_01 = g.Max(x => x.PouzitPomer ? 1 : 0),
                        druhDOkladu = g.Max(x => x.DruhDokladu),
                        Castka = g.Sum(x => x.ZakladKC + x.DanOdpocetKC)
                    }).ToArray();


            // Here the limit is judged per pair of DIC and evidence number, not per document, so
            // all approved lines of that pair count, across documents and periods.
            var dictEvcDP = DejSouctyRadkuDPHPodleDicAEvidencnihoCisla(oddeliteln_Skupiny.Select(x => new Tuple<string, string>(x.DIC, x.EvidencniCislo)));

            this.Session.Delete(VetyB2);

            KHDPHB2 vetaB2 = null;
            poradoveCislo = 0;

            foreach (var r in oddeliteln_Skupiny)
            {
                // The flag decides whether the group goes in as a numbered B2 row or as a B3 row
                // with number 0.
                bool jeBezDicAB3 = false;
                vetaB2 = new KHDPHB2(this.Session)
                {
                    Doklad = r.Doklad,
                    EvidencniCisloDD = r.EvidencniCislo ?? "",
                    DPPD = r.Datum,
                    VatID = r.DIC?.Length > 2 ? r.DIC.Substring(2) : "",
                    Zaklad1 = AXMath.Round(r.Zaklad1, 2),
                    Zaklad2 = AXMath.Round(r.Zaklad2, 2),
                    Zaklad3 = AXMath.Round(r.Zaklad3, 2),
                    Dan1 = AXMath.Round(r.Dan1, 2),
                    Dan2 = AXMath.Round(r.Dan2, 2),
                    Dan3 = AXMath.Round(r.Dan3, 2),
                    OpravaPar44 = r.Doklad?.DruhDanovehoDokladu == DruhDanovehoDokladuEnum.Opravný_par_44,
                    OpravaPar46 = r.Doklad?.DruhDanovehoDokladu == DruhDanovehoDokladuEnum.Opravný_par_46,
                    PouzitPomer = r.pouzitPomer_01 == 1
                };

                // Corrections under §44 or §46, and documents with B2KH set, always stay as
                // numbered B2 rows.
                if (vetaB2.OpravaPar44 || vetaB2.OpravaPar46 || (r.Doklad?.B2KH ?? false))
                {
                    jeBezDicAB3 = false;
                }
                else if (string.IsNullOrWhiteSpace(r.DIC) || string.IsNullOrWhiteSpace(r.EvidencniCislo))
                {
                    jeBezDicAB3 = true;
                }
                else
                {
                    // Tuple compares by value, so the new key finds the helper's entry; a total of
                    // -12000 has an absolute value of 12000 and stays in B2, while a missing pair
                    // counts as 0 and goes to B3.
                    if (Math.Abs(dictEvcDP.TryGetValue(new Tuple<string, string>(r.DIC, r.EvidencniCislo), out decimal d1) ? d1 : 0) <= 10000)
                    {
                        jeBezDicAB3 = true;
                    }
                    else
                    {
                        jeBezDicAB3 = false;
                    }
                }

                if (jeBezDicAB3)
                {
                    // As in A4, B3 rows get number 0 and do not move the counter, so the B2
                    // numbers stay contiguous.
                    vetaB2.CisloRadku = 0;
                    vetaB2.JeB3 = true;
                }
                else
                {
                    poradoveCislo++;
                    vetaB2.CisloRadku = poradoveCislo;
                    vetaB2.JeB3 = false;
                }

                VetyB2.Add(vetaB2);
            }


        }

        /// <summary>
        /// Total with VAT of all approved VAT lines of each document (base plus tax liability), by
        /// document key; the A4/A5 limit is judged on it.
        /// </summary>
        private System.Collections.Generic.Dictionary<int, decimal> DejSouctyRadkuDPHPodleDokladu(System.Collections.Generic.IEnumerable<int?> doklady)
        {
            // Null keys are dropped and duplicates removed before the list is used in the query. A
            // document with no matching lines is left out of the result, and the caller then
            // treats it as 0.
            var klice = doklady.Where(x => x.HasValue).Select(x => x.Value).Distinct().ToList();
            // The query applies no month, year or row filter; the grouping and summing happen in
            // memory after ToList.
            return Session.Query<RadekDPH>()
                .Where(p => p.Doklad != null && klice.Contains(p.Doklad.Oid) && p.SkupinaDPH != null && p.CekaNaSchvaleni == false)
                .ToList()
                .GroupBy(p => p.Doklad.Oid)
                .ToDictionary(g => g.Key, g => g.Sum(x => x.ZakladKC + x.DanPovinnostKC));
        }

        /// <summary>
        /// Total with VAT of all approved VAT lines (base plus tax deduction) of each pair of the
        /// supplier's tax ID and evidence number; the B2/B3 limit is judged on it.
        /// </summary>
        private System.Collections.Generic.Dictionary<Tuple<string, string>, decimal> DejSouctyRadkuDPHPodleDicAEvidencnihoCisla(System.Collections.Generic.IEnumerable<Tuple<string, string>> dicAEvidencniCisla)
        {
            // The HashSet removes duplicate pairs by value. The query filters only by DIC, so
            // every approved line of those suppliers is loaded, and the exact pairs are picked out
            // in memory.
            var pary = new System.Collections.Generic.HashSet<Tuple<string, string>>(dicAEvidencniCisla);
            var dice = pary.Select(x => x.Item1).Distinct().ToList();
            // Castka is base plus tax deduction; a pair with a line of 5000 and 1050, and another
            // of 3000 and 630, totals 9680.
            return Session.Query<RadekDPH>()
                .Where(p => p.SkupinaDPH != null && p.CekaNaSchvaleni == false && dice.Contains(p.DIC))
                .ToList()
                .Select(p => new { Klic = new Tuple<string, string>(p.DIC, p.EvidencniCisloDD), Castka = p.ZakladKC + p.DanOdpocetKC })
                .Where(x => pary.Contains(x.Klic))
                .GroupBy(x => x.Klic)
                .ToDictionary(g => g.Key, g => g.Sum(x => x.Castka));
        }
    }
}
