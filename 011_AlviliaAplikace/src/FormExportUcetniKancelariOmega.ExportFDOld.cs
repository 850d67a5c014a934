/*
 * Builds a tab-separated text export of posted received invoices (FakturaDosla) from a date range,
 * for import by an accounting office. ExportFDOld opens one session and queries the invoices. For
 * each invoice it writes one R01 row of 56 columns, followed by R02 posting rows of 26 columns,
 * all appended to a single string that it returns. The R02 rows come from the invoice's accounting
 * entries alone when no VAT row has an output-tax group. Otherwise they come from the entries plus
 * paired base and tax rows built from every VAT row. A wait window shows progress every ten
 * invoices.
 */
using System;
using System.Linq;
using Torravio.Framework;
using Alvilia.Aplikace.Forms;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
	public partial class FormExportUcetniKancelariOmega : FormKlasik
	{
		/// <summary>
		/// Returns the whole export as one string. Od and Do are compared by date only, so both
		/// ends of the range are inclusive whatever their time parts.
		/// </summary>
		public string ExportFDOld(DateTime Od, DateTime Do, ref string protokol)
		{
            // Stays empty when no invoice matches, so an empty range returns an empty string
            // without even the R00 header.
            string data = "";
            // The session is disposed at the end of the using block, after all rows have been
            // built, so invoices and their related objects are read only while it is open.
            using (Session session = SupervisorCore.GetSession())
            {
                // Counts the invoices processed so far, which drives the one-time header and the
                // progress updates.
                int i = 0;
                // Exports only posted invoices (JeZuctovan) whose document date falls between Od
                // and Do, comparing dates without their time part.
                var faktury = session.Query<FakturaDosla>().Where(x => x.Datum.Date >= Od.Date && x.Datum.Date <= Do.Date && x.JeZuctovan);
                // The total is used only in the progress text.
                int celkem = faktury.Count();
                // Joined with the side letter to form StranaIn, giving for example "19A" or "19C"
                // on the tax rows.
                string subjekt = "19";
                SupervisorCore.ShowWaitWindow(String.Format("FD"));
                foreach (FakturaDosla FD in faktury)
                {
                    i++;
                    // The first invoice seeds the output with the R00/T00 header line, and every
                    // later row is preceded by a newline.
                    if (i == 1) data = "R00\tT00";
                    // Progress refreshes on every tenth invoice, for example FD 10/37, FD 20/37
                    // and FD 30/37 for 37 invoices.
                    if (i % 10 == 0) SupervisorCore.ShowWaitWindow(String.Format("FD {0}/{1}", i, celkem));

                    // Each slot that is never assigned stays null, and String.Join writes it as an
                    // empty field, so every R01 row keeps 56 fixed column positions.
                    String[] sl = new String[56];

                    sl[0] = "R01";
                    // Column 1 and column 2 depend on whether the supply is domestic and on the
                    // sign of the amount: a negative amount selects the DD variant, zero or
                    // positive the DF one.
                    String typ = "";
                    // varianta pro konec u typu je DD
                    if (FD.MistoPlneni == MistoPlneniDPHEnum.Tuzemsko)
                    {
                        if (FD.Castka < 0)
                        {
                            sl[1] = "150"; //cislo konfigurace
                            typ = "DD"; //typ dokladu
                        }
                        else
                        {
                            sl[1] = "130"; //cislo konfigurace
                            typ = "DF"; //typ dokladu
                        }
                    }
                    else
                    {
                        if (FD.Castka < 0)
                        {
                            sl[1] = "350"; //cislo konfigurace
                            typ = "zDD"; //typ dokladu
                        }
                        else
                        {
                            sl[1] = "330"; //cislo konfigurace
                            typ = "zDF"; //typ dokladu
                        }
                    }
                    sl[2] = typ;
                    // Column 3 maps the series codes TUZ and ZAH to DF and zDF, and passes any
                    // other series code through unchanged.
                    if (FD.Rada.Rada == "TUZ")
                    {
                        sl[3] = "DF";
                    }
                    else if (FD.Rada.Rada == "ZAH")
                    {
                        sl[3] = "zDF";
                    }
                    else
                    {
                        sl[3] = FD.Rada.Rada;
                    }
                    sl[4] = FD.Cislo.ToString();
                    sl[5] = FD.EvidencniCisloDD;

                    sl[6] = FD.PravniSubjektJmeno;
                    sl[7] = FD.Ico;
                    sl[8] = FD.DIC;
                    // Dates use the current culture's short date pattern, so the text depends on
                    // the thread culture. Column 13 repeats the document date from column 9.
                    sl[9] = FD.Datum.ToString("d");
                    sl[10] = FD.DatumPorizeni.ToString("d");
                    // The due date is reached through the ledger movement and its ledger item, so
                    // both must be present on each exported invoice.
                    sl[11] = FD.PohybSaldokonta.PolozkaSalda.DatumSplatnosti.ToString("d");
                    sl[12] = FD.DUZP.ToString("d");
                    sl[13] = FD.Datum.ToString("d");
                    sl[14] = FD.Mena.Kod;
                    sl[15] = "1"; //koeficient meny

                    // The exchange rate is written twice, into columns 16 and 17.
                    sl[16] = FD.KurzMeny.ToString();
                    sl[17] = FD.KurzMeny.ToString();
                    decimal KC;
                    // With indirect quotation the currency amount is divided by the rate,
                    // otherwise it is multiplied. For Castka 100 and a rate of 25 this gives 4 or
                    // 2500. The result is then rounded to two decimals.
                    if (SupervisorKlasikCore.Nastaveni.NeprimaKotace)
                    {
                        KC = AXMath.Round(FD.Castka / Convert.ToDecimal(FD.KurzMeny), 2);
                    }
                    else
                    {
                        KC = AXMath.Round(FD.Castka * Convert.ToDecimal(FD.KurzMeny), 2);
                    }
                    // Column 18 holds the rounded currency amount and column 19 the converted
                    // amount computed above.
                    sl[18] = AXMath.Round(FD.Castka, 2).ToString();
                    sl[19] = KC.ToString();
                    sl[20] = "10"; //stredisko
                    sl[21] = "20"; //cinnost

                    // Bases and deductions are summed per rate kind from the VAT rows, and all
                    // stay zero for an invoice with no VAT rows.
                    decimal zakladTuzemskaKratka = 0;
                    decimal zakladTuzemskaZakladni = 0;
                    decimal zakladZahranicniTuzemska = 0;
                    decimal zakladTuzemskaOsvobozena = 0;
                    decimal odpocetTuzemskaZakladni = 0;
                    decimal odpocetTuzemskaKratka = 0;

                    // For EU supply, the base of every VAT row goes to the exempt column, and the
                    // other bases and deductions remain zero.
                    if (FD.MistoPlneni == MistoPlneniDPHEnum.EU)
                    {
                        zakladTuzemskaOsvobozena = FD.RadkyDPH.Sum(x => x.ZakladCM);
                    }
                    else
                    {
                        // Other supply splits the bases by rate kind: reduced, standard, second
                        // reduced and exempt. Each deduction is deducted tax minus output tax per
                        // row, so 210 deducted and 50 output gives 160.
                        zakladTuzemskaKratka = FD.RadkyDPH.Where(x => x.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Snížená_sazba).Sum(x => x.ZakladCM);
                        zakladTuzemskaZakladni = FD.RadkyDPH.Where(x => x.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Základní_sazba).Sum(x => x.ZakladCM);
                        zakladZahranicniTuzemska = FD.RadkyDPH.Where(x => x.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Druhá_snížená_Sazba).Sum(x => x.ZakladCM);
                        zakladTuzemskaOsvobozena = FD.RadkyDPH.Where(x => x.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Osvobozeno).Sum(x => x.ZakladCM);
                        odpocetTuzemskaKratka = FD.RadkyDPH.Where(x => x.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Snížená_sazba).Sum(x => (x.DanOdpocetCM - x.DanPovinnostCM));
                        odpocetTuzemskaZakladni = FD.RadkyDPH.Where(x => x.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Základní_sazba).Sum(x => (x.DanOdpocetCM - x.DanPovinnostCM));
                    }

                    // Columns 22 to 27 carry the rounded values in this order: standard base,
                    // reduced base, second reduced base, exempt base, standard deduction and
                    // reduced deduction.
                    sl[22] = AXMath.Round(zakladTuzemskaZakladni, 2).ToString();
                    sl[23] = AXMath.Round(zakladTuzemskaKratka, 2).ToString();
                    sl[24] = AXMath.Round(zakladZahranicniTuzemska, 2).ToString();
                    sl[25] = AXMath.Round(zakladTuzemskaOsvobozena, 2).ToString(); // =OsvobozeneTuzemskoCM
                    sl[26] = AXMath.Round(odpocetTuzemskaZakladni, 2).ToString();
                    sl[27] = AXMath.Round(odpocetTuzemskaKratka, 2).ToString();
                    sl[28] = AXMath.Round(FD.CastkaZaokrouhleni, 2).ToString(); // CastkaZaokrouhleni
                    //29 = SkupinaZmeny
                    //30 = Poznamka
                    //31 = VzorUctovani
                    //32 = DatumSkutPlneni 
                    //33 = FakturaBezDPH
                    //34 = VratkaDanePodozreleObchody
                    //35 = KodDUZP
                    //pridani partnera bez ICO oidObcan
                    if (String.IsNullOrWhiteSpace(sl[7]))
                    {
                        // Column 36 is filled only when the IČO in column 7 is empty or
                        // whitespace, and otherwise stays empty.
                        sl[36] = oidObcan;
                    }
                    //36 = OidObcan
                    //37 = CisloUctuPrijemce
                    //38 = BankaPrijemce
                    //39 = CisloUctuPlatce
                    //40 = BankaPlatce
                    //41 = VariabilniSymbol
                    //42 = KonstantniSymbol
                    //43 = SpecifickySymbol
                    sl[44] = FD.SK_ICDPH;
                    //45 = FormaUhrady
                    //46 = TypDokladuGen
                    //47 = CisloKniha
                    //48 = ZdrojovyDoklad
                    //49 = ZdrojovaKniha
                    //50 = PlatovySystem
                    //51 = TypPolohy
                    sl[53] = FD.EvidencniCisloDD; //R01 E
                    // Column 53 repeats the evidence number from column 5, and column 54 holds the
                    // original document number. Column 52 is never set.
                    sl[54] = FD.CisloPuvodnihoDD; //R01 F
                    //55 = prezdarita DUZP
                    if (FD.MistoPlneni == MistoPlneniDPHEnum.EU)
                    {
                        // Column 55 gets the tax point date only for EU supply and stays empty for
                        // every other place of supply.
                        sl[55] = FD.DUZP.ToString("d"); //R01 M
                    }

                    // The header has already put text into data, so this adds a separating newline
                    // before each R01 row.
                    if (!String.IsNullOrWhiteSpace(data)) data += Environment.NewLine;
                    data += String.Join("\t", sl);

                    //pokud pouzivam jen jednu nize uvedenou skupinu pouziji varianty bez konkretni skupiny
                    var neobsahujeJenTypySkupin = true;
                    // Any VAT row with an output-tax group sends the invoice down the branch that
                    // rebuilds tax postings from the VAT rows. Otherwise the entries are written
                    // as posted.
                    if ((FD.RadkyDPH.Any(x => x.SkupinaDPH.JePovinnost)))
                    {
                        neobsahujeJenTypySkupin = false;
                    }

                    // Without output-tax rows, the side and place codes come from the first VAT
                    // row's group only. With no VAT rows at all the group is null, and the invoice
                    // gets no R02 rows.
                    if (neobsahujeJenTypySkupin)
                    {
                        string Strana = "";
                        string StranaIn = "";
                        string mistoDane = "";
                        SkupinaDPH skupina = FD.RadkyDPH.FirstOrDefault()?.SkupinaDPH;
                        if (skupina != null)
                        {
                            // Both branches set the same codes, so the rate kind does not change
                            // the result here.
                            if (skupina.DruhSazby == DruhSazbyDPHEnum.Snížená_sazba)
                            {
                                Strana = "A";
                                StranaIn = subjekt + "A";
                                mistoDane = "B2";
                            }
                            else
                            {
                                Strana = "A";
                                StranaIn = subjekt + "A";
                                mistoDane = "B2";
                            }

                            // Each entry with an account code of at least six characters becomes
                            // exactly one R02 row.
                            foreach (UcetniZapis UZ in FD.UcetniZapisy)
                            {
                                //pokud je jelikoz neco spatne
                                if (UZ.Ucet == null) continue;
                                // Skipping codes shorter than six characters also lets the
                                // three-character prefix test below run without a range error.
                                if (UZ.Ucet.Kod.Length < 6) continue;
                                String[] f1 = new String[26]; ;
                                f1[0] = "R02";
                                f1[1] = "0";
                                Ucet U = null;
                                // The account code is split into its first three and next three
                                // characters, so 343100 becomes 343 and 100. A debit account fills
                                // columns 2 and 3, a credit account fills columns 4 and 5, and
                                // debit wins when both are set.
                                if (UZ.UcetMD != null)
                                {
                                    U = UZ.UcetMD;
                                    if (U.Kod.Length >= 6)
                                    {
                                        f1[2] = U.Kod.Substring(0, 3);
                                        f1[3] = U.Kod.Substring(3, 3);
                                    }
                                }
                                else if (UZ.UcetDal != null)
                                {
                                    U = UZ.UcetDal;
                                    if (U.Kod.Length >= 6)
                                    {
                                        f1[4] = U.Kod.Substring(0, 3);
                                        f1[5] = U.Kod.Substring(3, 3);
                                    }
                                }

                                // The same rounded amount goes into both amount columns, 6 and 7.
                                f1[6] = AXMath.Round(UZ.CastkaKC, 2).ToString();
                                f1[7] = AXMath.Round(UZ.CastkaKC, 2).ToString();
                                f1[8] = UZ.Poznamka;
                                if (UZ.Ucet.Kod.Substring(0, 3) == "343")
                                {
                                    f1[9] = StranaIn;
                                    f1[25] = mistoDane; // tato informace se zapisuje zde, jelikoz mechanismus zpracovani XML zpet kvuli nutnosti reindexace neumozni zapsat zde jine hodnoty
                                }
                                else
                                {
                                    if (UZ.Radek == 0 && UZ.Zapis == 1)
                                    {
                                        f1[9] = "S";
                                    }
                                    else
                                    {
                                        f1[9] = Strana;
                                        f1[25] = mistoDane; // tato informace se zapisuje zde, jelikoz mechanismus zpracovani XML zpet kvuli nutnosti reindexace neumozni zapsat zde jine hodnoty
                                    }
                                }

                                // Each R02 row follows its invoice's R01 row, so the rows of one
                                // invoice stay together.
                                data += Environment.NewLine;
                                data += String.Join("\t", f1);
                            }
                        }
                    }
                    //pokud se jedna o jinou skupinu DPH nez uvedenou ctu radky DPH a zapisy
                    else
                    {
                        // These are reassigned for each VAT row below, and the entry loop does not
                        // read them.
                        string Strana = "";
                        string StranaIn = "";
                        string mistoDane = "";
                        //ucetni zapisy okrajove nebo jak to ve vyslednem importu bude
                        foreach (UcetniZapis UZ in FD.UcetniZapisy)
                        {
                            //pokud je jelikoz neco spatne
                            if (UZ.Zapis > 1) continue;
                            // Entries with Zapis above 1 were already skipped. Of the rest, only
                            // those with an account whose code has at least six characters are
                            // written.
                            if (UZ.Ucet == null) continue;
                            if (UZ.Ucet.Kod.Length < 6) continue;
                            String[] f1 = new String[26]; ;
                            f1[0] = "R02";
                            f1[1] = "0";
                            Ucet U = null;
                            if (UZ.UcetMD != null)
                            {
                                U = UZ.UcetMD;
                                if (U.Kod.Length >= 6)
                                {
                                    f1[2] = U.Kod.Substring(0, 3);
                                    f1[3] = U.Kod.Substring(3, 3);
                                }
                            }
                            else if (UZ.UcetDal != null)
                            {
                                U = UZ.UcetDal;
                                if (U.Kod.Length >= 6)
                                {
                                    f1[4] = U.Kod.Substring(0, 3);
                                    f1[5] = U.Kod.Substring(3, 3);
                                }
                            }

                            f1[6] = AXMath.Round(UZ.CastkaKC, 2).ToString();
                            f1[7] = AXMath.Round(UZ.CastkaKC, 2).ToString();
                            f1[8] = UZ.Poznamka;
                            if (UZ.Radek == 0 && UZ.Zapis == 1)
                            {
                                f1[9] = "S";
                            }
                            else
                            {
                                f1[9] = "V";
                            }

                            data += Environment.NewLine;
                            data += String.Join("\t", f1);
                        }
                        //ucetni zapisy spadajici do DPH vynechat mozna zapisani ucetniho zapisu ktery neni sparovany se spravnym ucetnim zapisem
                        //tim padem ctu radky dph a zpisuji odpovidajici ucetni zapis
                        foreach (RadekDPH RDPH in FD.RadkyDPH)
                        {
                            // VAT rows without a group produce nothing. A group flagged for both
                            // deduction and output tax yields both pairs, four rows in all.
                            SkupinaDPH skupina = RDPH.SkupinaDPH;
                            if (skupina != null)
                            {
                                if (skupina.JeOdpocet)
                                {
                                    // Domestic deduction uses side A with place code B2, and any
                                    // other place of supply uses side C with B1. Both rate-kind
                                    // branches give the same codes.
                                    if (skupina.MistoPlneni == MistoPlneniDPHEnum.Tuzemsko)
                                    {
                                        if (skupina.DruhSazby == DruhSazbyDPHEnum.Snížená_sazba)
                                        {
                                            Strana = "A"; //380xx
                                            StranaIn = subjekt + "A"; // 374xx
                                            mistoDane = "B2";
                                        }
                                        else
                                        {
                                            Strana = "A";
                                            StranaIn = subjekt + "A";
                                            mistoDane = "B2";
                                        }
                                    }
                                    else
                                    {
                                        if (skupina.DruhSazby == DruhSazbyDPHEnum.Snížená_sazba)
                                        {
                                            Strana = "C";
                                            StranaIn = subjekt + "C";
                                            mistoDane = "B1";
                                        }
                                        else
                                        {
                                            Strana = "C";
                                            StranaIn = subjekt + "C";
                                            mistoDane = "B1";
                                        }
                                    }

                                    // f1 carries the row's base in both amount columns with no
                                    // account. f2 carries the deducted tax, booked on the debit
                                    // side to the group's deduction account. Both rows carry the
                                    // group text in column 8.
                                    string[] f1 = new String[26];
                                    String[] f2 = new String[26];
                                    f1[0] = "R02";
                                    f1[1] = "0";
                                    f1[6] = AXMath.Round(RDPH.ZakladCM, 2).ToString();
                                    f1[7] = AXMath.Round(RDPH.ZakladKC, 2).ToString();
                                    f1[8] = skupina.Text;
                                    f1[9] = Strana;
                                    f1[25] = mistoDane; // tato informace se zapisuje zde, jelikoz mechanismus zpracovani XML zpet kvuli nutnosti reindexace neumozni zapsat zde jine hodnoty

                                    f2[0] = "R02";
                                    f2[1] = "0";

                                    Ucet U = RDPH.SkupinaDPH.UcetOdpocet;
                                    // Without a deduction account, or with a code under six
                                    // characters, the tax row is still written but its account
                                    // columns stay empty.
                                    if (U != null)
                                    {
                                        if (U.Kod.Length >= 6)
                                        {
                                            f2[2] = U.Kod.Substring(0, 3);
                                            f2[3] = U.Kod.Substring(3, 3);
                                        }
                                    }

                                    f2[6] = AXMath.Round(RDPH.DanOdpocetCM, 2).ToString();
                                    f2[7] = AXMath.Round(RDPH.DanOdpocetKC, 2).ToString();
                                    f2[8] = skupina.Text;
                                    f2[9] = StranaIn;
                                    f2[25] = mistoDane; // tato informace se zapisuje zde, jelikoz mechanismus zpracovani XML zpet kvuli nutnosti reindexace neumozni zapsat zde jine hodnoty
                                    // Each base row is written directly before its tax row.
                                    data += Environment.NewLine;
                                    data += String.Join("\t", f1);
                                    data += Environment.NewLine;
                                    data += String.Join("\t", f2);
                                }
                                if (skupina.JePovinnost)
                                {
                                    // Domestic output tax uses A, the subject-prefixed A and place
                                    // code B2. Any other place of supply uses the fixed codes 07
                                    // and 08 with B1, whatever the rate kind.
                                    if (skupina.MistoPlneni == MistoPlneniDPHEnum.Tuzemsko)
                                    {
                                        if (skupina.DruhSazby == DruhSazbyDPHEnum.Snížená_sazba) // Tuzemska kratka
                                        {
                                            Strana = "A";
                                            StranaIn = subjekt + "A"; // misto 377xx 374xx 
                                            mistoDane = "B2";
                                        }
                                        else
                                        {
                                            Strana = "A";
                                            StranaIn = subjekt + "A";
                                            mistoDane = "B2";
                                        }
                                    }
                                    else
                                    {
                                        if (skupina.DruhSazby == DruhSazbyDPHEnum.Snížená_sazba)
                                        {
                                            Strana = "07";
                                            StranaIn = "08";
                                            mistoDane = "B1";
                                        }
                                        else
                                        {
                                            Strana = "07";
                                            StranaIn = "08";
                                            mistoDane = "B1";
                                        }
                                    }

                                    string[] f1 = new String[26];
                                    String[] f2 = new String[26];
                                    f1[0] = "R02";
                                    f1[1] = "0";
                                    f1[6] = AXMath.Round(RDPH.ZakladCM, 2).ToString();
                                    f1[7] = AXMath.Round(RDPH.ZakladKC, 2).ToString();
                                    f1[8] = skupina.Text;
                                    f1[9] = Strana;
                                    f1[25] = mistoDane; // tato informace se zapisuje zde, jelikoz mechanismus zpracovani XML zpet kvuli nutnosti reindexace neumozni zapsat zde jine hodnoty

                                    f2[0] = "R02";
                                    f2[1] = "0";

                                    // Output tax goes on the credit side, columns 4 and 5, to the
                                    // group's output account, mirroring the debit side used for
                                    // deductions.
                                    Ucet U = RDPH.SkupinaDPH.UcetPovinnost;
                                    if (U != null)
                                    {
                                        if (U.Kod.Length >= 6)
                                        {
                                            f2[4] = U.Kod.Substring(0, 3);
                                            f2[5] = U.Kod.Substring(3, 3);
                                        }
                                    }

                                    f2[6] = AXMath.Round(RDPH.DanPovinnostCM, 2).ToString();
                                    f2[7] = AXMath.Round(RDPH.DanPovinnostKC, 2).ToString();
                                    f2[8] = skupina.Text;
                                    f2[9] = StranaIn;
                                    f2[25] = mistoDane; // tato informace se zapisuje zde, jelikoz mechanismus zpracovani XML zpet kvuli nutnosti reindexace neumozni zapsat zde jine hodnoty
                                    data += Environment.NewLine;
                                    data += String.Join("\t", f1);
                                    data += Environment.NewLine;
                                    data += String.Join("\t", f2);
                                }
                            }
                        }
                    }
                }
            }
            // The caller receives the full text, with rows separated by Environment.NewLine and no
            // trailing newline.
            return data;
		}
	}
}
