/*
 * Link action that filters activities to the Oid of the caller's first selected record.
 */
using System.Linq;
using DevExpress.Data.Filtering;

namespace Alvilia.Aplikace;

public class TeloAktivityAkce : PojmenovanaAkceVazby<Aktivita>
{
    public override CriteriaOperator DejFiltrVazby()
    {
            // With no selection FirstOrDefault gives the type's default value.
            return new BinaryOperator("Oid", DejOidVybranychDatVolajicihoPrvku().FirstOrDefault());
    }
}
