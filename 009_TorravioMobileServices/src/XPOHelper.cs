/*
 * Finds the runtime type of a stored object by reading one linked integer for its Oid and passing
 * it to SupervisorKlasikCore.DejTypDat.
 */
using System;
using System.Threading.Tasks;
using DevExpress.Xpo;
using Alvilia.Aplikace;

namespace Torravio.Mobile.Services
{
    public static class XPOHelper
    {
        public static async Task<System.Type> GetType(Session s, int oid, System.Type datatype)
        {
            var type = s.GetClassInfo(datatype);
            // Reads at most one row, deleted records included, with the single column
            // GUID.DataInfo.Oid; [0][0] takes that value, so a missing row throws.
            return SupervisorKlasikCore.DejTypDat((int)(await s.SelectDataAsync(
                    type, 
                    new DevExpress.Data.Filtering.CriteriaOperatorCollection() { DevExpress.Data.Filtering.CriteriaOperator.Parse("GUID.DataInfo.Oid") }, 
                    new DevExpress.Data.Filtering.BinaryOperator("Oid", oid, DevExpress.Data.Filtering.BinaryOperatorType.Equal), 
                    true, 
                    1, 
                    null 
                    )

                )[0][0]);
        }
    }
}
