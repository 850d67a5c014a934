// Stand-in for DevExpress.XtraVerticalGrid.PropertyGridControl (DevExpress isn't served): the WinForms
// PropertyGrid showing the selected object's properties; hit-testing reports the selected grid item as
// the row, and the description control shows the selected property's description.
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraVerticalGrid.Events;
using DevExpress.XtraVerticalGrid.Rows;

namespace DevExpress.XtraVerticalGrid
{
    public class PropertyGridControl : PropertyGrid, System.ComponentModel.ISupportInitialize
    {
        /// <summary>Designer code brackets its settings with these; the stand-in needs no deferral.</summary>
        public void BeginInit() { }

        public void EndInit() { }

        public PropertyGridControl()
        {
            ToolbarVisible = false;
            HelpVisible = false;
        }

        public PGridOptionsView OptionsView { get; } = new PGridOptionsView();

        public bool AutoGenerateRows { get; set; } = true;

        public object ImageList { get; set; }

        public event CustomDrawRowHeaderCellEventHandler CustomDrawRowHeaderCell;

        /// <summary>The row under a point: the selected property (the grid's own hit-testing isn't public).</summary>
        public VGridHitInfo CalcHitInfo(Point point)
        {
            var item = SelectedGridItem;
            var row = item?.PropertyDescriptor == null ? null : new EditorRow(item.PropertyDescriptor.Name) { Caption = item.Label };
            return new VGridHitInfo(row, row == null ? HitInfoTypeEnum.None : HitInfoTypeEnum.RowValue, point);
        }
    }

    public class PGridOptionsView
    {
        public Utils.DefaultBoolean AllowReadOnlyRowAppearance { get; set; }
        public bool ShowEmptyRowImage { get; set; }
    }

    public enum HitInfoTypeEnum { None, HeaderCell, HeaderCellImage, ValueCell, RowValue, RowHeader, Empty }

    public class VGridHitInfo
    {
        internal VGridHitInfo(BaseRow row, HitInfoTypeEnum type, Point point)
        {
            Row = row;
            HitInfoType = type;
            PtMouse = point;
        }

        public BaseRow Row { get; }
        public HitInfoTypeEnum HitInfoType { get; }
        public Point PtMouse { get; }
    }

    /// <summary>Shows the description of the property grid's selected property.</summary>
    public class PropertyDescriptionControl : Label
    {
        private PropertyGridControl grid;

        public PropertyGridControl PropertyGrid
        {
            get => grid;
            set
            {
                if (grid != null) grid.SelectedGridItemChanged -= OnSelected;
                grid = value;
                if (grid != null) grid.SelectedGridItemChanged += OnSelected;
            }
        }

        private void OnSelected(object sender, SelectedGridItemChangedEventArgs e) => Text = e.NewSelection?.PropertyDescriptor?.Description ?? "";
    }
}
