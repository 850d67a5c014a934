/*
 * Builds a root filter with two fixed active children: a System node that is excluded from
 * serialization and a program-defined User node. During loading, filters supplied by
 * AXBehaviour.GetFilters are merged into User once per instance: unknown names are appended, and
 * known names have their string and children replaced. Loading is allowed only once DataType is
 * set, and whether the merge runs depends on the kind of DataSource. Helper methods add filters to
 * either node or switch all user filters off in one batch.
 */
using System;
using System.Linq;
using System.Windows.Forms;

using DevExpress.Data.Filtering;

namespace Torravio.Framework.Application
{
    /// <summary>
    /// Represents the AXNamedFilters object.
    /// </summary>
    public class AXNamedFilters : AXNamedFilter
    {
        private AXNamedFilter _UserFilters;
        private AXNamedFilter _SystemFilters;
        /// <summary>
        /// Gets or sets whether the CanHaveCustomFilters object can be CanHaveCustomFilters.
        /// </summary>
        public bool CanHaveCustomFilters { get; set; } = true;

        public AXNamedFilters(AXForm form, string name = null) : base(form, name)
        {
            // System is added before User, so its criteria comes first when the root folds active
            // children into Filter.
            _SystemFilters = Add("System", null, true, "System filters");
            _SystemFilters.CanBeSerialized = false;
            _UserFilters = Add("User", null, true, "User filters");
            _UserFilters.IsDefinedByProgram = true;
        }

        /// <summary>
        /// Gets the SystemFilters object.
        /// </summary>
        public AXNamedFilter SystemFilters
        {
            get
            {
                return _SystemFilters;
            }
        }

        /// <summary>
        /// Gets the UserFilters object.
        /// </summary>
        public AXNamedFilter UserFilters
        {
            get
            {
                return _UserFilters;
            }
        }

        protected override void OnAfterLoaded(object sender, EventArgs e)
        {
            base.OnAfterLoaded(sender, e);
        }

        /// <summary>
        /// Represents whether the CanHaveCustomFilters object CanHaveCustomFilters.
        /// </summary>
        public virtual bool DecideCanHaveCustomFilters()
        {
            // A list data source defers to CanHaveCustomFilters; any other source rules out custom
            // filters, and having no source allows them.
            if (DataSource is AXListDataSource)
            {
                return CanHaveCustomFilters;
            }
            else
            {
                return DataSource == null;
            }
        }


        public override bool CanBeLoaded()
        {
            return DataType != null;
        }
        bool filtersadded = false;

        public override void OnLoading()
        {
            base.OnLoading();
            // filtersadded limits the merge to the first loading pass of this instance.
            if (DecideCanHaveCustomFilters() && Form != null && !filtersadded)
            {
                foreach (var item in AXBehaviour.GetFilters(this))
                {
                    item.IsDefinedByProgram = true;
                    // A supplied filter that has children is activated so its subtree joins the
                    // combined Filter; a childless one keeps whatever Active value it came with.
                    if (item.Filters.Count > 0)
                    {
                        item.Active = true;
                    }
                    var fltr = UserFilters.FirstOrDefault(x => x.Name == item.Name);
                    if (fltr == null)
                    {
                        UserFilters.Filters.Add(item);

                    }
                    else
                    {
                        CombineFilters(fltr, item);
                    }
                }
                filtersadded = true;
            }

        }

        /// <summary>
        /// Copies y's string, program flag and children into x, which keeps its own identity,
        /// Active state and caption; x's previous children are cleared first.
        /// </summary>
        private void CombineFilters(AXNamedFilter x, AXNamedFilter y)
        {
            x.FilterString = y.FilterString;
            x.Filters.Clear();
            x.IsDefinedByProgram = y.IsDefinedByProgram;
            foreach (var item in y.Filters)
            {
                x.Filters.Add(item);
            }
        }

        /// <summary>
        /// Switches off each direct child of User inside one update batch on the root; User itself
        /// stays active.
        /// </summary>
        public void DeactivateUserFilters()
        {
            this.BeginUpdate();
            foreach (var item in UserFilters)
            {
                item.Active = false;
            }
            this.EndUpdate(true);
        }

        public AXNamedFilter AddSystemFilter(string name, CriteriaOperator filter)
        {
            // System filters are always added active, without a caption and with the
            // program-defined default.
            return SystemFilters.Add(name, filter, true, null);
        }
        public AXNamedFilter AddUserFilter(string name, CriteriaOperator filter, bool active, string caption = null, bool isdefinedbyprogram = true)
        {
            return UserFilters.Add(name, filter, active, caption, isdefinedbyprogram);
        }
    }
}
