/*
 * Builds a tab-separated export text from posted FakturaDosla documents, chosen either by the
 * form's listOid selection or by document date, and stamps each exported document with an export
 * date. ExportFDOld2 first counts the selection and asks whether documents that already have a
 * DatumExportu should be sent again, then walks the documents inside one session transaction. For
 * each document it writes an R01 header line followed by R02 lines built from its accounting
 * entries and VAT rows, using one of two layouts depending on whether any VAT row carries a tax
 * liability. The form fields dleVyberuzKnihy, listOid, oidObcan and datumCasExportu are read here
 * but not assigned, so they must hold their values before the call. A summary line with the
 * selected and exported counts is appended to protokol.
 */
using Torravio.Framework;
using Torravio.Framework.Core;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.XtraEditors;
using Alvilia.Aplikace.Forms;
using System;
using System.Data;
using System.Linq;

namespace Alvilia.Aplikace
{
    public partial class FormExportUcetniKancelariOmega : FormKlasik
    {
        /// <summary>
        /// Returns the whole export as lines joined by Environment.NewLine, or an empty string when
        /// the user aborts or no document was written. Od and Do bound the document date by
        /// calendar day, with both ends included, and are ignored when dleVyberuzKnihy is set. The
        /// method only ever appends to protokol and never replaces its content.
        /// </summary>
        public string ExportFDOld2(DateTime Od, DateTime Do, ref string protokol)
        {

            // Accumulates the output. It stays empty until the first document begins, and both the
            // header logic and the rollback in the catch block depend on its length.
            string vystup = "";

            // All reads, saves and the transaction use this one session, which is disposed when
            // the block ends.
            using (Session session = SupervisorCore.GetSession())
            {
                // Only documents with JeZuctovan set are candidates, whichever selection mode
                // follows.
                var quer = session.Query<FakturaDosla>().Where(x => x.JeZuctovan);
                // Prefix for several classification codes below, so dd becomes for example "19A",
                // "19B", "19C" or "19D".
                string cisloRady = "19";

                SupervisorCore.ShowWaitWindow($"FD");

                // Either the explicit Oid selection or the date range applies, never both.
                // Comparing the Date parts makes the range cover whole days: with Od and Do on the
                // same day, a document dated that day at any time of day passes.
                if (dleVyberuzKnihy)
                    quer = quer.Where(x => listOid.Contains(x.Oid));
                else
                    quer = quer.Where(x => (x.Datum.Date >= Od.Date) && (x.Datum.Date <= Do.Date));

                // Counts every matching document, including ones the loop may later skip as
                // already exported, so the first number in the protocol can exceed the second.
                var celkemDokladu = quer.Count();
                int pocetDokladu = 0;
                int pocetVyexportovanych = 0;

                // Kontrola dokladů, které byly již v minulosti vyexportovány
                var predKontrola = quer.Where(x => x.DatumExportu != null).Count();
                // When pokracovat is false the export is aborted. When opakovat is true the loop
                // skips documents that already carry DatumExportu; when it is false they are
                // exported again.
                bool pokracovat = true;
                bool opakovat = true;

                if (predKontrola > 0)
                {
                    // The dialog appears only when at least one selected document already has an
                    // export date. No aborts, Yes clears opakovat so stamped documents are
                    // re-exported, and any other result leaves both flags true so those documents
                    // are skipped without further notice.
                    var vysledek = SupervisorCore.ShowDialogMessage($"FD - {predKontrola} dokladů již bylo vyexportováno dříve. Odeslat je znovu?", "Opakované odeslání",
                        SupervisorCore.AXDialogButtons.YesNo);

                    if (vysledek == SupervisorCore.AXDialogResultEnum.No)
                        pokracovat = false;
                    else if (vysledek == SupervisorCore.AXDialogResultEnum.Yes)
                        opakovat = false;
                }

                if (!pokracovat)
                {
                    // On abort nothing has been written or stamped yet, so the protocol reports
                    // zero exported documents and the method returns before any transaction
                    // starts.
                    protokol += $"Export FD přerušen{Environment.NewLine}";
                    protokol += $"FD   - vybráno/vyexportováno {celkemDokladu}/{pocetVyexportovanych} dokladů{Environment.NewLine}";
                    return "";
                }

                // Loads the accounting entries and VAT rows of the selected documents up front,
                // because the loop reads both collections of each document many times.
                session.PreFetch(quer, "UcetniZapisy", "RadkyDPH");

                // Every DatumExportu stamp and Save in the loop runs inside this transaction, and
                // they are all committed together after the loop.
                session.BeginTransaction();

                foreach (var doklad in quer)
                {
                    // Example: with opakovat true, a document that has DatumExportu set is skipped
                    // and is neither counted nor written.
                    if (doklad.DatumExportu == null || !opakovat)
                    {
                        // These snapshots let the catch block undo the document's partial output
                        // and its counter. For the first document the length is 0, so a failure
                        // empties the output and resets pocetDokladu to 0, and the next document
                        // then writes the R00 header again.
                        int delkaPredDokladem = vystup.Length;
                        int pocetPredDokladem = pocetDokladu;
                        try
                        {
                            doklad.PotlacitNacteniGUID = true;
                            // pocetDokladu counts the documents written so far, including the
                            // current one. A failure restores the old value, so while a document
                            // is being built the counter equals the successful documents plus one.
                            pocetDokladu++;

                            // The header line is written once, at the start of the output, before
                            // the first document's R01 line.
                            if (pocetDokladu == 1)
                                vystup = "R00\tT00"; // vlozeni datoveho rozhrani

                            // Refreshes the wait window only on every tenth document, for example
                            // at 10, 20 and 30.
                            if (pocetDokladu % 10 == 0)
                                SupervisorCore.ShowWaitWindow($"FD {pocetDokladu}/{celkemDokladu}");

                            // R01 document line with 56 tab-separated fields. Slots that are never
                            // assigned stay null, and string.Join writes them as empty fields, so
                            // every field keeps its fixed position.
                            var data = new string[56];

                            data[0] = "R01"; // marker radku

                            string txt = "";

                            // Sets the type code in data[1] and the text in data[2]. Any VAT row
                            // in a reverse-charge group with a nonzero deduction gives 130/DF.
                            // Otherwise a domestic document gives 130/DF whatever its sign. Any
                            // other place of supply gives 350/zDD for a negative amount and
                            // 330/zDF for zero or a positive amount.
                            if (doklad.RadkyDPH.FirstOrDefault(x => x.SkupinaDPH.MistoPlneni == MistoPlneniDPHEnum.ReverseCharge && x.DanOdpocetCM != 0) != null)
                            {
                                data[1] = "130";
                                txt = "DF";
                            }
                            else if (doklad.MistoPlneni == MistoPlneniDPHEnum.Tuzemsko)
                            {
                                if (doklad.Castka < 0)
                                {
                                    data[1] = "130";
                                    txt = "DF";
                                }
                                else
                                {
                                    data[1] = "130";
                                    txt = "DF";
                                }
                            }
                            else
                            {
                                if (doklad.Castka < 0)
                                {
                                    data[1] = "350";
                                    txt = "zDD";
                                }
                                else
                                {
                                    data[1] = "330";
                                    txt = "zDF";
                                }
                            }

                            data[2] = txt;

                            // Series codes TUZ and ZAH are translated to DF and zDF. Every other
                            // series code is written unchanged.
                            if (doklad.Rada.Rada == "TUZ")
                                data[3] = "DF";
                            else if (doklad.Rada.Rada == "ZAH")
                                data[3] = "zDF";
                            else
                                data[3] = doklad.Rada.Rada;

                            // Concatenating with an empty string converts the number to text.
                            data[4] = doklad.Cislo + ""; 
                            data[5] = doklad.EvidencniCisloDD;
                            data[6] = doklad.PravniSubjektJmeno;
                            data[7] = doklad.Ico;
                            // The value from Firma.DejICDPH_SK_Cislo is written here and again in
                            // data[44], while data[43] takes Firma.DejICDPH_SK_Kod of the same
                            // DIC.
                            data[8] = Firma.DejICDPH_SK_Cislo(doklad.DIC);
                            // Dates use the short date pattern "d" of the current culture, so
                            // their text depends on the culture the program runs under.
                            data[9] = doklad.Datum.ToString("d"); // datum dokladu
                            data[10] = doklad.DatumPorizeni.ToString("d"); // datum porizeni
                            // If PohybSaldokonta or its PolozkaSalda is null, this member access
                            // throws, and the catch block drops the document.
                            data[11] = doklad.PohybSaldokonta.PolozkaSalda.DatumSplatnosti.ToString("d"); // datum splatnosti
                            data[12] = doklad.DUZP.ToString("d"); // datum zdanitelneho plneni
                            data[13] = doklad.Datum.ToString("d"); // datum vystaveni dokladu

                            data[14] = doklad.Mena.Kod;
                            data[15] = "1"; // ratio
                            // The rate is written unchanged into both rate fields, with the ratio
                            // fixed at 1.
                            data[16] = doklad.KurzMeny + ""; // exchange rate x
                            data[17] = doklad.KurzMeny + ""; // exchange rate y

                            decimal zaklad = 0;

                            // Computes the converted amount for data[19], rounded to two places.
                            // With the NeprimaKotace setting the amount is divided by the rate,
                            // otherwise it is multiplied. Example: Castka 100 with KurzMeny 25
                            // gives 4 when divided and 2500 when multiplied.
                            if (SupervisorKlasikCore.Nastaveni.NeprimaKotace)
                                zaklad = AXMath.Round(doklad.Castka / Convert.ToDecimal(doklad.KurzMeny), 2);
                            else
                                zaklad = AXMath.Round(doklad.Castka * Convert.ToDecimal(doklad.KurzMeny), 2);


                            // data[18] carries the document's own amount and data[19] the
                            // converted one. data[20] and data[21] are fixed values.
                            data[18] = AXMath.Round(doklad.Castka, 2) + "";
                            data[19] = zaklad + "";
                            data[20] = "10";

                            data[21] = "20";

                            // These hold the per-rate totals of the VAT rows' ZakladCM, plus the
                            // VAT for the Snížená_sazba and Základní_sazba rates. Any total with
                            // no matching rows stays 0.
                            decimal zaklad0 = 0, zaklad15 = 0, zaklad21 = 0, dph15 = 0, dph21 = 0, zaklad10 = 0;

                            // For EU supply all bases go into zaklad0, and the other bases and the
                            // VAT totals stay 0. Otherwise bases are split by rate kind, and VAT
                            // is the deduction minus the liability. Example: a deduction of 210
                            // with a liability of 0 gives 210, while a row with 210 of both gives
                            // 0.
                            if (doklad.MistoPlneni == MistoPlneniDPHEnum.EU)
                            {
                                zaklad0 = doklad.RadkyDPH.Sum(x => x.ZakladCM);
                            }
                            else
                            {
                                zaklad0 = doklad.RadkyDPH.Where(x => x.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Osvobozeno).Sum(x => x.ZakladCM);
                                zaklad15 = doklad.RadkyDPH.Where(x => x.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Snížená_sazba).Sum(x => x.ZakladCM);
                                zaklad21 = doklad.RadkyDPH.Where(x => x.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Základní_sazba).Sum(x => x.ZakladCM);

                                zaklad10 = doklad.RadkyDPH.Where(x => x.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Druhá_snížená_Sazba).Sum(x => x.ZakladCM);

                                dph15 = doklad.RadkyDPH.Where(x => x.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Snížená_sazba).Sum(x => x.DanOdpocetCM - x.DanPovinnostCM);
                                dph21 = doklad.RadkyDPH.Where(x => x.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Základní_sazba).Sum(x => x.DanOdpocetCM - x.DanPovinnostCM);
                            }

                            // Fields 22 to 25 hold the Základní_sazba, Snížená_sazba,
                            // Druhá_snížená_Sazba and exempt (or EU) bases. Fields 26 and 27 hold
                            // the Základní_sazba and Snížená_sazba VAT. Each value is rounded to
                            // two places.
                            data[22] = AXMath.Round(zaklad21, 2) + "";
                            data[23] = AXMath.Round(zaklad15, 2) + "";
                            data[24] = AXMath.Round(zaklad10, 2) + "";
                            data[25] = AXMath.Round(zaklad0, 2) + "";
                            data[26] = AXMath.Round(dph21, 2) + "";
                            data[27] = AXMath.Round(dph15, 2) + "";
                            data[28] = AXMath.Round(doklad.CastkaZaokrouhleni, 2) + ""; // rounding

                            // When the document has no Ico, field 36 takes oidObcan. Otherwise
                            // field 36 stays empty.
                            if (string.IsNullOrWhiteSpace(data[7]))
                                data[36] = oidObcan;

                            data[43] = Firma.DejICDPH_SK_Kod(doklad.DIC);
                            data[44] = Firma.DejICDPH_SK_Cislo(doklad.DIC);
                            data[53] = doklad.EvidencniCisloDD;
                            data[54] = doklad.CisloPuvodnihoDD;

                            // Field 55 repeats DUZP only for EU and reverse-charge documents. For
                            // any other place of supply it stays empty.
                            if (doklad.MistoPlneni == MistoPlneniDPHEnum.EU || doklad.MistoPlneni == MistoPlneniDPHEnum.ReverseCharge)
                                data[55] = doklad.DUZP.ToString("d");

                            // This test always passes here because the header was written first,
                            // so the R01 line always starts on a new line.
                            if (!string.IsNullOrWhiteSpace(vystup))
                                vystup += Environment.NewLine;

                            vystup += string.Join("\t", data);


                            // nejprve zjistim jestli doklad nema zadnou povinnost DPH
                            bool jeCistiNula = true;

                            // The document takes the first layout below only when no VAT row has a
                            // nonzero DanPovinnostCM. A single such row switches it to the second
                            // layout, which writes separate base, deduction and liability lines
                            // per VAT row.
                            if (doklad.RadkyDPH.Any(x => x.DanPovinnostCM != 0))
                                jeCistiNula = false;

                            if (jeCistiNula)
                            {
                                // Classification codes for the R02 lines. sdx marks ordinary
                                // lines, dd marks lines on accounts starting with 343, and sds
                                // goes into the last field.
                                string sdx = "";
                                string dd = "";
                                string sds = "";
                                bool JeDokladVicedanovy = false;
                                bool JeDokladCistiNaPD = false;

                                // More than one VAT row with a nonzero base makes the document
                                // multi-rate. This changes how accounting lines are marked and
                                // adds one base line per VAT row below.
                                if (doklad.RadkyDPH.Count(x => x.ZakladCM != 0) > 1)
                                    JeDokladVicedanovy = true;

                                // The first VAT row with a nonzero deduction decides the codes.
                                // Without such a row, marker is null and only sdx is set, to V,
                                // leaving dd and sds empty.
                                RadekDPH marker = doklad.RadkyDPH.FirstOrDefault(x => x.DanOdpocetCM != 0);
                                SkupinaDPH skupinaDPHPozitivni = marker?.SkupinaDPH;

                                if (skupinaDPHPozitivni == null)
                                {
                                    sdx = "V";
                                }
                                else if (skupinaDPHPozitivni.MistoPlneni == MistoPlneniDPHEnum.ReverseCharge)
                                {
                                    // A reverse-charge deduction sets JeDokladCistiNaPD, which
                                    // later adds a base line together with its negation.
                                    JeDokladCistiNaPD = true;

                                    sdx = "V";
                                    dd = cisloRady + "D";
                                    sds = "";
                                }
                                else if (skupinaDPHPozitivni.DruhSazby == DruhSazbyDPHEnum.Snížená_sazba)
                                {
                                    // For a Snížená_sazba marker, the sign of its base picks the
                                    // codes. A negative base gives Ao, 28Ao and C2; zero or a
                                    // positive base gives A, 19A and B2.
                                    if (marker.ZakladCM < 0)
                                    {
                                        sdx = "Ao";
                                        dd = "28Ao";
                                        sds = "C2";
                                    }
                                    else
                                    {
                                        sdx = "A";
                                        dd = cisloRady + "A";
                                        sds = "B2";
                                    }
                                }
                                else
                                {
                                    // Any other rate kind gets the same codes as a positive
                                    // Snížená_sazba base.
                                    sdx = "A";
                                    dd = cisloRady + "A";
                                    sds = "B2";
                                }

                                 // Entries are written in Zapis order, then Radek order. An entry
                                 // with no Ucet, or with an account code shorter than 6
                                 // characters, is skipped, which also ensures the 343 prefix test
                                 // below has enough characters.
                                 foreach (var ucz in doklad.UcetniZapisy.OrderBy(x => x.Zapis).ThenBy(x => x.Radek))
                                {
                                    if (ucz.Ucet != null)
                                    {
                                        if (ucz.Ucet.Kod.Length < 6)
                                            continue;


                                        // R02 line with 26 fields. An account code is split into
                                        // its first three and next three characters, so "518100"
                                        // becomes "518" and "100".
                                        var data1 = new string[26];
                                        data1[0] = "R02"; // marker radku
                                        data1[1] = "0";

                                        Ucet ucetDP = null;

                                        // A debit account fills fields 2 and 3, and only when
                                        // there is no debit account does a credit account fill
                                        // fields 4 and 5, so a line never carries both. If that
                                        // account's code is shorter than 6 characters, its fields
                                        // stay empty but the line is still written.
                                        if (ucz.UcetMD != null)
                                        {
                                            ucetDP = ucz.UcetMD;
                                            if (ucetDP.Kod.Length >= 6)
                                            {
                                                data1[2] = ucetDP.Kod.Substring(0, 3); 
                                                data1[3] = ucetDP.Kod.Substring(3, 3); 
                                            }
                                        }
                                        else if (ucz.UcetDal != null)
                                        {
                                            ucetDP = ucz.UcetDal;
                                            if (ucetDP.Kod.Length >= 6)
                                            {
                                                data1[4] = ucetDP.Kod.Substring(0, 3);
                                                data1[5] = ucetDP.Kod.Substring(3, 3);
                                            }
                                        }

                                        // This layout writes the same CastkaKC into both amount
                                        // fields.
                                        data1[6] = AXMath.Round(ucz.CastkaKC, 2) + ""; // base_czk_i
                                        data1[7] = AXMath.Round(ucz.CastkaKC, 2) + ""; // base_i
                                        data1[8] = ucz.Poznamka; // text_i

                                        // Lines on accounts starting with 343 take dd and sds. An
                                        // entry with Zapis 1 and Radek 0 is marked S. On a
                                        // multi-rate document the remaining lines are V; otherwise
                                        // they take sdx and sds. The first test that matches wins,
                                        // so a 343 entry with Zapis 1 and Radek 0 still gets dd.
                                        if (ucz.Ucet.Kod.Substring(0, 3) == "343")
                                        {
                                            data1[9] = dd;
                                            data1[25] = sds;
                                        }
                                        else if (ucz.Radek == 0 && ucz.Zapis == 1)
                                        {
                                            data1[9] = "S";
                                        }
                                        else if (JeDokladVicedanovy)
                                        {
                                            data1[9] = "V";
                                        }
                                        else
                                        {
                                            data1[9] = sdx;
                                            data1[25] = sds;
                                        }

                                        vystup += Environment.NewLine;
                                        vystup += string.Join("\t", data1);
                                    }
                                }

                                if (JeDokladVicedanovy)
                                {
                                    // Writes one line per VAT row with a nonzero base, so a
                                    // document with a Základní_sazba row and a Snížená_sazba row
                                    // gets two lines. sdx and sds are overwritten for each row.
                                    // The Snížená_sazba test uses the document's marker rather
                                    // than the row, and marker cannot be null when that test
                                    // passes, because skupinaDPHPozitivni was taken from it.
                                    foreach (var radek in doklad.RadkyDPH.Where(x => x.ZakladCM != 0))
                                    {
                                        var data2 = new string[26];
                                        data2[0] = "R02"; // marker radku
                                        data2[1] = "0";

                                        if (radek.SkupinaDPH.MistoPlneni == MistoPlneniDPHEnum.ReverseCharge)
                                        {
                                            sdx = "V";
                                            sds = "";
                                        }
                                        else if (skupinaDPHPozitivni?.DruhSazby == DruhSazbyDPHEnum.Snížená_sazba)
                                        {
                                            if (marker.ZakladCM < 0)
                                            {
                                                sdx = "Ao";
                                                sds = "C2";
                                            }
                                            else
                                            {
                                                sdx = "A";
                                                sds = "B2";
                                            }
                                        }
                                        else
                                        {
                                            sdx = "A";
                                            dd = cisloRady + "A";
                                            sds = "B2";
                                        }


                                        // In these lines ZakladCM goes to field 6 and ZakladKC to
                                        // field 7.
                                        data2[6] = AXMath.Round(radek.ZakladCM, 2) + ""; // base_czk_i
                                        data2[7] = AXMath.Round(radek.ZakladKC, 2) + ""; // base_i
                                        data2[8] = "Základ daně z JCD"; // text_i

                                        data2[9] = sdx;
                                        data2[25] = sds;

                                        vystup += Environment.NewLine;
                                        vystup += string.Join("\t", data2);
                                    }
                                }

                                // For a reverse-charge deduction, this writes the marker's base as
                                // a D line and the same base negated as a V line, so the two
                                // cancel: a base of 1000 gives +1000 and -1000. marker is non-null
                                // here because JeDokladCistiNaPD is set only when a marker was
                                // found.
                                if (JeDokladCistiNaPD)
                                {
                                    sdx = "D";
                                    sds = "";

                                    var data2 = new string[26];
                                    data2[0] = "R02"; // marker radku
                                    data2[1] = "0";

                                    data2[6] = AXMath.Round(marker.ZakladCM, 2) + ""; // base_czk_i
                                    data2[7] = AXMath.Round(marker.ZakladKC, 2) + ""; // base_i
                                    data2[8] = "Základ daně z JCD"; // text_i

                                    data2[9] = sdx;

                                    var data3 = new string[26];
                                    data3[0] = "R02"; // marker radku
                                    data3[1] = "0";

                                    data3[6] = AXMath.Round(-marker.ZakladCM, 2) + ""; // base_czk_i
                                    data3[7] = AXMath.Round(-marker.ZakladKC, 2) + ""; // base_i
                                    data3[8] = "Základ daně z JCD - strorno"; // text_i

                                    data3[9] = "V";

                                    vystup += Environment.NewLine;
                                    vystup += string.Join("\t", data2);

                                    vystup += Environment.NewLine;
                                    vystup += string.Join("\t", data3);
                                }
                            }
                            else
                            {
                                string sdx = "";
                                string dd = "";
                                string ds = "";
                                string kod = "";

                                // In this layout entries are taken in collection order, and only
                                // those with a Zapis of 1 or less are written. The same account
                                // and code length rules apply as in the first layout.
                                foreach (var ucz in doklad.UcetniZapisy)
                                {
                                    if (ucz.Zapis > 1) continue;

                                    if (ucz.Ucet != null)
                                    {
                                        if (ucz.Ucet.Kod.Length < 6)
                                            continue;

                                        var data4 = new string[26];
                                        data4[0] = "R02"; // marker radku
                                        data4[1] = "0";

                                        Ucet ucetDP = null;

                                        if (ucz.UcetMD != null)
                                        {
                                            ucetDP = ucz.UcetMD;

                                            if (ucetDP.Kod.Length >= 6)
                                            {
                                                data4[2] = ucetDP.Kod.Substring(0, 3);
                                                data4[3] = ucetDP.Kod.Substring(3, 3);
                                            }
                                        }
                                        else if (ucz.UcetDal != null)
                                        {
                                            ucetDP = ucz.UcetDal;

                                            if (ucetDP.Kod.Length >= 6)
                                            {
                                                data4[4] = ucetDP.Kod.Substring(0, 3);
                                                data4[5] = ucetDP.Kod.Substring(3, 3);
                                            }
                                        }

                                        // Field 6 gets CastkaKC and field 7 the entry's own
                                        // Castka, whereas the first layout writes CastkaKC into
                                        // both.
                                        data4[6] = AXMath.Round(ucz.CastkaKC, 2) + ""; // base_czk_i
                                        data4[7] = AXMath.Round(ucz.Castka, 2) + ""; // base_i

                                        data4[8] = ucz.Poznamka; // text_i

                                        // Only an entry with Zapis 1 and Radek 0 is marked S;
                                        // every other entry is V.
                                        if (ucz.Radek == 0 && ucz.Zapis == 1)
                                            data4[9] = "S";
                                        else
                                            data4[9] = "V";

                                        vystup += Environment.NewLine;
                                        vystup += string.Join("\t", data4);
                                    }
                                }

                                // Each VAT row whose group is set can add up to four lines. It
                                // adds a base line and a deduction line when the group has
                                // JeOdpocet, and a base line and a liability line when it has
                                // JePovinnost. A group with both flags therefore writes its base
                                // twice, once with each set of codes.
                                foreach (var item in doklad.RadkyDPH)
                                {
                                    var skupina = item.SkupinaDPH;

                                    if (skupina != null)
                                    {
                                        if (skupina.JeOdpocet)
                                        {
                                            // Deduction codes: domestic groups, and non-domestic
                                            // groups whose Kod starts with NES, give B and 19B.
                                            // Other non-domestic groups give C and 19C. The last
                                            // field is B1 in every case.
                                            if (skupina.MistoPlneni == MistoPlneniDPHEnum.Tuzemsko)
                                            {
                                                if (skupina.DruhSazby == DruhSazbyDPHEnum.Snížená_sazba)
                                                {
                                                    sdx = "B";
                                                    dd = cisloRady + "B";
                                                    kod = "B1";
                                                }
                                                else
                                                {
                                                    sdx = "B";
                                                    dd = cisloRady + "B";
                                                    kod = "B1";
                                                }
                                            }
                                            else
                                            {
                                                if (skupina.Kod != null && skupina.Kod.Length >= 3 && skupina.Kod.Substring(0, 3) == "NES")
                                                {
                                                    sdx = "B";
                                                    dd = cisloRady + "B";
                                                    kod = "B1";
                                                }
                                                else
                                                {
                                                    sdx = "C";
                                                    dd = cisloRady + "C";
                                                    kod = "B1";
                                                }
                                            }

                                            // zaklad dane
                                            var data5 = new string[26];
                                            data5[0] = "R02"; // marker radku
                                            data5[1] = "0";

                                            // The base line carries ZakladKC in field 6 and
                                            // ZakladCM in field 7 and is classified by sdx.
                                            data5[6] = AXMath.Round(item.ZakladKC, 2) + ""; // base_czk_i
                                            data5[7] = AXMath.Round(item.ZakladCM, 2) + ""; // base_i
                                            data5[8] = skupina.Text;
                                            data5[9] = sdx;
                                            data5[25] = kod;

                                            // Nárok na odpočet DPH
                                            var data6 = new string[26];
                                            data6[0] = "R02"; // marker radku
                                            data6[1] = "0";

                                            // The deduction line puts the group's UcetOdpocet on
                                            // the debit side, in fields 2 and 3, when that
                                            // account's code has at least 6 characters. The line
                                            // is classified by dd.
                                            Ucet ucet = item.SkupinaDPH.UcetOdpocet;

                                            if (ucet != null)
                                            {
                                                if (ucet.Kod.Length >= 6)
                                                {
                                                    data6[2] = ucet.Kod.Substring(0, 3);
                                                    data6[3] = ucet.Kod.Substring(3, 3);
                                                }
                                            }

                                            data6[6] = AXMath.Round(item.DanOdpocetKC, 2) + ""; // base_czk_i
                                            data6[7] = AXMath.Round(item.DanOdpocetCM, 2) + ""; // base_i
                                            data6[8] = skupina.Text;
                                            data6[9] = dd;
                                            data6[25] = kod;

                                            vystup += Environment.NewLine;
                                            vystup += string.Join("\t", data5);

                                            vystup += Environment.NewLine;
                                            vystup += string.Join("\t", data6);
                                        }

                                        if (skupina.JePovinnost)
                                        {
                                            // Liability codes: domestic groups and NES groups give
                                            // 09 for the base line and 10 for the liability line.
                                            // Other non-domestic groups give 07 and 08.
                                            if (skupina.MistoPlneni == MistoPlneniDPHEnum.Tuzemsko)
                                            {
                                                if (skupina.DruhSazby == DruhSazbyDPHEnum.Snížená_sazba)
                                                {
                                                    sdx = "09";
                                                    ds = "10";
                                                    kod = "B1";
                                                }
                                                else
                                                {
                                                    sdx = "09";
                                                    ds = "10";
                                                    kod = "B1";
                                                }
                                            }
                                            else
                                            {
                                                if (skupina.Kod != null && skupina.Kod.Length >= 3 && skupina.Kod.Substring(0, 3) == "NES")
                                                {
                                                    sdx = "09";
                                                    ds = "10";
                                                    kod = "B1";
                                                }
                                                else
                                                {
                                                    sdx = "07";
                                                    ds = "08";
                                                    kod = "B1";
                                                }
                                            }

                                            // zaklad dane
                                            var data16 = new string[26];
                                            data16[0] = "R02"; // marker radku
                                            data16[1] = "0";

                                            data16[7] = AXMath.Round(item.ZakladCM, 2) + "";
                                            data16[6] = AXMath.Round(item.ZakladKC, 2) + "";
                                            data16[8] = skupina.Text;
                                            data16[9] = sdx;
                                            data16[25] = kod;

                                            // povinnost DPH 
                                            var data7 = new string[26];
                                            data7[0] = "R02"; // marker radku
                                            data7[1] = "0";

                                            // The liability account UcetPovinnost goes on the
                                            // credit side, in fields 4 and 5, opposite to the
                                            // deduction account above.
                                            Ucet ucet = item.SkupinaDPH.UcetPovinnost;

                                            if (ucet != null)
                                            {
                                                if (ucet.Kod.Length >= 6)
                                                {
                                                    data7[4] = ucet.Kod.Substring(0, 3);
                                                    data7[5] = ucet.Kod.Substring(3, 3);
                                                }
                                            }

                                            data7[7] = AXMath.Round(item.DanPovinnostCM, 2) + "";
                                            data7[6] = AXMath.Round(item.DanPovinnostKC, 2) + "";
                                            data7[8] = skupina.Text;
                                            data7[9] = ds;
                                            data7[25] = kod;

                                            vystup += Environment.NewLine;
                                            vystup += string.Join("\t", data16);
                                            vystup += Environment.NewLine;
                                            vystup += string.Join("\t", data7);
                                        }
                                    }
                                }
                            }

                            // The stamp is set only after all rows of the invoice have been
                            // appended. An exception before this point leaves the invoice
                            // unstamped and uncounted, and any rows it already appended are
                            // removed from the output. Every invoice in one run gets the same
                            // datumCasExportu.
                            doklad.DatumExportu = datumCasExportu;
                            // Save runs inside the transaction opened before the loop, so the
                            // stamp becomes permanent only at the commit.
                            doklad.Save();

                            // The counter rises only after Save succeeds, so it reports documents
                            // that were both written and stamped.
                            pocetVyexportovanych++;
                        }
                        catch (Exception neo)
                        {
                            // The exception is logged and the loop continues with the next
                            // document, so one failure does not stop the export.
                            SupervisorCore.LogException(neo);
                            vystup = vystup.Substring(0, delkaPredDokladem);
                            pocetDokladu = pocetPredDokladem;
                        }
                    }
                }


                // Commits all stamps of this run at once, including those of documents re-exported
                // after a Yes answer.
                session.CommitTransaction();

                // Example: 10 selected documents, of which 3 were skipped as already exported and
                // none failed, give "10/7".
                protokol += $"FD   - vybráno/vyexportováno {celkemDokladu}/{pocetVyexportovanych} dokladů{Environment.NewLine}";
            }
            // A run that wrote no document returns an empty string, because the header is added
            // only together with the first document.
            return vystup;
        }
    }
}
