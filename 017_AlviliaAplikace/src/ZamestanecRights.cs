/*
 * Access-rights rule for employee records; its type criteria override returns the base criteria
 * unchanged.
 */
using Torravio.Framework;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;

namespace Alvilia.Aplikace {
    /// <summary>
    /// Prava pro zamestnance.
    /// </summary>
    [AXProxy(typeof(Zamestnanec))]
    public class ZamestanecRights : AXDataRight {

		public ZamestanecRights(AXSpace dataSpace) : base(dataSpace) {
		}

		public override CriteriaOperator GetTypeCriteria() {
			return base.GetTypeCriteria();
		}


    }
}
