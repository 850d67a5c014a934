/*
 * Builds tab-separated export text from settled cash documents (PokladniDoklad) selected by date
 * range, and the text is returned to the caller. ExportPOOld writes one R01 record per document,
 * followed by one R02 record per accounting entry. ExportPOdoSrpen2025 writes one R01 record and
 * two or three R02 records per document line. It also asks whether to re-send documents exported
 * before, stamps each exported document with DatumExportu inside one transaction, and appends a
 * summary to protokol. Both methods open their own session from SupervisorCore.GetSession and put
 * the "R00\tT00" header before the first document.
 */
using System;
using System.Linq;
using DevExpress.XtraEditors;
using Torravio.Framework;
using DevExpress.XtraGrid;
using DevExpress.Xpo;
using DevExpress.XtraBars;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraVerticalGrid.Rows;

using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public partial class FormExportUcetniKancelariOmega : FormKlasik
    {
        /// <summary>
        /// Queries settled documents whose date falls within Od..Do. For each document it writes a
        /// 55-slot R01 line, then one R02 line per UcetniZapis. Slots that are never assigned stay
        /// null, and string.Join writes them as empty strings, so every R01 line keeps 54 tabs.
        /// Column meaning depends only on the array index. If no document matches, the result is
        /// "".
        /// </summary>
        public string ExportPOOld(DateTime Od, DateTime Do, ref string protokol)
        {
            string txt = "";

            using (Session session = SupervisorCore.GetSession())
            {
                // rc counts the documents processed so the header is written only once, just
                // before the first document. When the range matches nothing, the header is never
                // written.
                int rc = 0;
                // Comparing the .Date parts of both sides makes the whole Do day inclusive. For
                // example, Do = 31.3. 08:00 still includes a document dated 31.3. 23:59.
                foreach (var item in session.Query<PokladniDoklad>().Where(x => x.Datum.Date >= Od.Date && x.Datum.Date <= Do.Date && x.JeZuctovan))
                {
                    rc++;
                    if (rc == 1)
                    {
                        txt = "R00" + "\t" + "T00";
                    }

                    // Slots 10, 11, 29–43 and 45–52 are never set and come out as empty columns.
                    // Moving a value to another index moves it to another output column.
                    string[] p = new string[55];
                    p[0] = "R01";
                    p[1] = "160";
                    p[2] = "PO";
                    p[3] = item.Rada.Rada;
                    p[4] = item.Cislo.ToString();
                    p[5] = item.EvidencniCisloDD;
                    p[6] = item.PravniSubjektJmeno;
                    p[7] = item.Ico;
                    p[8] = item.DIC;
                    // ToString("d") and the later decimal ToString calls use the current thread
                    // culture, so date format and decimal separator follow the machine settings.
                    p[9] = item.Datum.ToString("d");
                    p[12] = item.DUZP.ToString("d");
                    p[13] = item.Datum.ToString("d");
                    p[14] = item.Mena.Kod;
                    p[15] = "1";
                    p[16] = item.KurzMeny.ToString();
                    p[17] = item.KurzMeny.ToString();

                    // castkaKc depends on the NeprimaKotace setting. It divides by the rate when
                    // the setting is on and multiplies when it is off. For example, Castka 100 and
                    // KurzMeny 25 give 4.00 in the first case and 2500.00 in the second. With a
                    // zero rate, the decimal division throws.
                    decimal castkaKc = 0;
                    if (SupervisorKlasikCore.Nastaveni.NeprimaKotace)
                    {
                        castkaKc = AXMath.Round(item.Castka / Convert.ToDecimal(item.KurzMeny), 2);
                    }
                    else
                    {
                        castkaKc = AXMath.Round(item.Castka * Convert.ToDecimal(item.KurzMeny), 2);
                    }

                    // Slot 18 holds the amount in the document currency rounded to two places, and
                    // slot 19 holds the converted amount from castkaKc.
                    p[18] = AXMath.Round(item.Castka, 2).ToString();
                    p[19] = castkaKc.ToString();
                    p[20] = "10";       // sazba DPH
                    p[21] = "20";       // sazba DPH


                    // VAT bases are summed per rate kind over all RadkyDPH of the document. A rate
                    // kind with no rows sums to 0 and is written as "0".
                    decimal ZakladZ = item.RadkyDPH.Where(x => x.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Základní_sazba).Sum(x => x.ZakladCM);
                    decimal ZakladN = item.RadkyDPH.Where(x => x.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Snížená_sazba).Sum(x => x.ZakladCM);
                    decimal ZakladO = item.RadkyDPH.Where(x => x.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Osvobozeno).Sum(x => x.ZakladCM);
                    decimal ZakladP = item.RadkyDPH.Where(x => x.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Není_předmětem_DPH).Sum(x => x.ZakladCM);


                    // Only the standard and reduced rates carry a tax amount. Exempt and
                    // out-of-scope rows contribute only bases.
                    decimal dphZ = item.RadkyDPH.Where(x => x.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Základní_sazba).Sum(x => x.DanPovinnostCM);
                    decimal dphN = item.RadkyDPH.Where(x => x.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Snížená_sazba).Sum(x => x.DanPovinnostCM);

                    // The output order is reduced, standard, exempt, then out-of-scope. It is not
                    // the order in which the sums were computed above.
                    p[22] = AXMath.Round(ZakladN, 2).ToString();
                    p[23] = AXMath.Round(ZakladZ, 2).ToString();
                    p[24] = AXMath.Round(ZakladO, 2).ToString();
                    p[25] = AXMath.Round(ZakladP, 2).ToString();
                    p[26] = AXMath.Round(dphN, 2).ToString();
                    p[27] = AXMath.Round(dphZ, 2).ToString();


                    p[28] = AXMath.Round(item.CastkaZaokrouhleni, 2).ToString();

                    #region další položky
                    p[44] = item.SK_ICDPH;
                    p[53] = item.EvidencniCisloDD;
                    p[54] = item.CisloPuvodnihoDD;
                    #endregion


                    // Separates this document's R01 line from the text before it. After the first
                    // document, txt already holds at least the header.
                    if (!string.IsNullOrWhiteSpace(txt))
                        txt += Environment.NewLine;

                    txt += string.Join("\t", p);



                    // Each accounting entry becomes one R02 line. When UcetMD is set, its code
                    // goes into slots 2–3; only when UcetMD is null does UcetDal go into slots
                    // 4–5. The code is split into its first three and next three characters, so
                    // "211100" becomes "211" and "100". A code shorter than six characters leaves
                    // both slots empty, and characters beyond the sixth are dropped.
                    foreach (UcetniZapis uz in item.UcetniZapisy)
                    {
                        string[] z = new string[10];
                        z[0] = "R02";
                        z[1] = "0";


                        Ucet u = null;
                        if (uz.UcetMD != null)
                        {
                            u = uz.UcetMD;
                            if (u.Kod.Length >= 6)
                            {
                                z[2] = u.Kod.Substring(0, 3);
                                z[3] = u.Kod.Substring(3, 3);
                            }
                        }
                        else if (uz.UcetDal != null)
                        {
                            u = uz.UcetDal;
                            if (u.Kod.Length >= 6)
                            {
                                z[4] = u.Kod.Substring(0, 3);
                                z[5] = u.Kod.Substring(3, 3);
                            }
                        }

                        // The same rounded CastkaKC is written to both amount slots, 6 and 7.
                        z[6] = AXMath.Round(uz.CastkaKC, 2).ToString();
                        z[7] = AXMath.Round(uz.CastkaKC, 2).ToString();
                        z[8] = uz.Poznamka;

                        txt += Environment.NewLine;
                        txt += string.Join("\t", z);
                    }
                }
            }

            return txt;

        }


        /// <summary>
        /// Selects settled documents either by listOid or by date range. It prompts when some were
        /// exported earlier, then batch-loads related collections. Within one transaction it writes
        /// the records for every document line, stamps DatumExportu and saves each exported
        /// document. The return value is the export text, and protokol receives a progress note.
        /// </summary>
        public string ExportPOdoSrpen2025(DateTime Od, DateTime Do, ref string protokol)
        {
            string txt = "";
            // Shows a wait window that is later refreshed with a running count.
            SupervisorCore.ShowWaitWindow(string.Format("Pokladna"), null);

            using (Session session = SupervisorCore.GetSession())
            {
                // Starts from settled documents only. When dleVyberuzKnihy is true, the Od/Do
                // range is ignored and only documents whose Oid is in listOid are taken.
                IQueryable<PokladniDoklad> filtrovany = session.Query<PokladniDoklad>().Where(x => x.JeZuctovan);
                if (dleVyberuzKnihy)
                {
                    filtrovany = filtrovany.Where(x => listOid.Contains(x.Oid));
                }
                else
                {
                    filtrovany = filtrovany.Where(x => x.Datum.Date >= Od.Date && x.Datum.Date <= Do.Date);
                }

                // vsechno counts every selected document, including ones that will be skipped as
                // already exported. It feeds both the progress text and the final summary.
                var vsechno = filtrovany.Count();
                int rcCelkem = 0;
                int rcExportovany = 0;

                // Documents that already have DatumExportu are counted, and the user is asked only
                // when at least one exists. Cancel stops the export. Yes includes those documents
                // again. No exports only documents never exported.
                var puvodneExportovany = filtrovany.Where(x => x.DatumExportu != null).Count();
                bool pokracovat = true;
                bool vcetneOpakovanych = false;
                if (puvodneExportovany > 0)
                {
                    var odpoved = SupervisorCore.ShowDialogMessage(string.Format("FV - {0} dokladů již bylo vyexportováno dříve. Odeslat je znovu?", puvodneExportovany), "Opakované odeslání", SupervisorCore.AXDialogButtons.YesNoCancel, null);
                    if (odpoved == SupervisorCore.AXDialogResultEnum.Cancel)
                    {
                        pokracovat = false;
                    }
                    else if (odpoved == SupervisorCore.AXDialogResultEnum.Yes)
                    {
                        vcetneOpakovanych = true;
                    }
                }

                if (!pokracovat)
                {
                    // On cancel, nothing is written or saved and the method returns "". The
                    // summary line below is still appended, reporting 0 exported documents.
                    protokol += string.Format("Export PO přerušen{0}", Environment.NewLine);
                }
                else
                {
                    // Loads UcetniZapisy and RadkyDPH for all selected documents in batches.
                    // Without this, the loop would query those collections separately for each
                    // document.
                    session.PreFetch(filtrovany, "UcetniZapisy", "RadkyDPH");
                    // Every DatumExportu stamp and Save in the loop becomes permanent only at
                    // CommitTransaction. An exception thrown before the commit leaves the stamps
                    // uncommitted.
                    session.BeginTransaction();

                    foreach (PokladniDoklad item in filtrovany)
                    {
                        // Skips documents that already have DatumExportu, unless the user chose
                        // Yes to re-send them.
                        if (!item.DatumExportu.HasValue || vcetneOpakovanych)
                        {
                            item.PotlacitNacteniGUID = true;
                            rcCelkem++;
                            if (rcCelkem == 1)
                            {
                                txt = "R00" + "\t" + "T00";
                            }

                            // Refreshes progress on every tenth exported document, for example
                            // "Pokladna 10/37" and then "20/37". Skipped documents do not
                            // increment rcCelkem, so the counter can stop below the total.
                            if (rcCelkem % 10 == 0)
                            {
                                SupervisorCore.ShowWaitWindow(string.Format("Pokladna {0}/{1}", rcCelkem, vsechno), null);
                            }


                            UcetniZapis ucetniZapis = item.UcetniZapisy.FirstOrDefault(x => x.Zapis == 0 && x.Radek == 0);
                            // Each document line yields one R01 record, then R02 records in this
                            // order: the document account (p_dp01), the line account (p_dp03) and,
                            // for VAT lines only, the VAT account (p_dp02). A document with two
                            // lines, one of them with VAT, therefore gives 2 R01 and 5 R02
                            // records.
                            foreach (RadekPokladnihoDokladu p in item.Radky)
                            {
                                string[] p_dozasObchod = new string[55];
                                p_dozasObchod[0] = "R01";
                                p_dozasObchod[1] = "160";
                                p_dozasObchod[2] = "PO";
                                p_dozasObchod[3] = item.Rada.Rada;
                                // Slot 4 combines the document number with the line number, so
                                // Cislo 125 and CisloRadku 2 give "125/2". Slot 5 keeps the plain
                                // document number.
                                p_dozasObchod[4] = string.Format("{0}/{1}", item.Cislo, p.CisloRadku);
                                p_dozasObchod[5] = item.Cislo.ToString();

                                string DK = "";
                                string IC_DIC = "";
                                // When the line is linked to a PolozkaSalda, the subject comes
                                // from that link. IC_DIC takes the firm's Dic when the subject is
                                // a Firma, and otherwise falls back to the linked Doklad's DIC. DK
                                // receives the Doklad number except for received advances
                                // (Prijatá_záloha), where it stays empty. DK later fills slot 10
                                // of the p_dp03 record.
                                if (p.PolozkaSalda != null)
                                { // settlement entries 
                                    p_dozasObchod[6] = p.PolozkaSalda.NazevSubjektu;
                                    p_dozasObchod[7] = p.PolozkaSalda.Ico;
                                    if (p.PolozkaSalda.Subjekt is Firma f)
                                    {
                                        p_dozasObchod[8] = Firma.DejICDPH_SK_Cislo(f.Dic);
                                        IC_DIC = f.Dic;
                                    }

                                    Doklad d = p.PolozkaSalda.Doklad;
                                    if (d != null)
                                    {
                                        if (p.PolozkaSalda.Druh == DruhPolozkySaldaEnum.Prijatá_záloha)
                                        {
                                            DK = "";
                                        }
                                        else
                                        {
                                            DK = d.Cislo.ToString();
                                        }
                                        if (string.IsNullOrWhiteSpace(IC_DIC))
                                        {
                                            IC_DIC = d.DIC;
                                        }
                                    }

                                }
                                else
                                {
                                    // Without a PolozkaSalda link, the document's own subject is
                                    // used. Slot 8 is first derived from item.DIC and then
                                    // overwritten when Subjekt is a Firma. IC_DIC is set only in
                                    // the Firma case, so slots 43 and 44 are otherwise derived
                                    // from an empty string.
                                    p_dozasObchod[6] = item.PravniSubjektJmeno;
                                    p_dozasObchod[7] = item.Ico;
                                    p_dozasObchod[8] = Firma.DejICDPH_SK_Cislo(item.DIC);
                                    if (item.Subjekt is Firma f)
                                    {
                                        p_dozasObchod[8] = Firma.DejICDPH_SK_Cislo(f.Dic);
                                        IC_DIC = f.Dic;
                                    }
                                }


                                p_dozasObchod[9] = item.Datum.ToString("d");
                                p_dozasObchod[12] = item.DUZP.ToString("d");
                                p_dozasObchod[13] = item.Datum.ToString("d");
                                p_dozasObchod[14] = item.Mena.Kod;
                                p_dozasObchod[15] = "1";
                                p_dozasObchod[16] = item.KurzMeny.ToString();
                                p_dozasObchod[17] = item.KurzMeny.ToString();

                                decimal castkaKc = 0;
                                if (SupervisorKlasikCore.Nastaveni.NeprimaKotace)
                                {
                                    castkaKc = AXMath.Round(item.Castka / Convert.ToDecimal(item.KurzMeny), 2);
                                }
                                else
                                {
                                    castkaKc = AXMath.Round(item.Castka * Convert.ToDecimal(item.KurzMeny), 2);
                                }


                                // Each line has one SkupinaDPH, so at most one base variable
                                // becomes nonzero per line. The tax amount of a standard-rate line
                                // goes into dphZaokDan, and that of a reduced-rate line into
                                // dphZaklad. For both rate kinds, VÝDEJ uses DPHOdpocet with codes
                                // "A", "19A" and "B3", and any other direction uses DPHPovinnost
                                // with "03", "04" and "D2".
                                decimal ZakladZny = 0;
                                decimal ZakladN = 0;
                                decimal ZakladO = 0;
                                decimal ZakladN_OZ = 0;
                                decimal dphZaklad = 0;
                                decimal dphZaokDan = 0;
                                decimal zaklad = 0;
                                string typSDN = "";
                                string DP1 = "";
                                string DP4 = "";
                                if (p.JeDPH)
                                {
                                    if (p.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Základní_sazba)
                                    {
                                        ZakladZny = p.Zaklad;
                                        if (item.DruhDokladu == DruhPokladnihoDokladuEnum.VÝDEJ)
                                        {
                                            dphZaokDan = p.DPHOdpocet;
                                            typSDN = "A";
                                            DP1 = "19A";
                                            DP4 = "B3";
                                        }
                                        else
                                        {
                                            dphZaokDan = p.DPHPovinnost;
                                            typSDN = "03";
                                            DP1 = "04";
                                            DP4 = "D2";
                                        }
                                    }
                                    else if (p.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Snížená_sazba)
                                    {
                                        ZakladN = p.Zaklad;
                                        if (item.DruhDokladu == DruhPokladnihoDokladuEnum.VÝDEJ)
                                        {
                                            dphZaklad = p.DPHOdpocet;
                                            typSDN = "A";
                                            DP1 = "19A";
                                            DP4 = "B3";
                                        }
                                        else
                                        {
                                            dphZaklad = p.DPHPovinnost;
                                            typSDN = "03";
                                            DP1 = "";
                                            DP1 = "04";
                                            DP4 = "D2";
                                        }
                                    }
                                    else if (p.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Osvobozeno)
                                    {
                                        ZakladN_OZ = p.Zaklad;
                                    }
                                    else if (p.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Není_předmětem_DPH)
                                    {
                                        ZakladO = p.Zaklad;
                                    }
                                }
                                else
                                {
                                    // For a line without VAT, the whole line amount counts as the
                                    // out-of-scope base and typSDN is "V".
                                    ZakladO = p.Castka;
                                    typSDN = "V";
                                    DP1 = "";
                                    DP4 = "";
                                }

                                // Example: a standard-rate income line with Zaklad 100 and
                                // DPHPovinnost 23 gives zaklad 100 and DPH 23. That writes "123"
                                // to slots 18 and 19, "100" to slot 23 and "23" to slot 27.
                                zaklad = ZakladZny + ZakladN + ZakladN_OZ + ZakladO;
                                decimal DPH = dphZaokDan + dphZaklad;

                                p_dozasObchod[18] = AXMath.Round(zaklad + DPH, 2).ToString();
                                p_dozasObchod[19] = AXMath.Round(zaklad + DPH, 2).ToString();
                                p_dozasObchod[20] = "19"; // sazba DPH
                                p_dozasObchod[21] = "23"; // sazba DPH

                                p_dozasObchod[22] = AXMath.Round(ZakladN, 2).ToString();
                                p_dozasObchod[23] = AXMath.Round(ZakladZny, 2).ToString();
                                p_dozasObchod[24] = AXMath.Round(ZakladN_OZ, 2).ToString();
                                p_dozasObchod[25] = AXMath.Round(ZakladO, 2).ToString();

                                p_dozasObchod[26] = AXMath.Round(dphZaklad, 2).ToString();
                                p_dozasObchod[27] = AXMath.Round(dphZaokDan, 2).ToString();

                                // CastkaZaokrouhleni belongs to the whole document, so the same
                                // rounding amount is repeated on the R01 record of every line.
                                p_dozasObchod[28] = AXMath.Round(item.CastkaZaokrouhleni, 2).ToString();

                                // Slot 34 is "+" only for PŘÍJEM. Every other document direction
                                // gets "-".
                                if (item.DruhDokladu == DruhPokladnihoDokladuEnum.PŘÍJEM)
                                {
                                    p_dozasObchod[34] = "+";
                                }   
                                else
                                {
                                    p_dozasObchod[34] = "-";
                                }

                                // When the subject has no ICO in slot 7, slot 36 is filled from
                                // oidObcan.
                                if (string.IsNullOrWhiteSpace(p_dozasObchod[7]))
                                {
                                    p_dozasObchod[36] = oidObcan;
                                }

                                // Slots 43 and 44 are both derived from IC_DIC through the two
                                // Firma helpers, independently of the value already placed in slot
                                // 8.
                                p_dozasObchod[43] = Firma.DejICDPH_SK_Kod(IC_DIC);
                                p_dozasObchod[44] = Firma.DejICDPH_SK_Cislo(IC_DIC) ;

                                p_dozasObchod[53] = item.EvidencniCisloDD;
                                p_dozasObchod[54] = item.CisloPuvodnihoDD;

                                txt += Environment.NewLine;
                                txt += string.Join("\t", p_dozasObchod);
                                // The document's own account goes on one side of the entry: slots
                                // 2–3 for PŘÍJEM and slots 4–5 otherwise. The amount is the full
                                // p.Castka, and the same six-character split rule as in
                                // ExportPOOld applies. A document without Ucet leaves the account
                                // slots empty.
                                string[] p_dp01 = new string[26]; // DP1
                                p_dp01[0] = "R02";
                                p_dp01[1] = "0";
                                Ucet u = item.Ucet;
                                if (u != null)
                                {
                                    if (u.Kod.Length >= 6)
                                    {
                                        if (item.DruhDokladu == DruhPokladnihoDokladuEnum.PŘÍJEM)
                                        {
                                            p_dp01[2] = u.Kod.Substring(0, 3);
                                            p_dp01[3] = u.Kod.Substring(3, 3);
                                        }
                                        else
                                        {
                                            p_dp01[4] = u.Kod.Substring(0, 3);
                                            p_dp01[5] = u.Kod.Substring(3, 3);
                                        }
                                    }
                                }


                                p_dp01[6] = AXMath.Round(p.Castka, 2).ToString();
                                p_dp01[7] = AXMath.Round(p.Castka, 2).ToString();
                                p_dp01[8] = item.Popis;
                                p_dp01[9] = "S";
                                txt += Environment.NewLine;


                                txt += string.Join("\t", p_dp01);

                                // The line account goes on the side opposite the document account:
                                // slots 2–3 for VÝDEJ and 4–5 otherwise. The amount is the
                                // computed base zaklad, not p.Castka.
                                string[] p_dp03 = new string[26]; // DP3
                                p_dp03[0] = "R02";
                                p_dp03[1] = "0";
                                u = p.Ucet;
                                if (u != null)
                                {
                                    if (u.Kod.Length >= 6)
                                    {
                                        if (item.DruhDokladu == DruhPokladnihoDokladuEnum.VÝDEJ)
                                        {
                                            p_dp03[2] = u.Kod.Substring(0, 3);
                                            p_dp03[3] = u.Kod.Substring(3, 3);
                                        }
                                        else
                                        {
                                            p_dp03[4] = u.Kod.Substring(0, 3);
                                            p_dp03[5] = u.Kod.Substring(3, 3);
                                        }
                                    }
                                }

                                p_dp03[6] = AXMath.Round(zaklad, 2).ToString();
                                p_dp03[7] = AXMath.Round(zaklad, 2).ToString();
                                p_dp03[8] = p.Poznamka;
                                p_dp03[9] = typSDN;
                                p_dp03[10] = DK;
                                p_dp03[25] = DP4;
                                txt += Environment.NewLine;

                                txt += string.Join("\t", p_dp03);

                                // The VAT record is written only for lines with JeDPH. Its account
                                // comes from SkupinaDPH: UcetOdpocet for VÝDEJ and UcetPovinnost
                                // otherwise. It uses the same side as the line account and carries
                                // the summed DPH together with DP1 and DP4.
                                if (p.JeDPH)
                                {
                                    string[] p_dp02 = new string[26]; // DP2
                                    p_dp02[0] = "R02";
                                    p_dp02[1] = "0";

                                    if (item.DruhDokladu == DruhPokladnihoDokladuEnum.VÝDEJ)
                                    {
                                        u = p.SkupinaDPH.UcetOdpocet;
                                    }
                                    else
                                    {
                                        u = p.SkupinaDPH.UcetPovinnost;
                                    }

                                    if (u != null)
                                    {
                                        if (u.Kod.Length >= 6)
                                        {
                                            if (item.DruhDokladu == DruhPokladnihoDokladuEnum.VÝDEJ)
                                            {
                                                p_dp02[2] = u.Kod.Substring(0, 3);
                                                p_dp02[3] = u.Kod.Substring(3, 3);
                                            }
                                            else
                                            {
                                                p_dp02[4] = u.Kod.Substring(0, 3);
                                                p_dp02[5] = u.Kod.Substring(3, 3);
                                            }
                                        }
                                    }

                                    p_dp02[6] = AXMath.Round(DPH, 2).ToString();
                                    p_dp02[7] = AXMath.Round(DPH, 2).ToString();
                                    p_dp02[8] = p.Poznamka;
                                    p_dp02[9] = DP1;
                                    p_dp02[25] = DP4;
                                    txt += Environment.NewLine;

                                    txt += string.Join("\t", p_dp02);
                                }
                                // konec DP2
                            }

                            // Each exported document is stamped with datumCasExportu and saved
                            // within the open transaction, so the next run can recognise it as
                            // already exported. rcExportovany counts documents, not lines.
                            item.DatumExportu = datumCasExportu;
                            item.Save();
                            rcExportovany++;
                        }
                    }
                    session.CommitTransaction();
                }

                // Reports selected versus exported documents. For example, 40 selected with 5
                // exported earlier and the answer No gives "40/35".
                protokol += string.Format("PO  -  vybráno/vyexportováno {0}/{1} dokladů{2}", vsechno, rcExportovany, Environment.NewLine);
            }

            return txt;
        }
    }
}
