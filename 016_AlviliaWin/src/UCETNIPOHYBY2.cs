/*
 * Two custom spreadsheet functions that read accounting data through XPO sessions from
 * SupervisorCore. UCETNIPOHYBY2 sums Vysledek over monthly-turnover records of DS_ObratUctu. It
 * combines optional year, month range, account, centre and activity conditions into one criteria
 * and can flip the sign of the sum. Its account, centre and activity arguments use a definition
 * text of ";"-separated codes or "-" ranges, which CovertToWhereClauseoperator turns into string
 * comparisons. kondef checks a cell range of such definitions against the accounts with BezPohybu
 * set and reports each account matched by no cell or by more than one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Alvilia.Aplikace;
using Torravio.Framework;
using DevExpress.Data.Filtering;
using DevExpress.Spreadsheet;
using DevExpress.Spreadsheet.Functions;
using DevExpress.XtraReports.UI;
using DevExpress.Xpo;
namespace Alvilia.Win
{
    /// <summary>
    /// Vrátí součet pohybů na účtu.
    /// Parameters: rok, účet, [měsíc od], [měsíc do], středisko, činnost
    /// </summary>
    public class UCETNIPOHYBY2 : ICustomFunction
    {
        /// <summary>
        /// One session is taken when the function object is built and is reused by every Evaluate
        /// call; this class never disposes it.
        /// </summary>
        private DevExpress.Xpo.Session session = SupervisorCore.GetSession();
        public ParameterValue Evaluate(IList<ParameterValue> parameters, EvaluationContext context)
        {

            // With fewer than two arguments no query runs and the cell gets 0.
            if (parameters.Count >= 2)
            {
                CriteriaOperator whereClause = null;
                // Only monthly-turnover periods are summed. Months 2 and 3 narrow them to an inclusive
                // month range, so 1 and 3 cover months 1, 2 and 3.
                whereClause = new BinaryOperator("Obdobi.TypObdobi", DS_TypUcetnihoObdobiEnum.MěsíčníObrat);
                // A non-numeric year adds no year condition, so every year is summed.
                if (parameters[0].IsNumeric)
                    whereClause &= new BinaryOperator("Obdobi.KalendarniRok", (int)parameters[0].NumericValue); //rok
                if (parameters.Count > 2 && parameters[2].IsNumeric)
                    whereClause &= new BinaryOperator("Obdobi.KalendarniMesic", (int)parameters[2].NumericValue, BinaryOperatorType.GreaterOrEqual);//od

                if (parameters.Count > 3 && parameters[3].IsNumeric)
                    whereClause &= new BinaryOperator("Obdobi.KalendarniMesic", (int)parameters[3].NumericValue, BinaryOperatorType.LessOrEqual); //do

                int znaminko = 1;
                CriteriaOperator criteria = null;
                // The account argument needs at least two space-separated words. A first word "M"
                // negates the sum and any other first word keeps it positive; the second word is
                // the definition, so "M 501-504" means accounts 501 to 504 with sign -1. A single
                // word leaves criteria null, so no account condition applies, and words after the
                // second are ignored.
                if (parameters[1].IsText)
                {
                    string[] uceti = parameters[1].TextValue.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                    if (uceti.Length > 1)
                    {
                        if (uceti[0] == "M")
                        {
                            znaminko = -1;
                        }

                        criteria = CovertToWhereClauseoperator("Ucet.Ucet", uceti[1]);
                    }
                }

                
                CriteriaOperator stredisko = null;
                if (parameters.Count > 4)
                {
                    if (parameters[4].IsText)
                    {
                        
                        stredisko = CovertToWhereClauseoperator("Stredisko.Kod", parameters[4].TextValue);
                    }
                    if (parameters[4].IsNumeric)
                    {
                        // A numeric centre becomes text, so 100 is read as the definition "100".
                        stredisko = CovertToWhereClauseoperator("Stredisko.Kod", parameters[4].NumericValue.ToString());
                    }
                }

                CriteriaOperator cin = null;
                if (parameters.Count > 5 && parameters[5].IsText)
                {
                    cin = CovertToWhereClauseoperator("Cinnost.Kod", parameters[5].TextValue);
                }

                // The DevExpress & operator skips parts left null, so only the arguments actually
                // given narrow the sum.
                CriteriaOperator where = criteria & whereClause & stredisko & cin;

                CriteriaOperator expression = CriteriaOperator.Parse("Sum(Vysledek)");

                var hodnota = session.Evaluate(typeof(DS_ObratUctu), expression, where);
                var result = (Convert.ToDouble(hodnota) * znaminko);
                // Only a decimal sum is returned. Any other result, such as null, falls through to
                // 0.
                if (hodnota is decimal)
                {
                    return new ParameterValue { NumericValue = result };
                }
            }
            return 0;
        }
        /// <summary>
        /// Builds an OR of ranges from a definition: ";" separates pieces and each piece is "start"
        /// or "start-end". Each piece gives propertyName &gt;= start and &lt; end+1, compared as
        /// strings, so a short code acts as a prefix. For example, "5" gives &gt;= "5" and &lt;
        /// "6", which matches "5", "501" and "599", while "501-504" gives &gt;= "501" and &lt;
        /// "505". The result is null when the definition has no pieces.
        /// </summary>
        private static CriteriaOperator CovertToWhereClauseoperator(string propertyName, string definition)
        {
            CriteriaOperator And = null;

            var splitStrings = definition.Split(new string[] { ";" }, System.StringSplitOptions.RemoveEmptyEntries);
            if (splitStrings.Length > 0)
            {
                for (int j = 0; j < splitStrings.Length; j++)
                {
                    // Empty parts are dropped, so "-5" is read as the single code "5".
                    var rozsyrka = splitStrings[j].Split(new string[] { "-" }, System.StringSplitOptions.RemoveEmptyEntries);
                    if (rozsyrka.Length > 0)
                    {
                        string cislo1 = rozsyrka[0].Trim();
                        if (!string.IsNullOrWhiteSpace(cislo1))
                        {


                            // A start or end that is not an integer makes Convert.ToInt32 throw a
                            // FormatException.
                            string cislo2 = (Convert.ToInt32(cislo1) + 1).ToString();
                            if (rozsyrka.Length > 1)
                                cislo2 = (Convert.ToInt32(rozsyrka[1]) + 1).ToString();


                            // An all-nines end gains a digit and would sort below the start, so
                            // such an end gets no upper bound.
                            CriteriaOperator mez = cislo2.Length > (rozsyrka.Length > 1 ? rozsyrka[1].Trim() : cislo1).Length ? null : new BinaryOperator(propertyName, cislo2, BinaryOperatorType.Less);
                            // And starts as null, so the first range becomes the whole condition
                            // and each later range is ORed in.
                            And |= new BinaryOperator(propertyName, cislo1, BinaryOperatorType.GreaterOrEqual) & mez;
                        }
                    }
                }
            }


            return And;
        }

        public string GetName(System.Globalization.CultureInfo culture)
        {
            return "UCETNIPOHYBY2";
        }

        public string Name
        {
            get { return "UCETNIPOHYBY2"; }
        }

        /// <summary>
        /// Two required arguments (year, account) and four optional ones (month from, month to,
        /// centre, activity), in the order Evaluate reads them.
        /// </summary>
        public ParameterInfo[] Parameters
        {
            get
            {
                return new ParameterInfo[]
            {
                new ParameterInfo(ParameterType.Value,ParameterAttributes.Required),
                new ParameterInfo(ParameterType.Value,ParameterAttributes.Required),
                
                new ParameterInfo(ParameterType.Value,ParameterAttributes.Optional),
                new ParameterInfo(ParameterType.Value,ParameterAttributes.Optional),
                new ParameterInfo(ParameterType.Value,ParameterAttributes.Optional),
                new ParameterInfo(ParameterType.Value,ParameterAttributes.Optional),
            };
            }
        }

        public ParameterType ReturnType
        {
            get { return ParameterType.Value; }
        }

        /// <summary>
        /// A volatile function is recalculated on every worksheet recalculation, so the sum is
        /// queried again each time.
        /// </summary>
        public bool Volatile
        {
            get { return true; }
        }
    }

    /// <summary>
    /// Kontroluje definici uctu
    /// Parameters: rozsah bunek, uctova osnova
    /// </summary>
    public class KontrolaDefinice : ICustomFunction
    {
        /// <summary>
        /// Returns "Kontrola definice bez chyb" when every account is covered by exactly one cell,
        /// and otherwise one line per problem account. It returns "Chyba" when the first argument
        /// is not a range or is empty, and when any exception is thrown, after showing that
        /// exception.
        /// </summary>
        public ParameterValue Evaluate(IList<ParameterValue> parameters, EvaluationContext context)
        {
            try
            {
                CellRange range = null;
                string uo = null;
                const string vystup = "Kontrola definice bez chyb";
                string chyba = null;

                if (parameters.Count > 0 && parameters[0].IsRange)
                {
                    range = parameters[0].RangeValue;
                }
                // The chart-of-accounts filter is read only when exactly two arguments are passed.
                if (parameters.Count == 2 && parameters[1].IsText)
                {
                    uo = parameters[1].TextValue;
                }
                if (range != null && range.Count() > 0)
                {
                    // A separate session is opened for each call and disposed at the end of this
                    // block.
                    using (DevExpress.Xpo.Session xses = SupervisorCore.GetSession())
                    {

                        // Keyed by account Kod, each entry holds the account name and the cells
                        // whose definitions match it. Add throws on a duplicate Kod, and the catch
                        // then turns that into "Chyba".
                        Dictionary<string, System.Tuple<string, List<Cell>>> dicJedinecnychUctu = new Dictionary<string, System.Tuple<string, List<Cell>>>();

                        var xpcUcet = new XPCollection<Ucet>(xses);
                        xpcUcet.Criteria = new BinaryOperator("BezPohybu", true);
                        if (uo != null)
                        {
                            xpcUcet.Criteria &= UcetniObraty.CovertToWhereClauseoperator("Kod", uo);
                        }

                        foreach (Ucet ucet in xpcUcet)
                        {
                            dicJedinecnychUctu.Add(ucet.Kod, new System.Tuple<string, List<Cell>>(ucet.Nazev, new List<Cell>()));
                        }

                        foreach (var bunka in range)
                        {
                            if (bunka.Value.IsText)
                            {
                                // Each text cell's definition replaces the collection's Filter,
                                // and every account it yields gets the cell appended. A null
                                // criteria leaves that cell matched to nothing, and non-text cells
                                // are ignored.
                                xpcUcet.Filter = UcetniObraty.CovertToWhereClauseoperator("Kod", bunka.Value.TextValue);
                                if (!Equals(xpcUcet.Filter, null))
                                {
                                    foreach (Ucet ucet in xpcUcet)
                                    {
                                        Tuple<string, List<Cell>> data;
                                        if (dicJedinecnychUctu.TryGetValue(ucet.Kod, out data))
                                        {
                                            data.Item2.Add(bunka);
                                        }
                                    }
                                }
                            }
                        }




                        foreach (var item in dicJedinecnychUctu)
                        {
                            var pocet = item.Value.Item2.Count;
                            if (pocet == 0)
                            {
                                // chyba starts as null, and C# concatenation treats null as empty,
                                // so the first append starts the report.
                                chyba += string.Format("{0} - není definován{1}",
                                   item.Key, Environment.NewLine);
                            }
                            // An account matched by exactly one cell adds nothing to the report.
                            if (pocet > 1)
                            {
                                chyba += item.Key + " - výskyty ";
                                foreach (var bunka in item.Value.Item2)
                                {
                                    // A reference carries the sheet name only when the cell lies
                                    // on a different sheet from the calling cell.
                                    chyba += string.Format(" {0},", bunka.Worksheet == context.Sheet ? bunka.GetReferenceA1() : bunka.GetReferenceA1(ReferenceElement.IncludeSheetName)); //dej vedet listu
                                }
                                // Drops the trailing comma left after the last reference.
                                chyba = chyba.Substring(0, chyba.Length - 1) + Environment.NewLine;
                            }
                        }

                        return chyba == null ? vystup : chyba;
                    }


                }
            }
            catch (Exception ex)
            {
                SupervisorCore.ShowException(ex, LogSeverityEnum.Error, null);

            }
            return "Chyba";

        }

        public string GetName(System.Globalization.CultureInfo culture)
        {
            return "kondef";
        }

        public string Name
        {
            get { return "kondef"; }
        }

        public ParameterInfo[] Parameters
        {
            get
            {
                return new ParameterInfo[]
                {
                    new ParameterInfo(ParameterType.Reference,ParameterAttributes.Required),
                    new ParameterInfo(ParameterType.Value,ParameterAttributes.Optional),
                };
            }
        }

        public ParameterType ReturnType
        {
            get { return ParameterType.Value; }
        }
        public bool Volatile
        {
            get { return true; }
        }
    }
}
