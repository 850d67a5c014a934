/*
 * Provides a grid column that, whenever its field name changes or is reset and the bound type is
 * an enum, replaces its Items with every value of that enum.
 */
using System;
using System.Collections;

namespace Torravio.Framework.Application
{
  public class AXComboColumn : AXColumnBase
  {
    public AXComboColumn(AXForm form, string name = null)
      : base(form, name)
    {
    }

    private IList _Items;

    [AXBindable("Items")]
    public IList Items
    {
      get => GetMemberValue<IList>("Items", ref _Items);
      set => SetMemberValue<IList>("Items", value, ref _Items);
    }

    protected override void OnAXObjectChanged(object sender, IAXObjectChangedEventArgs e)
    {
      // The base handling runs first, so DataType already reflects the new field name when it is
      // checked here.
      base.OnAXObjectChanged(sender, e);
      if (!e.IsResetOrPropertyName("FieldName") || !(DataType != null))
        return;
      if (DataType.IsEnum)
        Items = EnumToList(DataType);
    }

    /// <summary>
    /// Returns the enum's boxed values in the order Enum.GetValues yields them, which follows the
    /// values' underlying magnitudes rather than declaration order.
    /// </summary>
    public static IList EnumToList(Type type)
    {
      ArrayList list = new ArrayList();
      foreach (object obj in Enum.GetValues(type))
        list.Add(obj);
      return list;
    }
  }
}
