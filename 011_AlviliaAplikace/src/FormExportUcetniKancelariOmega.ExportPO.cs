/*
 * Builds tab-separated text exports of settled cash and bank documents, one line per record: an
 * R00/T00 header, then R01 document records, each followed by R02 posting records. ExportPO reads
 * settled cash documents, either by the Oids in listOid or by a date range chosen through
 * dleVyberuzKnihy. It asks whether documents exported before should be sent again, then stamps
 * DatumExportu on each exported document and saves them all in one transaction. ExportBVold and
 * ExportBVold2 only read settled bank documents in a date range and pair each row-zero accounting
 * entry with its row entries. ExportBVold2 also emits exchange-difference records. Only ExportPO
 * writes a summary into protokol.
 */
using DevExpress.XtraEditors;
using DevExpress.Xpo;

using System;
using System.Linq;
using System.Windows.Forms;

using Alvilia.Aplikace.Forms;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    public partial class FormExportUcetniKancelariOmega : FormKlasik
    {
        /// <summary>
        /// Returns the export text, or an empty string when the user cancels or nothing qualifies.
        /// Appends a cancel note or a selected/exported count to protokol.
        /// </summary>
        public string ExportPO(DateTime Od, DateTime Do, ref string protokol)
        {
            // Stays empty until the first document is actually exported; the header is written
            // then, so an export with no documents produces no header at all.
            var text = "";
            // The same wait window is refreshed with a progress count every tenth document inside
            // the loop.
            SupervisorCore.ShowWaitWindow(string.Format("Pokladna"), null);
            // The session is disposed when this block ends, after the transaction below has been
            // committed.
            using (var session = Torravio.Framework.SupervisorCore.GetSession())
            {
                // Only settled documents (JeZuctovan) are ever considered, in both selection
                // modes.
                var qDoklady = session.Query<PokladniDoklad>().Where(x => x.JeZuctovan == true);

                // When dleVyberuzKnihy is set, the Oid list from the form replaces the date range
                // entirely; Od and Do are then ignored.
                if (dleVyberuzKnihy)
                {
                    qDoklady = qDoklady.Where(x => listOid.Contains(x.Oid));
                }
                else
                {
                    // Compares only the date parts, so both ends are inclusive. For example, Od =
                    // 1.3. and Do = 31.3. still take in a document dated 31.3. at 23:59.
                    qDoklady = qDoklady.Where(x =>(x.Datum.Date >= Od.Date && x.Datum.Date <= Do.Date));
                }

                // Number of selected cash documents, reported later as the "vybráno" figure in
                // protokol.
                int pocetVybranychFV = qDoklady.Count();
                int pocetVyexportFV = 0;
                // Documents whose DatumExportu is already filled count as repeats; only this count
                // decides whether the user is asked.
                int pocetOpakovanych = qDoklady.Where(x => x.DatumExportu != null).Count();
                bool export = true;
                bool resetRozsah = true;

                // Yes resends every selected document, No exports only the documents never
                // exported, and Cancel exports nothing. Without any repeats, every selected
                // document is exported without asking.
                if (pocetOpakovanych > 0)
                {
                    SupervisorCore.AXDialogResultEnum vysledek = SupervisorCore.ShowDialogMessage(string.Format("FV - {0} dokladů již bylo vyexportováno dříve. Odeslat je znovu?", pocetOpakovanych),
                                                                      "Opakované odeslání",
                                                                      SupervisorCore.AXDialogButtons.YesNoCancel);
                    if (vysledek == SupervisorCore.AXDialogResultEnum.Cancel)
                    {
                        export = false;
                    }
                    if (vysledek == SupervisorCore.AXDialogResultEnum.No)
                    {
                        resetRozsah = false;
                    }
                }
                // After a cancel, no data is read or saved; only the abort note and the zero count
                // reach protokol.
                if (!export)
                {
                    protokol += string.Format("Export PO přerušen{0}", Environment.NewLine);
                }
                else
                {
                    // Loads the UcetniZapisy and RadkyDPH collections of all selected documents in
                    // one batch, before the loop walks them.
                    session.PreFetch(qDoklady, "UcetniZapisy", "RadkyDPH");

                    // One transaction covers every DatumExportu stamp, so the stamps become
                    // persistent only together at the commit.
                    session.BeginTransaction();
                    foreach (PokladniDoklad doklad in qDoklady)
                    {
                        // With resetRozsah false (the user answered No), documents that already
                        // have DatumExportu are skipped and are not stamped again.
                        if (resetRozsah || doklad.DatumExportu == null)
                        {
                            doklad.PotlacitNacteniGUID = true;
                            // Counts exported documents, not lines; it drives the header, the
                            // progress display and the "vyexportováno" figure.
                            pocetVyexportFV += 1;
                            if (pocetVyexportFV == 1)
                            {
                                text = "R00	T00";
                            }
                            // Shows progress on every tenth document; with 37 selected, it shows
                            // 10/37, 20/37 and 30/37.
                            if (pocetVyexportFV % 10 == 0)
                            {
                                SupervisorCore.ShowWaitWindow(string.Format("Pokladna {0}/{1}", pocetVyexportFV, pocetVybranychFV), null);
                            }

                            var sF = doklad.UcetniZapisy.FirstOrDefault(x => x.Zapis == 0 && x.Radek == 0);

                            // Each cash line yields one R01 record and two R02 records, plus a
                            // third R02 for VAT when the line is a VAT line.
                            foreach (RadekPokladnihoDokladu r in doklad.Radky)
                            {
                                // Slots that are never assigned stay null; string.Join writes null
                                // as an empty string, so they become empty tab-separated columns
                                // and the column positions stay fixed.
                                string[] d = new string[71];
                                d[0] = "R01";
                                d[1] = "160";
                                d[2] = "PO";
                                d[3] = doklad.Rada.Rada;
                                d[4] = string.Format("{0}/{1}", doklad.Cislo, r.CisloRadku);
                                d[5] = doklad.Cislo.ToString();

                                string vs = "";
                                string icDph = "";

                                // The partner data comes from the line's saldo item when there is
                                // one; otherwise it falls back to the document's own legal
                                // subject.
                                var ps = r.PolozkaSalda;
                                if (ps != null)
                                {
                                    // ps je použit
                                    d[6] = ps.NazevSubjektu;
                                    d[7] = ps.Ico;

                                    var firmaSubjekt = ps.Subjekt as Firma;
                                    if (firmaSubjekt != null)
                                    {
                                        // The column gets the number part derived from the firm's
                                        // Dic, while icDph keeps the raw Dic for the code and
                                        // number columns 43 and 44.
                                        d[8] = Firma.DejICDPH_SK_Cislo(firmaSubjekt.Dic);
                                        icDph = firmaSubjekt.Dic;
                                    }

                                    var dok = ps.Doklad;
                                    if (dok != null)
                                    {
                                        // For a received advance, the variable symbol is
                                        // deliberately left empty; for any other saldo kind, it is
                                        // the number of the linked document.
                                        if (ps.Druh == DruhPolozkySaldaEnum.Prijatá_záloha)
                                        {
                                            vs = "";
                                        }
                                        else
                                        {
                                            vs = dok.Cislo.ToString();
                                        }
                                        // The linked document's DIC is used only when the firm
                                        // supplied no Dic, or when the subject is not a firm.
                                        if (string.IsNullOrWhiteSpace(icDph))
                                        {
                                            icDph = dok.DIC;
                                        }
                                    }
                                }
                                else
                                {
                                    // ps je prazdna bere se pravniSubjekt dokladu
                                    d[6] = doklad.PravniSubjektJmeno;
                                    // Column 8 is first taken from the document's DIC and is then
                                    // overwritten below if the document's subject is a firm.
                                    d[7] = doklad.Ico;
                                    d[8] = Firma.DejICDPH_SK_Cislo(doklad.DIC);

                                    var firmaSubjekt = doklad.Subjekt as Firma;
                                    if (firmaSubjekt != null)
                                    {
                                        d[8] = Firma.DejICDPH_SK_Cislo(firmaSubjekt.Dic);
                                        icDph = firmaSubjekt.Dic;
                                    }
                                }

                                // The "d" format is the current culture's short date pattern, so
                                // the exported date text depends on the machine's regional
                                // settings.
                                d[9] = doklad.Datum.ToString("d");
                                d[12] = doklad.DUZP.ToString("d");
                                d[13] = doklad.Datum.ToString("d");
                                d[14] = doklad.Mena.Kod;
                                d[15] = "1";
                                d[16] = doklad.KurzMeny.ToString();
                                d[17] = doklad.KurzMeny.ToString();

                                if (SupervisorKlasikCore.Nastaveni.NeprimaKotace)
                                {
                                    AXMath.Round((doklad.Castka / Convert.ToDecimal(doklad.KurzMeny)), 2);
                                }
                                else
                                {
                                    AXMath.Round((doklad.Castka * Convert.ToDecimal(doklad.KurzMeny)), 2);
                                }

                                // Exactly one of the base accumulators is filled for a VAT line,
                                // according to its rate kind; the others stay zero so the sums
                                // below equal that single base.
                                decimal zaklad = 0;
                                decimal dphZaklad = 0;
                                decimal dphZaklad0 = 0;
                                decimal dphZakladNe = 0;
                                decimal dphPovinnost = 0;
                                decimal dphOdpocet = 0;
                                decimal dZaklad = 0;
                                decimal dPovinnostOdpocet = 0;

                                string dAZO = "";
                                string dAZ = "";
                                string dAUo = "";

                                // VÝDEJ (expense) lines take their VAT amount from DPHOdpocet, and
                                // other lines from DPHPovinnost. The rate kind picks the
                                // accumulator and the codes that go into the R02 records. Exempt
                                // and not-subject VAT lines get a base but no codes.
                                if (r.JeDPH)
                                {
                                    if (r.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Základní_sazba)
                                    {
                                        // A base-rate line puts its base into zaklad and its VAT
                                        // into dphOdpocet, whichever document direction it has.
                                        zaklad = r.Zaklad;
                                        if (doklad.DruhDokladu == DruhPokladnihoDokladuEnum.VÝDEJ)
                                        {
                                            dphOdpocet = (decimal)r.DPHOdpocet;
                                            dAZO = "bA";
                                            dAZ = "19bA";
                                            dAUo = "B3";
                                        }
                                        else
                                        {
                                            dphOdpocet = (decimal)r.DPHPovinnost;
                                            dAZO = "03";
                                            dAZ = "04";
                                            dAUo = "D2";
                                        }
                                    }
                                    else if (r.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Snížená_sazba)
                                    {
                                        // A reduced-rate line puts its base into dphZaklad and its
                                        // VAT into dphPovinnost.
                                        dphZaklad = r.Zaklad;
                                        if (doklad.DruhDokladu == DruhPokladnihoDokladuEnum.VÝDEJ)
                                        {
                                            dphPovinnost = (decimal)r.DPHOdpocet;
                                            dAZO = "bA";
                                            dAZ = "18bA";
                                            dAUo = "B3";
                                        }
                                        else
                                        {
                                            dphPovinnost = (decimal)r.DPHPovinnost;
                                            dAZO = "03";
                                            dAZ = "";
                                            dAZ = "04";
                                            dAUo = "D2";
                                        }
                                    }
                                    else if (r.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Osvobozeno)
                                    {
                                        dphZaklad0 = r.Zaklad;
                                    }
                                    else if (r.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Není_předmětem_DPH)
                                    {
                                        dphZakladNe = r.Zaklad;
                                    }
                                }
                                else //DPH je 0
                                {
                                    // A line without VAT exports its whole amount as a not-subject
                                    // base, with posting code "V" and no VAT or summary code.
                                    dphZakladNe = r.Castka;
                                    dAZO = "V";
                                    dAZ = "";
                                    dAUo = "";
                                }
                                // With a reduced-rate line of base 100 and VAT 10, dZaklad is 100,
                                // dPovinnostOdpocet is 10, and columns 18 and 19 both get 110.
                                dZaklad = zaklad + dphZaklad + dphZaklad0 + dphZakladNe;
                                dPovinnostOdpocet = dphPovinnost + dphOdpocet;

                                // Columns 18 and 19 both carry the line total (base plus VAT),
                                // rounded to two places.
                                d[18] = (AXMath.Round(dZaklad + dPovinnostOdpocet, 2)).ToString();
                                d[19] = (AXMath.Round(dZaklad + dPovinnostOdpocet, 2)).ToString();
                                d[20] = "19";
                                d[21] = "23";
                                d[68] = "5";
                                d[22] = (AXMath.Round(dphZaklad, 2)).ToString();
                                d[23] = (AXMath.Round(zaklad, 2)).ToString();
                                d[24] = (AXMath.Round(dphZaklad0, 2)).ToString();
                                d[25] = (AXMath.Round(dphZakladNe, 2)).ToString();
                                d[26] = (AXMath.Round(dphPovinnost, 2)).ToString();
                                d[27] = (AXMath.Round(dphOdpocet, 2)).ToString();
                                // The document's rounding amount is repeated on the R01 record of
                                // every line of that document.
                                d[28] = (AXMath.Round(doklad.CastkaZaokrouhleni, 2)).ToString();

                                d[69] = "0.00";
                                d[70] = "0.00";


                                // Only PŘÍJEM (receipt) documents get "+"; every other kind is
                                // written as "-".
                                if (doklad.DruhDokladu == DruhPokladnihoDokladuEnum.PŘÍJEM)
                                {
                                    d[34] = "+";
                                }
                                else
                                {
                                    d[34] = "-";
                                }
                                // When the partner has no ICO, column 36 is filled with oidObcan
                                // from the form.
                                if (string.IsNullOrWhiteSpace(d[7]))
                                {
                                    d[36] = oidObcan;
                                }


                                // Both the code and number columns are derived from the same raw
                                // value; icDph stays empty when neither a firm Dic nor a document
                                // DIC was found.
                                d[43] = Firma.DejICDPH_SK_Kod(icDph);
                                d[44] = Firma.DejICDPH_SK_Cislo(icDph);

                                d[53] = doklad.EvidencniCisloDD;
                                d[54] = doklad.CisloPuvodnihoDD;

                                // Every record starts on a new line, so the first record goes on
                                // the line after the header.
                                text += Environment.NewLine;
                                text += string.Join("\t", d);

                                // The first R02 record posts the full line amount against the
                                // document's own account. A six-character code such as "211000" is
                                // split into "211" and "000". Receipts fill columns 2–3, and other
                                // documents fill columns 4–5. Codes shorter than six characters
                                // leave these columns empty.
                                string[] d1 = new string[26];
                                d1[0] = "R02";
                                d1[1] = "0";
                                var ucet = doklad.Ucet;
                                if (ucet != null)
                                {
                                    if (ucet?.Kod?.Length >= 6)
                                    {
                                        if (doklad.DruhDokladu == DruhPokladnihoDokladuEnum.PŘÍJEM)
                                        {
                                            d1[2] = ucet.Kod.Substring(0, 3);
                                            d1[3] = ucet.Kod.Substring(3, 3);
                                        }
                                        else
                                        {
                                            d1[4] = ucet.Kod.Substring(0, 3);
                                            d1[5] = ucet.Kod.Substring(3, 3);
                                        }
                                    }
                                }

                                d1[6] = (AXMath.Round(r.Castka, 2)).ToString();
                                d1[7] = (AXMath.Round(r.Castka, 2)).ToString();
                                d1[8] = doklad.Popis;
                                d1[9] = "S";
                                text += Environment.NewLine;
                                text += string.Join("\t", d1);

                                // The second R02 record posts the base without VAT against the
                                // line's account, on the side opposite to the document account. It
                                // also carries the posting code, the variable symbol and the
                                // summary code chosen above.
                                string[] d2 = new string[26];
                                d2[0] = "R02";
                                d2[1] = "0";
                                ucet = r.Ucet;
                                if (ucet != null)
                                {
                                    if (ucet.Kod?.Length >= 6)
                                    {
                                        if (doklad.DruhDokladu == DruhPokladnihoDokladuEnum.VÝDEJ)
                                        {
                                            d2[2] = ucet.Kod.Substring(0, 3);
                                            d2[3] = ucet.Kod.Substring(3, 3);
                                        }
                                        else
                                        {
                                            d2[4] = ucet.Kod.Substring(0, 3);
                                            d2[5] = ucet.Kod.Substring(3, 3);
                                        }
                                    }
                                }
                                d2[6] = (AXMath.Round(dZaklad, 2)).ToString();
                                d2[7] = (AXMath.Round(dZaklad, 2)).ToString();
                                d2[8] = r.Poznamka;
                                d2[9] = dAZO;
                                d2[10] = vs;
                                d2[25] = dAUo;
                                text += Environment.NewLine;
                                text += string.Join("\t", d2);

                                // The VAT record uses the VAT group's deduction account for
                                // expenses and its liability account otherwise. It posts
                                // dPovinnostOdpocet on the same side as the line-account record.
                                if (r.JeDPH)
                                {
                                    string[] DPH = new string[26];
                                    DPH[0] = "R02";
                                    DPH[1] = "0";

                                    if (doklad.DruhDokladu == DruhPokladnihoDokladuEnum.VÝDEJ)
                                    {
                                        ucet = r.SkupinaDPH.UcetOdpocet;
                                    }
                                    else
                                    {
                                        ucet = r.SkupinaDPH.UcetPovinnost;
                                    }
                                    if (ucet != null)
                                    {
                                        if (ucet.Kod.Length >= 6)
                                        {
                                            if (doklad.DruhDokladu == DruhPokladnihoDokladuEnum.VÝDEJ)
                                            {
                                                DPH[2] = ucet.Kod.Substring(0, 3);
                                                DPH[3] = ucet.Kod.Substring(3, 3);
                                            }
                                            else
                                            {
                                                DPH[4] = ucet.Kod.Substring(0, 3);
                                                DPH[5] = ucet.Kod.Substring(3, 3);
                                            }
                                        }
                                    }

                                    DPH[6] = (AXMath.Round(dPovinnostOdpocet, 2)).ToString();
                                    DPH[7] = (AXMath.Round(dPovinnostOdpocet, 2)).ToString();
                                    DPH[8] = r.Poznamka;
                                    DPH[9] = dAZ;
                                    DPH[25] = dAUo;
                                    text += Environment.NewLine;
                                    text += string.Join("\t", DPH);
                                }
                            }
                            // Stamps the export time from the form and saves; the save becomes
                            // persistent only at the commit below.
                            doklad.DatumExportu = datumCasExportu;
                            doklad.Save();
                        }

                    }

                    // Commits the stamps of all exported documents at once, after the whole text
                    // has been built.
                    session.CommitTransaction();
                }
                // If the user answers No with 40 selected and 28 already exported, this reports
                // "40/12".
                protokol += string.Format("PO  -  vybráno/vyexportováno {0}/{1} dokladů{2}", pocetVybranychFV, pocetVyexportFV, Environment.NewLine);
            }
            return text;
        }

        /// <summary>
        /// Exports settled bank documents in the date range without asking the user, writing to the
        /// database or touching protokol. Each row-zero accounting entry is paired with its row
        /// entries that have no KurzovyRozdilK link, and each pair yields one R01 and one R02
        /// record.
        /// </summary>
        public string ExportBVold(DateTime Od, DateTime Do, ref string protokol)
        {
            var text = "";
            using (var session = Torravio.Framework.SupervisorCore.GetSession())
            {
                int pocetDat = 0;
                // The date range here always applies; the Oid selection used by ExportPO plays no
                // part.
                var qDoklady = session.Query<BankovniDoklad>().Where(x => x.Datum.Date >= Od.Date && x.Datum.Date <= Do.Date && x.JeZuctovan == true);
                foreach (BankovniDoklad doklad in qDoklady)
                {
                    // Row-zero entries act as the counter side; the inner loop takes every other
                    // row of the same Zapis number.
                    foreach (UcetniZapis modryZapis in doklad.UcetniZapisy.Where(x => x.Radek == 0))
                    {
                        foreach (UcetniZapis d in doklad.UcetniZapisy.Where(x => x.Zapis == modryZapis.Zapis && x.Radek > 0 && x.KurzovyRozdilK == null))
                        {
                            // A pair is exported only when both entries have an account code of at
                            // least six characters; otherwise it is skipped silently and does not
                            // count toward the header.
                            if (modryZapis.Ucet?.Kod != null)
                            {
                                if (modryZapis.Ucet.Kod.Length >= 6)
                                {
                                    if (d.Ucet?.Kod != null)
                                    {
                                        if (d.Ucet.Kod.Length >= 6)
                                        {
                                            pocetDat += 1;
                                            // The header is written once, before the first pair
                                            // that passes the account checks.
                                            if (pocetDat == 1)
                                            {
                                                text = "R00	T00";
                                            }

                                            string[] d1 = new string[54];
                                            d1[0] = "R01";
                                            d1[1] = "170";
                                            d1[2] = "BV";
                                            d1[3] = doklad.Rada.Rada;
                                            // The identifier joins document number, Zapis and row,
                                            // for example "15/2-3".
                                            d1[4] = string.Format("{0}/{1}-{2}", doklad.Cislo, modryZapis.Zapis, d.Radek);
                                            d1[5] = doklad.Cislo.ToString();

                                            // Partner columns come only from the row entry's saldo
                                            // item; without one, they stay empty and column 36
                                            // falls back to oidObcan.
                                            var ps = d.PolozkaSalda;
                                            if (ps != null)
                                            {
                                                d1[6] = ps.NazevSubjektu;
                                                d1[7] = ps.Ico;
                                                var f = ps.Subjekt as Firma;
                                                if (f != null)
                                                {
                                                    d1[8] = Firma.DejICDPH_SK_Cislo(f.Dic);
                                                }
                                            }
                                            // All five date columns use the date of the row-zero
                                            // entry, not the date of the document.
                                            d1[9] = modryZapis.Datum.ToString("d");
                                            d1[10] = modryZapis.Datum.ToString("d");
                                            d1[11] = modryZapis.Datum.ToString("d");
                                            d1[12] = modryZapis.Datum.ToString("d");
                                            d1[13] = modryZapis.Datum.ToString("d");
                                            d1[14] = modryZapis.Mena.Kod;
                                            d1[15] = "1";
                                            d1[16] = modryZapis.KurzMeny.ToString();
                                            d1[17] = modryZapis.KurzMeny.ToString();

                                            if (SupervisorKlasikCore.Nastaveni.NeprimaKotace)
                                            {
                                                AXMath.Round((doklad.Castka / Convert.ToDecimal(doklad.KurzMeny)), 2);
                                            }
                                            else
                                            {
                                                AXMath.Round((doklad.Castka * Convert.ToDecimal(doklad.KurzMeny)), 2);
                                            }
                                            // Columns 18 and 19 are written unrounded; only column
                                            // 25 is rounded to two places.
                                            d1[18] = d.Castka.ToString();
                                            d1[19] = d.CastkaKC.ToString();
                                            d1[20] = "10";
                                            d1[21] = "20";
                                            d1[25] = (AXMath.Round(d.CastkaKC, 2)).ToString();

                                            if (string.IsNullOrWhiteSpace(d1[7]))
                                            {
                                                d1[36] = oidObcan;
                                            }

                                            string[] d2 = new string[10];
                                            d2[0] = "R02";
                                            d2[1] = "0";
                                            // Column 35 is "-" for every exported pair, while
                                            // column 34 depends on the side of the row entry.
                                            d1[35] = "-";
                                            // When the row entry is on the MD side, its account
                                            // fills columns 2–3 and the row-zero account fills
                                            // 4–5, with sign "-". Otherwise the two are swapped
                                            // and the sign is "+".
                                            if (d.Strana == StranaObratuUctuEnum.MD)
                                            {
                                                d2[2] = d.Ucet.Kod.Substring(0, 3);
                                                d2[3] = d.Ucet.Kod.Substring(3, 3);
                                                d2[4] = modryZapis.Ucet.Kod.Substring(0, 3);
                                                d2[5] = modryZapis.Ucet.Kod.Substring(3, 3);
                                                d1[34] = "-";
                                            }
                                            else
                                            {
                                                d2[2] = modryZapis.Ucet.Kod.Substring(0, 3);
                                                d2[3] = modryZapis.Ucet.Kod.Substring(3, 3);
                                                d2[4] = d.Ucet.Kod.Substring(0, 3);
                                                d2[5] = d.Ucet.Kod.Substring(3, 3);
                                                d1[34] = "+";
                                            }
                                            // The R01 record is joined only here, after its sign
                                            // columns have been set in the branch above.
                                            text += Environment.NewLine;
                                            text += string.Join("\t", d1);
                                            // The R02 record carries the amount in CastkaKC in
                                            // column 6 and the amount in Castka in column 7, with
                                            // code "V".
                                            d2[6] = (AXMath.Round(d.CastkaKC, 2)).ToString();
                                            d2[7] = (AXMath.Round(d.Castka, 2)).ToString();
                                            d2[8] = d.Poznamka;
                                            d2[9] = "V";
                                            text += Environment.NewLine;
                                            text += string.Join("\t", d2);

                                        }
                                    }
                                }
                            }
                        }
                    }

                }
            }
            return text;
        }

        /// <summary>
        /// Works like ExportBVold but with three differences. Row-zero entries carrying a
        /// KurzovyRozdilK link are kept out of the outer loop. Rows are numbered per row-zero
        /// entry, and a variable symbol is added. When a row has a linked exchange-difference
        /// entry, two extra R02 records split its amount.
        /// </summary>
        public string ExportBVold2(DateTime Od, DateTime Do, ref string protokol)
        {
            DateTime Od1 = Od;
            DateTime Do1 = Do;
            var text = "";
            using (var session = Torravio.Framework.SupervisorCore.GetSession())
            {
                int pocetDat = 0;
                int pocetDat1 = 0;

                // Both ends of the range are inclusive through the date-only comparison, as in
                // ExportPO.
                var qDoklady = session.Query<BankovniDoklad>().Where(x => x.Datum.Date >= Od1.Date && x.Datum.Date <= Do1.Date && x.JeZuctovan == true);
                foreach (BankovniDoklad doklad in qDoklady)
                {
                    foreach (UcetniZapis modryZapis in doklad.UcetniZapisy.Where(x => x.Radek == 0 && x.KurzovyRozdilK == null))
                    {
                        // Restarts the row counter for each row-zero entry, so identifiers run
                        // "15/2-1", "15/2-2" over only the pairs that pass the account checks.
                        pocetDat1 = 0;
                        foreach (UcetniZapis zapis in doklad.UcetniZapisy.Where(x => x.Zapis == modryZapis.Zapis && x.Radek > 0))
                        {
                            if (modryZapis.Ucet?.Kod != null)
                            {
                                if (modryZapis.Ucet.Kod.Length >= 6)
                                {
                                    if (zapis.Ucet?.Kod != null)
                                    {
                                        if (zapis.Ucet.Kod.Length >= 6)
                                        {
                                            pocetDat += 1;
                                            pocetDat1 += 1;


                                            if (pocetDat == 1)
                                            {
                                                text = "R00	T00";
                                            }



                                            string vs = "";

                                            string[] d1 = new string[54];
                                            d1[0] = "R01";
                                            d1[1] = "170";
                                            d1[2] = "BV";
                                            d1[3] = doklad.Rada.Rada;
                                            d1[4] = string.Format("{0}/{1}-{2}", doklad.Cislo, modryZapis.Zapis, pocetDat1);
                                            d1[5] = doklad.Cislo.ToString();

                                            var ps = zapis.PolozkaSalda;
                                            if (ps != null)
                                            {
                                                d1[6] = ps.NazevSubjektu;
                                                d1[7] = ps.Ico;
                                                var f = ps.Subjekt as Firma;
                                                if (f != null)
                                                {
                                                    // Uses the firm's SK_DIC, and takes the firm's ICO
                                                    // when the saldo item itself has none.
                                                    d1[8] = f.SK_DIC;
                                                    if (string.IsNullOrWhiteSpace(ps.Ico))
                                                    {
                                                        d1[7] = f.Ico;
                                                    }

                                                }
                                                var dok = ps.Doklad;
                                                if (dok != null)
                                                {
                                                    // The variable symbol is the number of the saldo
                                                    // item's linked document; unlike ExportPO, there is
                                                    // no exception for received advances.
                                                    vs = dok.Cislo.ToString();
                                                }
                                            }
                                            d1[9] = modryZapis.Datum.ToString("d");
                                            d1[10] = modryZapis.Datum.ToString("d");
                                            d1[11] = modryZapis.Datum.ToString("d");
                                            d1[12] = modryZapis.Datum.ToString("d");
                                            d1[13] = modryZapis.Datum.ToString("d");
                                            d1[14] = modryZapis.Mena.Kod;
                                            d1[15] = "1";
                                            d1[16] = modryZapis.KurzMeny.ToString();
                                            d1[17] = modryZapis.KurzMeny.ToString();

                                            d1[18] = zapis.Castka.ToString();
                                            d1[19] = zapis.CastkaKC.ToString();
                                            d1[20] = "10";
                                            d1[21] = "20";
                                            d1[25] = (AXMath.Round(zapis.CastkaKC, 2)).ToString();

                                            if (string.IsNullOrWhiteSpace(d1[7]))
                                            {
                                                d1[36] = oidObcan;
                                            }

                                            // Eleven slots here, because column 10 carries the
                                            // variable symbol.
                                            string[] d2 = new string[11];
                                            d2[0] = "R02";
                                            d2[1] = "0";
                                            if (zapis.Strana == StranaObratuUctuEnum.MD)
                                            {
                                                d2[2] = zapis.Ucet.Kod.Substring(0, 3);
                                                d2[3] = zapis.Ucet.Kod.Substring(3, 3);
                                                d2[4] = modryZapis.Ucet.Kod.Substring(0, 3);
                                                d2[5] = modryZapis.Ucet.Kod.Substring(3, 3);
                                                d1[34] = "-";
                                            }
                                            else
                                            {
                                                d2[2] = modryZapis.Ucet.Kod.Substring(0, 3);
                                                d2[3] = modryZapis.Ucet.Kod.Substring(3, 3);
                                                d2[4] = zapis.Ucet.Kod.Substring(0, 3);
                                                d2[5] = zapis.Ucet.Kod.Substring(3, 3);
                                                d1[34] = "+";
                                            }
                                            d2[6] = (AXMath.Round(zapis.CastkaKC, 2)).ToString();
                                            d2[7] = (AXMath.Round(zapis.Castka, 2)).ToString();
                                            d2[8] = zapis.Poznamka;
                                            d2[9] = "V";
                                            d2[10] = vs;

                                            bool jeRozdil = false;

                                            //kurzový rozdíl
                                            string[] K1 = new string[11];
                                            string[] K2 = new string[11];
                                            // A row-zero entry of the same Zapis whose
                                            // KurzovyRozdilK points at this row is its exchange
                                            // difference. Such entries are kept out of the outer
                                            // loop, so they appear only through this lookup.
                                            var rozdil = doklad.UcetniZapisy.FirstOrDefault(z => z.Radek == 0 && z.Zapis == modryZapis.Zapis && z.KurzovyRozdilK == zapis);
                                            if (rozdil != null)
                                            {
                                                jeRozdil = true;
                                                K1[0] = "R02";
                                                K1[1] = "0";
                                                // Column 35 gets "-" only when there is an exchange
                                                // difference; without one it stays empty.
                                                d1[35] = "-";
                                                // With a difference, the row's own account moves
                                                // from the R02 record into K1 on the same side, and
                                                // K2 posts the difference entry's account on that
                                                // side. The R02 record keeps only the row-zero
                                                // account, with the summed amount.
                                                if (zapis.Strana == StranaObratuUctuEnum.MD)
                                                {
                                                    var uc = zapis.Ucet;
                                                    d1[34] = "-";
                                                    K1[2] = uc.Kod.Substring(0, 3);
                                                    K1[3] = uc.Kod.Substring(3, 3);
                                                    K1[4] = "";
                                                    K1[5] = "";
                                                    d2[2] = "";
                                                    d2[3] = "";
                                                }
                                                else
                                                {
                                                    var uc = zapis.Ucet;
                                                    d1[34] = "+";
                                                    K1[2] = "";
                                                    K1[3] = "";
                                                    K1[4] = uc.Kod.Substring(0, 3);
                                                    K1[5] = uc.Kod.Substring(3, 3);
                                                    d2[4] = "";
                                                    d2[5] = "";
                                                }
                                                K1[6] = (AXMath.Round(zapis.CastkaKC, 2)).ToString();
                                                K1[7] = (AXMath.Round(zapis.Castka, 2)).ToString();
                                                K1[8] = zapis.Poznamka;
                                                K1[9] = "V";
                                                K1[10] = vs;

                                                K2[0] = "R02";
                                                K2[1] = "0";
                                                if (zapis.Strana == StranaObratuUctuEnum.MD)
                                                {
                                                    var uc = rozdil.Ucet;
                                                    K2[2] = uc.Kod.Substring(0, 3);
                                                    K2[3] = uc.Kod.Substring(3, 3);
                                                    K2[4] = "";
                                                    K2[5] = "";
                                                }
                                                else
                                                {
                                                    var uc = rozdil.Ucet;
                                                    K2[2] = "";
                                                    K2[3] = "";
                                                    K2[4] = uc.Kod.Substring(0, 3);
                                                    K2[5] = uc.Kod.Substring(3, 3);
                                                }
                                                K2[6] = (AXMath.Round(rozdil.CastkaKC, 2)).ToString();
                                                K2[7] = (AXMath.Round(rozdil.Castka, 2)).ToString();
                                                K2[8] = zapis.Poznamka;
                                                K2[9] = "V";

                                                // If the row has CastkaKC 1000 and the difference
                                                // 25, the R02 record shows 1025, K1 shows 1000 and
                                                // K2 shows 25.
                                                d2[6] = (AXMath.Round(zapis.CastkaKC + rozdil.CastkaKC, 2)).ToString();
                                                d2[7] = (AXMath.Round(zapis.Castka + rozdil.Castka, 2)).ToString();


                                            }

                                            // Records are written in the order R01, R02, then K1
                                            // and K2 when a difference exists.
                                            text += Environment.NewLine;
                                            text += string.Join("\t", d1);
                                            text += Environment.NewLine;
                                            text += string.Join("\t", d2);

                                            if (jeRozdil)
                                            {
                                                text += Environment.NewLine;
                                                text += string.Join("\t", K1);
                                                text += Environment.NewLine;
                                                text += string.Join("\t", K2);

                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                }
            }
            // Returns an empty string when no pair in the range passed the account checks.
            return text;
        }

    }
}
