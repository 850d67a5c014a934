/*
 * Builds tab-separated export text for FakturaDosla records whose JeZuctovan flag is set, chosen
 * either by a preset list of Oids or by a date range, and stamps each exported record with the
 * export time. It counts the selection and asks once whether to resend records exported before. It
 * then walks the records inside one transaction, writing an R01 record per invoice followed by R02
 * records built from its accounting entries and, in one branch, from its VAT lines. A failure is
 * logged for that invoice and its text is cut back off, while the others still commit. A summary
 * line is appended to the protocol passed by reference.
 */
using System;
using System.Linq; 
using DevExpress.Xpo;
using Torravio.Framework; 

using Alvilia.Aplikace.Forms;
using Alvilia.Aplikace.Core;
using System.Net.Http;

namespace Alvilia.Aplikace
{
    public partial class FormExportUcetniKancelariOmega : FormKlasik 
    {
        /// <summary>
        /// Returns the accumulated export text, or an empty string when nothing was attempted or
        /// the user declined. protokol is extended, never replaced, so lines written to it earlier
        /// survive. Od and Do are compared by date only, so their time parts are ignored.
        /// </summary>
        public String ExportFDdo20211119(DateTime Od, DateTime Do, ref String protokol)
        {
            // Holds the whole output across invoices. It also serves as the rollback point,
            // because each invoice records its length before it starts appending.
            String radek = "";
            // All queries, prefetching, saves and the transaction below share this one session,
            // which the using block disposes when the method ends.
            using (Session objSession = SupervisorCore.GetSession())
            {
                // Starting set: only records with JeZuctovan set. The filters below narrow this
                // query rather than replacing it.
                IQueryable<FakturaDosla> dbKolekce = from FakturaDosla x in objSession.Query<FakturaDosla>() where x.JeZuctovan select x;
                // Used as the prefix of several R02 codes, so the A case, for example, produces
                // "19A".
                String verze = "19";

                SupervisorCore.ShowWaitWindow($"FD", null);
                // dleVyberuzKnihy and listOid are form state set outside this method. When the
                // flag is set, the date range is ignored entirely.
                if (dleVyberuzKnihy)
                {
                    dbKolekce = from FakturaDosla x in dbKolekce where (listOid.Contains(x.Oid)) select x;
                }
                else
                {
                    // Both bounds are inclusive at day granularity, so an invoice dated late on
                    // the same day as Do is still included even if Do carries an earlier time.
                    dbKolekce = from FakturaDosla x in dbKolekce where (x.Datum.Date >= Od.Date && x.Datum.Date <= Do.Date) select x;
                }
                // Counts every selected invoice, including ones later skipped as already exported.
                // It is the first figure in the protocol line and the total shown in the progress
                // text.
                long pocetDokladu = dbKolekce.Count();

                // vyslanoDokladu counts invoices attempted, including ones that throw.
                // vyslanoDokladu2 counts only those that reached Save, and that is the figure
                // reported in the protocol.
                int vyslanoDokladu = 0;
                int vyslanoDokladu2 = 0;
                // A non-null DatumExportu marks an invoice exported in an earlier run.
                Int32 pocetJizExportovanych = (from FakturaDosla x in dbKolekce where x.DatumExportu != null select x).Count();

                bool pokracovat = true;
                // When true, the loop skips invoices that already have DatumExportu. It stays true
                // when none were exported before, and in that case no invoice is skipped.
                bool cislovatDokladyOdZacatku = true;
                if (pocetJizExportovanych > 0)
                {
                    // Asked only when at least one selected invoice carries DatumExportu. No
                    // aborts the whole export; Yes exports every selected invoice again. Any other
                    // result leaves both flags at their defaults, so the export proceeds but skips
                    // previously exported invoices.
                    var vysledek = SupervisorCore.ShowDialogMessage($"FD - {pocetJizExportovanych} dokladů již bylo vyexportováno dříve. Odeslat je znovu?", "Opakované odeslání", SupervisorCore.AXDialogButtons.yesNo);
                    if (vysledek == SupervisorCore.AXDialogResultEnum.no)
                    {
                        pokracovat = false;
                    } 
                    else if (vysledek == SupervisorCore.AXDialogResultEnum.yes)
                    {
                        cislovatDokladyOdZacatku = false;
                    }
                }

                if (!pokracovat)
                {
                    // No transaction is opened and radek stays empty, yet the summary line below
                    // is still appended with 0 exported.
                    protokol = $"{protokol}Export FD přerušen{Environment.NewLine}";
                }
                else
                {
                    // Loads the UcetniZapisy and RadkyDPH collections for the whole selection up
                    // front, since the loop reads both for every invoice.
                    objSession.PreFetch(dbKolekce, "UcetniZapisy", "RadkyDPH");
                    // One transaction covers all invoices. A failing invoice is only logged, so it
                    // does not stop the others from being committed.
                    objSession.BeginTransaction();
                     
                    foreach (FakturaDosla doklad in dbKolekce)
                    {
                        // An invoice is processed when it was never exported, or when the user
                        // chose to resend. Otherwise it contributes no text and is not counted in
                        // either counter.
                        if (doklad.DatumExportu == null || !cislovatDokladyOdZacatku)
                        {
                            // First rollback point. It is captured again below once the file
                            // header may have been written.
                            int delkaRadku = radek.Length;
                            try
                            {
                                doklad.PotlacitNacteniGUID = true;
                                vyslanoDokladu++;

                                // The file header is written only with the first attempted
                                // invoice, so a selection where nothing is attempted yields no
                                // header at all.
                                if (vyslanoDokladu == 1)
                                {
                                    radek = "R00\tT00";
                                }
                                // Captured after the header, so a failure in the first invoice
                                // truncates back to "R00\tT00" rather than to empty. With a header
                                // length of 7, the truncation keeps those 7 characters.
                                delkaRadku = radek.Length;
 
                                // The progress text refreshes on every tenth attempted invoice
                                // (10, 20, 30…) and shows attempted invoices against the selected
                                // total.
                                if (vyslanoDokladu % 10 == 0)
                                {
                                    SupervisorCore.ShowWaitWindow($"FD {vyslanoDokladu}/{pocetDokladu}", null);
                                }

                                // R01 record with 56 tab-separated columns. Unassigned entries
                                // stay null, and String.Join renders them as empty fields, so
                                // column positions stay fixed.
                                String[] data = new String[56];
                                data[0] = "R01";
                                String R01Typ = "";
                                // Columns 1 and 2 are chosen in order. Any VAT line in a
                                // ReverseCharge group with a nonzero deduction gives 130/DF first.
                                // Next, a Tuzemsko invoice gives 130/DF for either sign of Castka.
                                // Any other MistoPlneni gives 350/zDD when Castka is negative and
                                // 330/zDF otherwise.
                                if (doklad.RadkyDPH.FirstOrDefault(x => x.SkupinaDPH.MistoPlneni == MistoPlneniDPHEnum.ReverseCharge && x.DanOdpocetCM != 0) != null)
                                {
                                    data[1] = "130";
                                    R01Typ = "DF";
                                }
                                else if (doklad.MistoPlneni == MistoPlneniDPHEnum.Tuzemsko)
                                {
                                    if (doklad.Castka < 0)
                                    {
                                        data[1] = "130";
                                        R01Typ = "DF";
                                    }
                                    else
                                    {
                                        data[1] = "130";
                                        R01Typ = "DF";
                                    }
                                }
                                else
                                {
                                    if (doklad.Castka < 0)
                                    {
                                        data[1] = "350";
                                        R01Typ = "zDD";
                                    }
                                    else
                                    {
                                        data[1] = "330";
                                        R01Typ = "zDF";
                                    }
                                }
                                data[2] = R01Typ;
                                // Column 3 maps the series code: TUZ becomes DF, ZAH becomes zDF,
                                // and any other series passes through unchanged.
                                if (doklad.Rada.Rada == "TUZ")
                                {
                                    data[3] = "DF";
                                }
                                else if (doklad.Rada.Rada == "ZAH")
                                {
                                    data[3] = "zDF";
                                }
                                else
                                {
                                    data[3] = doklad.Rada.Rada;
                                }
                                data[4] = doklad.Cislo.ToString();
                                data[5] = doklad.EvidencniCisloDD;
                                data[6] = doklad.PravniSubjektJmeno;
                                data[7] = doklad.Ico;
                                // Columns 8 and 44 carry the same value from the same helper,
                                // while column 43 gets the Kod part from its companion helper.
                                data[8] = Firma.DejICDPH_SK_Cislo(doklad.DIC);
                                // Format "d" is the short date pattern of the current culture, so
                                // the date text depends on the regional settings of the running
                                // machine.
                                data[9] = doklad.Datum.ToString("d");
                                data[10] = doklad.DatumPorizeni.ToString("d");
                                // Requires a PohybSaldokonta with a PolozkaSalda. A null anywhere
                                // in that chain throws, and the catch drops this invoice's text.
                                data[11] = doklad.PohybSaldokonta.PolozkaSalda.DatumSplatnosti.ToString("d");
                                data[12] = doklad.DUZP.ToString("d");
                                data[13] = doklad.Datum.ToString("d");
                                data[14] = doklad.Mena.Kod;
                                data[15] = "1";
                                // Columns 16 and 17 both hold the same rate text, while column 15
                                // is fixed at 1.
                                data[16] = doklad.KurzMeny.ToString();
                                data[17] = doklad.KurzMeny.ToString();
                                decimal castkaCM;
                                // NeprimaKotace switches between dividing and multiplying by the
                                // rate. With Castka 1000 and KurzMeny 25, the indirect setting
                                // gives 40 and the direct one 25000 before Round(2). A zero rate
                                // under the indirect setting throws DivideByZeroException, which
                                // the catch turns into a skipped invoice.
                                if (SupervisorKlasikCore.Nastaveni.NeprimaKotace)
                                {
                                    castkaCM = (doklad.Castka / Convert.ToDecimal(doklad.KurzMeny)).Round(2);
                                }
                                else
                                {
                                    castkaCM = (doklad.Castka * Convert.ToDecimal(doklad.KurzMeny)).Round(2);
                                }
                                data[18] = doklad.Castka.Round(2).ToString();
                                data[19] = castkaCM.ToString();
                                data[20] = "10";
                                data[21] = "20";
                                // These VAT sums default to zero, so rate groups with no lines
                                // still print as 0.
                                decimal D22 = 0, D23 = 0, D24 = 0, D25 = 0, D27 = 0, D29 = 0;
                                // For EU invoices every base lands in D25 regardless of rate, and
                                // no tax figures are filled. Otherwise bases are split by
                                // DruhSazby, and D27 and D29 take deducted minus output tax for
                                // the reduced and basic rate. For example, a basic-rate line with
                                // DanOdpocetCM 210 and DanPovinnostCM 0 adds 210 to D29.
                                if (doklad.MistoPlneni == MistoPlneniDPHEnum.EU)
                                {
                                    D25 = doklad.RadkyDPH.Sum(x => x.ZakladCM);
                                }
                                else
                                {
                                    D23 = doklad.RadkyDPH.Where(x => x.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Snížená_sazba).Sum(x => x.ZakladCM);
                                    D22 = doklad.RadkyDPH.Where(x => x.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Základní_sazba).Sum(x => x.ZakladCM);
                                    D24 = doklad.RadkyDPH.Where(x => x.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Druhá_snížená_Sazba).Sum(x => x.ZakladCM);
                                    D25 = doklad.RadkyDPH.Where(x => x.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Osvobozeno).Sum(x => x.ZakladCM);
                                    D27 = doklad.RadkyDPH.Where(x => x.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Snížená_sazba).Sum(x => x.DanOdpocetCM - x.DanPovinnostCM);
                                    D29 = doklad.RadkyDPH.Where(x => x.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Základní_sazba).Sum(x => x.DanOdpocetCM - x.DanPovinnostCM);
                                }
                                data[22] = D22.Round(2).ToString();
                                data[23] = D23.Round(2).ToString();
                                data[24] = D24.Round(2).ToString();
                                data[25] = D25.Round(2).ToString();
                                // Column 26 receives D29 and column 27 receives D27, so the
                                // basic-rate tax comes before the reduced-rate tax in the record.
                                data[26] = D29.Round(2).ToString();
                                data[27] = D27.Round(2).ToString();
                                data[28] = doklad.CastkaZaokrouhleni.Round(2).ToString();
                                // When Ico is blank, column 36 falls back to oidObcan, a value
                                // held by the form outside this method.
                                if (String.IsNullOrWhiteSpace(data[7]))
                                {
                                    data[36] = oidObcan;
                                }
                                data[43] = Firma.DejICDPH_SK_Kod(doklad.DIC);
                                data[44] = Firma.DejICDPH_SK_Cislo(doklad.DIC);
                                data[53] = doklad.EvidencniCisloDD;
                                data[54] = doklad.CisloPuvodnihoDD;
                                // Column 55 repeats DUZP only for EU and ReverseCharge invoices
                                // and stays empty for all others.
                                if (doklad.MistoPlneni == MistoPlneniDPHEnum.EU || doklad.MistoPlneni == MistoPlneniDPHEnum.ReverseCharge)
                                {
                                    data[55] = doklad.DUZP.ToString("d");
                                }
                                // Separates this R01 from what precedes it. After the first
                                // invoice the header is present, so a newline is always added here
                                // in practice.
                                if (!String.IsNullOrWhiteSpace(radek))
                                {
                                    radek += Environment.NewLine;
                                }
                                radek += String.Join("\t", data);

                                //R02
                                Boolean jeVhodnyProPrime = true;
                                // Any VAT line with nonzero output tax sends the invoice to the
                                // second branch, which writes the VAT lines itself. Otherwise the
                                // accounting entries alone, under one classification, describe the
                                // invoice.
                                if (doklad.RadkyDPH.Any(x => x.DanPovinnostCM != 0))
                                {
                                    jeVhodnyProPrime = false;
                                }
                                if (jeVhodnyProPrime)
                                {
                                    String R02Typ = "";
                                    String R02Radek = "";
                                    String R02Dal = "";
                                    Boolean doklDuzpReverz = false;
                                    // Only the first VAT line with a nonzero deduction decides the
                                    // codes for the whole invoice. Later lines with other rates do
                                    // not change them.
                                    RadekDPH radekDPH = doklad.RadkyDPH.FirstOrDefault(x => x.DanOdpocetCM != 0);
                                    SkupinaDPH skupinaDPH = radekDPH?.SkupinaDPH;
                                    // Classification: no deducting line gives V with empty codes.
                                    // ReverseCharge gives V with "19D" and triggers the extra pair
                                    // below. A reduced rate with a negative base gives Ao, 28Ao
                                    // and C2. Any other case gives A, "19A" and B2.
                                    if (skupinaDPH == null)
                                    {
                                        R02Typ = "V";
                                    }
                                    else if (skupinaDPH.MistoPlneni == MistoPlneniDPHEnum.ReverseCharge)
                                    {
                                        doklDuzpReverz = true;
                                        R02Typ = "V";
                                        R02Radek = $"{verze}D";
                                        R02Dal = "";
                                    }
                                    else if (skupinaDPH.DruhSazby == DruhSazbyDPHEnum.Snížená_sazba)
                                    {
                                        if (radekDPH.ZakladCM < 0)
                                        {
                                            R02Typ = "Ao";
                                            R02Radek = "28Ao";
                                            R02Dal = "C2";
                                        }
                                        else
                                        {
                                            R02Typ = "A";
                                            R02Radek = $"{verze}A";
                                            R02Dal = "B2";
                                        }
                                    }
                                    else
                                    {
                                        R02Typ = "A";
                                        R02Radek = $"{verze}A";
                                        R02Dal = "B2";
                                    }

                                    // Entries are emitted sorted by Zapis then Radek, so the entry
                                    // with Zapis 1 and Radek 0 comes first when present. Entries
                                    // whose Ucet is null or has a code shorter than six characters
                                    // are skipped.
                                    foreach (UcetniZapis uz in doklad.UcetniZapisy.OrderBy(x => x.Zapis).ThenBy(x => x.Radek))
                                    {
                                        if (uz.Ucet != null && uz.Ucet.Kod.Length >= 6)
                                        {
                                            String[] data2 = new String[26];
                                            data2[0] = "R02";
                                            data2[1] = "0";
                                            Ucet ucet = null;
                                            // Account codes are split 3+3 into side-specific
                                            // columns. For example, "343100" becomes "343" and
                                            // "100" in columns 2 and 3 for UcetMD, or in columns 4
                                            // and 5 for UcetDal. MD wins when both are set.
                                            if (uz.UcetMD != null)
                                            {
                                                ucet = uz.UcetMD;
                                                if (ucet.Kod.Length >= 6)
                                                {
                                                    data2[2] = ucet.Kod.Substring(0, 3);
                                                    data2[3] = ucet.Kod.Substring(3, 3);
                                                }
                                            }
                                            else if (uz.UcetDal != null)
                                            {
                                                ucet = uz.UcetDal;
                                                if (ucet.Kod.Length >= 6)
                                                {
                                                    data2[4] = ucet.Kod.Substring(0, 3);
                                                    data2[5] = ucet.Kod.Substring(3, 3);
                                                }
                                            }
                                            // In this branch columns 6 and 7 both carry CastkaKC.
                                            data2[6] = uz.CastkaKC.Round(2).ToString();
                                            data2[7] = uz.CastkaKC.Round(2).ToString();
                                            data2[8] = uz.Poznamka;
                                            // The 343 test comes before the first-entry test, so a
                                            // 343 account on Zapis 1, Radek 0 still gets R02Radek
                                            // rather than S. The prefix is taken from uz.Ucet, not
                                            // from the MD or Dal account chosen above.
                                            if (uz.Ucet.Kod.Substring(0, 3) == "343")
                                            {
                                                data2[9] = R02Radek;
                                                data2[25] = R02Dal;
                                            }
                                            else if (uz.Radek == 0 && uz.Zapis == 1)
                                            {
                                                data2[9] = "S";
                                            }
                                            else
                                            {
                                                data2[9] = R02Typ;
                                                data2[25] = R02Dal;
                                            }

                                            radek += Environment.NewLine;
                                            radek += String.Join("\t", data2);
                                        }
                                    }

                                    // For reverse charge, two more R02 lines are added: the base
                                    // under type D and its negation under V, so the pair sums to
                                    // zero. Here column 6 holds ZakladCM and column 7 holds
                                    // ZakladKC. radekDPH is non-null, because this flag is set
                                    // only when a deducting line was found.
                                    if (doklDuzpReverz)
                                    {
                                        R02Typ = "D";
                                        R02Dal = "";
                                        String[] data2 = new String[26];
                                        String[] data3 = new String[26];
                                        data2[0] = "R02";
                                        data2[1] = "0";
                                        data2[6] = radekDPH.ZakladCM.Round(2).ToString();
                                        data2[7] = radekDPH.ZakladKC.Round(2).ToString();
                                        data2[8] = "Základ daně z JCD";
                                        data2[9] = R02Typ;

                                        data3[0] = "R02";
                                        data3[1] = "0";
                                        data3[6] = (-radekDPH.ZakladCM).Round(2).ToString();
                                        data3[7] = (-radekDPH.ZakladKC).Round(2).ToString();
                                        data3[8] = "Základ daně z JCD - strorno";
                                        data3[9] = "V";
                                        radek += Environment.NewLine;
                                        radek += String.Join("\t", data2);
                                        radek += Environment.NewLine;
                                        radek += String.Join("\t", data3);
                                    }
                                }
                                else
                                {
                                    String R02Typ = "";
                                    String R02Radek = "";
                                    String R02Radek2 = "";
                                    // Only entries with Zapis at most 1 are written here, in
                                    // collection order without sorting. The VAT postings are then
                                    // written from RadkyDPH below.
                                    foreach (UcetniZapis uz in doklad.UcetniZapisy)
                                    {
                                        if (uz.Zapis <= 1 && uz.Ucet != null && uz.Ucet.Kod.Length >= 6)
                                        {
                                            String[] data2 = new String[26];
                                            data2[0] = "R02";
                                            data2[1] = "0";
                                            Ucet ucet = null;
                                            if (uz.UcetMD != null)
                                            {
                                                ucet = uz.UcetMD;
                                                if (ucet.Kod.Length >= 6)
                                                {
                                                    data2[2] = ucet.Kod.Substring(0, 3);
                                                    data2[3] = ucet.Kod.Substring(3, 3);
                                                }
                                            }
                                            else if (uz.UcetDal != null)
                                            {
                                                ucet = uz.UcetDal;
                                                if (ucet.Kod.Length >= 6)
                                                {
                                                    data2[4] = ucet.Kod.Substring(0, 3);
                                                    data2[5] = ucet.Kod.Substring(3, 3);
                                                }
                                            }
                                            data2[6] = uz.CastkaKC.Round(2).ToString();
                                            // Unlike the other branch, column 7 takes Castka while
                                            // column 6 takes CastkaKC.
                                            data2[7] = uz.Castka.Round(2).ToString();
                                            data2[8] = uz.Poznamka;
                                            // Every entry except the one with Zapis 1 and Radek 0
                                            // is typed V. There is no 343 special case in this
                                            // branch.
                                            if (uz.Radek == 0 && uz.Zapis == 1)
                                            {
                                                data2[9] = "S";
                                            }
                                            else
                                            {
                                                data2[9] = "V";
                                            }

                                            radek += Environment.NewLine;
                                            radek += String.Join("\t", data2);
                                        }
                                    }
                                    // Each VAT line with a group produces a pair of R02 lines when
                                    // JeOdpocet is set and another pair when JePovinnost is set,
                                    // so it can produce two pairs. Lines without a group produce
                                    // nothing.
                                    foreach (RadekDPH rd in doklad.RadkyDPH)
                                    {
                                        SkupinaDPH sk = rd.SkupinaDPH;
                                        if (sk != null)
                                        {
                                            // Deduction codes: Tuzemsko, or a group code starting
                                            // with NES, gives B, "19B" and B1 whatever the rate.
                                            // Anything else gives C, "19C" and B1.
                                            if (sk.JeOdpocet)
                                            {
                                                if (sk.MistoPlneni == MistoPlneniDPHEnum.Tuzemsko)
                                                {
                                                    if (sk.DruhSazby == DruhSazbyDPHEnum.Snížená_sazba)
                                                    {
                                                        R02Typ = "B";
                                                        R02Radek = $"{verze}B";
                                                        R02Radek2 = "B1";
                                                    }
                                                    else
                                                    {
                                                        R02Typ = "B";
                                                        R02Radek = $"{verze}B";
                                                        R02Radek2 = "B1";
                                                    }
                                                }
                                                else if (sk.Kod != null && sk.Kod.Length >= 3 && sk.Kod.Substring(0, 3) == "NES")
                                                {
                                                    R02Typ = "B";
                                                    R02Radek = $"{verze}B";
                                                    R02Radek2 = "B1";
                                                }
                                                else
                                                {
                                                    R02Typ = "C";
                                                    R02Radek = $"{verze}C";
                                                    R02Radek2 = "B1";
                                                }

                                                // The first line of the pair carries the base with
                                                // no account. The second carries the deducted tax on
                                                // UcetOdpocet in MD columns 2 and 3, with R02Radek
                                                // as its type. Column 6 takes the KC amount and
                                                // column 7 the CM amount.
                                                String[] data2 = new String[26];
                                                String[] data3 = new String[26];
                                                data2[0] = "R02";
                                                data2[1] = "0";
                                                data2[6] = rd.ZakladKC.Round(2).ToString();
                                                data2[7] = rd.ZakladCM.Round(2).ToString();
                                                data2[8] = sk.Text;
                                                data2[9] = R02Typ;
                                                data2[25] = R02Radek2;

                                                data3[0] = "R02";
                                                data3[1] = "0";
                                                Ucet ucet = rd.SkupinaDPH.UcetOdpocet;
                                                if (ucet != null && ucet.Kod.Length >= 6)
                                                {
                                                    data3[2] = ucet.Kod.Substring(0, 3);
                                                    data3[3] = ucet.Kod.Substring(3, 3);
                                                }
                                                data3[6] = rd.DanOdpocetKC.Round(2).ToString();
                                                data3[7] = rd.DanOdpocetCM.Round(2).ToString();
                                                data3[8] = sk.Text;
                                                data3[9] = R02Radek;
                                                data3[25] = R02Radek2;

                                                radek += Environment.NewLine;
                                                radek += String.Join("\t", data2);
                                                radek += Environment.NewLine;
                                                radek += String.Join("\t", data3);
                                            }

                                            // Output-tax codes: Tuzemsko or a NES group gives 09
                                            // and 10, and anything else gives 07 and 08, in every
                                            // case with B1.
                                            if (sk.JePovinnost)
                                            {
                                                if (sk.MistoPlneni == MistoPlneniDPHEnum.Tuzemsko)
                                                {
                                                    if (sk.DruhSazby == DruhSazbyDPHEnum.Snížená_sazba)
                                                    {
                                                        R02Typ = "09";
                                                        R02Radek = "10";
                                                        R02Radek2 = "B1";
                                                    }
                                                    else
                                                    {
                                                        R02Typ = "09";
                                                        R02Radek = "10";
                                                        R02Radek2 = "B1";
                                                    }
                                                }
                                                else if (sk.Kod != null && sk.Kod.Length >= 3 && sk.Kod.Substring(0, 3) == "NES")
                                                {
                                                    R02Typ = "09";
                                                    R02Radek = "10";
                                                    R02Radek2 = "B1";
                                                }
                                                else
                                                {
                                                    R02Typ = "07";
                                                    R02Radek = "08";
                                                    R02Radek2 = "B1";
                                                }

                                                String[] data2 = new String[26];
                                                String[] data3 = new String[26];
                                                data2[0] = "R02";
                                                data2[1] = "0";
                                                data2[7] = rd.ZakladCM.Round(2).ToString();
                                                data2[6] = rd.ZakladKC.Round(2).ToString();
                                                data2[8] = sk.Text;
                                                data2[9] = R02Typ;
                                                data2[25] = R02Radek2;

                                                data3[0] = "R02";
                                                data3[1] = "0";
                                                // The output-tax account goes into Dal columns 4 and
                                                // 5, while the deduction pair above uses MD columns
                                                // 2 and 3.
                                                Ucet ucet = rd.SkupinaDPH.UcetPovinnost;
                                                if (ucet != null && ucet.Kod.Length >= 6)
                                                {
                                                    data3[4] = ucet.Kod.Substring(0, 3);
                                                    data3[5] = ucet.Kod.Substring(3, 3);
                                                }
                                                data3[7] = rd.DanPovinnostCM.Round(2).ToString();
                                                data3[6] = rd.DanPovinnostKC.Round(2).ToString();
                                                data3[8] = sk.Text;
                                                data3[9] = R02Radek;
                                                data3[25] = R02Radek2;

                                                radek += Environment.NewLine;
                                                radek += String.Join("\t", data2);
                                                radek += Environment.NewLine;
                                                radek += String.Join("\t", data3);
                                            }
                                        }
                                    }
                                }
                                // Every invoice in one run gets the same datumCasExportu from the
                                // form, so a later run counts all of them as already exported. The
                                // save joins the open transaction and becomes permanent only at
                                // the commit below.
                                doklad.DatumExportu = this.datumCasExportu;
                                doklad.Save();
                                vyslanoDokladu2++;
                            }
                            catch (Exception e)
                            {
                                // Logs the error and drops only this invoice's text by truncating
                                // to the rollback point. The invoice is not counted in
                                // vyslanoDokladu2, and the loop moves on to the next one.
                                SupervisorCore.LogException(e, LogSeverityEnum.Error);
                                radek = radek.Substring(0, delkaRadku);
                            }
                        }
                    }

                    // Commits the saves of every invoice that succeeded in the loop.
                    objSession.CommitTransaction();
                }
                // Reports selected against successfully exported invoices, for example 12/9 when
                // three were skipped or failed.
                protokol = $"{protokol}FD   - vybráno/vyexportováno {pocetDokladu}/{vyslanoDokladu2} dokladů{Environment.NewLine}";
            }
            // The text has no trailing newline, because every newline is added before a record
            // rather than after it.
            return radek;
        }
    }
}
