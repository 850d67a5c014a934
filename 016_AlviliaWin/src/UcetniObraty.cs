/*
 * Implements a spreadsheet formula function that sums CastkaMD minus CastkaDAL of UcetniZapis
 * records. The sum covers one accounting year, an optional inclusive range of month numbers and
 * optional Stredisko and Cinnost code filters, and only the accounts picked by a code-range text.
 * Evaluate builds the database criteria from every argument except the account one, runs one
 * grouped query for each distinct criteria and keeps the per-account totals in Obraty, keyed by
 * the criteria text. The account argument becomes a criteria through CovertToWhereClauseoperator
 * and is applied only to those cached totals in memory, so cells that differ just in the account
 * range reuse one query. StringPlus1 supplies the exclusive upper bound of each code range.
 */
using Torravio.Framework;
using Torravio.Framework.Core;
using DevExpress.Data.Filtering;
using DevExpress.Spreadsheet.Functions;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.DB.Helpers;
using Alvilia.Aplikace;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Alvilia.Win
{
    public class UcetniObraty : ICustomFunction
    {
        /// <summary>
        /// Per-account totals keyed by the criteria text. The dictionary is created on first use
        /// and entries are never removed, so a repeated key reads stored totals instead of the
        /// database for the life of this instance.
        /// </summary>
        Dictionary<string, List<NapocetUctu>> Obraty;
        Session session = SupervisorCore.GetSession();
        /// <summary>
        /// Cached result row; Evaluate fills only Ucet and Obrat, and the other members keep their
        /// default values.
        /// </summary>
        struct NapocetUctu
        {
            public string Ucet { get; set; }
            public int Mesic { get; set; }
            public string Rok { get; set; }
            public DS_TypUcetnihoObdobiEnum Typ { get; set; }
            public string Stredisko { get; set; }
            public string Cinnost { get; set; }
            public string Zakazka { get; set; }
            public decimal Obrat { get; set; }
        }

        public ParameterValue Evaluate(IList<ParameterValue> parameters, EvaluationContext context)
        {
            AXSourceGuard.Require(parameters, "parametry funkce ucobraty");
            // With three or fewer arguments no filter is built and the function returns 0.
            if (parameters.Count > 3)
            {
                CriteriaOperator ucetOdKod = null;
                // The account argument is left out of the query and the cache key. A number such
                // as 311 is turned into the text "311" and parsed like any range definition.
                if (parameters[0].IsText)
                {
                    ucetOdKod = CovertToWhereClauseoperator("Ucet",parameters[0].TextValue);
                }
                else if (parameters[0].IsNumeric)
                {
                    ucetOdKod = CovertToWhereClauseoperator("Ucet", parameters[0].NumericValue.ToString());
                }

                CriteriaOperator whereClause = !(new BinaryOperator(nameof(UcetniMesic) + "." + nameof(UcetniMesic.Typ), TypUcetnihoMesiceEnum.UzavřeníÚčtů));

                if (parameters[1].IsText)
                {
                    whereClause &= new BinaryOperator(nameof(UcetniMesic) + "." + nameof(UcetniMesic.UcetniRok) + "." + nameof(UcetniMesic.UcetniRok.Rok), parameters[1].TextValue);
                }
                else if (parameters[1].IsNumeric)
                {
                    whereClause &= new BinaryOperator(nameof(UcetniMesic) + "." + nameof(UcetniMesic.UcetniRok) + "." + nameof(UcetniMesic.UcetniRok.Rok), parameters[1].NumericValue.ToString());
                }
                else
                {
                    throw new AXValidationException("Chybí účetní rok pro funkci ucobraty.");
                }

                // Months are filtered only when both bounds are numbers. For example, 1 and 3 keep
                // Cislo 1, 2 and 3, and the int casts truncate fractions.
                if (parameters[2].IsNumeric && parameters[3].IsNumeric)
                {
                    int od= (int)parameters[2].NumericValue;
                    int @do = (int)parameters[3].NumericValue;
                    whereClause &=new BinaryOperator(nameof(UcetniMesic) + "." + nameof(UcetniMesic.Cislo), od,BinaryOperatorType.GreaterOrEqual) & new BinaryOperator(nameof(UcetniMesic) + "." + nameof(UcetniMesic.Cislo), @do, BinaryOperatorType.LessOrEqual) ;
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
                        stredisko = CovertToWhereClauseoperator("Stredisko.Kod", parameters[4].NumericValue.ToString());
                    }
                }
                CriteriaOperator cinnost = null;
                // Cinnost counts only when given as text; a numeric Cinnost argument is ignored.
                if (parameters.Count > 5 && parameters[5].IsText)
                {
                    cinnost = CovertToWhereClauseoperator("Cinnost.Kod", parameters[5].TextValue);
                }
                // Filters that were not given stay null and drop out when combined with &, so only
                // supplied arguments narrow the query.
                CriteriaOperator kriterium = whereClause & stredisko&cinnost;
                // Cells with the same year, months, Stredisko and Cinnost produce the same text
                // and share one cache entry.
                string key = kriterium.LegacyToString();
                if(Obraty == null)
                {
                    Obraty = new Dictionary<string, List<NapocetUctu>>();
                }
                List<NapocetUctu> res;
                if (Obraty.TryGetValue(key, out var ulozene))
                {
                    res = ulozene;
                }
                else
                {
                    using (Session session = SupervisorCore.GetSession())
                    {
                        // One row per account code, holding the sum of CastkaMD minus CastkaDAL
                        // over its matching entries.
                        var result = (session.Query<UcetniZapis>().AddWherePart(kriterium) as IQueryable<UcetniZapis>).GroupBy(x => x.Ucet.Kod)
                            .Select(x => new { ucet = x.Key, obrat = x.Sum(y => y.CastkaMD - y.CastkaDAL) })?.ToList();

                        if (result != null && result.Any())
                        {
                            res = result.Select(x => new NapocetUctu { Ucet = x.ucet, Obrat = x.obrat }).ToList();
                        }
                        else
                        {
                            res = new List<NapocetUctu>();
                        }
                        // An empty result is stored too, so a criteria with no entries is not
                        // queried again.
                        Obraty.Add(key, res);
                    }
                }
                // The account criteria targets the Ucet property of the cached rows, which holds
                // the account code.
                var obraty = res.AsQueryable().AddWherePart(ucetOdKod);
                var value = obraty.Sum(x=>x.Obrat);
                return new ParameterValue { NumericValue = Convert.ToDouble(value) };
            }
            return 0;
        }

        /// <summary>
        /// Konvertuje parametr funkce na WHERE kriterium
        /// </summary>       
        /// <param name="definition">Parametr funkce s filtrem</param>
        public static CriteriaOperator CovertToWhereClauseoperator(string propertyName, string definition)
        {
            // Parts separated by semicolons are joined with OR, and each part is a single code or
            // a from-to pair. For "311;501-518" the result is (>= "311" and < "312") or (>= "501"
            // and < "519"). In string order, a single "5" therefore matches every code starting
            // with 5.
            CriteriaOperator cedcriterium = null;
            var podminky = definition.Split(new string[] {";" }, System.StringSplitOptions.RemoveEmptyEntries) ;
            if (podminky != null && podminky.Length > 0)
                for (int i = 0; i < podminky.Length; i++)
                {
                    var rada = podminky[i].Split(new string[] { "-" }, System.StringSplitOptions.RemoveEmptyEntries);
                    if (rada != null && rada.Length > 0)
                    {
                        var od = rada[0].Trim();
                        if (!string.IsNullOrWhiteSpace(od))
                        {
                            // A part whose start holds any non-digit is skipped. If every part is
                            // skipped, the method returns null.
                            if (!od.Any(x => !char.IsNumber(x))) // rozsah
                            {
                                string @do = StringPlus1(od);
                                if (rada.Length > 1) @do = StringPlus1(rada[1]);
                                // An all-nines end gains a digit and would sort below the start, so
                                // such an end gets no upper bound.
                                CriteriaOperator mez = @do.Length > (rada.Length > 1 ? rada[1].Trim() : od).Length ? null : new BinaryOperator(propertyName, @do, BinaryOperatorType.Less);

                                // For "8-9", @do is "10", which is longer than "9", so mez is null
                                // and the part reduces to propertyName >= "8".
                                cedcriterium |= new BinaryOperator(propertyName, od, BinaryOperatorType.GreaterOrEqual) & mez;

                            }
                        }

                    }
                }

            return cedcriterium;
        }

        /// <summary>
        /// Adds one to a digit string and keeps its length when it has leading zeros. "0123" gives
        /// "0124", and "0099" gives "0100" because one zero makes room for the carry. Without
        /// leading zeros the length grows, so "999" gives "1000". Convert.ToInt32 throws for values
        /// outside the int range.
        /// </summary>
        private static string StringPlus1(string ciselnyKod)
        {
            int index = 0;
            for (int i = 0; i < ciselnyKod.Length; i++)
            {
                if (ciselnyKod[i] != '0')
                {
                    index = i;
                    break;
                }
            }

            // Převodem na číslo, inkrementací a zpětným převodem na text se vytvoří text
            // obsahující inkrementovanou číselnou hodnotu odpovídající kódu
            var cislo = Convert.ToInt32(ciselnyKod);
            if (index > 0)
            {
                string nuly = ciselnyKod.Substring(0, index);
                if ((cislo + 1).ToString().Length != cislo.ToString().Length)
                {
                    nuly = nuly.Substring(0, nuly.Length - 1);
                }
                return nuly + (cislo + 1).ToString();
            }
            return (cislo + 1).ToString();
        }

        public string GetName(CultureInfo culture)
        {
            return "ucobraty";
        }

        public string Name
        {
            get { return "ucobraty"; }
        }

        public ParameterInfo[] Parameters
        {
            // Four required value arguments, followed by the optional Stredisko and Cinnost
            // arguments.
            get { return new ParameterInfo[] { new ParameterInfo(ParameterType.Value), new ParameterInfo(ParameterType.Value), new ParameterInfo(ParameterType.Value), new ParameterInfo(ParameterType.Value), new ParameterInfo(ParameterType.Value, ParameterAttributes.Optional),  new ParameterInfo(ParameterType.Value, ParameterAttributes.Optional)  }; }
        }

        public ParameterType ReturnType
        {
            get { return ParameterType.Value; }
        }

        public bool Volatile
        {
            get { return false; }
        }
    }
}
