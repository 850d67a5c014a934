/*
 * Provides a report template form for data of type T, where filtering is driven by named filters
 * rather than by a preloaded collection. Init points the criteria control and a new filter set at
 * T and adds a temporary user filter. OnLoading then loads the filter set. The current criteria
 * can be turned into either an in-memory predicate or a query over T.
 */
using System;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Data.Linq;
using DevExpress.Data.Linq.Helpers;
using DevExpress.Xpo;
using Torravio.Framework;
using Torravio.Framework.Application;

namespace Alvilia.Aplikace.Forms
{
    /// <summary>
    /// Bázová třída pro šablonu sestavy vytvořenou vlastním nastavením.
    /// </summary>
    public class FormSestavaTyp2<T> : FormSestava, IAXNamedFiltersProvider, IAXFormProvider where T : DatovyObjekt
    {
        #region MEMBERS

        private AXNamedFilters _Filters;

        #endregion MEMBERS

        #region PROPERTIES

        public AXNamedFilters Filters => _Filters;

        #endregion PROPERTIES

        #region CONSTRUCTORS

        /// <summary>
        /// Konstruktor třídy.
        /// </summary>
        public FormSestavaTyp2(AXFormTask task = null)
            : base(task)
        {
        }

        #endregion CONSTRUCTORS

        #region METHODS

        protected override void Init()
        {
            base.Init();

            CriteriaControl.FilterType = typeof(T);

            _Filters = new AXNamedFilters(this)
            {
                DataType = typeof(T)
            };

            _Filters.AddUserFilter("docasny", null, true, "Dočasný", isdefinedbyprogram: false);

            Filters.FilterChanged += Filters_FilterChanged;
        }

        private void Filters_FilterChanged(object sender, EventArgs e)
        {
        }

        public Func<T, bool> DejPredikatFiltru()
        {
            // Compiles the current criteria into a delegate that tests objects already in memory.
            return DejCriteria().CreatePredicate<T>((Session)DataSpace, false);
        }

        public IQueryable<T> DejQuery()
        {
            CriteriaToExpressionConverter converter = new CriteriaToExpressionConverter();
            // The current criteria are joined by AND with the data space's criteria for type T,
            // and the result is appended to the query as a Where clause.
            return CriteriaToQueryableExtender.AppendWhere((IQueryable)DataSpace.Query<T>(), converter, DejCriteria() & DataSpace.GetTypeCriteria(typeof(T))) as IQueryable<T>;
        }

        public override void OnLoading()
        {
            base.OnLoading();

            Filters.Load();
        }

        #endregion METHODS
    }
}
