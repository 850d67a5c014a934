// Stand-in for DevExpress.XtraGrid.Registrator (DevExpress isn't served): the kinds of view a GridControl
// can create by name.
using System.Collections.Generic;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.XtraGrid.Registrator
{
    public abstract class BaseInfoRegistrator
    {
        public abstract string ViewName { get; }

        public abstract BaseView CreateView(GridControl grid);

        public virtual Views.Base.ViewInfo.BaseViewInfo CreateViewInfo(BaseView view) => new Views.Base.ViewInfo.BaseViewInfo(view);

        public virtual Views.Base.Handler.BaseViewHandler CreateHandler(BaseView view) => new Views.Base.Handler.BaseViewHandler(view);

        public virtual BaseViewPainter CreatePainter(BaseView view) => new BaseViewPainter(view);
    }

    public class GridInfoRegistrator : BaseInfoRegistrator
    {
        public override string ViewName => "GridView";

        public override BaseView CreateView(GridControl grid) => new GridView(grid);

        public override Views.Base.ViewInfo.BaseViewInfo CreateViewInfo(BaseView view) => new Views.Grid.ViewInfo.GridViewInfo((GridView)view);

        public override Views.Base.Handler.BaseViewHandler CreateHandler(BaseView view) => new Views.Grid.Handler.GridHandler((GridView)view);

        public override BaseViewPainter CreatePainter(BaseView view) => new Views.Grid.Drawing.GridPainter((GridView)view);
    }

    public class InfoCollection : List<BaseInfoRegistrator>
    {
    }
}
