// Stand-in for the parts of DevExpress.XtraLayout that Torravio.Win's layout (LayoutKlasik) builds on
// (DevExpress isn't served): the factory of items and groups a layout control uses, the focus helper,
// serialization options, hit information, the popup menu event, the data layout control and the drag helpers.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils.Menu;

namespace DevExpress.XtraLayout
{
    /// <summary>What a layout control offers the object that makes its items.</summary>
    public interface ILayoutControlOwner
    {
        LayoutControlGroup Root { get; }
    }

    /// <summary>Makes the items, groups and tabbed groups of a layout control.</summary>
    public class LayoutControlImplementor
    {
        protected readonly LayoutControl castedOwner;
        private DevExpress.XtraLayout.Helpers.FocusHelperBase focusHelper;

        public LayoutControlImplementor(ILayoutControlOwner owner) => castedOwner = owner as LayoutControl;

        public virtual BaseLayoutItem CreateLayoutItem(LayoutGroup parent) => new LayoutControlItem();

        public virtual LayoutGroup CreateLayoutGroup(LayoutGroup parent) => new LayoutControlGroup();

        public virtual TabbedGroup CreateTabbedGroup(LayoutGroup parent) => new TabbedControlGroup();

        public virtual DevExpress.XtraLayout.Helpers.FocusHelperBase FocusHelper
        {
            get => focusHelper ?? (focusHelper = new DevExpress.XtraLayout.Helpers.FocusHelperBase(castedOwner));
            set => focusHelper = value;
        }
    }

    /// <summary>Which parts of a saved layout are restored.</summary>
    public class OptionsSerialization
    {
        public bool RestoreAppearanceItemCaption { get; set; }
        public bool RestoreAppearanceTabPage { get; set; }
        public bool RestoreLayoutItemPadding { get; set; }
        public bool RestoreLayoutItemSpacing { get; set; }
        public bool RestoreLayoutGroupAppearanceGroup { get; set; }
        public bool RestoreGroupPadding { get; set; }
        public bool RestoreGroupSpacing { get; set; }
        public bool RestoreRootGroupPadding { get; set; }
        public bool RestoreRootGroupSpacing { get; set; }
        public bool RestoreTabbedGroupPadding { get; set; }
        public bool RestoreTabbedGroupSpacing { get; set; }
        /// <summary>Items absent from a restored layout are dropped.</summary>
        public bool DiscardOldItems { get; set; }
    }

    /// <summary>All items of a layout control, groups and their items included.</summary>
    public class ReadOnlyItemCollection : List<BaseLayoutItem>
    {
        public ReadOnlyItemCollection(IEnumerable<BaseLayoutItem> items) : base(items) { }

        public BaseLayoutItem FindByName(string name) => this.FirstOrDefault(i => i.Name == name);
    }

    public class PopupMenuShowingEventArgs : EventArgs
    {
        public PopupMenuShowingEventArgs(DXPopupMenu menu, DevExpress.XtraLayout.HitInfo.BaseLayoutHitInfo hitInfo, Point point)
        {
            Menu = menu; HitInfo = hitInfo; Point = point;
        }

        public DXPopupMenu Menu { get; }
        public DevExpress.XtraLayout.HitInfo.BaseLayoutHitInfo HitInfo { get; }
        public Point Point { get; }
        public bool Allow { get; set; } = true;
    }

    public delegate void PopupMenuShowingEventHandler(object sender, PopupMenuShowingEventArgs e);

    /// <summary>Writes a layout control's layout to a stream (as SaveLayoutToStream does).</summary>
    public static class LayoutXmlSerialization
    {
        public static void Serialize(LayoutControl layout, Stream stream) => layout.SaveLayoutToStream(stream);
    }
}

namespace DevExpress.XtraLayout.HitInfo
{
    /// <summary>The item at a point of a layout control (null where there is none).</summary>
    public class BaseLayoutHitInfo
    {
        public BaseLayoutHitInfo(BaseLayoutItem item) => Item = item;

        public BaseLayoutItem Item { get; }

        public virtual bool IsTabbedGroup => false;

        public virtual int TabPageIndex => -1;
    }

    /// <summary>A tabbed group at the point, with the page whose button is there (-1 for none).</summary>
    public class TabbedGroupHitInfo : BaseLayoutHitInfo
    {
        private readonly int page;

        public TabbedGroupHitInfo(TabbedGroup group, int page) : base(group) => this.page = page;

        public override bool IsTabbedGroup => true;

        public override int TabPageIndex => page;
    }
}

namespace DevExpress.XtraLayout.Helpers
{
    /// <summary>Moves the focus through the controls of a layout control's items.</summary>
    public class FocusHelperBase : IDisposable
    {
        public FocusHelperBase(LayoutControl owner) => Owner = owner;

        protected LayoutControl Owner { get; private set; }

        /// <summary>Focuses the control after the focused one in the layout's tab order.</summary>
        public void FocusNextComponent()
        {
            Control current = Owner?.Controls.Cast<Control>().FirstOrDefault(c => c.ContainsFocus);
            if (current != null)
                Owner.SelectNextControl(current, true, true, true, true);
        }

        /// <summary>Scrolls the layout so that the item's control shows.</summary>
        public void PlaceItemIntoView(BaseLayoutItem item)
        {
            if (item is LayoutControlItem lci && lci.Control != null && Owner != null && Owner.Contains(lci.Control))
                Owner.ScrollControlIntoView(lci.Control);
        }

        /// <summary>The layout's control that holds the focus, or null.</summary>
        public Control FindFocusedControl() => Owner?.Controls.Cast<Control>().FirstOrDefault(c => c.ContainsFocus);

        /// <summary>The items the focus moves through, for a handler to filter.</summary>
        public class FilterFocusListEventArgs : EventArgs
        {
            public FilterFocusListEventArgs(System.Collections.ArrayList focusList) => FocusList = focusList;
            public System.Collections.ArrayList FocusList { get; }
        }

        public virtual void Dispose() => Owner = null;
    }
}

namespace DevExpress.XtraLayout.Dragging
{
    /// <summary>Puts a dragged item into the group at the drop point.</summary>
    public class LayoutItemDragController
    {
        private readonly BaseLayoutItem item;
        private readonly LayoutGroup target;

        public LayoutItemDragController(BaseLayoutItem item, LayoutGroup group, Point point)
        {
            this.item = item;
            target = group?.Owner?.GetGroupAtPoint(point) ?? group;
        }

        /// <summary>The item now dragged, to where the earlier controller pointed.</summary>
        public LayoutItemDragController(BaseLayoutItem item, LayoutItemDragController where)
        {
            this.item = item;
            target = where?.target;
        }

        /// <summary>Drops an item that isn't in the layout yet.</summary>
        public void DragWildItem()
        {
            if (item != null && target != null)
                target.Add(item);
        }

        /// <summary>Moves an item of the layout to the drop group.</summary>
        public void Drag()
        {
            if (item != null && target != null)
                item.Parent = target;
        }
    }

    /// <summary>Marks the drop place while an item is dragged over a layout control.</summary>
    public class DragFrameWindow : IDisposable
    {
        private readonly LayoutControl owner;

        public DragFrameWindow(LayoutControl owner) => this.owner = owner;

        public bool Visible { get; set; }

        public LayoutItemDragController DragController { get; set; }

        public void Reset() => DragController = null;

        public void Dispose() => Visible = false;
    }
}

namespace DevExpress.XtraDataLayout
{
    /// <summary>A layout control for a data source's fields: the plain layout control here.</summary>
    public class DataLayoutControl : DevExpress.XtraLayout.LayoutControl
    {
    }
}

namespace DevExpress.Utils
{
    public enum Locations { Default, Top, Bottom, Left, Right }

    public class LayoutAllowEventArgs : EventArgs
    {
        public LayoutAllowEventArgs(string previousVersion) => PreviousVersion = previousVersion;

        public string PreviousVersion { get; }

        public bool Allow { get; set; } = true;
    }

    public delegate void LayoutAllowEventHandler(object sender, LayoutAllowEventArgs e);
}

namespace DevExpress.Utils.Serializing
{
    public class XtraEventArgs : EventArgs
    {
        public XtraEventArgs(object value) => Value = value;

        public object Value { get; }
    }
}
