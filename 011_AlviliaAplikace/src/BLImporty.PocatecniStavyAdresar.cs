/*
 * Imports starting address-book data from a spreadsheet: companies from the sheet "Firmy", their
 * bank accounts from the sheet "BU", and, in a separate method, producers from the sheet
 * "Výrobci". Each import reads header row 0 to map upper-cased column titles to column indexes. It
 * then walks data rows from row 1 up to row 99999, matches each row to an existing record by its
 * key columns, and updates that record or creates a new one in the shared DatovyProstor. Each
 * sheet is saved with one Save call, and results or errors are appended to the protokol string
 * passed by ref. The company part runs and saves before the account part reads its companies, so
 * accounts can attach to companies created in the same run.
 */
using DevExpress.Spreadsheet;
using DevExpress.Xpo;
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    public partial class BLImporty
    {
        /// <summary>
        /// Runs two independent imports from one workbook: companies, then bank accounts. A missing
        /// "Firmy" sheet or a missing ICO column only adds a protocol message, and the "BU" part
        /// still runs afterwards. Messages are appended without separators, so a successful run
        /// adds "OK" twice.
        /// </summary>
        public static void NactiPocatecniStavyAdresarXLS(DatovyProstor datovyProstor, string JmenoXLSSouboru, ref string protokol)
        {
            // The whole file is loaded into memory through the DevExpress spreadsheet API; any
            // load error propagates to the caller, since nothing here catches it.
            Workbook ExcelMaterialProListuVaha = new DevExpress.Spreadsheet.Workbook();
            ExcelMaterialProListuVaha.LoadDocument(JmenoXLSSouboru);
            DevExpress.Spreadsheet.Worksheet ws = ExcelMaterialProListuVaha.Worksheets[0];
            // The sheet is found by an exact, case-sensitive name match on "Firmy"; the worksheet
            // taken by index on the previous line is replaced by this lookup.
            ws = ExcelMaterialProListuVaha.Worksheets.Where(x => x.Name == "Firmy").FirstOrDefault();
            if (ws != null)
            {
                // All countries are loaded once and searched in memory for each row, so no query
                // is sent per row.
                XPCollection<Zeme> kolZemi = new XPCollection<Zeme>(datovyProstor, true);

                // All companies are loaded once for in-memory matching by ICO and DIC. New
                // companies are added to this collection, so a later row with the same ICO finds
                // and updates the company created by an earlier row instead of creating a
                // duplicate.
                XPCollection<Firma> kolSubjektu = new XPCollection<Firma>(datovyProstor, true);

                Mena menaNarodni = datovyProstor.Session.GetObjectByKey<Mena>(Mena.OidNarodniMeny);


                //najdeme na kterem radku zacinaji data - ocekava 1
                int startDataLine = 1;
                // Row indexes are zero-based, so data starts on the second sheet row, just below
                // the header row 0.
                if (startDataLine < 0)
                {
                    startDataLine = 0;
                }

                // najdu pozice sloupce v EXCELu - z prvniho radku
                int icoSloupec = -1, zkratkaSloupec = -1, nazevSloupec = -1, nazev2Sloupec = -1, obecSloupec = -1,
                    zemeSloupec = -1, ulSloupec = -1,
                    pscSloupec = -1, telSloupec = -1, tel2Sloupec = -1, mejlSloupec = -1, dicSloupec = -1, idSloupec = -1; ;

                // Only the first 50 columns of the header row are scanned, and later columns are
                // ignored. Titles are upper-cased, so "Ico" and "ico" both match, but they are not
                // trimmed, so "ICO " matches nothing. If a title repeats, the last such column
                // wins, and non-text header cells are skipped.
                for (int i = 0; i < 50; i++)
                {


                    CellValue val = ws.Cells[0, i].Value;
                    if (val.IsText)
                    {
                        string titl = val.TextValue.ToUpper();

                        if (!string.IsNullOrWhiteSpace(titl))
                        {
                            switch (titl)
                            {
                                case "ICO":
                                    icoSloupec = i;
                                    break;
                                case "ZKRATKA":
                                    zkratkaSloupec = i;
                                    break;
                                case "NAZEV":
                                    nazevSloupec = i;
                                    break;
                                case "NAZEV2":
                                    nazev2Sloupec = i;
                                    break;
                                case "OBEC":
                                    obecSloupec = i;
                                    break;
                                case "ZEME":
                                    zemeSloupec = i;
                                    break;
                                case "ULICE":
                                    ulSloupec = i;
                                    break;
                                case "PSC":
                                    pscSloupec = i;
                                    break;
                                case "DIC":
                                    dicSloupec = i;
                                    break;
                                case "TELEFON":
                                    telSloupec = i;
                                    break;
                                case "TELEFON2":
                                    tel2Sloupec = i;
                                    break;
                                case "EMAIL":
                                    mejlSloupec = i;
                                    break;
                                case "ID":
                                    idSloupec = i;
                                    break;

                                default:
                                    break;
                            }
                        }
                    }
                }
                //-----------

                if (icoSloupec < 0)
                {
                    // Without an ICO column no row is read and nothing is saved for this sheet,
                    // although ID alone would be enough to accept a row below.
                    protokol += String.Format($"Nenalezen sloupec ICO");
                }
                else
                {
                    int cnt;
                    KategorieKontaktu katOdber = datovyProstor.Query<KategorieKontaktu>().FirstOrDefault(x => x.SystemovaKategorie == SystemoveKategorieKontaktuEnum.Odberatel);
                    KategorieKontaktu katDodav = datovyProstor.Query<KategorieKontaktu>().FirstOrDefault(x => x.SystemovaKategorie == SystemoveKategorieKontaktuEnum.Dodavatel);
                    KategorieKontaktu katZ = datovyProstor.Query<KategorieKontaktu>().FirstOrDefault(x => x.SystemovaKategorie == SystemoveKategorieKontaktuEnum.Zamestnanec);

                    string vIco = "";
                    string vCiziID = "";
                    string vZkratka = "";
                    string vNazev = "";
                    string vNazev2 = "";
                    string vUlice = "";
                    string vPSC = "";
                    string vObec = "";
                    string vKodZeme = "";
                    Zeme vZeme = null;
                    string vDIC = "";
                    string vTel = "";

                    string vTel2 = "";
                    string vMail = "";

                    //-------------------
                    for (cnt = startDataLine; cnt < 100000; cnt++)
                    {
                        // Per-row values are cleared so that a column absent from the sheet yields
                        // an empty string and not a value left over from the previous row.
                        vIco = "";
                        vZkratka = "";
                        vNazev = "";
                        vNazev2 = "";
                        vUlice = "";
                        vPSC = "";
                        vObec = "";
                        vKodZeme = "";
                        vZeme = null;
                        vDIC = "";
                        vTel = "";

                        vTel2 = "";
                        vMail = "";

                        // The ICO cell is read for every row, because the ICO column is known to
                        // exist at this point.
                        vIco = dejHodnotuStringZBunky(ws.Cells[cnt, icoSloupec].Value);
                        if (idSloupec >= 0)
                        {
                            vCiziID = dejHodnotuStringZBunky(ws.Cells[cnt, idSloupec].Value);
                        }

                        // A row is imported only if it has an ICO or a foreign ID. Fully blank
                        // rows are skipped, but the loop does not stop at them and keeps scanning
                        // to row 99999.
                        if (!string.IsNullOrEmpty(vIco) || !string.IsNullOrEmpty(vCiziID))
                        {
                            if (zkratkaSloupec >= 0)
                            {
                                vZkratka = dejHodnotuStringZBunky(ws.Cells[cnt, zkratkaSloupec].Value); ;
                            }
                            if (nazevSloupec >= 0)
                            {
                                vNazev = dejHodnotuStringZBunky(ws.Cells[cnt, nazevSloupec].Value); ;
                            }
                            if (nazev2Sloupec >= 0)
                            {
                                vNazev2 = dejHodnotuStringZBunky(ws.Cells[cnt, nazev2Sloupec].Value); ;
                            }
                            if (dicSloupec >= 0)
                            {
                                vDIC = dejHodnotuStringZBunky(ws.Cells[cnt, dicSloupec].Value);
                            }
                            if (ulSloupec >= 0)
                            {
                                vUlice = dejHodnotuStringZBunky(ws.Cells[cnt, ulSloupec].Value);
                            }
                            if (pscSloupec >= 0)
                            {
                                vPSC = dejHodnotuStringZBunky(ws.Cells[cnt, pscSloupec].Value);
                            }
                            if (obecSloupec >= 0)
                            {
                                vObec = dejHodnotuStringZBunky(ws.Cells[cnt, obecSloupec].Value);
                            }

                            if (zemeSloupec >= 0)
                            {
                                vKodZeme = dejHodnotuStringZBunky(ws.Cells[cnt, zemeSloupec].Value);
                                if (!string.IsNullOrWhiteSpace(vKodZeme))
                                {
                                    // The country is matched on the exact code; an unknown or
                                    // blank code leaves vZeme null, and that null is later written
                                    // to the address.
                                    vZeme = kolZemi.FirstOrDefault(x => x.Kod == vKodZeme);
                                }
                            }


                            if (telSloupec >= 0)
                            {
                                vTel = dejHodnotuStringZBunky(ws.Cells[cnt, telSloupec].Value);
                            }
                            if (tel2Sloupec >= 0)
                            {
                                vTel2 = dejHodnotuStringZBunky(ws.Cells[cnt, tel2Sloupec].Value);
                            }
                            if (mejlSloupec >= 0)
                            {
                                vMail = dejHodnotuStringZBunky(ws.Cells[cnt, mejlSloupec].Value);
                            }
                            //-------------
                            Firma vSubjekt = null;


                            // Blank ICO and DIC become null, so the lookups below skip them and a
                            // new company stores null rather than an empty string.
                            if (string.IsNullOrWhiteSpace(vIco)) { vIco = null; }
                            if (string.IsNullOrWhiteSpace(vDIC)) { vDIC = null; }

                            // najdu podle ICO
                            if (vIco != null)
                            { vSubjekt = kolSubjektu.FirstOrDefault(x => x.Ico?.Trim() == vIco); }


                            //ICO se v systemu nenaslo, hledam podle DIC
                            if (vSubjekt == null)
                            {
                                // Lookup order is ICO first, then DIC, then a new company; the
                                // foreign ID is stored but not used for matching here. Stored ICO
                                // and DIC are trimmed before comparison. Example: ICO blank and
                                // DIC "CZ1" skip the ICO search; if no company has DIC "CZ1", a
                                // new company is created with Ico null and Dic "CZ1".
                                if (vDIC != null) { vSubjekt = kolSubjektu.FirstOrDefault(x => x.Dic?.Trim() == vDIC); }
                                if (vSubjekt == null)
                                {
                                    vSubjekt = new Firma(datovyProstor);
                                    // Added to the loaded collection so that later rows in this
                                    // same import can match it.
                                    kolSubjektu.Add(vSubjekt);
                                    vSubjekt.Ico = vIco;
                                    vSubjekt.Dic = vDIC;
                                }
                            }
                            // Names, DIC and foreign ID are overwritten on every match, even with
                            // empty values when the column is missing or the cell is blank. For
                            // example, a company found by ICO loses its stored DIC if the row's
                            // DIC cell is empty. ICO itself is written only for new companies.
                            vSubjekt.Zkratka = vZkratka.Trim();
                            vSubjekt.Nazev = vNazev.Trim();
                            vSubjekt.Nazev1 = vNazev2.Trim();
                            vSubjekt.Dic = vDIC?.Trim();
                            vSubjekt.CiziID = vCiziID;
                            // The address and contacts are written only when the company has a
                            // default link object; a missing Sidlo address is created first so its
                            // fields can be set.
                            if (vSubjekt.VychoziVazba != null)
                            {
                                if (vSubjekt.VychoziVazba.Sidlo == null)
                                {
                                    vSubjekt.VychoziVazba.Sidlo = new PostovniAdresa(datovyProstor);
                                }
                                vSubjekt.VychoziVazba.Sidlo.Ulice = vUlice.Trim();
                                vSubjekt.VychoziVazba.Sidlo.PSC = vPSC.Trim();
                                vSubjekt.VychoziVazba.Sidlo.Obec = vObec.Trim();
                                // The address fields and country are replaced unconditionally, so
                                // blank cells clear existing street, postcode, town and country.
                                vSubjekt.VychoziVazba.Sidlo.Zeme = vZeme;

                                if (!string.IsNullOrWhiteSpace(vTel))
                                {
                                    // A phone is written only when the cell is non-blank, so,
                                    // unlike the address, existing numbers survive blank cells.
                                    // The member is created by property name, and the null check
                                    // is repeated because the code does not assume creation
                                    // succeeded.
                                    if (vSubjekt.VychoziVazba.Telefon1 == null) { vSubjekt.VychoziVazba.CreateIfNull("Telefon1"); }

                                    if (vSubjekt.VychoziVazba.Telefon1 != null)
                                    {
                                        vSubjekt.VychoziVazba.Telefon1.Cislo = vTel;

                                    }
                                }

                                if (!string.IsNullOrWhiteSpace(vTel2))
                                {
                                    // The second phone follows the same rule as the first: created
                                    // by name when missing, written only when non-blank.
                                    if (vSubjekt.VychoziVazba.Telefon2 == null) { vSubjekt.VychoziVazba.CreateIfNull("Telefon2"); }
                                    if (vSubjekt.VychoziVazba.Telefon2 != null)
                                    {
                                        vSubjekt.VychoziVazba.Telefon2.Cislo = vTel2;

                                    }
                                }
                                if (!string.IsNullOrWhiteSpace(vMail))
                                {
                                    // The e-mail follows the same pattern, and an existing address
                                    // is replaced only by a non-blank cell.
                                    if (vSubjekt.VychoziVazba.Email == null) { vSubjekt.VychoziVazba.CreateIfNull("Email"); }
                                    if (vSubjekt.VychoziVazba.Email != null)
                                    {
                                        vSubjekt.VychoziVazba.Email.Email = vMail;

                                    }
                                }
                            }

                        }
                    }

                    // Save
                    if (datovyProstor.Save())
                    {
                        // All company rows are persisted by this one Save after the loop; on
                        // failure the message of datovyProstor.Exception is appended instead of
                        // "OK".
                        protokol += string.Format($"OK");
                    }
                    else
                    {
                        protokol += string.Format($"Chyba při uložení firem{Environment.NewLine}{datovyProstor.Exception.Message}");
                    }
                }

            }
            else
            {
                // A missing "Firmy" sheet is only reported, and execution continues with the
                // bank-account sheet below.
                protokol += String.Format($"V  dokumentu nenalezen list Firmy");
            }


            // The account sheet is processed whatever the company part did, including when its
            // sheet was missing or its save failed.
            ws = ExcelMaterialProListuVaha.Worksheets.Where(x => x.Name == "BU").FirstOrDefault();
            if (ws != null)
            {
                XPCollection<BankovniUcet> kolUcty = new XPCollection<BankovniUcet>(datovyProstor, true);
                // Companies are loaded again here, after the company part has finished, so
                // companies it created and saved can receive accounts.
                XPCollection<Firma> kolFirmy = new XPCollection<Firma>(datovyProstor, true);

                Mena menaNarodni = datovyProstor.Session.GetObjectByKey<Mena>(Mena.OidNarodniMeny);


                //najdeme na kterem radku zacinaji data - ocekava 1
                int startDataLine = 1;
                if (startDataLine < 0)
                {
                    startDataLine = 0;
                }

                // najdu pozice sloupce v EXCELu - z prvniho radku
                int idSloupec = -1;
                int icoSloupec = -1;
                int ucetSloupec = -1;
                int bankaSloupec = -1;
                int bicSloupec = -1;
                int ibanSloupec = -1;
                int menaSloupec = -1;
                int zverejnSloupec = -1;

                // This sheet scans up to 100 header columns, with the same upper-case, exact-title
                // matching as the company sheet.
                for (int i = 0; i < 100; i++)
                {
                    CellValue val = ws.Cells[0, i].Value;
                    if (val.IsText)
                    {
                        string titl = val.TextValue.ToUpper();

                        if (!string.IsNullOrWhiteSpace(titl))
                        {
                            switch (titl)
                            {
                                case "ID":
                                    idSloupec = i;
                                    break;

                                case "ICO":
                                    icoSloupec = i;
                                    break;

                                case "UCET":
                                    ucetSloupec = i;
                                    break;
                                case "BANKA":
                                    bankaSloupec = i;
                                    break;
                                case "BIC":
                                    bicSloupec = i;
                                    break;
                                case "IBAN":
                                    ibanSloupec = i;
                                    break;
                                case "ZVEREJNEN":
                                    zverejnSloupec = i;
                                    break;
                                case "MENA":
                                    menaSloupec = i;
                                    break;

                                default:
                                    break;
                            }
                        }
                    }
                }
                //-----------

                if (icoSloupec < 0 && idSloupec < 0)
                {
                    // The return ends the whole method, which is safe because the account sheet is
                    // the last step.
                    protokol += String.Format($"Nenalezen sloupec ICO nebo ID");

                    return;
                }

                //-------------------

                int cnt=0;
                KategorieKontaktu katOdber = datovyProstor.Query<KategorieKontaktu>().FirstOrDefault(x => x.SystemovaKategorie == SystemoveKategorieKontaktuEnum.Odberatel);
                KategorieKontaktu katDodav = datovyProstor.Query<KategorieKontaktu>().FirstOrDefault(x => x.SystemovaKategorie == SystemoveKategorieKontaktuEnum.Dodavatel);
                KategorieKontaktu katZ = datovyProstor.Query<KategorieKontaktu>().FirstOrDefault(x => x.SystemovaKategorie == SystemoveKategorieKontaktuEnum.Zamestnanec);

                string vIco = "";
                string vCiziID = "";
                string vUcet = "";
                string vBanka = "";
                string vBic = "";
                string vIBAN = "";
                string vMena = "";
                bool vVerejn = false;
                //-------------------
                for (cnt = startDataLine; cnt < 100000; cnt++)
                {
                    vIco = "";
                    vCiziID = "";
                    vUcet = "";
                    vBanka = "";
                    vBic = "";
                    vIBAN = "";
                    vVerejn = false;
                    vMena = "";

                    // ICO takes priority: the foreign ID is read only when ICO is blank, and that
                    // choice later decides which key the company is matched on.
                    if (icoSloupec >= 0)
                    {
                        vIco = dejHodnotuStringZBunky(ws.Cells[cnt, icoSloupec].Value);
                    }

                    if (idSloupec >= 0 && string.IsNullOrWhiteSpace(vIco))
                    {
                        vCiziID = dejHodnotuStringZBunky(ws.Cells[cnt, idSloupec].Value);
                    }

                    if (ucetSloupec >= 0)
                    {
                        vUcet = dejHodnotuStringZBunky(ws.Cells[cnt, ucetSloupec].Value);
                    }

                    // IBAN is read here only when the account number is blank, to decide whether
                    // the row carries any account. It is read again below, whenever the column
                    // exists.
                    if (ibanSloupec >= 0 && string.IsNullOrWhiteSpace(vUcet))
                    {
                        vIBAN = dejHodnotuStringZBunky(ws.Cells[cnt, ibanSloupec].Value); ;
                    }                    

                    if (!string.IsNullOrEmpty(vIco) || !string.IsNullOrEmpty(vCiziID))
                    {
                        // A row needs a company key and either an account number or an IBAN; other
                        // rows are skipped silently.
                        if (!string.IsNullOrWhiteSpace(vUcet) || !string.IsNullOrWhiteSpace(vIBAN))
                        {
                            if (bankaSloupec >= 0)
                            {
                                vBanka = dejHodnotuStringZBunky(ws.Cells[cnt, bankaSloupec].Value);
                            }
                            if (ibanSloupec >= 0)
                            {
                                vIBAN = dejHodnotuStringZBunky(ws.Cells[cnt, ibanSloupec].Value);
                            }
                            if (bicSloupec >= 0)
                            {
                                vBic = dejHodnotuStringZBunky(ws.Cells[cnt, bicSloupec].Value); ;
                            }
                            if (menaSloupec >= 0)
                            {
                                vMena = dejHodnotuStringZBunky(ws.Cells[cnt, menaSloupec].Value); ;
                            }

                            if (zverejnSloupec >= 0)
                            {
                                CellValue iVal = ws.Cells[cnt, zverejnSloupec].Value;
                                // Only a real boolean cell sets the published flag; text such as
                                // "ano" or a number 1 leaves it false.
                                if (iVal.IsBoolean) { vVerejn = iVal.BooleanValue; }
                            }

                            Firma vSubjekt = null;

                            if (!string.IsNullOrEmpty(vCiziID))
                            {
                                // Example: ICO "12345678" with ID "X9" is matched on ICO, while
                                // blank ICO with ID "X9" is matched on the stored CiziID.
                                vSubjekt = kolFirmy.FirstOrDefault(x => x.CiziID?.Trim() == vCiziID);
                            }
                            else
                            {
                                vSubjekt = kolFirmy.FirstOrDefault(x => x.Ico?.Trim() == vIco);
                            }

                            // Rows whose company is not found are skipped without any protocol
                            // entry.
                            if (vSubjekt != null)
                            {
                                string cislo = ""; string kod = "";

                                // The UCET text is split by rozdelUcet into cislo and kod through
                                // ref parameters, and these decide how an existing account is
                                // found.
                                BankovniUcet.rozdelUcet(vUcet, ref cislo, ref kod);
                                BankovniUcet bu = null;
                                // Three matching cases apply: with neither number nor bank code,
                                // the account is found by the trimmed IBAN; with a number only, by
                                // number; with both, by number and bank code together. Only
                                // accounts already attached to this company are searched.
                                if (string.IsNullOrWhiteSpace(kod) && string.IsNullOrWhiteSpace(cislo))
                                {
                                    bu = vSubjekt.BankovniUcty.FirstOrDefault(x => x.IBAN == vIBAN.Trim());
                                }
                                else if (string.IsNullOrWhiteSpace(kod))
                                {
                                    bu = vSubjekt.BankovniUcty.FirstOrDefault(x => (x.Cislo) == cislo);
                                }
                                else
                                {
                                    bu = vSubjekt.BankovniUcty.FirstOrDefault(x => (x.Cislo == cislo && x.KodBanky == kod));
                                }

                                if (bu == null)
                                {
                                    // A new account starts with the split number and code and is
                                    // attached to the company; when it was looked up by IBAN, both
                                    // are blank.
                                    bu = new BankovniUcet(datovyProstor);
                                    bu.Cislo = cislo;
                                    bu.KodBanky = kod;
                                    vSubjekt.BankovniUcty.Add(bu);
                                }

                                Banka banka = null;
                                // The bank is resolved by bank code when one was split from UCET.
                                // Otherwise it is resolved by BIC, and an unknown BIC creates a
                                // new bank with the BANKA column as its name. A code with no
                                // matching bank leaves banka null.
                                if (!string.IsNullOrWhiteSpace(kod))
                                {
                                    banka = datovyProstor.Query<Banka>().Where(x => x.Kod == kod).FirstOrDefault();
                                }
                                else if (!string.IsNullOrWhiteSpace(vBic))
                                {
                                    banka = datovyProstor.Query<Banka>().Where(x => x.BIC == vBic).FirstOrDefault();
                                    if (banka == null)
                                    {
                                        banka = new Banka(datovyProstor) { BIC = vBic,  Nazev = vBanka};
                                    }
                                }

                                if (banka != null)
                                {
                                    // With a resolved bank, its own code and BIC replace the sheet
                                    // values. For a bank created just above from a BIC, the code
                                    // is whatever that new object holds.
                                    bu.KodBanky = banka.Kod;
                                    bu.BIC = banka.BIC;
                                }
                                else
                                {
                                    // Without a bank, the split code and the sheet BIC are kept as
                                    // they are.
                                    bu.KodBanky = kod;
                                    bu.BIC = vBic;
                                }

                                bu.Banka = banka;
                                // The published flag and IBAN are overwritten on every import, so
                                // a missing column sets false and an empty IBAN.
                                bu.ZverejnenVRegistruPlatcuDPH = vVerejn;
                                bu.IBAN = vIBAN;

                                if (!string.IsNullOrWhiteSpace(vMena))
                                {
                                    // The currency is changed only for a non-blank MENA cell; an
                                    // unknown code sets it to null.
                                    bu.Mena = datovyProstor.Query<Mena>().FirstOrDefault(x => x.Kod == vMena);
                                }

                            }
                        }
                    }


                }

                // Save
                if (datovyProstor.Save())
                {
                    // All account changes, including banks created above, are persisted by this
                    // one Save.
                    protokol += string.Format($"OK");
                }
                else
                {
                    protokol += string.Format($"Chyba při uložení bankovních účtů{Environment.NewLine}{datovyProstor.Exception.Message}");
                }

            }
        }

        /// <summary>
        /// Imports producers from the sheet "Výrobci" in the same way: header mapping, row scan
        /// from row 1, match on KOD, create or update, and one save.
        /// </summary>
        public static void NactiVyrobceXLS(DatovyProstor datovyProstor, string JmenoXLSSouboru, ref string protokol)
        {
            Workbook ExcelMaterialProListuVaha = new DevExpress.Spreadsheet.Workbook();
            ExcelMaterialProListuVaha.LoadDocument(JmenoXLSSouboru);
            DevExpress.Spreadsheet.Worksheet ws = ExcelMaterialProListuVaha.Worksheets[0];
            // The sheet name is matched exactly, including the accented character.
            ws = ExcelMaterialProListuVaha.Worksheets.Where(x => x.Name == "Výrobci").FirstOrDefault();
            if (ws != null)
            {
                XPCollection<Vyrobce> kolVyrobci = new XPCollection<Vyrobce>(datovyProstor, true);
                
                //najdeme na kterem radku zacinaji data - ocekava 1
                int startDataLine = 1;
                if (startDataLine < 0)
                {
                    startDataLine = 0;
                }

                // najdu pozice sloupce v EXCELu - z prvniho radku
                int kodSloupec = -1;
                int nazevSloupec = -1;

                // Only the first 50 header columns are scanned; an "ID" column is recognised but
                // has no effect.
                for (int i = 0; i < 50; i++)
                {
                    

                    CellValue val = ws.Cells[0, i].Value;
                    if (val.IsText)
                    {
                        string titl = val.TextValue.ToUpper();

                        if (!string.IsNullOrWhiteSpace(titl))
                        {
                            switch (titl)
                            {
                                
                                case "ID":
                                    break;

                                case "KOD":
                                    kodSloupec = i;
                                    break;
                                case "NAZEV":
                                    nazevSloupec = i;
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                }
                //-----------

                if (kodSloupec < 0)
                {
                    // Both KOD and NAZEV are required; either missing ends the method before any
                    // row is read or anything is saved.
                    protokol += String.Format($"Nenalezen sloupec Kod");

                    return;
                }

                if (nazevSloupec < 0)
                {
                    protokol += String.Format($"Nenalezen sloupec Nazev");

                    return;
                }
                

                int cnt;
                string vKod = "";
                string vNazev = "";

                for (cnt = startDataLine; cnt < 100000; cnt++)
                {
                    vKod = "";
                    vNazev = "";

                    // KOD is the key, and rows with an empty code are skipped, while the loop
                    // still runs to row 99999.
                    vKod = dejHodnotuStringZBunky(ws.Cells[cnt, kodSloupec].Value);


                    if (!string.IsNullOrEmpty(vKod))
                    {
                        if (nazevSloupec >= 0)
                        {
                            vNazev = dejHodnotuStringZBunky(ws.Cells[cnt, nazevSloupec].Value);
                        }

                        //-------------
                        Vyrobce vVyrobce = null;


                        // najdu podle kodu
                        if (vKod != null)
                        { vVyrobce = kolVyrobci.FirstOrDefault(x => x.Kod?.Trim() == vKod); }


                        //kod se v systemu nenasel
                        if (vVyrobce == null)
                        {
                            // The stored code is trimmed before comparison. A producer not found
                            // is created and added to the collection, so a repeated code later in
                            // the sheet updates the same object and the last row's name wins.
                            vVyrobce = new Vyrobce(datovyProstor);
                            kolVyrobci.Add(vVyrobce);
                            vVyrobce.Kod = vKod;
                        }
                        // The name is overwritten on every match, including with an empty value
                        // from a blank cell.
                        vVyrobce.Nazev = vNazev.Trim();
                       
                    }
                }

                // Save
                if (datovyProstor.Save())
                {
                    // All producer rows are persisted by this one Save, and its outcome is
                    // appended to the protocol.
                    protokol += string.Format($"OK");
                }
                else
                {
                    protokol += string.Format($"Chyba při uložení firem{Environment.NewLine}{datovyProstor.Exception.Message}");
                }

            }
            else
            {
                // A missing sheet is reported and nothing is saved.
                protokol += String.Format($"V  dokumentu nenalezen list Výrobci");
            }

        }

        /// <summary>
        /// Lets the user pick a workbook and runs only the producer import on it. It uses its own
        /// DatovyProstor, which is disposed after the protocol has been shown.
        /// </summary>
        [GodFunction]
        public static void NactiVyrobce()
        {
            string lcpath = "";
            using (OpenFileDialog ofd = new OpenFileDialog())
            {
                // A cancelled dialog leaves the path empty, and the method then returns without
                // creating a data space or showing a message.
                if (ofd.ShowDialog() == DialogResult.OK)
                {
                    lcpath = ofd.FileName;
                }
            }
            if (string.IsNullOrWhiteSpace(lcpath))
            {
                return;
            }

            string lcProtokol = "";

            // The data space lives only for this import and is disposed once the message dialog
            // closes.
            using (DatovyProstor ds = new DatovyProstor())
            {
                NactiVyrobceXLS(ds, lcpath, ref lcProtokol);
                SupervisorCore.ShowDialogMessage(lcProtokol);
            }

        }
    }
}
