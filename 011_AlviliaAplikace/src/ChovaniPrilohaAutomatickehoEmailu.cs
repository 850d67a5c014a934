/*
 * Adjusts the lookup for an automatic email attachment after the base setup has run.
 */
using Torravio.Framework;
using DevExpress.Data.Filtering;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(PrilohaAutomatickehoEmailu))]
    public class ChovaniPrilohaAutomatickehoEmailu : ChovaniDatVAplikaci
    {
        public override void NastavHledacek(HledacekInfo info, IAXInteractive zPrvku, string jakoClen, IAXDataDescription data)
        {
            base.NastavHledacek(info, zPrvku, jakoClen, data);
            // Only the Sestava member is affected, and only when the edited object is an
            // attachment with a non-blank ObjektExpression; the expression is parsed while a
            // session is open, and the using block disposes that session.
            if (jakoClen == nameof(PrilohaAutomatickehoEmailu.Sestava))
            {
                var p = data as PrilohaAutomatickehoEmailu;
                if (p != null && !string.IsNullOrWhiteSpace(p.ObjektExpression))
                {
                    using (SupervisorCore.GetSession())
                    {
                        CriteriaOperator.Parse(p.ObjektExpression);
                    }
                }
            }
        }
    }
}
