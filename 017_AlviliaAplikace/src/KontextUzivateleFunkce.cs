/*
 * Defines two zero-argument criteria functions, PrihlasenyUzivatelOid and StrediskoRoleOid, that
 * return an int from the current login. The first returns the user's Oid and the second the Oid of
 * the logged-in role's Stredisko. Both inherit from KontextOidFunkceBase, whose Evaluate and
 * Format read the same value, so in-memory evaluation and SQL text carry the same number.
 * KontextUzivateleFunkce registers and unregisters the two singleton instances together.
 */
using DevExpress.Data.Filtering;
using System;

namespace Alvilia.Aplikace
{
    public static class KontextUzivateleFunkce
    {
        public static void Register()
        {
            CriteriaOperator.RegisterCustomFunction(PrihlasenyUzivatelOidFunkce.Instance);
            CriteriaOperator.RegisterCustomFunction(StrediskoRoleOidFunkce.Instance);
        }

        public static bool Unregister()
        {
            // Both calls run before the results are combined, so a failure of the first does not
            // skip the second.
            bool result1 = CriteriaOperator.UnregisterCustomFunction(PrihlasenyUzivatelOidFunkce.Instance);
            bool result2 = CriteriaOperator.UnregisterCustomFunction(StrediskoRoleOidFunkce.Instance);
            return result1 && result2;
        }
    }

    public abstract class KontextOidFunkceBase : ICustomFunctionOperatorFormattable, ICustomFunctionOperatorBrowsable
    {
        public abstract string Name { get; }

        public abstract string Description { get; }

        public FunctionCategory Category => FunctionCategory.All;

        public int MinOperandCount => 0;
        public int MaxOperandCount => 0;

        public bool IsValidOperandCount(int count)
        {
            return count == 0;
        }

        public bool IsValidOperandType(int operandIndex, int operandCount, Type type)
        {
            return false;
        }

        public Type ResultType(params Type[] operands)
        {
            return typeof(int);
        }

        protected abstract int Hodnota { get; }

        public object Evaluate(params object[] operands)
        {
            return BezpecnaHodnota();
        }

        public string Format(Type providerType, params string[] operands)
        {
            // The value goes into the query as an invariant-culture literal, so it reads the same
            // under any current culture.
            return BezpecnaHodnota().ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        private int BezpecnaHodnota()
        {
            // Any exception from the context getter becomes 0 instead of failing evaluation or
            // query building.
            try
            {
                return Hodnota;
            }
            catch
            {
                return 0;
            }
        }
    }

    public sealed class PrihlasenyUzivatelOidFunkce : KontextOidFunkceBase
    {
        public static readonly PrihlasenyUzivatelOidFunkce Instance = new();

        public override string Name => "PrihlasenyUzivatelOid";

        public override string Description => "Oid přihlášeného uživatele";

        protected override int Hodnota => Uzivatel.OidPrihlasenehoUzivatele;
    }

    public sealed class StrediskoRoleOidFunkce : KontextOidFunkceBase
    {
        public static readonly StrediskoRoleOidFunkce Instance = new();

        public override string Name => "StrediskoRoleOid";

        public override string Description => "Oid střediska přihlášené role";

        /// <summary>
        /// Gives 0 when no role is logged in or the role has no Stredisko.
        /// </summary>
        protected override int Hodnota => Role.RolePrihlasenehouzivatele?.Stredisko?.Oid ?? 0;
    }
}
