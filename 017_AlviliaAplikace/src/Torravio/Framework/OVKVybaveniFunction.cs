/*
 * Works out which received orders are due for dispatch, from the list that
 * RizenySkladState.VychystejZkouska returns, and applies it three ways: to one loaded object
 * (Evaluate, OVKVybaveni), as an XPO criteria tree (GetCriteria), and as MS SQL text (Format). No
 * list is kept between calls, so every evaluation runs the schedule calculation again.
 */
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using Alvilia.Aplikace;
using static Alvilia.Aplikace.BLRizenySklad;

namespace Torravio.Framework
{
    /// <summary>
    /// Vlastni funkce OVKVybaveni(this) pro filtry objednavek doslych. Vraci true pro objednavky, ktere rozvrh vychystani
    /// (<see cref="RizenySkladState"/>) urcil k vybaveni; pro MS SQL se preklada na podminku "in" se seznamem jejich Oid.
    /// </summary>
    public class OVKVybaveniFunction : ICustomFunctionOperatorFormattable, ICustomFunctionOperatorQueryable, ICustomCriteriaOperatorQueryable
    {
        private const string FunctionName = "OVKVybaveni";

        /// <summary>
        /// PosledniChyba is read after the call, so a failed calculation throws instead of
        /// returning an empty or partial list.
        /// </summary>
        private static int[] DejObjednavkyKVybaveni()
        {
            RizenySkladState rizenySklad = new RizenySkladState();
            int[] objednavky = rizenySklad.VychystejZkouska(null, false, true, null, true).ToArray();
            if (rizenySklad.PosledniChyba != null)
                throw new System.InvalidOperationException("Rozvrh vychystani se nepodarilo spocitat, vysledek funkce OVKVybaveni proto nelze pouzit.", rizenySklad.PosledniChyba);
            return objednavky;
        }

        internal static string SestavPodminku(string operand, int[] objednavky)
        {
            // "in ()" is not valid SQL, so an empty list becomes an always-false condition; e.g.
            // {5, 9} with operand "[Oid]" gives "[Oid] in (5,9)".
            if (objednavky == null || !objednavky.Any())
                return "(1 = 0)";
            return operand + " in (" + string.Join(",", objednavky) + ")";
        }

        public object Evaluate(params object[] operands)
        {
            // A missing operand or one that is not an ObjednavkaDosla yields null, not false.
            ObjednavkaDosla objednavka = operands?.FirstOrDefault() as ObjednavkaDosla;
            if (objednavka != null)
                return DejObjednavkyKVybaveni().Contains(objednavka.Oid);
            return null;
        }

        public CriteriaOperator GetCriteria(params CriteriaOperator[] operands)
        {
            int[] objednavky = DejObjednavkyKVybaveni();
            // The operands are ignored and the condition is always on "Oid"; an empty list becomes
            // constant false, matching SestavPodminku.
            if (objednavky.Any())
                return new InOperator("Oid", objednavky);
            return new OperandValue(false);
        }

        public string Name
        {
            get { return FunctionName; }
        }

        public System.Reflection.MethodInfo GetMethodInfo()
        {
            // The lookup is by name, so FunctionName must equal the static OVKVybaveni method's
            // name.
            return typeof(OVKVybaveniFunction).GetMethod(FunctionName);
        }

        public static bool OVKVybaveni(XPBaseObject obj)
        {
            ObjednavkaDosla objednavka = obj as ObjednavkaDosla;
            return objednavka != null && DejObjednavkyKVybaveni().Contains(objednavka.Oid);
        }

        public System.Type ResultType(params System.Type[] operands)
        {
            return typeof(bool);
        }

        public string Format(System.Type providerType, params string[] operands)
        {
            if (typeof(MSSqlConnectionProvider).IsAssignableFrom(providerType))
                return SestavPodminku(operands.FirstOrDefault(), DejObjednavkyKVybaveni());
            throw new System.NotSupportedException("This provider is not supported: " + providerType.Name);
        }
    }
}
