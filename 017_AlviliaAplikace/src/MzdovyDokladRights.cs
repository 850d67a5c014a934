/*
 * Adds payroll-specific limits on top of the general document rights. A new payroll document is
 * refused while the current payroll closing is marked closed, and so is any entry into a series
 * whose code starts with "UZ".
 */
using Dapper;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using Torravio.Framework;
using DevExpress.Data.Filtering;
using System.IO;
using System.Xml.Serialization;
using System.Security.Principal;
using System.ComponentModel.DataAnnotations.Schema;
using System.Security.Cryptography;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(MzdovyDoklad))]
    class MzdovyDokladRights : PravaKDokladu
    {
        public MzdovyDokladRights(AXSpace dataSpace)
            : base(dataSpace)
        { }

        protected override ActionResult HasCustomDataRight(RightEnum rightType, object data)
        {
            // The base check runs first, and a refusal from it is returned unchanged.
            ActionResult baseResult = base.HasCustomDataRight(rightType, data);
            if (!baseResult)
                return baseResult;

            if (rightType == RightEnum.Create)
            {
                // If there is no current closing (null), this check does not restrict creation.
                UzaverkaMezd uzav = UzaverkaMezd.AktualniUzaverka;
                if (uzav != null && uzav.Uzavreno)
                    return new ActionResult(false, "Pořízení mezd uzavřeno");
            }

            return baseResult;
        }

        public override ActionResult PravoPoriditDoRady(RadaDokladu rada)
        {
            UzaverkaMezd uzav = UzaverkaMezd.AktualniUzaverka;
            if (uzav != null && uzav.Uzavreno)
                return new ActionResult(false, "Mzdové období uzavřeno");

            // The length test keeps Substring from throwing. For example, "UZ01" is rejected,
            // while null or "U" falls through to the base check.
            if (rada.Rada != null && rada.Rada.Length >= 2 && rada.Rada.Substring(0, 2) == "UZ")
                return new ActionResult(false, "Nelze pořizovat do uzávěrkové řady mzdových dokladů.");

            // The base rule is consulted only after both local refusals have been ruled out.
            return base.PravoPoriditDoRady(rada);
        }
    }
}
