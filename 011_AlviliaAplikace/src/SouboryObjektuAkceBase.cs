/*
 * Filters Soubor records to those linked through SouborVeSlozce to a folder whose Objekt GUID is
 * among the GUIDs of the calling element's selected data.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    public class SouboryObjektuAkceBase : PojmenovanaAkceVazby<Soubor>
    {

        public override CriteriaOperator DejFiltrVazby()
        {
            return
                (new ContainsOperator($"{nameof(Soubor.Slozky)}",
                    new InOperator($"{nameof(SouborVeSlozce.Slozka)}.{nameof(Slozka.Objekt)}.{nameof(AXGUID.GUID)}", DejGuidVybranychDatVolajicihoPrvku())));

        }
    }
}
