/*
 * Implements the ucobraty spreadsheet formula function over DS_ObratUctu records. For each account
 * it sums ObratMD minus ObratDal within one accounting year, an optional inclusive range of month
 * numbers and optional Stredisko and Cinnost filters, then totals the accounts picked by a
 * code-range text. Year, months and period type are reached through the Obdobi reference of each
 * record. Evaluate caches the grouped per-account totals under the text of the database criteria
 * and applies the account criteria from CovertToWhereClauseoperator to the cached rows in memory.
 * Code ranges get their upper bounds from StringPlus1, and a bound made only of nines is widened
 * to a prefix match.
 */
using DevExpress.Data.Filtering;
using DevExpress.Spreadsheet.Functions;
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Torravio.Framework;
using Alvilia.Aplikace;

namespace Alvilia.Win
{
    public class ucobraty2 : ICustomFunction
    {
        /// <summary>
        /// Criteria text mapped to per-account totals; it lives as long as this instance and is
        /// only ever added to.
        /// </summary>
        Dictionary<string, List<NapocetUctu>> Obraty;
        Session session = SupervisorCore.GetSession();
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

        /// <summary>
        /// Arguments by position: account range, year, first month, last month, optional Stredisko,
        /// optional Cinnost. The result is the summed Obrat of the cached accounts that match the
        /// first argument.
        /// </summary>
        public ParameterValue Evaluate(IList<ParameterValue> parameters, EvaluationContext context)
        {
            AXSourceGuard.Require(parameters, "parametry funkce ucobraty");
            if (parameters.Count > 3)
            {
                CriteriaOperator ucetOdKod = null;
                if (parameters[0].IsText)
                {
                    ucetOdKod = CovertToWhereClauseoperator("Ucet", parameters[0].TextValue);
                }
                else if (parameters[0].IsNumeric)
                {
                    ucetOdKod = CovertToWhereClauseoperator("Ucet", parameters[0].NumericValue.ToString());
                }

                // Periods whose TypObdobi is UzavřeníÚčtů are always excluded.
                CriteriaOperator whereClause = !(new BinaryOperator("Obdobi" + "." + nameof(DS_UcetniDatum.TypObdobi), DS_TypUcetnihoObdobiEnum.UzavřeníÚčtů));

                if (parameters[1].IsText)
                {
                    // The year is matched against UcetniRok.Oznaceni as text, so a numeric 2024 is
                    // compared as "2024". Any other kind of value raises the validation error
                    // below.
                    whereClause &= new BinaryOperator("Obdobi" + "." + nameof(DS_UcetniDatum.UcetniRok) + "." + nameof(DS_UcetniDatum.UcetniRok.Oznaceni), parameters[1].TextValue);
                }
                else if (parameters[1].IsNumeric)
                {
                    whereClause &= new BinaryOperator("Obdobi" + "." + nameof(DS_UcetniDatum.UcetniRok) + "." + nameof(DS_UcetniDatum.UcetniRok.Oznaceni), parameters[1].NumericValue.ToString());
                }
                else
                {
                    throw new AXValidationException("Chybí účetní rok pro funkci ucobraty.");
                }

                if (parameters[2].IsNumeric && parameters[3].IsNumeric)
                {
                    // Both bounds must be numbers for the month filter to apply; they are
                    // inclusive and truncated to int.
                    int od = (int)parameters[2].NumericValue;
                    int @do = (int)parameters[3].NumericValue;
                    whereClause &= new BinaryOperator("Obdobi" + "." + nameof(DS_UcetniDatum.UcetniMesic) + "." + nameof(DS_UcetniDatum.UcetniMesic.Cislo), od, BinaryOperatorType.GreaterOrEqual) & new BinaryOperator("Obdobi" + "." + nameof(DS_UcetniDatum.UcetniMesic) + "." + nameof(DS_UcetniDatum.UcetniMesic.Cislo), @do, BinaryOperatorType.LessOrEqual);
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
                if (parameters.Count > 5 && parameters[5].IsText)
                {
                    cinnost = CovertToWhereClauseoperator("Cinnost.Kod", parameters[5].TextValue);
                }
                // Stredisko and Cinnost stay null when not given and drop out of the &
                // combination.
                CriteriaOperator kriterium = whereClause & stredisko & cinnost;
                string key = kriterium.LegacyToString();
                if (Obraty == null)
                {
                    Obraty = new Dictionary<string, List<NapocetUctu>>();
                }
                List<NapocetUctu> res;
                // On a hit the stored list is used without touching the database.
                if (Obraty.TryGetValue(key, out var ulozene))
                {
                    res = ulozene;
                }
                else
                {
                    using (Session session = SupervisorCore.GetSession())
                    {
                        // Groups the matching records by the account's Ucet and sums ObratMD minus
                        // ObratDal, giving one row per account.
                        var result = (session.Query<DS_ObratUctu>().AddWherePart(kriterium) as IQueryable<DS_ObratUctu>).GroupBy(x => x.Ucet.Ucet)
                            .Select(x => new { ucet = x.Key, obrat = x.Sum(y => y.ObratMD - y.ObratDal) })?.ToList();

                        if (result != null && result.Any())
                        {
                            res = result.Select(x => new NapocetUctu { Ucet = x.ucet, Obrat = x.obrat }).ToList();
                        }
                        else
                        {
                            res = new List<NapocetUctu>();
                        }
                        // Empty results are cached as an empty list.
                        Obraty.Add(key, res);
                    }
                }
                // Only the account criteria is evaluated here, against the Ucet field of the
                // cached rows.
                var obraty = res.AsQueryable().AddWherePart(ucetOdKod);
                var value = obraty.Sum(x => x.Obrat);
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
            // Semicolons separate parts joined by OR, and a dash splits a part into start and end.
            // For "501-518" the part becomes >= "501" and < "519", and a single "5" becomes >= "5"
            // and < "6".
            CriteriaOperator cedcriterium = null;
            var podminky = definition.Split(new string[] { ";" }, System.StringSplitOptions.RemoveEmptyEntries);
            if (podminky != null && podminky.Length > 0)
                for (int i = 0; i < podminky.Length; i++)
                {
                    var rada = podminky[i].Split(new string[] { "-" }, System.StringSplitOptions.RemoveEmptyEntries);
                    if (rada != null && rada.Length > 0)
                    {
                        var od = rada[0].Trim();
                        if (!string.IsNullOrWhiteSpace(od))
                        {
                            // A part whose start contains a non-digit is skipped; with no usable
                            // part the result is null.
                            if (!od.Any(x => !char.IsNumber(x))) // rozsah
                            {
                                string @do = StringPlus1(od);
                                if (rada.Length > 1) @do = StringPlus1(rada[1]);
                                // The end of a pair is trimmed here, so the length check sees the
                                // digits only.
                                string horni = (rada.Length > 1 ? rada[1] : od).Trim();
                                CriteriaOperator horniMez = new BinaryOperator(propertyName, @do, BinaryOperatorType.Less);
                                // A bound made only of nines gains a digit when incremented, so it is matched as a prefix instead.
                                if (@do.Length > horni.Length) horniMez = new BinaryOperator(propertyName, horni, BinaryOperatorType.Less) | new FunctionOperator(FunctionOperatorType.StartsWith, new OperandProperty(propertyName), new OperandValue(horni));

                                // For "5-9", @do is "10", which is longer than "9", so the part
                                // becomes >= "5" and (< "9" or starts with "9"). That also takes
                                // codes such as "95".
                                cedcriterium |= new BinaryOperator(propertyName, od, BinaryOperatorType.GreaterOrEqual) & horniMez;

                            }
                        }
                    }
                }

            return cedcriterium;
        }

        /// <summary>
        /// Increments a digit string and keeps its leading zeros where possible. "0041" gives
        /// "0042", "0099" gives "0100", and "99" grows to "100". Convert.ToInt32 throws when the
        /// value exceeds the int range.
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
                // When the increment adds a digit, as in 99 to 100, one leading zero is removed so
                // the result keeps its length.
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
            // Four required value arguments, then the optional Stredisko and Cinnost.
            get { return new ParameterInfo[] { new ParameterInfo(ParameterType.Value), new ParameterInfo(ParameterType.Value), new ParameterInfo(ParameterType.Value), new ParameterInfo(ParameterType.Value), new ParameterInfo(ParameterType.Value, ParameterAttributes.Optional), new ParameterInfo(ParameterType.Value, ParameterAttributes.Optional) }; }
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
