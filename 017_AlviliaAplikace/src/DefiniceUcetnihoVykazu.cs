/*
 * Persists a financial statement definition whose layout is a spreadsheet stored as bytes, and
 * checks that definition against the chart of accounts. The check loads the workbook and collects
 * the in-scope accounts into a map keyed by code. It then walks named ranges row by row, matches
 * each M or D row's account pattern against those accounts, and records the statement line number
 * from a parallel input range. Finally it reports, sorted by code, every account that no row
 * matched or that more than one row matched.
 */
using Torravio.Framework;
using DevExpress.Data.Filtering;
using DevExpress.Spreadsheet;
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Alvilia.Aplikace
{
    [DataInfo("Definice účetního výkazu")]
    public class DefiniceUcetnihoVykazu : DatovyObjekt
    {
        private string _Nazev;
        [AXBindable("Název")]
        public string Nazev
        {
            get { return GetMemberValue<string>(nameof(Nazev), ref _Nazev); }
            set { SetMemberValue<string>(nameof(Nazev), value, ref _Nazev); }
        }
        private DruhUcetnihoVykazuEnum _Druh;
        [AXBindable("Druh")]
        public DruhUcetnihoVykazuEnum Druh
        {
            get { return GetMemberValue<DruhUcetnihoVykazuEnum>(nameof(Druh), ref _Druh); }
            set { SetMemberValue<DruhUcetnihoVykazuEnum>(nameof(Druh), value, ref _Druh); }
        }
        [AXBindable("Verze")]
        public string Verze
        {
            get { return GetMemberValue<string>(); }
            set { base.SetMemberValue<string>(value); }
        }
        [AXBindable("Výkaz")]
        public Byte[] Vykaz
        {
            get { return GetMemberValue<Byte[]>(); }
            set { base.SetMemberValue<Byte[]>(value); }
        }
        private bool _RucniZadaniMinuleObdobi;
        [AXBindable("Ruční zadání minulého období")]
        public bool RucniZadaniMinuleObdobi
        {
            get { return GetMemberValue(nameof(RucniZadaniMinuleObdobi), ref _RucniZadaniMinuleObdobi); }
            set { SetMemberValue(nameof(RucniZadaniMinuleObdobi), value, ref _RucniZadaniMinuleObdobi); }
        }
        [AXBindable("Protokol kontroly účtu"), DevExpress.Xpo.Size(-1)]
        public string ProtokolKontroly
        {
            get { return GetMemberValue<string>(); }
            set { base.SetMemberValue<string>(value); }
        }
        [AXBindable("Datum kontroly účtu")]
        public DateTime? DatumKontrolyUctu
        {
            get { return GetMemberValue<DateTime?>(); }
            set { base.SetMemberValue<DateTime?>(value); }
        }
        public override string DejKratkyPopis()
        {
            return string.Format("{0} {1} {2}", Druh, Nazev, Verze);
        }

        public DefiniceUcetnihoVykazu(Session session) : base(session) { }

        /// <summary>
        /// udělá jednoduchou kontrolu účtů v definici výkazu
        /// </summary>
        /// <param name="popis">text o průběhu kontroly, v případě chyb jejich seznam</param>
        /// <returns>true pokud je kontrola ok</returns>
        public bool KontrolaDefinice(ref string popis)
        {
            const int PORADI_VE_SPOLECNEM_RADKU = 0;
            bool uspesneDokonceno = true;
            // The output is cleared first so a caller never sees stale text from an earlier run.
            popis = "";
            try
            {
                // A null Vykaz makes the stream constructor throw, and the outer catch turns that
                // into a false result carrying the exception message.
                using (System.IO.Stream vst = new System.IO.MemoryStream(this.Vykaz))
                {
                    Workbook defUlohy = new Workbook();
                    defUlohy.LoadDocument(vst);
                    CellRange cilUloha = null;
                    CellRange vstupUloha = null;
                    Dictionary<string, System.Tuple<string, List<int>>> slozeni = new Dictionary<string, System.Tuple<string, List<int>>>();
                    DevExpress.Xpo.XPCollection<Ucet> kolUctu = new DevExpress.Xpo.XPCollection<Ucet>(this.DatovyProstor);
                    // Only accounts whose BezPohybu flag is true are checked; the kind of
                    // statement then narrows the set further.
                    kolUctu.Criteria = new BinaryOperator("BezPohybu", true);
                    // For profit and loss, only result accounts are kept, minus both internal
                    // types; for any other kind, every type except closing and off-balance
                    // accounts is kept.
                    if (Druh == DruhUcetnihoVykazuEnum.Výkaz_zisku_a_ztráty)
                        kolUctu.Criteria &= (new BinaryOperator("JeVysledkovy", true) & new NotOperator((new BinaryOperator("Typ", TypUctuEnum.VýnosovýVnitropodnikový) | new BinaryOperator("Typ", TypUctuEnum.NákladovýVnitropodnikový))));
                    else
                        kolUctu.Criteria &= new NotOperator((new BinaryOperator("Typ", TypUctuEnum.Uzávěrkový) | new BinaryOperator("Typ", TypUctuEnum.Podrozvahový)));

                    foreach (var v in kolUctu)
                    {
                        // A duplicate account code would make Add throw and end the whole check
                        // through the outer catch.
                        slozeni.Add(v.Kod, new System.Tuple<string, List<int>>(v.Nazev, new List<int>()));
                    }

                    string vysledek = null;
                    // Sets the number of column groups read per range: 1 for profit and loss and 2
                    // for other kinds. With 2, columns 2 and 3 of each row are also read as a
                    // second type and account pair.
                    int provest = 1;
                    // Profit and loss uses one range pair and leaves on the second pass; other
                    // kinds visit the Aktiva pair and then the Pasiva pair.
                    for (int i = 0; i < 2; i++)
                    {
                        cilUloha = null;
                        // Any failure while fetching the named ranges stops the check at once,
                        // with a message quoting the definition error.
                        try
                        {
                            if (Druh == DruhUcetnihoVykazuEnum.Výkaz_zisku_a_ztráty)
                            {
                                if (i == 0)
                                {
                                    cilUloha = defUlohy.Range["ucty"];
                                    vstupUloha = defUlohy.Range["DPPO"];
                                }
                                else
                                    break;
                            }
                            else
                            {
                                if (i == 0)
                                {
                                    cilUloha = defUlohy.Range["uctyAktiva"];
                                    vstupUloha = defUlohy.Range["DPPOAktiva"];
                                    provest = 2;
                                }
                                else
                                {
                                    cilUloha = defUlohy.Range["uctyPasiva"];
                                    vstupUloha = defUlohy.Range["DPPOPasiva"];
                                }
                            }
                        }
                        catch (Exception ext)
                        {
                            popis = string.Format("Kontrola nebylo provedena.{1}Chyba v definici výkazu:{1} {0}", ext.Message, Environment.NewLine);
                            return false;
                        }

                        // A missing or empty target range does not fail the check by itself. It
                        // only starts the report text, which a successful result later replaces.
                        if (cilUloha != null && cilUloha.Count() > 0)
                        {
                            int pocetRadku = cilUloha.RowCount;
                            for (int j = 0; j < provest; j++)
                            {
                                // Column offset: 0 reads the type in column 0 and the account in
                                // column 1; 2 reads columns 2 and 3.
                                int orez = 0;
                                /// v případě, že se provádí aktivní a pasivní řádek ve společném listu
                                if (j == 1)
                                    orez = 2;
                                for (int k = 0; k < pocetRadku; k++)
                                {
                                    string typUctu = cilUloha[k, orez].Value.ToString().Trim();
                                    // Only rows typed M or D carry an account pattern; all other
                                    // rows are skipped.
                                    if (typUctu == "M" || typUctu == "D")
                                    {
                                        string ucet = cilUloha[k, 1 + orez].Value.ToString();
                                        // The cell text is turned into a filter on Kod, which
                                        // combines with the fixed Criteria when the collection is
                                        // enumerated; a null filter skips the row.
                                        kolUctu.Filter = UcetniVykaz.CovertToWhereClauseoperator("Kod", ucet);
                                        if (!object.Equals(kolUctu.Filter, null))
                                        {
                                            foreach (var u in kolUctu)
                                            {
                                                System.Tuple<string, List<int>> pomocny;
                                                if (slozeni.TryGetValue(u.Kod, out pomocny))
                                                {
                                                    // The line number comes from column 0 of the input
                                                    // range at the same row index, so the input range
                                                    // needs at least as many rows as the target range.
                                                    // The same account matched twice yields two entries.
                                                    int cisloRadku = Convert.ToInt32(vstupUloha[k, PORADI_VE_SPOLECNEM_RADKU].Value.NumericValue);
                                                    pomocny.Item2.Add(cisloRadku);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            vysledek = "Nenalezena definice";
                        }
                    }
                    foreach (var item in slozeni.OrderBy<KeyValuePair<string, System.Tuple<string, List<int>>>, string>(x => x.Key))
                    {
                        int pocetVyskytu = item.Value.Item2.Count;
                        // An account that no row matched is reported as undefined and fails the
                        // check.
                        if (pocetVyskytu == 0)
                        {
                            vysledek = vysledek + item.Key + " - není definován" + Environment.NewLine;
                            uspesneDokonceno = false;
                        }
                        if (pocetVyskytu > 1)
                        {
                            vysledek = vysledek + item.Key + " - výskyty na řádcích";
                            foreach (int v in item.Value.Item2)
                            {
                                vysledek = vysledek + string.Format(" {0},", v);
                            }

                            // Drops the comma left after the last line number.
                            vysledek = vysledek.Substring(0, vysledek.Length - 1) + Environment.NewLine;
                            uspesneDokonceno = false;
                        }
                    }
                    popis = vysledek;
                }
            }
            catch (Exception ex)
            {
                // Any unexpected exception replaces the report with its message.
                popis = ex.Message;
                uspesneDokonceno = false;
            }
            // Success overwrites whatever report text was built, including a not-found note, with
            // a fixed all-clear message.
            if (uspesneDokonceno)
                popis = "Kontrola definice bez chyb";
            return uspesneDokonceno;
        }
    }
}
