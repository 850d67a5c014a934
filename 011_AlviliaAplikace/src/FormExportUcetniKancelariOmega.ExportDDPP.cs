/*
 * Builds a tab-separated text export of issued advance documents (ZalohaVystavena) that are
 * flagged as tax documents and as settled, picked either by the Oids in listOid or by a DUZP date
 * range. The text starts with "R00\tT00". Each document then gets one R01 header row, followed by
 * R02 rows for its accounting entries and a closing R02 settlement row. If some selected documents
 * were exported before, the user chooses whether to include them. Each exported document is
 * stamped with datumCasExportu inside one transaction, and a summary line is appended to protokol,
 * which is passed by ref.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Torravio.Framework;

using DevExpress.Xpo;

using Alvilia.Aplikace.Forms;

using static Torravio.Framework.SupervisorCore;

namespace Alvilia.Aplikace
{
    public partial class FormExportUcetniKancelariOmega : FormKlasik
    {

        /// <summary>
        /// Returns the export text, or an empty string when the user aborts or no document is
        /// processed. The protokol argument is extended rather than replaced.
        /// </summary>
        public string ExportDDPP(DateTime Od, DateTime Do, ref string protokol)
        {
            var resultStructure = string.Empty;

            SupervisorCore.ShowWaitWindow(string.Format("DDPP "));
            using (var sess = SupervisorCore.GetSession())
            {
                // The query is deferred. The later Count calls and the foreach each run it again
                // against the session, so every filter added below applies to all of them.
                var predavky = from x in new XPQuery<ZalohaVystavena>(sess)
                               where x.JeDanovyDoklad == true && x.JeZuctovan == true select x;
                // dleVyberuzKnihy switches selection: either the explicit Oid list, or the DUZP
                // date range compared on dates only with both ends inclusive, so a document dated
                // on Do at any time of day is included.
                if (dleVyberuzKnihy)
                {
                    predavky = from x in predavky
                               where listOid.Contains(x.Oid) select x;
                }
                else
                {
                    predavky = from x in predavky
                               where x.DUZP.Date >= Od.Date && x.DUZP.Date <= Do.Date select x;
                }

                // This total counts every selected document, including previously exported ones
                // that may be skipped later. The protocol line can therefore report, for example,
                // 12 selected and 9 exported.
                int celkemZaznamu = predavky.Count();
                int pocetVyexportovano = 0;
                int pocet = 0;

                // Counts already exported documents within the current selection only. The
                // question is asked just when this count is above zero.
                int pocetExportovanych = (from x in predavky where x.DatumExportu != null select x).Count();

                bool pokracovatVExportu = true;
                bool pokracovatVExportuUPolozekVO = true;
                // NO stops the whole export. YES clears the skip flag so previously exported
                // documents are written again. Any other result leaves both flags true, so the
                // export runs but skips documents that already have DatumExportu.
                if (pocetExportovanych > 0)
                {
                    AXDialogResultEnum result = SupervisorCore.ShowDialogMessage(String.Format("ZV - {0} dokladů již bylo vyexportováno dříve. Odeslat je znovu?", pocetExportovanych),
                                                        "Opakované odeslání",
                                                        AXDialogButtons.YesNo,
                                                        null);
                    if (result == AXDialogResultEnum.NO)
                    {
                        pokracovatVExportu = false;
                    }
                    else if (result == AXDialogResultEnum.YES) //započteme i dříve exportované doklady
                    {
                        pokracovatVExportuUPolozekVO = false;
                    }
                }

                if (pokracovatVExportu == false)
                {
                    protokol = protokol + string.Format("Export DDPP přerušen{0}", Environment.NewLine);
                }
                else
                {
                    // Prefetching loads the UcetniZapisy and RadkyDPH collections of all selected
                    // documents before the loop. That loop reads both collections for every
                    // document.
                    sess.PreFetch<ZalohaVystavena>(predavky, new string[] { "UcetniZapisy", "RadkyDPH" });

                    // All DatumExportu stamps are saved inside this single transaction and
                    // committed only after the loop. An exception before CommitTransaction leaves
                    // the stamps uncommitted by this method.
                    sess.BeginTransaction();
                    foreach (var ds in predavky)
                    {
                        if (ds.DatumExportu != null && pokracovatVExportuUPolozekVO)
                        {
                            continue; //již exportováno dříve
                        }

                        ds.PotlacitNacteniGUID = true; //nastaveno kvuli rychlosti


                        pocet = pocet + 1;
                        // The progress text is refreshed on every tenth processed document, for
                        // example "DDPP 10/37" and then "DDPP 20/37". Skipped documents do not
                        // advance pocet.
                        if (pocet % 10 == 0)
                        {
                            SupervisorCore.ShowWaitWindow(string.Format("DDPP {0}/{1}", pocet, celkemZaznamu));
                        }

                        // The file header is set only on the first processed document. If every
                        // document is skipped, resultStructure stays empty.
                        if (pocet == 1)
                        {
                            resultStructure = "R00\tT00";
                        }


                        // The R01 row has a fixed width of 55 columns. Unassigned entries stay
                        // null, and string.Join writes null as an empty string, so the gaps
                        // (29–35, 38–42, 46–52) come out as empty tab-separated columns.
                        string[] poleObsahu = new string[55];

                        poleObsahu[0] = "R01";

                        string adresarTACct = "OF";
                        if (ds.Castka < 0) //jedna se o dobropis
                        {
                            poleObsahu[1] = "100";
                            adresarTACct = "OF";
                        }
                        else
                        {
                            poleObsahu[1] = "100";
                            adresarTACct = "OF";
                        }

                        poleObsahu[2] = adresarTACct;
                        poleObsahu[3] = ds.Rada.Rada;
                        poleObsahu[4] = ds.Cislo.ToString();
                        poleObsahu[5] = ds.Cislo.ToString();

                        poleObsahu[6] = ds.PravniSubjektJmeno;
                        poleObsahu[7] = ds.Ico;
                        poleObsahu[8] = Firma.DejICDPH_SK_Cislo(ds.DIC);

                        // All five date columns carry DUZP in the current culture's short date
                        // pattern ("d").
                        poleObsahu[9] = ds.DUZP.ToString("d");
                        poleObsahu[10] = ds.DUZP.ToString("d");
                        poleObsahu[11] = ds.DUZP.ToString("d");
                        poleObsahu[12] = ds.DUZP.ToString("d");
                        poleObsahu[13] = ds.DUZP.ToString("d");

                        poleObsahu[14] = ds.Mena.Kod;
                        poleObsahu[15] = "1";
                        poleObsahu[16] = ds.KurzMeny.ToString();
                        poleObsahu[17] = ds.KurzMeny.ToString();
                        // The foreign-currency amount depends on the quotation setting. For Castka
                        // 1000 and KurzMeny 25, NeprimaKotace gives 1000 / 25 = 40.00, otherwise
                        // 1000 × 25 = 25000.00, each rounded to two places.
                        decimal castkaMenaCizi;
                        if (SupervisorKlasikCore.Nastaveni.NeprimaKotace)
                        {
                            castkaMenaCizi = AXMath.Round(ds.Castka / Convert.ToDecimal(ds.KurzMeny), 2);
                        }
                        else
                        {
                            castkaMenaCizi = AXMath.Round(ds.Castka * Convert.ToDecimal(ds.KurzMeny), 2);
                        }

                        poleObsahu[18] = AXMath.Round(ds.Castka, 2).ToString();
                        poleObsahu[19] = castkaMenaCizi.ToString();

                        poleObsahu[20] = "19";
                        poleObsahu[21] = "23";
                        // Columns 22–25 sum the ZakladCM bases of the DPH rows per rate kind
                        // (basic, reduced, second reduced, exempt). Columns 26–27 sum
                        // DanPovinnostCM only for basic and reduced rates. A rate kind with no
                        // rows gives 0.
                        poleObsahu[22] = AXMath.Round(ds.RadkyDPH.Where(x => x.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Základní_sazba).Sum(x => x.ZakladCM), 2).ToString();
                        poleObsahu[23] = AXMath.Round(ds.RadkyDPH.Where(x => x.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Snížená_sazba).Sum(x => x.ZakladCM), 2).ToString();
                        poleObsahu[24] = AXMath.Round(ds.RadkyDPH.Where(x => x.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Druhá_snížená_Sazba).Sum(x => x.ZakladCM), 2).ToString();
                        poleObsahu[25] = AXMath.Round(ds.RadkyDPH.Where(x => x.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Osvobozeno).Sum(x => x.ZakladCM), 2).ToString();
                        poleObsahu[26] = AXMath.Round(ds.RadkyDPH.Where(x => x.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Základní_sazba).Sum(x => x.DanPovinnostCM), 2).ToString();
                        poleObsahu[27] = AXMath.Round(ds.RadkyDPH.Where(x => x.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Snížená_sazba).Sum(x => x.DanPovinnostCM), 2).ToString();
                        poleObsahu[28] = AXMath.Round(ds.CastkaZaokrouhleni, 2).ToString();


                        // When the document has no Ico, column 36 is filled with oidObcan.
                        // Otherwise that column stays empty.
                        if (String.IsNullOrWhiteSpace(poleObsahu[7]))
                        {
                            poleObsahu[36] = oidObcan; //defaultni ico odběratele v případě, že není uvedeno
                        }

                        poleObsahu[37] = "";


                        poleObsahu[43] = Firma.DejICDPH_SK_Kod(ds.DIC);
                        poleObsahu[44] = Firma.DejICDPH_SK_Cislo(ds.DIC);

                        poleObsahu[45] = AXMath.Round(ds.Castka, 2).ToString();

                        poleObsahu[53] = ds.EvidencniCisloDD;
                        poleObsahu[54] = ds.CisloPuvodnihoDD;

                        // After the first document this is always true, so each R01 row starts on
                        // its own line below the header.
                        if (!String.IsNullOrWhiteSpace(resultStructure))
                        {
                            resultStructure += Environment.NewLine;
                        }

                        resultStructure += string.Join("\t", poleObsahu);

                        string nazev9Zakladni = "";
                        string nazev9Snizena = "";
                        string nazev25 = "";
                        // The rate group of the first DPH row decides the codes for the whole
                        // document. If the document has no DPH rows, only its R01 row is written,
                        // no R02 rows follow, and it is neither stamped nor counted as exported.
                        var skupina = ds.RadkyDPH.FirstOrDefault()?.SkupinaDPH;
                        string nazev10zap1 = "";

                        if (skupina is not null)
                        {
                            // For a reduced-rate document, a negative Castka selects the codes
                            // "2403"/"2504", otherwise "03"/"04". Every other rate kind always
                            // uses "03"/"04".
                            if (skupina.DruhSazby == DruhSazbyDPHEnum.Snížená_sazba)
                            {
                                if (ds.Castka < 0)
                                {
                                    nazev9Zakladni = "2403";
                                    nazev9Snizena = "2504";
                                }
                                else
                                {
                                    nazev9Zakladni = "03";
                                    nazev9Snizena = "04";
                                }

                                // nazev25 becomes "D2" only when both DIC and Ico are blank,
                                // otherwise "A1". The same rule is repeated in the basic-rate
                                // branch.
                                if (String.IsNullOrWhiteSpace(ds.DIC) && String.IsNullOrWhiteSpace(ds.Ico))
                                {
                                    nazev25 = "D2";
                                }
                                else
                                {
                                    nazev25 = "A1";
                                }

                            }
                            else //zakladni sazba
                            {
                                nazev9Zakladni = "03";
                                nazev9Snizena = "04";
                                if (String.IsNullOrWhiteSpace(ds.DIC) && String.IsNullOrWhiteSpace(ds.Ico))
                                {
                                    nazev25 = "D2";
                                }
                                else
                                {
                                    nazev25 = "A1";
                                }
                            }
                            // Only entries with Zapis 0 are written here, in Radek order. The
                            // closing row below is built separately from the document totals.
                            foreach (var pvz in ds.UcetniZapisy.Where(x => x.Zapis == 0).OrderBy(x => x.Zapis).ThenBy(x => x.Radek))
                            {
                                string[] poleObsahuPolozky = new string[26];

                                poleObsahuPolozky[0] = "R02";
                                poleObsahuPolozky[1] = "0";

                                Ucet ucet = null;

                                // The debit (MD) account fills columns 2–3. Only when MD is
                                // missing does the credit (Dal) account fill columns 4–5. Each
                                // code is split into a three-character prefix and the next three
                                // characters, so "123456" becomes "123" and "456". Codes shorter
                                // than six characters leave the columns empty.
                                if (pvz.UcetMD is not null)
                                {
                                    ucet = pvz.UcetMD;
                                    if (ucet.Kod.Length >= 6)
                                    {
                                        poleObsahuPolozky[2] = ucet.Kod.Substring(0, 3);
                                        poleObsahuPolozky[3] = ucet.Kod.Substring(3, 3);
                                    }
                                }
                                else if (pvz.UcetDal is not null)
                                {
                                    ucet = pvz.UcetDal;
                                    if (ucet.Kod.Length >= 6)
                                    {
                                        poleObsahuPolozky[4] = ucet.Kod.Substring(0, 3);
                                        poleObsahuPolozky[5] = ucet.Kod.Substring(3, 3);
                                        // The credit account code "324343" is exported with "000"
                                        // as its second part instead of "343".
                                        if (ucet.Kod == "324343")
                                        {
                                            poleObsahuPolozky[5] = "000";
                                        }
                                    }
                                }

                                poleObsahuPolozky[6] = AXMath.Round(pvz.CastkaKC, 2).ToString();
                                poleObsahuPolozky[7] = AXMath.Round(pvz.CastkaKC, 2).ToString();

                                // The row type in column 9 is chosen in order. Zapis above 0 gives
                                // "P" with the document number. Radek 0 gives "S" with the partner
                                // name. A pvz.Ucet code starting with "343" gives the reduced code
                                // and the account name. Everything else gives the basic code and a
                                // fixed text.
                                if (pvz.Zapis > 0)//vyuctovaci = dle AX  otherDDPP
                                {
                                    poleObsahuPolozky[9] = "P";
                                    poleObsahuPolozky[10] = ds.Cislo.ToString(); //je otherDDPP
                                    poleObsahuPolozky[11] = ""; //je ""
                                    nazev10zap1 = "Vyúčtovannie predavku";
                                }
                                else if (pvz.Radek == 0 && pvz.Zapis == 0) //likId
                                {
                                    poleObsahuPolozky[9] = "S";
                                    nazev10zap1 = ds.PravniSubjektJmeno;
                                }
                                else if (pvz.Ucet.Kod.Substring(0, 3) == "343") //DPH
                                {
                                    poleObsahuPolozky[9] = nazev9Snizena; //je numInddRate
                                    poleObsahuPolozky[25] = nazev25; //je AUfillInvnumber
                                    nazev10zap1 = pvz.Ucet.Nazev; //je AccDDPP
                                }
                                else //zaklad dane
                                {
                                    poleObsahuPolozky[9] = nazev9Zakladni; //je numInddRate
                                    poleObsahuPolozky[25] = nazev25; //je AUfillInvnumber
                                    nazev10zap1 = "Prijatý preddavok"; //je AccDDPP
                                }

                                // A debit-side second part of "343" is also exported as "000", for
                                // example a debit code "123343" yields "123" and "000".
                                if (poleObsahuPolozky[3] == "343")
                                {
                                    poleObsahuPolozky[3] = "000";
                                }
                                // Column 8 receives the text chosen by the branch above. This is
                                // why nazev10zap1 must be set in every branch before this line.
                                poleObsahuPolozky[8] = nazev10zap1;    //je AccDDPP



                                resultStructure += Environment.NewLine;
                                resultStructure += string.Join("\t", poleObsahuPolozky);
                            }


                            // The closing row always uses the fixed account pairs 324/000 and
                            // 311/000 with the full rounded Castka and type "P".
                            string[] poleObsahuPolozkyZaklad = new string[26];
                            nazev10zap1 = "Vyúčtovannie predavku";
                            poleObsahuPolozkyZaklad[0] = "R02";
                            poleObsahuPolozkyZaklad[1] = "0";
                            poleObsahuPolozkyZaklad[2] = "324";
                            poleObsahuPolozkyZaklad[3] = "000";
                            poleObsahuPolozkyZaklad[4] = "311";
                            poleObsahuPolozkyZaklad[5] = "000";
                            poleObsahuPolozkyZaklad[6] = AXMath.Round(ds.Castka, 2).ToString();
                            poleObsahuPolozkyZaklad[7] = AXMath.Round(ds.Castka, 2).ToString();
                            poleObsahuPolozkyZaklad[8] = nazev10zap1; //je AccDDPP

                            //vyuctovaci = dle AX  otherDDPP
                            poleObsahuPolozkyZaklad[9] = "P";
                            poleObsahuPolozkyZaklad[10] = ds.Cislo.ToString(); //je otherDDPP
                            // The reference in column 11 is looked up in two steps. First it looks
                            // for an accounting entry on the same balance item with Strana -1,
                            // formatted as "Cislo/Zapis-Radek", for example "2401/3-1". Failing
                            // that, it takes the first Uhrazeno movement and the BankovniDoklad
                            // whose GUID matches it, written as that document's number. If neither
                            // is found, the column stays empty.
                            if (ds.PolozkaSalda is not null)
                            {
                                var s = sess.Query<UcetniZapis>().FirstOrDefault(x => x.PolozkaSalda != null && x.PolozkaSalda.Oid == ds.PolozkaSalda.Oid && (int)x.Strana == -1);
                                if (s is not null)
                                {
                                    poleObsahuPolozkyZaklad[11] = $"{s.Doklad.Cislo}/{s.Zapis}-{s.Radek}";
                                }
                                else
                                {
                                    var ps = ds.PolozkaSalda.Pohyby.FirstOrDefault(x => x.Druh == DruhPohybuSaldaOperativniEnum.Uhrazeno);
                                    if (ps is not null)
                                    {
                                        var bd = sess.Query<BankovniDoklad>().FirstOrDefault(x => x.GUID.GUID == ps.Objekt.GUID);
                                        if (bd is not null)
                                        {
                                            poleObsahuPolozkyZaklad[11] = $"{bd.Cislo}";
                                        }
                                    }
                                }
                            }

                            resultStructure += Environment.NewLine;
                            resultStructure += string.Join("\t", poleObsahuPolozkyZaklad);

                            // Stamping happens only here, inside the branch with a rate group.
                            // Documents without DPH rows therefore remain unstamped and will be
                            // offered again next time.
                            ds.DatumExportu = datumCasExportu;
                            ds.Save();
                            pocetVyexportovano++;
                        }


                    }

                    sess.CommitTransaction();
                }

                // This line is also written after an abort, then reporting zero exported, for
                // example "DDPP - vybráno/vyexportováno 12/0 dokladů".
                protokol = protokol + string.Format("DDPP - vybráno/vyexportováno {0}/{1} dokladů{2}", celkemZaznamu, pocetVyexportovano, Environment.NewLine);
            }

            return resultStructure;
        }

    }
}
