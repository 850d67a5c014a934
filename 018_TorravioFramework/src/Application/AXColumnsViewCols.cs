/*
 * Holds a view's columns and stamps each inserted column with the owning View. Sort reorders the
 * columns in place by ColumnIndex. The column types the serializer may create form a default list,
 * built on first use, which SetComponentTypes can replace.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Torravio.Framework.Application
{
  public class AXColumnsViewCols : AXSerializialbleCollection<AXColumnBase>
  {
    public AXColumnsView View;

    public AXColumnsViewCols(AXForm form, string name = null)
      : base(form, name)
    {
    }

    /// <summary>
    /// Sorts a copy of the columns, then moves each column to its sorted position one slot at a
    /// time. For example, A(2), B(0), C(1) sorts to B, C, A. Moving B to 0 gives B, A, C, and
    /// moving C to 1 gives B, C, A. List.Sort is not stable, so columns with equal ColumnIndex can
    /// end up in either order.
    /// </summary>
    public void Sort()
    {
      List<AXColumnBase> list = this.ToList();
      list.Sort((AXColumnBase x, AXColumnBase y) => x.ColumnIndex.CompareTo(y.ColumnIndex));
      int num = 0;
      foreach (AXColumnBase item in list)
      {
        Move(IndexOf(item), num);
        num++;
      }
    }

    public override string ToString()
    {
      return "Sloupce";
    }

    private Type[] _ComponentTypes;

    protected override Type[] ComponentTypes
    {
      get
      {
        // Built lazily and kept. If SetComponentTypes(null) is called, the next read rebuilds this
        // default. Calling it with no arguments stores an empty, non-null array that stays.
        if (_ComponentTypes == null)
          _ComponentTypes = new Type[]
          {
            typeof (AXTaskColumn),
            typeof (AxButtonColumn),
            typeof (ObjectPropertiesColumn),
            typeof (AXExpressionColumn),
            typeof (AXCriteriaColumn),
            typeof (AXFieldNameColumn),
            typeof (AXTrackBarViewColumn),
            typeof (AXSparkLineColumn),
            typeof (AXTimeColumn),
            typeof (RichTextColumn),
            typeof (AXProgressViewColumn),
            typeof (ImageDataColumn),
            typeof (DataTypeImageDataColumn),
            typeof (ColorLabelDataColumn),
            typeof (AXColumnBase),
            typeof (AXLookupColumn),
            typeof (AXComboColumn),
            typeof (AXDateTimeColumn),
            typeof (CheckComboColumn)
          };
        return _ComponentTypes;
      }
    }

    public void SetComponentTypes(params Type[] types)
    {
      _ComponentTypes = types;
    }

    protected override void InsertItem(int index, AXColumnBase item)
    {
      // Columns get whatever View holds when they are inserted, so View should be set before the
      // collection is filled.
      item.View = View;
      base.InsertItem(index, item);
    }
  }
}
