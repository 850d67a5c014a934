/*
 * Builds a tab-separated export of posted received invoices (FakturaDosla) and returns it as one
 * string; a summary line is appended to protokol. Invoices come from the Oid list in listOid or
 * from a date range, depending on dleVyberuzKnihy. A single "R00\tT00" line starts the output.
 * Each exported invoice then gets an R01 header row and R02 posting and VAT rows, followed by R02
 * rows for deducted advances. Each invoice that builds without error is stamped with the instance
 * field datumCasExportu and saved. All of this runs inside one session transaction that is
 * committed after the loop.
 */
using Torravio.Framework;
using System;
using System.Linq;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public partial class FormExportUcetniKancelariOmega : FormKlasik
    {
        /// <summary>
        /// Od and Do are read only when dleVyberuzKnihy is false. The method returns an empty
        /// string when the user cancels or when no invoice is exported, and every path appends
        /// exactly one count line to protokol.
        /// </summary>
        public string ExportFD(DateTime Od, DateTime Do, ref string protokol)
        {
            // ret collects the whole export: rows are separated by Environment.NewLine and fields
            // by tabs.
            string ret = "";
            using Session s = SupervisorCore.GetSession();

            // Only posted invoices (JeZuctovan) are eligible, whatever selection mode applies
            // next.
            IQueryable<FakturaDosla> fak = s.Query<FakturaDosla>().Where(x => x.JeZuctovan);

            // mailPrium is used as a prefix of several secondary type codes, e.g. "19" + "bA"
            // gives "19bA".
            string mailPrium = "19";

            // The wait window first shows only "FD". The loop updates it with a counter every
            // tenth attempted invoice.
            SupervisorCore.ShowWaitWindow($"FD");

            if (dleVyberuzKnihy)
            {
                // In Oid-list mode the date range is ignored entirely.
                fak = fak.Where(x => listOid.Contains(x.Oid));
            }
            else
            {
                // The range compares date parts only and includes both ends, so an invoice dated
                // on Do at 23:59 is still selected.
                fak = fak.Where(x => x.Datum.Date >= Od.Date && x.Datum.Date <= Do.Date);
            }

            // vyFak counts the whole selection, including already stamped invoices that the loop
            // may skip. It is the denominator in the progress text and in protokol.
            int vyFak = fak.Count();
            // ex counts invoices attempted and drives the header row and progress. exP counts only
            // invoices that were stamped and saved.
            int ex = 0, exP = 0;

            //příznak že faktra již byla jednou exportována

            bool pokracovat = true;
            // deleteItems true means invoices that already carry DatumExportu are skipped in the
            // loop.
            bool deleteItems = true;

            // With no previously exported invoice in the selection, no dialog appears and
            // deleteItems stays true, which then filters nothing.
            int count = fak.Where(x => x.DatumExportu != null).Count();

            if (count > 0)
            {

                // The question is asked once for the whole batch, not per invoice.
                var res = SupervisorCore.ShowDialogMessage($"FD - {count} dokladů již bylo vyexportováno dříve. Odeslat je znovu?", "Opakované odeslání", SupervisorCore.AXDialogButtons.YesNoCancel);

                // Cancel stops the whole export before any row is written. Yes and No both
                // continue, but they differ in which invoices are exported, as decided in the loop
                // below.
                if (res == SupervisorCore.AXDialogResultEnum.Cancel)
                {
                    pokracovat = false;
                }
                else if (res == SupervisorCore.AXDialogResultEnum.Yes)
                {
                    deleteItems = false;
                }
            }

            if (!pokracovat)
            {
                // On cancel nothing has been written and no transaction has begun; exP is still 0,
                // so protokol reports selected/0.
                protokol += $"Export FD přerušen{Environment.NewLine}";
                protokol += $"FD   - vybráno/vyexportováno {vyFak}/{exP} dokladů{Environment.NewLine}";
                return ret;
            }

            // Loads the accounting entries and VAT rows of all selected invoices in advance,
            // because the loop reads both collections many times per invoice.
            s.PreFetch(fak, nameof(FakturaDosla.UcetniZapisy), nameof(Doklad.RadkyDPH));

            // One transaction spans all invoices; their Save calls are committed together after
            // the loop.
            s.BeginTransaction();

            // The query is enumerated again here, after the two Count calls above.
            foreach (var f in fak)
            {
                // The re-export answer steers this test: Yes clears deleteItems, so every
                // selected invoice is exported, including ones already stamped. No keeps both
                // flags true, so only invoices without DatumExportu are exported and already
                // stamped ones are skipped silently.
                if (!deleteItems || f.DatumExportu == null)
                {
                    // Any exception for one invoice is logged and the loop moves on. Text already
                    // appended to ret for that invoice is removed, and the invoice is not stamped
                    // and not counted in exP.
                    int delkaPredFakturou = ret.Length;
                    // Restoring ex on failure lets the next invoice reuse the same number, so the
                    // header test and progress counter stay consistent.
                    int exPredFakturou = ex;
                    try
                    {
                        f.PotlacitNacteniGUID = true;

                        ex++;

                        // The header replaces ret on the first attempted invoice. If that invoice
                        // fails, ret is cut back to empty and ex back to 0, so the next invoice
                        // writes the header again.
                        if (ex == 1)
                        {
                            ret = $"R00\tT00";
                        }

                        // Progress updates at ex = 10, 20, 30 and so on.
                        if (ex % 10 == 0)
                        {
                            SupervisorCore.ShowWaitWindow($"FD {ex}/{vyFak}");
                        }

                        // The R01 row has 71 slots. Slots never assigned stay null, and
                        // string.Join writes them as empty fields, so every R01 line has 70 tabs.
                        String[] oz = new string[71];
                        oz[0] = "R01";

                        string sUseky = "";

                        // A VAT row in a reverse-charge group with a non-zero deduction forces
                        // code 130/DF, whatever place of supply the invoice itself has.
                        if (f.RadkyDPH.FirstOrDefault(x => x.SkupinaDPH.MistoPlneni == MistoPlneniDPHEnum.ReverseCharge && x.DanOdpocetCM != 0) != null)
                        {
                            oz[1] = "130"; //code

                            sUseky = "DF";
                        }
                        else if (f.MistoPlneni == MistoPlneniDPHEnum.Tuzemsko)
                        {
                            // For domestic invoices both sign branches assign the same 130/DF.
                            if (f.Castka < 0)
                            {
                                oz[1] = "130"; //code                                                       

                                sUseky = "DF";
                            }
                            else
                            {
                                oz[1] = "130"; //code

                                sUseky = "DF";
                            }
                        }
                        else
                        {
                            // For other places of supply the sign decides: Castka -500 gives
                            // 350/zDD, Castka 500 gives 330/zDF, and zero takes the positive
                            // branch.
                            if (f.Castka < 0)
                            {
                                oz[1] = "350"; //code

                                sUseky = "zDD";
                            }
                            else
                            {
                                oz[1] = "330"; //code

                                sUseky = "zDF";
                            }
                        }

                        oz[2] = sUseky; //typ

                        // Series code TUZ maps to DF and ZAH maps to zDF. Any other series code is
                        // written unchanged as the forma.
                        if (f.Rada.Rada == "TUZ")
                        {
                            oz[3] = "DF"; //forma
                        }
                        else if (f.Rada.Rada == "ZAH")
                        {
                            oz[3] = "zDF"; //forma
                        }
                        else
                        {
                            oz[3] = f.Rada.Rada;        //forma
                        }

                        oz[4] = f.Cislo.ToString(); //cislo faktury
                        oz[5] = f.EvidencniCisloDD; //evidencni cislo DD
                        oz[6] = f.PravniSubjektJmeno; // nazev
                        oz[7] = f.Ico; // subjekt03
                        // The same DejICDPH_SK_Cislo value is written again in oz[44]. oz[43]
                        // holds the matching DejICDPH_SK_Kod result.
                        oz[8] = Firma.DejICDPH_SK_Cislo(f.DIC); //subjekt
                        // Format "d" is the short date pattern of the current culture, so the date
                        // text depends on the machine running the export.
                        oz[9] = f.Datum.ToString("d"); //datum vystaveni
                        oz[10] = f.DatumPorizeni.ToString("d"); //datum prijeti
                        // If PohybSaldokonta or PolozkaSalda is null, this throws. The catch then
                        // drops the invoice from the output.
                        oz[11] = f.PohybSaldokonta.PolozkaSalda.DatumSplatnosti.ToString("d"); //datum splatnosti
                        oz[12] = f.DUZP.ToString("d"); //DUZP
                        oz[13] = f.Datum.ToString("d"); //datum zmena uroku
                        oz[14] = f.Mena.Kod; //mena
                        oz[15] = "1"; //mnozstvi                      
                        // The rate is written twice, in slots 16 and 17, formatted with the
                        // current culture.
                        oz[16] = f.KurzMeny.ToString(); //kurz meny
                        oz[17] = f.KurzMeny.ToString(); //kurz meny 2

                        decimal castCM = 0;

                        // The setting chooses between dividing and multiplying by the rate. For
                        // Castka 1000 and KurzMeny 25, indirect quotation gives 40.00 and direct
                        // gives 25000.00. A zero rate under indirect quotation throws on division,
                        // and the invoice is dropped by the catch.
                        if (SupervisorKlasikCore.Nastaveni.NeprimaKotace)
                        {
                            castCM = AXMath.Round(f.Castka / System.Convert.ToDecimal(f.KurzMeny), 2);
                        }
                        else
                        {
                            castCM = AXMath.Round(f.Castka * System.Convert.ToDecimal(f.KurzMeny), 2);
                        }

                        oz[18] = AXMath.Round(f.Castka, 2).ToString(); //celkem kc
                        oz[19] = castCM.ToString(); //celkem cizi mena
                        // This "19" is a separate literal from mailPrium; changing one does not
                        // change the other.
                        oz[20] = "19"; //perioda
                        oz[21] = "23";
                        oz[68] = "5";

                        // Each sum is over ZakladCM or a tax amount per rate kind. When no rows
                        // match, the variable stays 0 and prints as "0".
                        decimal sazba21 = 0, sazba15 = 0, sazba10 = 0, sazba0 = 0, dph15 = 0, dph21 = 0;

                        if (f.MistoPlneni == MistoPlneniDPHEnum.EU)
                        {
                           // EU invoices put all VAT bases into sazba0 and leave every other base
                           // and both tax amounts at zero.
                           sazba0 = f.RadkyDPH.Sum(x=> x.ZakladCM);
                          
                        }
                        else
                        {
                            // Go by the enum, not the number in the name: sazba21 and dph15 hold
                            // the reduced rate, while sazba15 and dph21 hold the basic rate. Tax
                            // per row is deduction minus liability.
                            sazba21 = f.RadkyDPH.Where(x => x.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Snížená_sazba).Sum(x => x.ZakladCM);
                            sazba15 = f.RadkyDPH.Where(x => x.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Základní_sazba).Sum(x => x.ZakladCM);
                            sazba10 = f.RadkyDPH.Where(x => x.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Druhá_snížená_Sazba).Sum(x => x.ZakladCM);
                            sazba0 = f.RadkyDPH.Where(x => x.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Osvobozeno).Sum(x => x.ZakladCM);
                            dph15 = f.RadkyDPH.Where(x => x.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Snížená_sazba).Sum(x => x.DanOdpocetCM - x.DanPovinnostCM);
                            dph21 = f.RadkyDPH.Where(x => x.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Základní_sazba).Sum(x => x.DanOdpocetCM - x.DanPovinnostCM);
                        }

                        // Output order: slot 22 is the basic-rate base, 23 the reduced base, 24
                        // the second reduced base, 25 the exempt base, 26 the basic-rate tax, 27
                        // the reduced tax.
                        oz[22] = AXMath.Round(sazba15, 2).ToString();
                        oz[23] = AXMath.Round(sazba21, 2).ToString();
                        oz[24] = AXMath.Round(sazba10, 2).ToString();
                        oz[25] = AXMath.Round(sazba0, 2).ToString();
                        oz[26] = AXMath.Round(dph21, 2).ToString();
                        oz[27] = AXMath.Round(dph15, 2).ToString();
                        oz[28] = AXMath.Round(f.CastkaZaokrouhleni, 2).ToString(); //zaokrouhlovací rozdíl
                        oz[69] = "0.00";
                        oz[70] = "0.00";

                        // oidObcan goes into slot 36 only when the ICO slot is null, empty or
                        // whitespace.
                        if (string.IsNullOrWhiteSpace(oz[7]))
                        {
                            oz[36] = oidObcan;
                        }

                        oz[43] = Firma.DejICDPH_SK_Kod(f.DIC); // kod
                        oz[44] = Firma.DejICDPH_SK_Cislo(f.DIC); //ICDPH
                        oz[45] = AXMath.Round(f.CastkaOdpocetZalohy, 2).ToString(); // odpoz
                        oz[53] = f.EvidencniCisloDD; //dodak_ed
                        oz[54] = f.CisloPuvodnihoDD; //dodak_puv

                        // The DUZP is repeated in slot 55 only for EU or reverse-charge invoices.
                        // For other invoices the slot stays empty.
                        if (f.MistoPlneni == MistoPlneniDPHEnum.EU || f.MistoPlneni == MistoPlneniDPHEnum.ReverseCharge)
                        {
                            oz[55] = f.DUZP.ToString("d"); //dodak_sdd
                        }

                        // After the header has been written, ret is never empty here, so the R01
                        // row always starts on a new line.
                        if (!string.IsNullOrWhiteSpace(ret))
                        {
                            ret += Environment.NewLine;
                        }

                        ret += string.Join("\t", oz);

                        // Collects the Zapis numbers of groups whose row 0 is a debit on an
                        // account starting with 321. Those whole groups are left out of the
                        // posting rows below and are emitted instead by the advance loop at the
                        // end. A null Ucet or a code shorter than three characters throws, and the
                        // invoice is dropped.
                        var skupinyZALOH = f.UcetniZapisy.Where(x => x.Radek == 0 && x.Ucet.Kod.Substring(0, 3) == "321" && x.Strana == StranaObratuUctuEnum.MD).Select(x => x.Zapis).ToList();

                        // The simple layout is used only when no VAT row carries a non-zero
                        // liability. A single liability row switches the invoice to the Úhrady
                        // layout in the else branch.
                        bool vycetDph = true;

                        if (f.RadkyDPH.Where(x => x.DanPovinnostCM != 0).Any())
                        {
                            vycetDph = false;
                        }

                        if (vycetDph)
                        {
                            string string_typdokladu = "";
                            string string_typdokladu2 = "";
                            string string_forma = "";
                            bool vicSkupinDPH = false;
                            bool exportDPH = false;

                            // vicSkupinDPH means more than one VAT row has a non-zero base. It
                            // turns plain posting rows into "V" and adds base pairs per VAT row
                            // below.
                            if (f.RadkyDPH.Where(x => x.ZakladCM != 0).Count() > 1)
                            {
                                vicSkupinDPH = true;
                            }

                            // radek is the first VAT row with a non-zero deduction. With none, sk
                            // is null and the type code falls back to "V".
                            var radek = f.RadkyDPH.FirstOrDefault(x => x.DanOdpocetCM != 0);

                            SkupinaDPH sk = radek?.SkupinaDPH;

                            // Codes by group: none gives V; reverse charge gives V, mailPrium +
                            // "D" and turns on exportDPH; reduced rate gives bAo/28bAo/C2 for a
                            // negative base or bA/19bA/B2 otherwise; anything else gives A/18A/B2.
                            if (sk == null)
                            {
                                string_typdokladu = "V";
                            }
                            else if (sk.MistoPlneni == MistoPlneniDPHEnum.ReverseCharge)
                            {
                                // radek is non-null in this branch because sk came from it, which
                                // the JCD rows below rely on.
                                exportDPH = true;

                                string_typdokladu = "V";

                                string_typdokladu2 = mailPrium + "D";
                                string_forma = "";
                            }
                            else if (sk.DruhSazby == DruhSazbyDPHEnum.Snížená_sazba)
                            {
                                if (radek.ZakladCM < 0)
                                {
                                    string_typdokladu = "bAo";
                                    string_typdokladu2 = "28bAo";
                                    string_forma = "C2";
                                }
                                else
                                {
                                    string_typdokladu = "bA";
                                    string_typdokladu2 = mailPrium + "bA";
                                    string_forma = "B2";
                                }
                            }
                            else
                            {
                                string_typdokladu = "A";
                                string_typdokladu2 = "18A";
                                string_forma = "B2";
                            }


                            // Posting rows are ordered by Zapis and then Radek, skipping the
                            // advance groups found above.
                            foreach (var uz in f.UcetniZapisy.Where(x => skupinyZALOH.Contains(x.Zapis)==false).OrderBy(x => x.Zapis).ThenBy(x => x.Radek))
                            {
                                // An entry without an account, or with a code shorter than six
                                // characters, produces no row at all.
                                if (uz.Ucet != null && uz.Ucet.Kod.Length >= 6)
                                {
                                    String[] p = new string[26];
                                    p[0] = "R02"; //kod struktura
                                    p[1] = "0"; //obdobi


                                    Ucet ucet = null;

                                    // Six-character codes split into two halves of three: "343100"
                                    // becomes "343" and "100". The debit account goes into slots
                                    // 2–3 and the credit account into slots 4–5. If both are set,
                                    // only the debit side is written.
                                    if (uz.UcetMD != null)
                                    {
                                        ucet = uz.UcetMD;
                                        if (ucet.Kod.Length >= 6)
                                        {
                                            p[2] = ucet.Kod.Substring(0, 3);
                                            p[3] = ucet.Kod.Substring(3, 3);
                                        }
                                    }
                                    else if (uz.UcetDal != null)
                                    {
                                        ucet = uz.UcetDal;

                                        if (ucet.Kod.Length >= 6)
                                        {
                                            p[4] = ucet.Kod.Substring(0, 3);
                                            p[5] = ucet.Kod.Substring(3, 3);
                                        }
                                    }

                                    // In this layout both amount slots take CastkaKC. The Úhrady
                                    // layout puts Castka into slot 7 instead.
                                    p[6] = AXMath.Round(uz.CastkaKC, 2).ToString();
                                    p[7] = AXMath.Round(uz.CastkaKC, 2).ToString();
                                    p[8] = uz.Poznamka;

                                    // Checks run in priority order: account 343 gets the secondary
                                    // code and forma; otherwise row 0 of Zapis 1 gets "S";
                                    // otherwise "V" when there are several VAT groups; otherwise
                                    // the primary code and forma. A 343 entry at Zapis 1, row 0
                                    // therefore gets the secondary code, not "S".
                                    if (uz.Ucet.Kod.Substring(0, 3) == "343")
                                    {
                                        p[9] = string_typdokladu2;
                                        p[25] = string_forma;
                                    }
                                    else if (uz.Radek == 0 && uz.Zapis == 1)
                                    {
                                        p[9] = "S";
                                    }
                                    else if (vicSkupinDPH)
                                    {
                                        p[9] = "V";
                                    }
                                    else { 
                                        p[9] = string_typdokladu;
                                        p[25] = string_forma;
                                    }

                                    ret += Environment.NewLine;
                                    ret += string.Join("\t", p);
                                }
                            }

                            // Each VAT row with a non-zero, non-exempt base yields a pair: the
                            // base with its type code and forma, then the negated base typed "V".
                            // A base of 100 gives rows of 100 and -100, which net to zero.
                            if (vicSkupinDPH)
                            {
                                foreach (var r in f.RadkyDPH.Where(x => x.ZakladCM != 0))
                                {
                                    var sk2 = r.SkupinaDPH;

                                    if (sk2.MistoPlneni == MistoPlneniDPHEnum.ReverseCharge)
                                    {                                        
                                        string_typdokladu = "V";
                                        string_forma = "";
                                    }
                                    else if (sk2.DruhSazby == DruhSazbyDPHEnum.Snížená_sazba)
                                    {
                                        // The sign is taken from the first deduction row, or from
                                        // the current row when no deduction row exists.
                                        if ((radek ?? r).ZakladCM < 0)
                                        {
                                            string_typdokladu = "bAo";                                           
                                            string_forma = "C2";
                                        }
                                        else
                                        {
                                            string_typdokladu = "bA";                                            
                                            string_forma = "B2";
                                        }
                                    }
                                    else
                                    {
                                        // Exempt groups produce no pair and leave the previous
                                        // codes in place.
                                        if (sk2.DruhSazby == DruhSazbyDPHEnum.Osvobozeno)
                                            continue;

                                        string_typdokladu = "A";
                                        string_typdokladu2 = "18A";
                                        string_forma = "B2";
                                    }

                                    String[] p = new string[26];
                                    p[0] = "R02"; //kod struktura
                                    p[1] = "0"; //obdobi
                                    p[6] = AXMath.Round(r.ZakladCM, 2).ToString();
                                    p[7] = AXMath.Round(r.ZakladKC, 2).ToString();
                                    p[8] = "Základ daně";
                                    p[9] = string_typdokladu;
                                    p[25] = string_forma;
                                    ret += Environment.NewLine;
                                    ret += string.Join("\t", p);

                                    p = new string[26];
                                    p[0] = "R02"; //kod struktura
                                    p[1] = "0"; //obdobi
                                    p[6] = AXMath.Round(-r.ZakladCM, 2).ToString();
                                    p[7] = AXMath.Round(-r.ZakladKC, 2).ToString();
                                    p[8] = "Základ daně minus";
                                    p[9] = "V";
                                    p[25] = "";
                                    ret += Environment.NewLine;
                                    ret += string.Join("\t", p);
                                }
                            }

                            // Reverse charge adds one more zero-sum pair from radek's base: a "D"
                            // row and its negation typed "V".
                            if (exportDPH)
                            {
                                string_typdokladu = "D";
                                string_forma = "";

                                String[] p = new string[26];
                                String[] p2 = new string[26];

                                p[0] = "R02"; //kod struktura
                                p[1] = "0"; //obdobi
                                p[6] = AXMath.Round(radek.ZakladCM, 2).ToString();
                                p[7] = AXMath.Round(radek.ZakladKC, 2).ToString();
                                p[8] = "Základ daně z JCD";
                                p[9] = string_typdokladu;

                                p2[0] = "R02"; //kod struktura
                                p2[1] = "0"; //obdobi
                                // The value is negated after rounding, which gives the same figure
                                // as rounding the negated value.
                                p2[6] = (-AXMath.Round(radek.ZakladCM, 2)).ToString();
                                p2[7] = (-AXMath.Round(radek.ZakladKC, 2)).ToString();
                                p2[8] = "Základ daně z JCD - strorno";
                                p2[9] = "V";

                                ret += Environment.NewLine;
                                ret += string.Join("\t", p);

                                ret += Environment.NewLine;
                                ret += string.Join("\t", p2);
                            }
                        }
                        else
                        {
                            #region Úhrady

                            // This layout runs when any VAT row has a non-zero liability. It
                            // writes plain posting rows and then, for each VAT group, a base row
                            // and a tax row.
                            string string_typdokladu = "";
                            string string_typdokladu2 = "";
                            string string_typdokladu_split = "";
                            string string_ucetprijem = "";


                            //Úhrady - podklad pro výstupní dokument
                            foreach (UcetniZapis uz in f.UcetniZapisy.Where(x => skupinyZALOH.Contains(x.Zapis) == false))
                            {
                                // Only entries of Zapis 0 and 1 are written here; later groups are
                                // ignored apart from the advance rows below.
                                if (uz.Zapis <= 1)
                                {
                                    if (uz.Ucet != null && uz.Ucet.Kod.Length >= 6)
                                    {
                                        String[] p = new string[26];
                                        p[0] = "R02"; //kod struktura
                                        p[1] = "0"; //obdobi


                                        Ucet ucet = null;

                                        if (uz.UcetMD != null)
                                        {
                                            ucet = uz.UcetMD;
                                            if (ucet.Kod.Length >= 6)
                                            {
                                                p[2] = ucet.Kod.Substring(0, 3);
                                                p[3] = ucet.Kod.Substring(3, 3);
                                            }
                                        }
                                        else if (uz.UcetDal != null)
                                        {
                                            ucet = uz.UcetDal;

                                            if (ucet.Kod.Length >= 6)
                                            {
                                                p[4] = ucet.Kod.Substring(0, 3);
                                                p[5] = ucet.Kod.Substring(3, 3);
                                            }
                                        }

                                        // Slot 6 takes CastkaKC and slot 7 takes Castka, unlike
                                        // the simple layout.
                                        p[6] = AXMath.Round(uz.CastkaKC, 2).ToString();
                                        p[7] = AXMath.Round(uz.Castka, 2).ToString();
                                        p[8] = uz.Poznamka;

                                        // Row 0 of Zapis 1 is typed "S" and every other written
                                        // entry is typed "V".
                                        if (uz.Radek == 0 && uz.Zapis == 1)
                                        {
                                            p[9] = "S";
                                        }
                                        else
                                        {
                                            p[9] = "V";
                                        }

                                        ret += Environment.NewLine;
                                        ret += string.Join("\t", p);
                                    }
                                }
                            }


                            //Úhrady - DPH řádky
                            foreach (RadekDPH rd in f.RadkyDPH)
                            {
                                // VAT rows with no group are skipped. A group that is both
                                // deduction and liability produces both pairs.
                                SkupinaDPH skd = rd.SkupinaDPH;
                                if (skd != null)
                                {
                                    if (skd.JeOdpocet)
                                    {
                                        // Deduction codes: domestic gives B/19B; non-domestic with
                                        // a code starting "NES" gives bB/19bB; otherwise bC/19bC.
                                        // Both rate sub-branches give the same codes, and
                                        // string_ucetprijem is always B1.
                                        if (skd.MistoPlneni == MistoPlneniDPHEnum.Tuzemsko)
                                        {
                                            if (skd.DruhSazby == DruhSazbyDPHEnum.Snížená_sazba)
                                            {
                                                string_typdokladu = "B";
                                                string_typdokladu2 = mailPrium + "B";
                                                string_ucetprijem = "B1";
                                            }
                                            else
                                            {
                                                string_typdokladu = "B";
                                                string_typdokladu2 = mailPrium + "B";
                                                string_ucetprijem = "B1";
                                            }
                                        }
                                        else
                                        {
                                            if (skd.Kod != null && skd.Kod.Length >= 3 && skd.Kod.Substring(0, 3) == "NES")
                                            {
                                                string_typdokladu = "bB";
                                                string_typdokladu2 = mailPrium + "bB";
                                                string_ucetprijem = "B1";
                                            }
                                            else
                                            {
                                                string_typdokladu = "bC";
                                                string_typdokladu2 = mailPrium + "bC";
                                                string_ucetprijem = "B1";
                                            }
                                        }

                                        // Deduction pair: a base row with KC in slot 6 and CM in
                                        // slot 7, then a tax row posted to the group's deduction
                                        // account on the debit side.
                                        String[] p = new string[26];
                                        String[] p2 = new string[26];

                                        p[0] = "R02"; //kod struktura
                                        p[1] = "0"; //obdobi
                                        p[6] = AXMath.Round(rd.ZakladKC, 2).ToString();
                                        p[7] = AXMath.Round(rd.ZakladCM, 2).ToString();
                                        p[8] = skd.Text;
                                        p[9] = string_typdokladu;
                                        p[25] = string_ucetprijem;

                                        p2[0] = "R02"; //kod struktura
                                        p2[1] = "0"; //obdobi
                                        Ucet ucet = rd.SkupinaDPH.UcetOdpocet;

                                        // When the deduction account is missing or its code is too
                                        // short, the tax row is still written, with empty account
                                        // slots.
                                        if (ucet != null && ucet.Kod.Length >= 6)
                                        {
                                            p2[2] = ucet.Kod.Substring(0, 3);
                                            p2[3] = ucet.Kod.Substring(3, 3);
                                        }

                                        p2[6] = AXMath.Round(rd.DanOdpocetKC, 2).ToString();
                                        p2[7] = AXMath.Round(rd.DanOdpocetCM, 2).ToString();
                                        p2[8] = skd.Text;
                                        p2[9] = string_typdokladu2;
                                        p2[25] = string_ucetprijem;

                                        ret += Environment.NewLine;
                                        ret += string.Join("\t", p);

                                        ret += Environment.NewLine;
                                        ret += string.Join("\t", p2);
                                    }

                                    if (skd.JePovinnost)
                                    {
                                        // Liability codes: 09b/10b for domestic groups or groups
                                        // whose code starts with "NES", and 07/08 for all others.
                                        if (skd.MistoPlneni == MistoPlneniDPHEnum.Tuzemsko)
                                        {
                                            if (skd.DruhSazby == DruhSazbyDPHEnum.Snížená_sazba)
                                            {
                                                string_typdokladu = "09b";
                                                string_typdokladu_split = "10b";
                                                string_ucetprijem = "B1";
                                            }
                                            else
                                            {
                                                string_typdokladu = "09b";
                                                string_typdokladu_split = "10b";
                                                string_ucetprijem = "B1";
                                            }
                                        }
                                        else
                                        {
                                            if (skd.Kod != null && skd.Kod.Length >= 3 && skd.Kod.Substring(0, 3) == "NES")
                                            {
                                                string_typdokladu = "09b";
                                                string_typdokladu_split = "10b";
                                                string_ucetprijem = "B1";
                                            }
                                            else
                                            {
                                                string_typdokladu = "07";
                                                string_typdokladu_split = "08";
                                                string_ucetprijem = "B1";
                                            }
                                        }

                                        String[] p = new string[26];
                                        String[] p2 = new string[26];

                                        p[0] = "R02"; //kod struktura
                                        p[1] = "0"; //obdobi
                                        p[7] = AXMath.Round(rd.ZakladCM, 2).ToString();
                                        p[6] = AXMath.Round(rd.ZakladKC, 2).ToString();
                                        p[8] = skd.Text;
                                        p[9] = string_typdokladu;
                                        p[25] = string_ucetprijem;

                                        p2[0] = "R02"; //kod struktura
                                        p2[1] = "0"; //obdobi
                                        // The liability account goes on the credit side, slots
                                        // 4–5, mirroring the debit placement of the deduction
                                        // account.
                                        Ucet ucet = rd.SkupinaDPH.UcetPovinnost;

                                        if (ucet != null && ucet.Kod.Length >= 6)
                                        {
                                            p2[4] = ucet.Kod.Substring(0, 3);
                                            p2[5] = ucet.Kod.Substring(3, 3);
                                        }

                                        p2[7] = AXMath.Round(rd.DanPovinnostCM, 2).ToString();
                                        p2[6] = AXMath.Round(rd.DanPovinnostKC, 2).ToString();
                                        p2[8] = skd.Text;
                                        p2[9] = string_typdokladu_split;
                                        p2[25] = string_ucetprijem;

                                        ret += Environment.NewLine;
                                        ret += string.Join("\t", p);

                                        ret += Environment.NewLine;
                                        ret += string.Join("\t", p2);
                                    }
                                }
                            }
                            #endregion
                        }

                        // For each advance group (Zapis above 0, row 0 a debit on 321), every
                        // credit row above 0 on a 314 account in the same group becomes a "P" row.
                        // The row carries the invoice number and a reference to the advance.
                        foreach (var uz in f.UcetniZapisy.Where(x => x.Zapis > 0 && x.Radek == 0 && x.Ucet.Kod.Substring(0, 3) == "321" && x.Strana==StranaObratuUctuEnum.MD).OrderBy(x => x.Zapis))
                        {
                            foreach (var ru in f.UcetniZapisy.Where(x => x.Zapis == uz.Zapis && x.Radek > 0 && x.Ucet.Kod.Substring(0, 3) == "314" && x.Strana == StranaObratuUctuEnum.Dal).OrderBy(x => x.Radek))
                            {
                                string sZaloha = "";
                                var polsalda = ru.PolozkaSalda;
                                if (polsalda != null)
                                {
                                    // Queries the whole session for a debit entry on the same
                                    // saldo item and formats the reference as document
                                    // number/Zapis-Radek. With no match, or no saldo item, the
                                    // reference slot stays empty.
                                    var uz2 = s.Query<UcetniZapis>().FirstOrDefault(x => x.PolozkaSalda == polsalda && x.Strana == StranaObratuUctuEnum.MD);

                                    if (uz2 != null)
                                    {                                        
                                        sZaloha = $"{uz2.Doklad.Cislo}/{uz2.Zapis}-{uz2.Radek}";
                                    }
                                }

                                String[] p = new string[26];
                                p[0] = "R02"; //kod struktura
                                p[1] = "0"; //obdobi
                                p[2] = "321";
                                // Both account codes are cut at positions 3–5. A code shorter than
                                // six characters throws, and the invoice is dropped by the catch.
                                p[3] = uz.Ucet.Kod.Substring(3, 3);
                                p[4] = "314";
                                p[5] = ru.Ucet.Kod.Substring(3, 3);
                                p[6] = AXMath.Round(ru.CastkaKC, 2).ToString();
                                p[7] = AXMath.Round(ru.Castka, 2).ToString();
                                p[8] = "Odpočet preddavku";
                                p[9] = "P";
                                p[10] = f.Cislo+"";
                                p[11] = sZaloha;

                                ret += Environment.NewLine;
                                ret += string.Join("\t", p);
                            }
                        }


                        // Stamping happens only after all rows were built, so an invoice that
                        // failed earlier is never stamped. Every invoice in one run gets the same
                        // datumCasExportu.
                        f.DatumExportu = datumCasExportu;

                        f.Save();
                        exP++;
                    }
                    catch (Exception ex2)
                    {
                        // Removes this invoice's partial rows from ret and restores the attempt
                        // counter. The loop then continues with the next invoice.
                        SupervisorCore.LogException(ex2, LogSeverityEnum.Error);
                        ret = ret.Substring(0, delkaPredFakturou);
                        ex = exPredFakturou;
                    }
                }
            }

            // A single commit covers every Save made in the loop.
            s.CommitTransaction();

            // For example, 12 selected, 3 skipped as already exported and 1 failed gives
            // "vybráno/vyexportováno 12/8".
            protokol += $"FD   - vybráno/vyexportováno {vyFak}/{exP} dokladů{Environment.NewLine}";

            return ret;
        }
    }
}
