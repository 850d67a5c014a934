/*
 * Builds a tab-separated export text of issued invoices for the given date range, or for a
 * preselected set of object ids, and marks each exported invoice with the export timestamp. The
 * selection is counted first; if some invoices were exported before, a Yes/No dialog decides
 * whether they are sent again, skipped, or the whole export is aborted. Each processed invoice
 * yields one R01 header line followed by R02 posting lines built from its accounting entries, plus
 * advance-deduction lines when entries with a non-zero Zapis exist. The method reads form-level
 * state (dleVyberuzKnihy, listOid, oidObcan, datumCasExportu) and appends a summary to the
 * caller's protokol.
 */
using System;
using System.Linq;
using Torravio.Framework;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace;

public partial class FormExportUcetniKancelariOmega : FormKlasik
{
    /// <summary>
    /// Od and Do are compared by date only, so their time parts are ignored; protokol is appended
    /// to, never replaced.
    /// </summary>
    public string ExportFV(DateTime Od, DateTime Do, ref string protokol)
    {
        // Accumulates the whole export; it stays empty if the export is aborted or no invoice is
        // processed.
        string str = "";
        SupervisorCore.ShowWaitWindow("FV");
        using Session session = SupervisorCore.GetSession();
        // Only booked invoices (JeZuctovan) are taken, and invoices whose net amount and VAT are
        // both zero are left out.
        IQueryable<FakturaVystavena> source = session.Query<FakturaVystavena>().Where(x => x.JeZuctovan && !(x.CastkaBezDPH == 0.0M && x.CastkaDPH == 0.0M));
        // With dleVyberuzKnihy set, the selection is the id list listOid and the date range is not
        // applied at all.
        if (dleVyberuzKnihy)
            source = source.Where(x => listOid.Contains(x.Oid));
        else
            source = source.Where(x => x.Datum.Date >= Od.Date && x.Datum.Date <= Do.Date);
        // Counts every selected invoice, including ones later skipped as already exported; this is
        // the "vybráno" number in the summary.
        int pocetVsech = source.Count<FakturaVystavena>();
        int iterace = 0;
        int vyexportovano = 0;
        // Invoices with any DatumExportu value count as exported before, whatever the date.
        int pocetPredtim = source.Count<FakturaVystavena>(x => x.DatumExportu != null);
        // flag1 false aborts the whole export; flag2 true means previously exported invoices are
        // skipped in the loop.
        bool flag1 = true;
        bool flag2 = true;
        if (pocetPredtim > 0)
        {
            SupervisorCore.AXDialogResultEnum axDialogResultEnum = SupervisorCore.ShowDialogMessage($"FV - {pocetPredtim} dokladů již bylo vyexportováno dříve. Odeslat je znovu?", "Opakované odeslání", SupervisorCore.AXDialogButtons.YesNo);
            // No aborts; Yes clears flag2 so earlier exports are sent again; any other dialog
            // result leaves both flags true, which skips the earlier exports. With pocetPredtim 0
            // no dialog is shown and nothing is skipped.
            if (axDialogResultEnum == SupervisorCore.AXDialogResultEnum.No)
                flag1 = false;
            else if (axDialogResultEnum == SupervisorCore.AXDialogResultEnum.Yes)
                flag2 = false;
        }
        if (!flag1)
        {
            // On abort no invoice is touched or saved, and the summary below still reports 0
            // exported.
            protokol += $"Export FV přerušen{Environment.NewLine}";
        }
        else
        {
            // Loads the posting and VAT-row collections of the selected invoices up front, since
            // the loop reads both for every invoice.
            session.PreFetch<FakturaVystavena>(source, "UcetniZapisy", "RadkyDPH");
            // All DatumExportu updates are committed together after the loop, not one by one.
            session.BeginTransaction();
            foreach (FakturaVystavena fakturaVystavena in source)
            {
                // An invoice is processed when it has no export date, or when flag2 was cleared by
                // answering Yes.
                if (!(fakturaVystavena.DatumExportu.HasValue & flag2))
                {
                    // Set on each processed invoice before its Save below.
                    fakturaVystavena.PotlacitNacteniGUID = true;
                    ++iterace;
                    // Progress text is refreshed only on every tenth processed invoice, e.g. at
                    // 10, 20, 30.
                    if (iterace % 10 == 0)
                        SupervisorCore.ShowWaitWindow($"FV {iterace}/{pocetVsech}");
                    // The R00 header is written only before the first processed invoice, so with
                    // nothing processed the result has no header.
                    if (iterace == 1)
                        str = "R00\tT00";
                    string str1 = "OF";
                    // Unassigned slots stay null; string.Join writes them as empty fields, so each
                    // R01 line always has 55 tab-separated fields.
                    string[] strArray1 = new string[55];
                    strArray1[0] = "R01";
                    // The sign of Castka does not change the outcome here: domestic place of
                    // supply gives "100"/"OF", any other place gives "300"/"zOF".
                    if (fakturaVystavena.MistoPlneni == MistoPlneniDPHEnum.Tuzemsko)
                    {
                        if (fakturaVystavena.Castka < 0.0M)
                        {
                            strArray1[1] = "100";
                            str1 = "OF";
                        }
                        else
                        {
                            strArray1[1] = "100";
                            str1 = "OF";
                        }
                    }
                    else if (fakturaVystavena.Castka < 0.0M)
                    {
                        strArray1[1] = "300";
                        str1 = "zOF";
                    }
                    else
                    {
                        strArray1[1] = "300";
                        str1 = "zOF";
                    }
                    strArray1[2] = str1;
                    strArray1[3] = fakturaVystavena.Rada.Rada;
                    strArray1[4] = fakturaVystavena.Cislo.ToString();
                    strArray1[5] = fakturaVystavena.Cislo.ToString();
                    strArray1[6] = fakturaVystavena.PravniSubjektJmeno;
                    strArray1[7] = fakturaVystavena.Ico;
                    strArray1[8] = Firma.DejICDPH_SK_Cislo(fakturaVystavena.DIC);
                    // Dates are written with the "d" standard format, so the text follows the
                    // current culture's short date pattern.
                    strArray1[9] = fakturaVystavena.Datum.ToString("d");
                    strArray1[10] = fakturaVystavena.DatumPorizeni.ToString("d");
                    // Requires the invoice to have a ledger movement with a ledger item; the due
                    // date comes from there.
                    strArray1[11] = fakturaVystavena.PohybSaldokonta.PolozkaSalda.DatumSplatnosti.ToString("d");
                    strArray1[12] = fakturaVystavena.DUZP.ToString("d");
                    strArray1[13] = fakturaVystavena.Datum.ToString("d");
                    strArray1[14] = fakturaVystavena.Mena.Kod;
                    strArray1[15] = "1";
                    // The exchange rate goes into both fields 16 and 17 unrounded and
                    // culture-formatted.
                    strArray1[16] = fakturaVystavena.KurzMeny.ToString();
                    strArray1[17] = fakturaVystavena.KurzMeny.ToString();
                    decimal num;
                    // The setting chooses whether the amount after advance deduction is divided or
                    // multiplied by the rate, e.g. 100 at rate 25 gives 4.00 or 2500.00.
                    if (SupervisorKlasikCore.Nastaveni.NeprimaKotace)
                        num = AXMath.Round(fakturaVystavena.CastkaPoOdpoctuZalohy / Convert.ToDecimal(fakturaVystavena.KurzMeny), 2);
                    else
                        num = AXMath.Round(fakturaVystavena.CastkaPoOdpoctuZalohy * Convert.ToDecimal(fakturaVystavena.KurzMeny), 2);
                    // Field 18 holds the amount in invoice currency, field 19 the converted amount
                    // from above.
                    strArray1[18] = AXMath.Round(fakturaVystavena.CastkaPoOdpoctuZalohy, 2).ToString();
                    strArray1[19] = num.ToString();
                    strArray1[20] = "19";
                    strArray1[21] = "23";
                    // Bases and VAT are summed per rate kind from the VAT rows; VAT is taken only
                    // for the reduced and the basic rate.
                    decimal decimal1 = fakturaVystavena.RadkyDPH.Where(x => x.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Snížená_sazba).Sum(x => x.ZakladCM);
                    decimal decimal2 = fakturaVystavena.RadkyDPH.Where(x => x.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Základní_sazba).Sum(x => x.ZakladCM);
                    decimal decimal3 = fakturaVystavena.RadkyDPH.Where(x => x.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Druhá_snížená_Sazba).Sum(x => x.ZakladCM);
                    decimal decimal4 = fakturaVystavena.RadkyDPH.Where(x => x.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Osvobozeno).Sum(x => x.ZakladCM);
                    decimal decimal5 = fakturaVystavena.RadkyDPH.Where(x => x.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Snížená_sazba).Sum(x => x.DanPovinnostCM);
                    decimal decimal6 = fakturaVystavena.RadkyDPH.Where(x => x.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Základní_sazba).Sum(x => x.DanPovinnostCM);
                    // Field order is basic, reduced, second reduced base, then exempt base, then
                    // basic and reduced VAT, so the order differs from the variable numbering.
                    strArray1[22] = AXMath.Round(decimal2, 2).ToString();
                    strArray1[23] = AXMath.Round(decimal1, 2).ToString();
                    strArray1[24] = AXMath.Round(decimal3, 2).ToString();
                    // The invoice rounding amount is added to the exempt base before rounding,
                    // e.g. 100.004 + 0.40 gives 100.40.
                    strArray1[25] = AXMath.Round(decimal4 + fakturaVystavena.CastkaZaokrouhleni, 2).ToString();
                    strArray1[26] = AXMath.Round(decimal6, 2).ToString();
                    strArray1[27] = AXMath.Round(decimal5, 2).ToString();
                    // Only when the Ico field is blank does field 36 get the form's oidObcan
                    // value.
                    if (string.IsNullOrWhiteSpace(strArray1[7]))
                        strArray1[36] = oidObcan;
                    // Fields 43 and 44 come from splitting DIC with the two Firma helpers; field 8
                    // repeats the same number as field 44.
                    strArray1[43] = Firma.DejICDPH_SK_Kod(fakturaVystavena.DIC);
                    strArray1[44] = Firma.DejICDPH_SK_Cislo(fakturaVystavena.DIC);
                    strArray1[53] = fakturaVystavena.EvidencniCisloDD;
                    strArray1[54] = fakturaVystavena.CisloPuvodnihoDD;
                    // Separates this R01 line from the header or from the previous invoice's last
                    // line.
                    if (!string.IsNullOrWhiteSpace(str))
                        str += Environment.NewLine;
                    str += string.Join("\t", strArray1);
                    // str2 goes into field 9 of ordinary postings, str3 into field 9 of postings
                    // on accounts starting with "343", and str4 into field 25 of both.
                    string str2 = "";
                    string str3 = "";
                    string str4 = "";
                    // Prefers the first VAT row that is neither zero-rate nor an advance deduction
                    // and falls back to the first row of any kind. With no VAT rows this is null,
                    // so the invoice gets its R01 line but no R02 lines.
                    SkupinaDPH? skupinaDph = (fakturaVystavena.RadkyDPH.FirstOrDefault(x => x.SkupinaDPH.DruhSazby != DruhSazbyDPHEnum.Osvobozeno && x.DokladZaloha == null) ?? fakturaVystavena.RadkyDPH.FirstOrDefault())?.SkupinaDPH;
                    if (skupinaDph != null)
                    {
                        // For an EU place of supply str4 stays empty and str3 is empty, so VAT
                        // postings get empty codes.
                        if (skupinaDph.MistoPlneni == MistoPlneniDPHEnum.EU)
                        {
                            str2 = "14";
                            str3 = "";
                        }
                        else if (skupinaDph.DruhSazby == DruhSazbyDPHEnum.Snížená_sazba)
                        {
                            // The reduced-rate branch and the final else branch set the same
                            // values; a negative Castka picks the "2403"/"2504" pair instead of
                            // "03"/"04".
                            if (fakturaVystavena.Castka < 0.0M)
                            {
                                str2 = "2403";
                                str3 = "2504";
                            }
                            else
                            {
                                str2 = "03";
                                str3 = "04";
                            }
                            // "D2" is chosen only when both DIC and Ico are blank; one of them is
                            // enough for "A1".
                            if (string.IsNullOrWhiteSpace(fakturaVystavena.DIC) && string.IsNullOrWhiteSpace(fakturaVystavena.Ico))
                                str4 = "D2";
                            else
                                str4 = "A1";
                        }
                        else if (skupinaDph.DruhSazby == DruhSazbyDPHEnum.Osvobozeno)
                        {
                            str2 = "V";
                            str3 = "";
                            str4 = "";
                        }
                        else
                        {
                            if (fakturaVystavena.Castka < 0.0M)
                            {
                                str2 = "2403";
                                str3 = "2504";
                            }
                            else
                            {
                                str2 = "03";
                                str3 = "04";
                            }
                            if (string.IsNullOrWhiteSpace(fakturaVystavena.DIC) && string.IsNullOrWhiteSpace(fakturaVystavena.Ico))
                                str4 = "D2";
                            else
                                str4 = "A1";
                        }
                        // Postings with Zapis 0 are written one R02 line each, in Radek order.
                        foreach (UcetniZapis ucetniZapis in fakturaVystavena.UcetniZapisy.Where(x => x.Zapis == 0).OrderBy(x => x.Radek))
                        {
                            string[] strArray2 = new string[26];
                            strArray2[0] = "R02";
                            strArray2[1] = "0";
                            Ucet zapisUcet = null;
                            // A debit account fills fields 2 and 3, otherwise a credit account
                            // fills fields 4 and 5; a six-character code is split 3+3, e.g.
                            // "604123" becomes "604" and "123".
                            if (ucetniZapis.UcetMD != null)
                            {
                                zapisUcet = ucetniZapis.UcetMD;
                                // Codes shorter than six characters leave both account fields
                                // empty.
                                if (zapisUcet.Kod.Length >= 6)
                                {
                                    strArray2[2] = zapisUcet.Kod.Substring(0, 3);
                                    strArray2[3] = zapisUcet.Kod.Substring(3, 3);
                                    // For this one full code the second part is written as "000"
                                    // instead of "100".
                                    if (zapisUcet.Kod == "311100")
                                        strArray2[3] = "000";
                                }
                            }
                            else if (ucetniZapis.UcetDal != null)
                            {
                                zapisUcet = ucetniZapis.UcetDal;
                                if (zapisUcet.Kod.Length >= 6)
                                {
                                    strArray2[4] = zapisUcet.Kod.Substring(0, 3);
                                    strArray2[5] = zapisUcet.Kod.Substring(3, 3);
                                    if (zapisUcet.Kod == "311100")
                                        strArray2[5] = "000";
                                }
                            }
                            // Fields 6 and 7 both hold the same amount rounded to two decimals.
                            strArray2[6] = AXMath.Round(ucetniZapis.CastkaKC, 2).ToString();
                            strArray2[7] = AXMath.Round(ucetniZapis.CastkaKC, 2).ToString();
                            // Reads the posting's Ucet, not zapisUcet, and requires it to be set
                            // with a code of at least three characters.
                            if (ucetniZapis.Ucet.Kod.Substring(0, 3) == "343")
                            {
                                strArray2[9] = str3;
                                strArray2[25] = str4;
                            }
                            else if (ucetniZapis.Radek == 0 && ucetniZapis.Zapis == 0)
                            {
                                strArray2[9] = "S";
                            }
                            else
                            {
                                // Postings without an account or with a code shorter than six
                                // characters take the str2 branch.
                                if (zapisUcet != null && zapisUcet.Kod.Length >= 6 && zapisUcet.Kod.Substring(0, 6) == "648000")
                                {
                                    // Postings whose account starts with "648000" get "V" and an
                                    // empty field 25, whatever the VAT row decided.
                                    strArray2[9] = "V";
                                    strArray2[25] = "";
                                }
                                else
                                {
                                    strArray2[9] = str2;
                                    strArray2[25] = str4;
                                }
                            }
                            // Field 8 carries the posting note; fields past 9 except 25 stay
                            // empty.
                            strArray2[8] = ucetniZapis.Poznamka;
                            str += Environment.NewLine;
                            str += string.Join("\t", strArray2);
                        }
                        // helper1 collects postings on synthetic account "311", helper2 on "324",
                        // num2 on "343", num1 everything else.
                        decimal helper1 = 0.0M;
                        decimal helper2 = 0.0M;
                        decimal num1 = 0.0M;
                        decimal num2 = 0.0M;
                        // Advance document of the first VAT row that has one; used only in the
                        // single-advance branch below.
                        Doklad? doc = fakturaVystavena.RadkyDPH.FirstOrDefault(x => x.DokladZaloha != null)?.DokladZaloha;
                        bool flag3 = false;
                        // Postings with Zapis above 0 are only summed here; they are not written
                        // as their own lines.
                        foreach (UcetniZapis ucetniZapis in fakturaVystavena.UcetniZapisy.Where(x => x.Zapis > 0).OrderBy(x => x.Radek))
                        {
                            flag3 = true;
                            decimal num3 = 0.0M;
                            // Side -1 keeps the amount's sign and any other side negates it, e.g.
                            // 500 becomes +500 or -500.
                            if ((int)ucetniZapis.Strana == -1)
                            {
                                num3 = ucetniZapis.CastkaKC;
                            }
                            else
                            {
                                num3 = -ucetniZapis.CastkaKC;
                            }
                            if (ucetniZapis.Ucet.KodSU == "311")
                                helper1 += num3;
                            else if (ucetniZapis.Ucet.KodSU == "343")
                                num2 += num3;
                            else if (ucetniZapis.Ucet.KodSU == "324")
                                helper2 += num3;
                            else
                                num1 += num3;
                        }
                        // The advance-deduction lines are written only when at least one posting
                        // with Zapis above 0 exists.
                        if (flag3)
                        {
                            // Exactly one advance VAT row with a non-zero base gives three lines
                            // from the posting sums; otherwise each such row gets its own three
                            // lines from its own base and VAT, and with no such row nothing is
                            // written.
                            if (fakturaVystavena.RadkyDPH.Where(x => x.DokladZaloha != null && x.ZakladCM != 0.0M).Count() == 1)
                            {
                                string[] strArray2 = new string[26];
                                strArray2[0] = "R02";
                                strArray2[1] = "0";
                                strArray2[2] = "311";
                                strArray2[3] = "000";
                                strArray2[4] = "";
                                strArray2[5] = "";
                                // The "311" sum is negated, e.g. helper1 of -1210 is written as
                                // 1210.00.
                                strArray2[6] = AXMath.Round(-helper1, 2).ToString();
                                strArray2[7] = AXMath.Round(-helper1, 2).ToString();
                                strArray2[8] = "Odpočet vyfakturovaného preddavku";
                                strArray2[9] = "S";
                                strArray2[10] = "";
                                strArray2[11] = "";
                                str += Environment.NewLine;
                                str += string.Join("\t", strArray2);
                                string[] strArray3 = new string[26];
                                strArray3[0] = "R02";
                                strArray3[1] = "0";
                                strArray3[2] = "";
                                strArray3[3] = "";
                                strArray3[4] = "324";
                                strArray3[5] = "000";
                                strArray3[6] = AXMath.Round(helper2, 2).ToString();
                                strArray3[7] = AXMath.Round(helper2, 2).ToString();
                                strArray3[8] = "Odpočet vyfakturovaného preddavku - základ";
                                strArray3[9] = str2;
                                strArray3[10] = "";
                                strArray3[25] = str4;
                                // The advance document number goes into field 11 of the base line
                                // only.
                                if (doc != null)
                                    strArray3[11] = doc.Cislo.ToString();
                                else
                                    strArray3[11] = "";
                                str += Environment.NewLine;
                                str += string.Join("\t", strArray3);
                                string[] strArray4 = new string[26];
                                strArray4[0] = "R02";
                                strArray4[1] = "0";
                                strArray4[2] = "";
                                strArray4[3] = "";
                                // The VAT account comes from the chosen VAT group; without it, or
                                // with a code under six characters, fields 4 and 5 stay empty.
                                Ucet ucetPovinnost = skupinaDph.UcetPovinnost;
                                if (ucetPovinnost != null && ucetPovinnost.Kod.Length >= 6)
                                {
                                    strArray4[4] = ucetPovinnost.Kod.Substring(0, 3);
                                    strArray4[5] = ucetPovinnost.Kod.Substring(3, 3);
                                }
                                // The VAT line takes the "343" sum with its sign as accumulated,
                                // unlike the negated "311" amount.
                                strArray4[6] = AXMath.Round(num2, 2).ToString();
                                strArray4[7] = AXMath.Round(num2, 2).ToString();
                                strArray4[8] = "Odpočet vyfakturovaného preddavku - DPH";
                                strArray4[9] = str3;
                                strArray4[10] = "";
                                strArray4[11] = "";
                                strArray4[25] = str4;
                                str += Environment.NewLine;
                                str += string.Join("\t", strArray4);
                            }
                            else
                            {
                                foreach (RadekDPH radekDph in fakturaVystavena.RadkyDPH.Where(x => x.DokladZaloha != null && x.ZakladCM != 0.0M))
                                {
                                    decimal zakladCm = radekDph.ZakladCM;
                                    decimal danPovinnostCm = radekDph.DanPovinnostCM;
                                    // The "311" line for each row is base plus VAT, e.g. 1000 +
                                    // 210 gives 1210.00.
                                    decimal num4 = zakladCm + danPovinnostCm;
                                    string[] strArray5 = new string[26];
                                    strArray5[0] = "R02";
                                    strArray5[1] = "0";
                                    strArray5[2] = "311";
                                    strArray5[3] = "000";
                                    strArray5[4] = "";
                                    strArray5[5] = "";
                                    strArray5[6] = AXMath.Round(num4, 2).ToString();
                                    strArray5[7] = AXMath.Round(num4, 2).ToString();
                                    strArray5[8] = "Odpočet vyfakturovaného preddavku";
                                    strArray5[9] = "S";
                                    strArray5[10] = "";
                                    strArray5[11] = "";
                                    str += Environment.NewLine;
                                    str += string.Join("\t", strArray5);
                                    string[] strArray6 = new string[26];
                                    strArray6[0] = "R02";
                                    strArray6[1] = "0";
                                    strArray6[2] = "";
                                    strArray6[3] = "";
                                    strArray6[4] = "324";
                                    strArray6[5] = "000";
                                    strArray6[6] = AXMath.Round(zakladCm, 2).ToString();
                                    strArray6[7] = AXMath.Round(zakladCm, 2).ToString();
                                    strArray6[8] = "Odpočet vyfakturovaného preddavku - základ";
                                    strArray6[9] = str2;
                                    strArray6[10] = "";
                                    strArray6[25] = str4;
                                    // Always true here, since the loop filter already requires
                                    // DokladZaloha.
                                    if (radekDph.DokladZaloha != null)
                                        strArray6[11] = radekDph.DokladZaloha.Cislo.ToString();
                                    else
                                        strArray6[11] = "";
                                    str += Environment.NewLine;
                                    str += string.Join("\t", strArray6);
                                    string[] strArray7 = new string[26];
                                    strArray7[0] = "R02";
                                    strArray7[1] = "0";
                                    strArray7[2] = "";
                                    strArray7[3] = "";
                                    // Uses the chosen group's VAT account for every advance row,
                                    // not a group taken from the row itself.
                                    Ucet ucetPovinnost = skupinaDph.UcetPovinnost;
                                    if (ucetPovinnost != null && ucetPovinnost.Kod.Length >= 6)
                                    {
                                        strArray7[4] = ucetPovinnost.Kod.Substring(0, 3);
                                        strArray7[5] = ucetPovinnost.Kod.Substring(3, 3);
                                    }
                                    strArray7[6] = AXMath.Round(danPovinnostCm, 2).ToString();
                                    strArray7[7] = AXMath.Round(danPovinnostCm, 2).ToString();
                                    strArray7[8] = "Odpočet vyfakturovaného preddavku - DPH";
                                    strArray7[9] = str3;
                                    strArray7[10] = "";
                                    strArray7[11] = "";
                                    strArray7[25] = str4;
                                    str += Environment.NewLine;
                                    str += string.Join("\t", strArray7);
                                }
                            }
                        }
                    }
                    // Every invoice whose R01 line was written is marked as exported and counted.
                    fakturaVystavena.DatumExportu = datumCasExportu;
                    // Saved inside the open transaction; the change is written only by the commit
                    // after the loop.
                    fakturaVystavena.Save();
                    // Skipped invoices are not counted, so with the skip choice vyexportovano can
                    // be lower than pocetVsech.
                    ++vyexportovano;
                }
            }
            // Reached only when the export was not aborted; the whole batch of saved invoices is
            // committed here.
            session.CommitTransaction();
        }
        // The summary line is appended even after an abort, then as "pocetVsech/0".
        protokol += $"FV   - vybráno/vyexportováno {pocetVsech}/{vyexportovano} dokladů{Environment.NewLine}";
        // The caller gets the export text; on abort or when every invoice was skipped it is empty.
        return str;
    }
}
