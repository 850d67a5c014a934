/*
 * Link action that filters tasks to those whose parent task's Oid is among the caller's selected
 * keys.
 */
using DevExpress.Data.Filtering;

namespace Alvilia.Aplikace;

public class PodukolyUkoluAkce : PojmenovanaAkceVazby<Ukol>
{
    public override CriteriaOperator DejFiltrVazby()
    {
        return new InOperator("NadUkol.Oid", DejKliceVybranychDatVolajicihoPrvku());
    }
}
