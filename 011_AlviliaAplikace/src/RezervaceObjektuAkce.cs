/*
 * A PojmenovanaAkceVazby over Rezervace whose filter keeps reservations whose Co.GUID is in the
 * list returned by DejGuidVybranychDatVolajicihoPrvku.
 */
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using static Alvilia.Aplikace.SupervisorKlasikCore;
using Torravio.Framework;
using Torravio.Framework.Application;

namespace Alvilia.Aplikace
{
    public class RezervaceObjektuAkce : PojmenovanaAkceVazby<Rezervace>
    {      
        public override CriteriaOperator DejFiltrVazby()
        {
            return new InOperator("Co.GUID", DejGuidVybranychDatVolajicihoPrvku());
        }
     
    }
}
