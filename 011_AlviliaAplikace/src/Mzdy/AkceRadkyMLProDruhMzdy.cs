/*
 * Defines a named action over the pay-type–payroll-sheet link class. Its filter keeps only links
 * whose pay type is among those selected in the calling element.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Model;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using System.Collections;
using System.Collections.Generic;
using Alvilia.Aplikace.Core;

namespace Alvilia.Aplikace.Mzdy
{
    [AXProxyAttribute]
	public class AkceRadkyMLProDruhMzdy : PojmenovanaAkceVazby<VazbaDruhMzdyMzdovyList>
	{
        public AkceRadkyMLProDruhMzdy() { }

        public override CriteriaOperator DejFiltrVazby()
		{
            // The keys come from the caller's current selection, so the filter follows that
            // selection.
            return new InOperator("DruhMzdy.Oid", (IEnumerable)DejKliceVybranychDatVolajicihoPrvku());
		}
        
    }
}
