using System.Windows.Forms;
using DevExpress.XtraLayout;
using Torravio.Framework.Application;

namespace Torravio.Win.Dialogs
{
    /// <summary>
    /// What the layout's customization window offers while a field is dragged from it onto a layout
    /// (LayoutKlasik reads it from its CustomizationForm): the dragged item, or the data source and member
    /// a new field item is made for. Written from its caller.
    /// </summary>
    public interface IDragManager
    {
        bool IsDragging { get; set; }

        LayoutControlItem DragItem { get; set; }

        IAXDataSource DragDataSource { get; }

        string DragFieldName { get; }

        void SetDragCursor(DragDropEffects effect);
    }
}
