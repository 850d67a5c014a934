/*
 * Filters the inherited DS_PohybProduktu query to rows whose DruhPohybu code begins with "1", and
 * registers the type with DataSourcesColl.
 */
using System.Linq;
using Torravio.Framework;
using Torravio.Framework.Application;

namespace Alvilia.Aplikace.Forms
{
    public class AnalyzaNakupuDs : DSPohybProduktuQueryDs
    {
        public AnalyzaNakupuDs(AXForm form, string name = null)
            : base(form, name)
        {
        }

        protected override IQueryable<DS_PohybProduktu> GetQueryWherePart()
        {
            // The filter is added after the base filter, so both apply; a code "12" matches, but
            // "21" does not.
            return base.GetQueryWherePart().Where(x => x.DruhPohybu.Kod.StartsWith("1"));
        }

        #region Static Contructor
        static AnalyzaNakupuDs()
        {
            DataSourcesColl.RegisterDatasource(typeof(AnalyzaNakupuDs));
        }
        #endregion
    }
}
