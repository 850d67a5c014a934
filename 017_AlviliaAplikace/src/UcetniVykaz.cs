/*
 * Keeps one accounting statement: its definition, year, month range, rounding mode and the
 * resulting spreadsheet as bytes in Vykaz. PrepoctiVykaz checks the inputs and replaces Vykaz with
 * the definition's template workbook. It then totals debit and credit of posted UcetniZapis
 * entries per account, for the chosen months and for the year ending the day before this one
 * starts. Each template row holds an account list, which CovertToWhereClauseoperator (with
 * StringPlus1) turns into criteria that pick its sum. Exact values are copied to helper sheets
 * before rounding, and OpravaZaokrohleni then checks rounded totals against them and shifts a
 * difference into one row. Rows and columns are hidden as the template asks, and the workbook is
 * saved back into Vykaz.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Torravio.Framework;
using DevExpress.Data.Filtering;
using DevExpress.Spreadsheet;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [DataInfo("Účetní výkaz")]
    public class UcetniVykaz : DatovyObjekt
    {
        enum typBunkyVykazu
        {
            brutto,
            korekce,
            netto,
            loni
        }
        struct zaokrouhleniRadkuxxx
        {
            public typBunkyVykazu typBunky { get; set; }
            public int indexBunky { get; set; }

            public decimal presne { get; set; }
            public decimal zokrouhlene { get; set; }
        }
        /// <summary>
        /// Backing fields for the properties that pass a ref field to
        /// GetMemberValue/SetMemberValue; Definice, Zaokrouhleni, BezKorekceZaokrouhleni,
        /// DatumSestaveni and Vykaz use the overloads without one.
        /// </summary>
        private RozsahUcetnihoVykazuEnum _Rozsah;
        private string _Nazev;
        private UcetniRok _UcetniRok;
        private int _MesicOd;
        private int _MesicDo;
        private string _Poznamka;

        /// <summary>
        /// The XPO session given here is the one PrepoctiVykaz uses for all its queries.
        /// </summary>
        public UcetniVykaz(Session session) : base(session)
        {
        }
        /// <summary>
        /// Supplies three things PrepoctiVykaz needs: the template workbook (Definice.Vykaz), Druh,
        /// which selects the profit-and-loss or the Rozvaha branch, and RucniZadaniMinuleObdobi,
        /// which keeps template values in the previous-period columns.
        /// </summary>
        [AXBindable("Definice")]
        public DefiniceUcetnihoVykazu Definice
        {
            get { return GetMemberValue<DefiniceUcetnihoVykazu>("Definice"); }
            set { SetMemberValue(value, "Definice"); }
        }

        

        /// <summary>
        /// Selects the header wording, and with Ve_zkráceném_rozsahu also hides the rows that the
        /// template marks in VynechatZkracenyRozsah.
        /// </summary>
        [AXBindable("Rozsah")]
        public RozsahUcetnihoVykazuEnum Rozsah
        {
            get { return GetMemberValue<RozsahUcetnihoVykazuEnum>("Rozsah", ref _Rozsah); }
            set { SetMemberValue<RozsahUcetnihoVykazuEnum>("Rozsah", value, ref _Rozsah); }
        }

        [AXBindable("Název")]
        public string Nazev
        {
            get { return GetMemberValue<string>("Nazev", ref _Nazev); }
            set { SetMemberValue<string>("Nazev", value, ref _Nazev); }
        }

        /// <summary>
        /// Required by PrepoctiVykaz: its Oid limits the entries, DatumOd anchors the header dates
        /// and finds the previous year.
        /// </summary>
        [AXBindable("Účetní rok")]
        public UcetniRok UcetniRok
        {
            get { return GetMemberValue<UcetniRok>("UcetniRok", ref _UcetniRok); }
            set { SetMemberValue<UcetniRok>("UcetniRok", value, ref _UcetniRok); }
        }

        /// <summary>
        /// Together with MesicDo this must lie in 0..24 with MesicDo not below MesicOd, or
        /// PrepoctiVykaz refuses to run. Both are compared with UcetniMesic.Cislo and also used as
        /// month offsets from UcetniRok.DatumOd.
        /// </summary>
        [AXBindable("Účetní měsíc OD")]
        public int MesicOd
        {
            get { return GetMemberValue<int>("MesicOd", ref _MesicOd); }
            set { SetMemberValue<int>("MesicOd", value, ref _MesicOd); }
        }

        [AXBindable("Účetní měsíc DO")]
        public int MesicDo
        {
            get { return GetMemberValue<int>("MesicDo", ref _MesicDo); }
            set { SetMemberValue<int>("MesicDo", value, ref _MesicDo); }
        }

        /// <summary>
        /// Haléře rounds to 2 decimals, Koruny to whole units, and Tisíce divides by 1000 and
        /// rounds to whole thousands. The same choice drives the number formats, the header text
        /// and the checks in OpravaZaokrohleni.
        /// </summary>
        [AXBindable("Zaokrouhlení")]
        public ZaokrouhleniUcetnihoVykazuEnum Zaokrouhleni
        {
            get { return GetMemberValue<ZaokrouhleniUcetnihoVykazuEnum>("Zaokrouhleni"); }
            set { SetMemberValue<ZaokrouhleniUcetnihoVykazuEnum>(value, "Zaokrouhleni"); }
        }
        /// <summary>
        /// When true, PrepoctiVykaz skips every OpravaZaokrohleni call, so rounded totals may
        /// differ from the rounded exact totals.
        /// </summary>
        [AXBindable("Bez korekce zaokrouhlení")]
        public bool BezKorekceZaokrouhleni
        {
            get { return GetMemberValue<bool>("BezKorekceZaokrouhleni"); }
            set { SetMemberValue<bool>(value, "BezKorekceZaokrouhleni"); }
        }

        /// <summary>
        /// Set to the current time only after PrepoctiVykaz has saved a recalculated workbook.
        /// </summary>
        [AXBindable("Sestaven dne")]
        public DateTime? DatumSestaveni
        {
            get { return GetMemberValue<DateTime?>("DatumSestaveni"); }
            set { SetMemberValue<DateTime?>(value, "DatumSestaveni"); }
        }

        [AXBindable("Poznámka")]
        public string Poznamka
        {
            get { return GetMemberValue<string>("Poznamka", ref _Poznamka); }
            set { SetMemberValue<string>("Poznamka", value, ref _Poznamka); }
        }

        /// <summary>
        /// Xlsx bytes. At the start of a recalculation they are overwritten with the definition's
        /// template. They are replaced by the filled workbook only once processing reaches the save
        /// step.
        /// </summary>
        [AXBindable("Výkaz")]
        public byte[] Vykaz
        {
            get { return GetMemberValue<byte[]>("Vykaz"); }
            set { SetMemberValue<byte[]>(value, "Vykaz"); }
        }



        /// <summary>
        /// A null UcetniRok leaves the year blank instead of throwing; the range prints as, for
        /// example, "1- 12".
        /// </summary>
        public override string DejKratkyPopis()
        {
            return $"{Nazev} {UcetniRok?.Rok} {MesicOd}- {_MesicDo} sestaven dne {DatumSestaveni}";
        }

        /// <summary>
        /// Not stored. It only makes OpravaZaokrohleni colour the checked total cell that differs
        /// and the row it corrects.
        /// </summary>
        [AXBindable("Podbarvit zaokrouhlený údaj")]
        [NonPersistent]
        public bool ZvyraznitZaokrouhlenyUdaj
        {
            get { return GetMemberValue<bool>("ZvyraznitZaokrouhlenyUdaj", ref _ZvyraznitZaokrouhlenyUdaj); }
            set { SetMemberValue<bool>("ZvyraznitZaokrouhlenyUdaj", value, ref _ZvyraznitZaokrouhlenyUdaj); }
        }

        private bool _ZvyraznitZaokrouhlenyUdaj;
        /// <summary>
        /// Returns false with a message in chyba when any input check fails. Otherwise it rebuilds
        /// Vykaz from the template and the posted entries and stamps DatumSestaveni. An exception
        /// thrown on the way is caught and its message is put into chyba.
        /// </summary>
        public bool PrepoctiVykaz(ref string chyba)
        {

            bool result = false;
            try
            {
                // The checks run in order and only the first failure's message is reported. Vykaz
                // must be non-null here even though it is replaced right after.
                if (Definice == null)
                    chyba = "Nezadána definice výkazu";
                else if (Vykaz == null)
                    chyba = "Nezadán výkaz";
                else if (UcetniRok == null)
                    chyba = "Nezadán rok";
                else if (MesicOd < 0 || MesicOd > 24 || MesicDo < 0 || MesicDo > 24 || MesicDo < MesicOd)
                    chyba = "Chybné období výkazu";
                else
                    result = true;
                // Stops before Vykaz is touched, so a failed check leaves the stored workbook
                // unchanged.
                if (!result)
                    return false;
                // Every run starts from a fresh copy of the template, so results of an earlier run
                // are discarded.
                Vykaz = Definice.Vykaz;
                // 1 načtení dat za vybrané období                
                CriteriaOperator filter = null;
                // data holds per-account totals for the chosen period; data2 holds them for the
                // previous year.
                List<NapocetUctu> data = null;
                List<NapocetUctu> data2 = null;
                // Months of type UzavřeníÚčtů are excluded from the current-period totals.
                filter = new NotOperator(new BinaryOperator("UcetniMesic.Typ", TypUcetnihoMesiceEnum.UzavřeníÚčtů));
                var x = this.UcetniRok;
                filter &= new BinaryOperator("UcetniMesic.UcetniRok.Oid", x.Oid);
                int m0 = MesicOd;
                int m1 = MesicDo;
                // Rozvaha takes every month up to MesicDo, which gives cumulative totals; other
                // kinds take only MesicOd..MesicDo. With 4 and 6, Rozvaha reads months 1–6 and the
                // other kinds read months 4–6.
                if (Definice.Druh == DruhUcetnihoVykazuEnum.Rozvaha)
                {
                    filter &= new BinaryOperator("UcetniMesic.Cislo", m1, BinaryOperatorType.LessOrEqual);
                }
                else
                {
                    filter &= new BinaryOperator("UcetniMesic.Cislo", m0, BinaryOperatorType.GreaterOrEqual) & new BinaryOperator("UcetniMesic.Cislo", m1, BinaryOperatorType.LessOrEqual);
                }
                CriteriaOperator filter2 = null;
                // The previous-year filter mirrors the current one: the same closing-month
                // exclusion and the same month bounds by Druh.
                filter2 = new NotOperator(new BinaryOperator("UcetniMesic.Typ", TypUcetnihoMesiceEnum.UzavřeníÚčtů));
                // The previous year is the one ending the day before this year starts. If there is
                // none, uchr is null and the previous period has no data.
                var uchr = Session.Query<UcetniRok>().Where(e=> e.DatumDo.Date == UcetniRok.DatumOd.Date.AddDays(-1)).FirstOrDefault();
                // Without a previous year the filter gets no year condition, but it is then never
                // queried (see data2 below).
                if (uchr != null)
                    filter2 &= new BinaryOperator("UcetniMesic.UcetniRok.Oid", uchr.Oid);
                if (Definice.Druh == DruhUcetnihoVykazuEnum.Rozvaha)
                {
                    filter2 &= new BinaryOperator("UcetniMesic.Cislo", m1, BinaryOperatorType.LessOrEqual);
                }
                else
                {
                    filter2 &= new BinaryOperator("UcetniMesic.Cislo", m0, BinaryOperatorType.GreaterOrEqual) & new BinaryOperator("UcetniMesic.Cislo", m1, BinaryOperatorType.LessOrEqual);
                }

                string f = filter.LegacyToString();
                // Grouping and summing run in the query, one row per account code. The result is
                // materialised into NapocetUctu so that the later per-row filters work on this
                // in-memory list.
                data = Session.Query<UcetniZapis>().AddWherePart(filter).GroupBy(x => x.Ucet.Kod).Select(x => new { ucet = x.Key, obratMD = x.Sum(y => y.CastkaMD), obratDal = x.Sum(y => y.CastkaDAL) })?.ToList().Select(x => new NapocetUctu()
                {
                    Ucet = x.ucet,
                    ObratMD = x.obratMD,
                    ObratDAL = x.obratDal
                })?.ToList();
                // With no previous year the list is empty, so every previous-period sum below
                // comes out as 0.
                data2 = uchr == null ? new List<NapocetUctu>() : Session.Query<UcetniZapis>().AddWherePart(filter2).GroupBy(x => x.Ucet.Kod).Select(x => new { ucet = x.Key, obratMD = x.Sum(y => y.CastkaMD), obratDal = x.Sum(y => y.CastkaDAL) })?.ToList().Select(x => new NapocetUctu()
                {
                    Ucet = x.ucet,
                    ObratMD = x.obratMD,
                    ObratDAL = x.obratDal
                })?.ToList();
               
                // cislaF shows two decimals and cislaC whole numbers. Rozvaha may swap them for
                // shorter patterns.
                string cislaF = "# ### ### ##0.00";
                string cislaC = "# ### ### ##0";
                // The template bytes are loaded into a DevExpress Workbook; all filling works on
                // this in-memory copy.
                using (Stream s = new MemoryStream(Vykaz))
                {

                    Workbook wb = new Workbook();
                    wb.LoadDocument(s);
                    
                    // rangeHodnoty is the block of value cells. rangeUcty runs alongside it row
                    // for row: column 0 is a side marker, column 1 an account list, and further
                    // columns hold markers for OpravaZaokrohleni.
                    CellRange rangeHodnoty, rangeUcty;
                   
                    int radku;

                    // Profit-and-loss branch: named ranges DPPO (values) and ucty (definitions).
                    // Column 2 gets the current period and column 3 the previous one.
                    if (Definice.Druh == DruhUcetnihoVykazuEnum.Výkaz_zisku_a_ztráty)
                    {
                        rangeHodnoty = wb.Range["DPPO"];
                        rangeUcty = wb.Range["ucty"];

                        wb.Worksheets[0].Name = "VÝKAZ ZISKU A ZTRÁTY";
                        // The loops run over the value range's row count, so ucty needs at least
                        // as many rows.
                        radku = rangeHodnoty.RowCount;

                        // First pass writes unrounded amounts so they can be copied to the helper
                        // sheets before rounding.
                        for (int i = 0; i < radku; i++)
                        {
                            string t = ((CellRange)rangeUcty[i, 0]).Value.ToString().Trim();
                            string ucty = ((CellRange)rangeUcty[i, 1]).Value.ToString();
                            ((CellRange)rangeHodnoty[i, 2]).NumberFormat = "# ### ### ##0.00";
                            ((CellRange)rangeHodnoty[i, 3]).NumberFormat = "# ### ### ##0.00";
                            // Rows with a blank marker or a blank account list keep whatever the
                            // template has there, such as formula subtotals.
                            if (!String.IsNullOrWhiteSpace(t) && !String.IsNullOrWhiteSpace(ucty))
                            {
                                filter = CovertToWhereClauseoperator("Ucet", ucty);
                                // Sum of debit minus credit over the accounts the criteria match.
                                // For "601-604" that is the accounts from "601" up to, but not
                                // including, "605".
                                decimal obrat = data.AsQueryable().AddWherePart(filter).Sum(x => x.ObratMD - x.ObratDAL);
                                decimal obrat0 = data2.AsQueryable().AddWherePart(filter).Sum(x => x.ObratMD - x.ObratDAL);
                                // Marker "D" flips the sign so that credit balances show positive.
                                // For example, debit 100 and credit 350 give -250, which becomes
                                // 250.
                                if (t == "D")
                                {
                                    obrat = -obrat;
                                    obrat0 = -obrat0;
                                }
                                ((CellRange)rangeHodnoty[i, 2]).Value = obrat;

                                // With manual previous-period entry the template's column 3 values
                                // are kept; only the current column is overwritten.
                                if (!Definice.RucniZadaniMinuleObdobi)
                                    ((CellRange)rangeHodnoty[i, 3]).Value = obrat0;
                            }
                        }
                        // The exact values go to sheets 1 and 2 at the top-left corner, so row i
                        // and column k of the range match row i and column k there.
                        // OpravaZaokrohleni relies on this with prvniRadek 0.
                        wb.Worksheets[1][0, 0].CopyFrom(rangeHodnoty);
                        wb.Worksheets[2][0, 0].CopyFrom(rangeHodnoty);



                        // Second pass: apply the display format and replace each filled value with
                        // its rounded form.
                        for (int i = 0; i < radku; i++)
                        {
                            string t = ((CellRange)rangeUcty[i, 0]).Value.ToString().Trim();
                            string ucty = ((CellRange)rangeUcty[i, 1]).Value.ToString();
                            if (Zaokrouhleni == ZaokrouhleniUcetnihoVykazuEnum.Haléře)
                            {
                                ((CellRange)rangeHodnoty[i, 2]).NumberFormat = cislaF;
                                ((CellRange)rangeHodnoty[i, 3]).NumberFormat = cislaF;
                               
                            }
                            else
                            {
                                ((CellRange)rangeHodnoty[i, 2]).NumberFormat = cislaC;
                                ((CellRange)rangeHodnoty[i, 3]).NumberFormat = cislaC;
                               
                            }
                            if (!String.IsNullOrWhiteSpace(t) && !String.IsNullOrWhiteSpace(ucty))
                            {
                                // Reads back the exact amounts written in the first pass, or the
                                // template values where manual previous-period entry left them.
                                decimal obrat1 = Convert.ToDecimal(((CellRange)rangeHodnoty[i, 2]).Value.NumericValue);
                                decimal obrat2 = Convert.ToDecimal(((CellRange)rangeHodnoty[i, 3]).Value.NumericValue);

                                int mista = 0;
                                if (Zaokrouhleni == ZaokrouhleniUcetnihoVykazuEnum.Haléře)
                                {
                                    mista = 2;

                                }
                                else if (Zaokrouhleni == ZaokrouhleniUcetnihoVykazuEnum.Koruny)
                                {
                                    mista = 0;

                                }
                                else if (Zaokrouhleni == ZaokrouhleniUcetnihoVykazuEnum.Tisíce)
                                {
                                    // Tisíce works in thousands: 1 234 567.89 becomes 1234.56789
                                    // and, rounded to 0 places, 1235.
                                    obrat1 = obrat1 / 1000;
                                    obrat2 = obrat2 / 1000;
                                    mista = 0;

                                }

                                obrat1 = AXMath.Round(obrat1, mista);
                                ((CellRange)rangeHodnoty[i, 2]).Value = obrat1;
                                obrat2 = AXMath.Round(obrat2, mista);
                                ((CellRange)rangeHodnoty[i, 3]).Value = obrat2;

                            }
                        }

                        // Period end is DatumOd plus MesicDo months minus one day: a year starting
                        // on 1 January with MesicDo 12 gives 31 December.
                        string dat = this.UcetniRok.DatumOd.AddMonths(MesicDo).AddDays(-1).ToString("d");
                        // A period starting after the first month gets its start date as a prefix:
                        // MesicOd 4 on a 1 January year gives 1 April.
                        if (MesicOd > 1)
                        {
                            dat = (this.UcetniRok.DatumOd.AddMonths(MesicOd - 1)).ToString("d") + " - " + dat;
                        }
                        string zaokr = "(v celých Kč)";
                        if (Zaokrouhleni == ZaokrouhleniUcetnihoVykazuEnum.Tisíce)
                        {
                            zaokr = "(v celých tisících Kč)";

                        }
                        else if (Zaokrouhleni == ZaokrouhleniUcetnihoVykazuEnum.Haléře)
                        {
                            zaokr = "(v Kč na 2 des.místa)";

                        }
                        // The header cells sit at fixed positions in column 4 of the first sheet,
                        // so the template must leave them free.
                        wb.Worksheets[0].Cells[2, 4].Value = dat;

                        wb.Worksheets[0].Cells[3, 4].Value = zaokr;
                        wb.Worksheets[0].ActiveView.ShowFormulas = false;


                        string r = "v plném rozsahu ke dni";
                        if (Rozsah == RozsahUcetnihoVykazuEnum.Ve_zkráceném_rozsahu)
                            r = "ve zkráceném rozsahu ke dni";
                        wb.Worksheets[0].Cells[1, 4].Value = r;
                        // Company identification and address are read from
                        // SupervisorKlasikCore.FirmaMajiteleLicence into the fixed header cells.
                        wb.Worksheets[0].Cells[5, 4].Value = SupervisorKlasikCore.FirmaMajiteleLicence?.Ico;
                        wb.Worksheets[0].Cells[2, 5].Value = SupervisorKlasikCore.FirmaMajiteleLicence?.Nazev;
                        wb.Worksheets[0].Cells[3, 5].Value = SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo.Ulice;
                        wb.Worksheets[0].Cells[4, 5].Value = SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo.PSC + " " + SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo.Obec;

                        // Recalculates the template formulas from the rounded values, so total
                        // rows now show sums of rounded figures for OpravaZaokrohleni to check.
                        wb.Calculate();

                        // Current period: column 2 is checked and corrected against sheet 1.
                        // Previous period: column 3 against sheet 2. In both, the P/Z markers are
                        // read from definition column 2.
                        if (!BezKorekceZaokrouhleni)
                        {
                            OpravaZaokrohleni(wb, rangeHodnoty, rangeUcty, 2, 2, 0, 2, 0, 1, "Letos");
                            OpravaZaokrohleni(wb, rangeHodnoty, rangeUcty, 3, 3, 0, 2, 0, 2, "Loni");
                        }

                        // Each formula cell is overwritten with its computed value, so the saved
                        // file keeps the final numbers as constants.
                        for (int i = 0; i < radku; i++)
                        {

                            if (((CellRange)rangeHodnoty[i, 2]).HasFormula)
                            {
                                ((CellRange)rangeHodnoty[i, 2]).Value = ((CellRange)rangeHodnoty[i, 2]).Value;
                            }
                            if (((CellRange)rangeHodnoty[i, 3]).HasFormula)
                            {
                                ((CellRange)rangeHodnoty[i, 3]).Value = ((CellRange)rangeHodnoty[i, 3]).Value;
                            }
                        }
                    }
                    else if (Definice.Druh == DruhUcetnihoVykazuEnum.Rozvaha)
                    {
                        // Rozvaha branch. When the previous year's debit plus credit exceeds 100
                        // 000 000, the rounded asset columns use the shorter format patterns.
                        if (data2.Sum(x => x.ObratMD + x.ObratDAL) > 100000000)
                        {
                            cislaF = "# ##0.00";

                            cislaC = "# ### ##0";
                        }
                        // Asset definitions carry two account sets per row: columns 0–1 feed value
                        // column 2, and columns 2–3 feed value column 3.
                        rangeUcty = wb.Range["uctyAktiva"];
                        // Holds the previous-year sum of the first account set so the second set
                        // can be subtracted from it.
                        decimal obratHlavicka = 0;
                        rangeHodnoty = wb.Range["DPPOAktiva"];
                        int radkuA = rangeHodnoty.RowCount;
                        // The number of asset rows, kept as the row offset at which liabilities
                        // are placed on sheets 3 and 4.
                        int radkuAB = radkuA;
                        wb.Worksheets[0].Name = "ROZVAHA";
                        // The exact amounts go into columns 2 and 3, and column 5 takes the
                        // previous year. Column 4 is never written and keeps what the template
                        // holds.
                        for (int i = 0; i < radkuA; i++)
                        {
                            ((CellRange)rangeHodnoty[i, 2]).NumberFormat = "# ### ### ##0.00";
                            ((CellRange)rangeHodnoty[i, 3]).NumberFormat = "# ### ### ##0.00";
                            ((CellRange)rangeHodnoty[i, 4]).NumberFormat = "# ### ### ##0.00";
                            ((CellRange)rangeHodnoty[i, 5]).NumberFormat = "# ### ### ##0.00";

                            string t = ((CellRange)rangeUcty[i, 0]).Value.ToString().Trim();
                            string ucty = ((CellRange)rangeUcty[i, 1]).Value.ToString();

                            if (!String.IsNullOrWhiteSpace(t) && !String.IsNullOrWhiteSpace(ucty))
                            {
                                filter = CovertToWhereClauseoperator("Ucet", ucty);
                                decimal obrat = data.AsQueryable().AddWherePart(filter).Sum(x => x.ObratMD - x.ObratDAL);
                                decimal obrat2 = data2.AsQueryable().AddWherePart(filter).Sum(x => x.ObratMD - x.ObratDAL);
                                if (t == "D")
                                {
                                    obrat = -obrat;
                                    obrat2 = -obrat2;
                                }
                                obratHlavicka = obrat2;

                                ((CellRange)rangeHodnoty[i, 2]).Value = obrat;

                                // The second account set of the same row feeds column 3; a blank
                                // marker or list makes both of its sums 0.
                                t = ((CellRange)rangeUcty[i, 2]).Value.ToString().Trim();
                                ucty = ((CellRange)rangeUcty[i, 3]).Value.ToString();
                                if (String.IsNullOrWhiteSpace(t) || String.IsNullOrWhiteSpace(ucty))
                                {
                                    obrat = 0;
                                    obrat2 = 0;
                                }
                                else
                                {

                                    filter = CovertToWhereClauseoperator("Ucet", ucty);
                                    obrat = data.AsQueryable().AddWherePart(filter).Sum(x => x.ObratMD - x.ObratDAL);
                                    obrat2 = data2.AsQueryable().AddWherePart(filter).Sum(x => x.ObratMD - x.ObratDAL);
                                    if (t == "D")
                                    {
                                        obrat = -obrat;
                                        obrat2 = -obrat2;
                                    }
                                }
                                // Previous-year column 5 is the first set minus the second set:
                                // 500 000 and 120 000 give 380 000. With no second set, column 5
                                // is the first set's full amount.
                                obrat2 = obratHlavicka - obrat2;


                                ((CellRange)rangeHodnoty[i, 3]).Value = obrat;

                                if (!Definice.RucniZadaniMinuleObdobi)
                                    ((CellRange)rangeHodnoty[i, 5]).Value = obrat2;
                            }
                        }
                        // Sheets 1 to 4 receive copies below, so a template with fewer than five
                        // sheets is padded: two sheets gain three more.
                        int max = wb.Worksheets.Count;
                        if (max < 5)
                        {
                            for (int n = 1; n <= 5 - max; n++)
                            {
                                wb.Worksheets.Add();
                            }
                        }
                        
                        // The exact asset values are copied to the top-left corner of sheets 1 and
                        // 2 before any rounding.
                        wb.Worksheets[1][0, 0].CopyFrom(rangeHodnoty);
                        wb.Worksheets[2][0, 0].CopyFrom(rangeHodnoty);
                        // Columns 2, 3 and 5 are rounded in place; column 4 only gets its format.
                        for (int i = 0; i < radkuA; i++)
                        {
                            if (Zaokrouhleni == ZaokrouhleniUcetnihoVykazuEnum.Haléře)
                            {
                                ((CellRange)rangeHodnoty[i, 2]).NumberFormat = cislaF;
                                ((CellRange)rangeHodnoty[i, 3]).NumberFormat = cislaF;
                                ((CellRange)rangeHodnoty[i, 4]).NumberFormat = cislaF;
                                ((CellRange)rangeHodnoty[i, 5]).NumberFormat = cislaF;
                            }
                            else
                            {
                                ((CellRange)rangeHodnoty[i, 2]).NumberFormat = cislaC;
                                ((CellRange)rangeHodnoty[i, 3]).NumberFormat = cislaC;
                                ((CellRange)rangeHodnoty[i, 4]).NumberFormat = cislaC;
                                ((CellRange)rangeHodnoty[i, 5]).NumberFormat = cislaC;
                            }
                            string t = ((CellRange)rangeUcty[i, 0]).Value.ToString().Trim();
                            string ucty = ((CellRange)rangeUcty[i, 1]).Value.ToString();
                            if (!String.IsNullOrWhiteSpace(t) && !String.IsNullOrWhiteSpace(ucty))
                            {
                                decimal obrat1 = Convert.ToDecimal(((CellRange)rangeHodnoty[i, 2]).Value.NumericValue);
                                decimal obrat2 = Convert.ToDecimal(((CellRange)rangeHodnoty[i, 3]).Value.NumericValue);
                                decimal zobrt = Convert.ToDecimal(((CellRange)rangeHodnoty[i, 5]).Value.NumericValue);
                                int mista = 0;
                                if (Zaokrouhleni == ZaokrouhleniUcetnihoVykazuEnum.Haléře)
                                {
                                    mista = 2;

                                }
                                else if (Zaokrouhleni == ZaokrouhleniUcetnihoVykazuEnum.Koruny)
                                {
                                    mista = 0;

                                }
                                else if (Zaokrouhleni == ZaokrouhleniUcetnihoVykazuEnum.Tisíce)
                                {
                                    // In thousands mode all three values are divided before
                                    // rounding, the same way as in the profit-and-loss branch.
                                    obrat1 = obrat1 / 1000;
                                    obrat2 = obrat2 / 1000;
                                    zobrt = zobrt / 1000;
                                    mista = 0;

                                }
                                obrat1 = AXMath.Round(obrat1, mista);
                                ((CellRange)rangeHodnoty[i, 2]).Value = obrat1;

                                obrat2 = AXMath.Round(obrat2, mista);
                                ((CellRange)rangeHodnoty[i, 3]).Value = obrat2;

                                zobrt = AXMath.Round(zobrt, mista);
                                ((CellRange)rangeHodnoty[i, 5]).Value = zobrt;
                            }
                        }
                        // Recalculates formulas, including column 4, from the rounded values
                        // before they are checked.
                        wb.Calculate();

                        if (!BezKorekceZaokrouhleni)
                        {
                            // Current assets: column 4 is checked and column 2 is corrected, on
                            // sheet 1. Previous assets: column 5 is both checked and corrected, on
                            // sheet 2. The markers come from definition column 4.
                            OpravaZaokrohleni(wb, rangeHodnoty, rangeUcty, 4, 2, 0, 4, 0, 1, "Aktiva letos");
                            OpravaZaokrohleni(wb, rangeHodnoty, rangeUcty, 5, 5, 0, 4, 0, 2, "Aktiva loni");
                        }

                        // Liabilities use their own named ranges, with the current period in
                        // column 2 and the previous one in column 4. From here rangeHodnoty and
                        // rangeUcty point at these.
                        rangeUcty = wb.Range["uctyPasiva"];
                        obratHlavicka = 0;
                        rangeHodnoty = wb.Range["DPPOPasiva"];
                        // radkuA is reused for the liability row count; radkuAB still holds the
                        // asset count.
                        radkuA = rangeHodnoty.RowCount;
                        for (int i = 0; i < radkuA; i++)
                        {
                            ((CellRange)rangeHodnoty[i, 2]).NumberFormat = "# ### ### ##0.00";
                            ((CellRange)rangeHodnoty[i, 4]).NumberFormat = "# ### ### ##0.00";

                            string t = ((CellRange)rangeUcty[i, 0]).Value.ToString().Trim();
                            string ucty = ((CellRange)rangeUcty[i, 1]).Value.ToString();

                            if (!String.IsNullOrWhiteSpace(t) && !String.IsNullOrWhiteSpace(ucty))
                            {
                                filter = CovertToWhereClauseoperator("Ucet", ucty);
                                decimal obrat = data.AsQueryable().AddWherePart(filter).Sum(x => x.ObratMD - x.ObratDAL);
                                decimal obrat2 = data2.AsQueryable().AddWherePart(filter).Sum(x => x.ObratMD - x.ObratDAL);
                                if (t == "D")
                                {
                                    obrat = -obrat;
                                    obrat2 = -obrat2;
                                }

                                ((CellRange)rangeHodnoty[i, 2]).Value = obrat;

                                if (!Definice.RucniZadaniMinuleObdobi)
                                    ((CellRange)rangeHodnoty[i, 4]).Value = obrat2;
                            }
                        }

                        // The liability block goes to sheets 3 and 4 starting at row radkuAB + 1.
                        // The same offset is passed later as prvniRadek so the rows line up.
                        wb.Worksheets[3][radkuAB + 1, 0].CopyFrom(rangeHodnoty);
                        wb.Worksheets[4][radkuAB + 1, 0].CopyFrom(rangeHodnoty);
                        for (int i = 0; i < radkuA; i++)
                        {
                            // Uses fixed patterns, so the switch to shorter formats made for large
                            // previous-year turnover does not reach liability cells.
                            if (Zaokrouhleni == ZaokrouhleniUcetnihoVykazuEnum.Haléře)
                            {
                                ((CellRange)rangeHodnoty[i, 2]).NumberFormat = "# ### ### ##0.00";
                                ((CellRange)rangeHodnoty[i, 4]).NumberFormat = "# ### ### ##0.00";
                            }
                            else
                            {
                                ((CellRange)rangeHodnoty[i, 2]).NumberFormat = "# ### ### ##0";
                                ((CellRange)rangeHodnoty[i, 4]).NumberFormat = "# ### ### ##0";
                            }
                            string t = ((CellRange)rangeUcty[i, 0]).Value.ToString().Trim();
                            string ucty = ((CellRange)rangeUcty[i, 1]).Value.ToString();
                            if (!String.IsNullOrWhiteSpace(t) && !String.IsNullOrWhiteSpace(ucty))
                            {
                                // The same rounding rule as the asset pass, applied to current
                                // column 2 and previous column 4.
                                decimal obrat1 = Convert.ToDecimal(((CellRange)rangeHodnoty[i, 2]).Value.NumericValue);
                                decimal obrat2 = Convert.ToDecimal(((CellRange)rangeHodnoty[i, 4]).Value.NumericValue);
                                int mista = 0;
                                if (Zaokrouhleni == ZaokrouhleniUcetnihoVykazuEnum.Haléře)
                                {
                                    mista = 2;

                                }
                                else if (Zaokrouhleni == ZaokrouhleniUcetnihoVykazuEnum.Koruny)
                                {
                                    mista = 0;

                                }
                                else if (Zaokrouhleni == ZaokrouhleniUcetnihoVykazuEnum.Tisíce)
                                {
                                    obrat1 = obrat1 / 1000;
                                    obrat2 = obrat2 / 1000;
                                    mista = 0;

                                }
                                obrat1 = AXMath.Round(obrat1, mista);
                                ((CellRange)rangeHodnoty[i, 2]).Value = obrat1;

                                obrat2 = AXMath.Round(obrat2, mista);
                                ((CellRange)rangeHodnoty[i, 4]).Value = obrat2;
                            }
                        }
                        wb.Calculate();

                        // The Rozvaha header shows only the period's end date, with no start-date
                        // prefix.
                        string dat = this.UcetniRok.DatumOd.AddMonths(MesicDo).AddDays(-1).ToString("d");

                        string zaokr = "(v celých Kč)";
                        if (Zaokrouhleni == ZaokrouhleniUcetnihoVykazuEnum.Tisíce)
                        {
                            zaokr = "(v celých tisících Kč)";

                        }
                        else if (Zaokrouhleni == ZaokrouhleniUcetnihoVykazuEnum.Haléře)
                        {
                            zaokr = "(v Kč na 2 des.místa)";

                        }
                        // The Rozvaha header uses columns 5 and 8 of the first sheet.
                        wb.Worksheets[0].Cells[2, 5].Value = dat;

                        wb.Worksheets[0].Cells[3, 5].Value = zaokr;
                        string r = "v plném rozsahu ke dni";
                        if (Rozsah == RozsahUcetnihoVykazuEnum.Ve_zkráceném_rozsahu)
                            r = "ve zkráceném rozsahu ke dni";
                        wb.Worksheets[0].Cells[1, 5].Value = r;
                        wb.Worksheets[0].Cells[5, 5].Value = SupervisorKlasikCore.FirmaMajiteleLicence?.Ico;

                        wb.Worksheets[0].Cells[2, 8].Value = SupervisorKlasikCore.FirmaMajiteleLicence?.Nazev;
                        wb.Worksheets[0].Cells[3, 8].Value = SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo.Ulice;
                        wb.Worksheets[0].Cells[4, 8].Value = SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo.PSC + " " + SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo.Obec;
                        
                        wb.Worksheets[0].ActiveView.ShowFormulas = false;

                        if (!BezKorekceZaokrouhleni)
                        {
                            // Liability corrections use sheets 3 and 4 with the row offset; the
                            // markers come from definition column 4.
                            OpravaZaokrohleni(wb, rangeHodnoty, rangeUcty, 2, 2, 0, 4, radkuAB + 1, 3, "pasiva letos");
                            OpravaZaokrohleni(wb, rangeHodnoty, rangeUcty, 4, 4, 0, 4, radkuAB + 1, 4, "pasiva loni");
                        }

                        // Recalculates once more so formula cells include the corrections before
                        // they are frozen. Only the liability range is frozen, because
                        // rangeHodnoty now refers to it.
                        wb.Calculate();
                        // tohle tu bylo za ucelem, aby ulozene excelove shetcy obsahovaly i spravne hodnoty definitavni byt jen v excel vypocetne, firmam asi vadi
                        for (int i = 0; i < radkuA; i++)
                        {

                            if (((CellRange)rangeHodnoty[i, 2]).HasFormula)
                            {
                                ((CellRange)rangeHodnoty[i, 2]).Value = ((CellRange)rangeHodnoty[i, 2]).Value;
                            }
                            if (((CellRange)rangeHodnoty[i, 4]).HasFormula)
                            {
                                ((CellRange)rangeHodnoty[i, 4]).Value = ((CellRange)rangeHodnoty[i, 4]).Value;
                            }
                        }
                    }

                    
                    // Shortened layout: every row marked "A" in the first column of
                    // VynechatZkracenyRozsah hides the first sheet's row with the same index i,
                    // counted from the sheet's first row.
                    if(Rozsah== RozsahUcetnihoVykazuEnum.Ve_zkráceném_rozsahu)
                    {
                        // nejprve musim zjisti dle zalozky ve zkracenem rozsahu hodnoty ktere se schovaji
                        // to jsou ty co mam /A/ 
                        try
                        {
                            // A failure here is logged and shown as a message, but the
                            // recalculation goes on and still saves.
                            CellRange cr = wb.Range["VynechatZkracenyRozsah"];
                            if (cr != null)
                            {
                                int r = cr.RowCount;
                                for (int i = 0; i < r; i++)
                                {
                                    string scht = ((CellRange)cr[i, 0]).Value.ToString().Trim();

                                    if (scht == "A")
                                    {
                                        wb.Worksheets[0].Rows[i].Visible = false;
                                    }
                                }

                            }
                        }
                        catch (Exception ex)
                        {
                            SupervisorCore.LogException(ex);
                            SupervisorCore.ShowDialogMessage("Chybna definice výkazu - nenalezena definice pro zkrácený rozsah");
                        }
                    }
                    try
                    {
                        // Columns spanned by Skryt are hidden and columns spanned by Odstrankovat
                        // get width 0. Both apply to the first sheet by column index.
                        CellRange cr = wb.Range["Skryt"];
                        if (cr != null)
                        {
                            for (int c = cr.LeftColumnIndex; c <= cr.RightColumnIndex; c++)
                            {
                                wb.Worksheets[0].Columns[c].Visible = false;
                            }
                        }
                        cr = wb.Range["Odstrankovat"];
                        if (cr != null)
                        {
                            for (int i = cr.LeftColumnIndex; i <= cr.RightColumnIndex; i++)
                            {
                                ((CellRange)wb.Worksheets[0].Columns[i]).ColumnWidth = 0;
                            }
                        }
                        // Makes the first sheet the one shown when the saved file is opened.
                        wb.Worksheets.ActiveWorksheet = wb.Worksheets[0];
                    }
                    catch (Exception ex)
                    {
                        SupervisorCore.LogException(ex);
                        SupervisorCore.ShowDialogMessage("Chybna - nenalezena definice oblasti ke skrytí");
                    }

                    // The filled workbook, with its helper sheets, replaces the template bytes in
                    // Vykaz.
                    Vykaz = wb.SaveDocument(DocumentFormat.Xlsx);
                    
                }
                
                // Reached only after a successful save.
                DatumSestaveni = DateTime.Now;
                result = true;
            }

            catch (Exception ex)
            {
                chyba = ex.Message;
            }

            return result;
        }
         
        
        /// <summary>
        /// Aligns one total with its exact value. It takes the first row marked "P" in column
        /// indexZaokr, rounds the exact value from sheet indexlist (row prvniRadek + i, column
        /// indexHodnotyKontroly) and compares it with the recalculated rounded cell. Any difference
        /// goes into the "Z" row whose adjusted value comes closest to its own exact value. Koruny
        /// example: exact total 1 000.40 gives 1 000, the rounded rows add up to 1 001, so the
        /// difference is 1. Among Z rows 300 (exact 300.45) and 201 (exact 200.6), the second moves
        /// to 200.
        /// </summary>
        public void OpravaZaokrohleni(Workbook wb, CellRange rangeHodnoty, CellRange rangeUcty, int indexHodnotyKontroly, int indexHodnotyOpravy, int IndexStrany, int indexZaokr, int prvniRadek = 0, int indexlist = 1, string sloupecVykazu = "")
        {
            // opraven zapis na 2 a 3 list kde neni pouzita spravna logika na rozvaze pro hodnoty vykazu N, tak se oprav i v listu obsahujici vysledny vykaz
            try
            {
                int v = wb.Worksheets.Count;
                int r = rangeHodnoty.RowCount;
                // Each call works on its own helper sheet, renamed with the label when one is
                // given.
                Worksheet sheet = wb.Worksheets[indexlist];
                if (!String.IsNullOrWhiteSpace(sloupecVykazu))
                    sheet.Name = String.Format("Zaokr. {0}", sloupecVykazu);
                // The diagnostics go one column past the width of the copied block, so they never
                // overwrite copied values.
                int c = rangeHodnoty.ColumnCount;
                bool bylaChyba = false;
                decimal rozdil = 0;
                // nejprve pouze priprava zda potrebujeme opravu s pousouzenim nejvetscho rozdilu
                for (int i = 0; i < r; i++)
                {
                    // Only rows marked "P" are totals to check.
                    if (((CellRange)rangeUcty[i, indexZaokr]).Value.ToString().Trim() == "P")
                    {
                        // The helper sheet still holds the unrounded value, rounded here to 2
                        // decimals before the mode's rounding.
                        decimal zaokroulhenaPresnecisleLetosAktivo = AXMath.Round(Convert.ToDecimal(((CellRange)wb.Worksheets[indexlist][prvniRadek + i, indexHodnotyKontroly]).Value.NumericValue), 2);
                        decimal pomocne = 0;
                        if (Zaokrouhleni == ZaokrouhleniUcetnihoVykazuEnum.Haléře)
                        {
                            pomocne = AXMath.Round(zaokroulhenaPresnecisleLetosAktivo, 2);
                        }
                        else if (Zaokrouhleni == ZaokrouhleniUcetnihoVykazuEnum.Koruny)
                        {
                            pomocne = AXMath.Round(zaokroulhenaPresnecisleLetosAktivo, 0);
                        }
                        else if (Zaokrouhleni == ZaokrouhleniUcetnihoVykazuEnum.Tisíce)
                        {
                            // In thousands mode the exact value is brought to thousands to match
                            // the rounded cell.
                            pomocne = AXMath.Round(zaokroulhenaPresnecisleLetosAktivo / 1000, 0);
                        }
                        // The rounded cell on the output sheet, recalculated by the caller's
                        // Calculate.
                        decimal hodnotaBunkyzRozvahy = Convert.ToDecimal(((CellRange)rangeHodnoty[i, indexHodnotyKontroly]).Value.NumericValue);
                        // The difference's sign follows the side marker so that the correction
                        // step can apply it in the same direction.
                        if (((CellRange)rangeUcty[i, IndexStrany]).Value.ToString().Trim() == "D")
                        {
                            rozdil = pomocne - hodnotaBunkyzRozvahy;
                        }
                        else
                        {
                            rozdil = hodnotaBunkyzRozvahy - pomocne;
                        }
                        ((CellRange)wb.Worksheets[indexlist][prvniRadek +i, c + 1]).Value = rozdil;
                        ((CellRange)wb.Worksheets[indexlist][prvniRadek + i, c + 1]).FillColor = System.Drawing.Color.IndianRed;
                        ((CellRange)wb.Worksheets[indexlist][0, c + 2]).Value = "ZAOKROUHLENÍ";
                        ((CellRange)wb.Worksheets[indexlist][0, c + 3]).Value = sloupecVykazu;
                        ((CellRange)wb.Worksheets[indexlist][1, c + 2]).Value = "Zaokroulená přesná hodnota";
                        ((CellRange)wb.Worksheets[indexlist][1, c + 3]).Value = pomocne;
                        ((CellRange)wb.Worksheets[indexlist][1, c + 3]).NumberFormat = "# ### ### ##0.00";

                        ((CellRange)wb.Worksheets[indexlist][2, c + 2]).Value = "Výpočet ze zaokrouhlených";
                        ((CellRange)wb.Worksheets[indexlist][2, c + 3]).Value = hodnotaBunkyzRozvahy;
                        ((CellRange)wb.Worksheets[indexlist][2, c + 3]).NumberFormat = "# ### ### ##0.00";

                        ((CellRange)wb.Worksheets[indexlist][3, c + 2]).Value = "Rozdíl";
                        ((CellRange)wb.Worksheets[indexlist][3, c + 3]).Value = rozdil;
                        ((CellRange)wb.Worksheets[indexlist][3, c + 3]).NumberFormat = "# ### ### ##0.00";
                        // A difference of exactly 0 means nothing needs to be corrected.
                        if (rozdil != 0M)
                        {

                            bylaChyba = true;
                            if (ZvyraznitZaokrouhlenyUdaj)
                                ((CellRange)rangeHodnoty[i, indexHodnotyKontroly]).FillColor = System.Drawing.Color.LightGoldenrodYellow;
                        }
                        // Only the first "P" row is checked in each call.
                        break;
                    }
                }
                if(bylaChyba)
                {
                    // vyber bunku kde jeste nema korekci a je ve vhodnym rozmezi 
                    decimal minAbsHodnotarozdilu = 0;
                    int indexRadkuSeNejlepsichZaokrouhlenim = -1;
                    // Candidates are rows marked "Z" whose exact value is not 0; each gets its fit
                    // written into the diagnostic column.
                    for (int i = 0; i < r; i++)
                    {
                        if (((CellRange)rangeUcty[i, indexZaokr]).Value.ToString().Trim() == "Z")
                        {
                            decimal zaokroulhenaPresnecisleLetosAktivo = AXMath.Round(Convert.ToDecimal(((CellRange)wb.Worksheets[indexlist][prvniRadek + i, indexHodnotyKontroly]).Value.NumericValue), 2);
                            if (zaokroulhenaPresnecisleLetosAktivo != 0)
                            {
                                decimal hodnotaBunkyzRozvahy = Convert.ToDecimal(((CellRange)rangeHodnoty[i, indexHodnotyKontroly]).Value.NumericValue);
                                decimal pomocne = 0;
                                if (((CellRange)rangeUcty[i, IndexStrany]).Value.ToString().Trim() == "D")
                                {
                                    hodnotaBunkyzRozvahy += rozdil;// rozdil v excelu je zaporny takze se pocita plus
                                }
                                else
                                {
                                    hodnotaBunkyzRozvahy -= rozdil;
                                }
                                if (Zaokrouhleni == ZaokrouhleniUcetnihoVykazuEnum.Haléře)
                                {
                                    pomocne = AXMath.Round(hodnotaBunkyzRozvahy, 2);
                                }
                                else if (Zaokrouhleni == ZaokrouhleniUcetnihoVykazuEnum.Koruny)
                                {
                                    pomocne = AXMath.Round(hodnotaBunkyzRozvahy, 0);
                                }
                                else if (Zaokrouhleni == ZaokrouhleniUcetnihoVykazuEnum.Tisíce)
                                {
                                    // In thousands mode the adjusted value is brought back to
                                    // units: 4 thousands becomes 4 000 and is compared with an
                                    // exact 4 600, a fit of 600.
                                    pomocne = AXMath.Round(hodnotaBunkyzRozvahy * 1000, 0);
                                }
                                decimal chyba = Math.Abs(zaokroulhenaPresnecisleLetosAktivo - pomocne);
                                ((CellRange)wb.Worksheets[indexlist][prvniRadek + i, c + 1]).Value = chyba;
                                ((CellRange)wb.Worksheets[indexlist][prvniRadek + i, c + 1]).NumberFormat = "# ### ### ##0.00";
                                // A row whose adjusted value is 1 or less in magnitude is never
                                // chosen. If no row qualifies, no cell changes and only the
                                // diagnostics remain.
                                if (Math.Abs(hodnotaBunkyzRozvahy) > 1)
                                {
                                    if (indexRadkuSeNejlepsichZaokrouhlenim == -1)
                                    {
                                        minAbsHodnotarozdilu = Math.Abs(chyba);
                                        indexRadkuSeNejlepsichZaokrouhlenim = i;
                                    }
                                    else
                                    {
                                        // A strict less-than means that on a tie the earlier row
                                        // keeps the choice.
                                        if (Math.Abs(chyba) < minAbsHodnotarozdilu)
                                        {
                                            minAbsHodnotarozdilu = Math.Abs(chyba);
                                            indexRadkuSeNejlepsichZaokrouhlenim = i;
                                        }

                                    }
                                }


                            }
                        }
                    }
                    // The chosen row's correction cell, which can be a different column from the
                    // checked one, gets the difference added or subtracted according to its side
                    // marker.
                    if(indexRadkuSeNejlepsichZaokrouhlenim >=0)
                    {
                        ((CellRange)wb.Worksheets[indexlist][prvniRadek + indexRadkuSeNejlepsichZaokrouhlenim, c + 1]).FillColor = System.Drawing.Color.LightGreen;
                        if (((CellRange)rangeUcty[indexRadkuSeNejlepsichZaokrouhlenim, IndexStrany]).Value.ToString().Trim() == "D")
                        {
                            ((CellRange)rangeHodnoty[indexRadkuSeNejlepsichZaokrouhlenim, indexHodnotyOpravy]).Value = Convert.ToDecimal(((CellRange)rangeHodnoty[indexRadkuSeNejlepsichZaokrouhlenim, indexHodnotyOpravy]).Value.NumericValue) + rozdil;
                        }
                        else
                        {
                            ((CellRange)rangeHodnoty[indexRadkuSeNejlepsichZaokrouhlenim, indexHodnotyOpravy]).Value = Convert.ToDecimal(((CellRange)rangeHodnoty[indexRadkuSeNejlepsichZaokrouhlenim, indexHodnotyOpravy]).Value.NumericValue) - rozdil;
                        }
                        if (ZvyraznitZaokrouhlenyUdaj)
                            ((CellRange)rangeHodnoty[indexRadkuSeNejlepsichZaokrouhlenim, indexHodnotyOpravy]).FillColor = System.Drawing.Color.LightGreen;
                    }
                    
                    // Recalculates so that totals reflect the corrected cell.
                    wb.Calculate();
                }
                // Fits columns 0 to 10 of the helper sheet so the diagnostic labels can be read.
                wb.Worksheets[indexlist].Columns.AutoFit(0, 10);
            }
            catch (Exception ex)
            {
                // Rethrown, so a failure here reaches the outer catch of PrepoctiVykaz and ends up
                // in chyba.
                throw;
            }
        }
        /// <summary>
        /// Parses a ";"-separated list of codes or "start-end" ranges into a criterion on
        /// propertyName, the parts joined by OR. Each part becomes property &gt;= start and &lt;
        /// StringPlus1(end), compared as text. So "518" also matches longer codes such as "518100",
        /// and "501-504;518" covers from 501 below 505 plus from 518 below 519. A definition with
        /// no usable parts returns null.
        /// </summary>
        public static CriteriaOperator CovertToWhereClauseoperator(string propertyName, string definition)
        {
            CriteriaOperator condition = null;

            var conditions = definition.Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
            if (conditions.Length > 0)
            {
                for (int i = 0; i < conditions.Length; i++)
                {
                    var range = conditions[i].Split(new[] { "-" }, StringSplitOptions.RemoveEmptyEntries);
                    if (range.Length > 0)
                    {
                        var val1 = range[0].Trim();
                        if (!String.IsNullOrWhiteSpace(val1))
                        {
                            // Parts whose start contains anything but digits are skipped without
                            // any message.
                            if (!val1.Any(x => !Char.IsNumber(x)))
                            {
                                // A single code has its own successor as the upper bound; a range
                                // uses the successor of its end.
                                var val2 = StringPlus1(val1);
                                if (range.Length > 1)
                                {
                                    val2 = StringPlus1(range[1]);

                                }
                                // The ranges are ORed together. When condition is still null, the
                                // null operand drops out, so the first range stands alone.
                                // An all-nines end gains a digit and would sort below the start, so
                                // such an end gets no upper bound.
                                CriteriaOperator mez = val2.Length > (range.Length > 1 ? range[1].Trim() : val1).Length ? null : new BinaryOperator(propertyName, val2, BinaryOperatorType.Less);
                                condition = condition | new BinaryOperator(propertyName, val1, BinaryOperatorType.GreaterOrEqual) & mez;
                            }
                        }
                    }
                }
            }
            return condition;
        }
        /// <summary>
        /// Increments a numeric code and keeps its leading zeros: "0123" becomes "0124". In "0099"
        /// one zero is dropped as the number grows a digit, giving "0100". "999" becomes "1000",
        /// and an all-zero code becomes "1". A value beyond Int32 makes Convert.ToInt32 throw an
        /// OverflowException.
        /// </summary>
        private static string StringPlus1(string ciselnyKod)
        {
            int i = 0;
            // i becomes the index of the first non-zero digit, or stays 0 when every digit is
            // zero.
            for (int k = 0; k < ciselnyKod.Length; k++)
                if (ciselnyKod[k] != '0')
                {
                    i = k;
                    break;
                }
            var cislo = Convert.ToInt32(ciselnyKod);
            if (i>0)
            {
                string sablonaNuly = ciselnyKod.Substring(0,i);
                // When adding one lengthens the number, one leading zero is dropped so the total
                // length stays the same.
                if ((cislo + 1).ToString().Length != cislo.ToString().Length)
                    sablonaNuly = sablonaNuly.Substring(0, sablonaNuly.Length - 1);
                return sablonaNuly + (Convert.ToInt32(ciselnyKod) + 1).ToString();            }
            else
                return (Convert.ToInt32(ciselnyKod) + 1).ToString();
        }
        /// <summary>
        /// Per-account totals kept as a value type in a list. PrepoctiVykaz fills only Ucet,
        /// ObratMD and ObratDAL, so the other members keep their defaults.
        /// </summary>
        private struct NapocetUctu
        {
            public string Ucet { get; set; }
            public int Mesic { get; set; }
            public string Rok { get; set; }
            public string Stredisko { get; set; }
            public string Cinnost { get; set; }
            public string Zakazka { get; set; }
            public decimal ObratMD { get; set; }
            public decimal ObratDAL { get; set; }
        }
    }
}
