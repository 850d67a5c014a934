/*
 * Builds tab-separated export text for two document kinds, BankovniDoklad and VzajemnyZapocet, and
 * switches the form into exporting a preselected list. Each export opens its own session and
 * selects documents by the Od/Do range, or by the Oid list in listOid when dleVyberuzKnihy is set.
 * It asks whether to resend documents that already carry DatumExportu, then writes one R00 header
 * followed by R01 document lines and R02 posting lines. Every document written is stamped with
 * datumCasExportu and saved inside one transaction, committed after the loop. Both exports append
 * a summary line to protokol and return the text, and NastavitPodleKnihy sets that flag and locks
 * the date and type controls.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using DevExpress.Xpo;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Mask;
using Torravio.Framework;
using Torravio.Framework.Core;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public partial class FormExportUcetniKancelariOmega : FormKlasik
    {
        #region Export BV

        /// <summary>
        /// Export banaky
        /// </summary>
        public string ExportBV(DateTime Od, DateTime Do, ref string protokol)
        {
            // Returns the lines for BankovniDoklad records dated within Od..Do with JeZuctovan
            // set. One R01 and one or two R02 lines are written for every pairing of an MD posting
            // with a Dal posting of the same document. The result is empty when nothing qualifies,
            // and protokol is only appended to, never reset.
            var odeDne = Od;
            var poDen = Do;

            var radky = "";
            // Fixed caption for the query phase; the loop below replaces it with a Banka i/n
            // counter per document.
            SupervisorCore.ShowWaitWindow("Banka", null);

            using (var session = SupervisorCore.GetSession())
            {
                // The query is deferred: Count, the DatumExportu count, PreFetch and the foreach
                // each run it against the database, so all of them see the filters added below.
                var doklady = from x in session.Query<BankovniDoklad>()
                               where x.Datum.Date >= odeDne.Date && x.Datum.Date <= poDen.Date && x.JeZuctovan
                               select x;
                // In book mode only documents whose Oid is in listOid are kept, but the date range
                // and JeZuctovan filters of the first query still apply to them; otherwise the
                // range is applied, as the first query already does.
                if (dleVyberuzKnihy)
                {
                    doklady = from x in doklady
                              where this.listOid.Contains(x.Oid)
                              select x;
                }
                else
                {
                    doklady = from x in doklady
                              where x.Datum.Date >= odeDne.Date && x.Datum.Date <= poDen.Date
                              select x;
                }



                // maxpoce is the number of selected documents, used for the wait window counter
                // and the protocol line whether or not they end up exported.
                var maxpoce = doklady.Count();
                // pocitadlo counts written R01/R02 groups across all documents and only decides
                // where the single R00 header goes; pocitadlo2 counts documents actually exported.
                var pocitadlo = 0;
                var pocitadlo2 = 0;
                var i = 0;
                var j = 0;

                // Documents with a DatumExportu were exported before. If any exist the user
                // chooses: No stops the whole BV export, Yes sets save to false so those documents
                // are written and stamped again.
                var ex = doklady.Where(x => x.DatumExportu != null).Count();
                bool first = true;
                bool save = true;
                if (ex > 0)
                {
                    SupervisorCore.AXDialogResultEnum result = SupervisorCore.ShowDialogMessage(String.Format("BV - {0} dokladů již bylo vyexportováno dříve. Odeslat je znovu?", ex), "Opakované odeslání", SupervisorCore.AXDialogButtons.YesNo);
                    if (result == SupervisorCore.AXDialogResultEnum.No)
                    {
                        first = false;
                    }
                    else if (result == SupervisorCore.AXDialogResultEnum.Yes)
                    {
                        save = false;
                    }
                }
                // On abort nothing is written or saved; the method still adds the
                // selected/exported line with 0 exported and returns the empty text.
                if (first == false)
                {
                    protokol += String.Format("Export BV přerušen{0}", Environment.NewLine);
                }
                else
                {
                    // PreFetch loads the UcetniZapisy collections of all selected documents at
                    // once, so the nested posting loops do not load them per document; the
                    // transaction then wraps every DatumExportu change.
                    session.PreFetch(doklady, "UcetniZapisy");
                    session.BeginTransaction();
                    foreach (BankovniDoklad BD in doklady)
                    {
                        // With save true only never-exported documents are written; after a Yes
                        // answer every selected document is.
                        if (BD.DatumExportu == null || !save)
                        {
                            BD.PotlacitNacteniGUID = true;
                            i++;
                            SupervisorCore.ShowWaitWindow(String.Format("Banka {0}/{1}", i, maxpoce), null);
                            //seradim si zapisy

                            foreach (var modryZapis in from x in BD.UcetniZapisy where x.Strana == StranaObratuUctuEnum.MD orderby x.Radek select x)
                            { // zacatek smycky pro vypsani radku
                                // Each MD posting, ordered by Radek, is paired with each Dal
                                // posting of the same document; for example two MD rows and three
                                // Dal rows give six R01/R02 groups.
                                j = 0;
                                foreach (var zapis in from x in BD.UcetniZapisy where x.Strana == StranaObratuUctuEnum.Dal select x)
                                {
                                    // A pair is skipped when either side has no account or a code
                                    // shorter than six characters, because the code is later cut
                                    // with Substring(0, 3) and Substring(3, 3); skipped pairs do
                                    // not raise pocitadlo.
                                    if (modryZapis.Ucet?.Kod == null || modryZapis.Ucet.Kod.Length < 6) continue;
                                    if (zapis.Ucet?.Kod == null || zapis.Ucet.Kod.Length < 6) continue;

                                    pocitadlo++;
                                    j++;
                                    // The R00 T00 header is written once, before the first group
                                    // of the whole export, without a leading line break; every
                                    // later line starts with Environment.NewLine, so the text has
                                    // no trailing newline.
                                    if (pocitadlo == 1)
                                    {
                                        radky += "R00\tT00";
                                    }

                                    // R01 has 54 slots; unassigned ones stay null and String.Join
                                    // writes them as empty fields, so every line keeps the same
                                    // column positions with 53 tabs.
                                    string[] VstR01 = new string[54];
                                    VstR01[0] = "R01";
                                    VstR01[1] = "170";
                                    VstR01[2] = "BV";
                                    VstR01[3] = BD.Rada.Rada;
                                    // The reference joins the document number with the Dal
                                    // posting's Zapis and Radek, e.g. Cislo 15, Zapis 2, Radek 3
                                    // give 15/2-3.
                                    VstR01[4] = String.Format("{0}/{1}-{2}", BD.Cislo, zapis.Zapis, zapis.Radek);
                                    VstR01[5] = BD.Cislo.ToString();

                                    string cisloSalda = "";
                                    string dic = "";
                                    PolozkaSaldokonta isal = zapis.PolozkaSalda;

                                    // Counterparty data comes from the saldo item of the Dal
                                    // posting; without one, slots 6 to 8 stay empty and the blank
                                    // ICO later leads to oidObcan in slot 36.
                                    if (isal != null)
                                    {
                                        VstR01[6] = isal.NazevSubjektu;
                                        VstR01[7] = isal.Ico;

                                        // For a Firma subject the DIC is taken from the firm, slot
                                        // 8 gets SK_DIC, and the firm's ICO replaces a blank ICO
                                        // on the saldo item.
                                        if (isal.Subjekt is Firma Firma)
                                        {
                                            dic = Firma.Dic;
                                            VstR01[8] = Firma.SK_DIC;

                                            if (string.IsNullOrWhiteSpace(isal.Ico))
                                            {
                                                VstR01[7] = Firma.Ico;
                                            }
                                        }

                                        if (isal.Doklad != null)
                                        {
                                            // A Prijatá_záloha item leaves the saldo number empty;
                                            // other kinds linked to a document use that document's
                                            // Cislo, which ends up in R02 slot 10. The document's
                                            // DIC is used only when the firm gave none.
                                            if (isal.Druh == DruhPolozkySaldaEnum.Prijatá_záloha)
                                            {
                                                cisloSalda = "";
                                            }
                                            else
                                            {
                                                cisloSalda = isal.Doklad.Cislo.ToString();
                                            }

                                            if (string.IsNullOrWhiteSpace(dic))
                                            {
                                                dic = isal.Doklad.DIC;
                                            }
                                        }
                                    }

                                    // All five date slots carry the MD posting's date in the short
                                    // date pattern "d" of the current culture, so the text depends
                                    // on the culture of the running thread.
                                    VstR01[9] = modryZapis.Datum.ToString("d");
                                    VstR01[10] = modryZapis.Datum.ToString("d");
                                    VstR01[11] = modryZapis.Datum.ToString("d");
                                    VstR01[12] = modryZapis.Datum.ToString("d");
                                    VstR01[13] = modryZapis.Datum.ToString("d");
                                    VstR01[14] = modryZapis.Mena.Kod;
                                    VstR01[15] = "1";
                                    // Slots 16 and 17 both hold the MD posting's rate, and 18, 19
                                    // and 25 the Dal posting's Castka; only slot 25 is rounded to
                                    // two places.
                                    VstR01[16] = modryZapis.KurzMeny.ToString();
                                    VstR01[17] = modryZapis.KurzMeny.ToString();
                                    VstR01[18] = zapis.Castka.ToString();
                                    VstR01[19] = zapis.Castka.ToString();
                                    VstR01[20] = "19";
                                    VstR01[21] = "23";

                                    VstR01[25] = AXMath.Round(zapis.Castka, 2).ToString();// celkem

                                    // A blank ICO after all fallbacks puts oidObcan into slot 36.
                                    if (string.IsNullOrWhiteSpace(VstR01[7]))
                                    {
                                        VstR01[36] = oidObcan;
                                    }

                                    // Slots 43 and 44 are filled from the DIC through
                                    // Firma.DejICDPH_SK_Kod and DejICDPH_SK_Cislo only when some
                                    // DIC was found.
                                    if (!string.IsNullOrWhiteSpace(dic))
                                    {
                                        VstR01[43] = Firma.DejICDPH_SK_Kod(dic);
                                        VstR01[44] = Firma.DejICDPH_SK_Cislo(dic);
                                    }

                                    // R02 holds the MD account as two three-character parts, the
                                    // Dal account the same way, CastkaKC and Castka rounded to two
                                    // places, the note, the type V and the saldo number.
                                    string[] VstR02 = new string[11];
                                    VstR02[0] = "R02";
                                    VstR02[1] = "0";

                                    Ucet ucetMD;
                                    Ucet ucetDAL;
                                    // The side of the Dal posting decides which account goes to
                                    // the MD and Dal slots of R02 and the sign in R01 slot 34; for
                                    // a Dal posting MD comes from the MD row and slot 34 gets +.
                                    if (zapis.Strana == StranaObratuUctuEnum.MD)
                                    {
                                        ucetMD = zapis.Ucet;
                                        ucetDAL = modryZapis.Ucet;
                                        VstR01[34] = "-";
                                    }
                                    else
                                    {
                                        ucetMD = modryZapis.Ucet;
                                        ucetDAL = zapis.Ucet;
                                        VstR01[34] = "+";
                                    }
                                    // Example: code 221001 gives 221 and 001; the length check
                                    // above guarantees six characters, and characters past the
                                    // sixth are dropped.
                                    VstR02[2] = ucetMD.Kod.Substring(0, 3);
                                    VstR02[3] = ucetMD.Kod.Substring(3, 3);
                                    VstR02[4] = ucetDAL.Kod.Substring(0, 3);
                                    VstR02[5] = ucetDAL.Kod.Substring(3, 3);
                                    VstR02[6] = AXMath.Round(zapis.CastkaKC, 2).ToString();
                                    VstR02[7] = AXMath.Round(zapis.Castka, 2).ToString();

                                    VstR02[8] = zapis.Poznamka;
                                    VstR02[9] = "V";

                                    VstR02[10] = cisloSalda;// cislo dokladu s OC 

                                    bool holy = false;
                                    string[] VstR02h2 = new string[11];

                                    UcetniZapis holyzapis;
                                    // Looks for any posting on the opposite side of zapis other
                                    // than the current MD row. When one exists, the amount in R02
                                    // becomes the sum of both postings and a second R02 line with
                                    // type X is added. The first such posting whose account code
                                    // has at least six characters is taken.
                                    holyzapis = BD.UcetniZapisy.FirstOrDefault(x => x.Strana != zapis.Strana && x.Radek != modryZapis.Radek && x.Ucet?.Kod != null && x.Ucet.Kod.Length >= 6);
                                    // Example: a Dal posting of 100 plus a found posting of 20
                                    // give 120 in both amount slots of the first R02 and a second
                                    // R02 of type X carrying 20. The X line's accounts pair zapis
                                    // with the found posting, and slot 34 is set again by the same
                                    // side rule.
                                    if (holyzapis != null)
                                    {
                                        holy = true;
                                        VstR02h2[0] = "R02";
                                        VstR02h2[1] = "0";
                                        VstR02[6] = AXMath.Round(zapis.CastkaKC + holyzapis.CastkaKC, 2).ToString();
                                        VstR02[7] = AXMath.Round(zapis.Castka + holyzapis.Castka, 2).ToString();
                                        if (zapis.Strana == StranaObratuUctuEnum.MD)
                                        {
                                            ucetDAL = zapis.Ucet;
                                            ucetMD = holyzapis.Ucet;
                                            VstR01[34] = "-";
                                        }
                                        else
                                        {
                                            ucetDAL = holyzapis.Ucet;
                                            ucetMD = zapis.Ucet;
                                            VstR01[34] = "+";
                                        }
                                        VstR02h2[2] = ucetMD.Kod.Substring(0, 3);
                                        VstR02h2[3] = ucetMD.Kod.Substring(3, 3);
                                        VstR02h2[4] = ucetDAL.Kod.Substring(0, 3);
                                        VstR02h2[5] = ucetDAL.Kod.Substring(3, 3);
                                        VstR02h2[6] = AXMath.Round(holyzapis.CastkaKC, 2).ToString();
                                        VstR02h2[7] = AXMath.Round(holyzapis.Castka, 2).ToString();
                                        VstR02h2[8] = zapis.Poznamka;
                                        VstR02h2[9] = "X";
                                        VstR02h2[10] = cisloSalda;
                                    }

                                    // Lines are appended in the order R01, R02, then the optional
                                    // X line, each preceded by a line break.
                                    radky += Environment.NewLine;
                                    radky += String.Join("\t", VstR01);

                                    radky += Environment.NewLine;
                                    radky += String.Join("\t", VstR02);
                                    if (holy) //pokud je (muze byt) jen jeden zapis tak se tohle neprovede
                                    {
                                        radky += Environment.NewLine;
                                        radky += String.Join("\t", VstR02h2);
                                    }
                                }  // konec smycky pro vypsani radku

                            }
                            // Every processed document is stamped with the shared datumCasExportu
                            // and saved, even when all its pairs were skipped and no line was
                            // written, so it counts in pocitadlo2 and is treated as exported next
                            // time.
                            BD.DatumExportu = datumCasExportu;
                            BD.Save();
                            pocitadlo2++;
                        }
                    } // konec smycky pro jednotlive doklady
                    // All DatumExportu changes become persistent together here, after the whole
                    // text has been built.
                    session.CommitTransaction();
                }
                // Example: 10 selected, 3 exported before and the answer Yes give 10/10; 4
                // selected with none exported before give 4/4.
                protokol += String.Format("BV   - vybráno/vyexportováno {0}/{1} dokladů{2}", maxpoce, pocitadlo2, Environment.NewLine);
            } //konec session
            return radky;
        }

        private void Session_ObjectChanged(object sender, ObjectChangeEventArgs e)
        {

        }

        #endregion

        #region Export VZ

        public string ExportVZ(DateTime Od, DateTime Do, ref string protokol)
        {
            // Builds the lines for VzajemnyZapocet records with JeZuctovan set: one R01 per
            // exported document followed by one R02 per posting with Radek above zero and a
            // six-character account code. The resend prompt, stamping and protocol line work as in
            // ExportBV.
            var odeDne = Od;
            var poDen = Do;
            var radky = "";
            SupervisorCore.ShowWaitWindow("Zápočty ", null);

            using (Session session = SupervisorCore.GetSession())
            {
                // Unlike the BV query, the date range is applied only in the else branch, so in
                // book mode only the Oid list and JeZuctovan select documents.
                var doklady = from x in session.Query<VzajemnyZapocet>()
                               where x.JeZuctovan
                               select x;
                if (dleVyberuzKnihy)
                {
                    doklady = from x in doklady
                               where this.listOid.Contains(x.Oid)
                               select x;
                }
                else
                {
                    doklady = from x in doklady
                               where x.Datum.Date >= odeDne.Date && x.Datum.Date <= poDen.Date
                               select x;
                }

                // Here pocitadlo counts exported documents, so it drives both the header and the
                // Zápočet i/n counter, which skips documents left out because they were exported
                // before.
                var maxpoce = doklady.Count();
                var pocitadlo = 0;
                var pocitadlo2 = 0;
                var ex = doklady.Where(x => x.DatumExportu != null).Count();
                bool first = true;
                bool save = true;
                // Same choice as for BV: No aborts the VZ export with a protocol note, Yes resends
                // documents that already have DatumExportu.
                if (ex > 0)
                {
                    SupervisorCore.AXDialogResultEnum result = SupervisorCore.ShowDialogMessage(String.Format("VZ - {0} dokladů již bylo vyexportováno dříve. Odeslat je znovu?", ex), "Opakované odeslání", SupervisorCore.AXDialogButtons.YesNo);
                    if (result == SupervisorCore.AXDialogResultEnum.No)
                    {
                        first = false;
                    }
                    else if (result == SupervisorCore.AXDialogResultEnum.Yes)
                    {
                        save = false;
                    }
                }
                if (first == false)
                {
                    protokol += String.Format("Export VZ přerušen{0}", Environment.NewLine);
                }
                else
                {
                    session.PreFetch(doklady, "UcetniZapisy");
                    session.BeginTransaction();
                    foreach (VzajemnyZapocet ZDR in doklady)
                    {
                        if (ZDR.DatumExportu == null || !save)
                        {
                            pocitadlo++;

                            ZDR.PotlacitNacteniGUID = true;
                            SupervisorCore.ShowWaitWindow(String.Format("Zápočet {0}/{1}", pocitadlo, maxpoce), null);
                            decimal suma = 0;

                            // The header precedes the first exported document's R01; when no
                            // document is exported the returned text is empty.
                            if (pocitadlo == 1)
                            {
                                radky += "R00\tT00";
                            }

                            string[] VstR01 = new string[54];
                            VstR01[0] = "R01";
                            // Type 180 and IDX mark these R01 lines; the amount slots 18, 19 and
                            // 25 are fixed at zero, the amounts travel only in the R02 lines.
                            VstR01[1] = "180";
                            VstR01[2] = "IDX";
                            VstR01[3] = ZDR.Rada.Rada;
                            VstR01[4] = ZDR.Cislo.ToString();
                            VstR01[5] = ZDR.Cislo.ToString();
                            VstR01[6] = ZDR.PravniSubjektJmeno;
                            VstR01[7] = ZDR.Ico;

                            // ico holds the document's DIC, or the firm's Dic when that is blank,
                            // and feeds slots 8, 43 and 44.
                            string ico = "";
                            ico = ZDR.DIC;
                            // For a Firma subject a blank ICO on the document is replaced by the
                            // firm's ICO.
                            if (ZDR.Subjekt is Firma Firma)
                            {
                                if (string.IsNullOrWhiteSpace(ZDR.Ico))
                                {
                                    VstR01[7] = Firma.Ico;
                                }

                                if (string.IsNullOrWhiteSpace(ico))
                                {
                                    ico = Firma.Dic;
                                }
                            }

                            VstR01[8] = Firma.DejICDPH_SK_Cislo(ico);
                            // All five date slots use the document's date in the short date
                            // pattern of the current culture.
                            VstR01[9] = ZDR.Datum.ToString("d");
                            VstR01[10] = ZDR.Datum.ToString("d");
                            VstR01[11] = ZDR.Datum.ToString("d");
                            VstR01[12] = ZDR.Datum.ToString("d");
                            VstR01[13] = ZDR.Datum.ToString("d");
                            VstR01[14] = ZDR.Mena.Kod;
                            VstR01[15] = "1";
                            VstR01[16] = ZDR.KurzMeny.ToString();
                            VstR01[17] = ZDR.KurzMeny.ToString();

                            VstR01[18] = "0";
                            VstR01[19] = "0";
                            VstR01[20] = "19";
                            VstR01[21] = "23";

                            VstR01[25] = "0";// celkem

                            // A blank ICO after the firm fallback puts oidObcan into slot 36.
                            if (string.IsNullOrWhiteSpace(VstR01[7]))
                            {
                                VstR01[36] = oidObcan;
                            }

                            if (!string.IsNullOrWhiteSpace(ico))
                            {
                                VstR01[43] = Firma.DejICDPH_SK_Kod(ico);
                                VstR01[44] = Firma.DejICDPH_SK_Cislo(ico);
                            }

                            radky += Environment.NewLine;
                            radky += String.Join("\t", VstR01);

                            // Postings with Radek above zero are checked for balance; a non-zero
                            // sum of ObratMDminusDALKc shows a message with ThisString, but the
                            // document is still exported and stamped.
                            if (ZDR.UcetniZapisy.Where(x => x.Radek > 0).Sum(x => x.ObratMDminusDALKc) != 0)
                            {
                                SupervisorCore.ShowDialogMessage(string.Format("{0} - nevyrovnané strany", ZDR.ThisString), "", SupervisorCore.AXDialogButtons.OK);
                            }

                            // Only postings with Radek above zero produce R02 lines, the same set
                            // as the balance check.
                            foreach (var modryZapis in ZDR.UcetniZapisy.Where(x => x.Radek > 0))
                            { // zacatek smycky pro vypsani radku
                                string[] VstR02 = new string[11];
                                // villa becomes R02 slot 10: the linked document's number, empty
                                // for Prijatá_záloha, or the VariabilniSymbol of a Jiné_saldokonto
                                // item without a document; otherwise it stays empty.
                                string villa = "";
                                VstR02[0] = "R02";
                                VstR02[1] = "0";

                                if (modryZapis.Strana == StranaObratuUctuEnum.MD)
                                {
                                    suma += modryZapis.CastkaKC;
                                }
                                else
                                {
                                    suma -= modryZapis.CastkaKC;
                                }

                                // Postings without an account or with a code shorter than six
                                // characters produce no R02 line, which keeps both Substring calls
                                // in range.
                                if (modryZapis.Ucet?.Kod != null && modryZapis.Ucet.Kod.Length >= 6)
                                {
                                    string kod = modryZapis.Ucet.Kod;
                                    PolozkaSaldokonta isal = modryZapis.PolozkaSalda;
                                    if (isal != null)
                                    {
                                        if (isal.Doklad != null)
                                        {
                                            if (isal.Druh == DruhPolozkySaldaEnum.Prijatá_záloha)
                                            {
                                                villa = "";
                                            }
                                            else
                                            {
                                                villa = isal.Doklad.Cislo.ToString();
                                            }
                                        }
                                        else
                                        {
                                            if (isal.Druh == DruhPolozkySaldaEnum.Jiné_saldokonto)
                                            {
                                                villa = isal.VariabilniSymbol;
                                            }
                                        }
                                    }

                                    // R02 carries no negative amounts: a negative amount moves to
                                    // the other side and is negated. Example: a Dal posting of -50
                                    // on 325001 puts 325 and 001 into the MD slots 2 and 3 and 50
                                    // into slots 6 and 7, while a Dal posting of 50 fills slots 4
                                    // and 5.
                                    decimal n = modryZapis.Castka;

                                    if (modryZapis.Strana == StranaObratuUctuEnum.MD)
                                    {
                                        if (modryZapis.Castka >= 0)
                                        {
                                            VstR02[2] = kod.Substring(0, 3);
                                            VstR02[3] = kod.Substring(3, 3);
                                        }
                                        else
                                        {
                                            VstR02[4] = kod.Substring(0, 3);
                                            VstR02[5] = kod.Substring(3, 3);
                                            n = -n;
                                        }
                                    }
                                    else
                                    {
                                        if (modryZapis.Castka >= 0)
                                        {
                                            VstR02[4] = kod.Substring(0, 3);
                                            VstR02[5] = kod.Substring(3, 3);
                                        }
                                        else
                                        {
                                            VstR02[2] = kod.Substring(0, 3);
                                            VstR02[3] = kod.Substring(3, 3);
                                            n = -n;
                                        }
                                    }

                                    // Both amount slots hold the same rounded Castka; the unused
                                    // pair of account slots stays null and is written as empty
                                    // fields.
                                    VstR02[6] = AXMath.Round(n, 2).ToString();
                                    VstR02[7] = AXMath.Round(n, 2).ToString();

                                    VstR02[8] = "Zápočet";
                                    VstR02[9] = "Z";
                                    VstR02[10] = villa;

                                    radky += Environment.NewLine;
                                    radky += String.Join("\t", VstR02);
                                }
                            } // konec smycky pro vypsani radku
                            // Stamping and counting follow ExportBV: the document is marked with
                            // datumCasExportu even when no posting produced an R02 line.
                            ZDR.DatumExportu = datumCasExportu;
                            ZDR.Save();
                            pocitadlo2++;
                        }
                    } // konec smycky pro jednotlive doklady
                    // One commit for all stamped documents, after the whole VZ text is built.
                    session.CommitTransaction();
                }
                // maxpoce counts all selected documents, pocitadlo2 only those written.
                protokol += String.Format("VZ   - vybráno/vyexportováno {0}/{1} dokladů{2}", maxpoce, pocitadlo2, Environment.NewLine);
            } //konec session
            return radky;
        }

        #endregion





        /// <summary>
        /// Switches the form to exporting the documents marked in a book: with dleVyberuzKnihy set,
        /// ExportBV and ExportVZ filter by listOid.
        /// </summary>
        public void NastavitPodleKnihy()
        {
            this.dleVyberuzKnihy = true;
            this.checkboxAdresar.Checked = false;
            // Placeholder 0 is the list count and 1 is kodDokladu; listOid?.Count() yields null
            // when the list is missing, and String.Format writes that as empty text.
            this.labelPodleKnihy.Caption = String.Format("Označené {1} z knihy - {0} dokladů", this.listOid?.Count(), this.kodDokladu);
            // All document type checkboxes, checkboxAdresar and both date editors are turned off
            // and the dates cleared, so the selection cannot be changed from the form; nothing
            // here turns book mode off again.
            this.checkboxFV.Enabled = false;
            this.checkboxFD.Enabled = false;
            this.checkboxDDPP.Enabled = false;
            this.checkboxPO.Enabled = false;
            this.checkboxVZ.Enabled = false;
            this.checkboxBV.Enabled = false;
            this.dateEditOdeDne.Enabled = false;
            this.dateEditOdeDne.Data = null;
            this.dateEditPoDen.Enabled = false;
            this.dateEditPoDen.Data = null;
        }
    }
}
