using System.Reflection;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;

namespace Alvilia.Aplikace
{
	/// <summary>
	/// Popisuje funkci pro přidání SQL funkce pro udržování kontroly konzistence pri paralelním přístupu pro jednotlivé objekty
	/// (pouziva se v databázové vrstvě)
	/// </summary>
	public class VersionFunction : ICustomCriteriaOperatorQueryable {

		/// <summary>
		/// One shared instance so Unregister removes the same object that Register added.
		/// </summary>
		private static readonly VersionFunction instance = new VersionFunction();
		private const string FunctionName = "Version";


		public static void Register() {
			CustomCriteriaManager.RegisterCriterion(instance);
		}

		public static bool Unregister() {
			return CustomCriteriaManager.UnregisterCriterion(instance);
		}



		public MethodInfo GetMethodInfo() {
			// Maps the static Version method to this criterion so LINQ calls to it are translated.
			return typeof(VersionFunction).GetMethod(FunctionName);
		}

		public CriteriaOperator GetCriteria(params CriteriaOperator[] operands) {
			// Operands are ignored; the query always reads OptimisticLockField of the current
			// object.
			return new OperandProperty("OptimisticLockField");
		}

		public static int Version(DatovyObjekt obj) {
			// A null object or missing value gives 0.
			return (int)(obj?.GetMemberValue("OptimisticLockField") ?? 0);
		}


	}
}
