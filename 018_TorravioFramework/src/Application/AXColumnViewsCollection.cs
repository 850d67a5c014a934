/*
 * Holds a form's views. As each view is inserted, it receives the collection's Viewer and is
 * recorded in the typed field matching its runtime type, so the grid, tree, calendar or pivot view
 * can be reached directly.
 */
using System;

namespace Torravio.Framework.Application
{
  public class AXColumnViewsCollection : AXSerializialbleCollection<AXColumnsView>
  {
    public AXViewerControl Viewer;

    public AXGridViewControl Grid;

    public AXTreeViewControl Tree;

    public AXCalendarControl Calendar;

    public AXPivotViewControl Pivot;

    public AXColumnViewsCollection(AXForm form, string name = null)
      : base(form, name)
    {
    }

    /// <summary>
    /// A new one-element array is built on every read, unlike the cached list in the column
    /// collection.
    /// </summary>
    protected override Type[] ComponentTypes => new Type[1]
    {
      typeof (AXGridViewControl)
    };

    public override string ToString()
    {
      return "Pohledy";
    }

    /// <summary>
    /// Viewer is copied at insert time, so it must be assigned first. The type checks are
    /// independent: a view matching several types fills several fields, and a later view of the
    /// same kind replaces the earlier one.
    /// </summary>
    protected override void InsertItem(int index, AXColumnsView item)
    {
      item.Viewer = Viewer;
      if (item is AXGridViewControl)
        Grid = (AXGridViewControl) item;
      if (item is AXCalendarControl)
        Calendar = (AXCalendarControl) item;
      if (item is AXTreeViewControl)
        Tree = (AXTreeViewControl) item;
      if (item is AXPivotViewControl)
        Pivot = (AXPivotViewControl) item;
      base.InsertItem(index, item);
    }
  }
}
