/*
 * Supplies the behaviour of issued invoices (FakturaVystavena) to the application framework:
 * lookup filters for the bank account and VAT group fields, a context menu with export,
 * credit-note and card-payment actions, and static import routines that turn external files or a
 * web API into invoices. Most file importers follow one pattern per invoice: open a DatovyProstor,
 * skip numbers already stored, find the RadaDokladu whose number range holds the number, create
 * the document with Doklad.Poridit, fill header and lines, then Ulozit or Prerusit and append a
 * line to the protokol string passed by reference. In those loops an exception marks the run as
 * failed and stops it, while an ordinary problem skips only that invoice. The web import chains
 * ImportFakturzFakturoid, ImportProSablonu and ZpracujFakturu, which creates or refreshes each
 * invoice through VytvorFakturu or AktualizujFakturu.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.IO;
using System.Text;
using System.Linq;
using System.Xml.Linq;
using System.Windows.Forms;

using DevExpress.Xpo;

using Alvilia.Aplikace.Forms;
using Torravio.Framework;
using Torravio.Framework.Application;

using System.Threading.Tasks;

using Alvilia.Komunikace;
using Alvilia.Komunikace.Core;
using DevExpress.Data.Filtering;
using DevExpress.Spreadsheet;
using static Alvilia.Aplikace.BLSpolecne;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Chování vystavených faktur.
    /// </summary>
    [AXProxy(typeof(FakturaVystavena))]
    public partial class ChovaniFakturyVystavene : ChovaniDokladu
    {
        #region Metody

        /// <summary>
        /// Returns the hidden-member list of ChovaniDokladu unchanged; this class adds no names of
        /// its own.
        /// </summary>
        public override List<string> DejSkryteCleny()
        {
            List<string> skrytecleny = base.DejSkryteCleny();

            return skrytecleny;
        }

        #endregion
        /// <summary>
        /// Nastaví hledací tabulku preferovanou pro daný prvek nebo člen.
        /// Podtřídy tuto metodu mohou přetížit.
        /// </summary>
        public override void NastavHledacek(HledacekInfo info, IAXInteractive zPrvku, string jakoClen, IAXDataDescription data)
        {
            // For the bank account lookup, only accounts whose Subjekt is the licence owner's firm
            // are offered, and accounts flagged Nenabizet are excluded.
            if (jakoClen == "BankovniUcet")
            {
                // The owner firm is cast to DatovyObjekt and its Oid read through a
                // null-conditional, so if no owner firm is set the criterion compares Subjekt.Oid
                // with null instead of throwing.
                info.Criteria = new BinaryOperator("Subjekt.Oid", ((DatovyObjekt)SupervisorKlasikCore.FirmaMajiteleLicence)?.Oid) 
                            & !new BinaryOperator("Nenabizet",true);
                // Accounts are listed in their stored Poradi order.
                info.KdeRadit = "Poradi";
            }

            // The VAT group filter is built only when the edited data is an issued invoice; for
            // any other data the lookup is left to the base class.
            if (jakoClen == "SkupinaDPH")
            {
                if (data is FakturaVystavena)
                {
                    FakturaVystavena fak = (FakturaVystavena)data;

                    // The filter date is the invoice's DUZP, because the VAT groups offered must
                    // be valid on the taxable supply date, not on the issue date.
                    DateTime datum1 = fak.DUZP;

                    // A DUZP whose year is below 2000, such as the default DateTime with year 1,
                    // is treated as unset and today's date is used, so a new invoice without DUZP
                    // still gets the groups valid now.
                    if (datum1.Year < 2000)
                    {
                        datum1 = DateTime.Today;
                    }

                    // Keeps only groups marked for sales whose validity window PlatnaOd..PlatnaDo
                    // contains the chosen date, both ends inclusive.
                    info.Criteria = new BinaryOperator("NabizetProProdej", true)
                              & new BinaryOperator("PlatnaOd", datum1, BinaryOperatorType.LessOrEqual)
                              & new BinaryOperator("PlatnaDo", datum1, BinaryOperatorType.GreaterOrEqual);

                    // The right-hand side is evaluated before the compound assignment, so the
                    // result is Criteria AND (place equals the invoice's MistoPlneni OR place is
                    // Neurceno); groups without a place of supply therefore stay available for
                    // every invoice.
                    info.Criteria &= new BinaryOperator("MistoPlneni", fak.MistoPlneni)
                                  | new BinaryOperator("MistoPlneni", MistoPlneniDPHEnum.Neurceno);

                    // For an invoice under registration in another EU state, the groups are
                    // further narrowed to the country of that registration; with a null country
                    // the comparison is against null.
                    if (fak.MistoPlneni == MistoPlneniDPHEnum.Registrace_v_EU && fak.RegistracekDPH != null)
                    {
                        info.Criteria &= new BinaryOperator("Zeme.Oid", fak.RegistracekDPH.Zeme?.Oid);
                    }

                    // Replaces any previous sorting with a single ascending sort on Poradi.
                    info.Razeni = new Tuple<string, AXLookupInfoBase.LookupInfoSortingTypeEnum>[1] { new Tuple<string, AXLookupInfoBase.LookupInfoSortingTypeEnum>("Poradi", AXLookupInfoBase.LookupInfoSortingTypeEnum.Ascending) };
                }

            }

            // The base call runs for every member after the settings above, so anything the base
            // class sets on info is applied last.
            base.NastavHledacek(info, zPrvku, jakoClen, data);
        }

        /// <summary>
        /// Adds nothing to the base loading strategy.
        /// </summary>
        public override void NastavStrategiiNacitaniDat(DataLoadingStrategy strategie)
        {
            base.NastavStrategiiNacitaniDat(strategie);
        }

        /// <summary>
        /// Imports issued invoices listed in cislaFV from an XML file where each invoice is spread
        /// over one or more ROW elements sharing the DOKL_CIS attribute; the first matching ROW
        /// supplies the header and every matching ROW with a non-zero base becomes one line.
        /// Returns false if any invoice was skipped or failed; protokol is overwritten with a
        /// per-invoice log and final counts.
        /// </summary>
        public static bool ImportFakturzDMS(List<int> cislaFV, string jmenoSOuboruXML, ref string protokol)
        {
            bool ok = true;
            bool polozkaSPotizemi = false;
            bool ipotizemi = false;
            // The wait window text is replaced inside the loop with the current position, so the
            // user sees progress per invoice.
            SupervisorCore.ShowWaitWindow("Probíhá import faktur z DMS", null);
            // protokol is reset here, so text the caller put into it beforehand is discarded.
            protokol = "Začátek importu v " + DateTime.Now + Environment.NewLine + Environment.NewLine;
            try
            {
                XElement ltabulka;
                // The whole file is loaded once; for every requested number the code rescans all
                // descendants, so the work grows with requested numbers times rows.
                ltabulka = XElement.Load(jmenoSOuboruXML);
                int pocetvporarku = 0;
                int pocetvynechano = 0;
                string odpoved = "";
                // kodStredisko and kodUctu live outside the loop, so when an invoice's
                // UcetPohledavky is null, kodUctu keeps the value from the previous invoice and
                // drives the skip rule, the cost centre and the revenue account below.
                string kodStredisko = "110";
                string kodUctu = "";
                int iporadi = 1;
                // ipocet is the count of requested numbers and only feeds the "n/total" progress
                // text.
                int ipocet = cislaFV.Count;

                foreach (int icislo in cislaFV)
                {
                    SupervisorCore.ShowWaitWindow(string.Format("Probíhá import faktur z DMS {0}/{1}", iporadi, ipocet), null);
                    iporadi++;
                    // Each invoice gets its own DatovyProstor, so saving or aborting one invoice
                    // does not touch the others.
                    using (DatovyProstor DP = new DatovyProstor(nameof(FakturaVystavena), false))
                    {
                        DP.SuspendAfterSaved = true;
                        polozkaSPotizemi = false;
                        try
                        {
                            // A number already present as FakturaVystavena.Cislo is not imported
                            // again; it is reported as an error line and makes the method return
                            // false.
                            if ((from a in DP.Query<FakturaVystavena>() where a.Cislo == icislo select a).Any())
                            {
                                polozkaSPotizemi = true;
                                odpoved = "faktura v ERP již existuje";
                            }
                            else
                            {
                                // DataInfo of FakturaVystavena identifies the document type, used
                                // to pick a RadaDokladu that belongs to issued invoices.
                                DataInfo datainfoFV = SupervisorKlasikCore.DejDataInfo(typeof(FakturaVystavena), DP.Session);

                                FakturaVystavena FV = null;
                                Stredisko rfv = null;

                                // Selects ROW elements by local name, so XML namespaces do not
                                // matter; a ROW without DOKL_CIS is ignored, while a DOKL_CIS that
                                // is not an integer makes Convert.ToInt32 throw, which lands in
                                // the catch below and stops the whole import.
                                foreach (XElement radekXml in ltabulka.Descendants().Where(x =>
                                {
                                    if (x.Name.LocalName == "ROW")
                                    {
                                        string cisloXml = x.Attributes().FirstOrDefault(y => y.Name.LocalName == "DOKL_CIS")?.Value;
                                        if (cisloXml != null)
                                        {
                                            return Convert.ToInt32(cisloXml) == icislo;
                                        }
                                    }
                                    return false;
                                }))
                                {
                                    // UPKD is a positional code string: character 5 selects the
                                    // payment type, characters 6-7 the VAT group and characters
                                    // 16-18 the revenue account, so it must be at least 19
                                    // characters long. A missing UPKD or a shorter value raises an
                                    // exception that is caught below and ends the run.
                                    string s_cis_dph = radekXml.Attributes().FirstOrDefault(x => x.Name.LocalName == "UPKD").Value;

                                    // FV is still null only for the first matching ROW, so the
                                    // header is built once per invoice from that row; later rows
                                    // only add lines.
                                    if (FV == null)
                                    {
                                        // Picks the first series of the issued-invoice type whose
                                        // CisloOd..CisloDo range contains the number; the number
                                        // itself is later passed to Poridit, so it must fit a
                                        // configured series.
                                        RadaDokladu rdok = (from x in DP.Query<RadaDokladu>()
                                                            where x.TypDokladu != null && x.TypDokladu == datainfoFV && x.CisloOd <= icislo && x.CisloDo >= icislo
                                                            select x).FirstOrDefault();
                                        // break only leaves the ROW loop; polozkaSPotizemi then
                                        // routes the invoice to Prerusit and an error line, and
                                        // the import continues with the next number.
                                        if (rdok == null)
                                        {
                                            odpoved = "Nenalezena řada dokladů";
                                            ok = false;
                                            polozkaSPotizemi = true;
                                            break;
                                        }

                                        // The evidence number is the DOKL_PFX prefix followed by
                                        // the invoice number, e.g. prefix "AB" and number 123 give
                                        // "AB123"; a missing prefix contributes nothing because
                                        // concatenating null yields an empty part.
                                        string s_evidencnicislo = radekXml.Attributes().FirstOrDefault(x => x.Name.LocalName == "DOKL_PFX")?.Value + icislo.ToString();

                                        // DUZP_DAT is the only date checked for presence; DOKL_DAT
                                        // and SPLAT_DAT below are read without a null check and a
                                        // missing one throws.
                                        string s_duzp = radekXml.Attributes().FirstOrDefault(x => x.Name.LocalName == "DUZP_DAT")?.Value;
                                        if (s_duzp == null)
                                        {
                                            odpoved = "V souboru XML nenlalezen údaj DUZP_DAT";
                                            ok = false;
                                            polozkaSPotizemi = true;
                                            break;
                                        }
                                        string duzp = Convert.ToString(s_duzp);
                                        // The XML dates are eight digits in year-month-day order;
                                        // the substrings are rearranged into day.month.year, e.g.
                                        // YYYYMMDD becomes DD.MM.YYYY, and Convert.ToDateTime
                                        // parses that with the current culture, so it relies on a
                                        // culture that accepts the dotted day-first form.
                                        DateTime ddatumdoduzp = Convert.ToDateTime(string.Format("{0}.{1}.{2}", duzp.Substring(6, 2), duzp.Substring(4, 2), duzp.Substring(0, 4)));

                                        string datvystaveni = radekXml.Attributes().FirstOrDefault(x => x.Name.LocalName == "DOKL_DAT").Value;
                                        DateTime dattzn = Convert.ToDateTime(string.Format("{0}.{1}.{2}", datvystaveni.Substring(6, 2), datvystaveni.Substring(4, 2), datvystaveni.Substring(0, 4)));

                                        // SPLAT_DAT is the due date; it is only applied later if
                                        // the invoice has a ledger item.
                                        string datsplatnosti = Convert.ToString(radekXml.Attributes().FirstOrDefault(x => x.Name.LocalName == "SPLAT_DAT").Value);
                                        DateTime datsplatn = Convert.ToDateTime(string.Format("{0}.{1}.{2}", datsplatnosti.Substring(6, 2), datsplatnosti.Substring(4, 2), datsplatnosti.Substring(0, 4)));

                                        // Customer fields default to an empty string when the
                                        // attribute is missing, so the assignments below never
                                        // store null for them.
                                        string s_zakzn_ico = radekXml.Attributes().FirstOrDefault(x => x.Name.LocalName == "ZAKZN_ICO")?.Value ?? "";
                                        string s_zakzn_dic = radekXml.Attributes().FirstOrDefault(x => x.Name.LocalName == "ZAKZN_DIC")?.Value ?? "";
                                        string jmen = radekXml.Attributes().FirstOrDefault(x => x.Name.LocalName == "ZAKZN_JMEN")?.Value ?? "";
                                        string s_ulice = radekXml.Attributes().FirstOrDefault(x => x.Name.LocalName == "ZAKZN_ULIC")?.Value ?? "";
                                        string s_psc = radekXml.Attributes().FirstOrDefault(x => x.Name.LocalName == "ZAKZN_PSC")?.Value ?? "";
                                        string s_obec = radekXml.Attributes().FirstOrDefault(x => x.Name.LocalName == "ZAKZN_OBEC")?.Value ?? "";

                                        // Creates the invoice in the chosen series with the given
                                        // number; a null result aborts this invoice.
                                        FV = Doklad.Poridit<FakturaVystavena>(rdok, icislo);

                                        if (FV == null)
                                        {
                                            odpoved = "Nezdařilo se vytvoření dokladu v ERP";
                                            ok = false;
                                            polozkaSPotizemi = true;
                                            break;
                                        }

                                        // The customer is linked only when a Firma with exactly
                                        // the same ICO already exists; no new company is created,
                                        // and without a match only the text fields below are
                                        // filled.
                                        if (!string.IsNullOrWhiteSpace(s_zakzn_ico))
                                        {
                                            Firma subjFirma = (from x in DP.Query<Firma>()
                                                               where x.Ico == s_zakzn_ico
                                                               select x).FirstOrDefault();
                                            if (subjFirma != null)
                                            {
                                                FV.Subjekt = subjFirma;
                                            }
                                        }
                                        // Two decimal places of rounding by default; cash invoices
                                        // reset it to zero further down.
                                        FV.DesetinnychMistZaokrohleni = 2;

                                        // UcetPohledavky is read after Poridit and the subject
                                        // assignment, so its Kod reflects whatever defaults those
                                        // steps produced; it steers the skip rule, cost centre and
                                        // revenue account.
                                        Ucet ucfak = FV.UcetPohledavky;
                                        if (ucfak != null)
                                        {
                                            kodUctu = ucfak.Kod;

                                        }
                                        // For receivable accounts 311004 and 311005 only card
                                        // payments (character 5 of UPKD equal to "2") are
                                        // imported; other invoices are counted as skipped, logged
                                        // as an error with text "vynecháno" and rolled back. UPKD
                                        // values shorter than six characters are not skipped by
                                        // this rule.
                                        if (kodUctu == "311004" || kodUctu == "311005")
                                        {
                                            if (s_cis_dph.Length >= 6 && s_cis_dph.Substring(5, 1) != "2")
                                            {
                                                odpoved = "vynecháno";
                                                polozkaSPotizemi = true;
                                                pocetvynechano++;
                                                break;
                                            }
                                        }

                                        // Both the issue date and the entry date come from
                                        // DOKL_DAT.
                                        FV.Datum = dattzn;
                                        FV.DatumPorizeni = dattzn;
                                        FV.PravniSubjektJmeno = jmen;
                                        // The address is written into SubjektSidlo only when the
                                        // invoice already has one, e.g. inherited from a linked
                                        // Firma; otherwise street, postcode and town are dropped.
                                        if (FV.SubjektSidlo != null)
                                        {
                                            FV.SubjektSidlo.Ulice = s_ulice;
                                            FV.SubjektSidlo.PSC = s_psc;
                                            FV.SubjektSidlo.Obec = s_obec;
                                        }

                                        // Every invoice from this source is treated as a domestic
                                        // supply regardless of the customer data.
                                        FV.MistoPlneni = MistoPlneniDPHEnum.Tuzemsko;
                                        FV.DUZP = ddatumdoduzp;
                                        FV.EvidencniCisloDD = s_evidencnicislo;
                                        FV.Ico = s_zakzn_ico;
                                        FV.DIC = s_zakzn_dic;

                                        // Character 5 of UPKD selects the payment code: "1" gives
                                        // HOT with whole-number rounding, "2" gives KAR, anything
                                        // else keeps PRE. E.g. UPKD "xxxxx1..." yields HOT and
                                        // zero decimal places.
                                        string kodProHodnotu = "PRE";
                                        if (s_cis_dph.Substring(5, 1) == "1")
                                        {
                                            kodProHodnotu = "HOT";
                                            FV.DesetinnychMistZaokrohleni = 0;
                                        }
                                        else if (s_cis_dph.Substring(5, 1) == "2")
                                        {
                                            kodProHodnotu = "KAR";
                                        }
                                        // If no ZpusobUhrady with that code exists the invoice
                                        // gets null.
                                        FV.ZpusobUhrady = (from x in DP.Query<ZpusobUhrady>() where x.Kod == kodProHodnotu select x).FirstOrDefault();

                                        // The due date can only be set through the ledger item, so
                                        // invoices without one keep the default due date.
                                        if (FV.PohybSaldokonta.PolozkaSalda != null)
                                        {
                                            FV.PohybSaldokonta.PolozkaSalda.DatumSplatnosti = datsplatn;
                                        }

                                        // Receivable account to cost centre: 311000→110,
                                        // 311004→131, 311005→133, 311002→131, 311003→111,
                                        // 311006→133, 311009→120; any other account gives an empty
                                        // code, which also prevents the cost-centre suffix on
                                        // revenue accounts below.
                                        if (kodUctu == "311000")
                                        {
                                            kodStredisko = "110";
                                        }
                                        else if (kodUctu == "311004")
                                        {
                                            kodStredisko = "131";
                                        }
                                        else if (kodUctu == "311005")
                                        {
                                            kodStredisko = "133";
                                        }
                                        else if (kodUctu == "311002")
                                        {
                                            kodStredisko = "131";
                                        }
                                        else if (kodUctu == "311003")
                                        {
                                            kodStredisko = "111";
                                        }
                                        else if (kodUctu == "311006")
                                        {
                                            kodStredisko = "133";
                                        }
                                        else if (kodUctu == "311009")
                                        {
                                            kodStredisko = "120";
                                        }
                                        else
                                        {
                                            kodStredisko = "";
                                        }
                                        // The cost centre is resolved once per invoice and
                                        // assigned to every line created from its rows.
                                        rfv = (from p in DP.Query<Stredisko>() where p.Kod == kodStredisko select p).FirstOrDefault();
                                        // pocetvporarku is incremented once the header is filled,
                                        // before saving, so the final counts treat an invoice as
                                        // loaded even if Ulozit later fails.
                                        pocetvporarku++;
                                    }

                                    // The four tax bases default to "0" when absent; the dot is
                                    // replaced by a comma because Convert.ToDecimal uses the
                                    // current culture, so the file's dot decimals parse correctly
                                    // only where the comma is the decimal separator.
                                    string s_zaklad_0 = radekXml.Attributes().FirstOrDefault(x => x.Name.LocalName == "ZAKLAD_0")?.Value ?? "0";
                                    s_zaklad_0 = s_zaklad_0.Replace(".", ",");
                                    string s_zaklad_1 = radekXml.Attributes().FirstOrDefault(x => x.Name.LocalName == "ZAKLAD_1")?.Value ?? "0";
                                    s_zaklad_1 = s_zaklad_1.Replace(".", ",");
                                    string s_zaklad_2 = radekXml.Attributes().FirstOrDefault(x => x.Name.LocalName == "ZAKLAD_2")?.Value ?? "0";
                                    s_zaklad_2 = s_zaklad_2.Replace(".", ",");
                                    string s_zaklad_3 = radekXml.Attributes().FirstOrDefault(x => x.Name.LocalName == "ZAKLAD_3")?.Value ?? "0";
                                    s_zaklad_3 = s_zaklad_3.Replace(".", ",");

                                    // A row whose four bases sum to zero creates no line; the
                                    // header built from that row still stays, so an invoice whose
                                    // rows are all zero is saved without lines.
                                    if (Convert.ToDecimal(s_zaklad_0) + Convert.ToDecimal(s_zaklad_1) + Convert.ToDecimal(s_zaklad_2) + Convert.ToDecimal(s_zaklad_3) == 0)
                                    {
                                        continue;
                                    }

                                    // The line is added to FV.Radky before its amount and VAT
                                    // group are set.
                                    RadekFakturyVystavene RFV = new RadekFakturyVystavene(DP);
                                    FV.Radky.Add(RFV);
                                    // The line amount is the sum of all four bases, e.g. 100.00 +
                                    // 0 + 21.50 + 0 gives 121.50; the split across VAT bands is
                                    // not kept per line.
                                    RFV.Castka = Convert.ToDecimal(s_zaklad_0) + Convert.ToDecimal(s_zaklad_1) + Convert.ToDecimal(s_zaklad_2) + Convert.ToDecimal(s_zaklad_3);
                                    int kodDPHklasik = 0;
                                    // Characters 6-7 of UPKD choose the VAT group: "01" Zakladni,
                                    // "02" Snizena, "03" SnizenapoII, "00" Osvobozeno, anything
                                    // else DaneMimoSystem.
                                    if (s_cis_dph.Substring(6, 2) == "01")
                                    {
                                        kodDPHklasik = (int)ESKDPHSKUPINAKod.Zakladni;
                                    }
                                    else if (s_cis_dph.Substring(6, 2) == "02")
                                    {
                                        kodDPHklasik = (int)ESKDPHSKUPINAKod.Snizena;
                                    }
                                    else if (s_cis_dph.Substring(6, 2) == "03")
                                    {
                                        kodDPHklasik = (int)ESKDPHSKUPINAKod.SnizenapoII;
                                    }
                                    else if (s_cis_dph.Substring(6, 2) == "00")
                                    {
                                        kodDPHklasik = (int)ESKDPHSKUPINAKod.Osvobozeno;
                                    }
                                    else
                                    {
                                        kodDPHklasik = (int)ESKDPHSKUPINAKod.DaneMimoSystem;
                                    }
                                    // Takes the first group with the matching DanSkupWinklasik
                                    // that is offered for sales; no validity date is checked, so
                                    // with several matching groups the database order decides.
                                    SkupinaDPH SDPH = (from x in DP.Query<SkupinaDPH>()
                                                       where x.DanSkupWinklasik == kodDPHklasik && x.NabizetProProdej
                                                       select x).FirstOrDefault();
                                    RFV.SkupinaDPH = SDPH;

                                    // Characters 16-18 of UPKD are the revenue code that, combined
                                    // with the receivable account, chooses the revenue account for
                                    // the line.
                                    string uctkod = s_cis_dph.Substring(16, 3);
                                    string s_ucetAcStr = "";
                                    // Rules are tried in order and the first match wins: codes
                                    // 001/003/006 map to 6024 or 6040 depending on the receivable
                                    // account, 002/005 to 6020, the 007/07x/70x group to 648100,
                                    // 109 to 668120, the 20x group to 6040, then 311005 invoices
                                    // to 604033, and everything else to 602010.
                                    if ((uctkod == "001" || uctkod == "003" || uctkod == "006")
                                        && (kodUctu == "311000" || kodUctu == "311003"))
                                    {
                                        s_ucetAcStr = "6024";
                                    }
                                    else if ((uctkod == "001" || uctkod == "003" || uctkod == "006")
                                        && (kodUctu == "311004" || kodUctu == "311002" || kodUctu == "311006" || kodUctu == "311009"))
                                    {
                                        s_ucetAcStr = "6040";
                                    }
                                    else if ((uctkod == "002" || uctkod == "005")
                                        && (kodUctu == "311000" || kodUctu == "311003"))
                                    {
                                        s_ucetAcStr = "6020";
                                    }
                                    else if (uctkod == "007" || uctkod == "071" || uctkod == "072" || uctkod == "700" || uctkod == "701" || uctkod == "702")
                                    {
                                        s_ucetAcStr = "648100";
                                    }
                                    else if (uctkod == "109")
                                    {
                                        s_ucetAcStr = "668120";
                                    }
                                    else if (uctkod == "201" || uctkod == "202" || uctkod == "204" || uctkod == "205" || uctkod == "208")
                                    {
                                        s_ucetAcStr = "6040";
                                    }
                                    else if (kodUctu == "311005")
                                    {
                                        s_ucetAcStr = "604033";
                                    }
                                    else
                                    {
                                        s_ucetAcStr = "602010";
                                    }

                                    // A four-digit result is completed with the last two digits of
                                    // the three-digit cost centre, e.g. receivable 311000 gives
                                    // cost centre "110", revenue code 001 gives "6024", and the
                                    // final account is "602410". Six-digit results and empty cost
                                    // centres are left as they are.
                                    if (s_ucetAcStr.Length == 4 && kodStredisko.Length == 3)
                                    {
                                        s_ucetAcStr = s_ucetAcStr + kodStredisko.Substring(1, 2);
                                    }

                                    RFV.Stredisko = rfv;

                                    // If no Ucet with the built code exists the line keeps a null
                                    // account.
                                    RFV.Ucet = (from x in DP.Query<Ucet>()
                                                where x.Kod == s_ucetAcStr
                                                select x).FirstOrDefault();

                                    // POLOZ_TXT becomes the line text, empty when the attribute is
                                    // absent.
                                    string s_popispol_L = radekXml.Attributes().FirstOrDefault(x => x.Name.LocalName == "POLOZ_TXT")?.Value ?? "";
                                    RFV.Text = s_popispol_L;
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            // An unexpected error records the full exception and sets ipotizemi,
                            // which stops the loop after this invoice is rolled back below.
                            protokol = protokol + string.Format("neočekávaná chyba{1}{0}", e.ToStringAdv(), Environment.NewLine);
                            ok = false;
                            polozkaSPotizemi = true;
                            ipotizemi = true;
                            odpoved = e.Message;
                        }

                        // Only an invoice without problems is saved; a failed save is turned into
                        // an ordinary problem and rolled back by the next block.
                        if (!polozkaSPotizemi)
                        {
                            if (DP.Ulozit())
                            {
                                protokol = protokol + string.Format("FV{0} - OK{1}", icislo, Environment.NewLine);
                            }
                            else
                            {
                                odpoved = string.Format("chyba při uložení dokladu - {0}", DP.Exception?.Message);
                                polozkaSPotizemi = true;
                            }
                        }
                        // Rolling back with Prerusit discards everything created in this invoice's
                        // DatovyProstor, including a half-built header.
                        if (polozkaSPotizemi)
                        {
                            ok = false;
                            DP.Prerusit(false);
                            protokol = protokol + string.Format("FV{0} - chyba:{1}{2}", icislo, odpoved, Environment.NewLine);
                            if (ipotizemi)
                            {
                                break;
                            }
                        }
                    }
                }
                // The error count is derived as requested minus loaded minus skipped, e.g. 10
                // requested, 7 loaded and 1 skipped report 2 errors; numbers rejected as
                // duplicates or left unprocessed after a break are included in that figure.
                protokol = protokol + string.Format("{0}Celkem faktur v XML souboru {1}{0}Nahráno {2}{0}Vynecháno {3}{0}Chyba {4}", Environment.NewLine, cislaFV.Count, pocetvporarku, pocetvynechano, (cislaFV.Count - pocetvporarku - pocetvynechano));
            }
            catch (Exception e)
            {
                // Errors outside the per-invoice block, such as an unreadable XML file, are
                // written to protokol and end the import.
                protokol = protokol + string.Format("Neočekávaná chyba v úloze:{1}{0}{1}{1}", e.ToStringAdv(), Environment.NewLine);
                ok = false;
            }

            // The closing time is appended in every case, including after an outer failure.
            protokol = protokol + Environment.NewLine + "Konec importu v " + DateTime.Now;

            return ok;
        }

        /// <summary>
        /// Imports issued invoices from two semicolon or comma CSV exports read as spreadsheets: a
        /// header file with one invoice per row and a line file whose rows point back to the header
        /// by document number in column 0. pocetFaktur only feeds the progress text. Returns false
        /// if any invoice fails or is skipped.
        /// </summary>
        public static bool ImportFakturzTEAS(string jmenoSouborHlavicky, string jmenoSouborRadky, int pocetFaktur, ref string protokol)
         {
            bool ok = true;
            bool jeMensiOpt = false;
            bool chybaVeVstupu = false;
            string zprava = null;

            SupervisorCore.ShowWaitWindow("Probíhá import faktur z TEAS", null);
            protokol = "Začátek importu v " + DateTime.Now + Environment.NewLine + Environment.NewLine;

            try
            {
                // A missing file sets the message and skips the import; the message is appended to
                // protokol only at the end.
                if (!File.Exists(jmenoSouborHlavicky))
                {
                    zprava = string.Format("Nenalezen soubor s řádky {0}", jmenoSouborHlavicky);
                    ok = false;
                }
                else if (!File.Exists(jmenoSouborRadky))
                {
                    zprava = string.Format("Nenalezen soubor s řádky {0}", jmenoSouborRadky);
                    ok = false;
                }
                else
                {
                    // Auto-detection is disabled and code page 1250 forced, so Czech characters in
                    // the CSV are read with that encoding whatever the file contains.
                    DevExpress.Spreadsheet.Workbook wb1 = new DevExpress.Spreadsheet.Workbook();
                    wb1.Options.Import.Csv.AutoDetectEncoding = false;
                    wb1.Options.Import.Csv.Encoding = Encoding.GetEncoding(1250);
                    wb1.LoadDocument(jmenoSouborHlavicky, DevExpress.Spreadsheet.DocumentFormat.Csv);
                    DevExpress.Spreadsheet.Worksheet ws1 = wb1.Worksheets[0];

                    if (ws1 != null)
                    {
                        string s_csvrade = "";
                        int iradek = 1;
                        int intpocetFaktur = pocetFaktur;
                        int s_cis_dokl_index = 0;
                        // Column positions are fixed; the header file must keep this layout
                        // because no column names are checked.
                        int s_evid_index = 4;
                        int s_text_index = 37;
                        int s_duzp_index = 57;
                        int s_dokl_datum_index = 56;
                        int s_datsplat_index = 58;
                        int s_ico_index = 8;
                        int s_dic_index = 9;
                        int s_jmeno_index = 10;
                        int s_ulice_index = 11;
                        int s_obec_index = 15;
                        int s_psc_index = 14;
                        int s_poznamka_index = 32;

                        // Row 0 is taken as the header and rows 1 to 999 are scanned; blank rows
                        // are skipped, so the file may contain gaps but more than 999 rows are not
                        // read.
                        for (int i = 1; i < 1000; i++)
                        {
                            string s_evcislo = "";
                            // The evidence number may arrive as text or as a number depending on
                            // how the CSV cell was typed; both forms are turned into a string.
                            var bunkaEvCislo = ws1.Cells[i, s_evid_index].Value;
                            if (bunkaEvCislo.IsText)
                            {
                                s_evcislo = bunkaEvCislo.TextValue;
                            }
                            else if (bunkaEvCislo.IsNumeric)
                            {
                                s_evcislo = bunkaEvCislo.NumericValue.ToString();
                            }
                            int s_cis_dokl = 0;
                            // s_cis_dokl is the internal document number used only to find this
                            // invoice's rows in the line file; a non-numeric text value throws and
                            // ends the import.
                            var bunkaCisloDokladu = ws1.Cells[i, s_cis_dokl_index].Value;
                            if (bunkaCisloDokladu.IsText)
                            {
                                s_cis_dokl = Convert.ToInt32(bunkaCisloDokladu.TextValue);
                            }
                            else if (bunkaCisloDokladu.IsNumeric)
                            {
                                s_cis_dokl = Convert.ToInt32(bunkaCisloDokladu.NumericValue);
                            }
                            // Column 37 carries the payment flag ("H" or "K") used further down.
                            string s_text = GetCellValue<string>(ws1.Cells[i, s_text_index].Value);

                            if (string.IsNullOrWhiteSpace(s_evcislo))
                            {
                                continue;
                            }

                            // The evidence number must be a positive integer; it is used as the
                            // invoice number in the ERP, while values that do not parse give 0 and
                            // the row is silently ignored.
                            int.TryParse(s_evcislo, out var cislodokladu);
                            if (cislodokladu > 0)
                            {
                                SupervisorCore.ShowWaitWindow(string.Format("Probíhá import faktur z DMS {0}/{1}", iradek, intpocetFaktur), null);
                                iradek++;
                                using (DatovyProstor DP = new DatovyProstor(nameof(FakturaVystavena), false))
                                {
                                    DP.SuspendAfterSaved = true;
                                    jeMensiOpt = false;
                                    try
                                    {
                                        // An existing number is logged and counted as a failure,
                                        // but the loop continues.
                                        if ((from a in DP.Query<FakturaVystavena>() where a.Cislo == cislodokladu select a).Any())
                                        {
                                            jeMensiOpt = true;
                                            s_csvrade = string.Format("Faktura {0} v ERP již existuje", cislodokladu);
                                        }
                                        else
                                        {
                                            DataInfo datainfoFV = SupervisorKlasikCore.DejDataInfo(typeof(FakturaVystavena), DP.Session);

                                            FakturaVystavena faktura = null;

                                            // Series lookup by number range only, without checking
                                            // the accounting year.
                                            RadaDokladu rdok = (from x in DP.Query<RadaDokladu>()
                                                                where x.TypDokladu != null && x.TypDokladu == datainfoFV && x.CisloOd <= cislodokladu && x.CisloDo >= cislodokladu
                                                                select x).FirstOrDefault();
                                            if (rdok == null)
                                            {
                                                s_csvrade = string.Format("Nenalezena řada dokladů pro fakturu {0}", cislodokladu);
                                                ok = false;
                                                jeMensiOpt = true;
                                            }
                                            else
                                            {
                                                // DUZP is read as a nullable date so that an empty
                                                // or non-date cell can be reported instead of
                                                // throwing.
                                                DateTime? duzp = GetCellValue<DateTime?>(ws1.Cells[i, s_duzp_index].Value);
                                                if (duzp == null)
                                                {
                                                    s_csvrade = string.Format("U faktury {0} nepřípusná hodnota pro DUZP", cislodokladu);
                                                    ok = false;
                                                    jeMensiOpt = true;
                                                }
                                                else
                                                {
                                                    faktura = Doklad.Poridit<FakturaVystavena>(rdok, cislodokladu);

                                                    if (faktura != null)
                                                    {
                                                        // Issue date, tax IDs, name and address come from
                                                        // fixed header columns; the address is written only
                                                        // if the invoice already has a SubjektSidlo.
                                                        faktura.Datum = GetCellValue<DateTime>(ws1.Cells[i, s_dokl_datum_index].Value);
                                                        faktura.DUZP = (DateTime)duzp;
                                                        faktura.DIC = GetCellValue<string>(ws1.Cells[i, s_dic_index].Value);
                                                        faktura.Ico = GetCellValue<string>(ws1.Cells[i, s_ico_index].Value);
                                                        faktura.PravniSubjektJmeno = GetCellValue<string>(ws1.Cells[i, s_jmeno_index].Value);
                                                        PostovniAdresa sidlo = faktura.SubjektSidlo;
                                                        if (sidlo != null)
                                                        {
                                                            sidlo.Ulice = GetCellValue<string>(ws1.Cells[i, s_ulice_index].Value);
                                                            sidlo.PSC = GetCellValue<string>(ws1.Cells[i, s_psc_index].Value);
                                                            sidlo.Obec = GetCellValue<string>(ws1.Cells[i, s_obec_index].Value);
                                                        }
                                                        faktura.MistoPlneni = MistoPlneniDPHEnum.Tuzemsko;
                                                        // The evidence number stored on the invoice is the
                                                        // same number used for its Cislo.
                                                        faktura.EvidencniCisloDD = cislodokladu.ToString();
                                                        // "H" maps to HOT, "K" to KAR, anything else to PRE.
                                                        string kodProHodnotu = "PRE";
                                                        if (s_text == "H")
                                                        {
                                                            kodProHodnotu = "HOT";
                                                            faktura.DesetinnychMistZaokrohleni = 0;
                                                        }
                                                        else if (s_text == "K")
                                                        {
                                                            kodProHodnotu = "KAR";
                                                        }
                                                        // This assignment runs after the branch, so every
                                                        // invoice from this import ends with zero decimal
                                                        // places whatever the payment flag.
                                                        faktura.DesetinnychMistZaokrohleni = 0;
                                                        faktura.ZpusobUhrady = (from x in DP.Query<ZpusobUhrady>() where x.Kod == kodProHodnotu select x).FirstOrDefault();

                                                        // The receivable account is always set to 311001 for
                                                        // this source.
                                                        faktura.UcetPohledavky = (from x in DP.Query<Ucet>() where x.Kod == "311001" select x).FirstOrDefault();

                                                        if (faktura.PohybSaldokonta.PolozkaSalda != null)
                                                        {
                                                            faktura.PohybSaldokonta.PolozkaSalda.DatumSplatnosti = GetCellValue<DateTime>(ws1.Cells[i, s_datsplat_index].Value); ;
                                                        }

                                                        // Column 32 becomes the invoice description.
                                                        faktura.Popis = GetCellValue<string>(ws1.Cells[i, s_poznamka_index].Value);

                                                        //Zpracování řádků
                                                        DevExpress.Spreadsheet.Workbook wb2 = new DevExpress.Spreadsheet.Workbook();
                                                        // The line file is loaded again for every invoice
                                                        // and scanned from row 1 to 9999, so the work grows
                                                        // with invoice count times row limit.
                                                        wb2.Options.Import.Csv.AutoDetectEncoding = false;
                                                        wb2.Options.Import.Csv.Encoding = Encoding.GetEncoding(1250);
                                                        wb2.LoadDocument(jmenoSouborRadky, DevExpress.Spreadsheet.DocumentFormat.Csv);
                                                        DevExpress.Spreadsheet.Worksheet ws2 = wb2.Worksheets[0];

                                                        if (ws2 != null)
                                                        {
                                                            for (int j = 1; j < 10000; j++)
                                                            {
                                                                int cisloDokladu = GetCellValue<int>(ws2.Cells[j, 0].Value);
                                                                string smer = GetCellValue<string>(ws2.Cells[j, 4].Value);
                                                                // A row belongs to this invoice when column 0 equals
                                                                // the header's document number and the direction in
                                                                // column 4 is "P" or "T"; rows with other directions
                                                                // are ignored.
                                                                if (cisloDokladu == s_cis_dokl && (smer == "P" || smer == "T"))
                                                                {
                                                                    RadekFakturyVystavene radek = new RadekFakturyVystavene(DP);
                                                                    string s_popis = GetCellValue<string>(ws2.Cells[j, 6].Value);
                                                                    decimal s_cenabezdph = GetCellValue<decimal>(ws2.Cells[j, 9].Value);
                                                                    double s_mnozstvi = GetCellValue<double>(ws2.Cells[j, 7].Value); ;
                                                                    decimal s_celkemzaradek = GetCellValue<decimal>(ws2.Cells[j, 10].Value);
                                                                    int kodDPHklasik = 0;
                                                                    decimal s_sazba = GetCellValue<decimal>(ws2.Cells[j, 11].Value); ;
                                                                    // The VAT group comes from the rate in column 11 by
                                                                    // thresholds: 19 or more Zakladni, 15 or more
                                                                    // Snizena, 5 or more SnizenapoII, below 5
                                                                    // DaneMimoSystem. E.g. 21 → Zakladni, 12 →
                                                                    // SnizenapoII, 0 → DaneMimoSystem.
                                                                    if (s_sazba >= 19m)
                                                                    {
                                                                        kodDPHklasik = (int)ESKDPHSKUPINAKod.Zakladni;
                                                                    }
                                                                    else if (s_sazba >= 15m)
                                                                    {
                                                                        kodDPHklasik = (int)ESKDPHSKUPINAKod.Snizena;
                                                                    }
                                                                    else if (s_sazba >= 5m)
                                                                    {
                                                                        kodDPHklasik = (int)ESKDPHSKUPINAKod.SnizenapoII;
                                                                    }
                                                                    else
                                                                    {
                                                                        kodDPHklasik = (int)ESKDPHSKUPINAKod.DaneMimoSystem;
                                                                    }

                                                                    // Text, quantity, unit price without VAT and line
                                                                    // total are copied from columns 6, 7, 9 and 10 as
                                                                    // given; the line total is not recalculated from
                                                                    // quantity and price here.
                                                                    radek.Text = s_popis;
                                                                    radek.Mnozstvi = s_mnozstvi;
                                                                    radek.Cena = s_cenabezdph;
                                                                    radek.Castka = s_celkemzaradek;
                                                                    // Unlike the XML importer, this lookup ignores
                                                                    // NabizetProProdej and takes the first group with
                                                                    // the matching code.
                                                                    radek.SkupinaDPH = (from x in DP.Query<SkupinaDPH>()
                                                                                      where x.DanSkupWinklasik == kodDPHklasik
                                                                                      select x).FirstOrDefault();
                                                                    // Revenue account depends on the series code: O1
                                                                    // gives 602001, O3 gives 604001, any other series
                                                                    // leaves the line without an account.
                                                                    if (rdok?.Rada == "O1")
                                                                    {
                                                                        radek.Ucet = (from x in DP.Query<Ucet>()
                                                                                      where x.Kod == "602001"
                                                                                      select x).FirstOrDefault();
                                                                    }
                                                                    else if (rdok?.Rada == "O3")
                                                                    {
                                                                        radek.Ucet = (from x in DP.Query<Ucet>()
                                                                                      where x.Kod == "604001"
                                                                                      select x).FirstOrDefault();
                                                                    }
                                                                    faktura.Radky.Add(radek);
                                                                }
                                                            }
                                                        }
                                                        // PrepoctiDPH builds RadkyDPH from the lines first;
                                                        // the manual overrides below need those rows to
                                                        // exist.
                                                        faktura.PrepoctiDPH();

                                                        // The totals in header columns 70/73 are written
                                                        // into the VAT row whose DanSkupWinklasik equals 7,
                                                        // and those in 71/74 into the row whose code equals
                                                        // 2, both in document and local currency.
                                                        int hodnota = 7;
                                                        decimal s_zaklad_kc = GetCellValue<decimal>(ws1.Cells[i, 70].Value);
                                                        decimal s_dph_kc = GetCellValue<decimal>(ws1.Cells[i, 73].Value);
                                                        int hodnota2 = 2;
                                                        decimal s_zaklad_kc2 = GetCellValue<decimal>(ws1.Cells[i, 71].Value);
                                                        decimal s_dph_kc2 = GetCellValue<decimal>(ws1.Cells[i, 74].Value);
                                                        // ManualniKorekceDPH is switched on before the
                                                        // overrides so the imported VAT figures replace the
                                                        // computed ones.
                                                        faktura.ManualniKorekceDPH = true;
                                                        // If no VAT row has code 7 or 2, the header totals
                                                        // are not applied at all.
                                                        foreach (RadekDPH radekDPH in faktura.RadkyDPH)
                                                        {
                                                            if (radekDPH.SkupinaDPH.DanSkupWinklasik == hodnota)
                                                            {
                                                                radekDPH.ZakladCM = s_zaklad_kc;
                                                                radekDPH.ZakladKC = s_zaklad_kc;
                                                                radekDPH.DanPovinnostCM = s_dph_kc;
                                                                radekDPH.DanPovinnostKC = s_dph_kc;
                                                            }
                                                            if (radekDPH.SkupinaDPH.DanSkupWinklasik == hodnota2)
                                                            {
                                                                radekDPH.ZakladCM = s_zaklad_kc2;
                                                                radekDPH.ZakladKC = s_zaklad_kc2;
                                                                radekDPH.DanPovinnostCM = s_dph_kc2;
                                                                radekDPH.DanPovinnostKC = s_dph_kc2;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        // An exception records the details and sets chybaVeVstupu,
                                        // which stops the loop after this invoice is rolled back.
                                        protokol = protokol + string.Format("neočekávaná chyba{1}{0}", e.ToStringAdv(), Environment.NewLine);
                                        ok = false;
                                        jeMensiOpt = true;
                                        chybaVeVstupu = true;
                                        s_csvrade = e.Message;
                                    }

                                    // Successful invoices are saved one at a time; a failed save
                                    // becomes a normal problem handled by the next block.
                                    if (!jeMensiOpt)
                                    {
                                        if (DP.Ulozit())
                                        {
                                            protokol = protokol + string.Format("FV{0} - OK{1}", cislodokladu.ToString(), Environment.NewLine);
                                        }
                                        else
                                        {
                                            s_csvrade = string.Format("chyba při uložení dokladu - {0}", DP.Exception?.Message);
                                            jeMensiOpt = true;
                                        }
                                    }
                                    // A problem rolls back only this invoice; the loop goes on
                                    // unless an exception occurred.
                                    if (jeMensiOpt)
                                    {
                                        ok = false;
                                        DP.Prerusit(false);
                                        protokol = protokol + string.Format("FV{0} - chyba:{1}{2}", cislodokladu.ToString(), s_csvrade, Environment.NewLine);
                                        if (chybaVeVstupu)
                                        {
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Unexpected exceptions outside the per-invoice block are logged, written to
                // protokol and set ok to false.
                SupervisorCore.LogException(e);
                protokol = protokol + string.Format("Neočekávaná chyba v úloze:{1}{0}{1}{1}", e.ToStringAdv(), Environment.NewLine);
                ok = false;
            }
            // The file-not-found message is appended after the processing log; zprava stays null
            // when both files exist.
            protokol = protokol + zprava;
            return ok;
        }

        public static bool ImportFakturXMLTorravio(List<int> cislaFV, string jmenoSOuboruXML, ref string protokol)
         {
            // Delegates to BLFaktury with null as the last argument.
            return BLFaktury.ImportFakturXMLTorravio(cislaFV, jmenoSOuboruXML, ref protokol, null);
        }

        /// <summary>
        /// Imports issued invoices from a spreadsheet export where every row is one item and
        /// consecutive rows with the same invoice number form one invoice. Header data comes from
        /// the first row of each group, item columns are located by their header names. Returns
        /// false when the layout is unknown, an invoice fails or is skipped.
        /// </summary>
        public static bool ImportFakturzShoptet(string jmenoSouborXLS, int pocetFaktur, ref string protokol)
        {
            bool ok = true;
            bool jeOpatreni = false;
            bool chybaVeVstupu = false;
            string zprava = null;
           
            SupervisorCore.ShowWaitWindow("Probíhá import faktur z Shoptetu", null);
            protokol = "Začátek importu v " + DateTime.Now + Environment.NewLine + Environment.NewLine;

            try
            {
                // A missing file only sets the message; ok stays true and the method returns true
                // with that message in protokol.
                if (!System.IO.File.Exists(jmenoSouborXLS))
                {
                    zprava = string.Format("Nenalezen XLS soubor {0}", jmenoSouborXLS);
                }
                else
                {
                    // The path is upper-cased before loading; on a case-insensitive file system
                    // this opens the same file.
                    jmenoSouborXLS = jmenoSouborXLS.ToUpper();

                    DevExpress.Spreadsheet.Workbook wb = new DevExpress.Spreadsheet.Workbook();
                    wb.LoadDocument(jmenoSouborXLS);
                    DevExpress.Spreadsheet.Worksheet ws = wb.Worksheets[0];

                    if (ws != null)
                    {
                        int pocetradkuxls;
                        // The used-range row count bounds every row loop; row 0 is the header.
                        pocetradkuxls = ws.GetUsedRange().RowCount;
                        //Pocitadlo řádku
                        int iradek = 0;
                        string chyba = "";
                        //zjištění indexů sloupců
                        int s_datDuzp_index = 7;
                        int s_datVyst_index = 5;
                        int s_datsplat_index = 6;
                        int s_ico_index = 26;
                        int s_dic_index = 27;
                        int s_jmeno_index = 15;
                        int s_ulice_index = 17;
                        int s_obec_index = 20;
                        int s_psc_index = 22;
                        int s_objednavka_index = 10;
                        int s_telefon_index = 12;
                        int s_email_index = 11;
                        int s_text_index = 41;
                        int s_katalCislo_index = 42;

                        chyba = "";
                        // All three lookups share the chyba string, so each missing name adds one
                        // line to it and any missing column blocks the import.
                        int i_mnozstvi_index = DejIndexSloupce(ws, 0, "itemamount", ref chyba);
                        int i_cena_index = DejIndexSloupce(ws, 0, "itemunitpricewithvat", ref chyba);
                        int i_celkem_index = DejIndexSloupce(ws, 0, "itemtotalpricewithvat", ref chyba);
                        string chybasazba = "";
                        // The rate column is looked up with its own error string that is never
                        // checked, so a missing rate column is allowed and every line then falls
                        // back to DaneMimoSystem.
                        int i_sazba_index = DejIndexSloupce(ws, 0, "itemvatrate", ref chybasazba);

                        bool chybacislaSloupcu = false;

                        //Prozkoumání prvních dvou sloupců s jejich správnými názvy
                        string nazevSloupce1 = "";
                        string nazevSloupce2 = "";
                        // The first two header cells identify the export layout; only text cells
                        // are read and compared in lower case.
                        var bunkaNazevSloupce1 = ws.Cells[0, 0].Value;
                        if (bunkaNazevSloupce1.IsText)
                        {
                            nazevSloupce1 = bunkaNazevSloupce1.TextValue.ToLower();
                        }
                        var bunkaNazevSloupce2 = ws.Cells[0, 1].Value;
                        if (bunkaNazevSloupce2.IsText)
                        {
                            nazevSloupce2 = bunkaNazevSloupce2.TextValue.ToLower();
                        }

                        chybacislaSloupcu = false;
                        // chybacislaSloupcu being true means the layout is accepted: either
                        // invoicecode/taxmode or code/invoicecode in the first two columns. Any
                        // other pair sets the error message.
                        if (nazevSloupce1 == "invoicecode" && nazevSloupce2 == "taxmode")
                        {
                            chybacislaSloupcu = true;
                        }
                        else if (nazevSloupce1 == "code" && nazevSloupce2 == "invoicecode")
                        {
                            chybacislaSloupcu = true;
                        }
                        else
                        {
                            chybacislaSloupcu = false;
                            zprava = string.Format("Neznámé názvy sloupců 1 a 2");
                        }

                        // An accepted layout is still rejected if one of the required item columns
                        // is missing.
                        if (chybacislaSloupcu && !string.IsNullOrWhiteSpace(chyba))
                        {
                            chybacislaSloupcu = false;
                            zprava = chyba;
                        }

                        // The DataInfo is taken with a general session because it is only used for
                        // its Oid in the series query.
                        DataInfo datainfoFV = SupervisorKlasikCore.DejDataInfo(typeof(FakturaVystavena), SupervisorCore.GetSession());

                        if (chybacislaSloupcu)
                        {
                            // x_csv is also advanced inside the loop body when rows of one invoice
                            // are consumed, so each iteration starts at the first row of the next
                            // group.
                            for (int x_csv = 1; x_csv < pocetradkuxls; x_csv++)
                            {
                                string cislodokladuStr = "";
                                long cislodokladu = 0;

                                var bunkaCisloDokladu = ws.Cells[x_csv, 0].Value;
                                // dejCisloFaktury strips the first two characters of a text cell,
                                // e.g. "XX1234" gives 1234; a numeric cell is used as is.
                                cislodokladu = dejCisloFaktury(bunkaCisloDokladu);
                                // cislodokladuStr keeps the full cell text, prefix included, and
                                // becomes the evidence number.
                                string cislodokladuText = bunkaCisloDokladu.TextValue;
                                if (cislodokladuText != null)
                                {
                                    cislodokladuStr = cislodokladuText;
                                }

                                // datPrvni, read from the DUZP column, is the date used to choose
                                // the series' accounting year.
                                DateTime datPrvni = GetCellValue<DateTime>(ws.Cells[x_csv, s_datDuzp_index].Value);
                                if (datPrvni.Year < 2020)
                                {
                                    chyba = string.Format("Nekorektní DUZP {0}", datPrvni);
                                    jeOpatreni = true;
                                }


                                // The first row of a group opens one DatovyProstor used for the
                                // whole invoice, including its later rows.
                                using (DatovyProstor DP = new DatovyProstor(nameof(FakturaVystavena), false))
                                {
                                    DP.SuspendAfterSaved = true;
                                    try
                                    {
                                        // The problem flag and message are reset at the start of
                                        // each invoice.
                                        jeOpatreni = false;
                                        chyba = "";
                                        // An unreadable invoice number is reported; the loop then
                                        // moves to the next row, so further rows of the same group
                                        // are handled as separate attempts.
                                        if (cislodokladu == 0)
                                        {
                                            chyba = string.Format("Nekorektní číslo faktury {0}", cislodokladuStr);
                                            jeOpatreni = true;
                                        }
                                        else if ((from a in DP.Query<FakturaVystavena>() where a.Cislo == cislodokladu select a).Any())
                                        {
                                            jeOpatreni = true;
                                            chyba = string.Format("Faktura {0} v ERP již existuje", cislodokladu);

                                            //Přeskočit faktury s položkami které už existují v ERP
                                            int rad = x_csv;
                                            // The row cursor is stopped by setting rad to 0, which
                                            // ends the while loop.
                                            while (rad > 0)
                                            {
                                                long budouciDoklad = dejCisloFaktury(ws.Cells[rad + 1, 0].Value);
                                                if (rad < pocetradkuxls && budouciDoklad == cislodokladu)
                                                {
                                                    rad = rad + 1;
                                                    x_csv = x_csv + 1;
                                                }
                                                else
                                                {
                                                    rad = 0;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            FakturaVystavena FV = null;

                                            // The series must match the document type, contain the
                                            // number in its range and belong to an accounting year
                                            // whose DatumOd..DatumDo contains datPrvni.
                                            RadaDokladu radFV = (from x in DP.Query<RadaDokladu>()
                                                                 where x.UcetniRok != null && x.UcetniRok.DatumOd <= datPrvni && datPrvni <= x.UcetniRok.DatumDo
                                                                    && x.TypDokladu != null && x.TypDokladu.Oid == datainfoFV.Oid
                                                                    && x.CisloOd <= cislodokladu && x.CisloDo >= cislodokladu
                                                                 select x).FirstOrDefault();

                                            if (radFV == null)
                                            {
                                                chyba = string.Format("Nenalezena řada dokladů pro fakturu {0} v roce {1}", cislodokladu, datPrvni.Year);
                                                ok = false;
                                                jeOpatreni = true;
                                            }
                                            else
                                            {
                                                // DUZP is read again as nullable so an empty or
                                                // non-date cell is reported instead of throwing.
                                                DateTime? duzp = GetCellValue<DateTime?>(ws.Cells[x_csv, s_datDuzp_index].Value);
                                                if (duzp == null)
                                                {
                                                    chyba = string.Format("U faktury {0} nepřípusná hodnota pro DUZP", cislodokladu);
                                                    ok = false;
                                                    jeOpatreni = true;
                                                }
                                                else
                                                {
                                                    // A null result from Poridit is reported per invoice
                                                    // and does not stop the run.
                                                    FV = Doklad.Poridit<FakturaVystavena>(radFV, cislodokladu);

                                                    if (FV == null)
                                                    {
                                                        chyba = string.Format("Fakturu {0} nešlo vytvořit", cislodokladu);
                                                        ok = false;
                                                        jeOpatreni = true;
                                                    }
                                                    else
                                                    {
                                                        // The entry date copies the issue date.
                                                        FV.Datum = GetCellValue<DateTime>(ws.Cells[x_csv, s_datVyst_index].Value);
                                                        FV.DatumPorizeni = FV.Datum;
                                                        FV.DUZP = (DateTime)duzp;
                                                        FV.DIC = GetCellValue<string>(ws.Cells[x_csv, s_dic_index].Value);
                                                        FV.Ico = GetCellValue<string>(ws.Cells[x_csv, s_ico_index].Value);

                                                        // A Firma with the same ICO is linked when one
                                                        // exists; otherwise the invoice keeps only the text
                                                        // fields.
                                                        if (!string.IsNullOrWhiteSpace(FV.Ico))
                                                        {
                                                            Firma firma = (from x in DP.Query<Firma>()
                                                                           where x.Ico == FV.Ico
                                                                           select x).FirstOrDefault();
                                                            if (firma != null)
                                                            {
                                                                FV.Subjekt = firma;
                                                            }
                                                        }

                                                        // Street, postcode and town go into SubjektSidlo
                                                        // only if the invoice has one after the subject is
                                                        // set.
                                                        FV.PravniSubjektJmeno = GetCellValue<string>(ws.Cells[x_csv, s_jmeno_index].Value);
                                                        PostovniAdresa sidlo = FV.SubjektSidlo;
                                                        if (sidlo != null)
                                                        {
                                                            sidlo.Ulice = GetCellValue<string>(ws.Cells[x_csv, s_ulice_index].Value);
                                                            sidlo.PSC = GetCellValue<string>(ws.Cells[x_csv, s_psc_index].Value);
                                                            sidlo.Obec = GetCellValue<string>(ws.Cells[x_csv, s_obec_index].Value);
                                                        }

                                                        // Phone and e-mail are stored on the invoice's
                                                        // contact fields.
                                                        FV.ProvozovnaKontaktniTelefon = GetCellValue<string>(ws.Cells[x_csv, s_telefon_index].Value);
                                                        FV.ProvozovnaKontaktniEmail = GetCellValue<string>(ws.Cells[x_csv, s_email_index].Value);

                                                        // Every invoice from this source is treated as
                                                        // domestic.
                                                        FV.MistoPlneni = MistoPlneniDPHEnum.Tuzemsko;
                                                        FV.EvidencniCisloDD = cislodokladuStr;

                                                        // Payment method is always PRE with two decimal
                                                        // places for this source.
                                                        string koduhrady = "PRE";
                                                        FV.DesetinnychMistZaokrohleni = 2;
                                                        FV.ZpusobUhrady = (from x in DP.Query<ZpusobUhrady>() where x.Kod == koduhrady select x).FirstOrDefault();


                                                        // The due date from column 6 is set only when the
                                                        // invoice has a ledger item.
                                                        if (FV.PohybSaldokonta.PolozkaSalda != null)
                                                        {
                                                            FV.PohybSaldokonta.PolozkaSalda.DatumSplatnosti = GetCellValue<DateTime>(ws.Cells[x_csv, s_datsplat_index].Value);

                                                        }

                                                        // The order number from column 10 is kept in HS_Obj.
                                                        FV.HS_Obj = GetCellValue<string>(ws.Cells[x_csv, s_objednavka_index].Value);
                                                        // Prices are entered with VAT, matching the with-VAT
                                                        // price and total columns read below.
                                                        FV.JsouCenySDPH = true;

                                                        // Creates one line per row of the group, starting
                                                        // with the current row and moving on while the next
                                                        // row carries the same invoice number.
                                                        int rad1 = x_csv;
                                                        while (rad1 > 0)
                                                        {
                                                            RadekFakturyVystavene radek = new RadekFakturyVystavene(DP);
                                                            string s_text = GetCellValue<string>(ws.Cells[rad1, s_text_index].Value);
                                                            string s_katalCislo = GetCellValue<string>(ws.Cells[rad1, s_katalCislo_index].Value);


                                                            // s_cenabezdph holds the unit price from the
                                                            // with-VAT column located by name, despite the
                                                            // variable name.
                                                            decimal s_cenabezdph = GetCellValue<decimal>(ws.Cells[rad1, i_cena_index].Value);
                                                            double s_mnozstvi = GetCellValue<double>(ws.Cells[rad1, i_mnozstvi_index].Value);

                                                            decimal s_celkemzaradek = GetCellValue<decimal>(ws.Cells[rad1, i_celkem_index].Value);
                                                            // Defaults to DaneMimoSystem; when the rate column
                                                            // exists the same thresholds as the other imports
                                                            // apply: 19 or more Zakladni, 15 or more Snizena, 5
                                                            // or more SnizenapoII, otherwise DaneMimoSystem.
                                                            int kodDPHklasik = (int)ESKDPHSKUPINAKod.DaneMimoSystem;
                                                            if (i_sazba_index >= 0)
                                                            {
                                                                decimal s_sazba = GetCellValue<decimal>(ws.Cells[rad1, i_sazba_index].Value);
                                                                if (s_sazba >= 19m)
                                                                {
                                                                    kodDPHklasik = (int)ESKDPHSKUPINAKod.Zakladni;
                                                                }
                                                                else if (s_sazba >= 15m)
                                                                {
                                                                    kodDPHklasik = (int)ESKDPHSKUPINAKod.Snizena;
                                                                }
                                                                else if (s_sazba >= 5m)
                                                                {
                                                                    kodDPHklasik = (int)ESKDPHSKUPINAKod.SnizenapoII;
                                                                }
                                                                else
                                                                {
                                                                    kodDPHklasik = (int)ESKDPHSKUPINAKod.DaneMimoSystem;
                                                                }
                                                            }

                                                            // All lines use revenue account 604000 and cost
                                                            // centre "2".
                                                            string s_ucetStr = "604000";
                                                            string s_stredisko = "2";

                                                            radek.Text = s_text;
                                                            radek.Text2 = s_katalCislo;
                                                            radek.Mnozstvi = s_mnozstvi;
                                                            radek.Cena = s_cenabezdph;
                                                            radek.Castka = s_celkemzaradek;
                                                            // First VAT group with the matching code, without
                                                            // checking validity dates or the sales flag.
                                                            radek.SkupinaDPH = (from x in DP.Query<SkupinaDPH>()
                                                                              where x.DanSkupWinklasik == kodDPHklasik
                                                                              select x).FirstOrDefault();
                                                            radek.Ucet = (from x in DP.Query<Ucet>()
                                                                          where x.Kod == s_ucetStr
                                                                          select x).FirstOrDefault();
                                                            radek.Stredisko = (from x in DP.Query<Stredisko>()
                                                                                where x.Kod == s_stredisko
                                                                                select x).FirstOrDefault();
                                                            FV.Radky.Add(radek);

                                                            // The next row's number is compared with FV.Cislo;
                                                            // when it matches, both rad1 and x_csv advance so
                                                            // the outer loop resumes after the group. The rad1 <
                                                            // pocetradkuxls check keeps the cursor within the
                                                            // used range.
                                                            long cisloPotomPom = dejCisloFaktury((ws.Cells[rad1 + 1, 0].Value));
                                                            if (rad1 < pocetradkuxls && cisloPotomPom == FV.Cislo)
                                                            {
                                                                rad1 = rad1 + 1;
                                                                x_csv = x_csv + 1;
                                                            }
                                                            else
                                                            {
                                                                rad1 = 0;
                                                            }
                                                        }

                                                        // PrepoctiDoklad recalculates totals after all lines
                                                        // of the group are added.
                                                        FV.PrepoctiDoklad();
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        // An exception sets chybaVeVstupu, which stops the loop
                                        // after this invoice is rolled back.
                                        protokol = protokol + string.Format("Neočekávaná chyba{1}{0}", e.ToStringAdv(), Environment.NewLine);
                                        ok = false;
                                        jeOpatreni = true;
                                        chybaVeVstupu = true;
                                        chyba = e.Message;
                                    }

                                    // Saved invoices raise the counter shown in the wait window; a
                                    // failed save is logged but, because the else branch was not
                                    // taken, no Prerusit runs for it here.
                                    if (!jeOpatreni)
                                    {
                                        if (DP.Ulozit())
                                        {
                                            protokol = protokol + string.Format("FV {0} - OK{1}", cislodokladu, Environment.NewLine);
                                            iradek = iradek + 1;
                                            SupervisorCore.ShowWaitWindow(string.Format("Importováno {0} dokladů", iradek), null);
                                        }
                                        else
                                        {
                                            protokol = protokol + string.Format("FV {0} - Chyba při uložení dokladu{1}     {2}{1}", cislodokladu, Environment.NewLine, DP.Exception?.Message);
                                            jeOpatreni = true;
                                        }
                                    }
                                    else
                                    {
                                        // Skipped and failed invoices are rolled back one by one;
                                        // only an exception ends the loop.
                                        ok = false;
                                        DP.Prerusit(false);
                                        protokol = protokol + string.Format("FV {0} - chyba:{1}{2}", cislodokladu, chyba, Environment.NewLine);
                                        if (chybaVeVstupu)
                                        {
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Unknown layout or missing item columns end the method with false
                            // before any invoice is touched.
                            protokol = protokol + zprava;
                            return false;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Outer errors are logged and written to protokol.
                SupervisorCore.LogException(e);
                protokol = protokol + string.Format("Neočekávaná chyba v úloze:{1}{0}{1}{1}", e.ToStringAdv(), Environment.NewLine);
                ok = false;
            }
            // zprava is appended even on success; it stays null if the layout was accepted and the
            // file existed.
            protokol = protokol + zprava;
            SupervisorCore.HideWaitForm();
            return ok;
        }

        /// <summary>
        /// Imports invoices from the web service for every invoice template that has a
        /// FakturoidEmail, one template after another, and returns the combined log. Any unhandled
        /// exception stops the whole run and returns only an error text.
        /// </summary>
        public async static Task<string> ImportFakturzFakturoid()
        {
            StringBuilder protokol = new StringBuilder();
            protokol.AppendLine($"Začátek importu z fakturoidu v {DateTime.Now}");
            protokol.AppendLine();

            // The session is used to read the templates and is handed to ImportProSablonu for
            // updating the last import date; invoices themselves are saved through separate
            // DatovyProstor instances.
            using (Session s = SupervisorCore.GetSession())
            {
                try
                {
                    // DataInfo is fetched once and shared by every invoice of every template.
                    DataInfo datainfoFV = SupervisorKlasikCore.DejDataInfo(typeof(FakturaVystavena));
                    // Templates are projected to SablonaDto and materialised with ToArray, so the
                    // query is finished before any await and the loop works with plain values.
                    var sablonyIds = s.Query<SablonaFakturaVystavena>()
                       .Where(x => x.FakturoidEmail != null)
                       .Select(x => new SablonaDto
                       {
                           Oid = x.Oid,
                           FakturoidAccountName = x.FakturoidAccountName,
                           FakturoidEmail = x.FakturoidEmail,
                           FakturoidToken = x.FakturoidToken,
                           FakturoidDatumPoslImportu = x.FakturoidDatumPoslImportu
                       }).ToArray();
                    // Templates are awaited sequentially, so their logs appear in template order.
                    foreach (var sablona in sablonyIds)
                    {
                        protokol.AppendLine(await ImportProSablonu(sablona, datainfoFV, s));
                    }
                }
                catch(Exception ex)
                {
                    // The exception is logged and the partial log collected so far is discarded in
                    // favour of the error message.
                    SupervisorCore.LogException(ex);
                    return $"Chyba při importu: " + ex.Message;
                }
                finally
                {
                    // The wait form is hidden in finally, so it closes both after success and
                    // after an error.
                    SupervisorCore.HideWaitForm();
                }
            }
            return protokol.ToString();
        }

        /// <summary>
        /// Downloads and imports the invoices of one template since its last import date and, when
        /// none of them failed, moves that date forward. Returns the log for this template.
        /// </summary>
        private async static Task<string> ImportProSablonu(SablonaDto sablona, DataInfo datainfoFV, Session s)
        {
            StringBuilder protokol = new StringBuilder();
            // The timestamp is captured before downloading, so the next run's window starts no
            // later than this run's request.
            DateTime nynicko = DateTime.Now;
            bool chybaPriImportu = false;

            using (FakturoidApi fakturoidApi = new FakturoidApi(sablona.FakturoidEmail, sablona.FakturoidToken))
            {
                var accs = await fakturoidApi.GetAccounts();
                // Uses the configured account name when set; with no name configured the first
                // account returned is used. If nothing matches, name is null.
                string name = accs.FirstOrDefault(x => string.IsNullOrWhiteSpace(sablona.FakturoidAccountName) || x == sablona.FakturoidAccountName);
                // Without a stored last import date, invoices from the past month are requested.
                var faktury = await fakturoidApi.Getinvoices(name, sablona.FakturoidDatumPoslImportu ?? DateTime.Now.AddMonths(-1));
                int i = 0;
                int pocetZpracovanych = 0;
                // Invoices are processed in ascending Number order.
                foreach (FakturoidInvoiceDto faktura in faktury.OrderBy(x => x.Number))
                {
                    SupervisorCore.ShowWaitWindow($"Probíhá import faktur z Fakturoidu {i + 1}/{faktury.Count()}", null);
                    // Each invoice is handled with its own DatovyProstor inside ZpracujFakturu, so
                    // one failure does not roll back the others.
                    var vysledek = await ZpracujFakturu(faktura, datainfoFV, fakturoidApi);
                    protokol.AppendLine(vysledek.Protokol);
                    // Any failed invoice stops the import date from advancing. It also advances
                    // when there are no invoices at all.
                    chybaPriImportu = chybaPriImportu || vysledek.ChybaImportu;
                    // Only invoices without ChybaImportu are counted; skipped unchanged invoices
                    // also count as processed.
                    if (!vysledek.ChybaImportu)
                    {
                        pocetZpracovanych++;
                    }
                    i++;
                }
                if (!chybaPriImportu)
                {
                    // FastUpdate writes only the FakturoidDatumPoslImportu column of the template
                    // with this Oid, using the time taken at the start.
                    s.FastUpdate<SablonaFakturaVystavena>(x => x.Oid == sablona.Oid, ("FakturoidDatumPoslImportu", nynicko));
                }
                protokol.AppendLine();
                // The summary compares successfully handled invoices with the number returned by
                // the service.
                protokol.AppendLine($"Zpracováno {pocetZpracovanych} faktur z celkového počtu {faktury.Count()} faktur ke zpracování.");
                return protokol.ToString();
            }
        }

        /// <summary>
        /// Plain copy of the template fields needed for one import, so the import can run without
        /// the template object.
        /// </summary>
        public class SablonaDto
        {
            public int Oid { get; set; }
            public string FakturoidAccountName { get; set; }
            public string FakturoidEmail { get; set; }
            public string FakturoidToken { get; set; }
            public DateTime? FakturoidDatumPoslImportu { get; set; }
        }



        /// <summary>
        /// Result of creating, updating or processing one invoice: the invoice (may be null), a log
        /// or error text, and the failure flag.
        /// </summary>
        public class VytvorAktualizujFakturuResult
        {
            public FakturaVystavena Faktura { get; set; }
            public string Protokol { get; set; }
            public bool ChybaImportu { get; set; }
        }

        /// <summary>
        /// Decides for one downloaded invoice whether to create it, update it or skip it, saves the
        /// change and returns a result with a one-line log. Errors inside the try block are turned
        /// into a failed result after rollback.
        /// </summary>
        private async static Task<VytvorAktualizujFakturuResult> ZpracujFakturu(FakturoidInvoiceDto faktura, DataInfo datainfoFV, FakturoidApi fakturoidApi)
        {
            // Dashes are removed before conversion, e.g. "12-345" becomes 12345. This runs before
            // the try block, so a Number with other non-digit characters throws out of this method
            // instead of becoming a failed result.
            long cislodokladu = Convert.ToInt64(faktura.Number.Replace("-", ""));
            VytvorAktualizujFakturuResult vysledek = new VytvorAktualizujFakturuResult();
            using (DatovyProstor<FakturaVystavena> dp = new DatovyProstor<FakturaVystavena>(null, true))
            {
                try
                {
                    FakturaVystavena fv = null;

                    // Existing invoices are matched by Cislo only, regardless of series.
                    fv = dp.Query<FakturaVystavena>().FirstOrDefault(x => x.Cislo == cislodokladu);

                    // Not found: VytvorFakturu builds a new invoice in the same DatovyProstor; a
                    // null invoice means creation failed and its text explains why.
                    if (fv == null)
                    {
                        var vysledekVytvoreni = await VytvorFakturu(faktura, cislodokladu, datainfoFV, fakturoidApi, dp);
                        fv = vysledekVytvoreni.Faktura;
                        string textChyby = vysledekVytvoreni.Protokol;
                        // On creation failure the method returns without Ulozit; the DatovyProstor
                        // is then disposed with the unsaved objects.
                        if (fv == null)
                        {
                            vysledek.Protokol = $"FV {cislodokladu} - chyba při vytvoření - " + textChyby;
                            vysledek.ChybaImportu = true;
                            return vysledek;
                        }
                    }
                    else
                    {
                        // DatumExportu is set to the import time on each create or update, so the
                        // invoice is refreshed only if the service reports a later UpdatedAt; a
                        // null DatumExportu counts as DateTime.MinValue and always triggers an
                        // update.
                        if (faktura.UpdatedAt > (fv.DatumExportu ?? DateTime.MinValue))
                        {
                            var vysledekAktualizace = await AktualizujFakturu(fv, faktura, cislodokladu, fakturoidApi, dp);
                            string textChyby2 = vysledekAktualizace.Protokol;
                            if (!string.IsNullOrEmpty(textChyby2))
                            {
                                vysledek.Protokol = $"FV {cislodokladu} - chyba při aktualizaci - " + textChyby2;
                                vysledek.ChybaImportu = true;
                                return vysledek;
                            }
                        }
                        else if (faktura.UpdatedAt <= (fv.DatumExportu ?? DateTime.MinValue))
                        {
                            // An unchanged invoice is reported as skipped without saving and
                            // without setting ChybaImportu.
                            vysledek.Protokol = $"FV {cislodokladu} - od posledního importu nedošlo ke změně - přeskočen ";
                            return vysledek;
                        }
                    }

                    // New and updated invoices reach this save; a failed save is reported as a
                    // failure.
                    if (dp.Ulozit())
                    {
                        vysledek.Protokol = $"FV {cislodokladu} - naimportován ";
                        return vysledek;
                    }
                    else
                    {
                        vysledek.Protokol = $"FV {cislodokladu} - Chyba při uložení: {dp.Exception?.Message}";
                        vysledek.ChybaImportu = true;
                        return vysledek;
                    }
                }
                catch (Exception e)
                {
                    // Rolls back whatever this invoice changed before logging the exception.
                    dp.Prerusit(false);
                    SupervisorCore.LogException(e);
                    vysledek.Protokol = $"FV {cislodokladu} - Neočekávaná chyba: {e.Message}";
                    vysledek.ChybaImportu = true;
                    return vysledek;
                }
            }
        }

        /// <summary>
        /// Builds a new invoice in DPLocal from the downloaded data: series, dates, customer,
        /// currency, payment method, lines with VAT groups and the PDF attachment. Returns the
        /// invoice, or null with an error text; nothing is saved here.
        /// </summary>
        private async static Task<VytvorAktualizujFakturuResult> VytvorFakturu(FakturoidInvoiceDto faktura, long cislodokladu, DataInfo datainfoFV, FakturoidApi fakturoidApi, DatovyProstor DPLocal)
        {
            FakturaVystavena FV = null;
            string textChyby = "";
            bool chybaPriImportu = false;

            bool storno = false;
            // The series is chosen by document type and number range only.
            RadaDokladu rdok = (from x in DPLocal.Query<RadaDokladu>()
                                where x.TypDokladu != null && x.TypDokladu.Oid == datainfoFV.Oid && x.CisloOd <= cislodokladu && x.CisloDo >= cislodokladu
                                select x).FirstOrDefault();
            if (rdok == null)
            {
                textChyby = "Nenalezena řada dokladů";
                chybaPriImportu = true;
            }
            else
            {
                // TaxableFulfillmentDue is mandatory; without it no invoice is created.
                DateTime? duzp = faktura.TaxableFulfillmentDue;
                if (duzp == null)
                {
                    textChyby = "Nepřípusná hodnota pro DUZP";
                    chybaPriImportu = true;
                }
                else
                {
                    FV = Doklad.Poridit<FakturaVystavena>(rdok, cislodokladu);

                    if (FV == null)
                    {
                        textChyby = "Nelze vytvořit";
                        chybaPriImportu = true;
                    }
                    else
                    {
                        //Obecné podmínky faktury

                        FV.EshopUrl = faktura.PublicHtmlUrl;
                        // A missing issue date falls back to today; the entry date copies the
                        // issue date.
                        FV.Datum = faktura.IssuedOn ?? DateTime.Today;
                        FV.DatumPorizeni = FV.Datum;
                        FV.DUZP = (DateTime)duzp;
                        FV.DIC = faktura.ClientVatNo;
                        FV.Ico = faktura.ClientRegistrationNo;
                        // DatumExportu records the import time and is later compared with
                        // UpdatedAt to detect changes.
                        FV.DatumExportu = DateTime.Now;

                        // With an ICO the customer is an existing Firma with that ICO, or a new
                        // Firma filled by a registry lookup and, if that succeeds and yields a
                        // DIC, a VAT payer check.
                        if (!string.IsNullOrWhiteSpace(FV.Ico))
                        {
                            FV.Subjekt = DPLocal.Query<Firma>().FirstOrDefault(x => x.Ico == FV.Ico);
                            if (FV.Subjekt == null)
                            {
                                // The new Firma starts with ICO, DIC and the client name; the
                                // lookups may overwrite them.
                                Firma firma = new Firma(DPLocal) { Ico = FV.Ico, Dic = FV.DIC, Nazev = faktura.ClientName };
                                if (await BLAdresarCore.ZkusNacistZAresuPodleIca(firma, false))
                                {
                                    if (!string.IsNullOrWhiteSpace(firma.Dic))
                                    {
                                        await BLAdresar.ZkusOveritPlatceDPH(firma, false,false);
                                    }
                                }
                                FV.Subjekt = firma;
                            }
                        }

                        // When the service reports a subject id, this block runs after the ICO
                        // block and replaces its result: first by CiziOid on any Subjekt, then by
                        // an Osoba whose "first last" name equals ClientName, else a new Osoba.
                        if (faktura.SubjectId > 0)
                        {
                            FV.Subjekt = DPLocal.Query<Subjekt>().FirstOrDefault(x => x.CiziOid == faktura.SubjectId.ToString());

                            if (FV.Subjekt == null)
                            {
                                FV.Subjekt = DPLocal.Query<Osoba>().FirstOrDefault(x => x.Jmeno + " " + x.Prijmeni == faktura.ClientName);
                            }

                            if (FV.Subjekt == null)
                            {
                                FV.Subjekt = new Osoba(FV.Session);
                            }

                            // Only when the chosen subject is an Osoba are its CiziOid and full
                            // name updated, so later imports find it by id; a matched Firma is
                            // left unchanged.
                            if (FV.Subjekt is Osoba osoba)
                            {
                                osoba.CiziOid = faktura.SubjectId.ToString();
                                osoba.CeleJmeno = faktura.ClientName;
                            }
                        }

   
                        // The printed customer name and address always come from the invoice data,
                        // whichever subject was linked.
                        FV.PravniSubjektJmeno = faktura.ClientName;
                        PostovniAdresa sidlo = FV.SubjektSidlo;
                        if (sidlo != null)
                        {
                            sidlo.Ulice = faktura.ClientStreet;
                            sidlo.PSC = faktura.ClientZip;
                            sidlo.Obec = faktura.ClientCity;
                        }
                        // An empty currency is treated as "Kč"; an unknown code also falls back to
                        // "Kč" below.
                        string kodMeny = string.IsNullOrWhiteSpace(faktura.Currency)? "Kč" : faktura.Currency.Trim();

                        var fakturoidMena = DPLocal.Query<Mena>().FirstOrDefault(x => x.Kod == kodMeny);
                        if (fakturoidMena == null)
                        {
                            fakturoidMena = DPLocal.Query<Mena>().FirstOrDefault(x => x.Kod == "Kč");
                        }
                        FV.Mena = fakturoidMena;
                        // A missing exchange rate means 1; the value is stored as float.
                        FV.KurzMeny = (float)faktura.ExchangeRate.GetValueOrDefault(1);
                        FV.MistoPlneni = MistoPlneniDPHEnum.Tuzemsko;
                        FV.EvidencniCisloDD = faktura.Number;
                        
                        //Převod platebních metod na kódy způsobu úhrady
                        string koduhrady = faktura.PaymentMethod ?? "PRE";
                        // The payment code defaults to the raw PaymentMethod, or PRE when it is
                        // null; cash→HOT, cod→DOB, bank, paypal and custom→PRE, card→KAR. Any
                        // other method keeps its raw text as the code, which then matches only a
                        // ZpusobUhrady with that exact Kod.
                        if (faktura.PaymentMethod == "cash")
                        {
                            koduhrady = "HOT";
                        }
                        if (faktura.PaymentMethod == "cod")
                        {
                            koduhrady = "DOB";
                        }
                        if (faktura.PaymentMethod == "bank")
                        {
                            koduhrady = "PRE";
                        }
                        if (faktura.PaymentMethod == "card")
                        {
                            koduhrady = "KAR";
                        }
                        if (faktura.PaymentMethod == "paypal")
                        {
                            koduhrady = "PRE";
                        }
                        if (faktura.PaymentMethod == "custom")
                        {
                            koduhrady = "PRE";
                        }
                        // A rounded total means zero decimal places, otherwise two; a null
                        // RoundTotal counts as false.
                        FV.DesetinnychMistZaokrohleni = faktura.RoundTotal.GetValueOrDefault() ? 0 : 2;

                        FV.ZpusobUhrady = (from x in DPLocal.Query<ZpusobUhrady>() where x.Kod == koduhrady select x).FirstOrDefault();
                        // The due date is set only if the invoice has a ledger item and the
                        // service supplied DueOn.
                        if (FV.PohybSaldokonta.PolozkaSalda != null)
                        {
                            if (faktura.DueOn.HasValue)
                            {
                                FV.PohybSaldokonta.PolozkaSalda.DatumSplatnosti = faktura.DueOn.Value;
                            }
                        }
                        FV.HS_Obj = faktura.OrderNumber;
                        // Prices are with VAT only when VatPriceMode is exactly "with_vat".
                        FV.JsouCenySDPH = faktura.VatPriceMode == "with_vat";

                        // A cancelled invoice is kept as a document marked STORNO; its lines get a
                        // zero unit price below.
                        if (faktura.Status == InvoiceStatus.Cancelled)
                        {
                            storno = true;
                            FV.Popis = "STORNO";
                        }

                        // One invoice line per downloaded line, quantity converted to double.
                        foreach(var radek in faktura.Lines)
                        {
                            var RFV = new RadekFakturyVystavene(DPLocal);
                            RFV.Text = radek.Name;
                            RFV.Mnozstvi = Convert.ToDouble(radek.Quantity);

                            if (storno)
                            {
                                RFV.Cena = 0;
                            }
                            else
                            {
                                RFV.Cena = radek.UnitPrice;
                            }

                            // The VAT group must match the rate exactly, the reverse-charge flag,
                            // be a liability group, have place Tuzemsko or Neurceno, and be valid
                            // on the invoice date; no match leaves the group null.
                            double sazba = radek.VatRate;
                            bool pdp = faktura.TransferredTaxLiability ?? false;
                            RFV.SkupinaDPH = (from x in DPLocal.Query<SkupinaDPH>()
                                            where x.Sazba == sazba && x.JePrenesenaDanovaPovinnost == pdp && x.JePovinnost && (x.MistoPlneni == MistoPlneniDPHEnum.Tuzemsko || x.MistoPlneni == MistoPlneniDPHEnum.Neurceno) && x.PlatnaOd <= FV.Datum && FV.Datum <= x.PlatnaDo
                                            select x).FirstOrDefault();
                            // Reverse-charge lines also get PredmetPlneniDPH with code "4".
                            if (pdp)
                            {
                                RFV.PredmetPlneniDPH = (from x in DPLocal.Query<PredmetPlneniDPH>() where x.Kod == "4" select x).FirstOrDefault();
                            }

                            FV.Radky.Add(RFV);
                        }
                        // The PDF is downloaded for every new invoice and attached under a name
                        // built from the invoice number, e.g. fakturoid_12345.pdf.
                        Stream pdfStream = await fakturoidApi.GetInvoicePdf(faktura.PdfUrl);
                        FV.PrilozSoubor(pdfStream, $"fakturoid_{cislodokladu}.pdf");
                        // Totals are recalculated after all lines and the attachment are in place.
                        FV.PrepoctiDoklad();

                    }
                }
            }
             // ChybaImportu is returned but the caller decides on failure by a null Faktura.
             return new VytvorAktualizujFakturuResult { Faktura = FV, Protokol = textChyby, ChybaImportu = chybaPriImportu };
        }

        /// <summary>
        /// Overwrites an existing invoice with the downloaded data, replacing its lines and
        /// attaching the PDF again. Any non-empty error text makes ZpracujFakturu report a failure
        /// and skip saving.
        /// </summary>
        private async static Task<VytvorAktualizujFakturuResult> AktualizujFakturu(FakturaVystavena fv, FakturoidInvoiceDto faktura, long cislodokladu, FakturoidApi fakturoidApi, DatovyProstor DPLocal)
        {
            string textChyby = "";
            bool chybaPriImportu = false;

            bool storno = false;

            var FV = fv;

            // Lock, closed accounting month and closed VAT month only record textChyby; the field
            // updates below still run on the object, but the caller sees the text and returns
            // before Ulozit, so the changes are not saved.
            if (!FV.ZablokujKOprave())
            {
                textChyby = string.Format("Nejde zablokovat FV {0}{1}", FV.Cislo, Environment.NewLine);
                chybaPriImportu = true;
            }

            else if (FV.JeUzavrenUcetniMesic)
            {
                textChyby = string.Format("Účetní období uzavřeno u dokladu {0} {1}", FV.Cislo, Environment.NewLine);
                chybaPriImportu = true;
            }
            else if (FV.JeUzavrenMesicDPH)
            {
                textChyby = string.Format("Období DPH uzavřeno u dokladu {0} {1}", FV.Cislo, Environment.NewLine);
                chybaPriImportu = true;
            }

            // A missing DUZP replaces any earlier error text and skips all updates.
            DateTime? duzp = faktura.TaxableFulfillmentDue;
            if (duzp == null)
            {
                textChyby = string.Format("Nepřípusná hodnota pro DUZP", FV.Cislo, Environment.NewLine);
                chybaPriImportu = true;
            }
            else
            {
                //Obecné podmínky faktury

                FV.EshopUrl = faktura.PublicHtmlUrl;
                // Header fields are refreshed the same way as in VytvorFakturu, including
                // DatumExportu so the next run can compare UpdatedAt.
                FV.Datum = faktura.IssuedOn ?? DateTime.Today;
                FV.DatumPorizeni = FV.Datum;
                FV.DUZP = (DateTime)duzp;
                FV.DatumExportu = DateTime.Now;
                FV.DIC = faktura.ClientVatNo;
                FV.Ico = faktura.ClientRegistrationNo;
                // Customer resolution repeats VytvorFakturu: ICO match or new Firma, then override
                // by subject id, name match or new Osoba.
                if (!string.IsNullOrWhiteSpace(FV.Ico))
                {
                    FV.Subjekt = DPLocal.Query<Firma>().FirstOrDefault(x => x.Ico == FV.Ico);
                    if (FV.Subjekt == null)
                    {
                        Firma firma = new Firma(DPLocal) { Ico = FV.Ico, Dic = FV.DIC, Nazev = faktura.ClientName };
                        if (await BLAdresarCore.ZkusNacistZAresuPodleIca(firma, false))
                        {
                            if (!string.IsNullOrWhiteSpace(firma.Dic))
                            {
                                await BLAdresar.ZkusOveritPlatceDPH(firma, false,false);
                            }
                        }
                        FV.Subjekt = firma;
                    }
                }

                if (faktura.SubjectId > 0)
                {
                    FV.Subjekt = DPLocal.Query<Subjekt>().FirstOrDefault(x => x.CiziOid == faktura.SubjectId.ToString());

                    if (FV.Subjekt == null)
                    {
                        FV.Subjekt = DPLocal.Query<Osoba>().FirstOrDefault(x => x.Jmeno + " " + x.Prijmeni == faktura.ClientName);
                    }

                    if (FV.Subjekt == null)
                    {
                        FV.Subjekt = new Osoba(FV.Session);
                    }

                    if (FV.Subjekt is Osoba osoba)
                    {
                        osoba.CiziOid = faktura.SubjectId.ToString();
                        osoba.CeleJmeno = faktura.ClientName;
                    }
                }

                FV.PravniSubjektJmeno = faktura.ClientName;
                PostovniAdresa sidlo = FV.SubjektSidlo;
                if (sidlo != null)
                {
                    sidlo.Ulice = faktura.ClientStreet;
                    sidlo.PSC = faktura.ClientZip;
                    sidlo.Obec = faktura.ClientCity;
                }
                // Currency and exchange rate fall back to "Kč" and 1 as on creation.
                string l_mena = string.IsNullOrWhiteSpace(faktura.Currency) ? "Kč" : faktura.Currency.Trim();

                    var fakturoidMena = DPLocal.Query<Mena>().FirstOrDefault(x => x.Kod == l_mena );
                if (fakturoidMena == null)
                {
                    fakturoidMena = DPLocal.Query<Mena>().FirstOrDefault(x => x.Kod == "Kč" );
                }

                FV.Mena = fakturoidMena;
                FV.KurzMeny = (float)faktura.ExchangeRate.GetValueOrDefault(1);
                FV.MistoPlneni = MistoPlneniDPHEnum.Tuzemsko; 
                FV.EvidencniCisloDD = faktura.Number;

                //Převod platebních metod na kódy způsobu úhrady
                string koduhrady = faktura.PaymentMethod ?? "PRE" ;
                // Same payment mapping as in VytvorFakturu.
                if (faktura.PaymentMethod == "cash")
                {
                    koduhrady = "HOT";
                }
                if (faktura.PaymentMethod == "cod")
                {
                    koduhrady = "DOB";
                }
                if (faktura.PaymentMethod == "bank")
                {
                    koduhrady = "PRE";
                }
                if (faktura.PaymentMethod == "card")
                {
                    koduhrady = "KAR";
                }
                if (faktura.PaymentMethod == "paypal")
                {
                    koduhrady = "PRE";
                }
                if (faktura.PaymentMethod == "custom")
                {
                    koduhrady = "PRE";
                }
                // Rounding follows RoundTotal as on creation.
                FV.DesetinnychMistZaokrohleni = faktura.RoundTotal.GetValueOrDefault() ? 0 : 2;

                FV.ZpusobUhrady = (from x in DPLocal.Query<ZpusobUhrady>() where x.Kod == koduhrady select x).FirstOrDefault();
                if (FV.PohybSaldokonta.PolozkaSalda != null)
                {
                    if (faktura.DueOn.HasValue)
                    {
                        FV.PohybSaldokonta.PolozkaSalda.DatumSplatnosti = faktura.DueOn.Value;
                    }
                }

                FV.HS_Obj = faktura.OrderNumber;
                FV.JsouCenySDPH = faktura.VatPriceMode == "with_vat";

                if (faktura.Status == InvoiceStatus.Cancelled)
                {
                    storno = true;
                    FV.Popis = "STORNO";
                }

                // Existing lines are deleted before the downloaded lines are added, so the invoice
                // ends with exactly the service's lines; a new, unsaved invoice has nothing stored
                // to delete.
                if (!FV.IsNew)
                {
                    DPLocal.Session.Delete(FV.Radky);
                }

                foreach (var radek in faktura.Lines)
                {
                    var RFV = new RadekFakturyVystavene(DPLocal);

                    RFV.Text = radek.Name;
                    RFV.Mnozstvi = Convert.ToDouble(radek.Quantity);
                    // Cancelled invoices get zero unit prices, as on creation.
                    if (storno)
                    {
                        RFV.Cena = 0;
                    }
                    else
                    {
                        RFV.Cena = radek.UnitPrice;
                    }

                        

                    double sazba = radek.VatRate;
                    bool pdp = faktura.TransferredTaxLiability ?? false;

                    // Same VAT group rule as on creation, evaluated against the updated invoice
                    // date.
                    RFV.SkupinaDPH = (from x in DPLocal.Query<SkupinaDPH>()
                                      where x.Sazba == sazba && x.JePrenesenaDanovaPovinnost == pdp && x.JePovinnost && (x.MistoPlneni == MistoPlneniDPHEnum.Tuzemsko || x.MistoPlneni == MistoPlneniDPHEnum.Neurceno) && x.PlatnaOd <= FV.Datum && FV.Datum <= x.PlatnaDo
                                      select x).FirstOrDefault();
                    if (pdp)
                    {
                        RFV.PredmetPlneniDPH = (from x in DPLocal.Query<PredmetPlneniDPH>() where x.Kod == "4" select x).FirstOrDefault();
                    }

                    FV.Radky.Add(RFV);
                    }

                    // The PDF is downloaded and attached again on each update.
                    Stream pdfStream = await fakturoidApi.GetInvoicePdf(faktura.PdfUrl);

                    FV.PrilozSoubor(pdfStream, $"fakturoid_{cislodokladu}.pdf");

                    FV.PrepoctiDoklad();
            }
            // Returns the passed invoice together with any error text.
            return new VytvorAktualizujFakturuResult { Faktura = fv, Protokol = textChyby, ChybaImportu = chybaPriImportu };
        }

        /// <summary>
        /// Imports issued invoices from a fixed-width text file in code page 1250; only lines
        /// starting with "VF" are invoice records, and every field is read by character position.
        /// Each record becomes one invoice with lines built from its VAT band totals. Returns false
        /// if any invoice fails.
        /// </summary>
        public static bool ImportFakturzZentenix(string jmenoSOuboruFaktury, ref string protokol)
        {
            bool ok = true;
            bool polozkaSPotizemi = false;
            bool ipotizemi = false;

            SupervisorCore.ShowWaitWindow("Probíhá import faktur z ZENTENIX", null);
            // Unlike the other importers, this one appends to the text already in protokol.
            protokol = protokol + "Začátek importu faktur v " + DateTime.Now + Environment.NewLine + Environment.NewLine;
            try
            {
                int pocetvporarku = 0;
                int pocetvchyb = 0;

                string chybastr = "";
                string kodStredisko = "";
                string kodCinnost = "";
                // For one specific licence owner ICO all lines get cost centre "01" and activity
                // "10"; for others both stay empty and no cost centre or activity is set.
                if (SupervisorKlasikCore.ProstrediUzivatele.IcoMajiteleLicence == "25374770")
                {
                    kodStredisko = "01";
                    kodCinnost = "10";
                }
                int iradek = 1;
                int intpocetFaktur = 100;

                // The whole file is read into memory; the count minus 3 is used as the total in
                // the progress text and the final summary.
                string[] csv_file = File.ReadAllLines(jmenoSOuboruFaktury, Encoding.GetEncoding(1250));
                intpocetFaktur = csv_file.Count() - 3;

                foreach (string s_csvrade in csv_file)
                {
                    // Substring(0, 2) throws for a line shorter than two characters; that happens
                    // outside the per-invoice try and ends the import through the outer catch.
                    if (s_csvrade.Substring(0, 2) == "VF")
                    {
                        SupervisorCore.ShowWaitWindow(string.Format("Probíhá import faktur {0}/{1}", iradek, intpocetFaktur), null);
                        iradek = iradek + 1;

                        // The invoice number occupies 10 characters from position 17; leading
                        // spaces or zeros are accepted by Convert.ToInt32.
                        string s_cis_dokl = s_csvrade.Substring(17, 10);
                        int cisloFaktury = 0;
                        try
                        {
                            cisloFaktury = Convert.ToInt32(s_cis_dokl);
                        }
                        catch
                        {
                            cisloFaktury = 0;
                        }
                        // An unparsable or zero number is logged and counted as an error without
                        // opening a DatovyProstor.
                        if (cisloFaktury == 0)
                        {
                            protokol = protokol + string.Format("Chyba -nekorektní číslo faktury - {0}{1}", s_cis_dokl, Environment.NewLine);
                            pocetvchyb = pocetvchyb + 1;
                            continue;
                        }

                        // Each invoice gets its own DatovyProstor; continue statements below leave
                        // the using block, which disposes it without reaching the save or rollback
                        // code.
                        using (DatovyProstor DP = new DatovyProstor(nameof(FakturaVystavena), false))
                        {
                            DP.SuspendAfterSaved = true;
                            polozkaSPotizemi = false;
                            try
                            {
                                // Duplicates are logged and counted, then the record is skipped.
                                if ((from a in DP.Query<FakturaVystavena>() where a.Cislo == cisloFaktury select a).Any())
                                {
                                    polozkaSPotizemi = true;
                                    protokol = protokol + string.Format("FV {0} - Chyba, faktura již existuje v ERP{1}", cisloFaktury, Environment.NewLine);
                                    pocetvchyb = pocetvchyb + 1;
                                    continue;
                                }

                                DataInfo datainfoFV = SupervisorKlasikCore.DejDataInfo(typeof(FakturaVystavena), DP.Session);

                                FakturaVystavena FV = null;

                                // Cost centre and activity are looked up per invoice only when
                                // their codes are set.
                                Stredisko SP = null;
                                if (!string.IsNullOrWhiteSpace(kodStredisko))
                                {
                                    SP = (from p in DP.Query<Stredisko>() where p.Kod == kodStredisko select p).FirstOrDefault();
                                }
                                Cinnost CN = null;
                                if (!string.IsNullOrWhiteSpace(kodCinnost))
                                {
                                    CN = (from p in DP.Query<Cinnost>() where p.Kod == kodCinnost select p).FirstOrDefault();
                                }

                                // Series chosen by document type and number range.
                                RadaDokladu rdok = (from x in DP.Query<RadaDokladu>()
                                                    where x.TypDokladu != null && x.TypDokladu == datainfoFV && x.CisloOd <= cisloFaktury && x.CisloDo >= cisloFaktury
                                                    select x).FirstOrDefault();
                                if (rdok == null)
                                {
                                    protokol = protokol + string.Format("FV {0} - Chyba, pro fakturu nenalezene řada {0}{1}", cisloFaktury, Environment.NewLine);
                                    ok = false;
                                    polozkaSPotizemi = true;
                                    pocetvchyb = pocetvchyb + 1;
                                    continue;
                                }

                                // A null from Poridit is counted as an error; its message is
                                // stored in chybastr but not appended to protokol before continue.
                                FV = Doklad.Poridit<FakturaVystavena>(rdok, cisloFaktury);
                                if (FV == null)
                                {
                                    chybastr = string.Format("FV {0} - Chyba, nepodařílo se vytvořit novou fakturu{1}", cisloFaktury, Environment.NewLine);
                                    ok = false;
                                    polozkaSPotizemi = true;
                                    pocetvchyb = pocetvchyb + 1;
                                    continue;
                                }
                                // Dates are 8 characters each and parsed with Convert.ToDateTime
                                // under the current culture; the issue date equals DUZP.
                                string s_datumDoduzp = s_csvrade.Substring(100, 8);
                                FV.DUZP = Convert.ToDateTime(s_datumDoduzp);
                                FV.Datum = FV.DUZP;

                                // Positions 332-333 hold the payment flag; only "H" selects HOT.
                                string s_cispoluctu = s_csvrade.Substring(332, 2);
                                string s_datporizeni = s_csvrade.Substring(73, 8);
                                FV.DatumPorizeni = Convert.ToDateTime(s_datporizeni);

                                string s_datum_splat = s_csvrade.Substring(91, 8);
                                // ICO is 11 characters at position 109; when blank, 15 characters
                                // from position 588 are used instead.
                                string s_ico = s_csvrade.Substring(109, 11);
                                string s_dic = s_csvrade.Substring(586, 15);
                                if (string.IsNullOrWhiteSpace(s_ico))
                                {
                                    s_ico = s_csvrade.Substring(588, 15);
                                }
                                if (!string.IsNullOrWhiteSpace(s_ico))
                                {
                                    Firma subjFirma = (from x in DP.Query<Firma>()
                                                       where x.Ico == s_ico
                                                       select x).FirstOrDefault();
                                    if (subjFirma != null)
                                    {
                                        FV.Subjekt = subjFirma;
                                    }
                                }

                                // DIC is stored untrimmed as read, 15 characters from position
                                // 586.
                                FV.DIC = s_dic;
                                FV.DesetinnychMistZaokrohleni = 2;
                                // Positions 533-572 become the description; prices are without VAT
                                // for this source.
                                FV.Popis = s_csvrade.Substring(533, 40);
                                FV.JsouCenySDPH = false;

                                string koduhrady = "PRE";
                                if (s_cispoluctu == "H")
                                {
                                    koduhrady = "HOT";
                                }
                                FV.ZpusobUhrady = (from x in DP.Query<ZpusobUhrady>() where x.Kod == koduhrady select x).FirstOrDefault();

                                // The due date is set only when the ledger item exists.
                                if (FV.PohybSaldokonta?.PolozkaSalda != null)
                                {
                                    FV.PohybSaldokonta.PolozkaSalda.DatumSplatnosti = Convert.ToDateTime(s_datum_splat);
                                }

                                // Amount fields are 11 characters each and parsed with TryParse
                                // under the current culture; a field that does not parse becomes
                                // 0.
                                string sMena = s_csvrade.Substring(345, 3);
                                decimal.TryParse(s_csvrade.Substring(195, 11), out var celkem0);
                                decimal.TryParse(s_csvrade.Substring(172, 11), out var celkem12);
                                decimal.TryParse(s_csvrade.Substring(184, 11), out var dph12);
                                decimal.TryParse(s_csvrade.Substring(149, 11), out var celkem21);
                                decimal.TryParse(s_csvrade.Substring(161, 11), out var dph21);
                                decimal.TryParse(s_csvrade.Substring(267, 11), out var vTuzemsku);
                                decimal.TryParse(s_csvrade.Substring(291, 11), out var doEU);
                                decimal.TryParse(s_csvrade.Substring(125, 11), out var celkemZaFakturu);

                                // Without a currency code the rate stays 1 and amounts are taken
                                // as they are.
                                decimal kurz = 1.0M;
                                if (!string.IsNullOrWhiteSpace(sMena))
                                {
                                    Mena meny = (from a in DP.Query<Mena>() where a.Kod == sMena select a).FirstOrDefault();
                                    FV.Mena = meny;

                                    // The exchange rate is read from position 350; a zero or
                                    // unparsable rate falls back to 1 so the divisions below never
                                    // divide by zero.
                                    decimal.TryParse(s_csvrade.Substring(350, 11), out kurz);
                                    if (kurz == 0)
                                    {
                                        kurz = 1.0M;
                                    }

                                    FV.KurzMeny = Convert.ToSingle(kurz);

                                    // With a currency, the invoice total is re-read from position
                                    // 362 and overrides the one from position 125.
                                    decimal.TryParse(s_csvrade.Substring(362, 11), out celkemZaFakturu);
                                }

                                // Band amounts are divided by the rate and rounded to two places,
                                // e.g. 2420 at a rate of 24.2 gives 100.00.
                                celkem0 = AXMath.Round(celkem0 / kurz, 2);
                                celkem12 = AXMath.Round(celkem12 / kurz, 2);
                                dph12 = AXMath.Round(dph12 / kurz, 2);
                                celkem21 = AXMath.Round(celkem21 / kurz, 2);
                                dph21 = AXMath.Round(dph21 / kurz, 2);
                                vTuzemsku = AXMath.Round(vTuzemsku / kurz, 2);
                                doEU = AXMath.Round(doEU / kurz, 2);

                                // 604000 is the account for a band not split into domestic and EU
                                // parts; the flag at position 418 selects the VAT regime.
                                string s_ucetStr = "604000";
                                string spoluctu = s_csvrade.Substring(418, 1);
                                int kodDPHklasik = 0;
                                SkupinaDPH SDPH = null;

                                // "T" is a domestic invoice; each non-zero band (the one labelled
                                // 12, the one labelled 21 and the zero band) gets its own VAT
                                // group and lines.
                                if (spoluctu == "T")
                                {
                                    FV.MistoPlneni = MistoPlneniDPHEnum.Tuzemsko;

                                    if (celkem12 != 0)
                                    {
                                        kodDPHklasik = (int)ESKDPHSKUPINAKod.Snizena;
                                        SDPH = (from x in DP.Query<SkupinaDPH>()
                                                where x.DanSkupWinklasik == kodDPHklasik && x.NabizetProProdej
                                                select x).FirstOrDefault();
                                        // When a band equals the domestic plus EU amounts, it is
                                        // split into a 601000 line for the domestic part and a
                                        // 604000 line for the EU part, skipping zero parts. E.g.
                                        // band 100 with domestic 60 and EU 40 gives lines of 60
                                        // and 40; otherwise one 604000 line carries the whole
                                        // band.
                                        if (celkem12 == vTuzemsku + doEU)
                                        {
                                            if (vTuzemsku != 0)
                                            {
                                                RadekFakturyVystavene RFV = new RadekFakturyVystavene(DP);
                                                FV.Radky.Add(RFV);
                                                RFV.Castka = vTuzemsku;
                                                RFV.SkupinaDPH = SDPH;
                                                RFV.Ucet = (from a in DP.Query<Ucet>() where a.Kod == "601000" select a).FirstOrDefault();

                                                RFV.Stredisko = SP;
                                                RFV.Cinnost = CN;
                                            }
                                            if (doEU != 0)
                                            {
                                                RadekFakturyVystavene RFV1 = new RadekFakturyVystavene(DP);
                                                FV.Radky.Add(RFV1);
                                                RFV1.Castka = doEU;
                                                RFV1.SkupinaDPH = SDPH;
                                                RFV1.Ucet = (from a in DP.Query<Ucet>() where a.Kod == "604000" select a).FirstOrDefault();

                                                RFV1.Stredisko = SP;
                                                RFV1.Cinnost = CN;
                                            }
                                        }
                                        else
                                        {
                                            // Single line for the whole band on the default
                                            // account.
                                            RadekFakturyVystavene RFV2 = new RadekFakturyVystavene(DP);
                                            FV.Radky.Add(RFV2);
                                            RFV2.Castka = celkem12;
                                            RFV2.SkupinaDPH = SDPH;
                                            RFV2.Ucet = (from a in DP.Query<Ucet>() where a.Kod == s_ucetStr select a).FirstOrDefault();
                                            RFV2.Cinnost = CN;
                                            RFV2.Stredisko = SP;
                                        }
                                    }

                                    // Same split rule for the band mapped to Zakladni.
                                    if (celkem21 != 0)
                                    {
                                        kodDPHklasik = (int)ESKDPHSKUPINAKod.Zakladni;
                                        SDPH = (from x in DP.Query<SkupinaDPH>()
                                                where x.DanSkupWinklasik == kodDPHklasik && x.NabizetProProdej
                                                select x).FirstOrDefault();
                                        if (celkem21 == vTuzemsku + doEU)
                                        {
                                            if (vTuzemsku != 0)
                                            {
                                                RadekFakturyVystavene RFV = new RadekFakturyVystavene(DP);
                                                FV.Radky.Add(RFV);
                                                RFV.Castka = vTuzemsku;
                                                RFV.SkupinaDPH = SDPH;
                                                RFV.Ucet = (from a in DP.Query<Ucet>() where a.Kod == "601000" select a).FirstOrDefault();
                                                RFV.Stredisko = SP;
                                                RFV.Cinnost = CN;
                                            }
                                            if (doEU != 0)
                                            {
                                                RadekFakturyVystavene RFV1 = new RadekFakturyVystavene(DP);
                                                FV.Radky.Add(RFV1);
                                                RFV1.Castka = doEU;
                                                RFV1.SkupinaDPH = SDPH;
                                                RFV1.Ucet = (from a in DP.Query<Ucet>() where a.Kod == "604000" select a).FirstOrDefault();
                                                RFV1.Stredisko = SP;
                                                RFV1.Cinnost = CN;
                                            }
                                        }
                                        else
                                        {
                                            RadekFakturyVystavene RFV2 = new RadekFakturyVystavene(DP);
                                            FV.Radky.Add(RFV2);
                                            RFV2.Castka = celkem21;
                                            RFV2.SkupinaDPH = SDPH;
                                            RFV2.Ucet = (from a in DP.Query<Ucet>() where a.Kod == s_ucetStr select a).FirstOrDefault();
                                            RFV2.Cinnost = CN;
                                            RFV2.Stredisko = SP;
                                        }
                                    }

                                    // Same split rule for the zero band, mapped to DaneMimoSystem.
                                    if (celkem0 != 0)
                                    {
                                        kodDPHklasik = (int)ESKDPHSKUPINAKod.DaneMimoSystem;
                                        SDPH = (from x in DP.Query<SkupinaDPH>()
                                                where x.DanSkupWinklasik == kodDPHklasik && x.NabizetProProdej
                                                select x).FirstOrDefault();
                                        if (celkem0 == vTuzemsku + doEU)
                                        {
                                            if (vTuzemsku != 0)
                                            {
                                                RadekFakturyVystavene RFV = new RadekFakturyVystavene(DP);
                                                FV.Radky.Add(RFV);
                                                RFV.Castka = vTuzemsku;
                                                RFV.SkupinaDPH = SDPH;
                                                RFV.Ucet = (from a in DP.Query<Ucet>() where a.Kod == "601000" select a).FirstOrDefault();
                                                RFV.Stredisko = SP;
                                                RFV.Cinnost = CN;
                                            }
                                            if (doEU != 0)
                                            {
                                                RadekFakturyVystavene RFV1 = new RadekFakturyVystavene(DP);
                                                FV.Radky.Add(RFV1);
                                                RFV1.Castka = doEU;
                                                RFV1.SkupinaDPH = SDPH;
                                                RFV1.Ucet = (from a in DP.Query<Ucet>() where a.Kod == "604000" select a).FirstOrDefault();
                                                RFV1.Stredisko = SP;
                                                RFV1.Cinnost = CN;
                                            }
                                        }
                                        else
                                        {
                                            RadekFakturyVystavene RFV2 = new RadekFakturyVystavene(DP);
                                            FV.Radky.Add(RFV2);
                                            RFV2.Castka = celkem0;
                                            RFV2.SkupinaDPH = SDPH;
                                            RFV2.Ucet = (from a in DP.Query<Ucet>() where a.Kod == s_ucetStr select a).FirstOrDefault();
                                            RFV2.Cinnost = CN;
                                            RFV2.Stredisko = SP;
                                        }
                                    }
                                }
                                else if (spoluctu == "E")
                                {
                                    // "E" marks an EU supply; only the band labelled 21 is
                                    // imported, with group NeosvobozenoVEU, and other bands create
                                    // no lines.
                                    FV.MistoPlneni = MistoPlneniDPHEnum.EU;

                                    if (celkem21 != 0)
                                    {
                                        kodDPHklasik = (int)ESKDPHSKUPINAKod.NeosvobozenoVEU;
                                        SDPH = (from x in DP.Query<SkupinaDPH>()
                                                where x.DanSkupWinklasik == kodDPHklasik && x.NabizetProProdej
                                                select x).FirstOrDefault();
                                        if (celkem21 == vTuzemsku + doEU)
                                        {
                                            if (vTuzemsku != 0)
                                            {
                                                RadekFakturyVystavene RFV = new RadekFakturyVystavene(DP);
                                                FV.Radky.Add(RFV);
                                                RFV.Castka = vTuzemsku;
                                                RFV.SkupinaDPH = SDPH;
                                                RFV.Ucet = (from a in DP.Query<Ucet>() where a.Kod == "601000" select a).FirstOrDefault();
                                                RFV.Stredisko = SP;
                                                RFV.Cinnost = CN;
                                            }
                                            if (doEU != 0)
                                            {
                                                RadekFakturyVystavene RFV1 = new RadekFakturyVystavene(DP);
                                                FV.Radky.Add(RFV1);
                                                RFV1.Castka = doEU;
                                                RFV1.SkupinaDPH = SDPH;
                                                RFV1.Ucet = (from a in DP.Query<Ucet>() where a.Kod == "604000" select a).FirstOrDefault();
                                                RFV1.Stredisko = SP;
                                                RFV1.Cinnost = CN;
                                            }
                                        }
                                        else
                                        {
                                            RadekFakturyVystavene RFV2 = new RadekFakturyVystavene(DP);
                                            FV.Radky.Add(RFV2);
                                            RFV2.Castka = celkem21;
                                            RFV2.SkupinaDPH = SDPH;
                                            RFV2.Ucet = (from a in DP.Query<Ucet>() where a.Kod == s_ucetStr select a).FirstOrDefault();
                                            RFV2.Cinnost = CN;
                                            RFV2.Stredisko = SP;
                                        }
                                    }
                                }
                                else if (spoluctu == "Z")
                                {
                                    // "Z" is also an EU supply but uses group DoVEU for the band
                                    // labelled 21; other bands create no lines. Any other flag
                                    // leaves the invoice without lines.
                                    FV.MistoPlneni = MistoPlneniDPHEnum.EU;
                                    if (celkem21 != 0)
                                    {
                                        kodDPHklasik = (int)ESKDPHSKUPINAKod.DoVEU;
                                        SDPH = (from x in DP.Query<SkupinaDPH>()
                                                where x.DanSkupWinklasik == kodDPHklasik && x.NabizetProProdej
                                                select x).FirstOrDefault();
                                        if (celkem21 == vTuzemsku + doEU)
                                        {
                                            if (vTuzemsku != 0)
                                            {
                                                RadekFakturyVystavene RFV = new RadekFakturyVystavene(DP);
                                                FV.Radky.Add(RFV);
                                                RFV.Castka = vTuzemsku;
                                                RFV.SkupinaDPH = SDPH;
                                                RFV.Ucet = (from a in DP.Query<Ucet>() where a.Kod == "601000" select a).FirstOrDefault();
                                                RFV.Stredisko = SP;
                                                RFV.Cinnost = CN;
                                            }
                                            if (doEU != 0)
                                            {
                                                RadekFakturyVystavene RFV1 = new RadekFakturyVystavene(DP);
                                                FV.Radky.Add(RFV1);
                                                RFV1.Castka = doEU;
                                                RFV1.SkupinaDPH = SDPH;
                                                RFV1.Ucet = (from a in DP.Query<Ucet>() where a.Kod == "604000" select a).FirstOrDefault();
                                                RFV1.Stredisko = SP;
                                                RFV1.Cinnost = CN;
                                            }
                                        }
                                        else
                                        {
                                            RadekFakturyVystavene RFV2 = new RadekFakturyVystavene(DP);
                                            FV.Radky.Add(RFV2);
                                            RFV2.Castka = celkem21;
                                            RFV2.SkupinaDPH = SDPH;
                                            RFV2.Ucet = (from a in DP.Query<Ucet>() where a.Kod == s_ucetStr select a).FirstOrDefault();
                                            RFV2.Cinnost = CN;
                                            RFV2.Stredisko = SP;
                                        }
                                    }
                                }

                                // Totals must be recalculated first, because the rounding below is
                                // the difference between the file total and the computed base plus
                                // VAT.
                                FV.PrepoctiDoklad();
                                //aplikuj zaokrouhlení na celkovou částku faktury
                                decimal zaokrouhleni = celkemZaFakturu - (FV.CastkaBezDPH + FV.CastkaDPH);
                                // Rounding is set only when the totals differ, e.g. file total
                                // 121.00 and computed 100.00 + 20.99 give 0.01.
                                if (zaokrouhleni != 0)
                                {
                                    FV.CastkaZaokrouhleni = zaokrouhleni;
                                }
                            }
                            catch (Exception e)
                            {
                                // An exception counts an error and sets ipotizemi, which stops the
                                // loop after rollback.
                                protokol = protokol + string.Format("Neočekávaná chyba{1}{0}", e.ToStringAdv(), Environment.NewLine);
                                ok = false;
                                polozkaSPotizemi = true;
                                ipotizemi = true;
                                chybastr = e.Message;
                                pocetvchyb = pocetvchyb + 1;
                            }

                            // A successful save counts the invoice as loaded; a failed save counts
                            // an error.
                            if (!polozkaSPotizemi)
                            {
                                if (DP.Ulozit())
                                {
                                    protokol = protokol + string.Format("FV {0} - OK{1}", cisloFaktury, Environment.NewLine);
                                    pocetvporarku = pocetvporarku + 1;
                                }
                                else
                                {
                                    pocetvchyb = pocetvchyb + 1;
                                    protokol = protokol + string.Format("FV {0} - Chyba při uložení dokladu{1}     {2}{1}", cisloFaktury, Environment.NewLine, DP.Exception?.Message);
                                    polozkaSPotizemi = true;
                                }
                            }
                            else
                            {
                                // Records reaching this branch are rolled back and logged; only an
                                // exception ends the loop.
                                ok = false;
                                DP.Prerusit(false);
                                protokol = protokol + string.Format("FV {0} - chyba:{1}{2}", cisloFaktury, chybastr, Environment.NewLine);
                                if (ipotizemi)
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
                // The summary uses the line count minus 3 as the total, not the number of "VF"
                // records.
                protokol = protokol + string.Format("{0}Celkem faktur v souboru {1}{0}Nahráno {2}{0}Chyba {3}", Environment.NewLine, intpocetFaktur, pocetvporarku, pocetvchyb);
            }
            catch (Exception e)
            {
                // Outer errors, such as a missing file or a short line, are written to protokol
                // and end the import.
                protokol = protokol + string.Format("Neočekávaná chyba v úloze:{1}{0}{1}{1}", e.ToStringAdv(), Environment.NewLine);
                ok = false;
            }

            protokol = protokol + Environment.NewLine + "Konec importu faktur v " + DateTime.Now;

            return ok;
        }

        /// <summary>
        /// Imports or updates companies from a fixed-width text file in code page 1250, matching by
        /// ICO. All changes share one DatovyProstor and are saved together at the end, so any
        /// exception leaves nothing saved.
        /// </summary>
        public static void ImportFiremzZentenix(string jmenoSOuboruFirmy, ref string protokol)
        {
            SupervisorCore.ShowWaitWindow("Probíhá import firem z ZENTENIX", null);
            protokol = "Začátek importu firem v " + DateTime.Now + Environment.NewLine + Environment.NewLine;
            try
            {
                // A single DatovyProstor covers the whole file, so the companies are saved in one
                // Ulozit call after the loop.
                using (DatovyProstor DP = new DatovyProstor(nameof(Subjekt), false))
                {
                    DP.SuspendAfterSaved = true;
                    int poradi = 0;

                    // The first two lines are headers; the remaining count feeds the progress
                    // text.
                    string[] csv_file = File.ReadAllLines(jmenoSOuboruFirmy, Encoding.GetEncoding(1250));
                    int intpocetPrijemek = csv_file.Count() - 2;

                    foreach (string s_csvrade in csv_file)
                    {
                        poradi = poradi + 1;
                        if (poradi <= 2) //skipnuti nadpisu
                        {
                            continue;
                        }
                        SupervisorCore.ShowWaitWindow(string.Format("Probíhá import firem {0}/{1}", (poradi - 2), intpocetPrijemek), null);
                        // ICO is 11 characters from position 13, used untrimmed both for the
                        // lookup and for a new company.
                        string s_ico = s_csvrade.Substring(13, 11);

                        if (!string.IsNullOrWhiteSpace(s_ico))
                        {
                            Firma FIRMA = (from x in DP.Query<Firma>()
                                           where x.Ico == s_ico
                                           select x).FirstOrDefault();
                            // A company is created when no Firma has this ICO; existing companies
                            // are updated in place.
                            if (FIRMA == null)
                            {
                                FIRMA = new Firma(DP.Session) { Ico = s_ico };
                            }
                            // DIC is overwritten on every run, untrimmed.
                            FIRMA.Dic = s_csvrade.Substring(25, 15);

                            // Contact data lives on the default binding; a company without one
                            // gets a new binding that points to itself as both parent and child.
                            VazbaOsoby Vazba = FIRMA.VychoziVazba;
                            if (Vazba == null)
                            {
                                Vazba = new VazbaOsoby(FIRMA.Session) { Nadsubjekt = FIRMA, Podsubjekt = FIRMA };
                                FIRMA.VychoziVazba = Vazba;
                            }

                            if (Vazba != null)
                            {
                                // Name, street, town and postcode are trimmed; contacts are
                                // written only when present.
                                FIRMA.Nazev = s_csvrade.Substring(44, 60).Trim();

                                string ulice = s_csvrade.Substring(105, 60).Trim();
                                string obec = s_csvrade.Substring(166, 30).Trim();
                                string psc = s_csvrade.Substring(197, 5).Trim();

                                // Phone and e-mail create their holder objects on demand and
                                // overwrite the stored values.
                                string s_telefon = s_csvrade.Substring(216, 24).Trim();
                                string s_email = s_csvrade.Substring(241, 40).Trim();
                                if (!string.IsNullOrWhiteSpace(s_telefon))
                                {
                                    if (Vazba.Telefon1 == null)
                                        Vazba.Telefon1 = new Telefon(DP.Session);
                                    Vazba.Telefon1.Cislo = s_telefon;
                                }
                                if (!string.IsNullOrWhiteSpace(s_email))
                                {
                                    if (Vazba.Email == null)
                                        Vazba.Email = new ElektronickaAdresa(DP.Session);
                                    Vazba.Email.Email = s_email;
                                }
                                // The address is written only when the town is non-blank; street
                                // and postcode then overwrite the stored ones even if empty.
                                if (!string.IsNullOrWhiteSpace(obec))
                                {
                                    if (Vazba.Sidlo == null)
                                        Vazba.Sidlo = new PostovniAdresa(DP.Session);
                                    Vazba.Sidlo.Ulice = ulice;
                                    Vazba.Sidlo.PSC = psc;
                                    Vazba.Sidlo.Obec = obec;
                                }
                            }

                        }
                    }

                    // The count reported is every data line after the headers, including lines
                    // with a blank ICO that changed nothing; a failed save adds no message.
                    if (DP.Ulozit())
                    {
                        protokol = protokol + string.Format("Načteno {0} firem{1}", (poradi - 2), Environment.NewLine);
                    }
                }
            }
            catch (Exception e)
            {
                // An exception anywhere, for example a line shorter than a read position, is
                // reported and nothing is saved.
                protokol = protokol + string.Format("Neočekávaná chyba{1}{0}", e.ToStringAdv(), Environment.NewLine);
            }
            protokol = protokol + "Konec importu firem v " + DateTime.Now;
        }

        /// <summary>
        /// Imports rent invoices from a CSV file where each row with a supplier name, flat number
        /// and block number becomes one invoice dated on a single accounting date read from the
        /// file. Invoices are identified by a variable symbol built from flat, block, year and
        /// month. Returns false on any failure or duplicate.
        /// </summary>
        public static bool ImportFakturzASES(string jmenoSouborHlavicky, int pocetFaktur, ref string protokol)
        {
            bool ok = true;
            bool polozkaSPotizemi = false;
            bool ipotizemi = false;
            string s_csvrade = "";
            int iradek = 0;

            SupervisorCore.ShowWaitWindow("Probíhá import faktur z Building manageru", null);
            protokol = "Začátek importu v " + DateTime.Now + Environment.NewLine + Environment.NewLine;

            try
            {
                // A missing file is reported through s_csvrade, which is appended to protokol at
                // the end.
                if (!File.Exists(jmenoSouborHlavicky))
                {
                    s_csvrade = string.Format("Nenalezen soubor s fakturami {0}", jmenoSouborHlavicky);
                    ok = false;
                }
                else
                {
                    // The CSV is read as a spreadsheet with code page 1250 and no encoding
                    // detection.
                    DevExpress.Spreadsheet.Workbook wb = new DevExpress.Spreadsheet.Workbook();
                    wb.Options.Import.Csv.AutoDetectEncoding = false;
                    wb.Options.Import.Csv.Encoding = Encoding.GetEncoding(1250);
                    wb.LoadDocument(jmenoSouborHlavicky, DevExpress.Spreadsheet.DocumentFormat.Csv);
                    DevExpress.Spreadsheet.Worksheet ws = wb.Worksheets[0];

                    if (ws != null)
                    {
                        // The accounting date is taken from cell row 1, column 5 and applies to
                        // every invoice in the file.
                        var bunkaDatumUctovani = ws.Cells[1, 5].Value;
                        DateTime? uctovaciDatum = null;
                        if (bunkaDatumUctovani.IsText && bunkaDatumUctovani.TextValue != null)
                        {
                            string datumUctovaniStr = bunkaDatumUctovani.TextValue;
                            string ucetniDatumStr = "";
                            // The text is parsed only when its first dot is at index 2, i.e. a
                            // two-digit day followed by a dot; DateTime.Parse then uses the
                            // current culture.
                            if (datumUctovaniStr.IndexOf(".") == 2)
                            {
                                ucetniDatumStr = datumUctovaniStr;
                                uctovaciDatum = DateTime.Parse(ucetniDatumStr);
                            }
                        }

                        // Without a valid accounting date the method returns false before the log
                        // is built.
                        if (uctovaciDatum == null)
                        {
                            s_csvrade = "Chybna struktura CSV";
                            return false;
                        }

                        DateTime ucetniDatum = (DateTime)uctovaciDatum;
                        int ucetniRok = ucetniDatum.Year;
                        int ucetniMesic = ucetniDatum.Month;

                        int pocetProCteni = 0;
                        int s_bloknum = 0;
                        int s_cisbytu = 0;
                        string s_dodavatel = "";
                        string chyby = "";
                        // Rows 1 to 9999 are scanned; rows lacking any of supplier, flat or block
                        // are ignored.
                        for (int x_csv = 1; x_csv < 10000; x_csv++)
                        {
                            s_dodavatel = GetCellValue<string>(ws.Cells[x_csv, 0].Value);
                            s_cisbytu = 0;
                            // Flat and block numbers may be text or numeric cells; non-numeric
                            // text throws and ends the import through the outer catch.
                            var bunkaCisloBytu = ws.Cells[x_csv, 8].Value;
                            if (bunkaCisloBytu.IsText)
                            {
                                s_cisbytu = Convert.ToInt32(bunkaCisloBytu.TextValue);
                            }
                            else if (bunkaCisloBytu.IsNumeric)
                            {
                                s_cisbytu = Convert.ToInt32(bunkaCisloBytu.NumericValue);
                            }
                            s_bloknum = 0;
                            var bunkaNumBloku = ws.Cells[x_csv, 9].Value;
                            if (bunkaNumBloku.IsText)
                            {
                                s_bloknum = Convert.ToInt32(bunkaNumBloku.TextValue);
                            }
                            else if (bunkaNumBloku.IsNumeric)
                            {
                                s_bloknum = Convert.ToInt32(bunkaNumBloku.NumericValue);
                            }
                            chyby = "";

                            if (!string.IsNullOrWhiteSpace(s_dodavatel) && s_cisbytu > 0 && s_bloknum > 0)
                            {
                                // Apostrophes are removed from the supplier name.
                                s_dodavatel = s_dodavatel.Replace("'", "");
                                string s_cis_orig = s_cisbytu.ToString().PadLeft(4, '0') + s_bloknum.ToString().PadLeft(2, '0');
                                // Flat padded to 4 digits, block to 2, last two digits of the year
                                // and month padded to 2. E.g. flat 12, block 3, month 5 give
                                // "001203" and a variable symbol "001203YY05", YY being the year's
                                // last two digits.
                                string s_VS = s_cisbytu.ToString().PadLeft(4, '0') + s_bloknum.ToString().PadLeft(2, '0') + ucetniRok.ToString().Substring(2, 2) + ucetniMesic.ToString().PadLeft(2, '0');
                                // Columns 4 and 5 are joined with " - " and included in the
                                // description text.
                                string s_castkaBrutto = GetCellValue<string>(ws.Cells[x_csv, 4].Value) + " - " + GetCellValue<string>(ws.Cells[x_csv, 5].Value);
                                string s_popis = string.Format("Nájemné byt {0}/{1} za {2}", s_cisbytu, s_bloknum, s_castkaBrutto);

                                pocetProCteni++;
                                SupervisorCore.ShowWaitWindow(string.Format("Probíhá import faktur ASES {0}/{1}", pocetProCteni, pocetFaktur), null);
                                // One DatovyProstor per invoice.
                                using (DatovyProstor DP = new DatovyProstor(nameof(FakturaVystavena), false))
                                {
                                    polozkaSPotizemi = false;
                                    try
                                    {
                                        //naplnění hlavičky faktury
                                        DataInfo datainfoFV = SupervisorKlasikCore.DejDataInfo(typeof(FakturaVystavena), DP.Session);

                                        FakturaVystavena FV = null;

                                        // Only series O2 of the issued-invoice type whose
                                        // accounting year contains the accounting date is used.
                                        RadaDokladu radFV = (from x in DP.Query<RadaDokladu>()
                                                             where x.TypDokladu != null && x.TypDokladu == datainfoFV && x.Rada == "O2" && x.UcetniRok.DatumOd <= uctovaciDatum && x.UcetniRok.DatumDo >= uctovaciDatum
                                                             select x).FirstOrDefault();

                                        if (radFV == null)
                                        {
                                            chyby = chyby + string.Format("Nenalezena řada faktur O2 pro datum {0}", ucetniDatum);
                                            ok = false;
                                            polozkaSPotizemi = true;
                                        }
                                        else if ((from x in DP.Query<FakturaVystavena>()
                                                  where x.Rada.Oid == radFV.Oid && x.DUZP == ucetniDatum && x.VariabilniSymbol == s_VS
                                                  select x).Any())
                                        {
                                            // An invoice with the same series, DUZP and variable
                                            // symbol counts as a duplicate, so repeating the
                                            // import for the same month adds nothing.
                                            polozkaSPotizemi = true;
                                            chyby = chyby + string.Format("Faktura s VS {0} ke dni {1} v ERP již existuje", s_VS, ucetniDatum);
                                        }
                                        else
                                        {
                                            // The number is passed as 0 to Poridit instead of a
                                            // number from the file.
                                            FV = Doklad.Poridit<FakturaVystavena>(radFV, 0);
                                            if (FV != null)
                                            {
                                                FV.DatumPorizeni = ucetniDatum;
                                                FV.Datum = ucetniDatum;
                                                FV.DUZP = ucetniDatum;
                                                // The 6-digit flat and block code is stored in the
                                                // ICO field and used to look up a Firma with that
                                                // value.
                                                FV.Ico = s_cis_orig;

                                                if (!string.IsNullOrWhiteSpace(FV.Ico))
                                                {
                                                    Firma subjFirma = (from x in DP.Query<Firma>()
                                                                       where x.Ico == FV.Ico
                                                                       select x).FirstOrDefault();
                                                    if (subjFirma != null)
                                                    {
                                                        FV.Subjekt = subjFirma;
                                                    }
                                                }

                                                FV.PravniSubjektJmeno = s_dodavatel;

                                                FV.MistoPlneni = MistoPlneniDPHEnum.Tuzemsko;
                                                FV.VariabilniSymbol = s_VS;

                                                string koduhrady = "PRE";
                                                // Whole-number rounding and payment by transfer.
                                                FV.DesetinnychMistZaokrohleni = 0;
                                                FV.ZpusobUhrady = (from x in DP.Query<ZpusobUhrady>() where x.Kod == koduhrady select x).FirstOrDefault();

                                                PolozkaSaldokonta psal = FV.PohybSaldokonta.PolozkaSalda;
                                                if (psal != null)
                                                {
                                                    // The due date is 19 days after the accounting date.
                                                    psal.DatumSplatnosti = ucetniDatum.AddDays(19);
                                                }

                                                FV.Popis = s_popis;

                                                // Each invoice gets one line with quantity 1 and
                                                // price equal to the amount in column 1, group code
                                                // POB and account 602700.
                                                RadekFakturyVystavene radek = new RadekFakturyVystavene(DP);
                                                decimal zakladDani = 0;
                                                var bunkaBrutto = ws.Cells[x_csv, 1].Value;
                                                if (bunkaBrutto.IsText)
                                                {
                                                    zakladDani = Convert.ToDecimal(bunkaBrutto.TextValue);
                                                }
                                                else if (bunkaBrutto.IsNumeric)
                                                {
                                                    zakladDani = Convert.ToDecimal(bunkaBrutto.NumericValue);
                                                }

                                                radek.Text = s_popis;
                                                radek.Mnozstvi = 1;
                                                radek.Cena = zakladDani;
                                                radek.Castka = zakladDani;
                                                radek.SkupinaDPH = (from x in DP.Query<SkupinaDPH>()
                                                                    where x.Kod == "POB"
                                                                    select x).FirstOrDefault();
                                                radek.Ucet = (from x in DP.Query<Ucet>()
                                                              where x.Kod == "602700"
                                                              select x).FirstOrDefault();
                                                FV.Radky.Add(radek);
                                            }
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        // The message first gets the full exception text and is
                                        // then replaced by e.Message only; ipotizemi stops the
                                        // loop after rollback.
                                        chyby = chyby + string.Format("{0}", e.ToStringAdv());
                                        ok = false;
                                        polozkaSPotizemi = true;
                                        ipotizemi = true;
                                        chyby = e.Message;
                                    }

                                    // Saved invoices are counted in iradek, which feeds the
                                    // closing summary.
                                    if (!polozkaSPotizemi)
                                    {
                                        if (DP.Ulozit())
                                        {
                                            protokol = protokol + string.Format("VS {0} - OK{1}", s_VS, Environment.NewLine);
                                            iradek++;
                                        }
                                        else
                                        {
                                            chyby = string.Format("VS {0} - chyba při uložení  - {1}", s_VS, DP.Exception?.Message);
                                            polozkaSPotizemi = true;
                                        }
                                    }

                                    // Duplicates, missing series and failed saves are rolled back
                                    // and logged; only exceptions end the loop.
                                    if (polozkaSPotizemi)
                                    {
                                        ok = false;
                                        DP.Prerusit(false);
                                        protokol = protokol + string.Format("VS {0} - chyba při tvorbě:{1}{2}", s_VS, chyby, Environment.NewLine);
                                        if (ipotizemi)
                                        {
                                            break;
                                        }
                                    }
                                }
                            }
                            // Each row's error text is also collected in s_csvrade, which is
                            // appended to protokol after the loop.
                            if (!string.IsNullOrWhiteSpace(chyby))
                            {
                                s_csvrade = s_csvrade + chyby + Environment.NewLine;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Outer errors end the import and are logged through s_csvrade.
                s_csvrade = s_csvrade + "Neočekávaná chyba " + e.ToStringAdv();
                ok = false;
            }

            protokol = protokol + s_csvrade;
            protokol = protokol + string.Format("{0}Konec importu v {1} - načteno {2} faktur", Environment.NewLine, DateTime.Now, iradek);

            return ok;
        }

        public static bool ImportFakturXMLGardeTia(string jmenoSOuboruXML, ref string protokol)
        {
            // Delegates to BLFaktury with null as the last argument.
            return BLFaktury.ImportFakturXMLGardeTia(jmenoSOuboruXML, ref protokol, null);
        }

        public static Task<BLFaktury.ImportResult> ImportFakturXMLPohoda(List<int> cislaFV, string jmenoSOuboruXML, bool prepsat, FakturaImportConfig configObject, VatMappingConfig vatConfig)
        {
            // Delegates to BLFaktury.ImportFakturXMLPohoda_new and returns its task without
            // awaiting it.
            return BLFaktury.ImportFakturXMLPohoda_new(cislaFV, jmenoSOuboruXML, prepsat, configObject, vatConfig, null);
        }


        #region Akce

        /// <summary>
        /// Builds the context menu on top of the base menu: an export submenu for forms showing
        /// issued invoices, credit-note actions for the invoice book and invoice detail, and card
        /// payment.
        /// </summary>
        public override List<AXMenuItem> DejMenuAkci(IAXInteractive proPrvek)
        {
            List<AXMenuItem> menu = base.DejMenuAkci(proPrvek);

            // The export submenu is added only for FormData whose data type is FakturaVystavena.
            FormData fd = proPrvek.Form as FormData;
            if (fd != null)
            {
                if (fd.DataType == typeof(FakturaVystavena))
                {
                    // export
                    AXMenu mExport = new AXMenu(proPrvek.Form, "exporty");
                    mExport.Caption = "Export";
                    mExport.ImageName = "Export";
                    mExport.Enabled = true;

                    AXMenuButton ExportISDOC = new AXMenuButton(proPrvek.Form, "exportisdoc");
                    ExportISDOC.Caption = "Export do ISDOC";
                    ExportISDOC.Enabled = true;
                    ExportISDOC.ImageName = "Export";
                    // Each export button shares the same ShowMode flags.
                    ExportISDOC.ShowMode = AXMenuItem.MenuShowModeEnum.ByUser | AXMenuItem.MenuShowModeEnum.ByDataSpace | AXMenuItem.MenuShowModeEnum.ByTask | AXMenuItem.MenuShowModeEnum.ByForm;
                    ExportISDOC.Clicked += Exportisdoc_Clicked;
                    mExport.Items.Add(ExportISDOC);

                    AXMenuButton ExportEDI = new AXMenuButton(proPrvek.Form, "exportisdoc");
                    ExportEDI.Caption = "Export do EDI";
                    ExportEDI.Enabled = true;
                    ExportEDI.ImageName = "Export";
                    ExportEDI.ShowMode = AXMenuItem.MenuShowModeEnum.ByUser | AXMenuItem.MenuShowModeEnum.ByDataSpace | AXMenuItem.MenuShowModeEnum.ByTask | AXMenuItem.MenuShowModeEnum.ByForm;
                    ExportEDI.Clicked += ExportEDI_Clicked;
                    mExport.Items.Add(ExportEDI);

                    AXMenuButton ExportenahradnihoPlneni = new AXMenuButton(proPrvek.Form, "exportEvidencenahradnihoPlneni");
                    ExportenahradnihoPlneni.Caption = SupervisorCore.Translate("Export Evidence náhradního plnění");
                    ExportenahradnihoPlneni.Enabled = true;
                    ExportenahradnihoPlneni.ImageName = "Export";
                    ExportenahradnihoPlneni.ShowMode = AXMenuItem.MenuShowModeEnum.ByUser | AXMenuItem.MenuShowModeEnum.ByDataSpace | AXMenuItem.MenuShowModeEnum.ByTask | AXMenuItem.MenuShowModeEnum.ByForm;
                    ExportenahradnihoPlneni.Clicked += ExportEvidencenahradnihoPlneni_Clicked;
                    mExport.Items.Add(ExportenahradnihoPlneni);
                    
                    AXMenuButton ExportPOHODA = new AXMenuButton(proPrvek.Form, "exportisdoc");
                    ExportPOHODA.Caption = "Export do POHODY";
                    ExportPOHODA.Enabled = true;
                    ExportPOHODA.ImageName = "Export";
                    ExportPOHODA.ShowMode = AXMenuItem.MenuShowModeEnum.ByUser | AXMenuItem.MenuShowModeEnum.ByDataSpace | AXMenuItem.MenuShowModeEnum.ByTask | AXMenuItem.MenuShowModeEnum.ByForm;
                    ExportPOHODA.Clicked += ExportPohoda_Clicked;
                    mExport.Items.Add(ExportPOHODA);

                    AXMenuButton exportExcel = new AXMenuButton(proPrvek.Form, "exportisdoc");
                    exportExcel.Caption = "Export do Excelu";
                    exportExcel.Enabled = true;
                    exportExcel.ImageName = "Export";
                    exportExcel.ShowMode = AXMenuItem.MenuShowModeEnum.ByUser | AXMenuItem.MenuShowModeEnum.ByDataSpace | AXMenuItem.MenuShowModeEnum.ByTask | AXMenuItem.MenuShowModeEnum.ByForm;
                    exportExcel.Clicked += ExportFakturEXCEL_Clicked;
                    mExport.Items.Add(exportExcel);

                    AXMenuButton exportCsv = new AXMenuButton(proPrvek.Form, "exportisdoc");
                    exportCsv.Caption = "Export do CSV";
                    exportCsv.Enabled = true;
                    exportCsv.ImageName = "Export";
                    exportCsv.ShowMode = AXMenuItem.MenuShowModeEnum.ByUser | AXMenuItem.MenuShowModeEnum.ByDataSpace | AXMenuItem.MenuShowModeEnum.ByTask | AXMenuItem.MenuShowModeEnum.ByForm;
                    exportCsv.Clicked += ExportFakturRadkoveCSV_Clicked;
                    mExport.Items.Add(exportCsv);

                    menu.Add(mExport);

                }
            }

            // Credit-note actions appear in the invoice book when it is not used as a lookup, and
            // in the invoice detail; the cast to FormData assumes the form is one.
            if ((proPrvek.Form.Task is KnihaFakturVystavenych && !((FormData)(object)proPrvek.Form).FormJakoHledacek)
                || (proPrvek.Form.Task is DokladFakturaVystavena))
            {
                AXMenuButton zapoctiDobropisu = new AXMenuButton(proPrvek.Form, "zapoctiDobropis");
                // The caption is singular in the detail and plural in the book.
                zapoctiDobropisu.Caption = (proPrvek.Form.Task is DokladFakturaVystavena) ? "Započíst dobropis" : "Započíst dobropisy";
                zapoctiDobropisu.Enabled = true;
                zapoctiDobropisu.ImageName = "Currency";
                zapoctiDobropisu.Clicked += ZapoctiDobropis_Clicked;
                zapoctiDobropisu.BeginGroup = true;
                menu.Add(zapoctiDobropisu);
            }

            if ((proPrvek.Form.Task is KnihaFakturVystavenych && !((FormData)(object)proPrvek.Form).FormJakoHledacek)
               || (proPrvek.Form.Task is DokladFakturaVystavena))
            {
                AXMenuButton vystavDobropis = new AXMenuButton(proPrvek.Form, "vystavDobropis");
                vystavDobropis.Caption = "Vystavit dobropis";
                vystavDobropis.Enabled = true;
                vystavDobropis.ImageName = "Undo";
                vystavDobropis.Clicked += VystavDobropis_Clicked;
                menu.Add(vystavDobropis);
            }

            // Card payment appears when the task is not the invoice book and the form is not a
            // lookup, or when it is the invoice detail.
            if ((((proPrvek.Form.Task is KnihaFakturVystavenych == false) && !((FormData)(object)proPrvek.Form).FormJakoHledacek) || (proPrvek.Form.Task is DokladFakturaVystavena)))
            {
                AXMenuButton zaplatitKartou = new AXMenuButton(proPrvek.Form, "zaplatitKartou");
                zaplatitKartou.Caption = "Zaplatit kartou";
                zaplatitKartou.Enabled = true;
                zaplatitKartou.ImageName = "Currency";
                zaplatitKartou.Clicked += ZaplatitKartou_Clicked;
                zaplatitKartou.BeginGroup = true;
                menu.Add(zaplatitKartou);
            }

            return menu;
        }


        /// <summary>
        /// Opens a new invoice detail prepared as a credit note to the first selected invoice.
        /// </summary>
        private void VystavDobropis_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (sender is AXMenuItem)
                {
                    AXMenuItem ai = (AXMenuItem)sender;
                    FormData fd = (FormData)(object)ai.Form;

                    // Nothing happens while the form is in edit mode.
                    if (fd is FormEditovatelneData && ((FormEditovatelneData)(object)ai.Form).StavEditace != TypPraceSDatyEnum.Zobrazeni)
                    {
                        return;
                    }

                    // Only the first selected key is used; with no selection First throws and the
                    // error is shown by the catch.
                    int klic = fd.SelectedDataObjects.Select(x => (int)x.Key).First();

                    SupervisorCore.ShowWaitWindow("Vystavuje se dobropis", null);

                    // The detail form comes from ChovaniAplikace; if it is not a
                    // FormDokladFakturaVystavena nothing opens.
                    FormDokladFakturaVystavena FDDP = ChovaniAplikace.DejFormDetailu(fd, typeof(FakturaVystavena)) as FormDokladFakturaVystavena;

                    if (FDDP != null)
                    {
                        // The original invoice key is handed to the detail before Poridit and
                        // Show.
                        FDDP.KlicPuvodniFVProDObropis = klic;

                        FDDP.Poridit();

                        FDDP.Show();
                    }
                }
            }
            catch (Exception ex)
            {
                SupervisorCore.ShowException(ex);
            }
            finally
            {
                SupervisorCore.HideWaitForm();
            }
        }


        /// <summary>
        /// Exports the focused invoice to an ISDOC file in a folder chosen by the user.
        /// </summary>
        private void Exportisdoc_Clicked(object sender, EventArgs e)
        {
            if (sender is IAXInteractive menuItem)
            {
                if (menuItem.Form is IAXFocusedDataProvider focusedForm)
                {
                    if (focusedForm.FocusedDataObject?.DataType == typeof(FakturaVystavena))
                    {
                        int oid;
                        if (focusedForm.FocusedDataObject.Key is int inKey)
                        {
                            oid = inKey;
  
                            using (Session s = SupervisorCore.GetSession())
                            {
                                // The default folder comes from CestaKSouboru with code
                                // isdoc_export, compared in lower case, else from the global
                                // export setting.
                                string cilovaCesta = (from cs in s.Query<CestaKSouboru>() where cs.Kod.ToLower() == "isdoc_export" select cs.Cesta).FirstOrDefault();

                                if (cilovaCesta == null)
                                    cilovaCesta = SupervisorKlasikCore.Nastaveni.Exporty;

                                bool vyplnitAPokracovat = false;
                                using (var f = new DialogUlozeniSouboru(null))
                                {
                                    f.ShowOKButton = true;
                                    f.IsNested = true;
                                    f.ShowOKButton = false;
                                    f.Cesta = cilovaCesta;
                                    f.KodCesty = "isdoc_export";
                                    f.ShowDialog();
                                    // The export runs only when the dialog is confirmed; the path
                                    // chosen there replaces the default.
                                    if (f.OK)
                                    {
                                        cilovaCesta = f.Cesta;
                                        vyplnitAPokracovat = true;
                                    }

                                }
                                if (vyplnitAPokracovat)
                                {
                                    try
                                    {
                                        // The signing certificate of the logged-in user is passed
                                        // to the export.
                                        var cert = AplikaceHelper.DejCertifikatPodpisu(Uzivatel.PrihlasenehyUzivatel);
                                        ISDOC.ExportFaktury(oid, cert, "cislo_faktury", cilovaCesta, null, focusedForm.FocusedDataObject as FakturaVystavena);
                                    }
                                    catch (Exception ex)
                                    {
                                        SupervisorCore.LogException(ex);
                                        SupervisorCore.ShowDialogMessage($"Export ISDOCu se nepodařil.", "ISDOC", SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Error);
                                    }
                                }

                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Exports the selected invoices to an XML batch in the folder resolved by DejCestuExportu.
        /// </summary>
        private async void ExportPohoda_Clicked(object sender, EventArgs e)
        {
            if (sender is AXMenuItem)
            {
                AXMenuItem ai = (AXMenuItem)sender;
                FormData fd = (FormData)(object)ai.Form;

                // Refuses to run while the form is in edit mode.
                if (fd is FormEditovatelneData && ((FormEditovatelneData)(object)ai.Form).StavEditace != TypPraceSDatyEnum.Zobrazeni)
                {
                    SupervisorCore.ShowDialogMessage("Nelze v režimu editace", "Export faktur do Pohody");
                    return;
                }

                // Keys are copied into an array before the session opens.
                int[] klice = fd.SelectedDataObjects.Select(x => (int)x.Key).ToArray();
                
                using (Session session = SupervisorCore.GetSession())
                {
                    // The company ICO falls back to an empty string when no program company
                    // exists.
                    string s_icoFirmy = (SupervisorKlasikCore.DejFirmuProgramu(session))?.Ico ?? "";
                    
                    string s_cesta = DejCestuExportu(session);
                    
                    if (string.IsNullOrEmpty(s_cesta))
                    {
                        SupervisorCore.ShowDialogMessage("Není vybranná cesta pro export xml souboru.", "Export faktur do Pohody");
                        return;
                    }

                    try
                    {
                        // Any exception from the export is reduced to a generic failure message.
                        await BLFaktury.ExportFakturPohodaDavka(s_icoFirmy, s_cesta, klice, session);
                        SupervisorCore.ShowDialogMessage("Export do XML Pohody byl dokončen.", "");
                    }
                    catch (Exception)
                    {
                        SupervisorCore.ShowDialogMessage("Export Pohoda xml se nepodařil.", "");
                    }
                }
            }

        }

        /// <summary>
        /// Returns the folder stored under code ExportFV_POHODA, or asks for one and stores it for
        /// later runs; returns null when the dialog is cancelled.
        /// </summary>
        private static string DejCestuExportu(Session sessionProCestu)
        {
            var cestaExportu = sessionProCestu.Query<CestaKSouboru>()
                .Where(x => x.Kod == "ExportFV_POHODA")
                .FirstOrDefault();
            // No stored path: the user is told where to configure it, then a folder dialog opens.
            if (cestaExportu == null)
            {
                SupervisorCore.ShowDialogMessage("Lze nastavit cestu v seznamu cest s kódem 'ExportFV_POHODA'.", "");
                using (var fld = new FolderBrowserDialog())
                {
                    if (fld.ShowDialog() == DialogResult.OK && !string.IsNullOrWhiteSpace(fld.SelectedPath))
                    {
                        // The chosen folder is saved as a new CestaKSouboru, so the dialog is not
                        // shown again.
                        cestaExportu = new CestaKSouboru(sessionProCestu);
                        cestaExportu.Kod = "ExportFV_POHODA";
                        cestaExportu.Cesta = fld.SelectedPath;
                        cestaExportu.Save();
                        return cestaExportu.Cesta;
                    }
                    else
                    {
                        return null;
                    }
                }
            }
            else
            {
                return cestaExportu.Cesta;
            }
        }

        private void ExportEDI_Clicked(object sender, EventArgs e)
        {
            // jen kliknuti na interaktivni prvek obsahujici formular.
            if (sender is IAXInteractive menuItem)
            {
                // formular musi byt s focusem na dataspace.
                if (menuItem.Form is IAXFocusedDataProvider focusedForm)
                {
                    // FocusedDataObject je aktualne v detailu faktury nebo v gridu v knize faktur
                    if (focusedForm.FocusedDataObject?.DataType == typeof(FakturaVystavena))
                    {
                        int oid;
                        if (focusedForm.FocusedDataObject.Key is int inKey)
                        {
                            oid = inKey;
                            try
                            {
                                using (Session s = SupervisorCore.GetSession())
                                {
                                    // Exporting requires at least one Eshop of type Edi with
                                    // Exportovat set.
                                    if (!s.Query<Eshop>().Any(x => x.Typ == EshopyEnum.Edi && x.Exportovat))
                                    {
                                        SupervisorCore.ShowDialogMessage("Nenalezeno nastavení typu EDI v číselníků eshopů.");
                                        return;
                                    }
                                    // The invoice key is passed with "0" as the second argument.
                                    KomunikaceOrionEdi.ExportFakturyVystaveneDoOrionEdi(oid, "0");
                                }
                            }
                            catch (Exception)
                            {
                                SupervisorCore.ShowDialogMessage("Export ISDOCu se nepodařil.");
                            }
                        }
                    }
                }
            }
        }

        private void ExportEvidencenahradnihoPlneni_Clicked(object sender, EventArgs e)
        {
            // jen kliknuti na interaktivni prvek obsahujici formular.
            if (sender is IAXInteractive menuItem)
            {
                if ((menuItem.Form is FormKniha kniha))
                {
                    if (kniha.SelectedDataObjects?.Count > 0)
                    {
                        //Proč? Kvůli možnému freezu aplikace.
                        if(kniha.SelectedDataObjects?.Count > 2000)
                        {
                            SupervisorCore.ShowDialogMessage(SupervisorCore.Translate("Najednou lze exportovat maximálně 2000 řádků"));
                            return;
                        }
                        try
                        {
                            // The user picks the target CSV file.
                            using (SaveFileDialog d = new SaveFileDialog())
                            {
                                d.Filter = "Csv soubory | *.csv";
                                d.AddExtension = true;
                                if (d.ShowDialog() == DialogResult.OK)
                                {
                                    // Selected keys are collected before querying so the query can
                                    // filter by them.
                                    var oids = kniha.SelectedDataObjects.Select(x => (int)x.Key).ToList();
                                    using (Session s = SupervisorCore.GetSession())
                                    {
                                        var faktury = s.Query<FakturaVystavena>().Where(x => oids.Contains(x.Oid));
                                        StringBuilder sb = new StringBuilder();
                                        // Semicolon-separated output with a fixed header row.
                                        sb.AppendLine("Číslo dokladu;Započitatelná částka;Datum dodání;Datum zaplacení;IČO odběratele;RČ odběratele;E-mail odběratele");
                                        foreach (var f in faktury)
                                        {
                                            string cisloStr, odCelkSDPH, datDUZPstr, datAPstr, icoStr, rcStr, emailStr;

                                            cisloStr = f.Cislo.ToString();
                                            odCelkSDPH = f.CastkaBezDPH.ToString("F2");
                                            datDUZPstr = f.DUZP.ToString("dd.MM.yyyy");
                                            // Amounts use two decimals, dates day.month.year; an
                                            // unpaid invoice shows DateTime.MinValue formatted the
                                            // same way.
                                            datAPstr = f.PohybSaldokonta.PolozkaSalda.DatumUhrady?.ToString("dd.MM.yyyy") ?? DateTime.MinValue.ToString("dd.MM.yyyy");
                                            icoStr = f.Ico;
                                            // Birth numbers of persons are written without slashes
                                            // or dots; companies leave the field empty.
                                            rcStr = (f.Subjekt as Osoba)?.RodneCislo?.Replace("/", "").Replace(".", "");
                                            emailStr = f.Subjekt?.VychoziEmail?.Email;
                                            // An ICO longer than 8 characters stops the export
                                            // with a message and no file is written.
                                            if (icoStr?.Length > 8)
                                            {
                                                SupervisorCore.ShowDialogMessage(SupervisorCore.Translate($"Na faktuře {f.Cislo} má Ičo více než 8 znaků"));
                                                return;
                                            }
                                            sb.AppendLine($"{cisloStr};{odCelkSDPH};{datDUZPstr};{datAPstr};{icoStr};{rcStr};{emailStr}");
                                        }
                                        // The file is written only after every invoice passed, in
                                        // code page 1250.
                                        File.WriteAllText(d.FileName, sb.ToString(), Encoding.GetEncoding(1250));
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            SupervisorCore.LogException(ex);
                            SupervisorCore.ShowDialogMessage("Export Evidence náhradního plnění se nepodařil");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Offsets selected credit notes against invoices through
        /// BLFaktury.ZapoctiDobropisSFakturou and reports a summary, optionally also to a file.
        /// </summary>
        private void ZapoctiDobropis_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (sender is AXMenuItem)
                {
                    AXMenuItem ai = (AXMenuItem)sender;
                    FormData fd = (FormData)(object)ai.Form;

                    if (fd is FormEditovatelneData && ((FormEditovatelneData)(object)ai.Form).StavEditace != TypPraceSDatyEnum.Zobrazeni)
                    {
                        SupervisorCore.ShowDialogMessage("Nelze v režimu editace", "Zápočet dobropisů");
                        return;
                    }

                    // The selection is captured lazily as an enumerable and used inside the query.
                    System.Collections.Generic.IEnumerable<int> kliceod = fd.SelectedDataObjects.Select(x => (int)x.Key);
                    string vysledek = "";
                    int pocetok = 0;
                    int pocetchyb = 0;
                    using (var DP = new DatovyProstor<VzajemnyZapocet>())
                    {
                        System.Linq.IQueryable<FakturaVystavena> faktury = DP.Query<FakturaVystavena>().Where(x => kliceod.Contains(x.Oid));
                        string hlaska;

                        // Only selected invoices with a negative amount are treated as credit
                        // notes; others are ignored.
                        foreach (var f in faktury.Where(x => x.Castka < 0))
                        {
                            string chyba = "";
                            SupervisorCore.ShowWaitWindow(string.Format("Vytváří se zápočet k dobropisu {0}", f.ThisString), null);

                            // Successful offsets still log the message returned in chyba.
                            if (BLFaktury.ZapoctiDobropisSFakturou(f, ref chyba))
                            {
                                vysledek = vysledek + string.Format("{0} - {1}{2}", f.ThisString, chyba, Environment.NewLine);
                                pocetok++;
                            }
                            else
                            {
                                vysledek = vysledek + string.Format("{0} - CHYBA : {1}{2}", f.ThisString, chyba, Environment.NewLine);
                                pocetchyb++;
                            }
                        }
                        // The wait form is closed before the summary dialog; finally closes it
                        // again.
                        SupervisorCore.HideWaitForm();
                        hlaska = string.Format("Vystaveno {0} zápočtů", pocetok);
                        if (pocetchyb > 0)
                        {
                            hlaska = hlaska + string.Format(" chyba u {0} dobropisů", pocetchyb);
                        }

                        SupervisorCore.ShowDialogMessageAdv($"{hlaska}{Environment.NewLine}{Environment.NewLine}{vysledek}", "Zápočet dobropisů", null);

                        // When a path with code ZapocetDobropisu exists, the summary is also saved
                        // there as a timestamped text file.
                        string cestaProLog = (from x in DP.Query<CestaKSouboru>()
                                              where x.Kod == "ZapocetDobropisu"
                                              select x.Cesta).FirstOrDefault();

                        if(cestaProLog != null)
                        {
                            // The hour in the file name uses the 12-hour hh format.
                            File.WriteAllText(Path.Combine(cestaProLog, $"ZapoctyDobropisu_{DateTime.Now:yyyy_M_d_hh_mm_ss}.txt"), $"{hlaska}{Environment.NewLine}{Environment.NewLine}{vysledek}");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SupervisorCore.ShowException(ex);
            }
            finally
            {
                SupervisorCore.HideWaitForm();
            }
        }

        private void ZaplatitKartou_Clicked(object sender, EventArgs e)
        {
            // The sender is cast before the type check, so a sender that is not an AXMenuItem
            // throws here.
            var form = ((FormData)(object)((AXMenuItem)sender).Form);

            if (sender is AXMenuItem)
            {
                // The amount after deducting advances and the variable symbol of the invoice shown
                // in the form go to the payment terminal.
                var faktura = form.Data as FakturaVystavena;
                PlatebniTerminalSluzba.OdesliDoTerminalu(faktura.CastkaPoOdpoctuZalohy, faktura.VariabilniSymbol, faktura);
            }
        }

        #endregion

        #region Funkce

        /// <summary>
        /// Pomocná funkce při importu faktur. Z textu v buňce odstraní první dva znaky a zbytek převede na číslo faktury.
        /// </summary>
        private static long dejCisloFaktury(DevExpress.Spreadsheet.CellValue bunka)
        {
            // Returns 0 when no number can be extracted; callers treat 0 as an invalid number.
            long cislodokladu = 0;

            string dmsCislo = "";
            // Text cells drop their first two characters, e.g. "XX1234" gives "1234"; text of two
            // characters or fewer gives nothing.
            if (bunka.IsText)
            {
                string dc = bunka.TextValue;
                if (dc != null && dc.Length > 2)
                {
                    dmsCislo = dc.Substring(2);
                }
            }
            // Numeric cells are rounded to a whole number and kept in full, e.g. 1234.0 gives
            // 1234.
            if (bunka.IsNumeric)
            {
                double ds = bunka.NumericValue;
                dmsCislo = Convert.ToInt64(ds).ToString("f0");
            }

            // A remainder that is not a number, or empty, leaves the result at 0.
            try
            {
                cislodokladu = Convert.ToInt64(dmsCislo);
            }
            catch
            {
                //nepovedlo se vytvorit cislo
            }

            return cislodokladu;
        }

        /// <summary>
        /// Vrací index sloupce podle názvu napsaného ve vstupním souboru
        /// </summary>
        private static int DejIndexSloupce(DevExpress.Spreadsheet.Worksheet ws, int indexRadku, string jmenoSloupce, ref string chyba)
        {
            // Scans the used columns of the given row and returns the first column whose text
            // equals the name case-insensitively, else -1.
            int pocetSloupcu1 = ws.GetUsedRange().ColumnCount;
            int indexSloupce = -1;
            for (int i = 0; i < pocetSloupcu1; i++)
            {
                string s_txt1 = ws.Cells[indexRadku, i].Value.TextValue;
                if (s_txt1 != null && s_txt1.ToLower() == jmenoSloupce.ToLower())
                {
                    indexSloupce = i;
                    break;
                }
            }
            // A missing column appends a line to chyba, so several missing names accumulate in one
            // message.
            if (indexSloupce == -1)
            {
                chyba = chyba + string.Format("Nanalezen sloupec {0}{1}", jmenoSloupce, Environment.NewLine);
            }
            return indexSloupce;
        }

        /// <summary>
        /// Exportuje vybrané vystavené faktury do excelu.
        /// </summary>
        private async void ExportFakturEXCEL_Clicked(object sender, EventArgs e)
        {
            if (sender is AXMenuItem)
            {
                AXMenuItem ai = (AXMenuItem)sender;
                FormData fd = (FormData)(object)ai.Form;

                if (fd is FormEditovatelneData && ((FormEditovatelneData)(object)ai.Form).StavEditace != TypPraceSDatyEnum.Zobrazeni)
                {
                    SupervisorCore.ShowDialogMessage("Nelze v režimu editace", "Export hlaviček faktur do excelu");
                    return;
                }

                int[] klice = fd.SelectedDataObjects.Select(x => (int)x.Key).ToArray();

                using (Session session = SupervisorCore.GetSession())
                {
                    string s_icoFirmy = (SupervisorKlasikCore.DejFirmuProgramu(session))?.Ico ?? "";

                    string cestaDoSouboru = null;
                    // The folder comes from CestaKSouboru code Export_FV_Excel, or the global
                    // export setting.
                    string kodcesty = "Export_FV_Excel";
                    if (!string.IsNullOrWhiteSpace(kodcesty))
                    {
                        cestaDoSouboru = (from cs in session.Query<CestaKSouboru>() where cs.Kod == kodcesty select cs.Cesta).FirstOrDefault();
                    }
                    if (cestaDoSouboru == null)
                    {
                        cestaDoSouboru = SupervisorKlasikCore.Nastaveni.Exporty;
                    }

                    // The default file name carries a timestamp so repeated exports do not
                    // overwrite each other.
                    string s_cesta = $"Export_faktur_{DateTime.Now:yyyyMMdd_HHmmss}.xlsx";

                    bool vyplnitAPokracovat = false;

                    using (var f = new DialogUlozeniSouboru(null))
                    {
                        f.ShowOKButton = true;
                        f.IsNested = true;
                        f.ShowOKButton = false;
                        f.Cesta = cestaDoSouboru;
                        f.JmenoSouboru = s_cesta;
                        f.KodCesty = kodcesty;
                        f.ShowDialog();
                        if (f.OK)
                        {
                            cestaDoSouboru = f.Cesta;
                            vyplnitAPokracovat = true;
                        }

                    }
                    if (vyplnitAPokracovat)
                    {
                        // The final path joins the chosen folder with the proposed file name.
                        s_cesta = Path.Combine(cestaDoSouboru, s_cesta);

                        try
                        {
                            // A failure is logged and turns the result message into a failure.
                            await BLFaktury.ExportFakturExcelDavka(s_icoFirmy, s_cesta, klice, session);
                        }
                        catch (Exception ex)
                        {
                            SupervisorCore.LogException(ex);
                            vyplnitAPokracovat = false;
                        }
                    }

                    if (vyplnitAPokracovat)
                    {
                        SupervisorCore.ShowDialogMessage("Export do excelu byl dokončen.", "");
                    }
                    else
                    {
                        SupervisorCore.ShowDialogMessage("Export faktur do excelu se nepodařil.", "");
                    }
                }
            }
        }

        /// <summary>
        /// Exports the selected invoices as a line-level CSV file; same flow as the spreadsheet
        /// export, with path code Export_FV_Csv.
        /// </summary>
        private async void ExportFakturRadkoveCSV_Clicked(object sender, EventArgs e)
        {
            if (sender is AXMenuItem)
            {
                AXMenuItem ai = (AXMenuItem)sender;
                FormData fd = (FormData)(object)ai.Form;

                if (fd is FormEditovatelneData && ((FormEditovatelneData)(object)ai.Form).StavEditace != TypPraceSDatyEnum.Zobrazeni)
                {
                    SupervisorCore.ShowDialogMessage("Nelze v režimu editace", "Export faktur do csv"); ;
                    return;
                }

                int[] klice = fd.SelectedDataObjects.Select(x => (int)x.Key).ToArray();


                using (Session session = SupervisorCore.GetSession())
                {
                    string s_icoFirmy = (SupervisorKlasikCore.DejFirmuProgramu(session))?.Ico ?? "";

                    string cestaDoSouboru = null;
                    string kodcesty = "Export_FV_Csv";
                    if (!string.IsNullOrWhiteSpace(kodcesty))
                    {
                        cestaDoSouboru = (from cs in session.Query<CestaKSouboru>() where cs.Kod == kodcesty select cs.Cesta).FirstOrDefault();
                    }
                    if (cestaDoSouboru == null)
                    {
                        cestaDoSouboru = SupervisorKlasikCore.Nastaveni.Exporty;
                    }

                    string s_cesta = $"Export_faktur_{DateTime.Now:yyyyMMdd_HHmmss}.csv";

                    bool vyplnitAPokracovat = false;

                    using (var f = new DialogUlozeniSouboru(null))
                    {
                        f.ShowOKButton = true;
                        f.IsNested = true;
                        f.ShowOKButton = false;
                        f.Cesta = cestaDoSouboru;
                        f.JmenoSouboru = s_cesta;
                        f.KodCesty = kodcesty;
                        f.ShowDialog();
                        if (f.OK)
                        {
                            cestaDoSouboru = f.Cesta;
                            vyplnitAPokracovat = true;
                        }
                    }
                    if (vyplnitAPokracovat)
                    {
                        // The chosen folder is joined with the timestamped file name.
                        s_cesta = Path.Combine(cestaDoSouboru, s_cesta);
                        try
                        {
                            await BLFaktury.ExportFakturCsvDavka(s_icoFirmy, s_cesta, klice, session);
                        }
                        catch (Exception ex)
                        {
                            SupervisorCore.LogException(ex);
                            vyplnitAPokracovat = false;
                        }
                    }

                    if (vyplnitAPokracovat)
                    {
                        SupervisorCore.ShowDialogMessage("Export do csv byl dokončen.", "");
                    }
                    else
                    {
                        SupervisorCore.ShowDialogMessage("Export faktur do csv se nepodařil.", "");
                    }
                }
            }
        }

        #endregion
    }
}
