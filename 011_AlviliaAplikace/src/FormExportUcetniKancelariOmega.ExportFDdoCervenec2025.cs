/*
 * Builds a tab-separated text export of posted received invoices (FakturaDosla), selected either
 * by the Od..Do date range or by the OIDs in listOid, and returns it as one string. After a header
 * line "R00\tT00", each exported invoice adds one R01 head row. It then adds R02 rows built from
 * its accounting entries and VAT lines, and finally R02 rows for its advance-deduction entries.
 * Invoices that already have a DatumExportu are skipped unless the user agrees to send them again.
 * Each exported invoice is stamped with datumCasExportu and saved inside a single session
 * transaction that is committed after the loop, and a summary line is appended to protokol.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torravio.Framework;
using Torravio.Model;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;
using Alvilia.Komunikace;
using Alvilia.Komunikace.Core;

namespace Alvilia.Aplikace
{
    public partial class FormExportUcetniKancelariOmega : FormKlasik
    {
        /// <summary>
        /// Returns the accumulated export text. The result is an empty string when no invoice was
        /// exported, because the header is written only when the first invoice is counted. protokol
        /// is only appended to here. The method opens its own session and disposes it before
        /// returning.
        /// </summary>
        public string ExportFDdoCervenec2025(DateTime Od, DateTime Do, ref String protokol)
        {
            // Accumulates the whole export by repeated concatenation; the catch block relies on
            // its length to undo a failed invoice.
            string radky = "";
            using (Session session = SupervisorCore.GetSession())
            {
                // Only invoices with JeZuctovan set are considered. The selection or period filter
                // below narrows this query further, and it is not run until Count or the loop
                // enumerates it.
                var dok = session.Query<FakturaDosla>().Where(x => x.JeZuctovan);
                // Interpolated as a prefix into several side tags below; for example
                // "{rozpocetoveOrganizace}A" gives "19A".
                string rozpocetoveOrganizace = "19";

                SupervisorCore.ShowWaitWindow(String.Format($"FD"));
                // dleVyberuzKnihy switches between the explicit selection in listOid and the date
                // range; in selection mode Od and Do are ignored.
                if (dleVyberuzKnihy)
                {
                    dok = dok.Where(x => listOid.Contains(x.Oid));
                }
                else
                {
                    // Both bounds are compared on the date part only, so whole days are included
                    // at both ends. With Od 1.7. 14:00 and Do 31.7. 08:00, invoices dated at any
                    // time on 1.7. or 31.7. are selected.
                    dok = dok.Where(x => x.Datum.Date >= Od.Date && x.Datum.Date <= Do.Date);
                }
                // Counts every selected invoice, including those that may later be skipped as
                // already exported. It is the first number in the protocol summary and the total
                // shown in the progress text.
                var pocetDokladu = dok.Count();
                var cnt = 0;
                var vyexportovano = 0;
                // Becomes false only when the user answers No, which stops the whole export.
                bool pokracovat = true;
                // While true, invoices that already have a DatumExportu are skipped; it becomes
                // false only when the user answers Yes to resending.
                bool pouzeStorno = true;

                // Counted over the same filtered query, so only selected invoices are included.
                var pocetDriveExportovanych = dok.Where(x => x.DatumExportu != null).Count();
                if (pocetDriveExportovanych > 0)
                {
                    // Asked only when at least one selected invoice already has an export date.
                    // Any result other than Yes or No leaves both flags at their defaults, so the
                    // export runs and skips the previously exported invoices.
                    var odpoved = SupervisorCore.ShowDialogMessage($"FD - {pocetDriveExportovanych} dokladů již bylo vyexportováno dříve. Odeslat je znovu?", "Opakované odeslání", SupervisorCore.AXDialogButtons.YesNo);
                    if (odpoved == SupervisorCore.AXDialogResultEnum.No)
                    {
                        pokracovat = false; //neprovadet duplicitni export
                    }
                    else if (odpoved == SupervisorCore.AXDialogResultEnum.Yes)
                    {
                        pouzeStorno = false;
                    }
                }

                if (!pokracovat)
                {
                    // Nothing is exported or stamped in this case, but the summary line at the end
                    // is still appended and shows zero exported.
                    protokol += $"Export FD přerušen{Environment.NewLine}";
                }
                else
                {
                    // Loads the UcetniZapisy and RadkyDPH collections for all selected invoices up
                    // front, since the loop reads both collections several times per invoice.
                    session.PreFetch<FakturaDosla>(dok, "UcetniZapisy", "RadkyDPH");
                    // One transaction spans the whole loop. Each invoice is saved inside it, and
                    // all of them are committed together after the loop.
                    session.BeginTransaction();
                    foreach (FakturaDosla doklad in dok)
                    {
                        // The text length and the counter are remembered here so the catch block
                        // can roll the output back to its state before this invoice.
                        int delkaPredDokladem = radky.Length;
                        int cntPredDokladem = cnt;
                        try
                        {
                            // An invoice is exported when it has never been exported, or when the
                            // user chose to resend already exported ones.
                            if (doklad.DatumExportu == null || !pouzeStorno)
                            {
                                doklad.PotlacitNacteniGUID = true;
                                cnt++;

                                // The header is written when the first invoice is counted,
                                // replacing the empty text. If that invoice then fails, the catch
                                // restores an empty string and cnt 0, so the next invoice writes
                                // the header again.
                                if (cnt == 1)
                                {
                                    radky = $"R00{'\u0009'}T00";
                                }

                                // Updates the wait window at every tenth counted invoice, for
                                // example "FD 20/57" when 20 of 57 selected invoices have been
                                // reached.
                                if ((cnt % 10) == 0)
                                {
                                    SupervisorCore.ShowWaitWindow(String.Format($"FD {cnt}/{pocetDokladu}"));
                                }

                                string typDokladu = "";
                                string druhDokladu = "";
                                // Chooses the document type and kind from the VAT content. Any
                                // reverse-charge line with a nonzero deduction, or an invoice with
                                // EU place of supply, gives 130/DF; otherwise a negative total
                                // gives 350/zDD and everything else gives 330/zDF. The first test
                                // wins, so a negative EU invoice still gets 130/DF.
                                if (doklad.RadkyDPH.Any(x => x.SkupinaDPH.MistoPlneni == MistoPlneniDPHEnum.ReverseCharge && x.DanOdpocetCM != 0)
                                    || doklad.MistoPlneni == MistoPlneniDPHEnum.EU)
                                {
                                    typDokladu = "130";
                                    druhDokladu = "DF";
                                }
                                else if (doklad.Castka < 0)
                                {
                                    typDokladu = "350";
                                    druhDokladu = "zDD";
                                }
                                else
                                {
                                    typDokladu = "330";
                                    druhDokladu = "zDF";
                                }

                                decimal zakladZakladni = 0;
                                decimal zakladKracena = 0;
                                decimal zakladDruhaKracena = 0;
                                decimal zakladNulova = 0;
                                decimal danZakladni = 0;
                                decimal danKracena = 0;
                                // For supplies outside the EU, the whole VAT base goes to the
                                // zero-rate column and both tax amounts stay 0. Otherwise bases
                                // are summed per rate type, and the tax per rate is deduction
                                // minus liability; for example, deduction 210 and liability 0
                                // gives 210. Lines whose rate type is none of the four tested
                                // contribute to no sum.
                                if (doklad.MistoPlneni == MistoPlneniDPHEnum.MimoEU)
                                {
                                    zakladNulova = doklad.RadkyDPH.Sum(x => x.ZakladCM);
                                }
                                else
                                {
                                    zakladKracena = doklad.RadkyDPH.Where(x => x.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Snížená_sazba).Sum(x => x.ZakladCM);
                                    zakladZakladni = doklad.RadkyDPH.Where(x => x.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Základní_sazba).Sum(x => x.ZakladCM);
                                    zakladDruhaKracena = doklad.RadkyDPH.Where(x => x.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Druhá_snížená_Sazba).Sum(x => x.ZakladCM);
                                    zakladNulova = doklad.RadkyDPH.Where(x => x.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Osvobozeno).Sum(x => x.ZakladCM);
                                    danKracena = doklad.RadkyDPH.Where(x => x.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Snížená_sazba).Sum(x => x.DanOdpocetCM - x.DanPovinnostCM);
                                    danZakladni = doklad.RadkyDPH.Where(x => x.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Základní_sazba).Sum(x => x.DanOdpocetCM - x.DanPovinnostCM);
                                }

                                // The head row has 56 fields. Indexes that are never assigned stay
                                // null, and String.Join writes them as empty fields, so the row
                                // always has 55 tabs.
                                var row = new string[56];
                                row[0] = "R01";                                                         //Tag
                                row[1] = typDokladu;                                                    //Typ dokladu
                                row[2] = druhDokladu;                                                   //Druh dokladu
                                // Series TUZ is written as DF and ZAH as zDF; any other series
                                // code is written unchanged.
                                row[3] = doklad.Rada.Rada == "TUZ" ? "DF" : doklad.Rada.Rada == "ZAH" ? "zDF" : doklad.Rada.Rada;   //Rada cisel
                                row[4] = $"{doklad.Cislo}";                                             //Cislo
                                row[5] = doklad.EvidencniCisloDD;                                       //EC1
                                row[6] = doklad.PravniSubjektJmeno;                                     //Jmeno
                                row[7] = doklad.Ico;                                                    //ICO
                                row[8] = Firma.DejICDPH_SK_Cislo(doklad.DIC);                           //DIC
                                // Dates use the current culture's short date pattern, so the
                                // exported format follows the machine's regional settings.
                                row[9] = doklad.Datum.ToString("d");                                    //Datum
                                row[10] = doklad.DatumPorizeni.ToString("d");                           //DatumPorizeni
                                row[11] = doklad.PohybSaldokonta.PolozkaSalda.DatumSplatnosti.ToString("d");    //DatumSplatnosti
                                row[12] = doklad.DUZP.ToString("d");                                    //DatumZdPln
                                row[13] = doklad.Datum.ToString("d");                                   //DatumUctovani
                                row[14] = doklad.Mena.Kod;                                              //Mena
                                row[15] = "1";                                                          //Jednotky
                                row[16] = doklad.KurzMeny.ToString();                                   //Kurz
                                row[17] = doklad.KurzMeny.ToString();                                   //Kurz
                                row[18] = AXMath.Round(doklad.Castka,2).ToString();                     //Castka
                                // The converted amount is derived from Castka by dividing or
                                // multiplying by the rate, depending on the NeprimaKotace setting.
                                // For Castka 2500 and KurzMeny 25, it is 100.00 with the setting
                                // on and 62500.00 with it off.
                                row[19] = SupervisorKlasikCore.Nastaveni.NeprimaKotace ? AXMath.Round(doklad.Castka / Convert.ToDecimal(doklad.KurzMeny),2).ToString() : AXMath.Round(doklad.Castka * Convert.ToDecimal(doklad.KurzMeny),2).ToString();   //Prepocet kurzem
                                row[20] = "19";                                                         //symPar
                                row[21] = "23";                                                         //nutProArch
                                row[22] = AXMath.Round(zakladZakladni,2).ToString();                    //zzZakladni
                                row[23] = AXMath.Round(zakladKracena,2).ToString();                     //zzSnizena
                                row[24] = AXMath.Round(zakladDruhaKracena,2).ToString();
                                row[25] = AXMath.Round(zakladNulova,2).ToString();
                                row[26] = AXMath.Round(danZakladni,2).ToString();
                                row[27] = AXMath.Round(danKracena,2).ToString();
                                // Amounts are rounded to two decimals and written with the current
                                // culture's decimal separator, as are all other amounts in this
                                // export.
                                row[28] = AXMath.Round(doklad.CastkaZaokrouhleni,2).ToString();        //ZaokrCastka
                                // When the invoice has no ICO, field 36 is filled from oidObcan;
                                // when it has an ICO, that field stays empty.
                                if (String.IsNullOrWhiteSpace(row[7]))
                                {
                                    row[36] = oidObcan;
                                }
                                row[43] = Firma.DejICDPH_SK_Kod(doklad.DIC);                            //ICDPH_STAT
                                row[44] = Firma.DejICDPH_SK_Cislo(doklad.DIC);                          //ICDPH_CISLO
                                row[45] = AXMath.Round(doklad.CastkaOdpocetZalohy,2).ToString();        //ZaokrCastkaZal
                                row[53] = doklad.EvidencniCisloDD;                                      //EC
                                row[54] = doklad.CisloPuvodnihoDD;
                                // Field 55 carries the DUZP date only for outside-EU and
                                // reverse-charge places of supply; other invoices leave it empty.
                                if ((doklad.MistoPlneni == MistoPlneniDPHEnum.MimoEU) || (doklad.MistoPlneni == MistoPlneniDPHEnum.ReverseCharge))
                                {
                                    row[55] = doklad.DUZP.ToString("d");                                //DatumZdPlneOld
                                }

                                // radky is never empty at this point, because the header was
                                // written for the first invoice, so the head row always starts on
                                // a new line.
                                if (!String.IsNullOrWhiteSpace(radky)) radky += Environment.NewLine;
                                // A tab separates fields and Environment.NewLine separates rows
                                // throughout the output.
                                radky += String.Join("\u0009", row);

                                //Zalohove zapisy se neexportuji
                                List<int> skupinyZALOH = doklad.UcetniZapisy.Where(x=>x.Radek == 0 && x.Ucet.Kod.Substring(0,3) == "321" && x.Strana == StranaObratuUctuEnum.MD).Select(x=>x.Zapis).ToList();

                                // True when no VAT line carries a tax liability. In that case the
                                // invoice's entries are copied in full, with side codes derived
                                // from the VAT lines. Otherwise only entries of Zapis 0 and 1 are
                                // copied, and each VAT line is written as its own base and tax
                                // rows.
                                bool lzeUctovatJenSumacnePodleZapisu = true;
                                foreach (RadekDPH r in doklad.RadkyDPH)
                                {
                                    if (r.DanPovinnostCM != 0) {
                                        lzeUctovatJenSumacnePodleZapisu = false;
                                        break;
                                    }
                                }
                                if (lzeUctovatJenSumacnePodleZapisu)
                                {
                                    string stranaZap_HD = "";
                                    string TagStranaZap_HD = "";
                                    string TagStranaZap_DAN = "";
                                    bool jeMultiUCG = false;
                                    bool priznakDphTuzemskyOsvobozen = false;

                                    // More than one VAT line with a nonzero base marks a
                                    // multi-line invoice. Its non-343 entries are then sided "V",
                                    // and the per-line base rows further down carry the side codes
                                    // instead.
                                    if (doklad.RadkyDPH.Where(x => x.ZakladCM != 0).Count() > 1)
                                    {
                                        jeMultiUCG = true;
                                    }

                                    // rp is the first VAT line with a nonzero deduction, and it
                                    // decides the side codes for the whole invoice. When no line
                                    // has a deduction, sk is null and the entries get "V" with
                                    // empty tags, so a 343 entry then has an empty side field.
                                    RadekDPH rp = doklad.RadkyDPH.Where(x => x.DanOdpocetCM != 0).FirstOrDefault();
                                    var sk = rp?.SkupinaDPH;
                                    if (sk == null)
                                    {
                                        stranaZap_HD = "V";
                                    }
                                    else if (sk.MistoPlneni == MistoPlneniDPHEnum.ReverseCharge)
                                    {
                                        // Reverse charge also sets the flag that adds a base and
                                        // reversed-base row pair after the entries. rp is never
                                        // null in that block, because this branch is reached only
                                        // when sk is set.
                                        priznakDphTuzemskyOsvobozen = true;
                                        stranaZap_HD = "V";
                                        TagStranaZap_HD = $"{rozpocetoveOrganizace}D";
                                        TagStranaZap_DAN = "";
                                    }
                                    else if ((sk.DruhSazby == DruhSazbyDPHEnum.Snížená_sazba))
                                    {
                                        // For the reduced rate, the sign of the deducting line's
                                        // base chooses the side. A negative base gives "Ao" with
                                        // tags "28Ao" and "C2"; otherwise the codes are "A" with
                                        // "19A" and "B2".
                                        if (rp.ZakladCM < 0)
                                        {
                                            stranaZap_HD = "Ao";
                                            TagStranaZap_HD = $"28Ao";
                                            TagStranaZap_DAN = "C2";
                                        }
                                        else
                                        {
                                            stranaZap_HD = "A";
                                            TagStranaZap_HD = $"{rozpocetoveOrganizace}A";
                                            TagStranaZap_DAN = "B2";
                                        }
                                    }
                                    else
                                    {
                                        // Any other rate with a deduction, including the basic
                                        // rate, gets the same codes as a positive reduced-rate
                                        // line.
                                        stranaZap_HD = "A";
                                        TagStranaZap_HD = $"{rozpocetoveOrganizace}A";
                                        TagStranaZap_DAN = "B2";
                                    }

                                    foreach (UcetniZapis r in doklad.UcetniZapisy.Where(x => !skupinyZALOH.Contains(x.Zapis)).OrderBy(x => x.Zapis).ThenBy(x => x.Radek))
                                    {
                                        // Entries without an account, or with an account code
                                        // shorter than six characters, produce no row.
                                        if (r.Ucet != null && r.Ucet.Kod.Length >= 6)
                                        {
                                            // Entry rows have 26 fields; as with the head row,
                                            // unset indexes become empty fields.
                                            var rowRadky = new string[26];
                                            rowRadky[0] = "R02";                                        // Tag
                                            rowRadky[1] = "0";
                                            Ucet analyticky_ucet = null;
                                            // The MD account takes precedence and fills fields 2
                                            // and 3; only when there is no MD account does the Dal
                                            // account fill fields 4 and 5. The code is split into
                                            // its first three and next three characters, so
                                            // "321004" gives "321" and "004".
                                            if (r.UcetMD != null)
                                            {
                                                analyticky_ucet = r.UcetMD;
                                                if (analyticky_ucet.Kod.Length >= 6)
                                                {
                                                    rowRadky[2] = analyticky_ucet.Kod.Substring(0,3); //Symbol uctu
                                                    rowRadky[3] = analyticky_ucet.Kod.Substring(3,3); //Analyticky ucet
                                                }
                                            }
                                            else if (r.UcetDal != null)
                                            {
                                                analyticky_ucet = r.UcetDal;
                                                if (analyticky_ucet.Kod.Length >= 6)
                                                {
                                                    rowRadky[4] = analyticky_ucet.Kod.Substring(0,3); //Symbol uctu
                                                    rowRadky[5] = analyticky_ucet.Kod.Substring(3,3); //Analyticky ucet
                                                }
                                            }
                                            rowRadky[6] = AXMath.Round(r.CastkaKC,2).ToString();       // UcetniCastka
                                            rowRadky[7] = AXMath.Round(r.Castka,2).ToString();         // UcetniCastkaMenaSystemu
                                            rowRadky[8] = r.Poznamka;                                   // Popis

                                            // Side field precedence: an entry whose own account
                                            // starts with 343 gets both tags. Next, the invoice's
                                            // opening line (Zapis 1, Radek 0) gets "S". Then every
                                            // other entry of a multi-line invoice gets "V". The
                                            // rest get the invoice-wide side code and tax tag.
                                            if (r.Ucet.Kod.Substring(0,3) == "343")
                                            {
                                                rowRadky[9] = TagStranaZap_HD;
                                                rowRadky[25] = TagStranaZap_DAN;
                                            }
                                            else if (r.Radek == 0 && r.Zapis == 1)
                                            {
                                                rowRadky[9] = "S";
                                            }
                                            else if (jeMultiUCG)
                                            {
                                                rowRadky[9] = "V";
                                            }
                                            else
                                            {
                                                rowRadky[9] = stranaZap_HD;
                                                rowRadky[25] = TagStranaZap_DAN;
                                            }

                                            radky += Environment.NewLine;
                                            radky += String.Join("\u0009", rowRadky);
                                        }
                                    }

                                    // For a multi-line invoice, each VAT line with a nonzero base
                                    // gets a pair of rows. The first holds the base with its own
                                    // side code and tax tag, the second the same base negated with
                                    // side "V", so each pair sums to zero.
                                    if (jeMultiUCG == true)
                                    {
                                        foreach (RadekDPH rad in doklad.RadkyDPH.Where(x => x.ZakladCM != 0))
                                        {
                                            SkupinaDPH DPHnaSklade = rad.SkupinaDPH;
                                            // The side code is chosen per line here and overwrites
                                            // the invoice-wide values computed earlier. Reverse
                                            // charge is tested first and the reduced rate second,
                                            // so a reverse-charge line gets "V" whatever its rate.
                                            if (DPHnaSklade.MistoPlneni == MistoPlneniDPHEnum.ReverseCharge)
                                            {
                                                stranaZap_HD = "V";
                                                TagStranaZap_DAN = "";
                                            }
                                            else if (DPHnaSklade.DruhSazby == DruhSazbyDPHEnum.Snížená_sazba)
                                            {
                                                // This checks the sign of rp, the first deducting
                                                // line, as the other exports do; with no deductions
                                                // rp is null and the current line rad decides.
                                                if ((rp ?? rad).ZakladCM < 0)
                                                {
                                                    stranaZap_HD = "Ao";
                                                    TagStranaZap_DAN = "C2";
                                                }
                                                else
                                                {
                                                    stranaZap_HD = "A";
                                                    TagStranaZap_DAN = "B2";
                                                }
                                            }
                                            else
                                            {
                                                // Exempt lines that are neither reverse charge nor
                                                // reduced rate produce no row pair; the remaining
                                                // rates get "A" and "B2".
                                                if (DPHnaSklade.DruhSazby == DruhSazbyDPHEnum.Osvobozeno)
                                                {
                                                    continue;
                                                }
                                                stranaZap_HD = "A";
                                                TagStranaZap_DAN = "B2";
                                            }

                                            // These rows set no account fields, so they carry only
                                            // amounts, text and side codes; field 6 takes ZakladCM
                                            // and field 7 takes ZakladKC.
                                            var rowDolu_NaSklade = new string[26];
                                            rowDolu_NaSklade[0] = "R02";                                            // Tag
                                            rowDolu_NaSklade[1] = "0";
                                            rowDolu_NaSklade[6] = AXMath.Round(rad.ZakladCM,2).ToString();          // UcetniCastka
                                            rowDolu_NaSklade[7] = AXMath.Round(rad.ZakladKC,2).ToString();          // UcetniCastkaMenaSystemu
                                            rowDolu_NaSklade[8] = "Základ daně z JCD";                              // Popis
                                            rowDolu_NaSklade[9] = stranaZap_HD;                                     // stranaZaznamu
                                            rowDolu_NaSklade[25] = TagStranaZap_DAN;                                // S-CD

                                            radky += Environment.NewLine;
                                            radky += String.Join("\u0009", rowDolu_NaSklade);

                                            var rowDolu_Minus_NaSklade = new string[26];
                                            rowDolu_Minus_NaSklade[0] = "R02";                                      // Tag
                                            rowDolu_Minus_NaSklade[1] = "0";
                                            rowDolu_Minus_NaSklade[6] = AXMath.Round(-rad.ZakladCM,2).ToString();   // UcetniCastka
                                            rowDolu_Minus_NaSklade[7] = AXMath.Round(-rad.ZakladKC,2).ToString();   // UcetniCastkaMenaSystemu
                                            rowDolu_Minus_NaSklade[8] = "Základ daně z JCD minus";                  // Popis
                                            rowDolu_Minus_NaSklade[9] = "V";                                        // stranaZaznamu
                                            rowDolu_Minus_NaSklade[25] = "";                                        // S-CD

                                            radky += Environment.NewLine;
                                            radky += String.Join("\u0009", rowDolu_Minus_NaSklade);
                                        }
                                    }

                                    // Reverse-charge invoices, as decided by rp, get one more pair
                                    // built from rp: its base with side "D", and the negated base
                                    // with side "V". This pair is written whether or not the
                                    // invoice is multi-line, so a multi-line reverse-charge
                                    // invoice can have pairs for rp from both blocks.
                                    if (priznakDphTuzemskyOsvobozen == true)
                                    {
                                        stranaZap_HD = "D";
                                        TagStranaZap_DAN = "";

                                        string[] rowDphNaCislo = new string[26];
                                        string[] rowMinusDphNaCislo = new string[26];
                                        rowDphNaCislo[0] = "R02";                                                   // Tag
                                        rowDphNaCislo[1] = "0";
                                        rowDphNaCislo[6] = AXMath.Round(rp.ZakladCM,2).ToString();                  // UcetniCastka
                                        rowDphNaCislo[7] = AXMath.Round(rp.ZakladKC,2).ToString();                  // UcetniCastkaMenaSystemu
                                        rowDphNaCislo[8] = "Základ daně z JCD";                                     // Popis
                                        rowDphNaCislo[9] = stranaZap_HD;                                            // stranaZaznamu

                                        rowMinusDphNaCislo[0] = "R02";                                              // Tag
                                        rowMinusDphNaCislo[1] = "0";
                                        rowMinusDphNaCislo[6] = (-AXMath.Round(rp.ZakladCM,2)).ToString();          // UcetniCastka
                                        rowMinusDphNaCislo[7] = (-AXMath.Round(rp.ZakladKC,2)).ToString();          // UcetniCastkaMenaSystemu
                                        rowMinusDphNaCislo[8] = "Základ daně z JCD - strorno";                      // Popis
                                        rowMinusDphNaCislo[9] = "V";                                                // stranaZaznamu

                                        radky += Environment.NewLine;
                                        radky += String.Join("\u0009", rowDphNaCislo);
                                        radky += Environment.NewLine;
                                        radky += String.Join("\u0009", rowMinusDphNaCislo);
                                    }
                                }
                                else
                                {
                                    // Used when some VAT line has a tax liability; here the side
                                    // codes come from each VAT line's own group rather than from
                                    // one invoice-wide choice.
                                    string stranaZakladu = "";
                                    string stranaOdpoctu = "";
                                    string stranaPovinnosti = "";
                                    string TagStranaDan = "";

                                    // Only entries of Zapis 0 and 1 are written, in the
                                    // collection's order. The opening line gets "S" and all others
                                    // get "V"; entries of higher groups produce no rows here.
                                    foreach (UcetniZapis r in doklad.UcetniZapisy.Where(x => !skupinyZALOH.Contains(x.Zapis)))
                                    {
                                        if (r.Zapis <= 1 && r.Ucet != null && r.Ucet.Kod.Length >= 6)
                                        {
                                            var rowRadky = new string[26];
                                            rowRadky[0] = "R02";                                        // Tag
                                            rowRadky[1] = "0";
                                            Ucet analyticky_ucet = null;
                                            if (r.UcetMD != null)
                                            {
                                                analyticky_ucet = r.UcetMD;
                                                if (analyticky_ucet.Kod.Length >= 6)
                                                {
                                                    rowRadky[2] = analyticky_ucet.Kod.Substring(0,3); //Symbol uctu
                                                    rowRadky[3] = analyticky_ucet.Kod.Substring(3,3); //Analyticky ucet
                                                }
                                            }
                                            else if (r.UcetDal != null)
                                            {
                                                analyticky_ucet = r.UcetDal;
                                                if (analyticky_ucet.Kod.Length >= 6)
                                                {
                                                    rowRadky[4] = analyticky_ucet.Kod.Substring(0,3); //Symbol uctu
                                                    rowRadky[5] = analyticky_ucet.Kod.Substring(3,3); //Analyticky ucet
                                                }
                                            }
                                            rowRadky[6] = AXMath.Round(r.CastkaKC,2).ToString();       // UcetniCastka
                                            rowRadky[7] = AXMath.Round(r.Castka,2).ToString();         // UcetniCastkaMenaSystemu
                                            rowRadky[8] = r.Poznamka;                                   // Popis
                                            rowRadky[9] = (r.Radek == 0 && r.Zapis == 1) ? "S" : "V";

                                            radky += Environment.NewLine;
                                            radky += String.Join("\u0009", rowRadky);
                                        }
                                    }

                                    // Each VAT line can produce a base and deduction pair, a base
                                    // and liability pair, or both, depending on JeOdpocet and
                                    // JePovinnost. A line with neither flag, or with no VAT group,
                                    // produces nothing.
                                    foreach (RadekDPH rad in doklad.RadkyDPH)
                                    {
                                        SkupinaDPH skupina = rad.SkupinaDPH;
                                        if (skupina == null) continue;

                                        // A group counts as EU when its place of supply is EU or
                                        // its code begins with "NES"; codes shorter than three
                                        // characters are checked by place of supply only.
                                        bool jeEUneboNES = skupina.MistoPlneni == MistoPlneniDPHEnum.EU
                                            || (skupina.Kod != null && skupina.Kod.Length >= 3 && skupina.Kod.Substring(0,3) == "NES");

                                        // Deduction rows: EU groups get "B" for the base and "19B"
                                        // for the tax, others get "C" and "19C", and both rows are
                                        // tagged "B1". When the deduction account code has at
                                        // least six characters, it fills fields 2 and 3.
                                        if (skupina.JeOdpocet)
                                        {
                                            if (jeEUneboNES)
                                            {
                                                stranaZakladu = "B";
                                                stranaOdpoctu = $"{rozpocetoveOrganizace}B";
                                            }
                                            else
                                            {
                                                stranaZakladu = "C";
                                                stranaOdpoctu = $"{rozpocetoveOrganizace}C";
                                            }
                                            TagStranaDan = "B1";

                                            // Unlike the multi-line base rows, field 6 takes the
                                            // KC amount here and field 7 the CM amount.
                                            var rowZaklad = new string[26];
                                            rowZaklad[0] = "R02";                                               // Tag
                                            rowZaklad[1] = "0";
                                            rowZaklad[6] = AXMath.Round(rad.ZakladKC,2).ToString();             // UcetniCastka
                                            rowZaklad[7] = AXMath.Round(rad.ZakladCM,2).ToString();             // UcetniCastkaMenaSystemu
                                            rowZaklad[8] = skupina.Text;                                        // Popis
                                            rowZaklad[9] = stranaZakladu;
                                            rowZaklad[25] = TagStranaDan;

                                            var rowOdpocet = new string[26];
                                            rowOdpocet[0] = "R02";                                              // Tag
                                            rowOdpocet[1] = "0";
                                            Ucet ucetOdpocet = rad.SkupinaDPH.UcetOdpocet;
                                            if (ucetOdpocet != null && ucetOdpocet.Kod.Length >= 6)
                                            {
                                                rowOdpocet[2] = ucetOdpocet.Kod.Substring(0,3);
                                                rowOdpocet[3] = ucetOdpocet.Kod.Substring(3,3);
                                            }
                                            rowOdpocet[6] = AXMath.Round(rad.DanOdpocetKC,2).ToString();        // UcetniCastka
                                            rowOdpocet[7] = AXMath.Round(rad.DanOdpocetCM,2).ToString();        // UcetniCastkaMenaSystemu
                                            rowOdpocet[8] = skupina.Text;                                       // Popis
                                            rowOdpocet[9] = stranaOdpoctu;
                                            rowOdpocet[25] = TagStranaDan;

                                            radky += Environment.NewLine;
                                            radky += String.Join("\u0009", rowZaklad);
                                            radky += Environment.NewLine;
                                            radky += String.Join("\u0009", rowOdpocet);
                                        }

                                        // Liability rows: EU groups get sides "09" and "10",
                                        // others "07" and "08", all tagged "B1". The liability
                                        // account fills fields 4 and 5, the opposite pair from the
                                        // deduction account.
                                        if (skupina.JePovinnost)
                                        {
                                            if (jeEUneboNES)
                                            {
                                                stranaZakladu = "09";
                                                stranaPovinnosti = "10";
                                            }
                                            else
                                            {
                                                stranaZakladu = "07";
                                                stranaPovinnosti = "08";
                                            }
                                            TagStranaDan = "B1";

                                            var rowZaklad = new string[26];
                                            rowZaklad[0] = "R02";                                               // Tag
                                            rowZaklad[1] = "0";
                                            rowZaklad[7] = AXMath.Round(rad.ZakladCM,2).ToString();             // UcetniCastkaMenaSystemu
                                            rowZaklad[6] = AXMath.Round(rad.ZakladKC,2).ToString();             // UcetniCastka
                                            rowZaklad[8] = skupina.Text;                                        // Popis
                                            rowZaklad[9] = stranaZakladu;
                                            rowZaklad[25] = TagStranaDan;

                                            var rowPovinnost = new string[26];
                                            rowPovinnost[0] = "R02";                                            // Tag
                                            rowPovinnost[1] = "0";
                                            Ucet ucetPovinnost = rad.SkupinaDPH.UcetPovinnost;
                                            if (ucetPovinnost != null && ucetPovinnost.Kod.Length >= 6)
                                            {
                                                rowPovinnost[4] = ucetPovinnost.Kod.Substring(0,3);
                                                rowPovinnost[5] = ucetPovinnost.Kod.Substring(3,3);
                                            }
                                            rowPovinnost[7] = AXMath.Round(rad.DanPovinnostCM,2).ToString();    // UcetniCastkaMenaSystemu
                                            rowPovinnost[6] = AXMath.Round(rad.DanPovinnostKC,2).ToString();    // UcetniCastka
                                            rowPovinnost[8] = skupina.Text;                                     // Popis
                                            rowPovinnost[9] = stranaPovinnosti;
                                            rowPovinnost[25] = TagStranaDan;

                                            radky += Environment.NewLine;
                                            radky += String.Join("\u0009", rowZaklad);
                                            radky += Environment.NewLine;
                                            radky += String.Join("\u0009", rowPovinnost);
                                        }
                                    }
                                }

                                foreach (UcetniZapis rozuctNaPokladnu in doklad.UcetniZapisy.Where(x => x.Zapis > 0 && x.Radek == 0 && x.Ucet.Kod.Substring(0,3) == "321" && x.Strana == StranaObratuUctuEnum.MD).OrderBy(x => x.Zapis))
                                {
                                    //Zápis je zálohový
                                    int zapis = rozuctNaPokladnu.Zapis;
                                    foreach (UcetniZapis rozpad in doklad.UcetniZapisy.Where(x => x.Zapis == zapis && x.Radek > 0 && x.Ucet.Kod.Substring(0,3) == "314" && x.Strana == StranaObratuUctuEnum.Dal).OrderBy(x => x.Radek))
                                    {
                                        var sluzbaPackY = "";
                                        PolozkaSaldokonta polsalda = rozpad.PolozkaSalda;
                                        if (polsalda != null)
                                        {
                                            // Queries all UcetniZapis for an MD entry sharing this
                                            // line's saldo item, taking the first one returned.
                                            // Its document number, group and line are written as
                                            // "number/Zapis-Radek", for example "250031/2-1".
                                            // Without a saldo item or a match, field 11 stays
                                            // empty. The query runs once per line.
                                            UcetniZapis foundZaloha = session.Query<UcetniZapis>().FirstOrDefault(x => x.PolozkaSalda == polsalda && x.Strana == StranaObratuUctuEnum.MD);
                                            if (foundZaloha != null)
                                            {
                                                sluzbaPackY = $"{foundZaloha.Doklad.Cislo}/{foundZaloha.Zapis}-{foundZaloha.Radek}";
                                            }
                                        }

                                        var rowOdpoc = new string[26];
                                        rowOdpoc[0] = "R02";                                            // Tag
                                        rowOdpoc[1] = "0";
                                        rowOdpoc[2] = "321";                                            // symbol uctu
                                        // Field 3 holds the analytic part of the group's 321 line
                                        // and field 5 that of the 314 line; field 10 carries the
                                        // invoice number.
                                        rowOdpoc[3] = rozuctNaPokladnu.Ucet.Kod.Substring(3,3);         // Analyticky ucet
                                        rowOdpoc[4] = "314";                                            // symbol uctu
                                        rowOdpoc[5] = rozpad.Ucet.Kod.Substring(3,3);                   // Analyticky ucet
                                        rowOdpoc[6] = AXMath.Round(rozpad.CastkaKC,2).ToString();       // UcetniCastka
                                        rowOdpoc[7] = AXMath.Round(rozpad.Castka,2).ToString();         // UcetniCastkaMenaSystemu
                                        rowOdpoc[8] = "Odpočet preddavku";                              // Popis
                                        rowOdpoc[9] = "P";
                                        rowOdpoc[10] = $"{doklad.Cislo}";
                                        rowOdpoc[11] = sluzbaPackY;

                                        radky += Environment.NewLine;
                                        radky += String.Join("\u0009", rowOdpoc);
                                    }
                                }

                                // The stamp is set only after every line of this invoice has been
                                // appended. If an exception occurs earlier, the invoice stays
                                // unstamped, and the lines it already appended are removed from radky.
                                doklad.DatumExportu = this.datumCasExportu;
                                ((XPBaseObject)doklad).Save();

                                // Counted only after the stamp and save succeed, so a failing
                                // invoice is not counted.
                                vyexportovano++;
                            }
                        }
                        catch (Exception e)
                        {
                            // A failing invoice is logged, and its partial output is removed by
                            // cutting radky back to its earlier length. cnt is restored as well,
                            // and the loop continues with the next invoice.
                            SupervisorCore.LogException(e);
                            radky = radky.Substring(0, delkaPredDokladem);
                            cnt = cntPredDokladem;
                        }
                    }

                    // Commits the stamps of all invoices saved in the loop at once.
                    session.CommitTransaction();
                }
                // Appended in every case, including after an interrupted export, as
                // selected/exported counts; for example "12/9" when three selected invoices were
                // skipped or failed.
                protokol += $"FD   - vybráno/vyexportováno {pocetDokladu}/{vyexportovano} dokladů{Environment.NewLine}";
            }

            // The caller receives rows joined with Environment.NewLine, with no trailing line
            // break.
            return radky;
        }

    }
}
