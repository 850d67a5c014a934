/*
 * Describes a pivot grid field as a column with pivot-specific settings: the group interval, the
 * expanded state and the top-values options. Each setting is stored through
 * GetMemberValue/SetMemberValue under its property name and marked serializable as user-interface
 * data. The field name is resolved through the view's data source, but only when that source is
 * queryable; otherwise no name is produced.
 */
using DevExpress.XtraPivotGrid;

namespace Torravio.Framework.Application
{
    /// <summary>
    /// Represents the AXPivotField object.
    /// </summary>
    public class AXPivotField : AXColumnBase
    {
        public AXPivotField(AXForm form, string name = null) : base(form, name)
        {
        }
        public bool BindExpressionSourceFields { get; set; }
        public bool ForceExpressionToDataArea { get; set; }

        private PivotGroupInterval _PivotGroupInterval;
        /// <summary>
        /// Gets or sets the PivotGroupInterval object.
        /// </summary>
        [AXBindable]
        [AXEnumSerializable(PropertyType = SupervisorCore.UserTypeEnum.UserInterface)]
        public PivotGroupInterval PivotGroupInterval
        {
            get
            {
                return GetMemberValue<PivotGroupInterval>("PivotGroupInterval", ref _PivotGroupInterval);
            }
            set
            {
                SetMemberValue("PivotGroupInterval", value, ref _PivotGroupInterval);
            }
        }

        bool _Expanded;
        /// <summary>
        /// Gets or sets the Expanded object.
        /// </summary>
        [AXBindable]
        [AXSerializable(PropertyType = SupervisorCore.UserTypeEnum.UserInterface)]
        public bool Expanded
        {
            get
            {
                return GetMemberValue<bool>("Expanded", ref _Expanded);
            }
            set
            {
                SetMemberValue("Expanded", value, ref _Expanded);
            }
        }

        /// <summary>
        /// TopValuesType, TopValues and TopValuesShowtheOthers together hold the top-values
        /// options; each is stored independently, and nothing here checks them against one another.
        /// </summary>
        PivotTopValueType _TopValuesType;
        /// <summary>
        /// Gets or sets the TopValuesType object.
        /// </summary>
        [AXBindable]
        [AXEnumSerializable(PropertyType = SupervisorCore.UserTypeEnum.UserInterface)]
        public PivotTopValueType TopValuesType
        {
            get
            {
                return GetMemberValue<PivotTopValueType>("TopValuesType", ref _TopValuesType);
            }
            set
            {
                SetMemberValue("TopValuesType", value, ref _TopValuesType);
            }
        }


        /// <summary>
        /// Starts at 0 until assigned.
        /// </summary>
        int _TopValues;
        /// <summary>
        /// Gets or sets the TopValues object.
        /// </summary>
        [AXBindable]
        [AXSerializable(PropertyType = SupervisorCore.UserTypeEnum.UserInterface)]
        public int TopValues
        {
            get
            {
                return GetMemberValue<int>("TopValues", ref _TopValues);
            }
            set
            {
                SetMemberValue("TopValues", value, ref _TopValues);
            }
        }


        bool _TopValuesShowtheOthers;

        /// <summary>
        /// Gets or sets the TopValuesShowtheOthers object.
        /// </summary>
        [AXBindable]
        [AXSerializable(PropertyType = SupervisorCore.UserTypeEnum.UserInterface)]
        public bool TopValuesShowtheOthers
        {
            get
            {
                return GetMemberValue<bool>("TopValuesShowtheOthers", ref _TopValuesShowtheOthers);
            }
            set
            {
                SetMemberValue("TopValuesShowtheOthers", value, ref _TopValuesShowtheOthers);
            }
        }

        public override string GetFieldName(string fieldname)
        {
            // Delegates the lookup to a queryable data source; any other kind of source yields
            // null rather than echoing the input name back.
            if (View.DataSource is AXQuerableDataSource source)
            {
                return source.GetFieldName(fieldname);
            }
            return null;
        }
    }

}
